/*
 * Marks the player's mouse-look part; look input itself is driven by the InputController.
 */
using UnityEngine;

public class HDK_MouseLook : MonoBehaviour {
}
