/*
 * Shows Data.GameObject and starts its GameplayEffect if it has one. A null object skips both
 * steps, and the command ends through the base duration countdown.
 */
namespace Game.Gameplay.AI
{
	using UnityEngine;
	
	public class AIScriptCommandActivateObject : AIScriptCommand
	{
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.ActivateObject;
			}
		}
		
		protected override void OnActivate()
		{
			base.OnActivate();

			GameObject gameObject = Data.GameObject;
			
			if (gameObject == null)
			{
				return;
			}

			gameObject.SetActive(true);

			GameplayEffect effect = gameObject.GetComponent<GameplayEffect>();
			
			if (effect == null)
			{
				return;
			}
			
			effect.Activate();
		}
	}
}
