/*
 * Each call grows the local scale by 0.1 on every axis, so a scale of 1 becomes 1.1 and then 1.2.
 */
using UnityEngine;

namespace LHToolkit
{
	public class LHEnlarge : MonoBehaviour
	{
		// Enlarge
		public void Enlarge()
		{
			transform.localScale = new Vector3(transform.localScale.x + 0.1f, transform.localScale.y + 0.1f, transform.localScale.z + 0.1f);
		}
	}
}
