/*
 * On Start, activates every object in ToActiveObjects.
 */
using UnityEngine;

public class HDK_ActiveOnStart : MonoBehaviour {

	public GameObject[] ToActiveObjects;

	// Use this for initialization
	void Start () {
		foreach(var go in ToActiveObjects)
		{
			go.SetActive(true);
		}
	}
}
