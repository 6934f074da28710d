/*
 * An openable object is forced into the state given by Data.IsOpen. Any other interactive object
 * gets a remote interaction from the owner.
 */
namespace Game.Gameplay.AI
{
	public class AIScriptCommandInteract : AIScriptCommand
	{
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.Interact;
			}
		}
		
		protected override void OnActivate()
		{
			base.OnActivate();

			if (!TryOpenableInteraction())
			{
				Data.Interaction.RemoteInteraction(Owner);
			}
		}

		private bool TryOpenableInteraction()
		{
			OpenableInteractiveObject interaction = Data.Interaction as OpenableInteractiveObject;
			
			if (interaction == null)
			{
				return false;
			}
			
			// An object already in the wanted state counts as handled, so it gets neither a force
			// call nor a remote interaction.
			if (interaction.IsOpen == Data.IsOpen)
			{
				return true;
			}

			if (Data.IsOpen)
			{
				interaction.ForceOpen();
			}
			else
			{
				interaction.ForceClose();
			}
			
			return true;
		}
	}
}
