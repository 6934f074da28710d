// Stand-in for UnityEngine.CharacterController (Unity engine): a capsule moved by Move, stopped by solid colliders' boxes.
using System.Collections.Generic;

namespace UnityEngine
{
    [System.Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public float stepOffset = 0.3f;

        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }

        internal override Bounds ComputeBounds() { return CapsuleBounds(transform, center, radius, height, 1); }

        /// <summary>
        /// Every solid is taken as its world axis-aligned box, so spheres, capsules and turned
        /// boxes stop the capsule at their box faces, unlike Unity, which collides the capsule with
        /// each collider's true shape.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            CollisionFlags flags = CollisionFlags.None;
            Collider ground = null;
            List<Collider> solids = new List<Collider>();
            foreach (Collider c in Physics.LiveColliders())
            {
                if (c.isTrigger || c == this || c.transform.IsChildOf(transform) || Physics.IsIgnored(this, c)) { continue; }
                solids.Add(c);
            }

            // A capsule whose lower half sits inside a box (after growing taller) is pushed up out of it.
            Bounds own = bounds;
            float lift = 0f;
            foreach (Collider c in solids)
            {
                Bounds cb = c.bounds;
                if (cb.max.x > own.min.x && cb.min.x < own.max.x && cb.max.z > own.min.z && cb.min.z < own.max.z
                    && cb.max.y > own.min.y + 0.001f && cb.max.y <= own.center.y)
                {
                    lift = Mathf.Max(lift, cb.max.y - own.min.y);
                }
            }
            transform.position += new Vector3(0f, lift, 0f);

            // Vertical first, then the two horizontal axes, each clamped at the first box in the way.
            float dy = Physics.SweepAxis(bounds, 1, motion.y, solids, out Collider hitY);
            if (hitY != null)
            {
                if (motion.y < 0f) { flags |= CollisionFlags.Below; ground = hitY; }
                else { flags |= CollisionFlags.Above; }
            }
            transform.position += new Vector3(0f, dy, 0f);

            for (int axis = 0; axis <= 2; axis += 2)
            {
                float d = axis == 0 ? motion.x : motion.z;
                if (d == 0f) { continue; }
                Bounds b = bounds;
                float moved = Physics.SweepAxis(b, axis, d, solids, out Collider hit);
                if (hit != null)
                {
                    // A low ledge within the step offset is climbed instead of stopping the move.
                    float rise = hit.bounds.max.y - b.min.y;
                    if (rise > 0f && rise <= stepOffset && isGrounded)
                    {
                        float up = Physics.SweepAxis(b, 1, rise + 0.001f, solids, out Collider over);
                        if (over == null)
                        {
                            transform.position += new Vector3(0f, up, 0f);
                            moved = Physics.SweepAxis(bounds, axis, d, solids, out hit);
                        }
                    }
                    if (hit != null) { flags |= CollisionFlags.Sides; }
                }
                transform.position += axis == 0 ? new Vector3(moved, 0f, 0f) : new Vector3(0f, 0f, moved);
            }

            float dt = Time.deltaTime;
            velocity = dt > 0f ? (transform.position - start) / dt : Vector3.zero;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            // Only the ground met on the way down sends OnControllerColliderHit in this stub;
            // Unity sends it for every collider the capsule touches during Move, walls and
            // ceilings included.
            if (ground != null)
            {
                Engine.SendMessageToBehaviours(gameObject, "OnControllerColliderHit", new ControllerColliderHit(ground));
            }
            return flags;
        }
    }

    public class ControllerColliderHit
    {
        internal ControllerColliderHit(Collider collider) { this.collider = collider; }

        public Collider collider { get; }
        public Transform transform { get { return collider.transform; } }
    }
}
