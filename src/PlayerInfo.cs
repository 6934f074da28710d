/*
 * Groups the player's collider, camera and melee trigger capsule.
 */
using UnityEngine;

public class PlayerInfo
{
	public Collider collider;
	public Camera camera;
	public CapsuleCollider meleeTrigger;
}
