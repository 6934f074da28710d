/*
 * Coordinates the in-game HUD. Initialize finds each HUD control under this object, hides all of
 * them except the crosshair, and subscribes handlers to gameplay messages; Deinitialize removes
 * the same handlers. Each handler routes its event to the matching control. Each frame, Update
 * polls pause and crouch input and locks the cursor for keyboard and mouse when the game is not
 * paused. Entering a hiding place or being paralyzed hides the active GUI behaviours and records
 * them in m_ItemsToHide, so leaving the hiding place can show them again.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Gameplay;
using Game.Settings;

namespace Game.GUI
{
    public class InGameScreen : MonoBehaviour, IScreenController
    {
        public Frontend Frontend { get; private set; }

        /// <summary>
        /// Filled by HideActiveControls and emptied by ShowHiddenControls. Paralysis clears it
        /// without showing anything again.
        /// </summary>
        private List<GUIBehaviour> m_ItemsToHide        = new List<GUIBehaviour>(8);
        /// <summary>
        /// Reused list of controls that stay visible inside a hiding place; it is rebuilt on each
        /// enter.
        /// </summary>
        private List<GUIBehaviour> m_IgnoredBehaviours  = new List<GUIBehaviour>(4);

        private HUDHideControl        m_HUDHideControl;
        private HUDMessageControl     m_HUDMessageControl;
        private HUDPauseControl       m_HUDPauseControl;
        private HUDInteractionControl m_HUDInteractionControl;
        private HUDDropControl        m_HUDDropControl;
        private HUDAttackControl      m_HUDAttackControl;
        private HUDTrapEscapeControl  m_HUDTrapEscapeControl;
        private HUDCrouchControl      m_HUDCrouchControl;
        private HUDCrosshairControl   m_HUDCrosshairControl;

        /// <summary>
        /// Hint type of the zone the player last entered, or None after an exit. On gamepads it
        /// decides whether the crouch control shows.
        /// </summary>
        private EHintZone  m_HintRequest;

        void IScreenController.Initialize (Frontend frontend)
        {
            Frontend = frontend;

            // The true argument includes inactive children, so controls that start inactive are
            // still found. The lookups must come before the Hide calls below.
            m_HUDHideControl        = GetComponentInChildren<HUDHideControl>       (true);
            m_HUDMessageControl     = GetComponentInChildren<HUDMessageControl>    (true);
            m_HUDPauseControl       = GetComponentInChildren<HUDPauseControl>      (true);
            m_HUDInteractionControl = GetComponentInChildren<HUDInteractionControl>(true);
            m_HUDDropControl        = GetComponentInChildren<HUDDropControl>       (true);
            m_HUDAttackControl      = GetComponentInChildren<HUDAttackControl>     (true);
            m_HUDTrapEscapeControl  = GetComponentInChildren<HUDTrapEscapeControl> (true);
            m_HUDCrouchControl      = GetComponentInChildren<HUDCrouchControl>     (true);
            m_HUDCrosshairControl   = GetComponentInChildren<HUDCrosshairControl>  (true);

            m_HUDPauseControl.Hide();
            m_HUDHideControl.Hide();
            m_HUDMessageControl.Hide();
            m_HUDInteractionControl.Hide();
            m_HUDDropControl.Hide();
            m_HUDAttackControl.Hide();
            m_HUDTrapEscapeControl.Hide();
            m_HUDCrouchControl.Hide();

            // Each subscription pairs with an unsubscribe in Deinitialize that uses the same
            // handler. A new message needs both entries.
            Messages.Subscribe(MessageID.Player.Spawned,             this, OnPlayerSpawned);
            Messages.Subscribe(MessageID.Player.Respawned,           this, OnPlayerRespawned);
            Messages.Subscribe(MessageID.Player.Paralyzed,           this, OnPlayerParalyzed);
            Messages.Subscribe(MessageID.HidingPlace.AreaEnter,      this, OnHidingPlaceAreaEnter);
            Messages.Subscribe(MessageID.HidingPlace.AreaLeave,      this, OnHidingPlaceAreaLeave);
            Messages.Subscribe(MessageID.HidingPlace.Enter,          this, OnHidingPlaceEnter);
            Messages.Subscribe(MessageID.HidingPlace.Leave,          this, OnHidingPlaceLeave);
            Messages.Subscribe(MessageID.Game.Message,               this, OnMessageReceived);
            Messages.Subscribe(MessageID.HUD.PauseMenuRequest,       this, OnPauseMenuRequest);
            Messages.Subscribe(MessageID.HUD.DropItemRequest,        this, OnDropItemRequest);
            Messages.Subscribe(MessageID.InteractiveObject.Enter,    this, OnInteractionEnter);
            Messages.Subscribe(MessageID.InteractiveObject.Activated,this, OnInteractionActivated);
            Messages.Subscribe(MessageID.InteractiveObject.Leave,    this, OnInteractionLeave);
            Messages.Subscribe(MessageID.Player.ItemTaken,           this, OnItemTaken);
            Messages.Subscribe(MessageID.Player.ItemDropped,         this, OnItemDropped);
            Messages.Subscribe(MessageID.Enemy.KnockedDown,          this, OnEnemyKnockedDown);
            Messages.Subscribe(MessageID.Weapon.Armed,               this, OnWeaponArmed);
            Messages.Subscribe(MessageID.Weapon.Disarmed,            this, OnWeaponDisarmed);
            Messages.Subscribe(MessageID.Trap.Triggered,             this, OnTrapTriggered);
            Messages.Subscribe(MessageID.Hint.ZoneEnter,             this, OnHintZoneEnter);
            Messages.Subscribe(MessageID.Hint.ZoneExit,              this, OnHintZoneExit);
        }

        /// <summary>
        /// Mirrors the subscriptions in Initialize one for one.
        /// </summary>
        void IScreenController.Deinitialize ()
        {
            Messages.Unsubscribe(MessageID.Player.Spawned,              this, OnPlayerSpawned);
            Messages.Unsubscribe(MessageID.Player.Respawned,            this, OnPlayerRespawned);
            Messages.Unsubscribe(MessageID.Player.Paralyzed,            this, OnPlayerParalyzed);
            Messages.Unsubscribe(MessageID.HidingPlace.AreaEnter,       this, OnHidingPlaceAreaEnter);
            Messages.Unsubscribe(MessageID.HidingPlace.AreaLeave,       this, OnHidingPlaceAreaLeave);
            Messages.Unsubscribe(MessageID.HidingPlace.Enter,           this, OnHidingPlaceEnter);
            Messages.Unsubscribe(MessageID.HidingPlace.Leave,           this, OnHidingPlaceLeave);
            Messages.Unsubscribe(MessageID.Game.Message,                this, OnMessageReceived);
            Messages.Unsubscribe(MessageID.HUD.PauseMenuRequest,        this, OnPauseMenuRequest);
            Messages.Unsubscribe(MessageID.HUD.DropItemRequest,         this, OnDropItemRequest);
            Messages.Unsubscribe(MessageID.InteractiveObject.Enter,     this, OnInteractionEnter);
            Messages.Unsubscribe(MessageID.InteractiveObject.Activated, this, OnInteractionActivated);
            Messages.Unsubscribe(MessageID.InteractiveObject.Leave,     this, OnInteractionLeave);
            Messages.Unsubscribe(MessageID.Player.ItemTaken,            this, OnItemTaken);
            Messages.Unsubscribe(MessageID.Player.ItemDropped,          this, OnItemDropped);
            Messages.Unsubscribe(MessageID.Enemy.KnockedDown,           this, OnEnemyKnockedDown);
            Messages.Unsubscribe(MessageID.Weapon.Armed,                this, OnWeaponArmed);
            Messages.Unsubscribe(MessageID.Weapon.Disarmed,             this, OnWeaponDisarmed);
            Messages.Unsubscribe(MessageID.Trap.Triggered,              this, OnTrapTriggered);
            Messages.Unsubscribe(MessageID.Hint.ZoneEnter,              this, OnHintZoneEnter);
            Messages.Unsubscribe(MessageID.Hint.ZoneExit,               this, OnHintZoneExit);
        }

        void Update ()
        {
            UpdateOptionsButton ();
            UpdateCrouchState   ();
            UpdateEditorControls();

            // LockCorsor runs every frame outside pause, so the cursor is locked again after a
            // pause view closes.
            if (InputUtils.IsKeyboardMouseControl() && !InputUtils.IsGamePaused())
            {
                InputUtils.LockCorsor();
            }
        }

        /// <summary>
        /// Gamepads open pause from the "PauseMenu" button here, keyboard and mouse from "Cancel",
        /// and not while paralyzed or inside a hiding place that cannot be left. Touch uses
        /// HUDPauseControl.
        /// </summary>
        private void UpdateOptionsButton()
        {
            if (Frontend.ControllerType != EControllerType.Gamepad && Frontend.ControllerType != EControllerType.KeyboardMouse)
            {
                return;
            }

            if (Frontend.GameplayDirector == null)
            {
                return;
            }

            if (Frontend.GameplayDirector.IsGameRunning == false)
            {
                return;
            }

            Player player = Frontend.GameplayDirector.Player;
            if (player == null)
            {
                return;
            }

            if (player.IsParalyzed)
            {
                return;
            }

            // Pause stays closed while the player is in a hiding place that cannot be left.
            if (player.IsHidden && player.HidingPlace != null && player.HidingPlace.CanLeave == false)
            {
                return;
            }

            // GetButtonDown is true only on the frame of the press, so holding the button does not
            // open the menu again.
            bool showOption = Input.GetButtonDown(Frontend.ControllerType == EControllerType.Gamepad ? "PauseMenu" : "Cancel");
            if (showOption)
            {
                ShowPauseMenu();
            }
        }

        /// <summary>
        /// Spawn and respawn share the same setup; data is the Player.
        /// </summary>
        private void OnPlayerSpawned (object sender, object data)
        {
            ShowDefaultHUDControls(data as Player);
        }

        private void OnPlayerRespawned (object sender, object data)
        {
            ShowDefaultHUDControls(data as Player);
        }

        /// <summary>
        /// The sender is the hiding place; data is unused.
        /// </summary>
        private void OnHidingPlaceAreaEnter (object sender, object data)
        {
            m_HUDHideControl.Show(sender as HidingPlace);            
        }

        private void OnHidingPlaceAreaLeave (object sender, object data)
        {
            m_HUDHideControl.Hide();
        }

        /// <summary>
        /// Only the hide, message and pause controls stay visible while hidden. Every other active
        /// behaviour is hidden and recorded.
        /// </summary>
        private void OnHidingPlaceEnter (object sender, object data)
        {
            m_IgnoredBehaviours.Clear();
            m_IgnoredBehaviours.Add(m_HUDHideControl);
            m_IgnoredBehaviours.Add(m_HUDMessageControl);
            m_IgnoredBehaviours.Add(m_HUDPauseControl);

            HideActiveControls(m_IgnoredBehaviours);
        }

        private void OnHidingPlaceLeave (object sender, object data)
        {
            ShowHiddenControls();
        }

        private void OnMessageReceived(object sender, object data)
        {
            m_HUDMessageControl.Show(data as MessageSettings);
        }

        private void OnPauseMenuRequest(object sender, object data)
        {
            ShowPauseMenu();
        }

        /// <summary>
        /// This drops directly, so it relies on the GameplayDirector and its Player being present.
        /// </summary>
        private void OnDropItemRequest(object sender, object data)
        {
            Frontend.GameplayDirector.Player.DropItem();
        }

        /// <summary>
        /// While the player is hidden the prompt is not shown. The sender is the object and data is
        /// the player.
        /// </summary>
        private void OnInteractionEnter(object sender, object data)
        {
            if (Frontend.GameplayDirector.Player.IsHidden)
            {
                return;
            }

            m_HUDInteractionControl.Show(sender as InteractiveObject, data as Player);
            m_HUDCrosshairControl.ShowInteraction(true);
        }

        /// <summary>
        /// The sender must be an InteractiveObject, since the result of the cast is used without a
        /// check. Its ActivationText shows for 3 seconds.
        /// </summary>
        private void OnInteractionActivated(object sender, object data)
        {
            InteractiveObject interaction = sender as InteractiveObject;
            if (interaction.ActivationText.IsNullOrEmpty())
            {
                return;
            }

            m_HUDMessageControl.Show(interaction.ActivationText, 3f);
        }

        private void OnInteractionLeave(object sender, object data)
        {
            m_HUDInteractionControl.Hide();
            m_HUDCrosshairControl.ShowInteraction(false);
        }

        /// <summary>
        /// Storable items do not bring up the drop control; only items the player holds in hand do.
        /// </summary>
        private void OnItemTaken (object sender, object data)
        {
            if (data is IStorableItem)
            {
                return;
            }

            m_HUDDropControl.Show();
        }

        /// <summary>
        /// The held item changed, so the interaction control works out its use or place icon again.
        /// </summary>
        private void OnItemDropped (object sender, object data)
        {
            m_HUDDropControl.Hide();
            m_HUDInteractionControl.OnPlayerItemDropped();
        }

        private void OnEnemyKnockedDown (object sender, object data)
        {
            // An unboxing cast: data must be a boxed int, or it throws.
            int roomNumber = (int)data;

            GameSettings settings = Frontend.GameplayDirector.GameSettings;

            string text = Localization.LocalizationManager.Instance.GetText(settings.Texts.EnemyKnockedDownTextID);
            // The room number goes into the localized text through FormatWith.
            string message = text.FormatWith(roomNumber);

            m_HUDMessageControl.Show(message, 5f);
        }

        private void OnWeaponArmed (object sender, object data)
        {
            m_HUDAttackControl.ArmWeapon(sender as HDK_FireWeapon);
        }

        private void OnWeaponDisarmed (object sender, object data)
        {
            m_HUDAttackControl.DisarmWeapon(sender as HDK_FireWeapon);
        }

        private void OnTrapTriggered (object sender, object data)
        {
            m_HUDTrapEscapeControl.TrapTriggered(sender as Trap);
        }

        private void OnPlayerParalyzed (object sender, object data)
        {
            // Hides every active behaviour with none exempted. Clearing the list afterwards means
            // a later hiding-place leave does not show them again.
            HideActiveControls(null);

            m_ItemsToHide.Clear();
        }

        private void OnCrouchRequest (object sender, object data)
        {
            Player player = Frontend.GameplayDirector.Player;
            if (player == null)
            {
                return;
            }

	        player.Crouch(false);
        }

        private void OnHintZoneEnter (object sender, object data)
        {
            HintZone hintZone = sender as HintZone;
            // Only the latest zone is kept; exiting any zone sets None, whichever zone was entered
            // last.
            m_HintRequest = hintZone.HintType;
        }

        private void OnHintZoneExit (object sender, object data)
        {
            m_HintRequest = EHintZone.None;
        }

        /// <summary>
        /// With keyboard and mouse it first checks whether the pause view is already displayed, so
        /// repeated Cancel presses do not open it twice. Gamepads get their own pause view and
        /// touch the default one.
        /// </summary>
        private void ShowPauseMenu ()
        {
            if (InputUtils.IsKeyboardMouseControl())
            {
                if(Frontend.IsDisplayed<StandalonePauseView>() == true)
                {
                    return;
                }

                Frontend.Show<StandalonePauseView>();
            }
            else if (Frontend.ControllerType == EControllerType.Gamepad)
            {
                Frontend.Show<NintendoPauseView>();
            }
            else
            {
                Frontend.Show<PauseView>();
            }
        }

        /// <summary>
        /// Runs each frame. It applies the Crouch button and decides whether the crouch control is
        /// shown, skipping while there is no running game or player, or while the player is hidden
        /// or paralyzed.
        /// </summary>
        private void UpdateCrouchState ()
        {
            if (Frontend.GameplayDirector == null)
            {
                return;
            }

            if (Frontend.GameplayDirector.IsGameRunning == false)
            {
                return;
            }

            Player player = Frontend.GameplayDirector.Player;
            if (player == null)
            {
                return;
            }

            if (player.IsHidden)
            {
                return;
            }

            if (player.IsParalyzed)
            {
                return;
            }

            // Example: crouching under something with CanStand false gives false, so the control
            // is hidden while standing up is impossible.
            bool isVisible = (player.IsCrouching == false || (player.IsCrouching == true && player.CanStand));

            // A timeScale of 0 while paused blocks the button.
            if (Input.GetButtonDown("Crouch") && Time.timeScale > 0f)
            {
                player.Crouch(false);
            }

            if (Frontend.ControllerType == EControllerType.Gamepad)
            {
                // On gamepads, Show or Hide runs every frame. Other controllers return below when
                // the visibility already matches, so they only change on a transition.
                isVisible &= m_HintRequest == EHintZone.Crouch;
            }
            else if(isVisible == m_HUDCrouchControl.isActiveAndEnabled)
            {
                return;
            }

            if (isVisible)
            {
                m_HUDCrouchControl.Show();
            }
            else
            {
                m_HUDCrouchControl.Hide();
            }
        }

        /// <summary>
        /// Adds to m_ItemsToHide without clearing it, so repeated calls add up. Null, inactive and
        /// ignored behaviours are skipped. A null ignored list exempts nothing.
        /// </summary>
        private void HideActiveControls (List<GUIBehaviour> ignored)
        {
            List<GUIBehaviour> items = Frontend.Behaviours;

            for (int i = 0; i < items.SafeCount(); i++)
            {
                GUIBehaviour item = items[i];
                if (item == null)
                {
                    continue;
                }

                // Skip if item is inactive
                if (item.isActiveAndEnabled == false)
                {
                    continue;
                }

                // Skip if item is ignored
                if (ignored != null && ignored.Contains(item) == true)
                {
                    continue;
                }

                m_ItemsToHide.Add(item);

                item.Hide();
            }
        }

        /// <summary>
        /// Shows the recorded behaviours in the order they were hidden, then empties the list.
        /// </summary>
        private void ShowHiddenControls()
        {
            for (int i = 0; i < m_ItemsToHide.SafeCount(); ++i)
            {
                GUIBehaviour item = m_ItemsToHide[i];
                item.Show();
            }

            m_ItemsToHide.Clear();
        }

        /// <summary>
        /// A null player results when data is not a Player. Gamepads stop after the crosshair;
        /// other controllers also show the crouch and pause controls.
        /// </summary>
        private void ShowDefaultHUDControls(Player player)
        {
            m_HUDCrouchControl.Player = player;
            m_HUDCrosshairControl.ShowBasic(true);

            if (Frontend.ControllerType == EControllerType.Gamepad)
            {
                return;
            }

            m_HUDCrouchControl.Show();
            m_HUDPauseControl.Show();
        }

        private void UpdateEditorControls ()
        {
        }
    }
}
