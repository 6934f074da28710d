/*
 * Registered under the SpawnDecal type. Its hooks only call the base, so it plays the optional
 * sound and ends by the countdown.
 */
namespace Game.Gameplay.AI
{
	public class AIScriptCommandSpawnDecals : AIScriptCommand
	{
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.SpawnDecal;
			}
		}
		
		protected override void OnActivate()
		{
			base.OnActivate();

		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();

		}
	}
}
