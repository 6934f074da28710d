/*
 * Draws a fixed controls hint in a bottom strip 40 pixels high, sized from the screen each time it
 * is drawn.
 */
using UnityEngine;

namespace LHToolkit.Misc
{
	public class LHMessage : MonoBehaviour
	{
		public GUISkin guiSkin;
		private Rect labelRect;

		// GUI
		public void OnGUI()
		{
			GUI.skin = guiSkin;
			labelRect = new Rect(0, Screen.height - 40, Screen.width, 40);

			GUI.Label(labelRect, "Press A/D to move left/right. Click the Left Mouse Button to interact with objects");
		}
	}
}
