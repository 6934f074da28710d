/*
 * Holds one transform with a position and a rotation as a plain record.
 */
using UnityEngine;


public class BodyPartSnapshot
{
    public Transform transform;
    public Vector3 position;
    public Quaternion rotation;
}
