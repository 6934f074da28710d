/*
 * Slides this object sideways in its own space on each physics step, following the first touch's
 * horizontal drag or, for other control types, the horizontal input axis.
 */
using UnityEngine;

namespace LHToolkit.Misc
{
	public class LHPlayer : MonoBehaviour
	{
		public float speed = 10f;
		
		private string controlsType = string.Empty;
		
		// Start
		public void Start()
		{
			// Set the type of input control: touch on a mobile device, the keyboard elsewhere
			controlsType = Application.isMobilePlatform ? "android" : "standalone";
			print(controlsType);
		}
		
		// FixedUpdate is called once every FixedUpdate
		public void FixedUpdate()
		{
			if(controlsType == "android" || controlsType == "iphone")
			{
				// Move with the touch screen
				if (Input.touchCount > 0) {
					// Drags of at most half a pixel since the last frame are ignored.
					if (Mathf.Abs(Input.GetTouch(0).deltaPosition.x) > 0.5f) {
						// Motion scales with drag length: with speed 10, a 5-pixel drag gives 10 ×
						// 0.2 × 5 = 10 units per second, which is then multiplied by frame time.
						transform.Translate(Vector3.right * speed * 0.2f * Input.GetTouch(0).deltaPosition.x * Time.deltaTime, Space.Self);
					}
				}
			} else {
				// Move with the Left and Right keyboard buttons
				transform.Translate(-Vector3.right * speed * Input.GetAxis("Horizontal") * Time.deltaTime, Space.Self);
			}
		}
	}
}
