/*
 * Destroys the chosen target's game object after delay seconds, or this object when no target is
 * set.
 */
using UnityEngine;

namespace LHToolkit
{
	public class LHDestroyObject : MonoBehaviour
	{
		public Transform destroyTarget;
		public float delay;

		public void DestroyObject()
		{
			if(destroyTarget)
			{
				Destroy(destroyTarget.gameObject, delay);
			} else {
				Destroy(gameObject, delay);
			}
		}
	}
}
