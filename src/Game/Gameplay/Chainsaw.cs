/*
 * Runs a chainsaw weapon's engine audio for its owning agent. Spawn and respawn restart a single
 * sound coroutine: it waits one second, then waits until the owner is alive, loops the running
 * clip while the owner lives, and finally plays the stop clip and silences the source. While that
 * coroutine's handle is set, OnUpdate picks a target volume once per second from the owner's
 * height gap to the player and fades toward it every frame.
 */
using System.Collections;
using UnityEngine;

namespace Game.Gameplay
{
    public class Chainsaw : Weapon
    {
        [System.Serializable]
        public class Sounds
        {
            public AudioClip Start;
            public AudioClip Running;
            public AudioClip Attack;
            public AudioClip Stop;
        }

        [SerializeField] private Sounds m_Sounds;
        [SerializeField] private VolumeData[] m_VolumeData;

        private Coroutine m_Coroutine;
        /// <summary>
        /// Upper volume bound, read from the AudioSource at initialization; fades are clamped to
        /// the range 0 to this value.
        /// </summary>
        private float m_VolumeMax;
        private float m_ToVolume;
        /// <summary>
        /// Counts down in seconds. Starting at zero means the first update with a running coroutine
        /// computes a target at once, and then again every 1 s.
        /// </summary>
        private float m_VolumeCheckTime;
        private float m_FadeOutSpeed = 1.0f;

        protected override void OnInitialize(Agent agent)
        {
            base.OnInitialize(agent);

            m_VolumeMax = Audio.volume;
        }

        protected override void OnAttack()
        {
            base.OnAttack();

            // Played as a one-shot so the looping running clip keeps going underneath it.
            Audio.PlayOneShot(m_Sounds.Attack);
        }

        protected override void OnSpawn(Agent agent)
        {
            base.OnSpawn(agent);

            StartWeaponSounds();
        }

        protected override void OnRespawn(Agent agent)
        {
            base.OnRespawn(agent);

            StartWeaponSounds();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // Volume is managed only while the sound coroutine runs.
            if (m_Coroutine == null)
            {
                return;
            }

            m_VolumeCheckTime -= Time.deltaTime;

            if (m_VolumeCheckTime < 0)
            {
                Player player = Owner.GameplayDirector.Player;

                // Only the height difference counts. For example, an owner at y 3 and a player at
                // y -1 give 4.
                float verticalDistance = Mathf.Abs((Owner.Position - player.Position).y);

                m_ToVolume = VolumeData.GetVolume(verticalDistance, m_VolumeMax, m_VolumeData);

                m_VolumeCheckTime = 1.0f;
            }

            FadeToVolume(m_ToVolume);
        }

        private void FadeToVolume(float toVolume)
        {
            // Moves one unit of volume per second, so a full 0 to 1 change takes about 1 s, and stops
            // at the target.
            Audio.volume = Mathf.Clamp(Mathf.MoveTowards(Audio.volume, toVolume, m_FadeOutSpeed * Time.deltaTime), 0, m_VolumeMax);
        }

        private IEnumerator Sounds_Coroutine()
        {
            yield return new WaitForSeconds(1);

            while (!Owner.IsAlive)
            {
                yield return null;
            }

            PlaySound(m_Sounds.Running, true);

            while (Owner.IsAlive)
            {
                yield return null;
            }

            PlaySound(m_Sounds.Stop);

            yield return new WaitForSeconds(m_Sounds.Stop.length);

            Audio.Stop();
            // Clearing the handle stops OnUpdate's volume work and lets StartWeaponSounds skip
            // stopping a finished coroutine.
            m_Coroutine = null;
        }

        private void StartWeaponSounds()
        {
            // Stopping the earlier coroutine first keeps one sound sequence per weapon across
            // respawns.
            if (m_Coroutine != null)
            {
                StopCoroutine(m_Coroutine);
            }

            m_Coroutine = StartCoroutine(Sounds_Coroutine());
        }
    }
}
