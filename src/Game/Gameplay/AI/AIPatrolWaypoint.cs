/*
 * Marks a patrol waypoint in the editor with a translucent yellow sphere, drawn opaque and
 * slightly larger while the object is selected.
 */
namespace Game.Gameplay.AI {

  using UnityEngine;

  public class AIPatrolWaypoint : BaseBehaviour {

    private const float RADIUS = 0.2f;

    private void OnDrawGizmos() {
      Gizmos.color = new Color(1.0f, 1.0f, 0.0f, 0.7f);
      Gizmos.DrawSphere(transform.position, RADIUS);
    }

    private void OnDrawGizmosSelected() {
      Gizmos.color = new Color(1.0f, 1.0f, 0.0f, 1.0f);
      Gizmos.DrawSphere(transform.position, RADIUS + 0.1f);
    }
  }
}
