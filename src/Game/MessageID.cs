/*
 * String IDs for the message bus, grouped by subject in nested static classes. Each ID is its
 * group's Root plus a dotted suffix; for example, Player.ItemTaken is "player.item.taken".
 * Messages matches senders and subscribers by exact string equality, so both sides should use
 * these fields rather than writing the strings out. Static readonly fields are initialized in the
 * order they appear, so each Root has to stay above the IDs built from it, or those IDs would be
 * built from a null Root.
 */
namespace Game
{
    /// <summary>
    /// Message ids
    /// </summary>
    public static class MessageID
    {
        #region Player

        /// <summary>
        /// Player message ids
        /// </summary>
        public static class Player
        {
            /// <summary>
            /// Root
            /// </summary>
            private static readonly string Root = "player";
                       
            /// <summary>
            /// Spawned, Respawned, ItemTaken, ItemDropped and Crouch are the player IDs that
            /// TutorialManager subscribes to.
            /// </summary>
            public static readonly string Spawned = Root + ".spawned";
            public static readonly string Respawned = Root + ".respawned";
            public static readonly string Paralyzed = Root + ".paralyzed";
            public static readonly string Died = Root + ".died";
            public static readonly string Despawned = Root + ".despawned";
            public static readonly string ItemTaken = Root + ".item.taken";
            public static readonly string ItemDropped = Root + ".item.dropped";
            public static readonly string Crouch = Root + ".crouch";
        }

        #endregion

        #region HUD

        /// <summary>
        /// HUD message ids
        /// </summary>
        public static class HUD
        {
            /// <summary>
            /// Root
            /// </summary>
            private static readonly string Root = "hud";

            /// <summary>
            /// HUD requests share the "hud" root, so they cannot clash with the player IDs that
            /// have similar suffixes.
            /// </summary>
            public static readonly string PauseMenuRequest = Root + ".pausemenu.request";
            public static readonly string DropItemRequest = Root + ".dropitem.request";
        }

        #endregion        

        #region Weapon

        /// <summary>
        /// Weapon message ids
        /// </summary>
        public static class Weapon
        {
            /// <summary>
            /// Root
            /// </summary>
            private static readonly string Root = "weapon";

            /// <summary>
            /// Arming and disarming IDs under the "weapon" root.
            /// </summary>
            public static readonly string Armed = Root + ".armed";
            public static readonly string Disarmed = Root + ".disarmed";
        }

        #endregion

        #region Enemy

        /// <summary>
        /// Enemy message ids
        /// </summary>
        public static class Enemy
        {
            /// <summary>
            /// Root
            /// </summary>
            private static readonly string Root = "enemy";

            /// <summary>
            /// Different roots keep names like Enemy.Spawned ("enemy.spawned") apart from
            /// Player.Spawned ("player.spawned").
            /// </summary>
            public static readonly string Spawned = Root + ".spawned";
            public static readonly string Attack = Root + ".attack";
            public static readonly string KnockedDown = Root + ".koncked.down";
            public static readonly string Reanimated = Root + ".reanimated";
        }

        #endregion

        #region Game

        /// <summary>
        /// Game message ids
        /// </summary>
        public static class Game
        {
            /// <summary>
            /// Root
            /// </summary>
            private static readonly string Root = "game";

            /// <summary>
            /// Outcome and message IDs under the "game" root.
            /// </summary>
            public static readonly string Finished = Root + ".finished";
            public static readonly string Failed = Root + ".failed";
            public static readonly string Message = Root + ".message";
        }

        #endregion

        #region HidingPlace

        /// <summary>
        /// Hiding place message ids
        /// </summary>
        public static class HidingPlace
        {
            /// <summary>
            /// Root
            /// </summary>
            private static readonly string Root = "hidingPlace";

            /// <summary>
            /// TutorialManager only listens to Enter ("hidingPlace.enter"); the area IDs are
            /// separate messages with their own strings.
            /// </summary>
            public static readonly string AreaEnter = Root + ".area.enter";
            public static readonly string AreaLeave = Root + ".area.leave";
            public static readonly string Enter = Root + ".enter";
            public static readonly string Leave = Root + ".leave";
        }

        #endregion

        #region InteractiveObject

        /// <summary>
        /// Interavtive object message ids
        /// </summary>
        public static class InteractiveObject
        {
            /// <summary>
            /// Root
            /// </summary>
            private static readonly string Root = "interactiveObject";

            /// <summary>
            /// TutorialManager subscribes to the pickup zone IDs and expects a collectable object
            /// as the message data.
            /// </summary>
            public static readonly string Enter = Root + ".enter";
            public static readonly string Leave = Root + ".leave";
            public static readonly string Activated = Root + ".activated";
            public static readonly string PickupZoneEnter = Root + ".pickup.zone.enter";
            public static readonly string PickupZoneLeave = Root + ".pickup.zone.leave";
        }

        #endregion

        #region Noise

        /// <summary>
        /// Noise mesasge ids
        /// </summary>
        public static class Noise
        {
            /// <summary>
            /// Root
            /// </summary>
            private static readonly string Root = "noise";

            /// <summary>
            /// A single noise ID under the "noise" root.
            /// </summary>
            public static readonly string Appeared = Root + ".appeared";
        }

        #endregion

        #region Trap

        /// <summary>
        /// Trap message ids
        /// </summary>
        public static class Trap
        {
            /// <summary>
            /// Root
            /// </summary>
            private static readonly string Root = "trap";

            /// <summary>
            /// A single trap ID under the "trap" root.
            /// </summary>
            public static readonly string Triggered = Root + ".triggered";
        }

        #endregion

        #region Trigger

        /// <summary>
        /// Trigger message ids
        /// </summary>
        public static class Trigger
        {
            /// <summary>
            /// Root
            /// </summary>
            private static readonly string Root = "trigger";

            /// <summary>
            /// Generic trigger IDs, kept apart from Tutorial.TriggerEnter by their different root.
            /// </summary>
            public static readonly string Enter = Root + ".enter";
            public static readonly string Exit = Root + ".exit";
        }

        #endregion

        #region Options

        /// <summary>
        /// Options message ids
        /// </summary>
        public static class Options
        {
            /// <summary>
            /// Root
            /// </summary>
            private static readonly string Root = "options";

            /// <summary>
            /// The options root keeps this ID apart from every gameplay ID.
            /// </summary>
            public static readonly string LookSensitivityChanged = Root + ".look.sensitivity.changed";
        }

        #endregion

        #region Hint

        /// <summary>
        /// Hint message ids
        /// </summary>
        public static class Hint
        {
            /// <summary>
            /// Root
            /// </summary>
            private static readonly string Root = "hint";

            /// <summary>
            /// Hint.ZoneExit ("hint.zone.exit") and Tutorial.ZoneExit ("tutorial.zone.exit") share
            /// a suffix but are different messages.
            /// </summary>
            public static readonly string ZoneEnter = Root + ".zone.enter";
            public static readonly string ZoneExit = Root + ".zone.exit";
        }

        #endregion

        #region Tutorial

        /// <summary>
        /// Tutorial message ids
        /// </summary>
        public static class Tutorial
        {
            /// <summary>
            /// Root
            /// </summary>
            private static readonly string Root = "tutorial";

            /// <summary>
            /// TutorialManager subscribes to TriggerEnter and expects an ETutorialType as the
            /// message data; senders must use this field so that the strings match.
            /// </summary>
            public static readonly string ZoneExit = Root + ".zone.exit";
            public static readonly string TriggerEnter = Root + ".triger.enter";
        }

        #endregion
    }
}
