/*
 * Runs an agent's scripted command list one entry at a time. At initialization it builds one
 * shared instance of each command type and binds it to the agent. On spawn it copies the spawn
 * point's command data and activates the first entry. Each later update either advances the
 * current command or, once it is finished, deactivates it and activates the command for the next
 * entry.
 */
using System.Collections.Generic;

namespace Game.Gameplay.AI
{
	using UnityEngine;

	public class AIScriptCommandManager : AgentComponent
	{
		/// <summary>
		/// Null means no script is running; IsRunning reads this field.
		/// </summary>
		private AIScriptCommand m_CurrentCommand;
		
		private List<AIScriptCommand> m_AvailableCommands = new List<AIScriptCommand>();
		/// <summary>
		/// Refilled from the spawn point on every spawn. Clear drops entries left over from a
		/// previous life first.
		/// </summary>
		private List<AIScriptCommandData> m_CommandData = new List<AIScriptCommandData>(16);

		public bool IsRunning
		{
			get
			{
				return m_CurrentCommand != null;
			}
		}
		
		protected override void OnInitialize(Agent agent)
		{
			base.OnInitialize(agent);

			// There are 18 instances, one per type. Two consecutive entries of the same type reuse
			// the same object, and Activate overwrites its Data.
			m_AvailableCommands.Add(new AIScriptCommandIdle());
			m_AvailableCommands.Add(new AIScriptCommandWalkTo());
			m_AvailableCommands.Add(new AIScriptCommandRunTo());
			m_AvailableCommands.Add(new AIScriptCommandDead());
			m_AvailableCommands.Add(new AIScriptCommandMove());
			m_AvailableCommands.Add(new AIScriptCommandAttack());
			m_AvailableCommands.Add(new AIScriptCommandDespawn());
			m_AvailableCommands.Add(new AIScriptCommandSpawnNPC());
			m_AvailableCommands.Add(new AIScriptCommandInteract());
			m_AvailableCommands.Add(new AIScriptCommandRotateTo());
			m_AvailableCommands.Add(new AIScriptCommandDragNPC());
			m_AvailableCommands.Add(new AIScriptCommandAttackFloor());
			m_AvailableCommands.Add(new AIScriptCommandAddForce());
			m_AvailableCommands.Add(new AIScriptCommandWait());
			m_AvailableCommands.Add(new AIScriptCommandSpawnDecals());
			m_AvailableCommands.Add(new AIScriptCommandActivateObject());
			m_AvailableCommands.Add(new AIScriptCommandDeactivateObject());
			m_AvailableCommands.Add(new AIScriptCommandFear());

			foreach (AIScriptCommand cmd in m_AvailableCommands)
			{
				cmd.Initialize(agent);
			}
		}

		protected override void OnSpawn(Agent agent)
		{
			base.OnSpawn(agent);

			m_CommandData.Clear();
			
			m_CommandData.AddRange((agent.SpawnPoint as NPCSpawnPoint).Commands);

			m_CurrentCommand = ActivateCommand(m_CommandData.GetFirstItem(true));
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();

			if (m_CurrentCommand == null)
			{
				return;
			}

			if (!m_CurrentCommand.IsFinished)
			{
				m_CurrentCommand.Update(Time.deltaTime);
				
				return;
			}
			
			// Deactivate runs before the next activation, so one command's animator flags and
			// NavMeshAgent state are reset before the next command sets its own.
			m_CurrentCommand.Deactivate();

			m_CurrentCommand = ActivateCommand(m_CommandData.GetFirstItem(true));
		}

		/// <summary>
		/// Picks the first instance whose Type matches the data. Null data, or a type with no
		/// instance, returns null, which ends the script until the next spawn.
		/// </summary>
		private AIScriptCommand ActivateCommand(AIScriptCommandData data)
		{
			if (data == null)
			{
				return null;
			}

			for (int i = 0; i < m_AvailableCommands.Count; i++)
			{
				AIScriptCommand cmd = m_AvailableCommands[i];

				if (cmd.Type != data.Type)
				{
					continue;
				}

				cmd.Activate(data);
					
				return cmd;
			}
			
			return null;
		}
	}
}
