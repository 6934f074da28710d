/*
 * A WalkTo variant that uses the Run animator flag. When Data.Speed is 0 it sets a default speed
 * of 6, overriding the 1.5 the base has just applied.
 */
namespace Game.Gameplay.AI
{
	public class AIScriptCommandRunTo : AIScriptCommandWalkTo
	{
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.RunTo;
			}
		}

		protected override string AnimParam
		{
			get
			{
				return "Run";
			}
		}

		protected override void OnActivate()
		{
			base.OnActivate();

			Owner.NavMeshAgent.speed = Data.Speed == 0f ? 6f : Data.Speed;
			
			Owner.NavMeshAgent.isStopped = false;
		}
	}
}
