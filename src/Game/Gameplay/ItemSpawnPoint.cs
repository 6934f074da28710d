/*
 * Item spawn point set up in the inspector, drawn as a small translucent white gizmo of radius
 * 0.1.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class ItemSpawnPoint : SpawnPoint
    {
        #region Fields

        /// <summary>
        /// A non-empty list reserves this point for the listed item IDs; an empty or missing list
        /// makes it a common point in SpawnManager.
        /// </summary>
        [SerializeField]
        private string[] m_AllowedItems;

        /// <summary>
        /// When null, SpawnManager parents the spawned item to this point's own parent instead.
        /// </summary>
        [SerializeField]
        private Transform m_ParentOverride;

        [SerializeField]
        private bool m_IsShiningAfterSpawn;

        #endregion //Fields

        #region Properties

        public Transform ParentOverride     { get { return m_ParentOverride; } }
        public string[] AllowedItems        { get { return m_AllowedItems; } }
        public bool IsShiningAfterSpawn     { get { return m_IsShiningAfterSpawn; } }
        protected override float GizmoRadius { get { return 0.1f; } }

        #endregion //Properties

        #region Protected

        protected override Color GetGizmoColor()
        {
            return new Color( 1, 1, 1, 0.5f );
        }

        #endregion //Protected
    }
}
