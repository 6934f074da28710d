/*
 * Coroutine that carries a NavMeshAgent across an off-mesh link. It moves the transform by hand at
 * the agent's speed, or 2 if that is not positive, and turns it to face the direction of travel.
 * At the end it snaps to the link's end, restores rotation updates and completes the link if the
 * agent is enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

namespace Game.Gameplay.AI
{
	public static class AIUtils 
	{
		public static IEnumerator TraverseOffMeshLink(Agent agent, OffMeshLinkData data)
		{
			if (agent == null)
			{
				yield break;
			}
			
			if (agent.NavMeshAgent == null)
			{
				yield break;
			}
			
			NavMeshAgent navMeshAgent = agent.NavMeshAgent;
			
			Vector3 dir = data.endPos - navMeshAgent.transform.position;
			
			float distance = dir.magnitude;
			
			float speed = navMeshAgent.speed > 0f ? navMeshAgent.speed : 2f;
	
			// Expected travel time; for example, 4 units at speed 2 gives 2 seconds.
			float time = speed > 0f ? distance / speed : 0f;

			navMeshAgent.updateRotation = false;
			
			// A zero direction normalizes to zero, which skips LookRotation. The 360-degree step
			// turns fully in one go.
			if (dir.normalized.magnitude > 0f)
			{
				Quaternion targetRotation = Quaternion.LookRotation(dir.normalized);
				navMeshAgent.transform.rotation = Quaternion.RotateTowards(navMeshAgent.transform.rotation, targetRotation, 360f);
			}
			
			// The loop keeps going until the agent is within 0.1 units and the expected time has
			// also run out.
			while (distance > 0.1f || time > 0f)
			{
				// If the agent is no longer on a link, it restores rotation updates and stops
				// without snapping or completing.
				if (!navMeshAgent.isOnOffMeshLink)
				{
					navMeshAgent.updateRotation = true;
					
					yield break;
				}
				
				dir = data.endPos - navMeshAgent.transform.position;

				navMeshAgent.transform.position += dir.normalized * speed * Time.deltaTime;
					
				if (dir.normalized.magnitude > 0f)
				{
					Quaternion targetRotation = Quaternion.LookRotation(dir.normalized);
					navMeshAgent.transform.rotation = Quaternion.RotateTowards(navMeshAgent.transform.rotation, targetRotation, 360f);
				}
				
				distance = Vector3.Distance(navMeshAgent.transform.position, data.endPos);
				
				time -= Time.deltaTime;
				
				yield return null;
			}
			
			navMeshAgent.transform.position = data.endPos;
			
			navMeshAgent.updateRotation = true;

			if (navMeshAgent.enabled)
			{
				navMeshAgent.CompleteOffMeshLink();
			}
		}
	}
}
