/*
 * Holds the script for a time. In IsOutOfFOV mode the timer runs only while the player's camera
 * faces away from the owner. A positive Data.Distance also requires the player to be farther away
 * than that. This OnUpdate replaces the base one, so a negative Duration ends the command at once
 * rather than never.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
	public class AIScriptCommandWait : AIScriptCommand
	{
		private Player m_Player;
		
		public override ECommandType Type
		{
			get 
			{
				return ECommandType.Wait;
			}
		}
		
		protected override void OnActivate()
		{
			base.OnActivate();

			m_Player = Owner.GameplayDirector.Player;
			
		}

		protected override void OnUpdate(float deltaTime)
		{
			if (Data.Duration < 0f)
			{
				IsFinished = true;
				
				return;
			}
			
			if (!Data.IsOutOfFOV)
			{
				UpdateCommonDuration();
			}
			else
			{
				UpdateOutOfFOVDuration();
			}
		}

		private void UpdateCommonDuration()
		{
			m_Duration -= Time.deltaTime;
			
			if (m_Duration <= 0f)
			{
				IsFinished = true;
			}
		}

		private void UpdateOutOfFOVDuration()
		{
			bool lookingAt = IsLookingAtPoint();
			
			if (lookingAt)
			{
				// Being seen restarts the timer at a random value from Data.Duration to 3.
				m_Duration = Random.Range(Data.Duration, 3f);
			}
			else
			{
				m_Duration -= Time.deltaTime;
						
				if (m_Duration <= 0f)
				{
					Vector3 point = GetOwnerPosition();

					bool complete = true;
					
					// A Distance of 0 or less skips this check. With Distance 5 and the player 4
					// units away, the command stays unfinished. Because m_Duration stays at or
					// below 0, the check repeats every frame until the player moves farther away.
					if (Data.Distance > 0f)
					{
						float distance = Vector3.Distance(Owner.GameplayDirector.Player.Position, point);
						
						complete = distance > Data.Distance;
					}
					
					IsFinished = complete;
				}
			}
		}

		/// <summary>
		/// A non-negative dot product counts as looking. Anything up to 90 degrees off the camera's
		/// forward counts as seen, and both positions pass through To2D first.
		/// </summary>
		private bool IsLookingAtPoint()
		{
			Camera camera = m_Player.Camera;
			
			Vector3 camPos = camera.transform.position;
			
			Vector3 camForward = camera.transform.forward;
			
			Vector3 ownerPos = GetOwnerPosition();
			
			Vector3 toObj = ownerPos.To2D() - camPos.To2D();   
          
			float dotRes = Vector3.Dot(camForward.normalized, toObj.normalized);
        
			return dotRes >= 0f;
		}
		
		/// <summary>
		/// Uses the chest drag point when the NPC has one, and otherwise the owner's position.
		/// </summary>
		private Vector3 GetOwnerPosition()
		{
			DragPoint point = (Owner as NPC).GetDragPoint(DragPoint.EDragPoint.Chest);
						
			return point != null ? point.Position : Owner.Position;
		}
	}
}
