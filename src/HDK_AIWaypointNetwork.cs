/*
 * Base of a patrol route: an ordered list of waypoint transforms that the zombie state machine
 * walks through in turn. Derived networks fill the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class HDK_AIWaypointNetwork : MonoBehaviour
{
    public List<Transform> Waypoints = new List<Transform>();
}
