/*
 * Base class for objects that players and enemies interact with. The director's Initialize caches
 * itself and an AudioSource, then calls OnInitialized. Interact runs CanInteract first, which
 * checks the finished and remote-only flags, sends enemies to CanBeUsedByAI, and checks blockers
 * and a required item for players before OnCanInteract. RemoteInteraction skips every check. Both
 * paths reach Interact_Internal, which plays sounds, triggers remote objects, calls OnInteraction,
 * may finish the object, unlocks it and broadcasts an Activated message.
 */
using System;
using UnityEngine;

using Game.Attributes;
using Game.Localization;

namespace Game.Gameplay {
    [DisallowMultipleComponent]
    public class InteractiveObject : BaseBehaviour, IGameplayObject, IAttractivePoint {
        [Header("Activation")]
        [SerializeField]
        private string m_ActivationItemID;
        [SerializeField]
        private bool m_FinishAfterActivation;
        [SerializeField]
        private bool m_IsUsableByAI;
        /// <summary>
        /// A director reset reaches OnReset only when this is set; otherwise the object keeps its
        /// state.
        /// </summary>
        [SerializeField]
        private bool m_IsResetable;

        [Header("Blocking Objects")]
        [SerializeField]
        private InteractiveObject[] m_Blockers;

        [Header("Remotely controlled Interactions")]
        [SerializeField]
        private InteractiveObject[] m_RemotelyControlledItems;
        [SerializeField]
        private bool m_IsRemotelyControledItem;

        [Header("AI")]
        [Range(0f, 1f)]
        [SerializeField]
        private float m_AttractEnemyChance;
        [SerializeField]
        private Transform m_AttractivePoint;


        [Header("Texts")]
        [LocalizeID]
        [SerializeField]
        private int m_ItemNameTextID;
        [LocalizeID]
        [SerializeField]
        private int m_ActivationHintTextID;
        [LocalizeID]
        [SerializeField]
        private int m_ActivationTextTextID;
        [LocalizeID]
        [SerializeField]
        private int m_BlockingTextID;

        [Header("Sounds")]
        [SerializeField]
        private AudioClip m_ActivationSound;
        [SerializeField]
        private AudioClip m_ActivationFailedSound;


        /// <summary>
        /// Set by every completed interaction, remote ones included, and never cleared. Once set,
        /// no activation item is required and the activator sound no longer plays.
        /// </summary>
        private bool m_IsUnlocked;
        private bool m_IsInitialized;

        #region PROPERTIES
        public AudioSource Audio { get; private set; }

        public bool IsFinished { get; set; }
        public bool ShowInteraction { get { return !IsFinished; } }
        public bool IsUsableByAI { get { return m_IsUsableByAI; } }
        public bool IsActivationRequired { get { return GetIsActivationRequired(); } }
        public bool FinishAfterActivation { get { return m_FinishAfterActivation; } }
        public string ActivationItemID { get { return m_ActivationItemID; } }

        public string ItemName { get { return GetLocalizedText(m_ItemNameTextID); } }
        public string ActivationText { get { return GetLocalizedText(m_ActivationTextTextID); } }
        public string ActivationHint { get { return GetLocalizedText(m_ActivationHintTextID); } } 
        public string BlockingText { get { return GetLocalizedText(m_BlockingTextID); } }

        public virtual AudioClip ActivationSound { get { return m_ActivationSound; } }
        protected GameplayDirector GameplayDirector { get; private set; }
        #endregion PROPERTIES

        #region CALLBACKS
        protected virtual void OnInitialized() { /* Callback */ }
        protected virtual void OnDeinitialized() { /* Callback */ }
        protected virtual void OnReset() { /* Callback */ }
        protected virtual void OnInteractionFinished(Agent agent) { /* Callback */ }

        /// agent param possible values:
        /// Player(Local or Remote)
        /// Enemy
        protected virtual void OnInteraction(Agent agent) { /* Callback */ }

        /// agent param possible values:
        /// Player(Local or Remote)
        /// Enemy
        protected virtual bool OnCanInteract(Agent agent) {
            return true;
        }

        /// agent param possible values:
        /// Player(Local or Remote)
        /// Enemy
        protected virtual bool CanBeUsedByAI(Agent agent) {
            // Enemies are refused by default. CanInteract sends every enemy to this check instead
            // of OnCanInteract, so subclasses opt in here.
            return false;
        }
        #endregion CALLBACKS

        #region PUBLIC INTERFACE
        /// agent param possible values:
        /// Player(Local or Remote)
        /// Enemy
        public bool Interact(Agent agent) {
            if (!CanInteract(agent)) { return false; }
            // Returns false with no side effects when CanInteract refuses; a completed interaction
            // always returns true.
            return Interact_Internal(agent);
        }

        /// agent param possible values:
        /// Player(Local or Remote)
        /// Enemy
        public bool RemoteInteraction(Agent agent) {
            // No finished, blocker, item or remote-only check is made here, so the caller decides
            // whether the interaction is allowed.
            return Interact_Internal(agent);
        }
        #endregion PUBLIC INTERFACE

        #region IGameplayObject Interface
        bool IGameplayObject.IsInitialized { get { return m_IsInitialized; } }
        GameplayDirector IGameplayObject.GameplayDirector { get { return GameplayDirector; } }

        void IGameplayObject.Initialize(GameplayDirector director) {
            GameplayDirector = director;

            Audio = GetComponent<AudioSource>();
            if (Audio == null) {
                // Objects without their own AudioSource share the director's interactive-objects
                // source, so PlayOneShot works either way.
                Audio = GameplayDirector.AudioManager.InteractiveObjects;
            }

            // The hook runs after GameplayDirector and Audio are set, so subclasses can use both.
            OnInitialized();

            m_IsInitialized = true;
        }

        void IGameplayObject.Deinitialize() {
            OnDeinitialized();
        }

        void IGameplayObject.Reset() {
            if (!m_IsResetable) { return; }
            OnReset();
        }
        #endregion IGameplayObject Interface

        #region IAttractivePoint
        Transform IAttractivePoint.Transform { get { return m_AttractivePoint != null ? m_AttractivePoint : transform; } }
        #endregion IAttractivePoint

        protected void PlayOneShot(AudioClip clip) {
            if (clip == null) { return; }

            Audio.PlayOneShot(clip);
        }

        public bool CanInteract(Agent agent) {
            if (IsFinished) { return false; }
            // Order matters. Finished and remote-only objects refuse everyone. Enemies skip
            // blockers and item checks. A required item replaces the OnCanInteract hook rather
            // than adding to it.
            if (m_IsRemotelyControledItem) { return false; }

            Enemy enemy = agent as Enemy;
            if (enemy != null) { return CanBeUsedByAI(agent); }

            if (IsBlocked()) { return false; }

            Player player = agent as Player;
            // A non-enemy agent is treated as a Player here. While the object is locked with an
            // activation ID, only a player holding an item with that same ItemID passes.
            if (IsActivationRequired) { return player.HoldingItem != null && player.HoldingItem.ItemID == m_ActivationItemID; }

            return OnCanInteract(agent);
        }

        public InteractiveObject GetFirstBlocker() {
            for (int i = 0; i < m_Blockers.SafeLength(); i++) {
                InteractiveObject blocker = m_Blockers[i];
                if (blocker == null) { continue; }
                if (!blocker.isActiveAndEnabled) { continue; }
                // Returns the first active, unfinished blocker in array order. An inactive blocker
                // never blocks, even when unfinished.
                if (!blocker.IsFinished) { return blocker; }
            }
            return null;
        }

        private void TryAttractEnemy() {
            if (m_AttractEnemyChance <= 0) { return; }

            float rnd = UnityEngine.Random.Range(0f, 1f);
            // A chance of 0 or less returns before rolling; otherwise a roll at or below the
            // chance sends the message.
            if (rnd > m_AttractEnemyChance) { return; }
            Messages.Send(MessageID.Noise.Appeared, this);
        }

        private bool IsBlocked() {
            InteractiveObject blocker = GetFirstBlocker();
            return blocker != null;
        }

        private bool GetIsActivationRequired() {
            // Nothing clears m_IsUnlocked, so after the first interaction the requirement is gone.
            return !m_ActivationItemID.IsNullOrEmpty() && !m_IsUnlocked;
        }

        private void ActivateRemoteControl(Agent agent) {
            for (int i = 0; i < m_RemotelyControlledItems.SafeLength(); i++) {
                InteractiveObject item = m_RemotelyControlledItems[i];
                if (item == null) { continue; }
                if (item.IsFinished) { continue; }
                // Each item runs its full Interact_Internal, including its own remote items,
                // before this object's OnInteraction.
                item.RemoteInteraction(agent);
            }
        }

        private bool Interact_Internal(Agent agent) {
            // The activation sound plays first, then remote items run, then the subclass hook.
            // Subclasses returning a null ActivationSound, such as collectables, play nothing
            // here.
            PlayOneShot(ActivationSound);

            ActivateRemoteControl(agent);

            OnInteraction(agent);

            Player player = agent as Player;
            if (player != null) {
                // Only player interactions play the activator sound and may attract enemies.
                TryPlayActivatorSound(player);
                TryAttractEnemy();
            }

            if (m_FinishAfterActivation) {
                // IsFinished is set before OnInteractionFinished, so the hook already sees the
                // object as finished.
                IsFinished = true;
                OnInteractionFinished(agent);
            }

            // Unlocking comes after TryPlayActivatorSound checks this flag, so the item sound
            // plays on the unlocking interaction.
            m_IsUnlocked = true;
            Messages.Send(MessageID.InteractiveObject.Activated, this);

            return true;
        }

        private void TryPlayActivatorSound(Player player) {
            if (m_IsUnlocked) { return; }

            IPlayerItem holdingItem = player != null ? player.HoldingItem : null;
            if (holdingItem == null) { return; }

            if (m_ActivationItemID != holdingItem.ItemID) { return; }

            InteractiveObject interactiveObject = holdingItem as InteractiveObject;
            if (interactiveObject == null) { return; }
            // The held item's own configured sound is read from its field, so an override of
            // ActivationSound, such as the collectable's null, is bypassed.
            PlayOneShot(interactiveObject.m_ActivationSound);
        }

        private string GetLocalizedText(int textID) {
            // IDs of 0 or less mean no text. They return an empty string without asking the
            // localization manager.
            if (textID <= 0) { return string.Empty; }
            return LocalizationManager.Instance.GetText(textID);
        }
    } // class InteractiveObject
} // namespace Game.Gameplay
