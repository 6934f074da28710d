/*
 * Adds mouse movement to two angles and applies them to the examined target.
 */
using UnityEngine;

public class HDK_ExamineRotation : MonoBehaviour {

	[Header("Examine Object Rotation")]

	public Transform target;
	public float speedy;
	public float speedx;

	float rootx;
	float rooty;

	void Update ()
	{
		rooty += Input.GetAxis ("Mouse Y")*speedy;
		rootx += Input.GetAxis("Mouse X")*speedx;

		// Only the pitch is clamped; the yaw total grows without limit.
		rooty = Mathf.Clamp (rooty, -360 , 360);

		target.eulerAngles = new Vector3(rooty, -rootx, 0);
	}
}
