/*
 * Stops and turns on the spot toward what drew the zombie's attention, then acts on it. On entry
 * it resets the movement and attack parameters and holds still. A seen player is pursued (after a
 * taunt when one is ready); a new noise becomes the target and restarts the alert time. Once the
 * zombie faces a heard noise, a light or the last place the player was seen, it goes there through
 * Pursuit; once it faces the path to a waypoint, it patrols again. With nothing to turn to (no
 * target, or the target already reached) it waits until the alert time runs out, then patrols.
 */
using UnityEngine;

public class HDK_AIZombieState_Alerted : HDK_AIZombieState
{
    /// <summary>
    /// Seconds the zombie stays alerted without anything new before it patrols again.
    /// </summary>
    [SerializeField] private float _maxDuration = 5f;
    /// <summary>
    /// Minimum seconds in this state before it leaves for Pursuit or Patrol.
    /// </summary>
    [SerializeField] private float _reactionTime = 0.5f;
    /// <summary>
    /// Turning speed in degrees per second when not rotated by root motion.
    /// </summary>
    [SerializeField] private float _turnSpeed = 180f;
    /// <summary>
    /// Angle, in degrees, within which the zombie counts as facing its target.
    /// </summary>
    [SerializeField] private float _facingThreshold = 20f;

    private float _timer;
    private float _reactionTimer;

    public override AIStateType GetStateType()
    {
        return AIStateType.Alerted;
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

        _timer = _maxDuration;
        _reactionTimer = _reactionTime;
    }

    public override void OnExitState()
    {
        base.OnExitState();

        if (_zombieStateMachine == null)
        {
            return;
        }

        _zombieStateMachine.seeking = 0;
    }

    public override AIStateType OnUpdate()
    {
        if (_zombieStateMachine == null)
        {
            return AIStateType.Idle;
        }

        _timer -= Time.deltaTime;
        _reactionTimer -= Time.deltaTime;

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
            _timer = _maxDuration;
        }

        if (_timer <= 0f)
        {
            return AIStateType.Patrol;
        }

        Vector3 lookAt;
        AIStateType next;

        switch (_zombieStateMachine.targetType)
        {
            case AITargetType.Audio:
            case AITargetType.Visual_Light:
            case AITargetType.Visual_Player:
                // A place already reached has nothing more to show; the zombie just waits.
                if (_zombieStateMachine.isTargetReached)
                {
                    _zombieStateMachine.seeking = 0;
                    return AIStateType.Alerted;
                }

                lookAt = _zombieStateMachine.targetPosition;
                next = AIStateType.Pursuit;
                break;

            case AITargetType.Waypoint:
                lookAt = _zombieStateMachine.navAgent.hasPath ?
                    _zombieStateMachine.navAgent.steeringTarget : _zombieStateMachine.targetPosition;
                next = AIStateType.Patrol;
                break;

            default:
                _zombieStateMachine.seeking = 0;
                return AIStateType.Alerted;
        }

        if (TurnTowards(lookAt) && _reactionTimer <= 0f)
        {
            return next;
        }

        return AIStateType.Alerted;
    }

    /// <summary>
    /// Turns toward the point on the horizontal plane; true once facing it.
    /// </summary>
    private bool TurnTowards(Vector3 point)
    {
        Transform self = _zombieStateMachine.transform;
        Vector3 direction = point - self.position;
        direction.y = 0f;

        if (direction == Vector3.zero)
        {
            _zombieStateMachine.seeking = 0;
            return true;
        }

        float angle = Vector3.Angle(self.forward, direction);
        if (angle <= _facingThreshold)
        {
            _zombieStateMachine.seeking = 0;
            return true;
        }

        // Seeking tells the animator which way to turn: 1 to the right, -1 to the left.
        _zombieStateMachine.seeking = Vector3.Dot(self.right, direction) >= 0f ? 1 : -1;

        if (!_zombieStateMachine.useRootRotation)
        {
            Quaternion rotation = Quaternion.LookRotation(direction);
            self.rotation = Quaternion.RotateTowards(self.rotation, rotation, _turnSpeed * Time.deltaTime);
        }

        return false;
    }
}
