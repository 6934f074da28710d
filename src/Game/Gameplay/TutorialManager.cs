/*
 * Runs the tutorial as a series of hints, one TutorialInfo for each ETutorialType, and marks each
 * hint finished when the player performs the matching action. While the game is running and the
 * tutorial is not saved as finished, each update counts down a start delay. After that it shows
 * the first unfinished hint that is not on demand, or the take-item hint while the player is in a
 * pickup zone, through a TutorialView. Input listeners and message subscriptions added at
 * initialize finish the hints, and most of them unsubscribe after one use. Hints with a display
 * duration also finish on their own when it runs out. Once every hint is finished, the flag is
 * saved, so later sessions skip the tutorial.
 */
#region Using Statements

using System.Collections.Generic;
using Game.GUI;
using Game.Settings;
using UnityEngine;
using UnityEngine.Events;

#endregion

namespace Game.Gameplay
{
    /// <summary>
    /// Tutorial manager
    /// </summary>
    public class TutorialManager : GameplayManager
    {
        #region Type defintions

        /// <summary>
        /// Tutorial info
        /// </summary>
        private class TutorialInfo
        {
            /// <summary>
            /// Settings
            /// </summary>
            public TutorialData Settings;

            /// <summary>
            /// Display count
            /// </summary>
            public int DisplayCount;

            /// <summary>
            /// Is finished
            /// </summary>
            private bool m_IsFinished;

            /// <summary>
            /// Type
            /// </summary>
            private ETutorialType m_Type;

            /// <summary>
            /// float.MinValue means no deadline has been set yet; otherwise this holds the level
            /// time at which the hint counts as finished.
            /// </summary>
            public float Expiration = float.MinValue;


            /// <summary>
            /// Constructor
            /// </summary>
            public TutorialInfo(ETutorialType type, TutorialData settings)
            {
                // Settings may be null if the game settings hold no data for this type, so the
                // type is kept apart from them.
                m_Type = type;
                Settings = settings;
            }

            /// <summary>
            /// Gets tutorial type
            /// </summary>
            public ETutorialType Type
            {
                get { return m_Type; }
            }

            /// <summary>
            /// Gets or sets is finished
            /// </summary>
            public bool IsFinished
            {
                // Reading the property can itself mark the hint finished once its deadline has
                // passed, so a read has a side effect.
                get { return GetIsFinished(); }
                // Writing sets the flag directly. For a timed hint the getter can still turn it
                // true later, when the deadline passes.
                set { m_IsFinished = value; }
            }


            /// <summary>
            /// Sets expiration
            /// </summary>
            public void SetExpiration()
            {
                // A duration of zero or less, or no data, means the hint never expires and only
                // the player's action finishes it.
                if (Settings == null || Settings.DisplayDuration <= 0f)
                {
                    return;
                }

                // Don't overrdie old expiration duration
                if (Expiration > 0f)
                {
                    // The first call replaces float.MinValue with a positive deadline; later calls
                    // keep that deadline, so showing the hint again does not extend it. For
                    // example, a duration of 5 at level time 12 gives 17.
                    return;
                }

                // New expiration
                Expiration = Settings.DisplayDuration + Time.timeSinceLevelLoad;
            }

            /// <summary>
            /// Gets is finished
            /// </summary>
            private bool GetIsFinished()
            {
                // Expiry only applies to timed hints. With Expiration 17, a read at level time 16
                // returns the stored flag, while a read at 17 or later sets it to true for good.
                if (Settings != null && Settings.DisplayDuration > 0f)
                {
                    // A timed hint that has never been shown has no deadline, so it cannot expire
                    // yet.
                    if (Expiration == float.MinValue)
                    {
                        return m_IsFinished;
                    }

                    // While it is not expired return m_IsFinished
                    if (Expiration > Time.timeSinceLevelLoad)
                    {
                        return m_IsFinished;
                    }

                    // Set as finished
                    m_IsFinished = true;                  
                }

                // For untimed hints, only the player's action or a direct assignment sets this.
                return m_IsFinished;
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Min movement time
        /// </summary>
        private float m_MinMovementTime = 2f;

        /// <summary>
        /// Min look rotation
        /// </summary>
        private float m_MinLookRotation = 360f;

        /// <summary>
        /// Start delay
        /// </summary>
        private float m_StartDelay = 2f;

        /// <summary>
        /// Tutorial infos
        /// </summary>
        private List<TutorialInfo> m_Tutorials = new List<TutorialInfo>(8);

        /// <summary>
        /// Current
        /// </summary>
        private TutorialInfo m_Current = null;

        /// <summary>
        /// Start delay left
        /// </summary>
        private float m_StartDelayLeft = 0.0f;

        /// <summary>
        /// Movement time
        /// </summary>
        private float m_MovementTime = 0.0f;

        /// <summary>
        /// Look rotation
        /// </summary>
        private float m_LookRotation = 0.0f;

        /// <summary>
        /// Last look direction
        /// </summary>
        private Vector3 m_LastLookDirection = Vector3.zero;

        /// <summary>
        /// Tutorial view
        /// </summary>
        private Game.GUI.TutorialView m_TutorialView;

        /// <summary>
        /// Is in pickup zone
        /// </summary>
        private bool m_IsInPickupZone = false;

        /// <summary>
        /// Is tutorial finished
        /// </summary>
        private bool m_IsTutorialFinished = false;

        /// <summary>
        /// Collectable in range
        /// </summary>
        private CollectableInteractiveObject m_CollectableInRange = null;

        #endregion

        #region Properties

        /// <summary>
        /// Gets is tutorial finished
        /// </summary>
        public bool IsTutorialFinished
        {
            // Loaded from user settings at initialize and changed only through the private setter.
            get { return m_IsTutorialFinished; }
            // Setting goes through SetIsTutorialFinished, which also saves the value.
            private set { SetIsTutorialFinished(value); }
        }

        #endregion

        #region API

        /// <summary>
        /// Checks if tutorial with given type is running
        /// </summary>
        public bool IsTutorialRunning(ETutorialType type)
        {
            // With no current hint, no type counts as running.
            if (m_Current == null)
            {
                return false;
            }

            // Only the current hint can be running; any other type returns false even if it is
            // unfinished.
            if (m_Current.Type != type)
            {
                return false;
            }
            // Reading IsFinished here can expire a timed hint, so this check can end it.
            return (m_Current.IsFinished == false);
        }

        #endregion

        #region Inherited

        /// <summary>
        /// Initialize
        /// </summary>
        protected override void OnInitialize(GameplayDirector director)
        {
            // The base call stores the director, which the listener registration below depends on.
            base.OnInitialize(director);

            // Setup tutorial start delay
            m_StartDelayLeft = m_StartDelay;

            // Load is finished
            m_IsTutorialFinished = UserSettings.GetIsTutorialFinished();

            // Don't do anything
            if (IsTutorialFinished)
            {
                // With the tutorial already finished, no hints are built and no listeners are
                // added, and OnUpdate returns early from then on.
                return;
            }

            // Get tutorial settings
            TutorialSettings settings = SettingsManager.Instance.GameSettings.GetTutorialSettings();
            // Each setting replaces its default only when positive; for example, a MinMovementTime
            // of 0 keeps the 2 second default.
            m_MinMovementTime = settings.MinMovementTime > 0f ? settings.MinMovementTime : m_MinMovementTime;
            m_MinLookRotation = settings.MinLookRotation > 0f ? settings.MinLookRotation : m_MinLookRotation;
            m_StartDelay = settings.StartDelay > 0f ? settings.StartDelay : m_StartDelay;

            // Initialize data
            GenerateTutorial();

            // Register to events
            RegisterListeners();
        }

        /// <summary>
        /// On start gameplay
        /// </summary>
        protected override void OnStartGameplay()
        {
            // Runs after initialize, once gameplay begins.
            base.OnStartGameplay();

            // Reset start delay
            m_StartDelayLeft = m_StartDelay;
        }

        /// <summary>
        /// Updates manager
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();

            // Check game running
            if (GameplayDirector.IsGameRunning == false)
            {
                // The countdown and hint selection pause while the game is not running.
                return;
            }

            // Check is finished
            if (IsTutorialFinished)
            {
                // After the last hint finishes, updates do nothing more.
                return;
            }

            // Wait some time
            m_StartDelayLeft -= Time.deltaTime;
            // The delay is counted down in running game time from each gameplay start. With the
            // default of 2, hints start about two seconds in, after which SetNextTutorial runs
            // every update.
            if (m_StartDelayLeft > 0f)
            {
                return;
            }

            // Set next tutorial
            SetNextTutorial();
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Generates tutorials
        /// </summary>
        private void GenerateTutorial()
        {
            // One info is added for each enum value in declaration order, and GetNextTutorial
            // tries them in that order.
            System.Array values = System.Enum.GetValues(typeof(ETutorialType));
            foreach (ETutorialType type in values)
            {
                TutorialData data = SettingsManager.Instance.GameSettings.GetTutorialData(type);
                // Every type gets an entry even if GetTutorialData returns no data, so lookups by
                // type find each one.
                m_Tutorials.Add(new TutorialManager.TutorialInfo(type, data));
            }
        }

        /// <summary>
        /// Sets next tutorial
        /// </summary>
        private void SetNextTutorial()
        {
            // Check tutorial is finished
            if (IsTutorialFinished)
            {
                // Guards the case where FinishTutorial completed the tutorial earlier in the same
                // frame.
                return;
            }

            // Check if pickup zone valid
            CheckPickupZone();

            // Check if current tutorial is still running
            if (m_Current != null && m_Current.IsFinished == false)
            {
                // CheckPickupZone has just dropped a take-item hint if the player left the zone.
                // Otherwise the current hint stays until it finishes or expires.
                return;
            }

            // Get next tutorial
            TutorialInfo info = GetNextTutorial();

            // Hide tutorial and return if null
            if (info == null)
            {
                // With nothing left to show, the current hint is cleared and the view fades out.
                m_Current = null;
                ResetViewData();
                return;
            }

            // Set current
            m_Current = info;

            // Set expiration duration
            m_Current.SetExpiration();

            // Update view
            SetViewData(m_Current.Settings);
        }

        /// <summary>
        /// Registers to events
        /// </summary>
        private void RegisterListeners()
        {
            // Register input events
            InputController controller = GameplayDirector.InputController;
            // Move and look progress arrives through the input controller rather than the message
            // bus.
            controller.RegisterMoveListener(OnPlayerMove);
            controller.RegisterLookListener(OnPlayerLook);

            // Register message events
            Messages.Subscribe(MessageID.Player.Crouch, this, OnPlayerCrouch);
            // All the other actions arrive as bus messages and are handled as (sender, data)
            // callbacks.
            Messages.Subscribe(MessageID.Player.ItemTaken, this, OnItemTaken);
            Messages.Subscribe(MessageID.Player.ItemDropped, this, OnItemDropped);
            Messages.Subscribe(MessageID.Player.Spawned, this, OnPlayerSpawned);
            Messages.Subscribe(MessageID.Player.Respawned, this, OnPlayerRespawned);
            Messages.Subscribe(MessageID.InteractiveObject.PickupZoneEnter, this, OnPickupZoneEnter);
            Messages.Subscribe(MessageID.InteractiveObject.PickupZoneLeave, this, OnPickupZoneLeave);
            Messages.Subscribe(MessageID.HidingPlace.Enter, this, OnHidingPlaceActivated);
            // Hiding hints are started by this trigger message, not by GetNextTutorial's ordering.
            Messages.Subscribe(MessageID.Tutorial.TriggerEnter, this, OnTutorialTriggerEnter);
        }

        /// <summary>
        /// Unregister listeners
        /// </summary>
        private void UnregisterListeners()
        {
            // unregister from input events
            InputController controller = GameplayDirector.InputController;
            // Removal works because delegates made from the same method on the same instance
            // compare equal, so the listener lists find the pairs added in RegisterListeners.
            controller.UnregisterMoveListener(OnPlayerMove);
            controller.UnregisterLookListener(OnPlayerLook);

            // Unregister message events
            Messages.Unsubscribe(MessageID.Player.Crouch, this, OnPlayerCrouch);
            Messages.Unsubscribe(MessageID.Player.ItemTaken, this, OnItemTaken);
            Messages.Unsubscribe(MessageID.Player.ItemDropped, this, OnItemDropped);
            Messages.Unsubscribe(MessageID.Player.Spawned, this, OnPlayerSpawned);
            Messages.Unsubscribe(MessageID.Player.Respawned, this, OnPlayerRespawned);
            Messages.Unsubscribe(MessageID.InteractiveObject.PickupZoneEnter, this, OnPickupZoneEnter);
            Messages.Unsubscribe(MessageID.InteractiveObject.PickupZoneLeave, this, OnPickupZoneLeave);
            Messages.Unsubscribe(MessageID.HidingPlace.Enter, this, OnHidingPlaceActivated);
            Messages.Unsubscribe(MessageID.Tutorial.TriggerEnter, this, OnTutorialTriggerEnter);
        }

        /// <summary>
        /// Gets next tutorial info
        /// </summary>
        private TutorialInfo GetNextTutorial()
        {
            // Reading IsFinished in this loop can expire timed hints as a side effect.
            foreach (TutorialInfo info in m_Tutorials)
            {
                // Check settings
                if (info.Settings == null)
                {
                    // Entries without data are never shown.
                    continue;
                }

                // Check if it is on demand
                if (info.Settings.IsOnDemand)
                {
                    // On-demand hints are only shown through the pickup zone branch below or from
                    // the message handlers.
                    continue;
                }

                // Check is not finished
                if (info.IsFinished == false)
                {
                    // The first unfinished hint in enum order wins, so earlier types are always
                    // shown before later ones.
                    return info;
                }
            }

            // Check if the pickup zone is active
            if (m_IsInPickupZone)
            {
                // Check take item tutorial
                TutorialInfo info = GetTutorialInfo(ETutorialType.TakeItem);
                // Only reached when every hint that is not on demand is finished; GenerateTutorial
                // guarantees that a TakeItem entry exists.
                if (info.IsFinished == false)
                {
                    // Shine object if there is any available
                    if (m_CollectableInRange != null)
                    {
                        // Highlights the collectable whose pickup zone the player is in while the
                        // take hint is shown.
                        m_CollectableInRange.Shine(true);
                    }

                    // Return info
                    return info;
                }
            }

            // Null value by default
            return null;
        }

        /// <summary>
        /// Gets tutorial info 
        /// </summary>
        private TutorialInfo GetTutorialInfo(ETutorialType type)
        {
            // A linear search by type; it returns null only if the type was never added.
            for (int i = 0; i < m_Tutorials.Count; i++)
            {
                TutorialInfo info = m_Tutorials[i];
                if (info.Type == type)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Marks the tutorial of the given type finished
        /// </summary>
        private void FinishTutorial(ETutorialType type)
        {
            // The handlers that call this are only registered when the tutorial is unfinished, so
            // the lookup finds an entry.
            TutorialInfo info = GetTutorialInfo(type);
            // Marks the hint finished whether or not it is the one on screen, so an action done
            // early skips its hint later.
            info.IsFinished = true;

            // Check current
            if (info == m_Current)
            {
                // Turn of tutorial view
                ResetViewData();
            }

            // Completion needs every entry finished, including on-demand ones, so the tutorial
            // only ends once every type has been done.
            foreach (TutorialInfo temp in m_Tutorials)
            {
                if (temp.IsFinished == false)
                {
                    // Return and prevent from setting is finished value to "true"
                    return;
                }
            }

            // Set is finished
            IsTutorialFinished = true;
        }

        /// <summary>
        /// Sets view data
        /// </summary>
        private void SetViewData(TutorialData settings)
        {
            // Check view instance
            if (m_TutorialView == null || m_TutorialView.isActiveAndEnabled == false)
            {
                // Nothing to hide in a closed view; showing it would close the view in front (pause).
                if (settings == null)
                {
                    return;
                }

                // Opens the view again through the scene's frontend if it was never shown, or has
                // been destroyed or disabled since.
                m_TutorialView = GameplayDirector.Scene.Frontend.Show<global::Game.GUI.TutorialView>();
            }

            // Update data
            m_TutorialView.Data = settings;
        }

        /// <summary>
        /// Resets view data
        /// </summary>
        private void ResetViewData()
        {
            // Null data makes the view fade out and stay hidden.
            SetViewData(null);
        }

        /// <summary>
        /// Checks pickup zone
        /// </summary>
        private void CheckPickupZone()
        {
            // No current hint means there is nothing to drop.
            if (m_Current == null)
            {
                return;
            }

            // The take-item hint is dropped once the player is outside the pickup zone. The view
            // is not hidden here; the next hint chosen, or ResetViewData, replaces it.
            if (m_IsInPickupZone == false && m_Current.Type == ETutorialType.TakeItem)
            {
                m_Current = null;
            }
        }

        /// <summary>
        /// On player move
        /// </summary>
        private void OnPlayerMove(Vector2 move)
        {
            // Zero input adds nothing, so only frames with actual movement count toward the
            // threshold.
            if (move == Vector2.zero)
            {
                return;
            }

            // Increase movement time
            m_MovementTime += Time.deltaTime;
            // Movement time adds up across separate moves; with the 2 second default at 60 frames
            // per second, that is about 120 frames with non-zero input.
            if (m_MovementTime < m_MinMovementTime)
            {
                return;
            }

            // Finish tutorial
            FinishTutorial(ETutorialType.Movement);

            // Unregister rest callbacks
            GameplayDirector.InputController.UnregisterMoveListener(OnPlayerMove);
        }

        /// <summary>
        /// On player look
        /// </summary>
        private void OnPlayerLook(Vector2 look)
        {
            // Calculate difference :)
            Vector3 currentLookDirection = GameplayDirector.Player.Camera.transform.forward;
            // The angle in degrees between the camera's facing now and the facing stored last
            // time; the first baseline comes from OnPlayerSpawned.
            float rotation = Vector3.Angle(currentLookDirection, m_LastLookDirection);

            m_LookRotation += Mathf.Abs(rotation);
            // Turns add up across calls; at 10 degrees per call, the 360 degree default is reached
            // after 36 calls.
            if (m_LookRotation < m_MinLookRotation)
            {
                // The baseline moves to the current facing, so each call only measures the turn
                // since the last one.
                m_LastLookDirection = currentLookDirection;
                return;
            }

            // Finish tutorial
            FinishTutorial(ETutorialType.Look);

            // Unregister callbacks
            GameplayDirector.InputController.UnregisterLookListener(OnPlayerLook);
        }

        /// <summary>
        /// On player crouch
        /// </summary>
        private void OnPlayerCrouch(object sender, object data)
        {
            // The first crouch message finishes the hint, and the handler then removes itself.
            FinishTutorial(ETutorialType.Crouch);

            // Unregister callbacks
            Messages.Unsubscribe(MessageID.Player.Crouch, this, OnPlayerCrouch);
        }

        /// <summary>
        /// On item taken
        /// </summary>
        private void OnItemTaken(object sender, object data)
        {
            // Finishing the take hint hides it if it is current.
            FinishTutorial(ETutorialType.TakeItem);

            // Get interactive object
            CollectableInteractiveObject collectable = data as CollectableInteractiveObject;
            // The highlight is only turned off when the taken item is the collectable whose zone
            // the player is in.
            if (collectable == m_CollectableInRange)
            {
                collectable.Shine(false);
            }

            // Show drop tutorial
            TutorialInfo info = GetTutorialInfo(ETutorialType.DropItem);
            // The drop hint is shown at once, without going through GetNextTutorial and without
            // setting a deadline.
            if (info.IsFinished == false)
            {
                // Set drop item tutorial as current
                m_Current = info;

                // Set view data
                SetViewData(m_Current.Settings);
            }

            // Unregister callbacks
            Messages.Unsubscribe(MessageID.Player.ItemTaken, this, OnItemTaken);
            // Pickup zone tracking stops with the first item taken, so m_IsInPickupZone keeps its
            // last value from then on.
            Messages.Unsubscribe(MessageID.InteractiveObject.PickupZoneEnter, this, OnPickupZoneEnter);
            Messages.Unsubscribe(MessageID.InteractiveObject.PickupZoneLeave, this, OnPickupZoneLeave);
        }

        /// <summary>
        /// On item dropped
        /// </summary>
        private void OnItemDropped(object sender, object data)
        {
            // The first drop message finishes the hint, and the handler then removes itself.
            FinishTutorial(ETutorialType.DropItem);

            // Unregister callbacks
            Messages.Unsubscribe(MessageID.Player.ItemDropped, this, OnItemDropped);
        }

        /// <summary>
        /// On player spawned
        /// </summary>
        private void OnPlayerSpawned(object sender, object data)
        {
            // Check is finished
            if (IsTutorialFinished)
            {
                // Spawning sets the starting camera facing that OnPlayerLook measures turns
                // against.
                return;
            }

            // Set last look direction
            m_LastLookDirection = GameplayDirector.Player.Camera.transform.forward;
        }

        /// <summary>
        /// On player respawned
        /// </summary>
        private void OnPlayerRespawned(object sender, object data)
        {
            // Check is finished
            if (IsTutorialFinished)
            {
                // Respawning has no other effect here.
                return;
            }
        }

        /// <summary>
        /// On item pickup zone entered
        /// </summary>
        private void OnPickupZoneEnter(object sender, object data)
        {
            // The message data is expected to be the collectable; anything else leaves
            // m_CollectableInRange null.
            m_IsInPickupZone = true;
            m_CollectableInRange = data as CollectableInteractiveObject;
        }

        /// <summary>
        /// On pickup area leave
        /// </summary>
        private void OnPickupZoneLeave(object sender, object data)
        {
            m_IsInPickupZone = false;
            // The highlight is turned off before the reference is cleared.
            m_CollectableInRange.Shine(false);
            m_CollectableInRange = null;
        }

        /// <summary>
        /// On hiding place activated
        /// </summary>
        private void OnHidingPlaceActivated(object sender, object data)
        {
            // Stays subscribed; every hiding place entry tries to finish the Hide hint again.
            FinishTutorial(ETutorialType.Hide);
        }

        /// <summary>
        /// On tutorial trigger
        /// </summary>
        private void OnTutorialTriggerEnter(object sender, object data)
        {
            // Unregister from messages
            Messages.Unsubscribe(MessageID.Tutorial.TriggerEnter, this, OnTutorialTriggerEnter);

            // Get tutorial info
            TutorialInfo info = GetTutorialInfo((ETutorialType)data);

            // Check is finished
            if (info.IsFinished)
            {
                // Only the first trigger message is handled, because the handler has already
                // unsubscribed. Its data must be a boxed ETutorialType. A trigger for a finished
                // hint or a non-Hide type uses up that one message without showing anything.
                return;
            }

            // Check if it is hide tutorial
            if (info.Type == ETutorialType.Hide)
            {
                // Reset view data
                ResetViewData();

                // Set new info
                m_Current = info;

                // Set expiration time
                m_Current.SetExpiration();

                // Show tutorial inform
                SetViewData(m_Current.Settings);
            }
        }

        /// <summary>
        /// Sets is tutorial finished
        /// </summary>
        private void SetIsTutorialFinished(bool isFinished)
        {
            // The saved value is what OnInitialize reads in later sessions to skip the tutorial.
            m_IsTutorialFinished = isFinished;

            // Save new value
            UserSettings.SetIsTutorialFinished(isFinished);
        }

        #endregion
    }
}
