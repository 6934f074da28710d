/*
 * Holds the zombie in place for a fixed taunt period, then picks the next state from what it can
 * target. On entry it stops navigation, zeroes the movement and attack parameters, sets the taunt
 * flag and calls the owner's attack; on exit it clears the flag. Each update counts the remaining
 * time down. Once it runs out, the state prefers pursuing a visible player who is not hidden, then
 * an audio threat, and otherwise heads for a waypoint while alerted.
 */
using Game.Gameplay;
using UnityEngine;
using AI.Utilities;

public class AIState_Taunt : HDK_AIZombieState
{
    [SerializeField]
    private float m_TauntTime = 1.0f;
    private float m_TauntTimeLeft;
    
    private Player m_PlayerTarget;

    public override AIStateType GetStateType()
    {
        return AIStateType.Taunt;
    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        if (_zombieStateMachine == null)
        {
            return;
        }
        
        // Counted down in OnUpdate; for example, 1.0 reaches zero after about one second of frames.
        m_TauntTimeLeft = m_TauntTime;

        m_PlayerTarget = _stateMachine.Owner.GameplayDirector.Player;

        _zombieStateMachine.navAgent.isStopped = true;
        _zombieStateMachine.NavAgentControl(false, false);
        _zombieStateMachine.seeking = 0;
        _zombieStateMachine.feeding = false;
        _zombieStateMachine.attackType = 0;
        _zombieStateMachine.speed = 0;
        _zombieStateMachine.tauntType = 1;
        
        Owner.Attack();
    }

    public override void OnExitState()
    {
        base.OnExitState();

        // Clearing tauntType here keeps the taunt parameter from carrying over into the next
        // state.
        _zombieStateMachine.tauntType = 0;
    }

    public override AIStateType OnUpdate()
    {
        m_TauntTimeLeft -= Time.deltaTime;
        if (m_TauntTimeLeft > 0)
        {
            return AIStateType.Taunt;
        }
        
        if (_zombieStateMachine == null)
        {
            return AIStateType.Idle;
        }

        GameplayDirector gameplayDirector =
            _zombieStateMachine.Owner != null ? _zombieStateMachine.Owner.GameplayDirector : null;
        bool canTargetPlayer = gameplayDirector != null && gameplayDirector.Player != null && gameplayDirector.Player.IsAlive;

        // If the director has no living player to target, the state falls back to Alerted instead
        // of pursuing.
        if (!canTargetPlayer)
        {
            return AIStateType.Alerted;
        }

        // Visual threat.
        if (_zombieStateMachine.VisualThreat.type == AITargetType.Visual_Player)
        {
            if (!m_PlayerTarget.IsHidden)
            {
                _zombieStateMachine.SetTarget(_zombieStateMachine.VisualThreat);

                return AIStateType.Pursuit;
            }
        }

        // Audio threat.
        if (_zombieStateMachine.AudioThreat.type == AITargetType.Audio || _zombieStateMachine.targetType == AITargetType.Audio)
        {
            _zombieStateMachine.SetTarget(_zombieStateMachine.AudioThreat);
            
            return AIStateType.Alerted;
        }

        if (Time.timeSinceLevelLoad > m_TauntTimeLeft)
        {
            _zombieStateMachine.navAgent.SetDestination(_zombieStateMachine.GetWaypointPosition(false));
            _zombieStateMachine.navAgent.isStopped = false;
            return AIStateType.Alerted;
        }
        
        return AIStateType.Taunt;
    }
}
