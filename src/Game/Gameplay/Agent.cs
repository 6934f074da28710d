/*
 * Base for spawnable characters. Initialize caches the components and initializes every child
 * IAgentComponent once. Spawn, Respawn and Despawn first pass to those components, then call the
 * matching virtual hook for subclasses. Damage, attack and taunt calls simply forward to their
 * hooks, while Kill plays a random death sound unless told to be silent, and does nothing once
 * health is zero or below. Initialize must come first, because the component list, Audio and
 * Animator are only filled there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace Game.Gameplay
{
	public abstract class Agent : BaseBehaviour
	{
		public bool IsInitialized { get; private set; }
		public GameplayDirector GameplayDirector { get; private set; }
		public SpawnPoint SpawnPoint { get; private set; }
		
		public abstract float Health { get; }
		public bool IsAlive => Health > 0f;

		public bool IsSpawnedAndReady => GetIsSpawnedAndReadey();

		public Animator Animator { get; private set; }
		public NavMeshAgent NavMeshAgent { get; private set; }
		public AudioSource Audio { get; private set; }
		public Ragdoll Ragdoll { get; private set; }

		[SerializeField]
		private SoundData m_DeathSounds;

		public virtual float Speed => 0f;

		protected List<IAgentComponent> Components => m_Components;
		protected bool IsSpawned { get; private set; }

		private List<IAgentComponent> m_Components = new List<IAgentComponent>();

		protected virtual void ResetAgent()
		{
		}

		protected virtual void OnInitialized()
		{
		}

		protected virtual void OnTakeDamage(float damage)
		{
		}

		protected virtual void OnAttack()
		{
		}

		protected virtual void OnTaunt(int type)
		{
		}

		protected virtual void OnRespawn(SpawnPoint spawnPoint)
		{
		}

		protected virtual void OnDespawn()
		{
		}

		protected virtual void OnKill(bool useRagdoll, bool removeBodyParts)
		{
		}

		protected virtual void OnSpawn(SpawnPoint spawnPoint)
		{
			// Faces along the spawn point's forward direction with world up, which requires a
			// nonzero forward vector.
			transform.SetPositionAndRotation(spawnPoint.Position, Quaternion.LookRotation(spawnPoint.Forward, Vector3.up));
			SetActive(true);
		}

		public void Initialize(GameplayDirector director)
		{
			// Repeated calls return here, so components are never collected or initialized twice.
			if (IsInitialized)
			{
				return;
			}
			
			GameplayDirector = director;
			
			Audio = GetComponent<AudioSource>();
			Animator = GetComponent<Animator>();
			NavMeshAgent = GetComponent<NavMeshAgent>();
			Ragdoll = GetComponentInChildren<Ragdoll>();

			InitializeAgentComponents();

			// Set before OnInitialized, so subclass code already sees the agent as initialized.
			IsInitialized = true;
			OnInitialized();
		}

		public void Deinitialize()
		{
			foreach (var component in m_Components)
			{
				component.Deinitialize(this);
			}
		}

		public Agent Spawn(SpawnPoint spawnPoint)
		{
			SpawnPoint = spawnPoint;
			
			// ResetAgent runs before the components spawn, so subclass state is restored before
			// they see the agent.
			ResetAgent();
			SetActive(true);

			foreach (var component in m_Components)
			{
				component.Spawn(this);
			}
			
			OnSpawn(spawnPoint);

			IsSpawned = true;

			return this;
		}

		public void Respawn(SpawnPoint spawnPoint)
		{
			foreach (var component in m_Components)
			{
				component.Respawn(this);
			}

			OnRespawn(spawnPoint);
		}

		public void Despawn()
		{
			// Cleared first, so components read null rather than the old spawn point while
			// despawning.
			SpawnPoint = null;
			
			foreach (var component in m_Components)
			{
				component.Despawn(this);
			}

			// Turns the animator back on, so a ragdolled body starts animated on its next spawn.
			DisableRagdoll();
			OnDespawn();

			IsSpawned = false;
		}

		public void TakeDamage(float damage)
		{
			OnTakeDamage(damage);
		}

		public void Attack()
		{
			OnAttack();
		}

		public void Taunt(int type)
		{
			OnTaunt(type);
		}

		public void Kill(bool useRagdoll, bool removeBodyParts = false, bool isSilent = false)
		{
			if (!IsAlive)
			{
				return;
			}
			
			if (!isSilent)
			{
				PlayDeathSound();
			}

			OnKill(useRagdoll, removeBodyParts);
		}

		public void EnableRagdoll()
		{
			if (Ragdoll == null)
			{
				return;
			}

			Ragdoll.EnableRagdoll(true);
			// Stops the animator from driving the bones while physics moves them; this requires an
			// Animator whenever a Ragdoll exists.
			Animator.enabled = false;
		}

		public void DisableRagdoll()
		{
			if (Ragdoll == null)
			{
				return;
			}


			Ragdoll.EnableRagdoll(false);
			Animator.enabled = true;
		}

		private void InitializeAgentComponents()
		{
			// Includes inactive children and refills the existing list in place, so components
			// anywhere under this object are found.
			GetComponentsInChildren(true, m_Components);

			foreach (var component in m_Components)
			{
				component.Initialize(this);
			}
		}

		private bool GetIsSpawnedAndReadey()
		{
			return GameplayDirector != null && GameplayDirector.IsGameRunning && IsSpawned;
		}

		private void PlayDeathSound()
		{
			// Requires m_DeathSounds and an AudioSource to be present; a silent Kill skips this
			// call.
			var deathSound = m_DeathSounds.GetRandomClip();
			Audio.PlayOneShot(deathSound);
		}

		private void OnDrawGizmos()
		{
			// Draws a short arrow one unit above the pivot in the editor, showing which way the
			// agent faces.
			GizmoUtils.DrawArrowForGizmo(transform.position + Vector3.up, transform.forward, .25f, 20f);
		}
	}
}
