/*
 * Hides Data.GameObject on activation and does nothing when it is null. The base duration
 * countdown ends the command.
 */
namespace Game.Gameplay.AI
{
	public class AIScriptCommandDeactivateObject : AIScriptCommand
	{
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.DeactivateObject;
			}
		}
		
		protected override void OnActivate()
		{
			base.OnActivate();

			if (Data.GameObject == null)
			{
				return;
			}

			Data.GameObject.SetActive(false);
		}
	}
}
