/*
 * Holds the Animator's Idle flag on while running and off afterwards. It leaves navigation
 * untouched, and the base countdown sets the length.
 */
namespace Game.Gameplay.AI
{
	public class AIScriptCommandIdle : AIScriptCommand
	{
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.Idle;
			}
		}
		
		protected override void OnActivate()
		{
			base.OnActivate();

			Owner.Animator.SetBool("Idle", true);
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
			
			Owner.Animator.SetBool("Idle", false);
		}
	}
}
