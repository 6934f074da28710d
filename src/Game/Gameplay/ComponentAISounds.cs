/*
 * Plays random speech and footstep clips on the agent's AudioSource. It stops all audio when the
 * game is not running. It fades the volume down while the agent is more than 2 units above or
 * below the player and back up to the starting volume otherwise. Only live agents schedule new
 * clips, timed by Time.timeSinceLevelLoad.
 */
using UnityEngine;

namespace Game.Gameplay
{
	public class ComponentAISounds : AgentComponent
	{
		[Header("Speech")]
		
		[SerializeField]
		private Sounds m_Speech;

		[Header("Steps")]
		
		[SerializeField]
		private Sounds m_Steps;
		
		protected AudioSource Audio
		{
			get;
			private set;
		}

		private float m_NextSpeechTime;
		private float m_NextStepTime;
		/// <summary>
		/// The source's starting volume, which is the upper limit for fading back in.
		/// </summary>
		private float m_VolumeBackup;
		
		[SerializeField]
		private float m_SpeechDelayMin = 1f;
		
		[SerializeField]
		private float m_SpeechDelayMax = 5f;

		/// <summary>
		/// Volume change per second; at 1, a volume of 1 fades out in one second.
		/// </summary>
		private float m_FadeOutSpeed = 1f;
		
		protected void PlaySound(AudioClip clip, bool isLoop = false)
		{
			Audio.PlayClip(clip, isLoop);
		}

		protected override void OnInitialize(Agent agent)
		{
			base.OnInitialize(agent);
			
			Audio = GetComponent<AudioSource>();

			m_VolumeBackup = Audio.volume;
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();

			if (Audio == null)
			{
				return;
			}

			if (Owner == null)
			{
				return;
			}

			GameplayDirector director = Owner.GameplayDirector;
			
			if (!director.IsGameRunning)
			{
				Audio.Stop();

				return;
			}

			Player player = director.Player;
			
			if (player == null)
			{
				return;
			}

			// Only the vertical gap counts, so an agent 3 units above the player fades out however
			// close it is horizontally.
			float dist = Mathf.Abs(Owner.Position.y - player.Position.y);
			
			if (dist > 2f)
			{
				if (Audio.volume > 0f)
				{
					Audio.volume = Mathf.Clamp(Audio.volume - m_FadeOutSpeed * Time.deltaTime, 0f, m_VolumeBackup);
				}
			
				return;
			}
			
			// A dead agent keeps its current volume and schedules nothing new.
			if (!Owner.IsAlive)
			{
				return;
			}

			if (Audio.volume < m_VolumeBackup)
			{
				Audio.volume = Mathf.Clamp(Audio.volume + m_FadeOutSpeed * Time.deltaTime, 0f, m_VolumeBackup);
			}

			PlayNextSpeech();
			
			PlayNextFootStep();
		}

		private void PlayNextSpeech()
		{
			AudioClip[] clips = m_Speech != null ? m_Speech.Clips : null;

			if (clips.SafeLength() == 0)
			{
				return;
			}

			float time = Time.timeSinceLevelLoad;
			
			if (m_NextSpeechTime > time)
			{
				return;
			}

			AudioClip clip = GetRandomClip(clips);
			
			PlaySound(clip);

			float delay = Random.Range(m_SpeechDelayMin, m_SpeechDelayMax);
			
			// Speech waits for the clip to end plus a random 1 to 5 seconds by default. Example: a
			// 2 s clip with a delay of 3 at time 10 sets the next speech at 15.
			m_NextSpeechTime = time + clip.length + delay;
		}

		private void PlayNextFootStep()
		{
			AudioClip[] clips = m_Steps != null ? m_Steps.Clips : null;
					
			if (clips.SafeLength() == 0)
			{
				return;
			}
			
			// Standing still resets the timer, so the first step after moving plays at once.
			if (Owner.Speed == 0f)
			{
				m_NextStepTime = 0f;
				
				return;
			}
			
			float time = Time.timeSinceLevelLoad;

			if (m_NextStepTime > time)
			{
				return;
			}

			AudioClip clip = GetRandomClip(m_Steps.Clips);
			
			PlaySound(clip);
			
			// The step interval is 1/Speed capped at 1 second, but never shorter than the clip.
			// Speed 4 gives 0.25, which a 0.4 s clip raises to 0.4.
			float delay = Mathf.Min(1f, 1f / Owner.Speed);
			
			if (delay < clip.length)
			{
				delay = clip.length;
			}
			
			m_NextStepTime = time + delay;
		}

		/// <summary>
		/// The integer Random.Range excludes its maximum, so any index it returns is valid for a
		/// non-empty array.
		/// </summary>
		private static AudioClip GetRandomClip(AudioClip[] clips)
		{
			int id = Random.Range(0, clips.Length);
			
			return clips[id];
		}
		
		[System.Serializable]
		private class Sounds
		{
			public AudioClip[] Clips;
		}
	}
}
