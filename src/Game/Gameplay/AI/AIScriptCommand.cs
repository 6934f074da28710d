/*
 * Base of the scripted AI commands. Initialize binds the owner once. Each Activate then resets the
 * finish flag, loads the countdown from Data.Duration, runs the subclass OnActivate hook and plays
 * the optional sound. Update drives the OnUpdate hook, and Deactivate marks the command finished.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
	public abstract class AIScriptCommand
	{
		protected float m_Duration;

		public abstract ECommandType Type { get; }
		
		public bool IsFinished 
		{
			get; 
			protected set; 
		}
		
		public AIScriptCommandData Data
		{
			get; 
			private set;
		}
		
		protected Agent Owner
		{
			get; 
			private set;
		}

		protected virtual void OnActivate()
		{
		}
		
		protected virtual void OnDeactivate()
		{
		}
		
		/// <summary>
		/// A negative Duration never ends by time. Duration 0 ends on the first update, and
		/// Duration 2 ends after about 2 seconds of frames. The countdown uses the frame's
		/// Time.deltaTime.
		/// </summary>
		protected virtual void OnUpdate(float deltaTime)
		{
			if (Data.Duration < 0f)
			{
				return;
			}

			m_Duration -= Time.deltaTime;
			
			if (m_Duration <= 0f)
			{
				IsFinished = true;
			}
		}

		public void Initialize(Agent agent)
		{
			Owner = agent;

			Owner.NavMeshAgent.updatePosition = true;
			Owner.NavMeshAgent.updateRotation = true;
		}

		public void Activate(AIScriptCommandData data)
		{
			Data = data;
			
			IsFinished = false;
			m_Duration = Data.Duration;
			
			OnActivate();
			
			PlaySound();
		}

		public void Deactivate()
		{
			OnDeactivate();
			
			IsFinished = true;
		}
		
		public void Update(float deltaTime)
		{
			OnUpdate(deltaTime);
		}

		private void PlaySound()
		{
			if (Data.Sound == null)
			{
				return;
			}
			
			// A 3D clip plays on the owner's own source; any other clip plays on the
			// AudioManager's Scary source.
			AudioSource audio = Data.Is3DSound ? Owner.Audio : Owner.GameplayDirector.AudioManager.Scary;
			
			audio.PlayOneShot(Data.Sound);
		}
	}
}
