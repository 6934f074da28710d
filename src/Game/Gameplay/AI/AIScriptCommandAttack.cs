/*
 * Stops navigation and sets the Animator's Attack integer to Data.Attack. Deactivation resets it
 * to 0, and the base countdown sets the length.
 */
namespace Game.Gameplay.AI
{
	public class AIScriptCommandAttack : AIScriptCommand
	{
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.Attack;
			}
		}
		
		protected override void OnActivate()
		{
			base.OnActivate();

			Owner.NavMeshAgent.isStopped = true;
			
			Owner.Animator.SetInteger("Attack", Data.Attack);
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
			
			Owner.Animator.SetInteger("Attack", 0);
		}
	}
}
