/*
 * Rotates its object a quarter turn on x, then back, looping endlessly.
 */
using UnityEngine;

public class RotateSample : MonoBehaviour {
	
	void Start() {
		
		//samples for you to copy with C#:
		
		iTween.RotateBy(gameObject, iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
	
	}

}
