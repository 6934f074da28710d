/*
 * Pulls a nearby NPC's body part toward this object through a SpringJoint. Starting a drag picks
 * the requested drag point on the closest NPC, sets up the joint from the serialized spring values
 * and backs up the connected body's drag values. Each update raises that body's drag and moves it
 * to this position. Stopping, or despawning, restores the backed-up drag and disconnects the
 * joint.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class RigidbodyDragger : AgentComponent
    {        
        [SerializeField] private float m_Spring = 50.0f;
        [SerializeField] private float m_Damper = 5.0f;
        [SerializeField] private float m_Drag = 10.0f;
        [SerializeField] private float m_AngularDrag = 5.0f;
        [SerializeField] private float m_Distance = 0.2f;
        
        private SpringJoint m_SpringJoint;
        private Rigidbody m_Rigidbody;
        /// <summary>
        /// Drag values the connected body had before dragging began; StopDrag writes them back.
        /// </summary>
        private float m_DragBackup;
        private float m_AngularDragBackup;
        /// <summary>
        /// Non-null exactly while a drag is active; both StopDrag and OnUpdate key on it.
        /// </summary>
        private DragPoint m_DragPoint;

        protected override void OnInitialize(Agent agent)
        {
            base.OnInitialize(agent);

            m_SpringJoint = GetComponent<SpringJoint>();
            m_Rigidbody = GetComponent<Rigidbody>();
            // Kinematic, so this body follows its transform and the joint does not pull it toward
            // the NPC.
            m_Rigidbody.isKinematic = true; 
        }

        protected override void OnDespawn(Agent agent)
        {
            base.OnDespawn(agent);
            StopDrag();
        }

        public void StartDragClosestNPC(DragPoint.EDragPoint dragPointType)
        {
            var npc = AgentUtils.GetClosestNPC(Owner);

            if (npc == null)
                return;

            // A drag already running is released first, so its body gets its drag values back.
            StopDrag();

            // If no drag point of that type is found, no drag is active, since StopDrag already
            // cleared the previous one.
            m_DragPoint = System.Array.Find(npc.DragPoints, obj => obj.Type == dragPointType);
            if (m_DragPoint == null)
                return;

            // Moves the joint's object to the drag point and anchors at its local origin, so the
            // spring starts from there.
            m_SpringJoint.transform.position = m_DragPoint.Position;
            m_SpringJoint.anchor = Vector3.zero;
            m_SpringJoint.spring = m_Spring;
            m_SpringJoint.damper = m_Damper;
            m_SpringJoint.maxDistance = m_Distance;
            m_SpringJoint.connectedBody = m_DragPoint.RigidBody;

            var rb = m_SpringJoint.connectedBody;
            // Taken before OnUpdate first overwrites drag, so the backup holds the body's own
            // values.
            m_DragBackup = rb.drag;
            m_AngularDragBackup = rb.angularDrag;
        }

        public void StopDrag()
        {
            if (m_DragPoint == null)
                return;

            var rb = m_SpringJoint.connectedBody;
            rb.drag = m_DragBackup;
            rb.angularDrag = m_AngularDragBackup;
            m_SpringJoint.connectedBody = null;
            m_DragPoint = null;
        }
        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (m_DragPoint == null)
                return;

            // Drag is rewritten on every update, and the connected body is placed at this
            // transform, so the drag point tracks this object directly.
            m_SpringJoint.connectedBody.drag = m_Drag;
            m_SpringJoint.connectedBody.angularDrag = m_AngularDrag;
            m_SpringJoint.connectedBody.position = transform.position;
        }
    }
}
