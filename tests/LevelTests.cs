/*
 * Checks the level scenes: the adult's approval meter and its win-over, the exit that loads the
 * next level, the camera's look-ahead, several props and the quit menu. Each test builds an
 * LDScene after the base constructor has reset the loop and the static level counters. PlaceBoy
 * and WalkPast put the boy at a given x with zero velocity, so approval and position readings
 * start from a known state. Fire3 is held as the cute input and Horizontal walks.
 */
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// jobs 15 and 18 to 21: charming adults; level flow; camera; level props; quit menu
public class LevelTests : SceneTest
{
    readonly LDScene m_scene;
    readonly LD_adult m_adult;

    public LevelTests()
    {
        m_scene = LDScene.Build();
        m_adult = m_scene.adultScript;
        Frames(0.2f);
    }

    void PlaceBoy(float x)
    {
        m_scene.player.transform.position = new Vector3(x, 20.01f, 0f);
        m_scene.player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Frame();
    }

    // the approval won by walking past the adult at the given side, from a fresh start
    float WalkPast(float from, bool cute)
    {
        PlaceBoy(from);
        m_adult.m_approval = 0f;
        Input.SetButton("Fire3", cute);
        Input.SetAxis("Horizontal", 1f);
        Frames(0.3f);
        Input.SetAxis("Horizontal", 0f);
        Input.SetButton("Fire3", false);
        return m_adult.m_approval;
    }

    [Fact]
    public void AtFullApprovalTheAdultIsCharmedAndWonOver()
    {
        // At x 120 the boy is close enough for the approval bar to show.
        PlaceBoy(120f);
        Assert.True(m_adult.m_approvalBarBuffer.activeSelf);
        m_adult.m_approval = 0.95f;
        Input.SetButton("Fire3", true);
        // Approval starting at 0.95 must reach exactly 1 within a second, so the gain stops at the
        // top instead of overshooting.
        Until(() => m_adult.m_approval == 1f, 1f);
        Frame();

        Assert.True(m_adult.m_artSmitten.activeSelf && !m_adult.m_artRegular.activeSelf);
        Assert.Equal(1, m_scene.exit.m_adultCount);
        Assert.NotNull(GameObject.Find("SuccessTrumpet(Clone)"));
        Assert.Null(GameObject.Find("ApproveSound(Clone)"));
        Assert.True(m_scene.balloon.activeSelf);
        // Unity's == null is true for a destroyed object, so this checks that the barrier was
        // destroyed on the win-over.
        Assert.True(m_scene.barrier == null);
        Frames(0.6f);
        // The approve sound and the heart flash follow the trumpet only after up to 0.6 s.
        Assert.NotNull(GameObject.Find("ApproveSound(Clone)"));
        Assert.Equal("heartFlash", m_adult.m_heartBarSprite.GetComponent<LD_heartBar>().m_current.name);
        Assert.Equal("adultWinOver", m_adult.m_sprite.GetComponent<LD_adultAnims>().m_current.name);
        Frames(0.5f);
        Assert.Equal("adultWonOverIdle", m_adult.m_sprite.GetComponent<LD_adultAnims>().m_current.name);
        Frames(3f);
        Assert.False(m_adult.m_heartBarSprite.activeSelf);
        // The count is still 1 after the heart bar hides, so a won-over adult is counted once.
        Assert.Equal(1, m_scene.exit.m_adultCount);
    }

    [Fact]
    public void ApprovalGrowsWithNearnessCutenessAndSpeedOnlyWhileTheBarShows()
    {
        // At x 0 the bar is hidden, and even a held cute input adds no approval.
        PlaceBoy(0f);
        Assert.False(m_adult.m_approvalBarBuffer.activeSelf);
        Input.SetButton("Fire3", true);
        Frames(0.5f);
        Assert.Equal(0f, m_adult.m_approval);

        // Each WalkPast starts from zero approval, so the results compare directly: cute gives
        // exactly 5 times the plain gain, and starting at x 65 instead of 110 gives less.
        float plain = WalkPast(110f, false);
        float cute = WalkPast(110f, true);
        float far = WalkPast(65f, false);
        Assert.True(plain > 0f);
        Assert.Equal(5f, cute / plain, 3);
        Assert.True(far < plain);

        // cute and still: a slow, steady gain
        m_adult.m_approval = 0f;
        PlaceBoy(120f);
        Input.SetButton("Fire3", true);
        Frames(0.5f);
        // Standing still with cute held for 0.5 s yields about 0.05, roughly 0.1 per second, and
        // the bar's y scale mirrors the approval value.
        Assert.InRange(m_adult.m_approval, 0.045f, 0.055f);
        Assert.Equal(m_adult.m_approval, m_adult.m_approvalBar.transform.localScale.y, 5);
    }

    [Fact]
    public void TheExitLoadsTheNextLevelWithTheAdultsCounted()
    {
        // The counter text follows m_adultCount after one frame.
        m_scene.exit.m_adultCount = 2;
        Frame();
        Assert.Equal("2", m_scene.adultCounter.GetComponent<TextMesh>().text);
        // The barrier is switched off so the boy can be placed at the exit at x 295.
        m_scene.barrier.SetActive(false);
        PlaceBoy(295f);

        Assert.NotNull(GameObject.Find("DoorSound(Clone)"));
        Assert.NotEqual(Vector3.one, m_scene.exitDoor.transform.Find("DoorSprite").localScale);
        Frames(0.3f);
        // The load is delayed: build index 0 is still active after 0.3 s and index 2 after 0.5 s,
        // with the count carried into the static total and the player destroyed.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Frames(0.2f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(2, LD_sceneManager.m_adultTotalCount);
        Assert.True(m_scene.player == null);

        GameObject manager = GameObject.Find("LD_SceneManager");
        LDScene next = LDScene.Build();
        Frame();
        // Building the next level must reuse the existing "LD_SceneManager" object, and its
        // counter shows the carried total of 2.
        Assert.Same(manager, GameObject.Find("LD_SceneManager"));
        Assert.Equal("2", next.adultCounter.GetComponent<TextMesh>().text);
    }

    [Fact]
    public void TheCameraFollowsAndLooksAheadOnTheFacingSide()
    {
        Transform camera = m_scene.camera.transform;
        Transform boy = m_scene.player.transform;
        Assert.Equal(0f, camera.position.x);

        // moving the head, the camera doesn't look ahead
        Input.SetButton("Fire2", true);
        Frame();
        Input.SetAxis("Horizontal", 1f);
        Frames(1f);
        Assert.Equal(boy.position.x, camera.position.x);
        Input.SetButton("Fire2", false);
        Frame();
        Input.SetButton("Fire2", true);
        Frame();
        Input.SetButton("Fire2", false);
        Frame();
        Input.SetButton("Fire2", true);

        Frames(1.5f);
        Input.SetAxis("Horizontal", 0f);
        Frames(1.5f);
        Assert.True(boy.position.x > 60f);
        // After walking right and stopping, the camera settles 20 ahead of the boy on his facing
        // side.
        Assert.Equal(boy.position.x + 20f, camera.position.x, 2);

        Input.SetAxis("Horizontal", -1f);
        // A 0.2 s tap left leaves the camera centered on the boy, while a full second left moves
        // the lead to 20 on the left, the new facing side.
        Frames(0.2f);
        Input.SetAxis("Horizontal", 0f);
        Frames(1.5f);
        Assert.Equal(boy.position.x, camera.position.x, 2);

        Input.SetAxis("Horizontal", -1f);
        Frames(1f);
        Input.SetAxis("Horizontal", 0f);
        Frames(1.5f);
        Assert.Equal(boy.position.x - 20f, camera.position.x, 2);
    }

    [Fact]
    public void PropsAppearPushStretchBlinkAndPickOneSound()
    {
        // A second energy bar and a proximity stash are built at x 260, and the stash moves that
        // bar when it triggers.
        GameObject extra = Build.Obj("SecondBar", null, 260f, 10f);
        LD_energyBar extraBar = extra.AddComponent<LD_energyBar>();
        extraBar.m_bar = Build.Obj("Bar", extra);
        extraBar.m_outOfEnergyMessage = Build.Obj("Message", extra);
        extraBar.m_energy = extraBar.m_targetEnergy = 0.5f;
        LD_appearOnProximity proximity = Build.Obj("TreatStash", null, 260f, 10f).AddComponent<LD_appearOnProximity>();
        GameObject treats = proximity.m_stuffToAppear = Build.Obj("Treats", proximity.gameObject);
        proximity.m_extraToMove = extra;
        Frames(0.1f);
        Assert.False(treats.activeSelf);
        // Before the boy comes near, the treats stay hidden and the bar's target energy has been
        // raised from 0.5 to 1.
        Assert.Equal(1f, extraBar.m_targetEnergy);
        PlaceBoy(245f);
        Assert.True(treats.activeSelf);
        // Placing the boy at x 245 reveals the treats and lifts the extra bar to y 90; over the
        // next second its energy drains below full.
        Assert.Equal(90f, extra.transform.position.y);
        Frames(1f);
        Assert.True(extraBar.m_targetEnergy < 1f);

        Rigidbody2D rope = GameObject.Find("RopeEnd").GetComponent<Rigidbody2D>();
        float push = rope.velocity.x;
        Frames(0.5f);
        // Over 0.5 s the rope end's x velocity grows by 50.
        Assert.Equal(50f, rope.velocity.x - push, 0);
        // The arm segment's y scale is half the length of a (6, 4) vector: √52 / 2 ≈ 3.606.
        Assert.Equal((float)System.Math.Sqrt(6f * 6f + 4f * 4f) / 2f, m_scene.player.transform.Find("ArmSegment").localScale.y, 3);

        LD_flashReticule reticule = GameObject.Find("Reticule").GetComponent<LD_flashReticule>();
        bool shown = reticule.m_flashThisOnOff.activeSelf;
        int changes = 0;
        for (int i = 0; i < 30; i++)
        {
            Frame();
            changes += reticule.m_flashThisOnOff.activeSelf != shown ? 1 : 0;
            shown = reticule.m_flashThisOnOff.activeSelf;
        }
        // The reticule's on/off state must change 6 times in 30 frames.
        Assert.Equal(6, changes);

        Transform giggles = m_scene.player.transform.Find("Giggles");
        int on = 0;
        for (int i = 0; i < giggles.childCount; i++)
            on += giggles.GetChild(i).gameObject.activeSelf ? 1 : 0;
        // Exactly one of the Giggles children is active, so one sound is picked.
        Assert.Equal(1, on);
    }

    [Fact]
    public void EscapeTogglesTheQuitMenuAndSpaceQuitsOnlyWhileItShows()
    {
        GameObject visuals = m_scene.quitMenu.transform.Find("QuitVisuals").gameObject;
        Input.SetButton("space", true);
        Frame();
        Input.SetButton("space", false);
        // Space alone does nothing while the menu is hidden.
        Assert.False(Application.quitRequested);

        Input.SetButton("escape", true);
        Frame();
        Input.SetButton("escape", false);
        Frame();
        Assert.True(visuals.activeSelf);
        Input.SetButton("escape", true);
        Frame();
        Input.SetButton("escape", false);
        Frame();
        Assert.False(visuals.activeSelf);

        // Escape is pressed again and kept down while space is pressed, so the quit request comes
        // while the menu shows.
        Input.SetButton("escape", true);
        Frame();
        Input.SetButton("space", true);
        Frame();
        Assert.True(Application.quitRequested);
    }
}
