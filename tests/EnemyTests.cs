/*
 * Checks EnemyFloatFollowMovement and the enemy's reactions to damage in the platformer scene. The
 * constructor turns off the enemy's Sting child. Each test then either lets the enemy chase the
 * hero and measures distance and speed, or places DealDamage boxes from Spike beside an enemy to
 * test knockback, parry, invincibility and the zero-health ending.
 */
using Example;
using UnityEngine;
using Xunit;

// jobs 6 and 7: the enemy floats after the hero; hit, death spiral, crash
public class EnemyTests : SceneTest
{
    readonly PlatformerScene m_scene;

    public EnemyTests()
    {
        m_scene = PlatformerScene.Build();
        m_scene.enemy.transform.Find("Sting").gameObject.SetActive(false);
    }

    float DistanceToHero(GameObject enemy)
    {
        return Vector2.Distance(enemy.transform.position, m_scene.player.transform.position);
    }

    // a damage box below the enemy, a little to the given side
    GameObject Spike(GameObject enemy, float side)
    {
        GameObject spike = new GameObject("Spike");
        // The box sits 12 below the enemy's center, shifted sideways by side, with knockback 150
        // and no owner set.
        spike.transform.position = enemy.transform.position + new Vector3(side, -12f, 0f);
        BoxCollider2D box = spike.AddComponent<BoxCollider2D>();
        box.size = new Vector2(10f, 10f);
        box.isTrigger = true;
        DealDamage deal = spike.AddComponent<DealDamage>();
        deal.m_knockbackStrengthX = 150f;
        return spike;
    }

    [Fact]
    public void TheEnemyFollowsTheHeroUnderItsSpeedCapsAndTurnsAround()
    {
        Rigidbody2D body = m_scene.enemy.GetComponent<Rigidbody2D>();
        HingeJoint2D attachment = m_scene.enemy.transform.Find("AttachmentPoint").GetComponent<HingeJoint2D>();
        float start = DistanceToHero(m_scene.enemy);
        bool turned = false;
        for (int i = 0; i < 180; i++)
        {
            Frame();
            // Every frame, speed must stay within 1.2 times the caps of 40 horizontal and 20
            // vertical, which with the small tolerance is 48.01 and 24.01.
            Assert.True(Mathf.Abs(body.velocity.x) <= 40f * 1.2f + 0.01f && Mathf.Abs(body.velocity.y) <= 20f * 1.2f + 0.01f, $"{body.velocity}");
            turned |= m_scene.enemyAnim.m_current.name == "enemyTurnaround";
        }

        // Over 180 frames the enemy must close at least 40 units and play the turnaround clip at
        // some point. It must end mirrored, with the attachment anchor at x -6, and back on the
        // idle clip.
        Assert.True(DistanceToHero(m_scene.enemy) < start - 40f);
        Assert.True(turned);
        Assert.Equal(-1f, m_scene.enemySprite.transform.localScale.x);
        Assert.Equal(-6f, attachment.connectedAnchor.x);
        Assert.Equal("enemyIdle", m_scene.enemyAnim.m_current.name);
    }

    [Fact]
    public void InAnIdleSpellItStopsFollowing()
    {
        // A 0.1 second chase followed by a 100 second idle spell keeps the enemy still for nearly
        // all of the 3 seconds, so it closes less than 30 units.
        m_scene.enemyMovement.m_chaseTimeMin = 0.1f;
        m_scene.enemyMovement.m_chaseTimeMax = 0.1f;
        m_scene.enemyMovement.m_idleTimeMin = 100f;
        m_scene.enemyMovement.m_idleTimeMax = 100f;
        float start = DistanceToHero(m_scene.enemy);
        Frames(3f);

        Assert.True(DistanceToHero(m_scene.enemy) > start - 30f);
    }

    [Fact]
    public void TwoTouchingEnemiesPushEachOtherAway()
    {
        // A copy placed to touch the original must be more than 8 apart after 0.8 seconds, and its
        // m_sprite must point at its own sprite rather than the original's.
        GameObject other = Object.Instantiate(m_scene.enemy, new Vector3(103f, 60f, 0f), Quaternion.identity);
        Frames(0.8f);

        Assert.True(Vector2.Distance(other.transform.position, m_scene.enemy.transform.position) > 8f);
        Assert.NotSame(m_scene.enemySprite, other.GetComponent<EnemyFloatFollowMovement>().m_sprite);
    }

    [Fact]
    public void AHitKnocksItBackFlashesRedAndMakesItInvincibleForAMoment()
    {
        Frame();
        m_scene.enemy.transform.position = new Vector3(60f, 40f, 0f);
        Rigidbody2D body = m_scene.enemy.GetComponent<Rigidbody2D>();
        GameObject collision = m_scene.enemyMovement.m_collisionObject.gameObject;
        // A box 4 to the left knocks the enemy right faster than 50, takes health from 3 to 2 and
        // turns off its collision object. 0.1 seconds later the flash color is red, and collision
        // returns within 0.3 seconds.
        Spike(m_scene.enemy, -4f);
        Frames(0.05f);

        Assert.Equal(2f, m_scene.enemyHealth.m_health);
        Assert.True(body.velocity.x > 50f);
        Assert.False(collision.activeSelf);
        Frames(0.1f);
        Color red = SystemGlobal.Get.m_colorRed;
        Color flash = m_scene.enemySprite.GetComponent<Renderer>().material.GetColor("_Flash");
        Assert.Equal(new Color(red.r, red.g, red.b), new Color(flash.r, flash.g, flash.b));
        Until(() => collision.activeSelf, 0.3f);
    }

    [Fact]
    public void AParriedHitPushesItHalfAsFar()
    {
        Frame();
        // The second enemy is kept at y 300, far above the first, so each box reaches only its own
        // target. Its box, 4 wide and 11 to the left at the same height, leaves health at 3. Its
        // knockback is above 10 but under 60 percent of the plain hit's.
        GameObject other = Object.Instantiate(m_scene.enemy, new Vector3(60f, 300f, 0f), Quaternion.identity);
        Frame();
        m_scene.enemy.transform.position = new Vector3(60f, 40f, 0f);
        other.transform.position = new Vector3(60f, 300f, 0f);
        Spike(m_scene.enemy, -4f);
        GameObject parrySpike = Spike(other, 0f);
        parrySpike.transform.position = other.transform.position + new Vector3(-11f, 0f, 0f);
        parrySpike.GetComponent<BoxCollider2D>().size = new Vector2(4f, 10f);
        Frames(0.05f);

        float hit = m_scene.enemy.GetComponent<Rigidbody2D>().velocity.x;
        float parried = other.GetComponent<Rigidbody2D>().velocity.x;
        Assert.Equal(3f, other.GetComponent<TakeDamage>().m_health);
        Assert.True(parried > 10f && parried < hit * 0.6f, $"parried {parried}, hit {hit}");
    }

    [Fact]
    public void AtZeroHealthItSpiralsUpDivesAndExplodesOnAnObstacle()
    {
        // The floor is lowered to -70. A final hit from health 1 spawns the smoke dropper. The
        // enemy must then rise above 55 from its start at 40, be seen exploding, and be destroyed
        // within 4 seconds.
        m_scene.floor.transform.position = new Vector3(0f, -70f, 0f);
        Frame();
        m_scene.enemy.transform.position = new Vector3(60f, 40f, 0f);
        m_scene.enemyHealth.m_health = 1f;
        Spike(m_scene.enemy, -4f);
        Frames(0.05f);
        Assert.NotNull(GameObject.Find("SmokeDropper(Clone)"));

        float top = 0f;
        bool exploded = false;
        Until(() =>
        {
            top = System.Math.Max(top, m_scene.enemy.transform.position.y);
            exploded |= GameObject.Find("Explode(Clone)") != null;
            return m_scene.enemy == null;
        }, 4f);
        Assert.True(top > 55f);
        Assert.True(exploded);
    }

    [Fact]
    public void FallingOffScreenEndsItWithoutACrash()
    {
        // With the floor gone, the dying enemy must still be destroyed within 5 seconds, and no
        // explosion may appear.
        m_scene.floor.SetActive(false);
        Frame();
        m_scene.enemy.transform.position = new Vector3(60f, 40f, 0f);
        m_scene.enemyHealth.m_health = 1f;
        Spike(m_scene.enemy, -4f);
        Until(() => m_scene.enemy == null, 5f);

        Assert.Null(GameObject.Find("Explode(Clone)"));
    }
}
