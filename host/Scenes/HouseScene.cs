/*
 * Builds the house level's object tree and records its main objects in a HouseLayout, which the
 * partial hooks in the other scene files then read. BuildHouse first makes the root GameScene and
 * the input controller. It then builds the frontend's HUD and views, the director with its
 * managers and spawn points, the player, both enemies, and the floor with the exit, and only then
 * runs the hooks. The order is fixed: enemies read the spawn points, the spawn manager needs the
 * player and enemies, and the hooks rely on World and the other filled fields.
 */
using Game.Gameplay;
using Game.GUI;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Host.Layout;

namespace Host
{
    /// <summary>
    /// The level's main objects, handed to the later parts of the layout (controls, interaction,
    /// hiding, enemy, world, tutorial), each of which fills in one partial hook in its own file.
    /// </summary>
    internal sealed class HouseLayout
    {
        public Transform Root;                 // "scene": GameScene
        public InputController InputController;
        public Transform Frontend;             // Frontend, InGameScreen, views
        public Transform Hud;                  // the HUD controls
        public Transform Director;             // GameplayDirector: managers, spawn points, agents, World
        public GameplayDirector GameplayDirector;
        public SpawnManager SpawnManager;
        public AudioManager AudioManager;
        public TrapsManager TrapsManager;
        public ScaryObjectManager ScaryObjectManager;
        public EffectManager EffectManager;
        public TutorialManager TutorialManager;
        public Transform SpawnPoints;
        public PlayerSpawnPoint PlayerSpawnPoint;
        /// <summary>
        /// Index 0 is also where both enemy objects are first placed.
        /// </summary>
        public EnemySpawnPoint[] EnemySpawnPoints;
        public Player Player;
        public Transform CameraHolder;         // pitched by the look input; holds the camera
        public Camera Camera;
        public Transform FPVModel;
        public Enemy Zombie;                   // Normal mode
        public Enemy Butcher;                  // Dark mode
        public Transform World;                // floor and gameplay objects (under the director, so it initializes them)
        public BoxCollider Floor;              // tagged "Ground"
        /// <summary>
        /// Also handed to the director as its m_FinalObject.
        /// </summary>
        public InteractiveObject FinalObject;
    }

    public static partial class Scenes
    {
        /// <summary>
        /// The level, in metres: a 20 m floor around the origin, the player at the origin facing
        /// +z, the exit door 6 m ahead, the enemy spawn points 8 m and more away.
        /// </summary>
        private static void BuildHouse()
        {
            // Filled step by step below; a field read before the step that sets it is still null.
            var h = new HouseLayout();
            h.Root = Add<GameScene>("scene").transform;
            h.InputController = Add<InputController>("InputController", h.Root);

            // Must run before BuildHouseDirector only by convention, but BuildHouseDirector must
            // precede HouseEnemy, which reads EnemySpawnPoints[0].
            BuildHouseFrontend(h);
            BuildHouseDirector(h);
            BuildHousePlayer(h);
            // The two enemies are built alike and differ only in the pursuit state component.
            h.Zombie = HouseEnemy("Zombie", h, typeof(HDK_AIZombieState_Pursuit));
            h.Butcher = HouseEnemy("Butcher", h, typeof(HDK_AIButcherState_Pursuit));
            // Possible only now that the player and both enemies exist; Set returns the component,
            // so the fields chain.
            h.SpawnManager.Set("m_Player", h.Player).Set("m_EnemyZombie", h.Zombie).Set("m_EnemyButcher", h.Butcher);
            BuildHouseFloorAndExit(h);

            // Each hook runs after every HouseLayout field is set; by C# rules a hook with no
            // implementing part is a call that does nothing.
            BuildHouseControls(h);
            BuildHouseInteraction(h);
            BuildHouseHiding(h);
            BuildHouseEnemy(h);
            BuildHouseWorld(h);
            BuildHouseTutorial(h);
        }

        static partial void BuildHouseControls(HouseLayout h);
        static partial void BuildHouseInteraction(HouseLayout h);
        static partial void BuildHouseHiding(HouseLayout h);
        static partial void BuildHouseEnemy(HouseLayout h);
        static partial void BuildHouseWorld(HouseLayout h);
        static partial void BuildHouseTutorial(HouseLayout h);

        private static void BuildHouseFrontend(HouseLayout h)
        {
            // The frontend object carries the Frontend and the InGameScreen components together,
            // plus an AudioSource.
            GameObject frontend = Object("Frontend", h.Root, typeof(AudioSource));
            frontend.AddComponent<Frontend>();
            frontend.AddComponent<InGameScreen>();
            h.Frontend = frontend.transform;

            // HUD: the names are the ones the controls look up.
            h.Hud = Object("HUD", h.Frontend).transform;
            var crosshair = Add<HUDCrosshairControl>("HUDCrosshairControl", h.Hud).transform;
            Add<Image>("ImageBasic", crosshair);
            Add<Image>("ImageInteraction", crosshair);

            // HudButton adds the on-screen Button first, so GetChild(0) is that button and the two
            // state images go under it, next to its "Text" label.
            Transform crouch = HudButton<HUDCrouchControl>(h, "ButtonCrouch", "Crouch", 210, 211);
            Add<Image>("ImageCrouch", crouch.GetChild(0));
            Add<Image>("ImageStand", crouch.GetChild(0));

            Transform hide = HudButton<HUDHideControl>(h, "ButtonHide", "Hide", 208, 209);
            Add<Image>("ImageHide", hide.GetChild(0));
            Add<Image>("ImageUnhide", hide.GetChild(0));

            Transform interaction = HudButton<HUDInteractionControl>(h, "ButtonUse", "Use", 216, 215);
            Add<Image>("ImageUse", interaction.GetChild(0));
            Add<Image>("ImagePlace", interaction.GetChild(0));
            Label("TextHint", interaction, "");
            Label("TextItemName", interaction, "");

            // Controls with a single state use the same text ID for both hint texts.
            HudButton<HUDPauseControl>(h, "ButtonPause", "Pause", 111, 111);
            HudButton<HUDDropControl>(h, "ButtonDrop", "Drop", 212, 212);
            HudButton<HUDAttackControl>(h, "ButtonAttack", "Attack", 213, 213);

            var trapEscape = Add<HUDTrapEscapeControl>("HUDTrapEscapeControl", h.Hud);
            trapEscape.gameObject.AddComponent<Image>();
            // The progress image starts empty, at a fillAmount of 0.
            Add<Image>("Progress", trapEscape.transform).fillAmount = 0f;
            HudHint(trapEscape.transform, 214, 214);

            Label("TextMessage", Add<HUDMessageControl>("HUDMessageControl", h.Hud).transform, "");

            // Views start closed (Frontend.Initialize closes them too).
            var respawn = HouseView<RespawnView>("RespawnView", h);
            // The background's colours run from fully transparent black to opaque black.
            Image background = Add<Image>("Background", respawn.transform);
            Label("TextRespawn", respawn.transform, "");
            respawn.Set("m_Background", background).Set("m_FromColor", new Color(0f, 0f, 0f, 0f)).Set("m_ToColor", Color.black);

            LocalizedLabel("TextFinished", HouseView<GameFinishedView>("GameFinishedView", h).transform, 123);
            LocalizedLabel("TextFailed", HouseView<GameFailedView>("GameFailedView", h).transform, 124);

            // The buttons get a null target, so Button adds no persistent listener to them.
            Transform pause = HouseView<PauseView>("PauseView", h).transform;
            LocalizedLabel("TextPaused", pause, 111);
            Slider("HorizontalLookSensitivitySlider", pause, 0f, 1f);
            Slider("VerticalLookSensitivitySlider", pause, 0f, 1f);
            Slider("MusicVolumeSlider", pause, 0f, 1f);
            Button("ButtonResume", pause, "Resume", null, null);
            Button("ButtonMainMenu", pause, "Main menu", null, null);

            // Both of these views share one builder; only the boost slider ranges 0 to 10, and
            // every other slider ranges 0 to 1.
            HousePauseView(HouseView<StandalonePauseView>("StandalonePauseView", h).transform);
            HousePauseView(HouseView<NintendoPauseView>("NintendoPauseView", h).transform);

            var tutorial = HouseView<TutorialView>("TutorialView", h);
            tutorial.gameObject.AddComponent<CanvasGroup>();
            Label("TextDescription", tutorial.transform, "");
            Add<Image>("ImageButton", tutorial.transform);
        }

        /// <summary>The pause view with boosts and reset (keyboard and mouse, gamepad).</summary>
        private static void HousePauseView(Transform view)
        {
            LocalizedLabel("TextPaused", view, 111);
            Slider("HorizontalLookSensitivity", view, 0f, 1f);
            Slider("VerticalLookSensitivity", view, 0f, 1f);
            Slider("SensitivityBoost", view, 0f, 10f);
            Slider("SensitivityBoostAfter", view, 0f, 1f);
            Slider("MusicVolumeSlider", view, 0f, 1f);
            Button("ButtonResume", view, "Resume", null, null);
            Button("ButtonMainMenu", view, "Main menu", null, null);
            Button("ButtonResetToDefault", view, "Reset to default", null, null);
        }

        /// <summary>
        /// Every view is added to the frontend and then deactivated, so each one is inactive when
        /// the scene starts.
        /// </summary>
        private static T HouseView<T>(string name, HouseLayout h) where T : View
        {
            T view = Add<T>(name, h.Frontend);
            view.gameObject.SetActive(false);
            return view;
        }

        /// <summary>A HUD control with its on-screen button (first child) and its gamepad hint.</summary>
        private static Transform HudButton<T>(HouseLayout h, string button, string caption, int positiveTextID, int negativeTextID) where T : HUDControl
        {
            // The control object is named after its type, for example "HUDCrouchControl", and the
            // button is its first child and the hint its second.
            Transform control = Add<T>(typeof(T).Name, h.Hud).transform;
            Button(button, control, caption, null, null);
            HudHint(control, positiveTextID, negativeTextID);
            return control;
        }

        private static void HudHint(Transform control, int positiveTextID, int negativeTextID)
        {
            var hint = Add<HUDHintControl>("HUDHintControl", control);
            hint.Set("m_PositiveTextID", positiveTextID).Set("m_NegativeTextID", negativeTextID);
            Label("TextButtonHint", hint.transform, "");
        }

        private static void LocalizedLabel(string name, Transform parent, int textID)
        {
            // Only the text ID is stored, and no literal text is set.
            Add<LocalizedText>(name, parent).Set("m_TextID", textID);
        }

        private static void BuildHouseDirector(HouseLayout h)
        {
            h.GameplayDirector = Add<GameplayDirector>("GameplayDirector", h.Root);
            // The game starts at Normal difficulty in Normal mode; the controlled items in the
            // enemy file compare against these values.
            h.GameplayDirector.Set("m_InitialDifficulty", Game.EDifficulty.Normal).Set("m_GameMode", Game.EGameMode.Normal);
            h.Director = h.GameplayDirector.transform;

            h.SpawnManager = Add<SpawnManager>("SpawnManager", h.Director);

            h.AudioManager = Add<AudioManager>("AudioManager", h.Director);
            // Each source is stored in the field named "m_" plus its name, for example "Music"
            // goes into m_Music, so these names must match the AudioManager's fields.
            foreach (string source in new[] { "Noises", "Heart", "Weapons", "InteractiveObjects", "Music", "Scary", "Breath", "Cracks" })
            {
                h.AudioManager.Set("m_" + source, Add<AudioSource>(source, h.AudioManager.transform));
            }
            // The clip is silent: 180 s at 8000 Hz mono gives 1,440,000 samples.
            h.AudioManager.Music.clip = Sound("GameMusic", 180f);
            h.AudioManager.Music.loop = true;

            h.TrapsManager = Add<TrapsManager>("TrapsManager", h.Director);
            h.ScaryObjectManager = Add<ScaryObjectManager>("ScaryObjectManager", h.Director);
            // The dotted path sets Min and Max inside the m_ScanInterval field.
            h.ScaryObjectManager.Set("m_ScanInterval.Min", 1f).Set("m_ScanInterval.Max", 3f);
            h.EffectManager = Add<EffectManager>("EffectManager", h.Director);
            h.TutorialManager = Add<TutorialManager>("TutorialManager", h.Director);

            h.SpawnPoints = Object("SpawnPoints", h.Director).transform;
            // Left at the origin with no rotation, so the player starts at (0, 0, 0) facing +z.
            h.PlayerSpawnPoint = Add<PlayerSpawnPoint>("PlayerSpawnPoint", h.SpawnPoints);
            // Each yaw turns its point to face the origin: 315° from (8, -8) points along (-0.71,
            // 0.71). The points are 9 m and about 11.3 m from the player.
            h.EnemySpawnPoints = new[]
            {
                HouseSpawnPoint("EnemySpawnPoint", h, new Vector3(0f, 0f, 9f), 180f),
                HouseSpawnPoint("EnemySpawnPoint (1)", h, new Vector3(8f, 0f, -8f), 315f),
                HouseSpawnPoint("EnemySpawnPoint (2)", h, new Vector3(-8f, 0f, 8f), 135f),
            };
        }

        private static EnemySpawnPoint HouseSpawnPoint(string name, HouseLayout h, Vector3 position, float yaw)
        {
            var point = Add<EnemySpawnPoint>(name, h.SpawnPoints);
            point.transform.SetPositionAndRotation(position, Quaternion.Euler(0f, yaw, 0f));
            return point;
        }

        /// <summary>The player's own layer, out of the "Default" casts (such as the stand-up check).</summary>
        private const int PlayerLayer = 9;

        private static void BuildHousePlayer(HouseLayout h)
        {
            // The player is tagged "Player" and placed on its own layer.
            GameObject go = Object("Player", h.Director, typeof(CharacterController), typeof(AudioSource));
            go.tag = "Player";
            go.layer = PlayerLayer;
            var controller = go.GetComponent<CharacterController>();
            controller.height = 1.8f;
            controller.radius = 0.3f;
            // The 1.8 m capsule centred at 0.9 has its bottom at the object's origin, so it stands
            // on the floor at y 0.
            controller.center = new Vector3(0f, 0.9f, 0f);
            h.Player = go.AddComponent<Player>();
            h.Player.Set("m_DeathSounds.Clips", new[] { Sound("PlayerDeath", 1.5f) });
            go.AddComponent<HDK_PlayerHealth>();
            go.AddComponent<InteractiveObjectSensor>();
            var footsteps = go.AddComponent<HDK_Footsteps>();
            // The ground type's name matches the "Ground" tag that BuildHouseFloorAndExit gives
            // the floor.
            footsteps.GroundTypes.Add(new GroundType
            {
                name = "Ground",
                footstepsounds = new SoundData { Clips = new[] { Sound("StepWood1", 0.3f), Sound("StepWood2", 0.3f) } },
                crackingSound = new SoundData { Clips = new[] { Sound("FloorCrack", 0.5f) } },
            });

            h.CameraHolder = Object("CameraHolder", go.transform).transform;
            // The eye sits at 1.6 m, 0.2 m below the top of the capsule.
            h.CameraHolder.localPosition = new Vector3(0f, 1.6f, 0f);
            GameObject camera = Object("Camera", h.CameraHolder, typeof(Camera));
            camera.tag = "MainCamera";
            h.Camera = camera.GetComponent<Camera>();
            // The interaction file finds this manager with GetComponentInChildren on the camera
            // and hangs the revolver under it.
            Add<HDK_WeaponsManager>("Weapons", camera.transform);
            Transform itemHolder = Object("ItemHolder", camera.transform).transform;
            // Held items sit 0.3 m to the right of the camera, 0.3 m below it and 0.6 m in front.
            itemHolder.localPosition = new Vector3(0.3f, -0.3f, 0.6f);

            h.FPVModel = Object("FPVModel", go.transform, typeof(Animator)).transform;
            h.Player.Set("m_ItemHolder", itemHolder).Set("m_FPVModel", h.FPVModel.gameObject);
            // The first-person animator is the one on FPVModel.
            go.AddComponent<PlayerAnimationComponent>().Set("m_FirstPerson", h.FPVModel.GetComponent<Animator>());
        }

        /// <summary>
        /// An enemy, inactive until spawned: only the one for the chosen mode is initialized and
        /// spawned, so the other one never runs.
        /// </summary>
        private static Enemy HouseEnemy(string name, HouseLayout h, System.Type pursuit)
        {
            GameObject go = Object(name, h.Director, typeof(CapsuleCollider), typeof(NavMeshAgent), typeof(Animator), typeof(AudioSource), typeof(MeshRenderer));
            // The enemy is deactivated at once, before any of its components are added.
            go.SetActive(false);
            // This needs BuildHouseDirector to have run; otherwise EnemySpawnPoints is null here.
            go.transform.position = h.EnemySpawnPoints[0].transform.position;
            var collider = go.GetComponent<CapsuleCollider>();
            // The 1.9 m capsule centred at 0.95 rests on the floor; the head at 1.7 m is the
            // look-at point.
            collider.height = 1.9f;
            collider.radius = 0.35f;
            collider.center = new Vector3(0f, 0.95f, 0f);
            Transform head = Object("Head", go.transform).transform;
            head.localPosition = new Vector3(0f, 1.7f, 0f);

            var enemy = go.AddComponent<Enemy>();
            enemy.Set("m_LookAt", head).Set("m_DeathSounds.Clips", new[] { Sound(name + "Death", 1.5f) });
            // The shared AI states; only the pursuit state, added from the type passed in, differs
            // between the Zombie and the Butcher.
            go.AddComponent<HDK_AIZombieStateMachine>();
            go.AddComponent<HDK_AIZombieState_Idle>();
            go.AddComponent<HDK_AIZombieState_Patrol>();
            go.AddComponent<HDK_AIZombieState_Alerted>();
            go.AddComponent(pursuit);
            go.AddComponent<HDK_AIZombieState_Attack>();
            go.AddComponent<HDK_AIZombieState_TargetLost>();
            go.AddComponent<AIState_Taunt>();
            return enemy;
        }

        private static void BuildHouseFloorAndExit(HouseLayout h)
        {
            // World sits under the director, so everything the hooks put in it lies inside the
            // director's hierarchy.
            h.World = Object("World", h.Director).transform;
            GameObject floor = Object("Floor", h.World, typeof(BoxCollider), typeof(MeshRenderer));
            floor.tag = "Ground";
            h.Floor = floor.GetComponent<BoxCollider>();
            // A 20 × 1 × 20 box centred 0.5 m down has its top face at y 0 and spans x and z from
            // -10 to 10.
            h.Floor.size = new Vector3(20f, 1f, 20f);
            h.Floor.center = new Vector3(0f, -0.5f, 0f);

            // The final object: the player opens it to win.
            GameObject exit = Object("ExitDoor", h.World, typeof(BoxCollider), typeof(MeshRenderer));
            // Layer 8, the layer the doors, items and lever in the other scene files also use.
            exit.layer = 8;
            // Centred 1.1 m up with a height of 2.2 m, so the door stands on the floor 6 m ahead
            // of the player.
            exit.transform.position = new Vector3(0f, 1.1f, 6f);
            exit.GetComponent<BoxCollider>().size = new Vector3(1.2f, 2.2f, 0.2f);
            h.FinalObject = exit.AddComponent<InteractiveObject>();
            h.FinalObject.Set("m_FinishAfterActivation", true).Set("m_ItemNameTextID", 217).Set("m_ActivationTextTextID", 204)
                .Set("m_ActivationSound", Sound("DoorOpen", 1f));
            h.GameplayDirector.Set("m_FinalObject", h.FinalObject);
        }
    }
}
