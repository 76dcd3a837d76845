/*
 * Sends animation tags to the example hero as SendMessage calls, the way animation events arrive,
 * and checks what each tag does to damage colliders, the time scale, pauses, clip loops and the
 * hero's movement. Each test starts from a freshly built scene with the enemy switched off and
 * half a second of frames already run, so the scene's scripts have started before any tag is sent.
 */
using Example;
using PowerTools;
using UnityEngine;
using Xunit;

// job 11: animation tags, sent as the host's animation events, and time
public class AnimTagTests : SceneTest
{
    readonly PlatformerScene m_scene;
    readonly GameObject m_sprite;
    readonly SpriteAnim m_anim;

    public AnimTagTests()
    {
        m_scene = PlatformerScene.Build();
        // The host loop skips scripts on inactive objects, so with the enemy off none of its
        // scripts run and it can neither move nor hurt the hero.
        m_scene.enemy.SetActive(false);
        m_sprite = m_scene.playerSprite;
        m_anim = m_sprite.GetComponent<SpriteAnim>();
        Frames(0.5f);
    }

    [Fact]
    public void DamageTagsReachEveryReceiver()
    {
        GameObject first = new GameObject("Blade");
        BoxCollider2D firstBox = first.AddComponent<BoxCollider2D>();
        first.AddComponent<DealDamage>();
        GameObject second = new GameObject("Tip");
        CircleCollider2D secondCircle = second.AddComponent<CircleCollider2D>();
        second.AddComponent<DealDamage>();
        m_sprite.GetComponent<AnimTagReceiver>().m_tagReceivers = new[] { first, second };
        // The host starts a script only on a frame after the one it was made in, so this frame
        // lets the new objects' scripts start before any tag is sent.
        Frame();

        m_sprite.SendMessage("AnimDamageOff");
        Assert.False(firstBox.enabled);
        Assert.False(secondCircle.enabled);
        m_sprite.SendMessage("AnimDamageOn");
        Assert.True(firstBox.enabled);
        Assert.True(secondCircle.enabled);
    }

    [Fact]
    public void SlowMotionTakesTheLowestValueUntilItsClipChanges()
    {
        GameObject other = new GameObject("OtherSprite");
        // The 10-second clip keeps the other sprite on the same clip for the whole test, so its
        // slow-motion request stays in force.
        other.AddComponent<SpriteAnim>().m_startClip = Build.Clip("long", 10f);
        other.AddComponent<AnimTagReceiver>().m_tagReceivers = new GameObject[0];
        Frame();
        other.SendMessage("AnimSlowMoOn", 0.5f);
        m_sprite.SendMessage("AnimSlowMoOn", 0.2f);
        Frame();
        // With requests of 0.5 and 0.2 in force, the lower one, 0.2, wins.
        Assert.Equal(0.2f, Time.timeScale);

        m_anim.Play(m_scene.playerAnim.m_run);
        Frames(0.1f);
        // Playing another clip on the hero drops its 0.2 request, leaving the other sprite's 0.5.
        Assert.Equal(0.5f, Time.timeScale);
        other.SendMessage("AnimSlowMoOn", 0.0001f);
        Frame();
        // A request of 0.0001 gives 0.001, so the time scale has a floor of 0.001.
        Assert.Equal(0.001f, Time.timeScale);
        Object.Destroy(other);
        Frames(0.1f);
        // Destroying the other sprite ends its request, and with none left the scale is back to 1.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void APauseHoldsTimeForItsRealLength()
    {
        m_sprite.SendMessage("AnimPauseTime", 0.2f);
        Frame();
        float paused = Time.time;
        Frames(0.15f);
        // While paused, Time.time stands still, so the pause must count its 0.2 in real time: it
        // still holds after 0.15, and after 0.25 in all it has ended and the scale is back to 1.
        Assert.Equal(paused, Time.time);
        Frames(0.1f);
        Assert.True(Time.time > paused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void LoopEndJumpsBackTheGivenNumberOfTimes()
    {
        m_anim.Play(Build.Clip("combo", 1f));
        m_anim.Time = 0.2f;
        m_sprite.SendMessage("AnimLoopStart");
        for (int loop = 0; loop < 2; loop++)
        {
            m_anim.Time = 0.6f;
            m_sprite.SendMessage("AnimLoopEnd", 2);
            Assert.Equal(0.2f, m_anim.Time);
        }
        // A count of 2 jumps back twice, so the third AnimLoopEnd leaves the time at 0.6.
        m_anim.Time = 0.6f;
        m_sprite.SendMessage("AnimLoopEnd", 2);
        Assert.Equal(0.6f, m_anim.Time);

        // with no count it loops for ever
        for (int loop = 0; loop < 5; loop++)
        {
            m_anim.Time = 0.6f;
            m_sprite.SendMessage("AnimLoopEnd");
            Assert.Equal(0.2f, m_anim.Time);
        }

        // another clip ends the endless loop, and the next loop keeps its own count
        m_anim.Play(m_scene.playerAnim.m_run);
        Frames(0.1f);
        m_anim.Play(Build.Clip("combo", 1f));
        m_anim.Time = 0.2f;
        m_sprite.SendMessage("AnimLoopStart");
        m_anim.Time = 0.6f;
        m_sprite.SendMessage("AnimLoopEnd", 1);
        Assert.Equal(0.2f, m_anim.Time);
        m_anim.Time = 0.6f;
        m_sprite.SendMessage("AnimLoopEnd", 1);
        Assert.Equal(0.6f, m_anim.Time);
    }

    [Fact]
    public void TheHerosOwnTagsDoWhatTheySay()
    {
        Rigidbody2D body = m_scene.player.GetComponent<Rigidbody2D>();
        m_scene.player.SendMessage("AnimRunOff");
        Input.SetAxis("Horizontal", 1f);
        Frames(0.2f);
        // With running off, a full right stick still leaves the hero's horizontal speed at 0.
        Assert.Equal(0f, body.velocity.x);
        m_scene.player.SendMessage("AnimRunOn");
        Frames(0.2f);
        Assert.True(body.velocity.x > 0f);
        Input.SetAxis("Horizontal", 0f);
        Frames(1f);

        m_scene.player.SendMessage("AnimEffect", "LandDust");
        // The spawned copy is named with "(Clone)", as the host's instantiation names copies.
        Assert.NotNull(GameObject.Find("LandDust(Clone)"));

        Input.SetAxis("Right Trigger", 1f);
        Frame();
        m_scene.player.SendMessage("AnimRunOff");
        Input.SetAxis("Horizontal", 1f);
        m_scene.player.SendMessage("AnimMove", 0.4f);
        Frame();
        // The expected speed is 0.4 times 250 times that frame's deltaTime, checked to three
        // decimals.
        Assert.Equal(0.4f * 250f * Time.deltaTime, body.velocity.x, 3);

        m_scene.player.transform.position = new Vector3(0f, 200f, 0f);
        Input.SetButton("Fire1", true);
        Frames(0.1f);
        float before = body.velocity.y;
        Frames(0.1f);
        float unheld = body.velocity.y - before;
        m_scene.player.SendMessage("AnimJumpHoldOn");
        before = body.velocity.y;
        Frames(0.1f);
        // The hero is at y 200, in the air; with the jump held on, the rise in vertical speed over
        // 0.1 seconds must beat the rise without it by more than 20.
        Assert.True(body.velocity.y - before > unheld + 20f);

        m_scene.player.SendMessage("AnimGravity", 0.25f);
        Assert.Equal(0.25f, body.gravityScale);
        body.velocity = new Vector2(0f, 100f);
        m_scene.player.SendMessage("AnimMuffleYVelocity");
        // From 100 the muffle gives 33, and a second call leaves it at 33, so muffling does not
        // compound.
        Assert.Equal(33f, body.velocity.y, 3);
        m_scene.player.SendMessage("AnimMuffleYVelocity");
        Assert.Equal(33f, body.velocity.y, 3);
    }
}
