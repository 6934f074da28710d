/*
 * Melee attack on the player. On entry the zombie stops, resets its movement parameters and
 * attacks at once; it keeps facing the player and attacks again at a fixed interval. Each attack
 * plays the Enemy's attack (its weapon) and paralyzes the player, who then turns toward the enemy
 * and dies unless it recovers. A player out of melee range is pursued again from where it stands,
 * a hidden player leads to TargetLost, and a dead player ends the attack in Idle.
 */
using Game.Gameplay;
using UnityEngine;

public class HDK_AIZombieState_Attack : HDK_AIZombieState
{
    /// <summary>
    /// Seconds between two attacks.
    /// </summary>
    [SerializeField] private float m_AttackInterval = 1.5f;
    [SerializeField] private float m_SlerpSpeed = 5f;

    private float m_AttackTimer;
    private Player m_Player;

    public override AIStateType GetStateType()
    {
        return AIStateType.Attack;
    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        if (_zombieStateMachine == null)
        {
            return;
        }

        _zombieStateMachine.NavAgentControl(true, false);
        _zombieStateMachine.seeking = 0;
        _zombieStateMachine.feeding = false;
        _zombieStateMachine.attackType = 0;
        _zombieStateMachine.speed = 0f;
        _zombieStateMachine.navAgent.isStopped = true;

        m_AttackTimer = 0f;
        m_Player = Owner.GameplayDirector.Player;
    }

    public override void OnExitState()
    {
        base.OnExitState();

        if (_zombieStateMachine == null)
        {
            return;
        }

        _zombieStateMachine.attackType = 0;
    }

    public override AIStateType OnUpdate()
    {
        if (_zombieStateMachine == null)
        {
            return AIStateType.Idle;
        }

        if (m_Player == null || !m_Player.IsAlive)
        {
            _zombieStateMachine.ClearTarget();
            return AIStateType.Idle;
        }

        if (m_Player.IsHidden)
        {
            return AIStateType.TargetLost;
        }

        Vector3 direction = m_Player.Position - _zombieStateMachine.transform.position;

        if (!_zombieStateMachine.inMeleeRange)
        {
            _zombieStateMachine.SetTarget(AITargetType.Visual_Player, m_Player.Collider, m_Player.Position, direction.magnitude);
            return AIStateType.Pursuit;
        }

        if (_zombieStateMachine.VisualThreat.type == AITargetType.Visual_Player)
        {
            _zombieStateMachine.SetTarget(_zombieStateMachine.VisualThreat);
        }

        direction.y = 0f;
        if (!_zombieStateMachine.useRootRotation && direction != Vector3.zero)
        {
            Quaternion rotation = Quaternion.LookRotation(direction);
            _zombieStateMachine.transform.rotation = Quaternion.Slerp(_zombieStateMachine.transform.rotation, rotation, Time.deltaTime * m_SlerpSpeed);
        }

        m_AttackTimer -= Time.deltaTime;
        if (m_AttackTimer <= 0f)
        {
            m_AttackTimer = m_AttackInterval;
            _zombieStateMachine.attackType = 1;
            Owner.Attack();
            m_Player.Paralyze(Owner);
        }

        return AIStateType.Attack;
    }
}
