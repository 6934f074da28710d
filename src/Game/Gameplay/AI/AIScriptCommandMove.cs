/*
 * Slides the owner straight toward Data.Destination by writing its position directly while the
 * NavMeshAgent is stopped. It ends within 1 unit of the target or when the base countdown runs
 * out.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
	public class AIScriptCommandMove : AIScriptCommand
	{
		private float m_Speed;
			
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.Move;
			}
		}
		
		protected override void OnActivate()
		{
			base.OnActivate();

			float distance = Vector3.Distance(Owner.Position, Data.Destination.position);
			// The speed is chosen so the trip takes about Duration. Example: 10 units with
			// Duration 2 gives 5 units per second; Duration 0 falls back to 100.
			m_Speed = Data.Duration != 0f ? distance / Data.Duration : 100f;

			Owner.NavMeshAgent.isStopped = true;
		}

		protected override void OnUpdate(float deltaTime)
		{
			base.OnUpdate(deltaTime);

			Vector3 dir = Data.Destination.position - Owner.Position;

			float distance = dir.magnitude;

			if (distance < 1f)
			{
				IsFinished = true;
				
				return;
			}

			// The step ends within 1 unit.
			Owner.Position += dir.normalized * m_Speed * deltaTime;
		}
	}
}
