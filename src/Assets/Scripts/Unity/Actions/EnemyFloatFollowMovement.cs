/*
 * Drives a flying enemy that homes in on the object named "Player" by chasing a jittering
 * sub-target, and handles its hit reactions and its multi-stage death. Each Update turns timers
 * and state into velocity inputs. ControlSubTarget's chase velocity and the enemy repulsion are
 * added as accelerations scaled by frame time, and the decaying external force is added whole.
 * CapVelocityAtMaxSpeed then clamps the result against the limits that SetSpeeds last wrote.
 * TriggerTakeDamage and TriggerDealDamage set knockback, speeds and invincibility from outside. A
 * resulting health of zero or less starts the death sequence, which DeathSpiral advances frame by
 * frame until a crash or leaving the bottom of the screen destroys the object.
 */
using UnityEngine;

public class EnemyFloatFollowMovement : MonoBehaviour
{ 
    /// <summary>
    /// Facing state: Turnaround lasts while the turn clip plays and blocks further flips, and Idle
    /// allows them again.
    /// </summary>
    enum eActionState
    {
        Idle,
        Turnaround
    }
    /// <summary>
    /// Regular is the only stage in which chasing, idling, speed variation and hit knockback run.
    /// The death stages advance in declaration order, and DeathCrash can only be reached through
    /// the crash sensor, which is switched on during DeathSpiralDown.
    /// </summary>
    enum eLifeStage
    {
        Regular,
        DeathSpiral,
        DeathSpiralUp,
        DeathSpiralDown,
        DeathSpiralOffScreen,
        DeathCrash
    }

    private eActionState    m_state;
    private eLifeStage      m_lifeStage;

    private float           m_subTargetChangeTimeStart;

    /// <summary>
    /// Counts overlapping triggers tagged "Enemy"; while it is zero, Update clears any repulsion
    /// velocity left from OnTriggerStay2D.
    /// </summary>
    private int             m_countEnemiesTouching;

    /// <summary>
    /// m_chaseIdleTimeStart begins at 0, so the first chase ends once Time.time passes the length
    /// picked in Start.
    /// </summary>
    private float           m_chaseIdleTimeStart;
    private float           m_chaseIdleLengthPick;

    private float           m_timeToChangeSpeed;

    /// <summary>
    /// Working copies of the three movement tunings; SetSpeeds rewrites them, and ControlSubTarget
    /// and CapVelocityAtMaxSpeed read these instead of the inspector values.
    /// </summary>
    private float           m_accelerationEdited;
    private float           m_maxSpeedHorizEdited;
    private float           m_maxSpeedVertEdited;

    private float           m_cantFlipAfterHitTimer;
    private bool            m_justHitSoCantFlip;

    private float           m_invincibleAfterHitTimer;

    private float           m_deathSpiralTimer;

    /// <summary>
    /// Velocity added whole every frame, not scaled by frame time, and worn toward zero by
    /// BurnOffExternalForce; knockback and recoil write it.
    /// </summary>
    private float           m_externalForceX;
    private float           m_externalForceY;

    private Vector2         m_velocity;
    private Vector2         m_subTargetPosition;

    private Vector2         m_repulsionVelocity;

    private Vector2         m_targetPosition;

    private Vector2         m_chaseVelocity;

    private Transform       m_playerTransform;
    private Rigidbody2D     m_rigidBody;

    private EnemyAnim       m_anim;

    private FlashSprite      m_flashSprite;
    private ScaleBounceSprite m_scaleBounceSprite;
    private EffectSpawner   m_effectSpawner;

    /// <summary>
    /// Grows by 24 per second only during DeathSpiralDown and feeds SetSpeeds, so the dive keeps
    /// speeding up; it starts at 1, not 0.
    /// </summary>
    private float           m_deathSpiralDownSpeedUpTimer = 1.0f;

    [Header("Debug subTarget")]
    public bool             m_debugShowsubTarget;

    [Header("Sprite")]
    public GameObject       m_sprite;

    [Header("Movement")]
    public float            m_acceleration = 60.0f;
    public float            m_maxSpeedHoriz = 40.0f;
    public float            m_maxSpeedVert = 20.0f;
    public float            m_speedDampening = 0.75f;
    public float            m_subTargetChangeTime = 0.5f;
    public float            m_enemyRepulsion = 75.0f;

    [Header("Chase/Idle")]
    public float            m_chaseTimeMin = 10.5f;
    public float            m_chaseTimeMax = 16.5f;
    public float            m_idleTimeMin = 0.3f;
    public float            m_idleTimeMax = 1.0f;

    [Header("Speed Variation")]
    public float            m_speedChangeTimeMin = 3.5f;
    public float            m_speedChangeTimeMax = 7.5f;
    public float            m_speedChangeAmount = 0.2f;

    public float            m_spriteFlipSpeedThreshold = 5.0f;

    [Header("External Force")]
    private float           m_externalForceDepleteRateX = 2800.0f;
    private float           m_externalForceDepleteRateY = 32000.0f;

    [Header("Collision Parent")]
    public Transform        m_collisionObject;

    [Header("Hitting Player")]
    private float           m_cantFlipAfterHitTime = 1.0f;

    [Header("Hit")]
    private float           m_invincibleTimeAfterHit = 0.3f;

    [Header("Vulnerable Points")]
    public GameObject       m_vulnerablePoint1;

    /// <summary>
    /// Death timing: DeathSpiral lasts 0.6 s before the climb, and the climb lasts 1.1 s before the
    /// dive; the random X ranges spread the climb and dive targets.
    /// </summary>
    private float           m_deathSpiralFlyUpDelay = 0.6f;
    private float           m_deathSpiralGoDownDelay = 1.1f;
    private float           m_deathSpiralUpRandomX = 20.0f;
    private float           m_deathSpiralDownRandomX = 80.0f;

    [Header("DeathSpiral")]
    public GameObject       m_deathCrashSensor;

    private bool            m_chasing = true;

    private bool            m_facingRight = true;

    private bool            m_canChangeFacingDir = true;

    private bool            m_canTakeHit = true;

    // Use this for initialization
    void Start ()
    {
        GameObject player = GameObject.Find("Player");

        m_playerTransform = player.transform;
        m_rigidBody = GetComponent<Rigidbody2D>();
        // This is the only use of m_speedDampening; the drag bleeds off velocity between the
        // per-frame additions.
        m_rigidBody.drag = m_speedDampening;

        m_subTargetChangeTimeStart = Random.Range(0f, m_subTargetChangeTime);
        m_subTargetPosition = transform.position;

        m_chaseIdleLengthPick = Random.Range(m_chaseTimeMin, m_chaseTimeMax);

        m_anim = m_sprite.GetComponent<EnemyAnim>();

        m_flashSprite = GetComponent<FlashSprite>();
        m_scaleBounceSprite = GetComponent<ScaleBounceSprite>();
        m_effectSpawner = GetComponent<EffectSpawner>();

        // Begin from the base values; SpeedVariation overwrites them on its first Regular call
        // because m_timeToChangeSpeed starts at 0.
        m_accelerationEdited = m_acceleration;
        m_maxSpeedHorizEdited = m_maxSpeedHoriz;
        m_maxSpeedVertEdited = m_maxSpeedVert;

        // The crash sensor stays off until DeathSpiral arms it during the dive, so touching an
        // obstacle in normal flight doesn't start DeathCrash.
        if (m_deathCrashSensor.activeSelf)
        {
            m_deathCrashSensor.SetActive(false);
        }
    }
    
    // Update is called once per frame
    void Update ()
    {
        // Collision and death timers update first, then the target, speed and sub-target choices
        // feed the chase velocity that the sum below uses in this same frame.
        CollisionOnOff();
        DeathSpiral();

        AlternateChaseIdle();
        SpeedVariation();
        ControlSubTarget();
        DebugShowSubTarget();
        BurnOffExternalForce();
        CantFlipAfterHit();        

        if (m_countEnemiesTouching == 0)
        {
            m_repulsionVelocity = Vector2.zero;
        }

        // Chase and repulsion act as accelerations. With m_accelerationEdited at 60 and a 60 fps
        // frame, the chase adds 1 unit/s of velocity per frame toward the sub-target.
        m_rigidBody.velocity = m_rigidBody.velocity + (m_chaseVelocity * Time.deltaTime) + (m_repulsionVelocity * Time.deltaTime);

        // External force goes in unscaled, so the full remaining force is added again each frame
        // until it burns off.
        m_rigidBody.velocity = m_rigidBody.velocity + new Vector2(m_externalForceX, m_externalForceY);

        // Each axis is clamped separately, so diagonal speed can exceed the horizontal cap: caps
        // of 40 and 20 allow about 44.7.
        CapVelocityAtMaxSpeed();

        // Turnaround runs after the clamp, so facing follows the velocity that will actually be
        // applied.
        Turnaround();
    }

    /// <summary>
    /// Flips when horizontal speed passes m_spriteFlipSpeedThreshold against the current facing,
    /// for example when facing right with a velocity x of -6 and a threshold of 5. The return to
    /// Idle, which re-enables flipping, waits until the anim component reports the turnaround clip
    /// as current and no longer playing.
    /// </summary>
    void Turnaround()
    {
        if (m_canChangeFacingDir == true)
        {
            if ((m_rigidBody.velocity.x > m_spriteFlipSpeedThreshold && m_facingRight == false)
                || (m_rigidBody.velocity.x < -m_spriteFlipSpeedThreshold && m_facingRight == true))
            {
                EnterState(eActionState.Turnaround);
            }
        }

        if (m_state == eActionState.Turnaround && m_anim.m_current == m_anim.m_turnaround && m_anim.m_isStillPlaying == false)
        {
            EnterState(eActionState.Idle);
        }
    }

    /// <summary>
    /// A clip is only restarted when it isn't already current. Entering Turnaround flips the sprite
    /// at once and locks facing until Turnaround() moves back to Idle.
    /// </summary>
    void EnterState(eActionState stateToEnter)
    {
        if (stateToEnter == eActionState.Idle)
        {
            m_state = eActionState.Idle;
            if (m_anim.m_current != m_anim.m_idle)
            {                
                m_anim.PlayAnim(m_anim.m_idle);
            }

            m_canChangeFacingDir = true;
        }

        if (stateToEnter == eActionState.Turnaround)
        {
            m_state = eActionState.Turnaround;
            if (m_anim.m_current != m_anim.m_turnaround)
            {
                m_anim.PlayAnim(m_anim.m_turnaround);
            }

            m_canChangeFacingDir = false;

            FlipSprite();
        }
    }

    /// <summary>
    /// Each stage sets its own target, sub-target and speed limits, overwriting earlier ones.
    /// m_deathSpiralTimer restarts at each stage, so DeathSpiral's delays count from the latest
    /// stage change.
    /// </summary>
    void EnterLifeStage(eLifeStage stageToEnter)
    {
        if (stageToEnter == eLifeStage.DeathSpiral)
        {
            m_effectSpawner.SpawnEffect("SmokeDropper", null, 0, 0, 0, 1, 1, 0, 0, 0, 0, 0);

            m_lifeStage = eLifeStage.DeathSpiral;
            m_deathSpiralTimer = Time.time;

            // With m_speedChangeAmount at 0.2 this is 1.2, which raises acceleration from 60 to
            // 132 and the caps from 40 to 88 and from 20 to 44.
            SetSpeeds(m_speedChangeAmount * 6.0f, 1.0f);

            float verticalOffset;
            // Int Random.Range yields 60 to 89; the climb target is that far above the enemy, but
            // never above y 65.
            verticalOffset = Mathf.Clamp(transform.position.y + Random.Range(60, 90), -1000, 65);

            // X starts from the last target (the player while chasing), plus up to 20 either way,
            // kept inside -130..130.
            float horizontalOffset = m_targetPosition.x + Random.Range(-m_deathSpiralUpRandomX, m_deathSpiralUpRandomX);
            horizontalOffset = Mathf.Clamp(horizontalOffset, -130, 130);

            m_targetPosition = new Vector2(horizontalOffset, verticalOffset);

            // The first sub-target sits 30 units behind the facing direction and 20 below.
            // ControlSubTarget has no DeathSpiral branch, so the enemy sags backward until
            // DeathSpiralUp aims it at the climb target.
            if (m_facingRight == true)    // facing right
            {
                m_subTargetPosition = new Vector2(transform.position.x - 30.0f, transform.position.y - 20.0f);
            }
            else    // facing left
            {
                m_subTargetPosition = new Vector2(transform.position.x + 30.0f, transform.position.y - 20.0f);
            }
        }

        if (stageToEnter == eLifeStage.DeathSpiralUp)
        {
            m_lifeStage = eLifeStage.DeathSpiralUp;

            // A low threshold makes the sprite flip on small sideways moves; the value stays for
            // the rest of the object's life.
            m_spriteFlipSpeedThreshold = 0.2f;

            m_deathSpiralTimer = Time.time;

            // 4.4 with a divisor of 1.5 gives an acceleration of about 236 and caps of 216 and
            // 108.
            SetSpeeds(m_speedChangeAmount * 22.0f, 1.5f);

            // change targetsubpos
            m_subTargetPosition = m_targetPosition;            
        }

        if (stageToEnter == eLifeStage.DeathSpiralDown)
        {
            m_lifeStage = eLifeStage.DeathSpiralDown;

            m_deathSpiralTimer = Time.time;

            // The dive target moves up to 80 either way in X, clamped to -130..130, and sits 200
            // below the climb target.
            float horizontalOffset = m_targetPosition.x + Random.Range(-m_deathSpiralDownRandomX, m_deathSpiralDownRandomX);
            horizontalOffset = Mathf.Clamp(horizontalOffset, -130, 130);

            m_targetPosition = new Vector2(horizontalOffset , m_targetPosition.y - 200.0f);

            // change targetsubpos
            m_subTargetPosition = m_targetPosition;
        }

        // Destroyed at once; m_lifeStage is never set to this value.
        if (stageToEnter == eLifeStage.DeathSpiralOffScreen)
        {
            Destroy(gameObject);
        }

        // Stops all motion, zeroes gravity and pins both targets to the current position, so the
        // wreck holds still for the 0.2 s that DeathSpiral waits before destroying it.
        if (stageToEnter == eLifeStage.DeathCrash)
        {
            m_effectSpawner.SpawnEffect("Explode", null, 0, 0, 0, 1, 1, 0, 0, 0, 0, 0);
            m_canChangeFacingDir = false;
            
            m_lifeStage = eLifeStage.DeathCrash;
            m_deathSpiralTimer = Time.time;

            m_rigidBody.velocity = new Vector2(0, 0);
            m_externalForceX = 0;
            m_externalForceY = 0;

            m_targetPosition = transform.position;
            m_subTargetPosition = m_targetPosition;            
            
            m_chaseVelocity = new Vector2(0, 0);

            m_rigidBody.gravityScale = 0;

            m_scaleBounceSprite.ScaleBounce(0.30f, -0.40f, 0.10f, 0.15f, -0.20f, 0.20f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f);

        }        
    }

    /// <summary>
    /// speedValue is a fraction added to 1, so 0.1 gives caps of 44 and 22 and 0 restores the
    /// inspector values. Acceleration gets speedValue divided by accelerationMultiplier, so 0.1
    /// with a divisor of 2 raises it only 5%, to 63.
    /// </summary>
    void SetSpeeds(float speedValue, float accelerationMultiplier = 1.0f)
    {
        // change speeds
        m_accelerationEdited = m_acceleration * (1.0f + (speedValue / accelerationMultiplier));
        m_maxSpeedHorizEdited = m_maxSpeedHoriz * (1.0f + speedValue);
        m_maxSpeedVertEdited = m_maxSpeedVert * (1.0f + speedValue);
    }

    /// <summary>
    /// Moves through the death stages by elapsed time: 0.6 s in DeathSpiral, 1.1 s climbing, then
    /// the dive until a crash or an exit below the screen. During the dive the speeds are
    /// recomputed every frame.
    /// </summary>
    void DeathSpiral()
    {
        if (m_lifeStage == eLifeStage.DeathSpiral && Time.time > m_deathSpiralTimer + m_deathSpiralFlyUpDelay)
        {
            EnterLifeStage(eLifeStage.DeathSpiralUp);
        }

        if (m_lifeStage == eLifeStage.DeathSpiralUp && Time.time > m_deathSpiralTimer + m_deathSpiralGoDownDelay)
        {
            m_deathSpiralTimer = Time.time;
            EnterLifeStage(eLifeStage.DeathSpiralDown);
        }

        if (m_lifeStage == eLifeStage.DeathSpiralDown)
        {
            m_deathSpiralDownSpeedUpTimer += Time.deltaTime * 24.0f;
            // At dive entry the timer is about 1, so speedValue is 5.8 and the vertical cap is
            // 136. The cap passes 300 only once speedValue exceeds 14, about 0.34 s into the dive,
            // so the sensor below can't arm earlier.
            SetSpeeds(m_speedChangeAmount * 24.0f + m_deathSpiralDownSpeedUpTimer, 1.2f);
        }

        if (m_lifeStage == eLifeStage.DeathSpiralDown)
        {
            //  enable the bottom collider for detection
            if (m_rigidBody.velocity.y < -300.0f)
            {
                // Once armed, the sensor stays on; an obstacle touch then calls
                // DeathCrashSensorHit.
                m_deathCrashSensor.SetActive(true);
            }
        }

        if (m_lifeStage == eLifeStage.DeathSpiralDown)
        {
            // Below y -130 the enemy is destroyed with no explosion, unlike DeathCrash.
            if (this.transform.position.y < -130.0f)
            {
                EnterLifeStage(eLifeStage.DeathSpiralOffScreen);
            }
        }

        if(m_lifeStage == eLifeStage.DeathCrash && Time.time > m_deathSpiralTimer + 0.2f)
        {
            Destroy(gameObject);

        }
    }

    /// <summary>
    /// DeathCrashSensor calls this when its trigger touches an obstacle.
    /// </summary>
    public void DeathCrashSensorHit()
    {
        EnterLifeStage(eLifeStage.DeathCrash);
    }

    /// <summary>
    /// Toggles the facing flag and sets the child sprite's X scale to 1 or -1 to match.
    /// </summary>
    void FlipSprite()
    {
        if (m_facingRight == false) // were facing left
        {
            m_facingRight = true;
            m_sprite.transform.localScale = new Vector3(1, 1, 1);
        }
        else  // were facing right
        {
            m_facingRight = false;
            m_sprite.transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    /// <summary>
    /// Ends invincibility once 0.3 s have passed, then shows or hides the collision object to match
    /// m_canTakeHit. Because this runs every frame, the object comes back on the first frame after
    /// the window.
    /// </summary>
    void CollisionOnOff()
    {
        if (m_canTakeHit == false && Time.time > m_invincibleAfterHitTimer + m_invincibleTimeAfterHit)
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

    void StartInvincibility()
    {
        m_canTakeHit = false;
        m_invincibleAfterHitTimer = Time.time;

        // Called here so the collision object is hidden right away rather than at the next Update.
        CollisionOnOff();
    }

    void DebugShowSubTarget()
    {
        if (m_debugShowsubTarget == true)
        {
            Debug.DrawLine(transform.position, m_subTargetPosition, Color.green);
        }
    }

    void OnTriggerEnter2D(Collider2D triggerCollider)
    {
        if (triggerCollider.gameObject.tag == "Enemy")
        {
            m_countEnemiesTouching++;
        }
    }

    void OnTriggerStay2D(Collider2D triggerCollider)
    {
        if (triggerCollider.gameObject.tag == "Enemy")
        {
            // Points away from the other enemy with a fixed magnitude of m_enemyRepulsion,
            // whatever the distance; if both positions coincide, the normalized vector is zero and
            // there is no push.
            Vector2 distanceFromOther = triggerCollider.gameObject.transform.position - transform.position;
            Vector2 repulseDirection = -distanceFromOther.normalized;

            // Only enemies in regular flight are pushed apart; dying ones ignore each other.
            if (m_lifeStage == eLifeStage.Regular)
            {
                m_repulsionVelocity = repulseDirection * m_enemyRepulsion;
            }
            else
            {
                m_repulsionVelocity = new Vector2(0, 0);
            }
        }
    }

    void OnTriggerExit2D(Collider2D triggerCollider)
    {
        if (triggerCollider.gameObject.tag == "Enemy")
        {
            m_countEnemiesTouching--;
        }
    }

    /// <summary>
    /// Clamps each axis to plus or minus the current edited cap; for example, velocity (60, -25)
    /// with caps 40 and 20 becomes (40, -20).
    /// </summary>
    void CapVelocityAtMaxSpeed()
    {
        // set max velocity
        if (m_rigidBody.velocity.x > m_maxSpeedHorizEdited)
        {
            m_rigidBody.velocity = new Vector2(m_maxSpeedHorizEdited, m_rigidBody.velocity.y);
        }
        if (m_rigidBody.velocity.x < -m_maxSpeedHorizEdited)
        {
            m_rigidBody.velocity = new Vector2(-m_maxSpeedHorizEdited, m_rigidBody.velocity.y);
        }
        if (m_rigidBody.velocity.y > m_maxSpeedVertEdited)
        {
            m_rigidBody.velocity = new Vector2(m_rigidBody.velocity.x, m_maxSpeedVertEdited);
        }
        if (m_rigidBody.velocity.y < -m_maxSpeedVertEdited)
        {
            m_rigidBody.velocity = new Vector2(m_rigidBody.velocity.x, -m_maxSpeedVertEdited);
        }
    }

    /// <summary>
    /// Alternates 10.5–16.5 s of chasing with 0.3–1.0 s pauses, drawing a fresh length at each
    /// switch. Going idle pins the target at the current position, and while chasing the target
    /// follows the player every frame. Runs only in Regular, so the death stages keep the targets
    /// they set.
    /// </summary>
    void AlternateChaseIdle()
    {
        if (m_lifeStage == eLifeStage.Regular)
        {
            // if chasing and chase time is up, go idle
            if (m_chasing == true && Time.time > m_chaseIdleTimeStart + m_chaseIdleLengthPick)
            {
                m_chasing = false;
                m_chaseIdleTimeStart = Time.time;
                m_chaseIdleLengthPick = Random.Range(m_idleTimeMin, m_idleTimeMax);
                m_targetPosition = transform.position;
            }
            // if idling and idle time is up, go chasing
            if (m_chasing == false && Time.time > m_chaseIdleTimeStart + m_chaseIdleLengthPick)
            {
                m_chasing = true;
                m_chaseIdleTimeStart = Time.time;
                m_chaseIdleLengthPick = Random.Range(m_chaseTimeMin, m_chaseTimeMax);
            }

            // if chasing, set targetpos to player pos
            if (m_chasing == true)
            {
                m_targetPosition = m_playerTransform.position;
            }
        }
    }

    /// <summary>
    /// The chase velocity always points at the sub-target, not at the target, with magnitude
    /// m_accelerationEdited; the target only steers where the next sub-target lands. In DeathCrash
    /// neither is recomputed, so the zero set on entry stays.
    /// </summary>
    void ControlSubTarget()
    {
        Vector2 direction_to_target;
        Vector2 rawVelocity = new Vector2(0, 0);

        if (m_lifeStage != eLifeStage.DeathCrash)
        {
            Vector2 direction_to_subTarget = m_subTargetPosition - new Vector2(transform.position.x, transform.position.y);
            direction_to_subTarget = direction_to_subTarget.normalized;

            // for a change, calculate velocity instead of applying a force
            m_chaseVelocity = direction_to_subTarget * m_accelerationEdited;

            direction_to_target = m_targetPosition - new Vector2(transform.position.x, transform.position.y);
            direction_to_target = direction_to_target.normalized;

            rawVelocity = direction_to_target;
        }

        // choose a new subTargetPos every X seconds
        if (Time.time > m_subTargetChangeTimeStart + m_subTargetChangeTime)
        {
            m_subTargetChangeTimeStart = Time.time;

            // Int Random.Range gives -50 to 49, and the same offset goes on both axes, so the
            // jitter runs along a diagonal. With the target straight to the right and an offset of
            // 10, the sub-target is 110 right of and 10 above the enemy.
            float subtargetOffset = Random.Range(-50, 50);
            if (m_lifeStage == eLifeStage.Regular)
            {
                m_subTargetPosition = transform.position + new Vector3((rawVelocity.x * 100.0f) + subtargetOffset, (rawVelocity.y * 100.0f) + subtargetOffset, 0);
            }
            else if (m_lifeStage == eLifeStage.DeathSpiralUp)
            {
                m_subTargetPosition = new Vector3(m_targetPosition.x + Random.Range(-30, 30), m_targetPosition.y + Random.Range(-10, 10), 0) ;
            }
            else if (m_lifeStage == eLifeStage.DeathSpiralDown)
            {
                m_subTargetPosition = new Vector3(m_targetPosition.x + Random.Range(-20, 20), m_targetPosition.y + Random.Range(-10, 10),0);
            }
            
        }
    }

    /// <summary>
    /// Every 3.5–7.5 s in Regular, scales the caps by a random amount within ±20% and the
    /// acceleration by half that. Hit handlers push m_timeToChangeSpeed forward so their own speeds
    /// last a while.
    /// </summary>
    void SpeedVariation()
    {
        if (m_lifeStage == eLifeStage.Regular)
        {
            // make some time to change speed, and change speed regularly
            if (Time.time > m_timeToChangeSpeed)
            {
                // change the speed of the thing
                SetSpeeds(Random.Range(-m_speedChangeAmount, m_speedChangeAmount), 2.0f);
                m_timeToChangeSpeed = Time.time + Random.Range(m_speedChangeTimeMin, m_speedChangeTimeMax);
            }
        }
    }

    /// <summary>
    /// Moves each axis toward zero at its own rate and stops at zero instead of crossing it; Y
    /// burns off about eleven times faster than X.
    /// </summary>
    void BurnOffExternalForce()
    {
        if (m_externalForceX < 0)
        {
            m_externalForceX += m_externalForceDepleteRateX * Time.deltaTime;

            if (m_externalForceX > 0)
            {
                m_externalForceX = 0;
            }
        }

        if (m_externalForceX > 0)
        {
            m_externalForceX -= m_externalForceDepleteRateX * Time.deltaTime;

            if (m_externalForceX < 0)
            {
                m_externalForceX = 0;
            }
        }

        if (m_externalForceY < 0)
        {
            m_externalForceY += m_externalForceDepleteRateY * Time.deltaTime;

            if (m_externalForceY > 0)
            {
                m_externalForceY = 0;
            }
        }

        if (m_externalForceY > 0)
        {
            m_externalForceY -= m_externalForceDepleteRateY * Time.deltaTime;

            if (m_externalForceY < 0)
            {
                m_externalForceY = 0;
            }
        }
    }

    /// <summary>
    /// Keeps facing locked for 1 s after a hit, then unlocks it once and clears the flag, so later
    /// frames leave the Turnaround lock alone.
    /// </summary>
    void CantFlipAfterHit()
    {
        if(m_justHitSoCantFlip == true && Time.time < m_cantFlipAfterHitTimer + m_cantFlipAfterHitTime)
        {
            m_canChangeFacingDir = false;
        }
        else if(m_justHitSoCantFlip == true)
        {
            m_canChangeFacingDir = true;
            m_justHitSoCantFlip = false;
        }
    }

    /// <summary>
    /// The flash, the bounce and the hit effect at the contact point play in any stage. In Regular
    /// only, velocity is zeroed and replaced by recoil away from the side given by damageFromRight,
    /// facing is locked, speeds return to base, and the next random speed change waits 3.5–7.5 s.
    /// </summary>
    public void TriggerDealDamage(bool damageFromRight, bool parryNotDamage, float recoilStrengthX, float recoilStrengthY, float contactEffectPositionX, float contactEffectPositionY)
    {
        m_flashSprite.Flash(eColor.White, 0.1f, 0.1f,
                    eColor.Null, 0.1f, 0.4f,
                    eColor.Null, 0.1f, 0.4f);

        m_scaleBounceSprite.ScaleBounce(
            0.17f, -0.17f, 0.1f, -0.12f, 0.14f, 0.15f,
            0.1f, -0.1f, 0.15f, 0.0f, 0.0f, 0.0f,
            0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f);

        if (m_lifeStage == eLifeStage.Regular)
        {
            m_rigidBody.velocity = new Vector2(0, 0);

            if (damageFromRight == true)
            {
                m_externalForceX = -recoilStrengthX;
            }
            else
            {
                m_externalForceX = recoilStrengthX;
            }

            m_externalForceY = recoilStrengthY;

            m_cantFlipAfterHitTimer = Time.time;
            m_justHitSoCantFlip = true;

            SetSpeeds(0, 1.0f);
            m_timeToChangeSpeed = Time.time + Random.Range(m_speedChangeTimeMin, m_speedChangeTimeMax);
        }

        m_effectSpawner.SpawnEffect("Hit", "World", contactEffectPositionX, contactEffectPositionY, 0, 1, 1, 0, 0, 0, 0, 0);
    }

    /// <summary>
    /// Both reactions need Regular and m_canTakeHit. A non-parry hit counts only when struckObject
    /// is m_vulnerablePoint1, and a non-parry hit anywhere else does nothing. A parry gives half
    /// the X knockback, no Y knockback, a smaller bounce and no invincibility.
    /// </summary>
    public void TriggerTakeDamage(GameObject struckObject, float resultingHealth, bool parryNotDamage, bool damageFromRight, float knockbackStrengthX, float knockbackStrengthY)
    {
        if (parryNotDamage == false && m_lifeStage == eLifeStage.Regular)
        {
            if (m_canTakeHit == true && struckObject == m_vulnerablePoint1)
            {
                m_rigidBody.velocity = new Vector2(0, 0);

                if (damageFromRight == true)
                {
                    m_externalForceX = -knockbackStrengthX;
                }
                else
                {
                    m_externalForceX = knockbackStrengthX;
                }

                m_externalForceY = knockbackStrengthY;

                m_flashSprite.Flash(eColor.White, 0.1f, 0.1f,
                                    eColor.Red, 0.075f, 0.75f,
                                    eColor.Null, 0.1f, 0.4f);

                m_scaleBounceSprite.ScaleBounce(
                    0.17f, -0.17f, 0.1f, -0.12f, 0.14f, 0.15f,
                    0.1f, -0.1f, 0.15f, 0.0f, 0.0f, 0.0f,
                    0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f);

                m_cantFlipAfterHitTimer = Time.time;
                m_justHitSoCantFlip = true;

                // 0.4 raises acceleration to 84 and the caps to 56 and 28 for 1.5 s, until
                // SpeedVariation's next pick.
                SetSpeeds(m_speedChangeAmount * 2.0f, 1.0f);
                m_timeToChangeSpeed = Time.time + 1.5f;

                // Hides the collision object for 0.3 s, so one strike can't register twice.
                StartInvincibility();

                if (resultingHealth <= 0.0f)
                {
                    // EnterLifeStage replaces the speeds just set with the death spiral's own.
                    EnterLifeStage(eLifeStage.DeathSpiral);

                    // death flash
                    m_flashSprite.Flash(eColor.White, 0.1f, 0.1f,
                                        eColor.Red, 0.075f, 2.1f,
                                        eColor.Null, 0.1f, 0.4f);
                }
            }
        }
        else if (m_lifeStage == eLifeStage.Regular && m_canTakeHit == true )
        {
            m_rigidBody.velocity = new Vector2(0, 0);

            if (damageFromRight == true)
            {
                m_externalForceX = -knockbackStrengthX * 0.5f;
            }
            else
            {
                m_externalForceX = knockbackStrengthX * 0.5f;
            }

            m_scaleBounceSprite.ScaleBounce(
                0.08f, -0.08f, 0.1f, -0.06f, 0.07f, 0.15f,
                0.05f, -0.05f, 0.15f, 0.0f, 0.0f, 0.0f,
                0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f);

            m_cantFlipAfterHitTimer = Time.time;
            m_justHitSoCantFlip = true;

            // Points the chase back at the spot of the parry until the next sub-target pick, at
            // most m_subTargetChangeTime later.
            m_subTargetPosition = transform.position;

            SetSpeeds(m_speedChangeAmount * 2.0f, 1.0f);
            // The boost lasts 0.5 s here, against 1.5 s after real damage.
            m_timeToChangeSpeed = Time.time + 0.5f;
        }
    }
}
