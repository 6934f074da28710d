/*
 * Marks the player's hand-held digital camera; the player finds it on its own object.
 */
using UnityEngine;

public class HDK_DigitalCamera : MonoBehaviour {
}
