/*
 * Tells the owner, cast to NPC, to start dragging the closest NPC by the drag point named in the
 * data.
 */
namespace Game.Gameplay.AI
{
	public class AIScriptCommandDragNPC : AIScriptCommand
	{
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.DragNPC;
			}
		}
		
		protected override void OnActivate()
		{
			base.OnActivate();

			NPC npc = (Owner as NPC);
			
			npc.StartDragClosestNPC(Data.DragPoint);
		}
	}
}
