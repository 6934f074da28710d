/*
 * Plays a primary clip and, part-way through it, a secondary clip, then blocks reactivation for a
 * random cool-down. Each activation stops any running playback and starts one coroutine; reset and
 * deactivation also stop it. Sounds are drawn without repeats from a pool that is refilled from
 * the configured list once empty, picked either at random or by index. IsRunning follows the
 * coroutine handle, and readiness also waits out the cool-down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Gameplay
{
    public class SoundScaryObject : ScaryObject
    {
        [System.Serializable]
        public class SoundData
        {
            public AudioClip Primary;
            public AudioClip Secondary;
            /// <summary>
            /// The fraction of the primary clip's length after which the secondary starts.
            /// </summary>
            [Range(0.0f, 1.0f)] public float MixAt;
        }

        [SerializeField] private SoundData[] m_SoundData;
        [SerializeField] private bool m_RandomPick;
        /// <summary>
        /// After a full playback, the cool-down is drawn from this range.
        /// </summary>
        [SerializeField] private FloatRange m_ReuseTime;

        /// <summary>
        /// Sounds not yet used in the current cycle.
        /// </summary>
        private List<SoundData> m_Available = new List<SoundData>(16);
        private AudioSource m_Audio;
        private Coroutine m_Coroutine;
        /// <summary>
        /// Seconds of cool-down left; activation is not ready while this is positive.
        /// </summary>
        private float m_ReactivationTime;

        public override bool IsRunning => m_Coroutine != null;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_Audio = GetComponent<AudioSource>();
        }

        protected override void OnActivate(Collider playerCollider)
        {
            base.OnActivate(playerCollider);

            // Stopping first makes a new activation restart playback; it also clears the cool-down
            // if a coroutine was running.
            ForceStop();
            m_Coroutine = StartCoroutine(PlaySound_Coroutine());
        }

        protected override void OnReset()
        {
            base.OnReset();

            ForceStop();
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            ForceStop();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (m_ReactivationTime <= 0)
            {
                return;
            }

            m_ReactivationTime -= Time.deltaTime;
        }

        protected override bool GetIsActivationReady()
        {
            if (m_ReactivationTime > 0)
            {
                return false;
            }

            return base.GetIsActivationReady();
        }

        private IEnumerator PlaySound_Coroutine()
        {
            SoundData soundData = GetNextSound();

            if (soundData == null)
            {
                // A frame first, so the handle that OnActivate stores is the one cleared.
                yield return null;
                ForceStop();
                yield break;
            }

            m_Audio.PlayOneShot(soundData.Primary);

            // For example, a 4 s primary with MixAt 0.25 waits 1 s before the secondary.
            float waitBeforeMix = soundData.Primary.length * soundData.MixAt;

            yield return new WaitForSeconds(waitBeforeMix);

            m_Audio.PlayOneShot(soundData.Secondary);

            // Secondary might be undefined (null-object)
            float timeToEnd = Mathf.Max(soundData.Primary.length - waitBeforeMix, soundData.Secondary != null ? soundData.Secondary.length : 0.0f);

            // Waits for whichever ends later: the primary's remaining 3 s, or the secondary's full
            // length such as 5 s.
            yield return new WaitForSeconds(timeToEnd);

            // The cool-down starts only after a complete playback.
            m_ReactivationTime = m_ReuseTime.GetValue();
            m_Coroutine = null;
        }

        private SoundData GetNextSound()
        {
            // The pool is refilled only when exhausted. An empty configured list leaves nothing to
            // pick.
            if (m_Available.Count == 0)
            {
                m_Available.AddRange(m_SoundData);
            }

            int itemIndex = m_RandomPick
                ? m_Available.GetRandomItemIndex()
                : m_Available.GetLastItemIndex();

            // A negative index means nothing was picked, and the coroutine then stops itself.
            if (itemIndex < 0)
            {
                return null;
            }

            // Cache the item
            SoundData item = m_Available[itemIndex];

            // Remove it from the list so we don't use it again
            m_Available.RemoveAt(itemIndex);

            return item;
        }

        private void ForceStop()
        {
            // Audio stops even with no coroutine running, but the cool-down is then left
            // untouched.
            m_Audio.Stop();

            if (m_Coroutine == null)
            {
                return;
            }

            StopCoroutine(m_Coroutine);
            m_Coroutine = null;

            // Reset this so we're ready to use this again
            m_ReactivationTime = 0.0f;
        }
    }
}
