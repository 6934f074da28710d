/*
 * Sets the head-bob state every frame from the spawned player's movement. Busy forces Idle even
 * while the player moves, and nothing changes if the agent is not a Player or has died.
 */
using Game.Gameplay;
using UnityEngine;

public class HDK_CameraStates : AgentComponent
{

	public HeadBobController _HeadBobController;

    private bool busy;

    private Player m_Player;

    protected override void OnSpawn(Agent agent)
    {
        base.OnSpawn(agent);

        // This is null for a non-Player agent, and Update then returns early.
        m_Player = agent as Player;
    }

    // Update is called once per frame
    void Update () 
	{
        if (m_Player == null)
            return;

        if (!m_Player.IsAlive)
            return;

		if(m_Player.CharacterController.velocity.sqrMagnitude == 0f)
		{
			_HeadBobController._PlayerState = HeadBobController.PlayerState.Idle;
		}

        if (m_Player.CharacterController.velocity.sqrMagnitude > 0f)
        {
            _HeadBobController._PlayerState = HeadBobController.PlayerState.Walking;
        }

        // This runs after the velocity checks so it overrides Walking.
        if(busy)
        {
            _HeadBobController._PlayerState = HeadBobController.PlayerState.Idle;
        }
	}

    public void Busy(bool value)
    {
       busy = value;    
    }
}
