/*
 * Coordinates scary objects: every activation passes through CanActivate. On an interval taken
 * from m_ScanInterval, it scans a shuffled copy of the director's scary objects and tries at most
 * one non-triggered object within range of the player. The gating combines player state, object
 * readiness, a per-activation-type cooldown from game settings and the object's enemy conditions.
 * OnInitialize must run before any CanActivate call so that the per-type cooldown records exist.
 */
namespace Game.Gameplay
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class ScaryObjectManager : GameplayManager
    {
        /// <summary>
        /// Cooldown state for one activation type, with one entry per enum value.
        /// </summary>
        private class Data
        {
            public ScaryObject.EActivationType Type;
            public float NextActivation;
            public float ReuseTime;
        }

        private List<ScaryObject> m_ScaryObjects = new List<ScaryObject>(32);
        private List<Data> m_ActivationData = new List<Data>(4);

        [SerializeField]
        private FloatRange m_ScanInterval;

        private float m_ScanTime;

        //----------------------------------------------------------
        public bool CanActivate(ScaryObject scaryObject)
        {
            Player player = this.GameplayDirector.Player;

            if (player == null)
            {
                return false;
            }

            if (!player.IsAlive)
            {
                return false;
            }

            if (!scaryObject.IsActivationReady)
            {
                return false;
            }

            // Checked after readiness, so sound objects still have to be ready but skip the
            // cooldown and enemy checks.
            if (scaryObject is SoundScaryObject)
            {
                // always allow sounds
                return true;
            }

            float now = Time.timeSinceLevelLoad;
            Data data = m_ActivationData.Find(obj => obj.Type == scaryObject.ActivationType);
            // The cooldown is shared per type, so one Rare object's activation also delays every
            // other Rare object.
            if (data.NextActivation > now)
            {
                return false;
            }

            // Runs after the cooldown test, so its side effects on the enemy only happen when that
            // test passes.
            if (!this.IsEnemyInSafeDistance(scaryObject))
            {
                return false;
            }

            // always allow immediate activation
            if (data.Type != ScaryObject.EActivationType.Immediate)
            {
                // Example: with ReuseTime 30 and a pass at 100 s, the same type is blocked until
                // 130 s; Immediate entries stay at 0.
                data.NextActivation = now + data.ReuseTime;
            }

            return true;
        }

        //----------------------------------------------------------
        protected override void OnInitialize(GameplayDirector director)
        {
            base.OnInitialize(director);

            m_ScanTime = m_ScanInterval.GetValue();

            foreach (ScaryObject.EActivationType type in Enum.GetValues(typeof(ScaryObject.EActivationType)))
            {
                Data data = new Data { Type = type, ReuseTime = director.GameSettings.GetScaryObjectReuseTime(type), NextActivation = 0 };
                m_ActivationData.Add(data);
            }
        }

        //----------------------------------------------------------
        protected override void OnStartGameplay()
        {
            base.OnStartGameplay();

            this.LoadObjects();
            // Restarts the scan countdown at each gameplay start.
            m_ScanTime = m_ScanInterval.GetValue();
        }

        //----------------------------------------------------------
        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (this.GameplayDirector == null)
            {
                return;
            }

            if (!this.GameplayDirector.IsGameRunning)
            {
                return;
            }

            m_ScanTime -= Time.deltaTime;
            if (m_ScanTime > 0)
            {
                return;
            }

            // A new interval is taken from m_ScanInterval after each expiry.
            m_ScanTime = m_ScanInterval.GetValue();

            for (int i = 0; i < m_ScaryObjects.SafeCount(); i++)
            {
                ScaryObject obj = m_ScaryObjects[i];
                if (obj.IsSelfActivation)
                {
                    continue;
                }

                if (!obj.IsInRange(this.GameplayDirector.Player.Position))
                {
                    continue;
                }

                if (!obj.IsActivationReady)
                {
                    continue;
                }

                obj.Activate();
                // Stops after the first activation attempt even if CanActivate refused it, so at
                // most one object is tried per scan.
                break;
            }
        }

        //----------------------------------------------------------
        private void LoadObjects()
        {
            m_ScaryObjects.Clear();
            m_ScaryObjects.AddRange(this.GameplayDirector.ScaryObjects);
            // List order decides priority, since the scan takes the first ready match.
            m_ScaryObjects.Shuffle();
        }

        //----------------------------------------------------------
        private bool IsEnemyInSafeDistance(ScaryObject obj)
        {
            Enemy enemy = this.GameplayDirector.SpawnManager.Enemy;
            if (!enemy.isActiveAndEnabled)
            {
                return true;
            }

            if (!enemy.IsAlive)
            {
                return true;
            }

            ScaryObject.EnemyCondition condition = obj.EnemyConditions;
            // Neither a distance nor a different floor is required, so the enemy is not checked
            // further and not moved.
            if (condition.MinDistance <= 0 && !condition.IsDifferentFloor)
            {
                return true;
            }

            Vector3 enemyPosition = enemy.Position;
            Vector3 playerPosition = this.GameplayDirector.SpawnManager.Player.Position;

            float heightDifference = Mathf.Abs((enemyPosition - playerPosition).y);
            // The same floor means less than 1.6 units of vertical separation: 1.2 fails and 3.0
            // passes.
            if (condition.IsDifferentFloor && heightDifference < 1.6f)
            {
                return false;
            }

            float distance = Vector3.Distance(enemyPosition, this.GameplayDirector.Player.Position);
            if (distance < condition.MinDistance)
            {
                return false;
            }

            // Target clearing and teleport happen only after every distance check has passed.
            if (condition.CleanTarget)
            {
                enemy.ClearTarget();
            }

            if (condition.TeleportEnemy)
            {
                this.GameplayDirector.SpawnManager.TeleportEnemyToFarestSpawnpoint();
            }

            return true;
        }
    }
}
