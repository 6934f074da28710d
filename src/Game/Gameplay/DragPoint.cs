/*
 * Labels a physics body part with one of six EDragPoint values and caches that object's Rigidbody
 * once the behaviour starts.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class DragPoint : BaseBehaviour
    {
        #region Fields

        public EDragPoint Type;

        #endregion //Fields

        #region Properties

        public Rigidbody RigidBody { get; private set; }

        #endregion //Properties

        #region Protected

        protected override void OnStart()
        {
            base.OnStart();
            // RigidBody stays null until OnStart runs, and stays null if the object has no
            // Rigidbody.
            RigidBody = GetComponent<Rigidbody>();
        }

        #endregion //Protected

        #region Enums
        public enum EDragPoint
        {
            ArmLeft,
            ArmRight,
            LegLeft,
            LegRight,
            Head,
            Chest
        }
        #endregion //Enums
    }
}
