/*
 * Runs one play session in a scene. On scene initialization it loads difficulty and user settings,
 * initializes its child managers and gameplay objects, and subscribes to game messages. On scene
 * start it spawns the player, the enemy unless difficulty is Easy, and the items. Each round
 * begins through a coroutine that locks input, starts every manager, then unlocks input and marks
 * the game running. Deaths use up attempts until the limit ends the game as a loss, and the
 * finished final object ends it as a win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Settings;

namespace Game.Gameplay
{
    public class GameplayDirector : MonoBehaviour, ISceneObject
    {
        [SerializeField] private EDifficulty m_InitialDifficulty;
        [SerializeField] private EGameMode m_GameMode;
        [SerializeField] private InteractiveObject m_FinalObject;
        
        /// <summary>
        /// Time since level load at which the front queued message is sent; zero or less means
        /// nothing is scheduled.
        /// </summary>
        private float m_MesageTime;
        /// <summary>
        /// True while the tutorial is unfinished at initialization; cleared when the tutorial zone
        /// exit message arrives.
        /// </summary>
        private bool m_IsWaitingForTutorial;

        /// <summary>
        /// Messages waiting to be sent, in order, copied from the game settings and consumed from
        /// the front.
        /// </summary>
        private List<MessageSettings> m_Messages = new List<MessageSettings>();
        /// <summary>
        /// Every IGameplayObject found under this object, including inactive ones; the three lists
        /// below hold the ones that are also of those types.
        /// </summary>
        private List<IGameplayObject> m_GameplayObjects = new List<IGameplayObject>();
        private List<DifficultyControlledItem> m_DifficultyItems = new List<DifficultyControlledItem>(16);
        private List<InteractiveObject> m_InteractiveObjects = new List<InteractiveObject>(64);
        private List<ScaryObject> m_ScaryObjects = new List<ScaryObject>(16);

        public GameScene Scene { get; private set; }
        public Player Player { get; private set; }
        public GameSettings GameSettings { get; private set; }
        public SpawnManager SpawnManager { get; private set; }
        public AudioManager AudioManager { get; private set; }
        public TrapsManager TrapsManager { get; private set; }
        public ScaryObjectManager ScaryManager { get; private set; }
        public EffectManager EffectManager { get; private set; }
        public TutorialManager TutorialManager { get; private set; }
        /// <summary>
        /// Reads through Scene, so it can only be used after scene initialization has assigned
        /// Scene.
        /// </summary>
        public InputController InputController => Scene.InputController;
        public DificultySettings Difficulty { get; private set; }

        public int Attempt { get; private set; }
        public bool IsGameRunning { get; private set; }
        public bool IsExtraLocks { get; private set; }

        /// <summary>
        /// True only when a tutorial manager exists and reports its tutorial unfinished.
        /// </summary>
        public bool IsTutorial => TutorialManager != null && TutorialManager.IsTutorialFinished == false;

        /// <summary>
        /// Reads and writes the music AudioSource directly; setting it also saves the value to user
        /// settings and starts the music if it is stopped.
        /// </summary>
        public float MusicVolume
        {
            get { return GetMusicVolume(); }
            set { SetMusicVolume(value); }
        }

        public List<InteractiveObject> InteractiveObjects => m_InteractiveObjects;
        public List<ScaryObject> ScaryObjects => m_ScaryObjects;
        public List<NPC> NPCs => SpawnManager.NPCs;

        /// <summary>
        /// The serialized mode applies only when the user's mode is Progress; otherwise the user's
        /// choice wins.
        /// </summary>
        public EGameMode  GameMode => GetGameMode();
        public EControllerType ControllerType => GetControllerType();
        public bool WaitForTutorial => GetWaitForTutorial();

        /// <summary>
        /// Pauses through the global time scale, which also stalls the WaitForSeconds delays of a
        /// running round start.
        /// </summary>
        public void Pause(bool pause)
        {
            Time.timeScale = pause ? 0f : 1f;
        }

        public void ActivateMusic(bool activate)
        {
            if(activate)
            {
                AudioManager.Music.Play();
            }
            else
            {
                AudioManager.Music.Stop();
            }
        }

        /// <summary>
        /// Saves the value to user settings and applies it to the live input controller, so the two
        /// stay the same.
        /// </summary>
        public void SetLookSensitivity(Vector2 value)
        {            
            UserSettings.SetLookSensitivity(value);
            Scene.InputController.SetLookSensitivity(value);
        }
        
        /// <summary>
        /// Unsubscribing here keeps the message system from calling handlers on a destroyed
        /// director.
        /// </summary>
        private void OnDestroy()
        {
            Deinitialize();
        }

        private void Update()
        {
            TrySendMessage();
        }

        bool ISceneObject.IsReadyForActivation => GetIsReadyForActivation();

        void ISceneObject.Initialize(IScene scene)
        {
            Scene = scene as GameScene;
            Initialize();
        }

        /// <summary>
        /// StartCoroutine runs the round start only up to its first wait, so the player, enemy and
        /// items below are spawned before the managers' StartGameplay calls, which come two seconds
        /// later.
        /// </summary>
        void ISceneObject.Start(IScene scene)
        {
            StartCoroutine(RoundStart_Coroutine());
            SpawnManager.SpawnPlayer();

            // On Easy the enemy object is deactivated instead of spawned.
            if(Difficulty.Type == EDifficulty.Easy)
            {
                SpawnManager.Enemy.SetActive(false);
            }
            else
            {
                SpawnManager.SpawnEnemy();
            }
            
            SpawnItems();
        }

        public void SetSensitivityBoost(Vector2 boost)
        {
            UserSettings.SetSensitivityBoost(boost);
            InputController.SetSensitivityBoost(boost);
        }

        public void SetSensitivityBoostAfter(Vector2 boostAfter)
        {
            UserSettings.SetSensitivityBoostAfter(boostAfter);
            InputController.SetSensitivityBoostAfter(boostAfter);
        }

        /// <summary>
        /// Music volume resets to a fixed 0.5, while sensitivity and the gamepad boosts come from
        /// the game settings defaults.
        /// </summary>
        public void ResetOptionsToDefault()
        {
            SetLookSensitivity(GameSettings.GetSensitivity().Default);
            SetMusicVolume(0.5f);

            var gamepadSettings = GameSettings.Player.GamepadSettings;
            var horizontal = gamepadSettings.HorizontalLookAssistant;
            var vertical = gamepadSettings.VerticalLookAssistant;

            SetSensitivityBoost(new Vector2(horizontal.DefaultSpeedBoost, vertical.DefaultSpeedBoost));
            SetSensitivityBoostAfter(new Vector2(horizontal.DefaultSpeedBoostAfter,
                vertical.DefaultSpeedBoostAfter));
        }

        /// <summary>
        /// Handles the player-died message; the enemy goes back to its starting point on every
        /// death. With Attempts at 3, deaths on attempts 1 and 2 start rounds 2 and 3, and the
        /// death on attempt 3 ends the game as a loss.
        /// </summary>
        private void OnPlayerDied(object sender, object data)
        {
            SpawnManager.TeleportEnemyToStartingPoint();

            if (Attempt >= GameSettings.Attempts)
            {
                IsGameRunning = false;
                Scene.FinishGame(false, false);
                return;
            }

            Attempt++;

            // Traps go first: a trap that frees its victim turns movement on, and the round start
            // turns it off.
            TrapsManager.DespawnAll();
            // The coroutine runs to its first wait right away, so input is already locked while
            // gameplay objects reset and the player respawns below.
            StartCoroutine(RoundStart_Coroutine());
            // Every attempt, including the first one stored in Initialize, adds one to the saved
            // attempt total.
            StoreAttempt();
            ResetGameplay();
            SpawnManager.RespawnPlayer();
        }

        /// <summary>
        /// Only the serialized final object ends the game, and only once it reports itself
        /// finished; any other activation is ignored.
        /// </summary>
        private void OnInteractiveObjectActivated(object sender, object data)
        {
            var interactiveObject = sender as InteractiveObject;

            if (interactiveObject != m_FinalObject)
                return;

            if (interactiveObject.IsFinished == false)
                return;

            IsGameRunning = false;
            Scene.FinishGame(true, false);
        }

        private void OnEnemyReanimated(object sender, object data)
        {
            SpawnManager.TeleportEnemyToFarestSpawnpoint();
        }

        private void OnTutorialZoneExit(object sender, object data)
        {
            m_IsWaitingForTutorial = false;
        }

        /// <summary>
        /// Order matters here. SpawnManager is initialized before Player is read from it, and
        /// AudioManager is found before MusicVolume is set, since the setter writes to its music
        /// source. Subscriptions come last, once every manager exists.
        /// </summary>
        private void Initialize()
        {            
            GameSettings = SettingsManager.Instance.GameSettings;

            Attempt = 1;
            StoreAttempt();
            
            var difficulty = UserSettings.GetDifficulty();

            // A stored DEBUG difficulty is replaced by the serialized initial difficulty.
            if (difficulty == EDifficulty.DEBUG)
            {
                difficulty = m_InitialDifficulty;
            }

            Difficulty = GameSettings.GetDificultySettings(difficulty);
            IsExtraLocks = UserSettings.GetExtraLocks();

            SpawnManager = GetComponentInChildren<SpawnManager>();
            SpawnManager.Initialize(this, GetComponentsInChildren<SpawnPoint>());

            AudioManager = GetComponentInChildren<AudioManager>();

            TrapsManager = GetComponentInChildren<TrapsManager>();
            TrapsManager.Initialize(this);

            ScaryManager = GetComponentInChildren<ScaryObjectManager>();
            ScaryManager.Initialize(this);
            
            EffectManager = GetComponentInChildren<EffectManager>();
            EffectManager.Initialize(this);

            SetTutorialManager();            
           
            Player = SpawnManager.Player;
            
            SetupLookSettings();
            MusicVolume = UserSettings.GetMusicVolume();

            LoadGameplayObjects();

            // Copies the settings' messages into this director's own list, so TrySendMessage can
            // remove them without changing the settings.
            m_Messages.AddRange(GameSettings.Messages);

            Messages.Subscribe(MessageID.Player.Died, this, OnPlayerDied);
            Messages.Subscribe(MessageID.InteractiveObject.Activated, this, OnInteractiveObjectActivated);
            Messages.Subscribe(MessageID.Enemy.Reanimated, this, OnEnemyReanimated);
            Messages.Subscribe(MessageID.Tutorial.ZoneExit, this, OnTutorialZoneExit);
        }

        private void SetTutorialManager()
        {
            TutorialManager = GetComponentInChildren<TutorialManager>();
            TutorialManager.Initialize(this);
            m_IsWaitingForTutorial = TutorialManager.IsTutorialFinished == false;
            // Found and initialized but left inactive until the round start.
            TutorialManager.SetActive(false);
        }

        private void Deinitialize()
        {
            Messages.Unsubscribe(MessageID.Player.Died, this, OnPlayerDied);
            Messages.Unsubscribe(MessageID.InteractiveObject.Activated, this, OnInteractiveObjectActivated);
            Messages.Unsubscribe(MessageID.Enemy.Reanimated, this, OnEnemyReanimated);
            Messages.Unsubscribe(MessageID.Tutorial.ZoneExit, this, OnTutorialZoneExit);
        }

        /// <summary>
        /// Schedules only the front message, using its Delay counted from now; at 12 s since load
        /// with a Delay of 5, it goes out at 17 s.
        /// </summary>
        private void ScheduleNextPlayerSpeakMessage()
        {
            if (m_Messages.Count == 0)
                return;

            m_MesageTime = Time.timeSinceLevelLoad + m_Messages[0].Delay;
        }

        /// <summary>
        /// Runs every frame. After a send the time becomes float.MinValue, which the first check
        /// treats as unscheduled, so the next queued message waits until a later round start
        /// schedules it.
        /// </summary>
        private void TrySendMessage()
        {
            if (m_MesageTime <= 0f)
                return;

            if (m_MesageTime > Time.timeSinceLevelLoad)
                return;

            m_MesageTime = float.MinValue;

            var message = m_Messages[0];
            m_Messages.RemoveAt(0);
            
            Messages.Send(MessageID.Game.Message, this, message);
        }

        /// <summary>
        /// Inactive objects are included, so they are initialized too. An object that is of several
        /// of the listed types lands in each matching list.
        /// </summary>
        private void LoadGameplayObjects()
        {
            GetComponentsInChildren(true, m_GameplayObjects);

            foreach (var gameplayObject in m_GameplayObjects)
            {   
                if(gameplayObject == null)
                {
                    return;
                }

                gameplayObject.Initialize(this);

                var interactive = gameplayObject as InteractiveObject;

                if (interactive != null)
                {
                    m_InteractiveObjects.Add(interactive);
                }
       
                var difficultyItem = gameplayObject as DifficultyControlledItem;

                if(difficultyItem != null)
                {
                    m_DifficultyItems.Add(difficultyItem);
                }

                var scaryObject = gameplayObject as ScaryObject;

                if(scaryObject != null)
                {
                    m_ScaryObjects.Add(scaryObject);
                }
            }
        }

        /// <summary>
        /// Only interactive objects that also implement IPlayerItem are handed to the spawn
        /// manager.
        /// </summary>
        private void SpawnItems()
        {            
            foreach (var obj in m_InteractiveObjects)
            {
                var item = obj as IPlayerItem;

                if (item == null)
                    continue;

                SpawnManager.SpawnItem(item);
            }
        }

        private void SetMusicVolume(float value)
        {
            UserSettings.SetMusicVolume(value);
            AudioManager.Music.volume = value;

            if(AudioManager.Music.isPlaying == false)
            {
                AudioManager.Music.Play();
            }
        }

        private float GetMusicVolume()
        {
            return AudioManager.Music.volume;
        }

        /// <summary>
        /// Activation waits until every gameplay object reports itself initialized; with none
        /// found, it is ready at once.
        /// </summary>
        private bool GetIsReadyForActivation()
        {
            for (int i = 0; i < m_GameplayObjects.SafeCount(); i++)
            {
                var gameplayObject = m_GameplayObjects[i];

                if (gameplayObject.IsInitialized == false)
                    return false;
            }

            return true;
        }

        private void StoreAttempt()
        {
            UserSettings.AddAttempts(1);
        }

        /// <summary>
        /// Runs between attempts so every gameplay object returns to its starting state.
        /// </summary>
        private void ResetGameplay()
        {
            foreach (var gameplayObject in m_GameplayObjects)
            {
                gameplayObject.Reset();
            }
        }

        /// <summary>
        /// Used both at scene start and after each death. Input and the running flag stay off for
        /// the whole sequence: managers start after 2 s, the respawn view closes 1 s later, and
        /// control returns after another 0.5 s, 3.5 s in all at normal time scale.
        /// </summary>
        IEnumerator RoundStart_Coroutine()
        {
            IsGameRunning = false;
            InputController.EnableLookControl(false);
            InputController.EnableMovementControl(false, false);

            var view = Scene.Frontend.Show<GUI.RespawnView>();

            yield return new WaitForSeconds(2);

            // Runs only when at least one object carries the tag, so scenes without one skip the
            // call.
            if(GameObject.FindGameObjectsWithTag("Reklama").Length != 0){
                GameObject.FindGameObjectWithTag("Reklama").GetComponent<Reklamy>().reklam();
            }

            SpawnManager.StartGameplay();
            AudioManager.StartGameplay();
            TrapsManager.StartGameplay();
            ScaryManager.StartGameplay();
            TutorialManager.SetActive(true);
            TutorialManager.StartGameplay();

            yield return new WaitForSeconds(1);

            view.Close(true);

            yield return new WaitForSeconds(0.5f);

            InputController.EnableLookControl(true);
            InputController.EnableMovementControl(true, false);

            IsGameRunning = true;

            // The front message's delay counts from the moment control returns.
            ScheduleNextPlayerSpeakMessage();
        }

        private EGameMode GetGameMode()
        {
            if(UserSettings.GameMode == EGameMode.Progress)
            {
                return m_GameMode;
            }

            return UserSettings.GameMode;
        }

        /// <summary>
        /// Reports Unknown before a scene has been assigned.
        /// </summary>
        private EControllerType GetControllerType()
        {
            var scene = Scene;

            if (scene == null)
                return EControllerType.Unknown;

            return scene.InputController.Type;
        }

        /// <summary>
        /// A saved sensitivity of exactly zero counts as unset and falls back to the settings
        /// default. Boosts are applied only for a gamepad, and a negative saved component counts as
        /// unset, so a saved boost of (-1, 0.3) becomes (horizontal default, 0.3).
        /// </summary>
        private void SetupLookSettings()
        {
            var sensitivty = UserSettings.GetLookSensitivity();
            sensitivty = sensitivty == Vector2.zero ? GameSettings.GetSensitivity().Default : sensitivty;

            SetLookSensitivity(sensitivty);

            if(ControllerType != EControllerType.Gamepad)
            {
                return;
            }

            var gamepadSettings = GameSettings.Player.GamepadSettings;
            var horizontal = gamepadSettings.HorizontalLookAssistant;
            var vertical = gamepadSettings.VerticalLookAssistant;

            var sensitivityBoost = UserSettings.GetSensitivityBoost();
            sensitivityBoost.x = sensitivityBoost.x < 0.0f? horizontal.DefaultSpeedBoost : sensitivityBoost.x;
            sensitivityBoost.y = sensitivityBoost.y < 0.0f? vertical.DefaultSpeedBoost : sensitivityBoost.y;

            SetSensitivityBoost(sensitivityBoost);

            var sensitivityBoostAfter = UserSettings.GetSensitivityBoostAfter();
            sensitivityBoostAfter.x = sensitivityBoostAfter.x < 0.0f ? horizontal.DefaultSpeedBoostAfter : sensitivityBoostAfter.x;
            sensitivityBoostAfter.y = sensitivityBoostAfter.y < 0.0f ? vertical.DefaultSpeedBoostAfter : sensitivityBoostAfter.y;

            SetSensitivityBoostAfter(sensitivityBoostAfter);
        }
        
        /// <summary>
        /// Always returns false, whatever the tutorial state.
        /// </summary>
        private bool GetWaitForTutorial()
        {
            return false;
        }
    }
}
