/*
 * Keeps a pool of instances for each effect prefab, so that effects are reused instead of being
 * instantiated every time. At initialize, each serialized prefab gets an EffectData that
 * pre-instantiates a batch of inactive instances under this manager's transform. GetEffect finds
 * the pool by prefab reference and hands out an idle instance, growing the pool by another batch
 * when it is empty. Every update, each pool checks the instances it has handed out and takes back,
 * deactivated, those whose IsFinished is true.
 */
#region Using Statements

using System.Collections.Generic;
using UnityEngine;

#endregion

namespace Game.Gameplay
{
    /// <summary>
    /// Effect manager class
    /// </summary>
    public class EffectManager : GameplayManager
    {
        #region Serialize members

        /// <summary>
        /// Prefabs
        /// </summary>
        [SerializeField]
        private GameplayEffect[] Prefabs = null;

        #endregion

        #region Members

        /// <summary>
        /// Effects
        /// </summary>
        private List<EffectData> m_Effects = new List<EffectData>(8);

        #endregion


        #region Inherited

        /// <summary>
        /// Initialize
        /// </summary>
        protected override void OnInitialize(GameplayDirector director)
        {
            base.OnInitialize(director);

            // Create effects
            for (int i = 0; i < Prefabs.SafeLength(); i++)
            {
                // Each listed prefab gets its own pool. If a prefab is listed twice, two pools are
                // built, but GetEffect only ever reads the first one.
                m_Effects.Add(new EffectData(Prefabs[i], transform));
            }
        }

        /// <summary>
        /// Update
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();

            // Loop all effects
            for (int i = 0; i < m_Effects.Count; i++)
            {
                // Recycling happens here, once per manager update. A finished effect stays out of
                // its pool until the next update runs.
                m_Effects[i].Update();
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Gets effect
        /// </summary>
        public GameplayEffect GetEffect(GameplayEffect prefab)
        {
            // Loop all effects
            for (int i = 0; i < m_Effects.Count; i++)
            {
                EffectData data = m_Effects[i];
                // Matching is by prefab reference, so callers must pass the same prefab asset that
                // was listed in Prefabs.
                if (data.Prefab == prefab)
                {
                    // The instance comes out as it sat in the pool, inactive. Nothing here
                    // activates or positions it; that is up to the caller.
                    return data.GetCachedItem();
                }
            }
            // A prefab that was not listed at initialize gets null, not a new pool.
            return null;
        }

        #endregion


        /// <summary>
        /// Effect data
        /// </summary>
        private class EffectData
        {
            /// <summary>
            /// Parent
            /// </summary>
            private Transform Parent = null;

            /// <summary>
            /// Cache
            /// </summary>
            private List<GameplayEffect> Cache = new List<GameplayEffect>(16);

            /// <summary>
            /// Used
            /// </summary>
            private List<GameplayEffect> Used = new List<GameplayEffect>(16);


            /// <summary>
            /// Prefab
            /// </summary>
            public GameplayEffect Prefab;


            /// <summary>
            /// Constructor
            /// </summary>
            public EffectData(GameplayEffect prefab, Transform parent)
            {
                // The prefab supplies both the template to instantiate and PreCacheAmount, the
                // batch size.
                Prefab = prefab;
                // New instances are parented here, so they all sit under the manager's transform.
                Parent = parent;

                // Pre cache items
                PreCacheItems();
            }

            /// <summary>
            /// Gets cached item
            /// </summary>
            public GameplayEffect GetCachedItem()
            {
                // Check if there is no item in cache
                if (Cache.Count == 0)
                {
                    // Create new items to cache
                    PreCacheItems();
                }

                // Get last item index
                int last = Cache.GetLastItemIndex();

                // Get item and use it
                GameplayEffect item = Cache[last];
                // The instance moves from idle to handed out; Update now watches it for
                // IsFinished. Taking the last index avoids shifting the list on removal.
                Used.Add(item);
                Cache.RemoveAt(last);
                return item;
            }

            /// <summary>
            /// Checks if contains item
            /// </summary>
            public bool Contains(GameplayEffect item)
            {
                // True only for an instance that has been handed out and not yet returned.
                return Used.Contains(item);
            }

            /// <summary>
            /// Returns itm to cache
            /// </summary>
            public void ReturnItem(GameplayEffect item)
            {
                // Reset item and remove from used collection
                item.SetActive(false);
                // Deactivated before it goes back to Cache, so every idle instance is inactive.
                Used.Remove(item);

                // Put it back to cache
                Cache.Add(item);
            }

            /// <summary>
            /// Updates data
            /// </summary>
            public void Update()
            {
                // Loop all used items
                int i = Used.Count;
                // Walks backwards because ReturnItem removes entries from Used during the loop. A
                // forward walk would skip the item after each removed one.
                while (i-- > 0)
                {
                    GameplayEffect item = Used[i];
                    if (item.IsFinished)
                    {
                        ReturnItem(item);
                    }
                }
            }

            /// <summary>
            /// Creates items to cache
            /// </summary>
            private void PreCacheItems()
            {
                // Precache effects
                for (int i = 0; i < Prefab.PreCacheAmount; i++)
                {
                    // Instantiate new effect
                    GameplayEffect newItem = GameObject.Instantiate<GameplayEffect>(Prefab, Parent);
                    // New instances start inactive, just like returned ones, so everything in
                    // Cache is in the same state.
                    newItem.SetActive(false);
                    Cache.Add(newItem);
                }
            }
        }
    }
}
