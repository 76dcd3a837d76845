/*
 * Checks EffectSpawner and the effect components in the platformer scene, with the enemy switched
 * off. Tests change the spawner entries found by Data, then call SpawnEffect or instantiate
 * prefabs found by Prefab. Afterwards they count the copies by name with Spawned, relying on Unity
 * naming each instantiated copy with a "(Clone)" suffix.
 */
using System.Collections.Generic;
using Example;
using PowerTools;
using UnityEngine;
using Xunit;

// job 8: effects
public class EffectTests : SceneTest
{
    readonly PlatformerScene m_scene;
    readonly EffectSpawner m_spawner;

    public EffectTests()
    {
        m_scene = PlatformerScene.Build();
        m_scene.enemy.SetActive(false);
        m_spawner = m_scene.player.GetComponent<EffectSpawner>();
        Frames(0.3f);
    }

    EffectSpawnerData Data(string name)
    {
        // Returns the first entry with this name; the tests change its fields and then spawn,
        // expecting the spawn to use the changed values.
        return System.Array.Find(m_spawner.m_effects, e => e.m_name == name);
    }

    List<GameObject> Spawned(string name)
    {
        // Scans every Transform in the scene and keeps only names with the clone suffix, so the
        // uncloned objects are left out.
        List<GameObject> found = new List<GameObject>();
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
            if (t.name == name + "(Clone)")
                found.Add(t.gameObject);
        return found;
    }

    GameObject Prefab(string name, EffectSpawner spawner)
    {
        // Takes the prefab of a named entry from the given spawner, which may be the enemy's
        // rather than the hero's.
        return System.Array.Find(spawner.m_effects, e => e.m_name == name).m_prefab;
    }

    [Fact]
    public void SpawnEffectPlacesItsCopiesAtTheChosenPoint()
    {
        // Worked numbers: three copies, each offset (2, 3) from the floor point and scaled 2 in x.
        // The second call, with "World" and 40, 25, puts the Hit copy at exactly (40, 25, 0).
        EffectSpawnerData dust = Data("JumpDust");
        dust.m_quantity = 3;
        dust.m_positionOffset = new Vector2(2f, 3f);
        dust.m_scale = new Vector2(2f, 1f);
        m_spawner.SpawnEffect("JumpDust");

        List<GameObject> copies = Spawned("JumpDust");
        Assert.Equal(3, copies.Count);
        Assert.Equal(new Vector3(2f, 3f, 0f), copies[0].transform.position - m_spawner.m_floorPosition.position);
        Assert.Equal(2f, copies[0].transform.localScale.x);

        m_spawner.SpawnEffect("Hit", "World", 40f, 25f);
        Assert.Equal(new Vector3(40f, 25f, 0f), Spawned("Hit")[0].transform.position);
    }

    [Fact]
    public void FacingLeftSwapsTheSidesAndFlipsTheCopy()
    {
        // With the sprite mirrored (x scale -1), the offset is measured from the left point and
        // subtracted, giving left.x - 2. The copy is mirrored, its 30 degree angle becomes 330, it
        // is parented to the player because it is attached, and its flip multiplier is -1.
        EffectSpawnerData dust = Data("WallStickDust");
        dust.m_flipToMatchSpriteFacing = true;
        dust.m_attached = true;
        dust.m_positionOffset = new Vector2(2f, 0f);
        m_scene.playerSprite.transform.localScale = new Vector3(-1f, 1f, 1f);
        m_spawner.SpawnEffect("WallStickDust", null, 0f, 0f, 30f);

        GameObject copy = Spawned("WallStickDust")[0];
        Assert.Equal(m_spawner.m_leftPosition.position.x - 2f, copy.transform.position.x, 3);
        Assert.Equal(-1f, copy.transform.localScale.x);
        Assert.Equal(330f, copy.transform.eulerAngles.z, 3);
        Assert.Same(m_scene.player.transform, copy.transform.parent);
        Assert.Equal(-1, copy.GetComponent<Effect>().m_flipMultiplier);
    }

    [Fact]
    public void RandomRangesStayWithinTheirBounds()
    {
        EffectSpawnerData dust = Data("LandDust");
        dust.m_quantity = 20;
        // Twenty copies with a ±5 x spread must all land within 5 of the floor point and must not
        // all share one x.
        dust.m_randomData.m_positionRandomize = new Vector2(5f, 0f);
        m_spawner.SpawnEffect("LandDust");

        float floorX = m_spawner.m_floorPosition.position.x;
        List<float> xs = Spawned("LandDust").ConvertAll(c => c.transform.position.x - floorX);
        Assert.All(xs, x => Assert.InRange(x, -5f, 5f));
        Assert.True(xs.Exists(x => x != xs[0]));
    }

    [Fact]
    public void AutoSpawnTimesFireOnceEach()
    {
        EffectSpawnerData dust = Data("TurnaroundDust");
        // With auto-spawn times of 0.5 and 0.7, the first check finds one copy and the second
        // finds two. After 0.6 more seconds none are left, so neither time has fired again.
        dust.m_spawnTimes = new List<float> { 0.5f, 0.7f };
        dust.m_spawnAutomatically = true;
        Frames(0.25f);
        Assert.Single(Spawned("TurnaroundDust"));
        Frames(0.2f);
        Assert.Equal(2, Spawned("TurnaroundDust").Count);
        Frames(0.6f);
        Assert.Empty(Spawned("TurnaroundDust"));
    }

    [Fact]
    public void AnEffectGoesWhenItsClipEndsOrAfterItsTime()
    {
        // The spawned copy is removed when its clip ends, somewhere between 0.2 and 0.35 seconds.
        // The instantiated copy, with end-of-clip removal off, outlives that and goes only after
        // its 0.5 seconds.
        m_spawner.SpawnEffect("TurnaroundDust");
        GameObject clipped = Spawned("TurnaroundDust")[0];
        GameObject timed = Object.Instantiate(Prefab("TurnaroundDust", m_spawner));
        Effect timedEffect = timed.GetComponent<Effect>();
        timedEffect.m_destroyOnAnimEnd = false;
        timedEffect.m_destroyAfterTime = 0.5f;

        Frames(0.2f);
        Assert.True(clipped != null);
        Frames(0.15f);
        Assert.True(clipped == null);
        Assert.True(timed != null);
        Frames(0.2f);
        Assert.True(timed == null);
    }

    [Fact]
    public void ParticleMotionStepsFromItsStartSpeedTowardItsTarget()
    {
        // All randomness is zeroed so the spark's path is fixed. The checks show that x stays 0
        // and that over 60 of the 120 sampled heights recur, so the height holds across frames.
        // The rise also slows from the first frames to later ones, and the last 60 frames climb
        // between 9 and 11.
        GameObject spark = Object.Instantiate(Prefab("Hit", m_spawner), new Vector3(0f, 50f, 0f), Quaternion.identity);
        ParticleMotion motion = spark.GetComponent<ParticleMotion>();
        motion.m_startSpeedRandom = 0f;
        motion.m_targetSpeedRandom = 0f;
        motion.m_accelerationRandom = 0f;
        motion.m_angleRandom = 0f;
        spark.GetComponent<Effect>().m_destroyOnAnimEnd = false;

        List<float> heights = new List<float>();
        for (int i = 0; i < 120; i++)
        {
            Frame();
            heights.Add(spark.transform.position.y);
        }
        Assert.Equal(0f, spark.transform.position.x, 3);
        Assert.True(heights.FindAll(h => heights.IndexOf(h) != heights.LastIndexOf(h)).Count > 60);
        Assert.True(heights[5] - heights[0] > heights[59] - heights[54]);
        Assert.InRange(heights[119] - heights[59], 9f, 11f);
    }

    [Fact]
    public void ParticleDropperDropsByTimeAndByDistance()
    {
        EffectSpawner enemySpawner = m_scene.enemy.GetComponent<EffectSpawner>();
        GameObject dropper = Object.Instantiate(Prefab("SmokeDropper", enemySpawner));
        ParticleDropper drops = dropper.GetComponent<ParticleDropper>();
        // With the drop distance at 1000 and no randomness, only the timer drops puffs: five in
        // 0.55 seconds. The second dropper's timer is set to 1000 and it drops JumpDust, keeping
        // its count apart from SmokePuff. Ten steps of 2 units, 20 in all, yield 3 drops.
        drops.m_timeRandom = 0f;
        drops.m_DistanceRandom = 0f;
        drops.m_dropDistance = 1000f;
        Frames(0.55f);
        Assert.Equal(5, Spawned("SmokePuff").Count);

        GameObject mover = Object.Instantiate(Prefab("SmokeDropper", enemySpawner));
        ParticleDropper moving = mover.GetComponent<ParticleDropper>();
        moving.m_dropTime = 1000f;
        moving.m_timeRandom = 0f;
        moving.m_DistanceRandom = 0f;
        moving.m_particleObejct = Prefab("JumpDust", m_spawner);
        Frame();
        for (int i = 0; i < 10; i++)
        {
            mover.transform.position += new Vector3(2f, 0f, 0f);
            Frame();
        }
        Assert.Equal(3, Spawned("JumpDust").Count);
    }

    [Fact]
    public void ParticleAnimationSyncStartsTheClipAtTheSyncedTime()
    {
        EffectSpawner enemySpawner = m_scene.enemy.GetComponent<EffectSpawner>();
        // Takes the particle dropped by the enemy's second effect entry. After one frame its clip
        // time must equal the game time modulo 1, to one decimal.
        GameObject puff = Object.Instantiate(enemySpawner.m_effects[1].m_prefab.GetComponent<ParticleDropper>().m_particleObejct);
        Frame();

        SpriteAnim anim = puff.GetComponent<Effect>().m_sprite.GetComponent<SpriteAnim>();
        Assert.Equal(Time.time % 1f, anim.Time, 1);
    }
}
