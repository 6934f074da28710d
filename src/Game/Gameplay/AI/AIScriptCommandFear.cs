/*
 * Stops navigation and holds the Animator's Scare flag on while active, clearing it on
 * deactivation. The base countdown decides when it ends.
 */
namespace Game.Gameplay.AI
{
	public class AIScriptCommandFear : AIScriptCommand
	{
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.Fear;
			}
		}
		
		protected override void OnActivate()
		{
			base.OnActivate();

			Owner.NavMeshAgent.isStopped = true;
			
			Owner.Animator.SetBool("Scare", true);
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
			
			Owner.Animator.SetBool("Scare", false);
		}
	}
}
