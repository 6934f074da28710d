/*
 * Walks the owner by NavMeshAgent to Data.Destination with the AnimParam animator flag on. It ends
 * within 0.5 units or when the base countdown runs out, and subclasses change only the flag and
 * the speed.
 */
using System;
using UnityEngine;

namespace Game.Gameplay.AI
{
	public class AIScriptCommandWalkTo : AIScriptCommand
	{
		protected virtual string AnimParam
		{
			get
			{
				return "Walk";
			}
		}
		
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.WalkTo;
			}
		}
		
	
		protected override void OnActivate()
		{
			base.OnActivate();

			// A Data.Speed of 0 means the default walking speed of 1.5.
			Owner.NavMeshAgent.speed = Data.Speed == 0f ? 1.5f : Data.Speed;
			
			Owner.NavMeshAgent.isStopped = false;

			SetAnimation(true);
			
			Owner.NavMeshAgent.SetDestination(Data.Destination.position);
		}

		/// <summary>
		/// Clears the animation and stops the agent before the base marks the command finished.
		/// </summary>
		protected override void OnDeactivate()
		{
			SetAnimation(false);
			
			Owner.NavMeshAgent.isStopped = true;

			base.OnDeactivate();
		}

		protected override void OnUpdate(float deltaTime)
		{
			base.OnUpdate(deltaTime);

			float distance = Vector3.Distance(Data.Destination.position, Owner.Position);
			
			// The destination is set again every frame, so a Transform that moves is followed.
			Owner.NavMeshAgent.SetDestination(Data.Destination.position);
			
			if (distance > 0.5f)
			{
				return;
			}

			IsFinished = true;
		}

		private void SetAnimation(bool value)
		{
			Owner.Animator.SetBool(AnimParam, value);
		}
	}
}
