/*
 * Moves its object two units along x and back, looping endlessly.
 */
using UnityEngine;

public class MoveSample : MonoBehaviour {
	
	void Start() {
		
		//samples for you to copy with C#:
		
		iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));

	}
	
}
