using UnityEngine;

namespace Game.Gameplay
{
    /// <summary>
    /// Editor gizmo helpers: arrows and coloured wire spheres.
    /// </summary>
    public static class GizmoUtils
    {
        /// <summary>
        /// Draws a line from pos along direction with a two-stroke head at its tip; the head
        /// strokes are arrowHeadLength long and open by arrowHeadAngle degrees.
        /// </summary>
        public static void DrawArrowForGizmo(Vector3 pos, Vector3 direction, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f)
        {
            Vector3 tip = pos + direction;
            Gizmos.DrawLine(pos, tip);

            if (direction == Vector3.zero)
            {
                return;
            }

            Quaternion look = Quaternion.LookRotation(direction);
            Vector3 right = look * Quaternion.Euler(0.0f, 180.0f + arrowHeadAngle, 0.0f) * Vector3.forward;
            Vector3 left = look * Quaternion.Euler(0.0f, 180.0f - arrowHeadAngle, 0.0f) * Vector3.forward;

            Gizmos.DrawLine(tip, tip + right * arrowHeadLength);
            Gizmos.DrawLine(tip, tip + left * arrowHeadLength);
        }

        /// <summary>
        /// Draws a wire sphere in the given colour and restores the previous gizmo colour.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius, Color color)
        {
            Color previous = Gizmos.color;
            Gizmos.color = color;
            Gizmos.DrawWireSphere(center, radius);
            Gizmos.color = previous;
        }
    }
}
