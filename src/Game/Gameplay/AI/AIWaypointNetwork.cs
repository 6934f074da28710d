/*
 * On Start, appends the transform of each AIPatrolWaypoint found in its active children to the
 * inherited Waypoints list.
 */
namespace Game.Gameplay.AI
{
	public class AIWaypointNetwork : HDK_AIWaypointNetwork
	{
		private void Start()
		{
			CollectWaypoints();
		}

		private void CollectWaypoints()
		{
			AIPatrolWaypoint[] waypoints = GetComponentsInChildren<AIPatrolWaypoint>(false);

			for (int i = 0; i < waypoints.Length; i++)
			{
				Waypoints.Add(waypoints[i].transform);
			}
		}
	}
}
