/*
 * Builds the LD level in code and returns an LDScene whose public fields hold the objects and
 * scripts that Program.RunLD drives and reads. Build sets the global 2D gravity and lays the
 * floor. It then calls BuildPlayer, BuildEnergyBar and BuildAdult, wires the cookie, barrier,
 * balloon and exit, and calls BuildProps last. That order matters, because the barrier and the
 * balloon spot need scene.adult and the arm segment in BuildProps needs scene.hand. Some objects
 * carry the exact names that LD_PlayerMovement looks up with GameObject.Find, and objects that
 * appear later in play are built inactive.
 */
using UnityEngine;
using PowerTools;
using static Example.Build;

namespace Example
{
    // the LD game's level, built in code: the boy "LD_Player" with "BoyHead", hand, mouth and sprite, the
    // "EnergyBar", an adult with its bars, a cookie to eat, a barrier, "LD_ExitDoor", "LD_SceneManager",
    // the camera, and the level's props
    public class LDScene
    {
        public GameObject floor;
        public GameObject player;
        public GameObject head;
        public GameObject hand;
        public GameObject mouth;
        public GameObject playerSprite;
        public GameObject energyBar;
        public GameObject adult;
        public GameObject cookie;
        public GameObject barrier;
        public GameObject balloon;
        public GameObject exitDoor;
        public GameObject camera;
        public GameObject adultCounter;
        public GameObject quitMenu;
        public LD_PlayerMovement movement;
        public LD_PlayerAnim playerAnim;
        public LD_energyBar energy;
        public LD_adult adultScript;
        public LD_exitLevel exit;

        public static LDScene Build()
        {
            LDScene scene = new LDScene();
            // This sets Physics2D's global gravity, so it reaches every body built afterwards;
            // bodies given a gravity scale of 0 ignore it.
            Physics2D.gravity = new Vector2(0f, -400f);

            // the floor's top is at y 0
            scene.floor = Obj("Floor", null, 0f, -10f);
            // The box is 2000 wide, centred on x 0, so the floor runs from x -1000 to 1000.
            Box(scene.floor, 2000f, 20f);

            BuildPlayer(scene);
            BuildEnergyBar(scene);
            BuildAdult(scene);

            GameObject cookie = scene.cookie = Obj("Cookie", null, 60f, 44f);
            cookie.tag = "Pickupable";
            // A gravity scale of 0 keeps the cookie hanging at y 44 instead of falling under the
            // -400 gravity.
            Body(cookie, 0f);
            Box(cookie, 8f, 8f);
            // The hinge is added disabled, and nothing in this file enables it.
            cookie.AddComponent<HingeJoint2D>().enabled = false;
            cookie.AddComponent<LD_getThrown>();
            cookie.AddComponent<ScaleBounceSprite>().m_spriteBufferCenter = Obj("CookieBuffer", cookie).transform;
            // The stages are listed in the order Whole, Bitten, Crumbs, and all three are built
            // active.
            cookie.AddComponent<LD_getEaten>().m_eatenStages = new[]
            {
                Obj("Whole", cookie), Obj("Bitten", cookie), Obj("Crumbs", cookie)
            };

            // the way out opens once the adult is charmed
            scene.barrier = Obj("Barrier", null, 220f, 100f);
            Box(scene.barrier, 10f, 200f);
            scene.barrier.AddComponent<LD_removeBarrierOnCharm>().m_adult = scene.adult;
            scene.balloon = Obj("Balloon", null, 150f, 90f);
            // The balloon starts inactive, so GameObject.Find cannot reach it; only the
            // LD_appearOnCharm on BalloonSpot holds a reference to it.
            scene.balloon.SetActive(false);
            LD_appearOnCharm appear = Obj("BalloonSpot", null, 150f, 90f).AddComponent<LD_appearOnCharm>();
            appear.m_objectToAppear = scene.balloon;
            appear.m_adult = scene.adult;

            scene.exitDoor = Obj("LD_ExitDoor", null, 300f, 20f);
            // This is a trigger box 20 by 40 centred at x 300, beyond the barrier at x 220, so the
            // boy can reach it only after the barrier is gone.
            Box(scene.exitDoor, 20f, 40f, true);
            scene.exit = scene.exitDoor.AddComponent<LD_exitLevel>();
            scene.exit.m_actionSound = Sound("DoorSound");
            scene.exitDoor.AddComponent<ScaleBounceSprite>().m_spriteBufferCenter = Obj("DoorSprite", scene.exitDoor).transform;
            Obj("LD_SceneManager").AddComponent<LD_sceneManager>();
            scene.adultCounter = Obj("AdultCounter", null, -100f, 120f);
            // The TextMesh is added before LD_adultCounter, so a GetComponent<TextMesh> from that
            // script finds it.
            scene.adultCounter.AddComponent<TextMesh>();
            scene.adultCounter.AddComponent<LD_adultCounter>();
            scene.camera = Obj("Camera", null, 0f, 60f);
            scene.camera.AddComponent<LD_cameraMove>();

            scene.quitMenu = Obj("QuitMenu");
            GameObject visuals = Obj("QuitVisuals", scene.quitMenu);
            // The visuals are hidden while their parent QuitMenu stays active, so LD_quit still
            // runs.
            visuals.SetActive(false);
            scene.quitMenu.AddComponent<LD_quit>().m_visuals = visuals;

            BuildProps(scene);
            return scene;
        }

        static void BuildPlayer(LDScene scene)
        {
            // The box is 40 tall, so a centre at y 20.01 puts the boy's feet 0.01 above the
            // floor's top at 0.
            GameObject player = scene.player = Obj("LD_Player", null, 0f, 20.01f);
            player.tag = "Player";
            // Rotation is frozen so the tall box cannot tip over when it walks or lands.
            Body(player).constraints = RigidbodyConstraints2D.FreezeRotation;
            Box(player, 16f, 40f);
            LD_PlayerDetectors detectors = player.AddComponent<LD_PlayerDetectors>();
            detectors.showDebugRays = false;
            detectors.m_horizRayLength = 5f;
            detectors.m_vertRayLength = 5f;
            LD_PlayerMovement movement = scene.movement = player.AddComponent<LD_PlayerMovement>();
            player.AddComponent<LD_sleepBoy>();

            // The name BoyHead is looked up by LD_PlayerMovement.Start. The head sits 28 above the
            // body's centre, at about y 48 in the world.
            GameObject head = scene.head = Obj("BoyHead", player, 0f, 28f);
            Body(head, 0f);
            head.AddComponent<LD_sleepBoyUnlockRotation>();
            scene.mouth = Obj("Mouth", head, 6f, -4f);
            // The mouth and the hand are triggers on layer 2, apart from the solid bodies on layer
            // 0.
            Box(scene.mouth, 6f, 4f, true, 2);
            scene.mouth.AddComponent<LD_mouthEatObject>().m_biteSuccessSound = Sound("BiteSound");

            GameObject hand = scene.hand = Obj("Hand", player, 12f, 14f);
            // The hand needs its own body, because LD_PlayerMovement reads the hand's Rigidbody2D
            // in Start and sets its velocity in arm mode.
            Body(hand, 0f);
            Box(hand, 6f, 6f, true, 2);
            LD_handGrabObject grab = hand.AddComponent<LD_handGrabObject>();
            grab.m_objectToAttachTo = hand;
            grab.m_player = player;
            // The movement script's hand and sprite must be set here, before any Start runs,
            // because its Start reads both.
            movement.m_hand = hand;

            GameObject sprite = scene.playerSprite = Sprite("Sprite", player);
            // LD_PlayerAnim goes on the sprite object, because LD_PlayerMovement fetches it from
            // m_sprite.
            LD_PlayerAnim anim = scene.playerAnim = sprite.AddComponent<LD_PlayerAnim>();
            // The idle, sleep and cute clips loop; the bite clip plays once for 0.3 s.
            anim.m_idle = Clip("boyIdle", 1f, true);
            anim.m_bite = Clip("boyBite", 0.3f);
            anim.m_sleep = Clip("boySleep", 1f, true);
            anim.m_cute = Clip("boyCute", 0.6f, true);
            movement.m_sprite = sprite;
        }

        static void BuildEnergyBar(LDScene scene)
        {
            // The name EnergyBar is looked up by LD_PlayerMovement.Start.
            GameObject bar = scene.energyBar = Obj("EnergyBar", null, 0f, 120f);
            LD_energyBar energy = scene.energy = bar.AddComponent<LD_energyBar>();
            energy.m_bar = Obj("Bar", bar);
            energy.m_textLegs = Text("TextLegs", bar, "legs");
            energy.m_textHead = Text("TextHead", bar, "head");
            energy.m_textArm = Text("TextArm", bar, "arm");
            // Only the legs label starts visible, matching the movement script's starting part,
            // Full, which SwitchBodyPart labels "legs".
            energy.m_textHead.SetActive(false);
            energy.m_textArm.SetActive(false);
            energy.m_outOfEnergyMessage = Text("OutOfEnergy", bar, "out of energy");
            energy.m_outOfEnergyMessage.SetActive(false);
        }

        static void BuildAdult(LDScene scene)
        {
            GameObject adult = scene.adult = Obj("Adult", null, 150f, 30f);
            LD_adult script = scene.adultScript = adult.AddComponent<LD_adult>();
            // Both bar buffers sit 40 above the adult. The partial bar starts hidden and the
            // full-bar buffer starts active.
            script.m_approvalBarBuffer = Obj("ApprovalBarBuffer", adult, 0f, 40f);
            script.m_approvalBar = Obj("ApprovalBar", script.m_approvalBarBuffer);
            script.m_approvalBarBuffer.SetActive(false);
            script.m_fullApprovalBarBuffer = Obj("FullApprovalBarBuffer", adult, 0f, 40f);
            script.m_artRegular = Obj("ArtRegular", adult);
            script.m_artSmitten = Obj("ArtSmitten", adult);
            // The smitten art starts hidden; RunLD checks its activeSelf to report that the adult
            // is charmed.
            script.m_artSmitten.SetActive(false);

            script.m_heartBarSprite = Sprite("HeartBar", adult);
            LD_heartBar heart = script.m_heartBarSprite.AddComponent<LD_heartBar>();
            // The fill clip plays once over 1 s, and the flash clip loops every 0.4 s.
            heart.m_fill = Clip("heartFill", 1f);
            heart.m_flash = Clip("heartFlash", 0.4f, true);

            script.m_sprite = Sprite("Sprite", adult);
            LD_adultAnims anims = script.m_sprite.AddComponent<LD_adultAnims>();
            anims.m_idle = Clip("adultIdle", 1f, true);
            anims.m_winOver = Clip("adultWinOver", 1f);
            anims.m_wonOverIdle = Clip("adultWonOverIdle", 1f, true);

            script.m_approveSound = Sound("ApproveSound");
            script.m_successTrumpet = Sound("SuccessTrumpet");
        }

        static void BuildProps(LDScene scene)
        {
            GameObject reticule = Obj("Reticule", null, 80f, 60f);
            reticule.AddComponent<LD_flashReticule>().m_flashThisOnOff = Obj("ReticuleSprite", reticule);

            GameObject rope = Obj("RopeEnd", null, 400f, 80f);
            // With mass 10 and no gravity, the rope end floats at (400, 80) and only the forces
            // applied to it move it.
            Body(rope, 0f).mass = 10f;
            rope.AddComponent<LD_addForceToRope>();

            // The segment is a child of the player and stretches toward scene.hand, so BuildPlayer
            // must run first.
            Obj("ArmSegment", scene.player, 6f, 10f).AddComponent<LD_stretchArmSegment>().m_stretchTo = scene.hand.transform;

            GameObject giggles = Obj("Giggles", scene.player);
            // The three giggles are empty child objects under Giggles.
            giggles.AddComponent<LD_randomSFX>().m_audioClips = new[]
            {
                Obj("Giggle1", giggles), Obj("Giggle2", giggles), Obj("Giggle3", giggles)
            };

            GameObject stash = Obj("TreatStash", null, 260f, 10f);
            LD_appearOnProximity proximity = stash.AddComponent<LD_appearOnProximity>();
            proximity.m_stuffToAppear = Obj("Treats", stash);
        }

        /// <summary>
        /// A child object with a TextMesh showing the given label; BuildEnergyBar uses it for the
        /// HUD texts.
        /// </summary>
        static GameObject Text(string name, GameObject parent, string text)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<TextMesh>().text = text;
            return go;
        }

        // a sound that plays once: a prefab gone after its time
        static GameObject Sound(string name)
        {
            // A clipLength of 0 means the effect gets no sprite, and the 1 is the time after which
            // the effect ends.
            return Effect(name, 0f, 1f);
        }
    }
}
