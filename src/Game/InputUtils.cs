using UnityEngine;

namespace Game
{
    /// <summary>
    /// Reports the control scheme (gamepad, keyboard/mouse or touch) and locks the mouse cursor.
    /// </summary>
    public static class InputUtils
    {
        #region Public

        /// <summary>
        /// True when any joystick with a non-empty name is connected.
        /// </summary>
        public static bool IsJoystickConencted()
        {
            var names = Input.GetJoystickNames();
            if( names == null ) {
                return false;
            }

            foreach( var name in names )
            {
                if( !string.IsNullOrEmpty( name ) ) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Keyboard and mouse: no gamepad and not a mobile platform.
        /// </summary>
        public static bool IsKeyboardMouseControl()
        {
            return !IsJoystickConencted() && !Application.isMobilePlatform;
        }

        /// <summary>
        /// The game is paused while time stands still (GameplayDirector.Pause).
        /// </summary>
        public static bool IsGamePaused()
        {
            return Time.timeScale == 0.0f;
        }

        public static void LockCorsor()
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        public static void UnlockCorsor()
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        #endregion //Public
    }
}
