/*
 * Finishes at once, so the manager deactivates it on its next update. Deactivation asks the spawn
 * manager to despawn the owner as an NPC.
 */
namespace Game.Gameplay.AI
{
	public class AIScriptCommandDespawn : AIScriptCommand
	{
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.Despawn;
			}
		}
		
		protected override void OnActivate()
		{
			base.OnActivate();
			
			IsFinished = true;
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
			
			Owner.GameplayDirector.SpawnManager.DespawnNPC(Owner as NPC);
		}
	}
}
