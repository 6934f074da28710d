/*
 * Turns this sprite toward the "Camera" object each frame while a "Player" object exists.
 */
using UnityEngine;

public class HDK_Billboard : MonoBehaviour {

	Camera cameraToLookAt;

	void Update()
	{
		if(GameObject.Find("Player") != null)
		{
			cameraToLookAt = GameObject.Find("Camera").GetComponent<Camera>();

			Vector3 v = cameraToLookAt.transform.position - transform.position;
			// Keeping only the height gap aims at the camera's position at this object's height,
			// so the sprite turns only about the vertical axis.
			v.x = v.z = 0.0f;
			transform.LookAt( cameraToLookAt.transform.position - v); 
		}
	}
}
