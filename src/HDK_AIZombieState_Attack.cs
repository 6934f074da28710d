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
    [SerializeField] private float _attackInterval = 1.5f;
    [SerializeField] private float _slerpSpeed = 5f;

    private float _attackTimer;
    private Player _player;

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

        _attackTimer = 0f;
        _player = Owner.GameplayDirector.Player;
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

        if (_player == null || !_player.IsAlive)
        {
            _zombieStateMachine.ClearTarget();
            return AIStateType.Idle;
        }

        if (_player.IsHidden)
        {
            return AIStateType.TargetLost;
        }

        Vector3 direction = _player.Position - _zombieStateMachine.transform.position;

        if (!_zombieStateMachine.inMeleeRange)
        {
            _zombieStateMachine.SetTarget(AITargetType.Visual_Player, _player.Collider, _player.Position, direction.magnitude);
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
            _zombieStateMachine.transform.rotation = Quaternion.Slerp(_zombieStateMachine.transform.rotation, rotation, Time.deltaTime * _slerpSpeed);
        }

        _attackTimer -= Time.deltaTime;
        if (_attackTimer <= 0f)
        {
            _attackTimer = _attackInterval;
            _zombieStateMachine.attackType = 1;
            Owner.Attack();
            _player.Paralyze(Owner);
        }

        return AIStateType.Attack;
    }
}
