/*
 * Asks the spawn manager to spawn an NPC at Data.SpawnPoint. The base countdown then ends the
 * command.
 */
namespace Game.Gameplay.AI
{
	public class AIScriptCommandSpawnNPC : AIScriptCommand
	{
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.SpawnNPC;
			}
		}
		
		protected override void OnActivate()
		{
			base.OnActivate();
			
			Owner.GameplayDirector.SpawnManager.SpawnNPC(Data.SpawnPoint);
		}
	}
}
