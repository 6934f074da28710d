/*
 * Editor gizmo marker. It draws a sphere of radius 0.2 at its position, and a sphere of radius 0.3
 * with alpha argument 1 instead of 0.7 when selected.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
	public class AIWaypoint : BaseBehaviour
	{
		private const float RADIUS = 0.2f;

		private void OnDrawGizmos()
		{
			Gizmos.color = ColorUtils.GetColor(0f, 255f, 0f, 0.7f);

			Gizmos.DrawSphere(transform.position, RADIUS);
		}

		private void OnDrawGizmosSelected()
		{
			Gizmos.color = ColorUtils.GetColor(0f, 255f, 0f, 1f);

			Gizmos.DrawSphere(transform.position, RADIUS + RADIUS / 2f);
		}
	}
}
