/*
 * Turns the owner in place toward Data.Destination while the NavMeshAgent is stopped.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
	public class AIScriptCommandRotateTo : AIScriptCommand
	{
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.RotateTo;
			}
		}
		
		protected override void OnActivate()
		{
			base.OnActivate();
			
			Owner.NavMeshAgent.isStopped = true;
		}

		protected override void OnUpdate(float deltaTime)
		{
			base.OnUpdate(deltaTime);

			float err = RotateTowards(Data.Destination);

			// Done once the heading is within 10 degrees or the duration is over; Data.Speed sets
			// the slerp rate.
			IsFinished = IsFinished || err < 10f;
		}

		/// <summary>
		/// Aims only in the horizontal plane because y is zeroed. Each frame it slerps
		/// Time.deltaTime*Data.Speed of the remaining turn and returns the leftover angle in
		/// degrees. Example: Speed 5 at 60 fps closes about a twelfth of the gap per frame.
		/// </summary>
		private float RotateTowards(Transform target)
		{
			Vector3 dir = (target.position - Owner.Position).normalized;

			Quaternion targetRot = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));
			
			Owner.transform.rotation = Quaternion.Slerp(Owner.transform.rotation, targetRot, Time.deltaTime * Data.Speed);

			return Quaternion.Angle(targetRot, Owner.transform.rotation);
		}
	}
}
