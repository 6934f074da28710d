/*
 * Abstract base for spawn points that draws editor gizmos: a sphere in the subclass color with an
 * arrow along Forward scaled by 0.5, and a sphere 1.5 times larger when selected. Subclasses
 * change only the color and the radius.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public abstract class SpawnPoint : BaseBehaviour
    {
        #region Constants

        private const float RADIUS = 0.2f;

        #endregion

        #region Properties

        protected virtual float GizmoRadius { get { return RADIUS; } }

        #endregion //Properties

        #region Protected

        protected virtual Color GetGizmoColor()
        {
            return Color.white;
        }

        #endregion //Protected
        #region Unity
        private void OnDrawGizmos()
        {
            Gizmos.color = GetGizmoColor();
            Gizmos.DrawSphere( transform.position, GizmoRadius );

            // Reset to white so the arrow ignores the subclass color.
            Gizmos.color = Color.white;
            GizmoUtils.DrawArrowForGizmo( Position, Forward * 0.5f, 0.25f, 20 );
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = GetGizmoColor();
            Gizmos.DrawSphere( transform.position, GizmoRadius * 1.5f );
        }
        #endregion //Unity
    }
}
