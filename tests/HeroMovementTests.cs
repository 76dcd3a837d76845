/*
 * Runs the hero, with the enemy switched off, through running, jumps of varying hold, queued and
 * late jump presses, turnarounds and wall sticking. Each test sets input axes and buttons, steps
 * frames and reads the animation clip name, the body's velocity and the y position. Input stays
 * set across frames until changed, so each step releases what it no longer needs. JumpHeight
 * measures a jump's peak, Tap presses a button for one frame, and StickToTheWall puts the hero on
 * the scene's wall.
 */
using Example;
using UnityEngine;
using Xunit;

// jobs 1 and 2: run, jump, fall, land, turn around; wall stick, wall jump, down-skid
public class HeroMovementTests : SceneTest
{
    readonly PlatformerScene m_scene;
    readonly Rigidbody2D m_body;

    public HeroMovementTests()
    {
        m_scene = PlatformerScene.Build();
        m_scene.enemy.SetActive(false);
        m_body = m_scene.player.GetComponent<Rigidbody2D>();
        Frames(0.5f);
    }

    string Clip { get { return m_scene.playerAnim.m_current.name; } }
    float Y { get { return m_scene.player.transform.position.y; } }

    /// <summary>
    /// Holds jump for heldFrames frames, runs 90 frames and returns the highest y reached minus the
    /// starting y. With heldFrames 1 the button is down for exactly the first frame; 90 or more
    /// keeps it down until the release after the loop.
    /// </summary>
    float JumpHeight(int heldFrames)
    {
        float start = Y;
        float top = start;
        Input.SetButton("Fire1", true);
        for (int i = 0; i < 90; i++)
        {
            if (i == heldFrames)
                Input.SetButton("Fire1", false);
            Frame();
            top = System.Math.Max(top, Y);
        }
        Input.SetButton("Fire1", false);
        return top - start;
    }

    [Fact]
    public void HeroRunsJumpsFallsAndLands()
    {
        Assert.Equal("idle", Clip);
        Input.SetAxis("Horizontal", 1f);
        Frames(0.5f);
        // After 0.5 s of full right input the run speed has reached 107, checked to one decimal.
        Assert.Equal(107f, m_body.velocity.x, 1);
        Assert.Equal("run", Clip);

        Input.SetAxis("Horizontal", 0f);
        Frames(0.6f);
        Assert.Equal(0f, m_body.velocity.x);
        Assert.Equal("idle", Clip);

        Input.SetButton("Fire1", true);
        Frame();
        Assert.Equal("jump", Clip);
        Assert.NotNull(GameObject.Find("JumpDust(Clone)"));
        Frame();
        // On the second jump frame the "BufferRotated" child is no longer at x scale 1, so it has
        // been stretched or squashed.
        Assert.NotEqual(1f, m_scene.player.transform.Find("BufferRotated").localScale.x);
        Input.SetButton("Fire1", false);
        Until(() => Clip == "fall");
        Until(() => Clip == "land");
        Assert.NotNull(GameObject.Find("LandDust(Clone)"));
        // Landing puts the hero back on the ground height of 10.01.
        Assert.Equal(10.01f, Y, 2);
        Until(() => Clip == "idle", 0.3f);
    }

    [Fact]
    public void HeldJumpRisesHigherThanATapAndAnEarlyReleaseDrops()
    {
        // The three jumps run back to back, each starting from wherever the previous 90 frames
        // left the hero.
        float held = JumpHeight(40);
        float tapped = JumpHeight(1);
        float released = JumpHeight(6);

        // A full hold must clear a one-frame tap by more than 10 units, and a release after 6
        // frames must fall short of the full hold.
        Assert.True(held > tapped + 10f, $"held {held}, tapped {tapped}");
        Assert.True(released < held, $"released {released}, held {held}");
    }

    [Fact]
    public void ReversingOnTheGroundPlaysTheTurnaround()
    {
        Input.SetAxis("Horizontal", 1f);
        Frames(0.3f);
        Input.SetAxis("Horizontal", -1f);
        Frame();

        Assert.Equal("turnaround", Clip);
        Assert.NotNull(GameObject.Find("TurnaroundDust(Clone)"));
        // The sprite flips to x scale −1 on the first frame of the reversal, together with the
        // turnaround clip and its dust.
        Assert.Equal(-1f, m_scene.playerSprite.transform.localScale.x);
        Until(() => Clip == "run", 0.3f);
    }

    [Fact]
    public void AJumpPressedJustBeforeLandingIsQueued()
    {
        Tap("Fire1");
        // Waits until the hero is descending below y 15, near the ground, then holds jump; the
        // queued press must start a new jump within 0.12 s.
        Until(() => m_body.velocity.y < 0f && Y < 15f);
        Input.SetButton("Fire1", true);
        Until(() => Clip == "jump", 0.12f);
        Input.SetButton("Fire1", false);

        // pressed too early, the press is forgotten
        Until(() => Clip == "idle");
        Tap("Fire1");
        // Here jump is pressed as soon as the descent begins and is held through the landing; 0.1
        // s after landing the clip must still not be "jump".
        Until(() => m_body.velocity.y < 0f);
        Input.SetButton("Fire1", true);
        Until(() => Clip == "land");
        Frames(0.1f);
        Assert.NotEqual("jump", Clip);
    }

    static void Tap(string button)
    {
        Input.SetButton(button, true);
        Frame();
        Input.SetButton(button, false);
    }

    [Fact]
    public void AJumpJustAfterWalkingOffAnEdgeStillJumps()
    {
        // Starts on the ground at x −290 and walks left off an edge; a press on the first falling
        // frame still jumps.
        m_scene.player.transform.position = new Vector3(-290f, 10.01f, 0f);
        Input.SetAxis("Horizontal", -1f);
        Until(() => Clip == "fall");
        Input.SetButton("Fire1", true);
        Frame();
        Assert.Equal("jump", Clip);

        // past the leeway it only falls
        m_scene.player.transform.position = new Vector3(-250f, 40f, 0f);
        m_body.velocity = Vector2.zero;
        Input.SetButton("Fire1", false);
        Until(() => Clip == "idle" || Clip == "run");
        Until(() => Clip == "fall");
        Frames(0.15f);
        Input.SetButton("Fire1", true);
        Frame();
        Assert.Equal("fall", Clip);
    }

    /// <summary>
    /// Places the hero on the ground at x 110, lets it settle, then holds right and jump until
    /// "wallStick" plays; jump is released afterwards so later presses count as new.
    /// </summary>
    void StickToTheWall()
    {
        m_scene.player.transform.position = new Vector3(110f, 10.01f, 0f);
        Frames(0.1f);
        Input.SetAxis("Horizontal", 1f);
        Input.SetButton("Fire1", true);
        Until(() => Clip == "wallStick");
        Input.SetButton("Fire1", false);
    }

    [Fact]
    public void HeroSticksToAWallSlidesUnderTheCapAndJumpsOff()
    {
        StickToTheWall();
        // Stuck to the wall on its right, the sprite faces left, away from it.
        Assert.Equal(-1f, m_scene.playerSprite.transform.localScale.x);
        Assert.NotNull(GameObject.Find("WallStickDust(Clone)"));
        Input.SetAxis("Horizontal", 0f);
        Frames(1f);
        // After a second with no input the hero slides downward, at no more than 120.
        Assert.True(m_body.velocity.y >= -120f && m_body.velocity.y < 0f, $"slides at {m_body.velocity.y}");
        Assert.Equal("wallStick", Clip);

        // jumps up off it, and can't stick to the same wall before landing
        float before = Y;
        Input.SetButton("Fire1", true);
        Frame();
        Assert.Equal("jump", Clip);
        // The wall jump launches upward faster than 150; holding toward the same wall for 0.5 s
        // afterwards must not stick again.
        Assert.True(m_body.velocity.y > 150f);
        Input.SetAxis("Horizontal", 1f);
        Frames(0.5f);
        Assert.NotEqual("wallStick", Clip);
        Assert.True(Y > before);
    }

    [Fact]
    public void HoldingDownSkidsFasterAndAJumpPointingDownDropsOff()
    {
        // The wall is moved and made 800 tall so the hero stays beside it for the whole skid.
        m_scene.wall.transform.position = new Vector3(150f, 450f, 0f);
        m_scene.wall.GetComponent<BoxCollider2D>().size = new Vector2(20f, 800f);
        StickToTheWall();
        Input.SetAxis("Horizontal", 0f);
        Frames(0.6f);
        float slide = m_body.velocity.y;

        Input.SetAxis("Vertical", -1f);
        Frames(0.3f);
        // Holding down must speed the descent by more than 40 over the plain slide, while staying
        // capped at 190.
        Assert.True(m_body.velocity.y < slide - 40f, $"skids at {m_body.velocity.y}, slid at {slide}");
        Assert.True(m_body.velocity.y >= -190f);

        Input.SetButton("Fire1", true);
        Frame();
        // Jump with down still held gives a downward velocity, dropping off the wall instead of
        // jumping up.
        Assert.True(m_body.velocity.y < 0f, $"down-jump at {m_body.velocity.y}");
    }

    [Fact]
    public void HeroFallsWhenTheWallEnds()
    {
        // With the box centered at y 190, a height of 300 spans y 40 to 340, so the hero slides
        // off its bottom and ends below 45.
        m_scene.wall.transform.position = new Vector3(150f, 190f, 0f);
        m_scene.wall.GetComponent<BoxCollider2D>().size = new Vector2(20f, 300f);
        m_scene.player.transform.position = new Vector3(125f, 60f, 0f);
        Input.SetAxis("Horizontal", 1f);
        Until(() => Clip == "wallStick");
        Input.SetAxis("Horizontal", 0f);

        Until(() => Clip == "fall", 8f);
        Assert.True(Y < 45f);
    }
}
