/*
 * Builds the example level in code and returns a PlatformerScene whose public fields point at its
 * key objects and scripts, so tests can reach them. Build sets the global gravity and makes the
 * shared colour and time objects, the camera, a torch, the floor and the wall. It then calls
 * BuildPlayer and BuildEnemy, which both fill fields of the same scene instance. Each of them
 * gives a character a body, its scripts, an animated child sprite, collision children and an
 * effect spawner whose entries are named. Child offsets are measured from the character's origin
 * and line up with the edges of its boxes.
 */
using UnityEngine;
using PowerTools;
using static Example.Build;

namespace Example
{
    // the platformer's scene, built in code: a floor and a wall, the hero "Player", one floating enemy,
    // the "SystemTimeManager", SystemGlobal's colours and the camera
    public class PlatformerScene
    {
        /// <summary>
        /// Build and its two helpers fill every field; a PlatformerScene made with new has them all
        /// null, which is why Build creates the instance first and passes it down.
        /// </summary>
        public GameObject floor;
        public GameObject wall;
        public GameObject player;
        public GameObject playerSprite;
        public GameObject cape;
        public GameObject enemy;
        public GameObject enemySprite;
        public GameObject camera;
        public PlayerMovement movement;
        public PlayerAnim playerAnim;
        public TakeDamage playerHealth;
        public EnemyFloatFollowMovement enemyMovement;
        public EnemyAnim enemyAnim;
        public TakeDamage enemyHealth;

        public static PlatformerScene Build()
        {
            PlatformerScene scene = new PlatformerScene();
            // Physics2D.gravity is one static setting shared by every body, so each Build sets it
            // for the whole physics world, not only for this scene's bodies.
            Physics2D.gravity = new Vector2(0f, -700f);

            SystemGlobal global = Obj("SystemGlobal").AddComponent<SystemGlobal>();
            global.m_colorNone = new Color(0f, 0f, 0f, 0f);
            global.m_colorWhite = new Color(1f, 1f, 1f, 1f);
            global.m_colorBone = new Color(0.9f, 0.87f, 0.76f, 1f);
            global.m_colorRed = new Color(0.85f, 0.1f, 0.15f, 1f);
            global.m_colorBlueLight = new Color(0.5f, 0.7f, 1f, 1f);
            global.m_colorBlueDark = new Color(0.15f, 0.2f, 0.45f, 1f);
            global.m_colorBlueBlack = new Color(0.05f, 0.05f, 0.12f, 1f);
            Obj("SystemTimeManager").AddComponent<SystemTimeManager>();

            scene.camera = Obj("Main Camera", null, 0f, 60f);
            scene.camera.AddComponent<ScreenSettings>();
            scene.camera.AddComponent<RenderTextureLowFrameRate>();
            GameObject torch = Obj("TorchLight", null, -60f, 40f);
            torch.AddComponent<LightFlicker>().m_flickerTime = 0.1f;

            // the floor's top is at y 0, the wall's left face at x 140
            scene.floor = Obj("Floor", null, 0f, -10f);
            scene.floor.tag = "Obstacle";
            // At 600 wide centred on x 0 and 20 high centred on y -10, the floor spans x -300 to
            // 300 and y -20 to 0.
            Box(scene.floor, 600f, 20f);
            scene.wall = Obj("Wall", null, 150f, 150f);
            scene.wall.tag = "Obstacle";
            // At 20 wide and 300 high around (150, 150), the wall spans x 140 to 160 and y 0 to
            // 300, so it stands on the floor's top.
            Box(scene.wall, 20f, 300f);

            BuildPlayer(scene);
            BuildEnemy(scene);
            return scene;
        }

        static void BuildPlayer(PlatformerScene scene)
        {
            // The hero's box is 20 high around its origin, so at y 10.01 its bottom sits at 0.01,
            // just above the floor's top at 0 rather than touching it.
            GameObject player = scene.player = Obj("Player", null, 0f, 10.01f);
            Body(player);
            Box(player, 10f, 20f);
            player.AddComponent<PlayerDetectors>().showDebugRays = false;
            // These components are kept in locals because later lines point their fields at
            // children built below: the sprite, the collision object and the effect points.
            PlayerMovement movement = scene.movement = player.AddComponent<PlayerMovement>();
            FlashSprite flash = player.AddComponent<FlashSprite>();
            ScaleBounceSprite bounce = player.AddComponent<ScaleBounceSprite>();
            EffectSpawner spawner = player.AddComponent<EffectSpawner>();
            scene.playerHealth = player.AddComponent<TakeDamage>();
            scene.playerHealth.m_health = 5f;

            // Every script below that follows the hero's facing or flashing is pointed at this one
            // sprite object: the flash, the movement, the attack helper, the cape collision, the
            // shadow, the sword hilt and the effect spawner.
            GameObject sprite = scene.playerSprite = Sprite("Sprite", SpriteBuffers(player, bounce));
            PlayerAnim anim = scene.playerAnim = sprite.AddComponent<PlayerAnim>();
            // Each field gets its own clip object; the tests replay these same objects through the
            // sprite's animator, as with m_run.
            anim.m_idle = Clip("idle", 1f, true);
            anim.m_run = Clip("run", 0.6f, true);
            anim.m_jump = Clip("jump", 0.3f);
            anim.m_fall = Clip("fall", 0.4f, true);
            anim.m_land = Clip("land", 0.15f);
            anim.m_turnaround = Clip("turnaround", 0.15f);
            anim.m_turnaroundAir = Clip("turnaroundAir", 0.15f);
            anim.m_wallStick = Clip("wallStick", 0.3f, true);
            anim.m_wallStickFacingOut = Clip("wallStickFacingOut", 0.3f, true);
            anim.m_hit = Clip("hit", 0.3f);
            anim.m_attack = Clip("attack", 0.25f);
            // The receiver list starts empty; the tests assign their own objects to it when they
            // need tag messages to reach colliders.
            sprite.AddComponent<AnimTagReceiver>().m_tagReceivers = new GameObject[0];
            // The single offset is node 0; this SpriteAnimNodes returns it as a world point
            // through the sprite's transform, and the SwordHilt below is given the sprite as the
            // object holding the nodes.
            sprite.AddComponent<SpriteAnimNodes>().m_nodeOffsets = new[] { new Vector2(4f, 12f) };
            flash.m_sprite = sprite;
            movement.m_sprite = sprite;

            GameObject collision = Obj("CollisionObject", player);
            movement.m_collisionObject = collision.transform;
            // The hurtbox is 10 by 20, the same size as the hero's body box.
            Hurtbox("Hurtbox", collision, player, 10f, 20f, "PlyrBdyClsn");
            movement.m_debugText = Obj("DebugText", player, 0f, 30f).AddComponent<TextMesh>();
            PlayerAttackAngleHelper helper = Obj("AttackAngleHelper", player, 0f, 10f).AddComponent<PlayerAttackAngleHelper>();
            helper.m_sprite = sprite.transform;
            // This is a trigger circle of radius 70 around the hero's mid-height at y 10; layer 2
            // is Unity's built-in Ignore Raycast layer.
            helper.gameObject.AddComponent<CircleCollider2D>().radius = 70f;
            helper.GetComponent<CircleCollider2D>().isTrigger = true;
            helper.gameObject.layer = 2;

            // the cape: a hinged prop kicked by the attack, flashing with the hero
            GameObject cape = scene.cape = Obj("Cape", player, -3f, 16f);
            Body(cape, 0f);
            HingeJoint2D hinge = cape.AddComponent<HingeJoint2D>();
            hinge.motor = new JointMotor2D { motorSpeed = 400f, maxMotorTorque = 1000f };
            hinge.limits = new JointAngleLimits2D { min = -40f, max = 40f };
            cape.AddComponent<PhysicsObjectVelocityAdder>();
            cape.AddComponent<CapePhysicsHelper>();
            // Renderer.material gives each renderer its own material, so this dark red belongs to
            // the cape alone.
            cape.AddComponent<Renderer>().material.SetColor("_Color", new Color(0.6f, 0.1f, 0.1f, 1f));
            cape.AddComponent<FlashCape>().m_flashParent = player;
            // The cape is the only physics object handed to the movement script.
            movement.m_physicsObjects = new[] { cape };
            GameObject capeCollision = Obj("CapeCollision", cape, 4f, 0f);
            // The cape's collision child sits 4 along the cape and is turned 30 degrees;
            // CollisionFlipper is given the hero's sprite transform.
            capeCollision.transform.eulerAngles = new Vector3(0f, 0f, 30f);
            capeCollision.AddComponent<CollisionFlipper>().m_sprite = sprite.transform;
            Obj("Shadow", player, 0f, -10f).AddComponent<FlipBasedOnSprite>().m_sprite = sprite.transform;
            Obj("SwordHilt", player).AddComponent<PositionOnAnimNode>().m_objectWithNode = sprite;

            // where effects spawn
            spawner.m_centerPosition = Obj("CenterPoint", player, 0f, 10f).transform;
            // The left and right points at x -5 and 5 are the sides of the hero's 10-wide box, and
            // the floor point at y -10 is its bottom, at the same height as the Shadow.
            spawner.m_leftPosition = Obj("LeftPoint", player, -5f, 10f).transform;
            spawner.m_rightPosition = Obj("RightPoint", player, 5f, 10f).transform;
            spawner.m_floorPosition = Obj("FloorPoint", player, 0f, -10f).transform;
            spawner.m_flippingSprite = sprite.transform;

            // The weapon effect is built once here and handed to the spawner below as the
            // attached, flipping attack entry.
            GameObject weapon = Effect("AttackWeapon", 0.2f);
            GameObject hitbox = Obj("Hitbox", weapon);
            // The 30-wide box shifted 20 along x covers x 5 to 35 from the weapon's origin, to the
            // right of it before any flip.
            Box(hitbox, 30f, 20f, true, 2).offset = new Vector2(20f, 0f);
            DealDamage damage = hitbox.AddComponent<DealDamage>();
            damage.m_knockbackStrengthX = 150f;
            damage.m_knockbackStrengthY = 100f;
            damage.m_recoilStrengthX = 60f;
            GameObject sparks = Effect("Hit", 0.2f);
            sparks.AddComponent<ParticleMotion>();
            EffectSpawnerData attack = EffectData("AttackWeapon", weapon);
            attack.m_attached = true;
            attack.m_flipToMatchSpriteFacing = true;
            // Jump, land and turnaround dust appear at FloorPoint, wall dust at RightPoint, and
            // hit sparks at a world position; a test that sends AnimEffect "LandDust" finds a
            // LandDust(Clone) in the scene, so an entry is picked by that name.
            spawner.m_effects = new[]
            {
                EffectData("JumpDust", Effect("JumpDust", 0.3f), EffectSpawnerData.ePosition.Floor),
                EffectData("LandDust", Effect("LandDust", 0.3f), EffectSpawnerData.ePosition.Floor),
                EffectData("TurnaroundDust", Effect("TurnaroundDust", 0.3f), EffectSpawnerData.ePosition.Floor),
                EffectData("WallStickDust", Effect("WallStickDust", 0.3f), EffectSpawnerData.ePosition.Right),
                EffectData("WallSlideDust", Effect("WallSlideDust", 0.3f), EffectSpawnerData.ePosition.Right),
                attack,
                EffectData("Hit", sparks, EffectSpawnerData.ePosition.World),
                EffectData("HitParry", Effect("HitParry", 0.2f), EffectSpawnerData.ePosition.World),
            };
        }

        static void BuildEnemy(PlatformerScene scene)
        {
            // At (100, 60) the enemy floats 40 left of the wall's face at x 140 and 60 above the
            // floor's top.
            GameObject enemy = scene.enemy = Obj("Enemy", null, 100f, 60f);
            enemy.tag = "Enemy";
            Body(enemy, 0f);
            // The enemy's own circle has radius 12 and is a trigger, so it reports overlaps
            // without pushing other bodies away; like the hero's attack helper, it is on layer 2.
            enemy.AddComponent<CircleCollider2D>().radius = 12f;
            enemy.GetComponent<CircleCollider2D>().isTrigger = true;
            enemy.layer = 2;
            EnemyFloatFollowMovement movement = scene.enemyMovement = enemy.AddComponent<EnemyFloatFollowMovement>();
            FlashSprite flash = enemy.AddComponent<FlashSprite>();
            ScaleBounceSprite bounce = enemy.AddComponent<ScaleBounceSprite>();
            EffectSpawner spawner = enemy.AddComponent<EffectSpawner>();
            scene.enemyHealth = enemy.AddComponent<TakeDamage>();
            scene.enemyHealth.m_health = 3f;

            GameObject sprite = scene.enemySprite = Sprite("Sprite", SpriteBuffers(enemy, bounce));
            sprite.AddComponent<SpritePixelSnap>();
            EnemyAnim anim = scene.enemyAnim = sprite.AddComponent<EnemyAnim>();
            anim.m_idle = Clip("enemyIdle", 0.8f, true);
            anim.m_turnaround = Clip("enemyTurnaround", 0.2f);
            flash.m_sprite = sprite;
            movement.m_sprite = sprite;

            GameObject collision = Obj("CollisionObject", enemy);
            movement.m_collisionObject = collision.transform;
            // The 16 by 16 body hurtbox is the object the movement script is told is vulnerable.
            movement.m_vulnerablePoint1 = Hurtbox("Body", collision, enemy, 16f, 16f, "EnmyBdyClsn").gameObject;
            // The body hurtbox spans x -8 to 8, so this 6-wide shell centred at -11 spans x -14 to
            // -8, flush against the body's left side.
            Hurtbox("ParryShell", collision, enemy, 6f, 16f, "EnmyBdyParry", true).transform.localPosition = new Vector3(-11f, 0f, 0f);

            // its sting hurts the hero
            GameObject sting = Obj("Sting", enemy, 0f, -12f);
            // The 8 by 8 sting centred 12 below the enemy spans y -16 to -8, reaching past the
            // bottom of the radius-12 circle at -12.
            Box(sting, 8f, 8f, true, 2);
            DealDamage damage = sting.AddComponent<DealDamage>();
            // Only the sting names an attack owner; the hero's weapon hitbox leaves it unset.
            damage.m_attackOwner = enemy;
            damage.m_knockbackStrengthX = 120f;
            damage.m_knockbackStrengthY = 150f;
            damage.m_recoilStrengthX = 40f;

            GameObject sensor = Obj("DeathCrashSensor", enemy, 0f, -10f);
            // The 16 by 4 sensor centred at y -10 spans y -12 to -8 along the enemy's underside,
            // and it sends its messages to the enemy object.
            Box(sensor, 16f, 4f, true, 2);
            sensor.AddComponent<DeathCrashSensor>().m_messageReceiver = enemy;
            movement.m_deathCrashSensor = sensor;

            GameObject attachment = Obj("AttachmentPoint", enemy);
            attachment.AddComponent<HingeJoint2D>().connectedAnchor = new Vector2(6f, 0f);
            attachment.AddComponent<EnemyAttachmentPointFlipper>().m_sprite = sprite.transform;

            spawner.m_centerPosition = Obj("CenterPoint", enemy).transform;
            // The floor point at y -8 is the bottom of the 16-high body hurtbox.
            spawner.m_floorPosition = Obj("FloorPoint", enemy, 0f, -8f).transform;
            spawner.m_flippingSprite = sprite.transform;
            GameObject smoke = Obj("SmokeDropper");
            ParticleDropper dropper = smoke.AddComponent<ParticleDropper>();
            GameObject puff = Effect("SmokePuff", 1f);
            puff.GetComponent<Effect>().m_sprite.AddComponent<ParticleAnimationSync>();
            dropper.m_particleObejct = puff;
            dropper.m_dropTime = 0.1f;
            // Prefab takes the dropper out of the scene's object list, so its own scripts never
            // run; only the copies the spawner instantiates run, and the cloner carries
            // m_particleObejct and m_dropTime over to them as public fields.
            PlayerLoop.Prefab(smoke);
            EffectSpawnerData smokeData = EffectData("SmokeDropper", smoke);
            smokeData.m_attached = true;
            GameObject explode = Effect("Explode", 0.4f);
            Obj("Debris", explode).AddComponent<TimeZMovement>();
            // The enemy's spawner has three entries: hit sparks at a world position, the smoke
            // dropper attached to the enemy, and the explosion with its debris child.
            spawner.m_effects = new[]
            {
                EffectData("Hit", Effect("Hit", 0.2f), EffectSpawnerData.ePosition.World),
                smokeData,
                EffectData("Explode", explode),
            };
        }
    }
}
