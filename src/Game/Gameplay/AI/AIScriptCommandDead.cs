/*
 * Stops navigation and kills the owner using the data's ragdoll, body-part and silence flags. On
 * deactivation, a death without ragdoll clears the Animator's Dead flag.
 */
namespace Game.Gameplay.AI
{
	public class AIScriptCommandDead : AIScriptCommand
	{
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.Dead;
			}
		}
		
		protected override void OnActivate()
		{
			base.OnActivate();

			Owner.NavMeshAgent.isStopped = true;
			
			Owner.Kill(Data.UseRagdoll, Data.RemoveBodyparts, Data.IsSilent);
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
			
			if (!Data.UseRagdoll)
			{
				Owner.Animator.SetBool("Dead", false);
			}
		}
	}
}
