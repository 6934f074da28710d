/*
 * Each frame moves this object toward a fixed offset from the target and can turn it to face the
 * target; with no target it only logs a warning.
 */
using UnityEngine;

namespace LHToolkit.Misc
{
	public class LHCamera : MonoBehaviour
	{
		public Transform target;
		public Vector3 offset;
		public float followSpeed = 5;
		public bool lookAtTarget = true;

		// Update
		public void Update()
		{
			if(target)
			{
				// Slerp clamps its factor, so a followSpeed times frame time of 1 or more snaps
				// straight to the goal.
				transform.position = Vector3.Slerp(transform.position, target.position + offset, followSpeed * Time.deltaTime);

				if(lookAtTarget)
				{
					transform.LookAt(target.position);
				}
			} else {
				Debug.LogWarning("Warning! No target set for camera to follow. Pick a target such as the player trasnform.");
			}
		}
	}
}
