/*
 * Every frame turns this object so its forward axis points at the chosen transform.
 */
using UnityEngine;

namespace LHToolkit
{
	public class LHLookAt : MonoBehaviour
	{
		public Transform lookAtObject;

		// Update
		public void Update()
		{
			transform.LookAt(lookAtObject);
		}
	}
}
