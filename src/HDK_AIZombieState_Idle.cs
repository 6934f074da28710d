/*
 * Stands still for a random moment, then patrols. On entry it stops the agent, drops the target
 * and resets the movement and attack parameters. A seen player is pursued, after a taunt when one
 * is ready, and a heard noise sends the zombie to Alerted.
 */
using UnityEngine;

public class HDK_AIZombieState_Idle : HDK_AIZombieState
{
    [SerializeField] private float _minIdleTime = 2f;
    [SerializeField] private float _maxIdleTime = 5f;

    /// <summary>
    /// Seconds left before the zombie starts patrolling.
    /// </summary>
    private float _timer;

    public override AIStateType GetStateType()
    {
        return AIStateType.Idle;
    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        if (_zombieStateMachine == null)
        {
            return;
        }

        _timer = Random.Range(_minIdleTime, _maxIdleTime);

        _zombieStateMachine.NavAgentControl(true, true);
        _zombieStateMachine.seeking = 0;
        _zombieStateMachine.feeding = false;
        _zombieStateMachine.attackType = 0;
        _zombieStateMachine.speed = 0f;
        _zombieStateMachine.ClearTarget();
        _zombieStateMachine.navAgent.isStopped = true;
    }

    public override AIStateType OnUpdate()
    {
        if (_zombieStateMachine == null)
        {
            return AIStateType.Idle;
        }

        if (_zombieStateMachine.VisualThreat.type == AITargetType.Visual_Player)
        {
            _zombieStateMachine.SetTarget(_zombieStateMachine.VisualThreat);
            if (_zombieStateMachine.GetIsTauntReady())
            {
                return AIStateType.Taunt;
            }

            return AIStateType.Pursuit;
        }

        if (_zombieStateMachine.AudioThreat.type == AITargetType.Audio)
        {
            _zombieStateMachine.SetTarget(_zombieStateMachine.AudioThreat);
            return AIStateType.Alerted;
        }

        _timer -= Time.deltaTime;
        if (_timer <= 0f)
        {
            return AIStateType.Patrol;
        }

        return AIStateType.Idle;
    }
}
