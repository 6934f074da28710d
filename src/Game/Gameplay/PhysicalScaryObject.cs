/*
 * Scary object that, on activation, kicks each configured GameObject with an impulse scaled by
 * Force. The impulse points from the object towards its ForcePoint. A hanging noise item in the
 * list is force-activated first. A kinematic body is switched to dynamic with gravity so the push
 * can move it. It never reports running.
 */
namespace Game.Gameplay
{
    using System;
    using UnityEngine;

    public class PhysicalScaryObject : ScaryObject
    {
        [SerializeField]
        private ObjectData[] Data;

        //--------------------------------------------------------------
        [Serializable]
        public class ObjectData
        {
            public GameObject GameObject;
            public Transform ForcePoint;

            public float Force;
        }

        //--------------------------------------------------------------
        public override bool IsRunning
        {
            get { return false; }
        }

        //--------------------------------------------------------------
        protected override void OnActivate(Collider playerCollider)
        {
            base.OnActivate(playerCollider);

            // Each entry is handled on its own; a missing GameObject or rigidbody only skips that
            // entry.
            foreach (ObjectData data in Data)
            {
                this.AddForce(data, playerCollider);
            }
        }

        //--------------------------------------------------------------
        private void AddForce(ObjectData data, Collider playerCollider)
        {
            if (data.GameObject == null)
            {
                return;
            }

            HangingNoiseMakingItem noiseMakingItem = data.GameObject.GetComponent<HangingNoiseMakingItem>();
            if (noiseMakingItem != null)
            {
                // Lets the hanging item set up its own fall and noise before the impulse below is
                // added.
                noiseMakingItem.ForceActivation(playerCollider);
            }

            Rigidbody body = data.GameObject.GetComponent<Rigidbody>();
            if (body == null)
            {
                return;
            }

            if (body.isKinematic)
            {
                body.isKinematic = false;
                body.useGravity = true;
            }

            // Only the direction of the offset counts: a ForcePoint 3 m or 0.5 m away gives the
            // same impulse of Force.
            Vector3 direction = (data.ForcePoint.position - data.GameObject.transform.position).normalized;
            Vector3 forceVector = direction * data.Force;

            body.AddForce(forceVector, ForceMode.Impulse);
        }

        private void OnDrawGizmos()
        {
            for (int i = 0; i < Data.SafeLength(); i++)
            {
                ObjectData data = Data[i];
                if (data.ForcePoint == null)
                {
                    return;
                }

                GizmoUtils.DrawWireSphere(data.ForcePoint.position, 0.1f, Color.red);
                if (data.GameObject == null)
                {
                    return;
                }

                // Editor arrow from the object towards its ForcePoint, matching the impulse
                // direction used in AddForce.
                GizmoUtils.DrawArrowForGizmo(data.GameObject.transform.position, data.ForcePoint.position - data.GameObject.transform.position, 0.25f, 20);
            }
        }
    }
}
