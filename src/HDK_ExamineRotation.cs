/*
 * Adds mouse movement to two angles and applies them to the examined target.
 */
using UnityEngine;

public class HDK_ExamineRotation : MonoBehaviour {

	[Header("Examine Object Rotation")]

	public Transform target;
	public float speedy;
	public float speedx;

	float yaw;
	float pitch;

	void Update ()
	{
		pitch += Input.GetAxis ("Mouse Y")*speedy;
		yaw += Input.GetAxis("Mouse X")*speedx;

		// Only the pitch is clamped; the yaw total grows without limit.
		pitch = Mathf.Clamp (pitch, -360 , 360);

		target.eulerAngles = new Vector3(pitch, -yaw, 0);
	}
}
