/*
 * Drives the butcher's chase. Each update advances a total timer and a repath timer, then checks
 * in order for timeout, melee attack, a hidden player, a pending target-lost request, arrival at
 * the target and a broken path. Speed is held at zero while the path resolves; otherwise it runs
 * at the base speed plus the difficulty bonus, steering toward the agent's velocity or facing a
 * reached visual target. Visual threats are chased before audio ones. OnDestinationReached passes
 * audio arrivals back through a flag that is read on the next update.
 */
using UnityEngine;
using AI.Utilities;

public class HDK_AIButcherState_Pursuit : HDK_AIZombieState
{
    /// <summary>
    /// _timer measures total time in this state against _maxDuration; _repathTimer measures time
    /// since the last throttled repath. Both reset on entry.
    /// </summary>
    private float _timer = 0.0f;
    private float _repathTimer = 0.0f;
    private float _currentLookAtWeight = 0.0f;

    private Game.Gameplay.Player _playerTarget;

    private float _speedBonus;

    /// <summary>
    /// Set by OnDestinationReached when an audio target is reached; OnUpdate consumes it once,
    /// clearing it and returning TargetLost.
    /// </summary>
    private bool _isTargetLostRequest;

    [SerializeField, Range (0.0f, 10.0f)]
    private float _speed                    = 1.00f;

    [SerializeField, Range (0.0f, 1.0f)]
    private float _lookAtWeight             = 0.7f;

    [SerializeField, Range (0.0f, 90.0f)]
    private float _lookAtAngleThreshold     = 15.0f;

    [SerializeField]
    private float _slerpSpeed               = 5f;

    /// <summary>
    /// Scales threat distance into a repath interval in seconds, clamped by the visual or audio
    /// minimum and maximum durations below.
    /// </summary>
    [SerializeField]
    private float _repathDistanceMultiplier = 0.035f;

    [SerializeField]
    private float _repathVisualMinDuration = 0.05f;

    [SerializeField]
    private float _repathVisualMaxDuration = 5.00f;

    [SerializeField]
    private float _repathAudioMinDuration   = 0.25f;

    [SerializeField]
    private float _repathAudioMaxDuration   = 5.00f;

    /// <summary>
    /// After this many seconds in pursuit, the state returns to Patrol regardless of threats.
    /// </summary>
    [SerializeField]
    private float _maxDuration              = 40f;

    public override AIStateType GetStateType()
    {
        return AIStateType.Pursuit;
    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        if (_zombieStateMachine == null)
        {
            return;
        }

        _zombieStateMachine.NavAgentControl(true, true);
        _zombieStateMachine.seeking         = 0;
        _zombieStateMachine.feeding         = false;
        _zombieStateMachine.attackType      = 0;

        // Requires the owner, its director and its difficulty to exist on entry. The bonus is read
        // once here and added to _speed on each moving frame.
        _speedBonus = _zombieStateMachine.Owner.GameplayDirector.Difficulty.AISpeedBonus;

        _timer = 0.0f;
        _repathTimer = 0.0f;

        // Pursuit starts toward whatever target position the previous state left on the machine.
        _zombieStateMachine.SetDestination(_zombieStateMachine.targetPosition);
        _zombieStateMachine.navAgent.isStopped = false;

        _currentLookAtWeight = 0.0f;

        _playerTarget = _stateMachine.Owner.GameplayDirector.Player;
    }

    public override AIStateType OnUpdate()
    {
        _timer += Time.deltaTime;
        _repathTimer += Time.deltaTime;

        if (_timer > _maxDuration)
        {
            return AIStateType.Patrol;
        }

        // Against a seen player, being in melee range with line of sight leads to Attack; failing
        // that, a hidden player causes TargetLost.
        if (_stateMachine.targetType == AITargetType.Visual_Player)
        {
            if (_zombieStateMachine.inMeleeRange && IsPlayerInLineOfSight())
            {
                return AIStateType.Attack;
            }
            else if (_playerTarget.IsHidden) // Lose target if player is hidden...
            {
                return AIStateType.TargetLost;
            }
        }

        if(_isTargetLostRequest)
        {
            _isTargetLostRequest = false;
            return AIStateType.TargetLost;
        }

        // Arrival is handled by target type. An audio arrival clears the target and the audio
        // record and goes Alerted; a visual arrival outside melee range goes Alerted; anything
        // else continues below.
        if (_zombieStateMachine.isTargetReached)
        {
            switch (_stateMachine.targetType)
            {
                case AITargetType.Audio:
                    {
                        // Target reached, lose it and query for more threat around.
                        _stateMachine.ClearTarget();
                        _stateMachine.AudioThreat.Clear();
        
                        return GetNextState(AIStateType.Alerted);
                    }
                case AITargetType.Visual_Player:
                    {
                        if (!_zombieStateMachine.inMeleeRange)
                        {
                            // Lost player visual
                            return GetNextState(AIStateType.Alerted);
                        }

                        break;
                    }
                    
                default:
                    break;
            }
        }

        // A stale path, no path with none pending, or an incomplete path means the route can't be
        // followed. The agent is pointed at the path's end position and the state drops to
        // Alerted.
        if (_zombieStateMachine.navAgent.isPathStale ||
             (!_zombieStateMachine.navAgent.hasPath && !_zombieStateMachine.navAgent.pathPending) ||
             _zombieStateMachine.navAgent.pathStatus != UnityEngine.AI.NavMeshPathStatus.PathComplete)
        {
            _zombieStateMachine.SetDestination(_zombieStateMachine.navAgent.pathEndPosition);
            return GetNextState(AIStateType.Alerted);
        }

        // Speed stays at zero while the path is still being computed.
        if (_zombieStateMachine.navAgent.pathPending)
        {
            _zombieStateMachine.speed           = 0;
        }
        else
        {
            _zombieStateMachine.speed           = _speed + _speedBonus;

            // Without root rotation, a reached visual player target is faced instantly. The
            // target's y is replaced by the zombie's own height, so the turn has no pitch.
            if (_zombieStateMachine.useRootRotation == false &&
                _zombieStateMachine.targetType == AITargetType.Visual_Player &&
                _zombieStateMachine.VisualThreat.type == AITargetType.Visual_Player &&
                _zombieStateMachine.isTargetReached) // Adjust rotation towards target if target is visual...
            {
                Vector3 targetPosition          = _zombieStateMachine.targetPosition;
                targetPosition.y                = _zombieStateMachine.transform.position.y;
                Quaternion targetRotation       = Quaternion.LookRotation(targetPosition - _zombieStateMachine.transform.position);
                _zombieStateMachine.transform.rotation = targetRotation;

            }
            else if (_stateMachine.useRootRotation == false &&
                     _zombieStateMachine.isTargetReached == false &&
                     _zombieStateMachine.navAgent.desiredVelocity != Vector3.zero) // Slerp towards navigator path otherwise...
            {
                Quaternion agentRotation            = Quaternion.LookRotation(_zombieStateMachine.navAgent.desiredVelocity);
                _zombieStateMachine.transform.rotation = Quaternion.Slerp(_zombieStateMachine.transform.rotation, agentRotation, Time.deltaTime * _slerpSpeed);
            }
            else if (_zombieStateMachine.isTargetReached)
            {
                return GetNextState(AIStateType.TargetLost);
            }
        }

        // A live visual threat on the player takes priority over the stored target and over any
        // audio threat.
        if (_zombieStateMachine.VisualThreat.type == AITargetType.Visual_Player)
        {
            if (_zombieStateMachine.targetPosition != _zombieStateMachine.VisualThreat.position)
            {
                // Farther threats repath less often. At distance 20 the interval is 20 × 0.035 =
                // 0.7 s; at distance 1 it is 0.035 s, raised to the 0.05 s minimum.
                float repathInterval = Mathf.Clamp(_zombieStateMachine.VisualThreat.distance * _repathDistanceMultiplier, _repathVisualMinDuration, _repathVisualMaxDuration);

                if (repathInterval < _repathTimer)
                {
                    _zombieStateMachine.SetDestination(_zombieStateMachine.VisualThreat.position);
                    _repathTimer = 0.0f;
                }
            }

            // The visual threat becomes the current target, and the position SetDestination
            // returns is written back into the threat record.
            _zombieStateMachine.SetTarget(_zombieStateMachine.VisualThreat);

            Vector3 visualDestination = _zombieStateMachine.SetDestination(_zombieStateMachine.VisualThreat.position);

            // A zero vector from SetDestination counts as no usable destination: the threat is
            // cleared and the state drops to Alerted.
            if (visualDestination.Equals(Vector3.zero))
            {
                _zombieStateMachine.VisualThreat.Clear();
                return AIStateType.Alerted;
            }
            else
            {
                _zombieStateMachine.VisualThreat.SetPosition(visualDestination);
            }

            return AIStateType.Pursuit;
        }

        // With no current visual threat but a visual target still stored, the chase continues
        // toward the last known target position.
        if (_zombieStateMachine.targetType == AITargetType.Visual_Player)
        {
            Vector3 visualDestination = _zombieStateMachine.SetDestination(_zombieStateMachine.targetPosition);

            if (visualDestination.Equals(Vector3.zero))
            {
                _zombieStateMachine.VisualThreat.Clear();
                return AIStateType.Alerted;
            }
            else
            {
                _zombieStateMachine.VisualThreat.SetPosition(visualDestination);
            }

            return AIStateType.Pursuit;
        }

        // Audio is pursued only when both the current threat and the stored target are audio.
        if (_zombieStateMachine.AudioThreat.type == AITargetType.Audio && _zombieStateMachine.targetType == AITargetType.Audio)
        {
            // A matching collider means the same sound source, which is repathed on the
            // distance-scaled interval. For example, distance 4 gives 0.14 s, which is raised to
            // the 0.25 s minimum.
            if (_zombieStateMachine.targetColliderID == _zombieStateMachine.AudioThreat.collider.GetInstanceID())
            {
                // Only repath if collider changed position.
                if (_zombieStateMachine.targetPosition != _zombieStateMachine.AudioThreat.position)
                {
                    float repathInterval = Mathf.Clamp(
                        _zombieStateMachine.AudioThreat.distance * _repathDistanceMultiplier, _repathAudioMinDuration, _repathAudioMaxDuration);
                    if (repathInterval < _repathTimer)
                    {
                        _zombieStateMachine.SetDestination(_zombieStateMachine.AudioThreat.position);
                        _repathTimer = 0.0f;
                    }
                }

                _zombieStateMachine.SetTarget(_zombieStateMachine.AudioThreat);

                Vector3 audioDestination = _zombieStateMachine.SetDestination(_zombieStateMachine.AudioThreat.position);

                if (audioDestination.Equals(Vector3.zero))
                {
                    _zombieStateMachine.AudioThreat.Clear();
                    return AIStateType.Alerted;
                }
                else
                {
                    _zombieStateMachine.AudioThreat.SetPosition(audioDestination);
                }

                return AIStateType.Pursuit;
            }
            else // New target, reset destination...
            {
                // A different collider means a new sound source: it becomes the target, and the
                // state goes Alerted instead of continuing the chase.
                _zombieStateMachine.SetTarget(_zombieStateMachine.AudioThreat);
                return GetNextState(AIStateType.Alerted);
            }
        }

        return AIStateType.Pursuit;
    }

    /// <summary>
    /// Returns its argument unchanged; several exits pass their result through it.
    /// </summary>
    private static AIStateType GetNextState(AIStateType type)
    {
        return type;
    }

    /// <summary>
    /// Called when the agent reports arrival. Only a successful arrival at an audio target matters
    /// here: it clears the target and raises the flag that OnUpdate turns into TargetLost.
    /// </summary>
    public override void OnDestinationReached(bool isReached)
    {
        base.OnDestinationReached(isReached);
        if (!isReached)
        {
            return;
        }

        if (_zombieStateMachine.targetType == AITargetType.Audio)
        {
            // When audio target reached lose the target and request a target lost state.
            _zombieStateMachine.ClearTarget();
            _isTargetLostRequest = true;
            _zombieStateMachine.AudioThreat.Clear();
        }
    }
}
