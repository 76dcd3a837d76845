/*
 * Moves a 2D platformer character each frame from controller input. It reads the stick and
 * buttons, builds a horizontal run force with acceleration and deceleration, and runs a chain of
 * checks that switch between action states such as idle, run, jump, fall, land, turnaround, wall
 * stick, hit and attack. It then writes the rigid body's velocity from run force, jump-hold force
 * and decaying external forces. EnterState is the only place the current state changes, and it
 * sets the permission flags (can jump, fall, land, change facing, gravity scale) that the later
 * per-frame checks read. Two public methods apply damage knockback and attack recoil as external
 * forces. The Anim* methods are not called inside this class; they let outside callers toggle
 * running, gravity and vertical damping.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    //---------REFERENCES---------

    [Header("Sprite")]
    public GameObject m_sprite;
    [Header("Collision Parent")]
    public Transform m_collisionObject;
    [Header("Physics Objects")]
    public GameObject[] m_physicsObjects;
    [Header("Debug")]
    public TextMesh m_debugText;
    public Transform m_testRotationThingy;

    //---------VARIABLES---------

    [Header("Run")]
    public float m_runSpeed = 107f;
    /// <summary>
    /// Per-second change of m_runForce toward the stick value; at 60 frames per second one frame
    /// adds 4, so full input is reached in a single frame.
    /// </summary>
    public float m_acceleration = 240f;
    /// <summary>
    /// At 60 frames per second, releasing the stick removes about 2.67 per frame, so the run force
    /// drops from 1 to 0 in one frame.
    /// </summary>
    public float m_deceleration = 160f;
    /// <summary>
    /// Compared after InputXFromJoystick doubles the raw axis: raw 0.14 becomes 0.28 and is zeroed,
    /// while raw 0.15 becomes 0.3, which is not below 0.3, so it is kept.
    /// </summary>
    public float m_deadZoneSize = 0.3f;
    [Header("Jump")]
    public float m_jumpStrength = 204f;
    /// <summary>
    /// Divided by 1000 into m_inputY; Update then multiplies by m_jumpStrength*60, so holding the
    /// button adds 0.03*204*60 = 367.2 units per second of upward acceleration.
    /// </summary>
    public float m_jumpHoldStrength = 30f;
    /// <summary>
    /// Used instead of the hold force only while vertical speed is between -1.5 and 0, near the
    /// apex: 0.075*204*60 = 918 per second.
    /// </summary>
    public float m_jumpHangtimeStrength = 75f;
    public float m_jumpHangtimeSize = 1.5f;
    /// <summary>
    /// Releasing the button takes 0.3*204 = 61.2 off vertical velocity at once.
    /// </summary>
    public float m_jumpReleaseDownForce = 0.3f;
    /// <summary>
    /// Seconds after the last grounded frame during which entering Fall still leaves jumping
    /// enabled.
    /// </summary>
    public float m_afterGroundJumpLeeway = 0.1f;
    /// <summary>
    /// A press up to 0.12 s before jumping is re-enabled (for example by landing) still triggers
    /// the jump, provided the button is held until then.
    /// </summary>
    public float m_jumpQueueBeforeLandTime = 0.12f;
    [Header("Wall Stick")]
    public float m_wallStickAttachVelocityThreshold = 150f;
    public float m_wallStickGravity = 0.1f;
    public float m_wallStickVelocitySlowAmmount = 10f;
    /// <summary>
    /// Also defines m_againstObstacleLeft/Right, so a wall counts only when at least three side
    /// rays hit it.
    /// </summary>
    public int m_wallStickRayHitsNecessary = 3;
    public float m_wallStickDownVelocityNeededToDropOffPastEnd = 50f;
    /// <summary>
    /// Degrees kept clear of horizontal; JumpVelocityAndDownJump uses the wall branch only for
    /// stick angles strictly between -160 and -20, which means the stick is pointing down.
    /// </summary>
    public float m_wallJumpDownThreshold = 20f;
    /// <summary>
    /// Cap on downward speed while wall sticking and not skidding.
    /// </summary>
    private float m_wallSlideMaxVelocity = 120f;
    [Header("Wall Skid")]
    private float m_wallDownSkidAngleThresh = 5f;
    /// <summary>
    /// The raw vertical axis must be below -0.35 to start a skid.
    /// </summary>
    private float m_wallDownSkidStickThresh = 0.35f;
    private float m_wallDownSkidAngleExtraIntoWall = 50f;
    /// <summary>
    /// The skid speed cap starts at 115 and grows by 28 per second up to 190, so it reaches its top
    /// after about 2.7 s on one wall.
    /// </summary>
    private float m_wallDownSkidMaxVelocityBottom = 115f;
    private float m_wallDownSkidMaxVelocityTop = 190f;
    private float m_wallDownSkidMaxVelocityIncreaseRate = 28f;
    /// <summary>
    /// Per-second vertical acceleration scaled by the vertical axis: at -1 and 60 frames per
    /// second, each frame subtracts about 15.8 from vertical velocity.
    /// </summary>
    private float m_wallDownSkidAccelSpeed = 950f;
    /// <summary>
    /// When a skid ends, vertical velocity is multiplied by 0.2, so -150 becomes -30.
    /// </summary>
    private float m_wallDownSkidDecelMultiplier = 0.2f;
    /// <summary>
    /// Once a skid starts, it continues for at least 0.2 s even if the stick leaves the angle
    /// window.
    /// </summary>
    private float m_wallDownSkidMinimumTime = 0.2f;
    [Header("External Force")]
    private float m_externalForceDepleteRateX = 140f;
    /// <summary>
    /// Vertical external force is applied as acceleration and burns off very fast; an attack's
    /// +3000 is 1667 after the first frame at 60 frames per second (about +27.8 velocity), 333
    /// after the second, and 0 by the third.
    /// </summary>
    private float m_externalForceDepleteRateY = 80000f;
    /// <summary>
    /// On the ground the horizontal burn-off doubles to 280 per second.
    /// </summary>
    private float m_externalForceDepleteRateXGroundMultiply = 2f;
    [Header("Hit")]
    private float m_invincibleTimeAfterHit = 2.2f;
    [Header("Effects")]
    private float m_wallSlideDustMin = 18f;
    private float m_wallSlideDustMax = 40f;
    private float m_wallSlideDustMaxTime = 0.5f;

    //---------PRIVATES---------

    private PlayerDetectors m_detectors;
    private PlayerAnim m_anim;
    private Rigidbody2D m_rigidBody;
    private FlashSprite m_flashSprite;
    private ScaleBounceSprite m_scaleBounceSprite;
    private EffectSpawner m_effectSpawner;
    private PhysicsObjectVelocityAdder m_physicsVelocityAdder;
    private PlayerAttackAngleHelper m_playerAttackAngleHelper;

    //states
    private eActionState m_state;
    /// <summary>
    /// Clamped to -1..1, zeroed inside the dead zone, and held at 0 whenever running is disabled.
    /// </summary>
    private float m_inputX;
    /// <summary>
    /// Jump-hold force in thousandths; nonzero only while the jump button is held after a jump.
    /// </summary>
    private float m_inputY;
    /// <summary>
    /// Knockback, recoil and attack boosts; they decay each frame in BurnOffExternalForce.
    /// </summary>
    private float m_externalForceX;
    private float m_externalForceY;
    /// <summary>
    /// Set by AnimMove and cleared whenever the attack animation is not the current one.
    /// </summary>
    private float m_animTagForceX;
    private float m_animTagForceY;
    /// <summary>
    /// Normally in -1..1, but a wall jump can set up to about 1.67, which RunDecelerate then bleeds
    /// off.
    /// </summary>
    private float m_runForce;
    private bool m_onGround;
    private bool m_canJump;
    private bool m_canJumpDrop;
    private bool m_canRun = true;
    private bool m_canTriggerTurnaroundAnim;
    private bool m_canSlowWallStickVelocity;
    private bool m_canJumpHold;
    private bool m_jumpQued;
    private bool m_canTakeHit = true;
    private bool m_canFall = true;
    private bool m_canLand = true;
    private bool m_canChangeFacing = true;
    /// <summary>
    /// After sticking to one side, sticking to that same side again is blocked until Idle, Run,
    /// Land, Turnaround or a stick to the opposite wall re-enables it.
    /// </summary>
    private bool m_canStickOnNextWallRight = true;
    private bool m_canStickOnNextWallLeft = true;
    /// <summary>
    /// Cleared when jumping off a wall, so the skid angle window stays narrow until the stick rises
    /// above -0.2 or the player is grounded.
    /// </summary>
    private bool m_canExpandSkidWidthIntoWall = true;
    private bool m_canDownSkid;
    private bool m_canAttack = true;
    private bool m_withinAfterEdgeLeeway;
    private bool m_againstObstacleLeft;
    private bool m_againstObstacleRight;
    private bool m_facingRight = true;
    private bool m_downSkidding;
    private bool m_triggerTurnAround;
    /// <summary>
    /// Prevents the trigger from firing repeated attacks while held; it is cleared once the trigger
    /// drops below 0.2.
    /// </summary>
    private bool m_attackButtonHeld;
    /// <summary>
    /// Re-armed on the ground or on a wall, so AnimMuffleYVelocity damps velocity at most once per
    /// airborne stretch.
    /// </summary>
    private bool m_canMuffleVelocity;
    private float m_invincibleAfterHitTimer;
    /// <summary>
    /// Last airborne speeds, scaled down, sampled after each velocity write and used to size the
    /// land and wall-stick bounce.
    /// </summary>
    private float m_landVelocityX;
    private float m_landVelocityY;
    private float m_wallSlideDustDistance;
    private float m_wallSlideDustTimer;
    /// <summary>
    /// Stick direction in degrees from Atan2: 0 is right, 90 up, -90 down, ±180 left; a centred
    /// stick gives 0.
    /// </summary>
    private float m_stickAngle;
    private float m_stickStrength;
    /// <summary>
    /// Starts at the bottom value and grows only while wall sticking.
    /// </summary>
    private float m_wallDownSkidMaxVelocityCurrent;
    private float m_downSkidTimer;
    /// <summary>
    /// Refreshed on every grounded frame; the edge-leeway window is measured from it.
    /// </summary>
    private float m_afterGroundJumpTimerStart;
    private float m_beforeLandPressJumpTimerStart;


    private enum eActionState
    {
        Idle,
        Run,
        Jump,
        Fall,
        Land,
        Turnaround,
        TurnaroundAir,
        WallStick,
        Hit,
        Attack,
    }

    /// <summary>
    /// Chooses a parameter set in ScaledScaleBounce (scaled by sampled land velocity or fixed
    /// multipliers) or in RotatedScaleBounce.
    /// </summary>
    private enum eScaleBounce
    {
        WallStick,
        Land,
        DownSkidStart,
        DownSkidEnd,
        Attack,
        Jump,
        Fall,
    }

    /// <summary>
    /// Idle's EnterState is never run here, so the flags keep their field defaults; on the first
    /// grounded frame m_canLand is true, Land fires, and that turns jumping on.
    /// </summary>
    void Start()
    {
        m_rigidBody = GetComponent<Rigidbody2D>();
        m_detectors = GetComponent<PlayerDetectors>();
        m_anim = m_sprite.GetComponent<PlayerAnim>();
        m_flashSprite = GetComponent<FlashSprite>();
        m_scaleBounceSprite = GetComponent<ScaleBounceSprite>();
        m_effectSpawner = GetComponent<EffectSpawner>();
        // Searches children, not this object.
        m_playerAttackAngleHelper = GetComponentInChildren<PlayerAttackAngleHelper>();

        m_debugText.text = "";
    }

    void Update()
    {
        // Runs first so an expired invincibility window re-enables the hitbox before anything else
        // this frame.
        CollisionOnOff();

        CalculateStickAngle();

        // WallStick, Hit and AnimRunOff clear m_canRun, so the stick is ignored and the run force
        // decays.
        if (m_canRun == true)
        {
            InputXFromJoystick();
        }
        else
        {
            m_inputX = 0f;
        }

        ZeroDeadZone();

        RunAccelerate();

        RunDecelerate();

        // Updated after RunDecelerate, so deceleration uses the previous frame's grounded state.
        m_onGround = m_detectors.bottomRayHits > 0;

        // The leeway and jump-queue timers must be refreshed before Jump reads them.
        JumpAfterEdgeLeeway();

        JumpButtonQueing();

        Jump();

        Fall();

        Land();

        Run();

        Hit();

        Attack();

        // External force decays before it is added to velocity below, so a force set this frame is
        // already reduced once.
        BurnOffExternalForce();

        // Needs three or more side-ray hits, while RunAccelerate stops on any single hit.
        m_againstObstacleLeft = (m_detectors.leftRayHits >= m_wallStickRayHitsNecessary);
        m_againstObstacleRight = (m_detectors.rightRayHits >= m_wallStickRayHitsNecessary);

        TurnAround();

        // WallStick runs before WallDownSkid, so the skid sees this frame's stick and gravity
        // changes.
        WallStick();

        WallDownSkid();

        FacingDirection();

        // Example: hold force 0.03 gives 0.03*204*60 = 367.2, and times deltaTime at 60 frames per
        // second adds 6.12 to vertical velocity.
        float _finalInputY = (m_inputY * m_jumpStrength * 60f) + m_externalForceY;
        // Horizontal velocity is rebuilt from scratch each frame, so any x velocity the physics
        // engine produced is overwritten; the anim tag force is scaled by deltaTime while the
        // external force is not.
        float _finalInputX = (m_runForce * m_runSpeed) + m_externalForceX + (m_animTagForceX * Time.deltaTime);
        m_rigidBody.velocity = new Vector2((_finalInputX), (m_rigidBody.velocity.y + _finalInputY * Time.deltaTime));

        WallSlideDustFX();

        // Sampled after the velocity write, so Land on the next grounded frame uses the last
        // airborne frame's speed.
        LandVelocity();

        DebugStuff();
    }

    /// <summary>
    /// Re-enables hits once the 2.2 s window after StartInvincibility has passed, then sets the
    /// hitbox to match m_canTakeHit.
    /// </summary>
    void CollisionOnOff()
    {
        if(m_canTakeHit == false && Time.time > m_invincibleAfterHitTimer + (m_invincibleTimeAfterHit))
        {
            m_canTakeHit = true;
        }

        if (m_canTakeHit == true)
        {
            m_collisionObject.gameObject.SetActive(true);
        }
        if (m_canTakeHit == false)
        {
            m_collisionObject.gameObject.SetActive(false);
        }
    }

    void ZeroDeadZone()
    {
        if (m_inputX < m_deadZoneSize && m_inputX > -m_deadZoneSize)
        {
            m_inputX = 0f;
        }
    }

    /// <summary>
    /// Moves the run force toward the stick value and never overshoots it; a force already beyond
    /// the input on the same side (after a wall jump) is left to RunDecelerate. Example: input -1
    /// with force 1.67 subtracts 4 to reach -2.33, which is clamped to -1.
    /// </summary>
    void RunAccelerate ()
    {
        if (m_inputX > 0f && m_runForce < m_inputX)
        {
            m_runForce += m_acceleration * Time.deltaTime;

            if (m_runForce > m_inputX)
            {
                m_runForce = m_inputX;
            }
        }
        if (m_inputX < 0f && m_runForce > m_inputX)
        {
            m_runForce -= m_acceleration * Time.deltaTime;

            if (m_runForce < m_inputX)
            {
                m_runForce = m_inputX;
            }
        }

        // Any single side-ray hit in the pressed direction zeroes the run force, so the player
        // does not push into the wall.
        if (m_inputX > 0f && m_detectors.rightRayHits > 0)
        {
            m_runForce = 0f;
        }

        if (m_inputX < 0f && m_detectors.leftRayHits > 0)
        {
            m_runForce = 0f;
        }
    }

    /// <summary>
    /// With no input, the force returns to zero at full rate. The further branches only affect
    /// magnitudes beyond 1, which come from wall jumps: half rate on the ground (about 1.33 per
    /// frame at 60 frames per second) and one-hundredth in the air (about 0.027 per frame).
    /// </summary>
    void RunDecelerate()
    {
        if (m_inputX == 0f && m_runForce < 0f)
        {
            m_runForce += m_deceleration * Time.deltaTime;

            if (m_runForce > 0f)
            {
                m_runForce = 0f;
            }
        }
        if (m_inputX == 0f && m_runForce > 0f)
        {
            m_runForce -= m_deceleration * Time.deltaTime;

            if (m_runForce < 0f)
            {
                m_runForce = 0f;
            }
        }

        if (m_runForce < -1f && m_onGround == true)
        {
            m_runForce += m_deceleration * Time.deltaTime *0.5f;

            if (m_runForce > 0f)
            {
                m_runForce = 0f;
            }
        }
        if (m_runForce > 1f && m_onGround == true)
        {
            m_runForce -= m_deceleration * Time.deltaTime *0.5f;

            if (m_runForce < 0f)
            {
                m_runForce = 0f;
            }
        }

        if (m_runForce < -1f && m_onGround == false)
        {
            m_runForce += m_deceleration * Time.deltaTime * 0.01f;

            if (m_runForce > 0f)
            {
                m_runForce = 0f;
            }
        }
        if (m_runForce > 1f && m_onGround == false)
        {
            m_runForce -= m_deceleration * Time.deltaTime * 0.01f;

            if (m_runForce < 0f)
            {
                m_runForce = 0f;
            }
        }
    }

    /// <summary>
    /// Example: leaving the ground at t = 5.00 keeps the leeway flag true until 5.10; after that,
    /// an ongoing Fall loses its jump.
    /// </summary>
    void JumpAfterEdgeLeeway()
    {
        if(m_onGround == true)
        {
            m_afterGroundJumpTimerStart = Time.time;
        }

        if(m_afterGroundJumpTimerStart + m_afterGroundJumpLeeway >= Time.time)
        {
            m_withinAfterEdgeLeeway = true;
        }
        else
        {
            m_withinAfterEdgeLeeway = false;

            if (m_state == eActionState.Fall)
            {
                m_canJump = false;
            }
        }
    }

    /// <summary>
    /// Example: pressing at 3.00 queues a jump until 3.12; releasing the button earlier cancels the
    /// queue, so only a held press jumps on landing.
    /// </summary>
    void JumpButtonQueing()
    {
        if(Input.GetButtonDown("Fire1"))
        {
            m_beforeLandPressJumpTimerStart = Time.time;
            m_jumpQued = true;
        }

        if(m_jumpQued == true && Input.GetButton("Fire1") == false)
        {
            m_jumpQued = false;
        }

        // Landing runs after Jump in Update, so a queued press jumps on the frame after landing if
        // it is still within the window.
        if(m_jumpQued == true && Time.time > m_beforeLandPressJumpTimerStart + m_jumpQueueBeforeLandTime)
        {
            m_jumpQued = false;
        }
    }

    /// <summary>
    /// The first condition groups as (canJump and pressed) or (canJump and queued). Near the apex,
    /// the hang force replaces the hold force.
    /// </summary>
    void Jump()
    {
        //jump
        if (m_canJump == true && Input.GetButtonDown("Fire1") || m_canJump == true && m_jumpQued == true)
        {
            EnterState(eActionState.Jump);
        }
        //jump hold
        else if (m_canJumpHold == true && Input.GetButton("Fire1")
            && m_rigidBody.velocity.y < 0f && m_rigidBody.velocity.y > -m_jumpHangtimeSize)
        {
            m_inputY = m_jumpHangtimeStrength / 1000f;
        }
        else if (m_canJumpHold == true && Input.GetButton("Fire1"))
        {
            m_inputY = m_jumpHoldStrength / 1000f;
        }
        else
        {
            m_inputY = 0f;
        }

        //jump drop
        if (m_canJumpDrop == true && Input.GetButtonUp("Fire1"))
        {
            m_inputY = 0f;
            m_rigidBody.velocity = new Vector2(m_rigidBody.velocity.x, m_rigidBody.velocity.y - (m_jumpReleaseDownForce * m_jumpStrength));
            m_canJumpDrop = false;
            m_canJumpHold = false;
        }
    }

    /// <summary>
    /// EnterState(Fall) clears m_canFall, so this fires once per fall; ground states and Jump
    /// re-arm it.
    /// </summary>
    void Fall()
    {
        //fall
        if (m_onGround == false)
        {
            if (m_rigidBody.velocity.y <= -0.01f && m_canFall == true)
            {
                EnterState(eActionState.Fall);
            }
        }
    }

    /// <summary>
    /// m_canLand is true only in Fall, TurnaroundAir and WallStick, so a rising Jump must turn into
    /// Fall before a landing is seen. Landing leaves it off, so Land fires once.
    /// </summary>
    void Land()
    {
        //land
        if (m_onGround == true && m_canLand == true)
        {
            EnterState(eActionState.Land);
        }
        //land to idle
        if (m_state == eActionState.Land && m_anim.m_current == m_anim.m_land
            && m_anim.m_isStillPlaying == false)
        {
            EnterState(eActionState.Idle);
        }
    }

    void Run()
    {
        //run
        if (m_state == eActionState.Idle && m_inputX != 0)
        {
            EnterState(eActionState.Run);
        }
        //run to idle
        if (m_state == eActionState.Run && m_inputX == 0)
        {
            EnterState(eActionState.Idle);
        }
    }

    /// <summary>
    /// Hit ends only when the hit animation finishes, giving Idle or Fall depending on ground
    /// contact.
    /// </summary>
    void Hit()
    {
        //hit
        if (m_state == eActionState.Hit && m_anim.m_current == m_anim.m_hit
            && m_anim.m_isStillPlaying == false)
        {
            if (m_onGround == true)
            {
                EnterState(eActionState.Idle);
            }
            if (m_onGround == false)
            {
                EnterState(eActionState.Fall);
            }
        }
    }

    /// <summary>
    /// Sticking needs the stick pressed toward a wall with three or more rays hitting it, the
    /// player airborne, not rising faster than 150, and that side not already used.
    /// </summary>
    void WallStick()
    {
        //wallStick
        if (m_state != eActionState.WallStick && m_onGround == false)
        {
            if (m_rigidBody.velocity.y <= m_wallStickAttachVelocityThreshold)
            {
                if (m_inputX > 0 && m_againstObstacleRight == true && m_canStickOnNextWallRight == true)
                {
                    EnterState(eActionState.WallStick);
                }
                if (m_inputX < 0 && m_againstObstacleLeft == true && m_canStickOnNextWallLeft == true)
                {
                    EnterState(eActionState.WallStick);
                }
            }
        }
        if (m_state == eActionState.WallStick)
        {
            // Slides off the wall's end once moving down at 50 or faster and neither side meets
            // the three-ray count.
            if (m_rigidBody.velocity.y <= (-m_wallStickDownVelocityNeededToDropOffPastEnd)
                && m_againstObstacleRight == false && m_againstObstacleLeft == false)
            {
                EnterState(eActionState.Fall);
            }

            // With no side ray hitting at all, the stick ends at any speed.
            if (m_detectors.leftRayHits == 0 && m_detectors.rightRayHits == 0)
            {
                EnterState(eActionState.Fall);
            }

            // Reduced gravity and skidding apply only once moving down; while still rising, the
            // gravity scale stays as it was on entry.
            if (m_rigidBody.velocity.y <= 0)
            {
                m_rigidBody.gravityScale = m_wallStickGravity;
                m_canDownSkid = true;
            }

            // Applied once per stick: the first downward frame divides speed by 10, so -90 becomes
            // -9.
            if (m_canSlowWallStickVelocity == true)
            {
                if (m_rigidBody.velocity.y <= 0f)
                {
                    m_rigidBody.velocity = new Vector2(m_rigidBody.velocity.x,  m_rigidBody.velocity.y / m_wallStickVelocitySlowAmmount);
                    m_canSlowWallStickVelocity = false;
                }
            }

            // Normal sliding is capped at 120 down; a skid uses the growing cap instead.
            if (m_rigidBody.velocity.y < -m_wallSlideMaxVelocity && m_downSkidding == false)
            {
                m_rigidBody.velocity = new Vector2(m_rigidBody.velocity.x, -m_wallSlideMaxVelocity);
            }
            if (m_rigidBody.velocity.y < -m_wallDownSkidMaxVelocityCurrent && m_downSkidding == true)
            {
                m_rigidBody.velocity = new Vector2(m_rigidBody.velocity.x, -m_wallDownSkidMaxVelocityCurrent);
            }
        }
    }

    /// <summary>
    /// Off the wall, all skid state resets. On the wall, the cap grows, and holding the stick down
    /// within a narrow angle window accelerates the slide until the stick is released.
    /// </summary>
    void WallDownSkid()
    {
        if (m_state != eActionState.WallStick)
        {
            m_canDownSkid = false;
            m_downSkidding = false;
            m_wallDownSkidMaxVelocityCurrent = m_wallDownSkidMaxVelocityBottom;
        }

        if(m_state == eActionState.WallStick)
        {
            m_wallDownSkidMaxVelocityCurrent += m_wallDownSkidMaxVelocityIncreaseRate * Time.deltaTime;
            if(m_wallDownSkidMaxVelocityCurrent > m_wallDownSkidMaxVelocityTop)
            {
                m_wallDownSkidMaxVelocityCurrent = m_wallDownSkidMaxVelocityTop;
            }
        }

        if (m_canDownSkid == true)
        {
            // Facing right with expansion on, the window is (-142.5, -87.5); facing left it is
            // (-92.5, -37.5). Because sticking faces the player away from the wall, the extra 50
            // degrees always leans toward the wall.
            float _angleThresh = m_wallDownSkidAngleThresh / 2;
            float _angleExtraThreshPos = 0f;
            float _angleExtraThreshNeg = 0f;
            if (m_facingRight == true && m_canExpandSkidWidthIntoWall == true)
            {
                _angleExtraThreshPos = m_wallDownSkidAngleExtraIntoWall;
                _angleExtraThreshNeg = 0f;
            }
            else if(m_canExpandSkidWidthIntoWall == true)
            {
                _angleExtraThreshPos = 0f;
                _angleExtraThreshNeg = m_wallDownSkidAngleExtraIntoWall;
            }

            // While the stick is held below -0.6 but outside the window, the skid state is left
            // unchanged.
            float _downSkidDontLetGoAngle = 0.6f;

            // Either the stick is in the window and pushed past -0.35, or a skid started less than
            // 0.2 s ago.
            if ((m_stickAngle > -90f - (_angleThresh + _angleExtraThreshPos)
                 && m_stickAngle < -90f + (_angleThresh + _angleExtraThreshNeg)
                 && Input.GetAxisRaw("Vertical") < -m_wallDownSkidStickThresh) 
                || m_downSkidding == true && Time.time < m_downSkidTimer + m_wallDownSkidMinimumTime)
            {
                // Uses the raw vertical axis, so a deeper push accelerates faster.
                float _inputYSkid = m_wallDownSkidAccelSpeed * Time.deltaTime * Input.GetAxisRaw("Vertical");
                m_rigidBody.velocity = new Vector2(m_rigidBody.velocity.x, (m_rigidBody.velocity.y + (_inputYSkid)));
                if(m_rigidBody.velocity.y < -m_wallDownSkidMaxVelocityCurrent && m_downSkidding == true)
                {
                    m_rigidBody.velocity = new Vector2(m_rigidBody.velocity.x, -m_wallDownSkidMaxVelocityCurrent);
                }
                // The start bounce and timer run only on the first skidding frame.
                if (m_downSkidding == false)
                {
                    ScaledScaleBounce(eScaleBounce.DownSkidStart);
                    m_downSkidTimer = Time.time;
                }
                m_downSkidding = true;
            }
            else if(Input.GetAxisRaw("Vertical") < -_downSkidDontLetGoAngle)
            {
                //nothing
            }
            else
            {
                // Ending a real skid cuts vertical speed to 20 percent, plays the end bounce and
                // resets the cap.
                if (m_downSkidding == true)
                {
                    m_rigidBody.velocity = new Vector2(m_rigidBody.velocity.x, (m_rigidBody.velocity.y * m_wallDownSkidDecelMultiplier));
                    m_downSkidding = false;
                    ScaledScaleBounce(eScaleBounce.DownSkidEnd);
                    m_wallDownSkidMaxVelocityCurrent = m_wallDownSkidMaxVelocityBottom;
                }
                else
                {
                    m_downSkidding = false;
                }
            }
        }

        if (m_onGround == true)
        {
            m_canExpandSkidWidthIntoWall = true;
        }

        // Relaxing the stick above -0.2 restores the wider window after a wall jump had narrowed
        // it.
        if(Input.GetAxisRaw("Vertical") > -0.2f)
        {
            m_canExpandSkidWidthIntoWall = true;
        }
    }

    /// <summary>
    /// Fires when the stick opposes the facing direction and turning is allowed, choosing the
    /// ground or air version. Each version ends into Idle or Fall when its animation finishes.
    /// </summary>
    void TurnAround()
    {
        //turn around
        if (m_inputX > 0 && m_facingRight == false && m_canTriggerTurnaroundAnim == true || m_inputX < 0 && m_facingRight == true && m_canTriggerTurnaroundAnim == true)
        {
            if (m_onGround == true)
            {
                EnterState(eActionState.Turnaround);
            }
            if (m_onGround == false)
            {
                EnterState(eActionState.TurnaroundAir);
            }
        }
        //turn to idle
        if (m_state == eActionState.Turnaround && m_anim.m_current == m_anim.m_turnaround
            && m_anim.m_isStillPlaying == false)
        {
            EnterState(eActionState.Idle);
        }
        //turn in air to fall
        if (m_state == eActionState.TurnaroundAir && m_anim.m_current == m_anim.m_turnaroundAir
            && m_anim.m_isStillPlaying == false)
        {
            EnterState(eActionState.Fall);
        }
    }
    /// <summary>
    /// Sets facing from stick direction unless locked, then flips the sprite scale, writing it only
    /// when it differs.
    /// </summary>
    void FacingDirection()
    {
        if (m_inputX > 0 && m_canChangeFacing == true)
        {
            m_facingRight = true;
        }
        if (m_inputX < 0 && m_canChangeFacing == true)
        {
            m_facingRight = false;
        }
        //face right
        if (m_facingRight == true)
        {
            if (m_sprite.transform.localScale.x != 1f)
            {
                m_sprite.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
        //face left
        if (m_facingRight == false)
        {
            if (m_sprite.transform.localScale.x != -1f)
            {
                m_sprite.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// Each branch sets the flags that state cares about; flags a branch does not mention keep
    /// their previous values (for example, m_canAttack is set only in Idle, Fall, Hit and Attack).
    /// </summary>
    private void EnterState(eActionState stateToEnter)
    {
        if(stateToEnter == eActionState.Idle)
        {
            m_scaleBounceSprite.SetCenterPoint(eCenterPoint.Floor, 0f);
            m_state = eActionState.Idle;
            m_canJump = true;
            if (m_anim.m_current != m_anim.m_idle)
            {
                m_anim.PlayAnim(m_anim.m_idle);
            }
            m_canRun = true;
            m_canStickOnNextWallRight = true;
            m_canStickOnNextWallLeft = true;
            m_canJumpDrop = false;
            m_canTriggerTurnaroundAnim = true;
            m_rigidBody.gravityScale = 1f;
            m_canJumpHold = false;
            m_canFall = true;
            m_canLand = false;
            m_canChangeFacing = true;
            m_canAttack = true;
        }
        if (stateToEnter == eActionState.Run)
        {
            m_scaleBounceSprite.SetCenterPoint(eCenterPoint.Floor, 0f);
            m_state = eActionState.Run;
            m_canJump = true;
            if (m_anim.m_current != m_anim.m_run)
            {
                m_anim.PlayAnim(m_anim.m_run);
            }
            m_canJumpDrop = false;
            m_canStickOnNextWallRight = true;
            m_canStickOnNextWallLeft = true;
            m_canTriggerTurnaroundAnim = true;
            m_rigidBody.gravityScale = 1f;
            m_canJumpHold = false;
            m_canFall = true;
            m_canLand = false;
            m_canChangeFacing = true;
        }
        if (stateToEnter == eActionState.Jump)
        {
            // m_state still holds the previous state here; JumpVelocityAndDownJump and
            // SpawnJumpEffect also read it, which is why the state is assigned only after them.
            if (m_state == eActionState.WallStick)
            {
                //wiggling expand stop disabled
                m_canExpandSkidWidthIntoWall = false;
            }
            m_canJumpHold = true;
            m_canJumpDrop = true;
            JumpVelocityAndDownJump();
            SpawnJumpEffect();
            m_scaleBounceSprite.SetCenterPoint(eCenterPoint.RotatedVelocity, 0f);
            RotatedScaleBounce(eScaleBounce.Jump);
            // Clears any vertical knockback or attack boost so it does not stack on the jump.
            m_externalForceY = 0f;
            m_state = eActionState.Jump;
            m_canJump = false;
            if (m_anim.m_current != m_anim.m_jump)
            {
                m_anim.PlayAnim(m_anim.m_jump);
            }
            m_canRun = true;
            m_canTriggerTurnaroundAnim = true;
            m_rigidBody.gravityScale = 1f;
            m_jumpQued = false;
            m_canFall = true;
            m_canLand = false;
            m_canChangeFacing = true;
            // Reads the stick directly, so a wall jump can pick a direction even though running
            // was disabled on the wall.
            InputXFromJoystick();
            FacingDirection();
        }
        if (stateToEnter == eActionState.Fall)
        {
            m_scaleBounceSprite.SetCenterPoint(eCenterPoint.RotatedVelocity, 0f);
            RotatedScaleBounce(eScaleBounce.Fall);
            m_state = eActionState.Fall;

            // Within the leeway window the fall keeps a jump; afterwards, JumpAfterEdgeLeeway also
            // clears it.
            if (m_withinAfterEdgeLeeway == true)
            {
                m_canJump = true;
            }

            else { m_canJump = false; }

            if (m_anim.m_current != m_anim.m_fall)
            {
                m_anim.PlayAnim(m_anim.m_fall);
            }
            m_canTriggerTurnaroundAnim = true;
            m_rigidBody.gravityScale = 1f;
            m_canRun = true;
            m_canFall = false;
            m_canLand = true;
            m_canChangeFacing = true;
            m_canAttack = true;
        }
        if (stateToEnter == eActionState.Land)
        {
            m_effectSpawner.SpawnEffect(effectName: "LandDust", effectPosition: null, rotationAngle: 0f);
            m_scaleBounceSprite.SetCenterPoint(eCenterPoint.Floor, 0f);
            ScaledScaleBounce(eScaleBounce.Land);
            m_state = eActionState.Land;
            m_canJump = true;
            if (m_anim.m_current != m_anim.m_land)
            {
                m_anim.PlayAnim(m_anim.m_land);
            }
            m_canRun = true;
            m_canStickOnNextWallRight = true;
            m_canStickOnNextWallLeft = true;
            m_canJumpDrop = false;
            m_canTriggerTurnaroundAnim = true;
            m_rigidBody.gravityScale = 1f;
            m_canJumpHold = false;
            m_canFall = true;
            m_canLand = false;
            m_canChangeFacing = true;
        }
        if (stateToEnter == eActionState.Turnaround)
        {
            m_effectSpawner.SpawnEffect(effectName: "TurnaroundDust", effectPosition: null, rotationAngle: 0f);
            m_state = eActionState.Turnaround;
            m_canJump = true;
            // Always restarts the turnaround animation, unlike the other states, which skip a
            // replay.
            m_anim.PlayAnim(m_anim.m_turnaround);
            m_canJumpDrop = false;
            m_canStickOnNextWallRight = true;
            m_canStickOnNextWallLeft = true;
            m_canTriggerTurnaroundAnim = true;
            m_rigidBody.gravityScale = 1f;
            m_canRun = true;
            m_canFall = false;
            m_canLand = false;
            m_canChangeFacing = true;
            // Facing is resolved now, then locked so the stick cannot flip the sprite
            // mid-animation.
            FacingDirection();
            m_canChangeFacing = false;
        }
        if (stateToEnter == eActionState.TurnaroundAir)
        {
            m_state = eActionState.TurnaroundAir;
            // Jumping is enabled only if grounded; otherwise m_canJump keeps its earlier value.
            if(m_onGround == true)
            {
                m_canJump = true;
            }
            m_anim.PlayAnim(m_anim.m_turnaroundAir);
            m_canTriggerTurnaroundAnim = true;
            m_rigidBody.gravityScale = 1f;
            m_canRun = true;
            m_canFall = false;
            m_canLand = true;
            m_canChangeFacing = true;
            FacingDirection();
            m_canChangeFacing = false;
        }
        if (stateToEnter == eActionState.WallStick)
        {
            m_state = eActionState.WallStick;
            m_canJump = true;
            if (m_anim.m_current != m_anim.m_wallStick)
            {
                m_anim.PlayAnim(m_anim.m_wallStick);
            }
            m_canRun = false;
            // A right wall faces the player left, away from it, and blocks re-sticking on the
            // right. If both sides qualify, the left branch runs last and its values stand.
            if (m_againstObstacleRight)
            {
                m_effectSpawner.SpawnEffect(effectName: "WallStickDust", effectPosition: null, rotationAngle: 0f);
                m_scaleBounceSprite.SetCenterPoint(eCenterPoint.Right, 0f);
                ScaledScaleBounce(eScaleBounce.WallStick);
                m_canStickOnNextWallRight = false;
                m_canStickOnNextWallLeft = true;
                m_facingRight = false;
                m_sprite.transform.localScale = new Vector3(-1f, 1, 1);
            }
            if (m_againstObstacleLeft)
            {
                m_effectSpawner.SpawnEffect(effectName: "WallStickDust", effectPosition: null, rotationAngle: 0f);
                m_scaleBounceSprite.SetCenterPoint(eCenterPoint.Left, 0f);
                ScaledScaleBounce(eScaleBounce.WallStick);
                m_canStickOnNextWallLeft = false;
                m_canStickOnNextWallRight = true;
                m_facingRight = true;
                m_sprite.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            m_canJumpDrop = false;
            m_canTriggerTurnaroundAnim = false;
            m_inputY = 0f;
            // Arms the one-time speed reduction in WallStick; skidding waits until WallStick sees
            // downward movement.
            m_canSlowWallStickVelocity = true;
            m_canJumpHold = false;
            m_canFall = false;
            m_canLand = true;
            m_canChangeFacing = false;
            m_canDownSkid = false;
        }
        if (stateToEnter == eActionState.Hit)
        {
            StartInvincibility();
            m_scaleBounceSprite.SetCenterPoint(eCenterPoint.Center, 0f);
            m_scaleBounceSprite.ScaleBounce(0.17f, -0.17f, 0.075f, -0.12f, 0.12f, 0.1f, 0.075f, -0.075f, 0.125f);
            // Zeroing input before FacingDirection keeps the facing chosen by TriggerTakeDamage.
            m_inputX = 0f;
            m_state = eActionState.Hit;
            m_anim.PlayAnim(m_anim.m_hit);
            float _flashSpriteFormer = 0.1f;
            float _flashSpriteNone = 0.3f;
            // 2.2 - 0.1 - 0.3 - 0.2 = 1.6 s of dark flash, ending 0.2 s before invincibility runs
            // out.
            float _flashSpriteBlack = m_invincibleTimeAfterHit - _flashSpriteFormer - _flashSpriteNone - 0.2f;
            m_flashSprite.Flash(eColor.White, 0.1f, _flashSpriteFormer, eColor.None, 0.1f, _flashSpriteNone, eColor.BlueBlack, 0.075f, _flashSpriteBlack);
            m_canRun = false;
            m_canJump = false;
            m_canJumpDrop = false;
            m_canJumpHold = false;
            m_canTriggerTurnaroundAnim = false;
            m_rigidBody.gravityScale = 1f;
            m_canFall = false;
            m_canLand = false;
            m_canChangeFacing = true;
            FacingDirection();
            m_canChangeFacing = false;
            m_canAttack = false;
        }
        if (stateToEnter == eActionState.Attack)
        {
            // An airborne attack gets an upward boost only while vertical speed is below 50; see
            // m_externalForceDepleteRateY for how fast it fades.
            if (m_onGround == false)
            {
                if (m_rigidBody.velocity.y < 50f)
                {
                    m_externalForceY += 3000;
                }
            }
            SendVelocityToPhysicsProps(20f);
            // The bounce is rotated to the stick angle, so it follows the attack direction.
            m_scaleBounceSprite.SetCenterPoint(eCenterPoint.RotatedValue, m_stickAngle);
            ScaledScaleBounce(eScaleBounce.Attack);
            m_state = eActionState.Attack;
            if (m_anim.m_current != m_anim.m_attack)
            {
                m_anim.PlayAnim(m_anim.m_attack);
            }
            m_canJump = false;
            m_canJumpDrop = false;
            m_canJumpHold = false;
            m_canTriggerTurnaroundAnim = false;
            m_rigidBody.gravityScale = 1f;
            m_canFall = false;
            m_canLand = false;
            m_canChangeFacing = true;
            // Facing is taken from the current stick, then locked for the attack.
            InputXFromJoystick();
            FacingDirection();
            m_canChangeFacing = false;
            m_canAttack = false;
            m_attackButtonHeld = true;
            AttackWeaponEffectOnAngle();
        }
    }

    /// <summary>
    /// Doubling makes half tilt count as full: raw 0.5 gives 1, and raw -0.3 gives -0.6.
    /// </summary>
    void InputXFromJoystick()
    {
        m_inputX = Mathf.Clamp(Input.GetAxisRaw("Horizontal") * 2f, -1f, 1f);
    }

    /// <summary>
    /// Ignored during invincibility. Otherwise it zeroes velocity and pushes away from the damage
    /// side with the given knockback. Damage from the right sets facing right, toward the source,
    /// and EnterState(Hit) keeps that facing.
    /// </summary>
    public void TriggerTakeDamage(GameObject struckObject, float resultingHealth, bool parryNotDamage, bool damageFromRight, float knockbackStrengthX, float knockbackStrengthY)
    {
        if(m_canTakeHit == true)
        {
            m_rigidBody.velocity = new Vector2(0f,0f);
            if(damageFromRight == true)
            {
                m_externalForceX = -knockbackStrengthX;
            }
            else
            {
                m_externalForceX = knockbackStrengthX;
            }
            m_externalForceY = knockbackStrengthY;
            if(damageFromRight == true)
            {
                m_facingRight = true;
            }
            else
            {
                m_facingRight = false;
            }

            EnterState(eActionState.Hit);
        }
    }

    /// <summary>
    /// Recoil when this player lands a hit. A parry instead scales horizontal recoil by 1.2 and
    /// vertical by 0.2: strengths 100 and 100 give -120 or 120 and 20.
    /// </summary>
    public void TriggerDealDamage(bool damageFromRight, bool parryNotDamage, float recoilStrengthX, float recoilStrengthY, float contactEffectPositionX, float contactEffectPositionY)
    {
        if (parryNotDamage == false)
        {
            m_rigidBody.velocity = new Vector2(0f, 0f);
            if (damageFromRight == true)
            {
                m_externalForceX = -recoilStrengthX;
            }
            else
            {
                m_externalForceX = recoilStrengthX;
            }
            m_externalForceY = recoilStrengthY;

            m_effectSpawner.SpawnEffect("Hit", "World", contactEffectPositionX, contactEffectPositionY, 0f);
        }
        else
        {
            m_scaleBounceSprite.ScaleBounce(-0.09f, 0.09f, 0.1f, 0.06f, -0.07f, 0.15f, -0.05f, 0.05f, 0.15f);
            m_rigidBody.velocity = new Vector2(0f, 0f);
            if (damageFromRight == true)
            {
                m_externalForceX = -recoilStrengthX*1.2f;
            }
            else
            {
                m_externalForceX = recoilStrengthX * 1.2f;
            }
            m_externalForceY = recoilStrengthY * 0.2f;

            m_effectSpawner.SpawnEffect("HitParry", "World", contactEffectPositionX, contactEffectPositionY, 0f);
        }
    }

    /// <summary>
    /// Moves each external component toward zero by its deplete rate and clamps so it never crosses
    /// zero.
    /// </summary>
    void BurnOffExternalForce()
    {
        //x
        if (m_externalForceX < 0f)
        {
            if (m_onGround == false)
            {
                m_externalForceX += m_externalForceDepleteRateX * Time.deltaTime;
            }
            else
            {
                m_externalForceX += m_externalForceDepleteRateX * Time.deltaTime * m_externalForceDepleteRateXGroundMultiply;
            }

            if (m_externalForceX > 0f)
            {
                m_externalForceX = 0f;
            }
        }
        if (m_externalForceX > 0f)
        {
            if (m_onGround == false)
            {
                m_externalForceX -= m_externalForceDepleteRateX * Time.deltaTime;
            }
            else
            {
                m_externalForceX -= m_externalForceDepleteRateX * Time.deltaTime * m_externalForceDepleteRateXGroundMultiply;
            }

            if (m_externalForceX < 0f)
            {
                m_externalForceX = 0f;
            }
        }

        //y
        if (m_externalForceY < 0f)
        {
            m_externalForceY += m_externalForceDepleteRateY * Time.deltaTime;

            if (m_externalForceY > 0f)
            {
                m_externalForceY = 0f;
            }
        }
        if (m_externalForceY > 0f)
        {
            m_externalForceY -= m_externalForceDepleteRateY * Time.deltaTime;

            if (m_externalForceY < 0f)
            {
                m_externalForceY = 0f;
            }
        }
    }

    /// <summary>
    /// Updating the hitbox immediately turns it off in the same frame the hit lands.
    /// </summary>
    void StartInvincibility()
    {
        m_canTakeHit = false;
        m_invincibleAfterHitTimer = Time.time;
        CollisionOnOff();
    }

    /// <summary>
    /// Example: velocity (200, -300) stores 0.4 and 0.3. Upward speed is stored as 0, and nothing
    /// is sampled on a wall, so the last airborne values are kept.
    /// </summary>
    void LandVelocity()
    {
        if(m_onGround == false && m_state != eActionState.WallStick)
        {
            m_landVelocityX = Mathf.Abs(m_rigidBody.velocity.x * 0.002f);
            m_landVelocityY = -m_rigidBody.velocity.y * 0.001f;
            if (m_landVelocityY < 0)
            {
                m_landVelocityY = 0f;
            }
        }
    }

    /// <summary>
    /// The wall-stick bounce scales with horizontal approach speed and the land bounce with fall
    /// speed: a stored 0.3 gives land width +0.09 and height -0.09. The other types use fixed
    /// multipliers.
    /// </summary>
    void ScaledScaleBounce(eScaleBounce type)
    {
        if (type == eScaleBounce.WallStick)
        {
            float _widthXVel = m_landVelocityX * 0.5f;
            float _heightXVel = m_landVelocityX * -0.4f;
            float _xVelUpDuration = m_landVelocityX * -0.4f;
            float _xVelDownDuration = m_landVelocityX * 0.2f;
            m_scaleBounceSprite.ScaleBounce(_widthXVel, _heightXVel, 0.12f, _xVelUpDuration, _xVelDownDuration, 0.15f);
        }
        if (type == eScaleBounce.Land)
        {
            float _widthYVel = m_landVelocityY * 0.3f;
            float _heightYVel = m_landVelocityY * -0.3f;
            float _yVelUpDuration = m_landVelocityY * -0.1f;
            float _yVelDownDuration = m_landVelocityY * 0.1f;
            float _widthYVelUpDuration = m_landVelocityY * 0.05f;
            float _widthYVelDownDuration = m_landVelocityY * -0.05f;
            m_scaleBounceSprite.ScaleBounce(_widthYVel, _heightYVel, 0.075f, _yVelUpDuration, _yVelDownDuration, 0.1f, _widthYVelUpDuration, _widthYVelDownDuration, 0.125f);
        }
        if (type == eScaleBounce.DownSkidStart)
        {
            float _endMultiplier = 0.8f;
            float _widthYVel = _endMultiplier * 0.14f;
            float _heightYVel = _endMultiplier * -0.12f;
            float _yVelUpDuration = _endMultiplier * -0.12f;
            float _yVelDownDuration = _endMultiplier * 0.04f;
            float _widthYVelUpDuration = _endMultiplier * -0.18f;
            float _widthYVelDownDuration = _endMultiplier * 0.06f;
            float _heightXVel = _endMultiplier * 0.08f;
            float _xVelUpDuration = _endMultiplier * -0.05f;
            m_scaleBounceSprite.ScaleBounce(_widthYVel, _heightYVel, 0.075f, _yVelUpDuration, _yVelDownDuration, 0.15f, _widthYVelUpDuration, _widthYVelDownDuration, 0.2f, _heightXVel, _xVelUpDuration, 0.1f);
        }
        if(type == eScaleBounce.DownSkidEnd)
        {
            float _endMultiplier = 0.8f;
            float _yVelUpDuration = _endMultiplier * 0.15f;
            float _yVelDownDuration = _endMultiplier * -0.14f;
            m_scaleBounceSprite.ScaleBounce(_yVelUpDuration, _yVelDownDuration, 0.15f);
        }
        if(type == eScaleBounce.Attack)
        {
            float _endMultiplier = 0.4f;
            float _heightXVel = _endMultiplier * 0.1f;
            float _xVelUpDuration = _endMultiplier * -0.03f;
            float _xVelDownDuration = _endMultiplier * 0f;
            float _yVelDownDuration = _endMultiplier * 0f;
            m_scaleBounceSprite.ScaleBounce(_heightXVel, _xVelUpDuration, 0.3f, _xVelDownDuration, _yVelDownDuration, 0.1f);
        }
    }

    /// <summary>
    /// Used with the RotatedVelocity centre point set just before, for jump and fall.
    /// </summary>
    void RotatedScaleBounce(eScaleBounce type)
    {
        if (type == eScaleBounce.Jump)
        {
            float _endMultiplier = 0.4f;
            float _heightXVel = _endMultiplier * -0.2f;
            float _upWidthXVel = _endMultiplier * 0.15f;
            float _downWidthXVel = _endMultiplier * 0.14f;
            float _downHeightXVel = _endMultiplier * -0.08f;
            m_scaleBounceSprite.ScaleBounce(_heightXVel, _upWidthXVel, 0.04f, _downWidthXVel, _downHeightXVel, 0.24f);
        }
        if (type == eScaleBounce.Fall)
        {
            float _endMultiplier = 1f;
            float _upWidthXVel = _endMultiplier * 0f;
            float _upHeightXVel = _endMultiplier * 0f;
            float _downWidthXVel = _endMultiplier * 0.05f;
            float _downHeightXVel = _endMultiplier * -0.03f;
            float _upWidthYVel = _endMultiplier * 0.23f;
            float _upHeightYVel = _endMultiplier * -0.12f;
            float _downWidthYVel = _endMultiplier * 0.3f;
            float _downHeightYVel = _endMultiplier * -0.14f;
            m_scaleBounceSprite.ScaleBounce(_upWidthXVel, _upHeightXVel, 0.15f, _downWidthXVel, _downHeightXVel, 0.25f, _upWidthYVel, _upHeightYVel, 0.25f, _downWidthYVel, _downHeightYVel, 60f);
        }
    }

    /// <summary>
    /// The wall branch runs only when the stick points down (strictly between -20 and -160
    /// degrees). It sets a sideways run force up to 0.72*204*0.0114 ≈ 1.67 and vertical velocity of
    /// axis*204*0.67, which is negative for a downward stick. Any other jump sets vertical velocity
    /// to 204.
    /// </summary>
    void JumpVelocityAndDownJump()
    {
        float _inputXClamp = Mathf.Clamp(Input.GetAxisRaw("Horizontal"), -0.72f, 0.72f);
        if (m_stickAngle < 0 - m_wallJumpDownThreshold && m_stickAngle > -180 + m_wallJumpDownThreshold && m_state == eActionState.WallStick)
        {
            //is on wall
            m_runForce = _inputXClamp * m_jumpStrength * 0.0114f;
            m_rigidBody.velocity = new Vector2(m_rigidBody.velocity.x, Input.GetAxisRaw("Vertical") * m_jumpStrength * 0.67f);
            m_canJumpHold = false;
            m_canJumpDrop = false;
        }
        else
        {
            //is on ground
            m_rigidBody.velocity = new Vector2(m_rigidBody.velocity.x, m_jumpStrength);
        }
    }

    /// <summary>
    /// Example: vertical 0 gives 0, which is raised to -40, so the angle is 50. Vertical -1 gives
    /// 60, so 150. Vertical 1 gives -60, which is kept, so 30. The left wall mirrors the angle.
    /// </summary>
    void SpawnJumpEffect()
    {
        float _jumpDustOffsetX = Input.GetAxisRaw("Horizontal") * -20f;
        float _jumpDustOffsetYAngle = Input.GetAxisRaw("Vertical") * -60f;
        if (_jumpDustOffsetYAngle < 10f && _jumpDustOffsetYAngle > -40)
        {
            _jumpDustOffsetYAngle = -40f;
        }
        _jumpDustOffsetYAngle += 90f;

        //on the normal ground
        if (m_state != eActionState.WallStick)
        {
            m_effectSpawner.SpawnEffect(effectName: "JumpDust", effectPosition: null, rotationAngle: _jumpDustOffsetX);
        }

        //if against the wall right
        if (m_state == eActionState.WallStick && m_againstObstacleRight == true)
        {
            m_effectSpawner.SpawnEffect(effectName: "JumpDust", effectPosition: "Right", rotationAngle: _jumpDustOffsetYAngle);
        }

        //if against the wall left
        if (m_state == eActionState.WallStick && m_againstObstacleLeft == true)
        {
            m_effectSpawner.SpawnEffect(effectName: "JumpDust", effectPosition: "Left", rotationAngle: -_jumpDustOffsetYAngle);
        }
    }

    /// <summary>
    /// Off the wall the distance mark is set very high, so the first wall-stick frame spawns dust
    /// at once; each spawn then sets a new mark 18–40 units lower and a 0.5 s deadline.
    /// </summary>
    void WallSlideDustFX()
    {
        //on wallstick
        if (m_state == eActionState.WallStick)
        {
            if (transform.position.y < m_wallSlideDustDistance || Time.time > m_wallSlideDustTimer)
            {
                //right
                if (m_againstObstacleRight == true)
                {
                    m_effectSpawner.SpawnEffect(effectName: "WallSlideDust", effectPosition: null, rotationAngle: 0f);
                }
                //left
                else
                {
                    m_effectSpawner.SpawnEffect(effectName: "WallSlideDust", effectPosition: null, rotationAngle: 0f);
                }
                m_wallSlideDustDistance = transform.position.y - Random.Range(m_wallSlideDustMin, m_wallSlideDustMax);
                m_wallSlideDustTimer = Time.time + m_wallSlideDustMaxTime;
            }
        }
        //not on wall
        else
        {
            m_wallSlideDustDistance = 1000000f;
        }
    }

    /// <summary>
    /// Public hook; the name is passed to the spawner unchanged, including null.
    /// </summary>
    public void AnimEffect(string animName = null)
    {
        m_effectSpawner.SpawnEffect(effectName: animName, effectPosition: null, rotationAngle: 0f);
    }

    /// <summary>
    /// Stick strength is the stick vector's length clamped to 0..1, so a diagonal reading above 1
    /// counts as 1.
    /// </summary>
    void CalculateStickAngle()
    {
        m_stickAngle = Mathf.Atan2(Input.GetAxisRaw("Vertical"), Input.GetAxisRaw("Horizontal")) * (180f / Mathf.PI);
        m_stickStrength = Mathf.Clamp01( new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical")).magnitude);
    }

    /// <summary>
    /// The trigger above 0.5 or the z key starts an attack when allowed. The attack ends into Idle
    /// or Fall when its animation finishes. Because the z key does not use the trigger, releasing
    /// the trigger check clears the hold flag on that same frame.
    /// </summary>
    void Attack()
    {
        if (m_canAttack == true && m_attackButtonHeld == false)
        {
            if (Input.GetAxisRaw("Right Trigger") > 0.5f || Input.GetKeyDown("z"))
            {
                EnterState(eActionState.Attack);
            }
        }

        if (m_onGround == true && m_state == eActionState.Attack && m_anim.m_current == m_anim.m_attack
            && m_anim.m_isStillPlaying == false)
        {
            EnterState(eActionState.Idle);
        }
        if (m_onGround == false && m_state == eActionState.Attack && m_anim.m_current == m_anim.m_attack
            && m_anim.m_isStillPlaying == false)
        {
            EnterState(eActionState.Fall);
        }

        if (Input.GetAxisRaw("Right Trigger") < 0.2f)
        {
            m_attackButtonHeld = false;
        }

        //remove tag move when anim isnt playing
        if (m_anim.m_current != m_anim.m_attack)
        {
            m_animTagForceX = 0f;
        }

        if(m_onGround == true || m_state == eActionState.WallStick)
        {
            m_canMuffleVelocity = true;
        }       

    }

    /// <summary>
    /// Example: tag speed 1 with full right stick gives 250, which Update scales by deltaTime to
    /// about 4.17 units per second at 60 frames per second.
    /// </summary>
    void AnimMove(float tagSpeed)
    {
        m_animTagForceX = tagSpeed * 250f * Input.GetAxisRaw("Horizontal");
    }
        
    void AnimRunOn()
    {
        m_canRun = true;
    }

    void AnimRunOff()
    {
        m_canRun = false;
    }

    /// <summary>
    /// Overrides gravity until the next EnterState resets it to 1, or until WallStick sets its own
    /// scale.
    /// </summary>
    void AnimGravity(float gravityValue)
    {
        m_rigidBody.gravityScale = gravityValue;
    }

    void AnimJumpHoldOn()
    {
        m_canJumpHold = true;
    }

    /// <summary>
    /// Rising speed keeps 33 percent and falling speed keeps 12 percent, once per re-arm (see
    /// m_canMuffleVelocity).
    /// </summary>
    void AnimMuffleYVelocity()
    {
        if (m_canMuffleVelocity == true)
        {
            if(m_rigidBody.velocity.y > 0f)
            {
                m_rigidBody.velocity = new Vector2(m_rigidBody.velocity.x, m_rigidBody.velocity.y * 0.33f);
            }
            else
            {
                m_rigidBody.velocity = new Vector2(m_rigidBody.velocity.x, m_rigidBody.velocity.y * 0.12f);
            }
            m_canMuffleVelocity = false;
        }
    }

    /// <summary>
    /// The field is reused as a loop variable; each object is pushed in the current facing
    /// direction.
    /// </summary>
    void SendVelocityToPhysicsProps(float velocity)
    {
        foreach(GameObject _physicsObj in m_physicsObjects)
        {
            m_physicsVelocityAdder = _physicsObj.GetComponent<PhysicsObjectVelocityAdder>();
            m_physicsVelocityAdder.AddTheVelocity(m_facingRight);
        }
    }

    /// <summary>
    /// Aims the weapon effect from the stick, mirrored by the absolute horizontal value. Upward
    /// stick raises the origin by up to 9 units. If a nearest collider exists and the stick is
    /// pushed past 0.3, the angle points at it instead: a collider 30 to the side and 30 above the
    /// raised origin gives 45 degrees.
    /// </summary>
    void AttackWeaponEffectOnAngle()
    {
        float _weaponYOffset = Mathf.Clamp01((Input.GetAxisRaw("Vertical")));

        float _weaponYOffsetActual = _weaponYOffset * 9f;
        float _weaponTestAttackAngle = Mathf.Atan2(Input.GetAxisRaw("Vertical"), Mathf.Abs(Input.GetAxisRaw("Horizontal"))) * (180f / Mathf.PI);

        if(m_playerAttackAngleHelper.m_nearestCollider != null && m_stickStrength > 0.3f)
        {
            Vector2 _newDir = new Vector2(Mathf.Abs(m_playerAttackAngleHelper.m_nearestCollider.transform.position.x - transform.position.x), m_playerAttackAngleHelper.m_nearestCollider.transform.position.y - (transform.position.y + _weaponYOffsetActual)).normalized;
            _weaponTestAttackAngle = Mathf.Atan2(_newDir.y, _newDir.x) * (180f / Mathf.PI);
        }

        m_effectSpawner.SpawnEffect(effectName: "AttackWeapon", effectPosition: null, rotationAngle: _weaponTestAttackAngle, effectOffsetY: _weaponYOffsetActual);        
    }

    void DebugStuff()
    {
    }
}
