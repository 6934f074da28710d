/*
 * At start, shows or hides its GameObject by the detected input: gamepad, keyboard and mouse, or
 * touch when neither is detected.
 */
using UnityEngine;

namespace Game
{
	public class JoystickSuportedItem : MonoBehaviour
	{
		#region Fields

        [SerializeField]
		private bool m_IsGamepadControl;

		[SerializeField]
		private bool m_IsKeyboardMouseControl;

        [SerializeField]
        private bool m_IsTouchControl;

		#endregion //Fields

		#region Messages

		private void Start()
		{

			var isGamepad = InputUtils.IsJoystickConencted ();
			var isKeyboard = InputUtils.IsKeyboardMouseControl ();
			var isTouch = !isGamepad && !isKeyboard;

			// Each set flag applies in turn, so with several flags the last one decides; with none
			// the object stays as it is.
			if( m_IsGamepadControl )  {
				gameObject.SetActive( isGamepad );
			}

			if( m_IsKeyboardMouseControl ) {
				gameObject.SetActive( isKeyboard );
			}

			if( m_IsTouchControl ) {
				gameObject.SetActive( isTouch );
			}
		}

		#endregion
	}
}
