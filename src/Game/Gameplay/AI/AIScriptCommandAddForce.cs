/*
 * Kills the owner with a ragdoll, then throws the body toward Data.Destination with an impulse. It
 * does nothing further if there is no ragdoll or no destination.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
	public class AIScriptCommandAddForce : AIScriptCommand
	{
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.AddForce;
			}
		}
		
		protected override void OnActivate()
		{
			base.OnActivate();
			
			Owner.Kill(true, false, false);

			if (Owner.Ragdoll == null)
			{
				return;
			}

			Transform destination = Data.Destination;
			
			if (destination == null)
			{
				return;
			}

			// The direction runs from the owner to the destination and the length equals
			// Data.Speed, so Speed 5 gives an impulse of magnitude 5.
			Vector3 velocity = (destination.position - Owner.Position).normalized * Data.Speed;

			DragPoint[] points = (Owner as NPC).DragPoints;
			
			// Only the first drag point whose type matches Data.DragPoint gets the impulse. If
			// none matches, every ragdoll rigidbody gets the same impulse.
			for (int i = 0; i < points.SafeLength(); i++)
			{
				DragPoint point = points[i];
				
				if (point.Type != Data.DragPoint)
				{
					continue;
				}

				point.RigidBody.AddForce(velocity, ForceMode.Impulse);

				return;
			}
			
			foreach (Rigidbody rb in Owner.Ragdoll.Rigidbodies)
			{
				rb.AddForce(velocity, ForceMode.Impulse);
			}
		}
	}
}
