/*
 * Exercises the boy scene built by LDScene: walking, jumping, switching the controlled body part,
 * the cute pose, holding and throwing a pickup, energy drain and refill, falling asleep with a
 * level reload, and eating. Each test starts from a freshly built scene with the player's
 * Rigidbody2D cached. It drives the scene only through simulated Input buttons and axes plus
 * Frame, Frames and Until steps, then reads component fields and animation names. Tap and
 * CookieInHand bundle the input and placement steps that several tests share.
 */
using Example;
using UnityEngine;
using Xunit;

// jobs 14, 16 and 17: the boy's control; energy and sleep; eating
public class BoyTests : SceneTest
{
    readonly LDScene m_scene;
    readonly Rigidbody2D m_body;

    public BoyTests()
    {
        m_scene = LDScene.Build();
        m_body = m_scene.player.GetComponent<Rigidbody2D>();
        // Runs 0.2 seconds of frames up front, so each test starts from a scene that has already
        // been stepped rather than one that has not run a frame yet.
        Frames(0.2f);
    }

    /// <summary>
    /// Presses and releases across two frames, so code reacting to the button sees it held on one
    /// frame and released on the next.
    /// </summary>
    static void Tap(string button)
    {
        Input.SetButton(button, true);
        Frame();
        Input.SetButton(button, false);
        Frame();
    }

    void CookieInHand()
    {
        // Places the cookie 2 units right of the hand and runs one frame; the tests below rely on
        // that frame having hinged it to the hand.
        m_scene.cookie.transform.position = m_scene.hand.transform.position + new Vector3(2f, 0f, 0f);
        Frame();
    }

    [Fact]
    public void TheBoyWalksJumpsSwitchesPartsAndIsCute()
    {
        // Holding left for 0.5 seconds must cost more than 0.02 energy, so the starting target is
        // kept for comparison.
        float energy = m_scene.energy.m_targetEnergy;
        Input.SetAxis("Horizontal", -1f);
        Frames(0.5f);
        Assert.Equal(-60f, m_body.velocity.x);
        Assert.False(m_scene.movement.m_facingRight);
        Assert.True(m_scene.energy.m_targetEnergy < energy - 0.02f);
        Input.SetAxis("Horizontal", 0f);

        // A first tap must launch faster than 100 upward; a second tap while airborne must lower
        // the vertical speed rather than add another jump.
        Tap("Jump");
        Assert.True(m_body.velocity.y > 100f);
        float inAir = m_body.velocity.y;
        Tap("Jump");
        Assert.True(m_body.velocity.y < inAir);
        Frames(1f);

        // Fire2 cycles the controlled part Full, Head, Arm and back to Full, and each step swaps
        // which label object is shown. While a part is controlled, the vertical axis moves that
        // part (head at 60, hand at 80) and leaves the body still.
        Tap("Fire2");
        Assert.Equal(LD_PlayerMovement.eBodyPart.Head, m_scene.movement.m_part);
        Assert.True(m_scene.energy.m_textHead.activeSelf && !m_scene.energy.m_textLegs.activeSelf);
        Input.SetAxis("Vertical", 1f);
        Frame();
        Assert.Equal(new Vector2(0f, 60f), m_scene.head.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(0f, m_body.velocity.x);
        Tap("Fire2");
        Assert.True(m_scene.energy.m_textArm.activeSelf && !m_scene.energy.m_textHead.activeSelf);
        Frame();
        Assert.Equal(new Vector2(0f, 80f), m_scene.hand.GetComponent<Rigidbody2D>().velocity);
        Input.SetAxis("Vertical", 0f);
        Tap("Fire2");
        Assert.Equal(LD_PlayerMovement.eBodyPart.Full, m_scene.movement.m_part);
        Assert.True(m_scene.energy.m_textLegs.activeSelf && !m_scene.energy.m_textArm.activeSelf);

        // Holding Fire3 puts the boy in the cute state and animation; releasing it returns him to
        // idle.
        Input.SetButton("Fire3", true);
        Frames(0.1f);
        Assert.True(m_scene.movement.m_cute);
        Assert.Equal("boyCute", m_scene.playerAnim.m_current.name);
        Input.SetButton("Fire3", false);
        Frames(0.1f);
        Assert.False(m_scene.movement.m_cute);
        Assert.Equal("boyIdle", m_scene.playerAnim.m_current.name);
    }

    [Fact]
    public void AHandHoldsAPickupableAndTheArmThrowsIt()
    {
        // Once held, the cookie is hinged to the hand and made light and weightless: mass 0.4,
        // gravity scale 0, layer 25.
        CookieInHand();
        HingeJoint2D hinge = m_scene.cookie.GetComponent<HingeJoint2D>();
        Rigidbody2D cookie = m_scene.cookie.GetComponent<Rigidbody2D>();
        Assert.True(hinge.enabled);
        Assert.Same(m_scene.hand.GetComponent<Rigidbody2D>(), hinge.connectedBody);
        Assert.Equal(0.4f, cookie.mass);
        Assert.Equal(0f, cookie.gravityScale);
        Assert.Equal(25, m_scene.cookie.layer);

        // Two Fire2 taps select the arm, and with the contact flag set, Jump releases the cookie.
        // The hinge goes off, mass becomes 200, gravity returns and velocity is about 130 along
        // the line from player to cookie. The cookie stays on layer 26 until contact with the
        // player ends, then drops to layer 0.
        Tap("Fire2");
        Tap("Fire2");
        m_scene.cookie.GetComponent<LD_getThrown>().m_collidingWIthPlayer = true;
        Input.SetButton("Jump", true);
        Frame();
        Vector2 away = (m_scene.cookie.transform.position - m_scene.player.transform.position).normalized;
        Assert.False(hinge.enabled);
        Assert.Equal(200f, cookie.mass);
        Assert.Equal(1f, cookie.gravityScale);
        Assert.True(cookie.velocity.x > 0f && Mathf.Abs(cookie.velocity.x - away.x * 130f) < 10f);
        Assert.Equal(26, m_scene.cookie.layer);
        m_scene.cookie.GetComponent<LD_getThrown>().m_collidingWIthPlayer = false;
        Frame();
        Assert.Equal(0, m_scene.cookie.layer);
    }

    [Fact]
    public void AStrainedHingeThrowsTheObjectUnasked()
    {
        CookieInHand();
        // A reaction force of 6000 on the hinge releases the cookie with the same heavy mass as a
        // throw, without any input.
        m_scene.cookie.GetComponent<HingeJoint2D>().reactionForce = new Vector2(6000f, 0f);
        Frame();

        Assert.False(m_scene.cookie.GetComponent<HingeJoint2D>().enabled);
        Assert.Equal(200f, m_scene.cookie.GetComponent<Rigidbody2D>().mass);
    }

    [Fact]
    public void EnergyFollowsTimeActionsAndFoodWithinItsBounds()
    {
        // Worked numbers: one idle second drains between 0.0009 and 0.0011, and a jump adds about
        // 0.02 more. After half a second the displayed m_energy has caught up with the target to
        // three decimals, and the bar's x scale mirrors it.
        float start = m_scene.energy.m_targetEnergy;
        Frames(1f);
        Assert.InRange(start - m_scene.energy.m_targetEnergy, 0.0009f, 0.0011f);
        Tap("Jump");
        Assert.InRange(start - m_scene.energy.m_targetEnergy, 0.02f, 0.0215f);
        Frames(0.5f);
        Assert.Equal(m_scene.energy.m_targetEnergy, m_scene.energy.m_energy, 3);
        Assert.Equal(m_scene.energy.m_energy, m_scene.energy.m_bar.transform.localScale.x, 5);

        // Food sets the target to exactly 1. From 0.02, half a second of drain leaves just under
        // 0.02, so the jump's cost would overshoot and the result is held at 0.
        m_scene.energy.AlterEnergy("food");
        Assert.Equal(1f, m_scene.energy.m_targetEnergy);
        m_scene.energy.m_targetEnergy = 0.02f;
        Frames(0.5f);
        Tap("Jump");
        Assert.Equal(0f, m_scene.energy.m_targetEnergy);
    }

    [Fact]
    public void AtZeroEnergyTheBoySleepsAndTheLevelReloads()
    {
        // Displayed energy 0.05 is left to fall toward a target of 0, and the boy must be asleep
        // within 0.6 seconds.
        m_scene.energy.m_energy = 0.05f;
        m_scene.energy.m_targetEnergy = 0f;
        Until(() => m_scene.energy.m_asleep, 0.6f);
        Frame();
        // Asleep, the body gets gravity scale 2 and drag 2, and the head is unconstrained with
        // mass 300. Horizontal input and part switching are ignored.
        Assert.Equal("boySleep", m_scene.playerAnim.m_current.name);
        Assert.Equal(2f, m_body.gravityScale);
        Assert.Equal(2f, m_body.drag);
        Assert.Equal(RigidbodyConstraints2D.None, m_scene.head.GetComponent<Rigidbody2D>().constraints);
        Assert.Equal(300f, m_scene.head.GetComponent<Rigidbody2D>().mass);
        Input.SetAxis("Horizontal", 1f);
        Tap("Fire2");
        Assert.Equal(0f, m_body.velocity.x, 3);
        Assert.Equal(LD_PlayerMovement.eBodyPart.Full, m_scene.movement.m_part);

        // The out-of-energy message shows by 1.5 seconds and is gone 3 seconds later. Then the
        // player object is destroyed, build index 0 is active, and the LD_SceneManager object
        // still exists.
        Frames(1.5f);
        Assert.True(m_scene.energy.m_outOfEnergyMessage.activeSelf);
        Frames(3f);
        Assert.False(m_scene.energy.m_outOfEnergyMessage.activeSelf);
        Until(() => m_scene.player == null, 1.2f);
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("LD_SceneManager"));
    }

    [Fact]
    public void TheMouthBitesFoodStageByStageUntilItIsGone()
    {
        // The cookie takes one bite per arrival at the mouth. On the first frame it plays a bite
        // sound, moves from stage 0 to stage 1 and raises a target of 0.5 to just under 0.6; on
        // the next frame the buffer's scale has changed.
        GameObject[] stages = m_scene.cookie.GetComponent<LD_getEaten>().m_eatenStages;
        Vector3 atMouth = m_scene.mouth.transform.position;
        m_scene.cookie.transform.position = atMouth;
        m_scene.energy.m_targetEnergy = 0.5f;
        Frame();

        Assert.NotNull(GameObject.Find("BiteSound(Clone)"));
        Assert.True(!stages[0].activeSelf && stages[1].activeSelf && !stages[2].activeSelf);
        Assert.InRange(m_scene.energy.m_targetEnergy, 0.599f, 0.6f);
        Frame();
        Assert.NotEqual(Vector3.one, m_scene.cookie.transform.Find("CookieBuffer").localScale);

        // Each further bite needs the cookie moved 100 units away and back; two more bites remove
        // it.
        for (int bite = 0; bite < 2; bite++)
        {
            m_scene.cookie.transform.position = atMouth + new Vector3(0f, 100f, 0f);
            Frame();
            m_scene.cookie.transform.position = atMouth;
            Frame();
        }
        Assert.True(m_scene.cookie == null);
    }
}
