/*
 * Chases the current target, either a seen player or a heard sound, and decides on each update
 * whether to keep chasing or hand over to Attack, TargetLost, Alerted or Patrol. On entry it
 * zeroes both timers, reads a difficulty speed bonus and the player from the owner's gameplay
 * director, and heads to the stored target position. Exits are checked in a fixed order: the
 * duration cap, melee range or hiding of a visible player, a target-lost request raised by the
 * arrival callback, reaching the target, and a broken path. Only after those checks does it steer,
 * throttle repaths by threat distance and follow the live visual or audio threat.
 */
using UnityEngine;

public class HDK_AIZombieState_Pursuit : HDK_AIZombieState
{
    /// <summary>
    /// Seconds spent in pursuit since entry, compared against _maxDuration.
    /// </summary>
    float _timer = 0f;
    /// <summary>
    /// Seconds since the last distance-throttled repath; only a throttled repath resets it.
    /// </summary>
    float _repathTimer = 0f;
    /// <summary>
    /// Current head look-at weight, eased on each IK pass toward _lookAtWeight or toward zero.
    /// </summary>
    float _currentLookAtWeight = 0f;
    Game.Gameplay.Player _playerTarget;
    float _speedBonus = 0f;
    bool _isTargetLostRequest = false;

    [SerializeField, Range(0, 10)] float _speed = 1f;
    [SerializeField, Range(0, 1)] float _lookAtWeight = 0.7f;
    [SerializeField, Range(0, 90)] float _lookAtAngleThreshold = 15f;
    [SerializeField] float _slerpSpeed = 5f;
    /// <summary>
    /// Seconds of repath delay per unit of threat distance, clamped by the min and max durations
    /// below.
    /// </summary>
    [SerializeField] float _repathDistanceMultiplier = 0.035f;
    [SerializeField] float _repathVisualMinDuration = 0.05f;
    [SerializeField] float _repathVisualMaxDuration = 5f;

    [SerializeField] float _repathAudioMinDuration = 0.25f;
    [SerializeField] float _repathAudioMaxDuration = 5f;
    [SerializeField] float _maxDuration = 40f;


    public override AIStateType GetStateType()
    {
        return AIStateType.Pursuit;
    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        if (this._zombieStateMachine == null)
            return;

        _zombieStateMachine.NavAgentControl(true, true);
        _zombieStateMachine.seeking = 0;
        _zombieStateMachine.feeding = false;
        _zombieStateMachine.attackType = 0;
        _speedBonus = this._zombieStateMachine.Owner.GameplayDirector.Difficulty.AISpeedBonus;
        _timer = 0f;
        _repathTimer = 0f;
        _zombieStateMachine.SetDestination(_zombieStateMachine.targetPosition);
        _zombieStateMachine.navAgent.isStopped = false;
        this._currentLookAtWeight = 0f;
        this._playerTarget = this._stateMachine.Owner.GameplayDirector.Player;
    }

    public override AIStateType OnUpdate()
    {
        _timer += Time.deltaTime;//track how long in pursuit state

        _repathTimer += Time.deltaTime; //track duration from last repath        


        if (_timer > _maxDuration)
            return AIStateType.Patrol;//dont get pursuit forever


        //if we somehow get in melee range while in pursuit, switch to attack state.
        if (this._stateMachine.targetType == AITargetType.Visual_Player)
        {
            // Attack needs both melee range and line of sight; failing that, a hidden player sends
            // the creature to TargetLost, which searches around the hiding place.
            if (this._zombieStateMachine.inMeleeRange && this.IsPlayerInLineOfSight())
            {
                return AIStateType.Attack;
            }
            else if (this._playerTarget.IsHidden)
            {
                return AIStateType.TargetLost;
            }
        }

        // Raised by OnDestinationReached when an audio target is reached and consumed here once,
        // so the transition happens on the update after the callback.
        if (_isTargetLostRequest)
        {
            _isTargetLostRequest = false;
            return AIStateType.TargetLost;
        }

        // Reaching an audio target clears both the target and the stored sound before Alerted
        // starts; a reached visual player outside melee range also falls back to Alerted.
        if (_zombieStateMachine.isTargetReached) //AI gets to target but we are in pursuit
        {
            switch (this._stateMachine.targetType)
            {
                case AITargetType.Audio:
                    //last known thing we heard
                    this._stateMachine.ClearTarget();
                    this._stateMachine.AudioThreat.Clear();
                    return GetNextState(AIStateType.Alerted);

                case AITargetType.Visual_Player:
                    //this shouldn't happen - this is not attack
                    //go back to alert
                    if (!this._zombieStateMachine.inMeleeRange)
                    {
                        return GetNextState(AIStateType.Alerted);
                    }
                    break;
            }
        }

        // A stale, missing or partial path sends the agent toward the end of the path it has and
        // drops to Alerted; a path that is only pending does not count as missing.
        if (_zombieStateMachine.navAgent.isPathStale ||
            (!_zombieStateMachine.navAgent.hasPath && !_zombieStateMachine.navAgent.pathPending) ||
            _zombieStateMachine.navAgent.pathStatus != UnityEngine.AI.NavMeshPathStatus.PathComplete)
        {
            //we lost navmesh
            _zombieStateMachine.SetDestination(_zombieStateMachine.navAgent.pathEndPosition);

            return GetNextState(AIStateType.Alerted);
        }

        if (_zombieStateMachine.navAgent.pathPending)
        {
            _zombieStateMachine.speed = 0f;
        }
        else
        {
            // The difficulty bonus is added to the base speed only once the path is ready.
            _zombieStateMachine.speed = _speed + _speedBonus;

            // When standing at a visible player's position, the creature snaps to face it on the
            // horizontal plane, using its own height in place of the target's.
            if (!_zombieStateMachine.useRootRotation && _zombieStateMachine.targetType == AITargetType.Visual_Player &&
                _zombieStateMachine.VisualThreat.type == AITargetType.Visual_Player && _zombieStateMachine.isTargetReached)
            {
                //set horizontal position
                var pos = _zombieStateMachine.targetPosition;
                pos.y = _zombieStateMachine.transform.position.y;
                var rot = Quaternion.LookRotation(pos - _zombieStateMachine.transform.position);
                _zombieStateMachine.transform.rotation = rot;
            }

            else if (!_stateMachine.useRootRotation && !_zombieStateMachine.isTargetReached && _zombieStateMachine.navAgent.desiredVelocity != Vector3.zero)
            {
                // While travelling without root rotation it turns gradually toward the desired
                // velocity; any other reached-target case ends in TargetLost.
                var rot = Quaternion.LookRotation(_zombieStateMachine.navAgent.desiredVelocity);
                _zombieStateMachine.transform.rotation = Quaternion.Slerp(_zombieStateMachine.transform.rotation, rot, Time.deltaTime * _slerpSpeed);
            }

            else if (_zombieStateMachine.isTargetReached)
                return GetNextState(AIStateType.TargetLost);
        }



        if (_zombieStateMachine.VisualThreat.type == AITargetType.Visual_Player)
        {
            // The repath interval scales with threat distance: at 40 units, 40 × 0.035 = 1.4 s
            // must pass since the last repath; at 1 unit, 0.035 is raised to the 0.05 s floor;
            // beyond about 143 units the 5 s cap applies.
            if (_zombieStateMachine.targetPosition != _zombieStateMachine.VisualThreat.position &&
                Mathf.Clamp(_zombieStateMachine.VisualThreat.distance * _repathDistanceMultiplier, _repathVisualMinDuration, _repathVisualMaxDuration) < _repathTimer)
            {
                _zombieStateMachine.SetDestination(_zombieStateMachine.VisualThreat.position);
                _repathTimer = 0f;
            }
            _zombieStateMachine.SetTarget(_zombieStateMachine.VisualThreat);//track this target - could move!

            // The destination is set here on every update regardless of the throttle; a returned
            // position equal to Vector3.zero counts as unreachable and falls back to Alerted,
            // otherwise the threat is moved to the returned point.
            Vector3 hitPos = _zombieStateMachine.SetDestination(_zombieStateMachine.VisualThreat.position);
            if (hitPos.Equals(Vector3.zero))
            {
                _zombieStateMachine.VisualThreat.Clear();
                return AIStateType.Alerted;
            }

            _zombieStateMachine.VisualThreat.SetPosition(hitPos);
            return AIStateType.Pursuit;
        }

        else if (_zombieStateMachine.targetType == AITargetType.Visual_Player)
        {
            // With no fresh sighting but a remembered player target, the chase goes on to the
            // stored target position under the same zero-position rule.
            Vector3 hitPos = _zombieStateMachine.SetDestination(_zombieStateMachine.targetPosition);
            if (hitPos.Equals(Vector3.zero))
            {
                _zombieStateMachine.VisualThreat.Clear();
                return AIStateType.Alerted;
            }

            _zombieStateMachine.VisualThreat.SetPosition(hitPos);
            return AIStateType.Pursuit;
        }

        else if (_zombieStateMachine.AudioThreat.type == AITargetType.Audio && _zombieStateMachine.targetType == AITargetType.Audio)
        {
            int colliderId = _zombieStateMachine.targetColliderID;
            // The collider instance ID shows whether the stored sound comes from the same source
            // as the target; a different source is treated as a new sound, retargeted and handed
            // to Alerted.
            if (colliderId == _zombieStateMachine.AudioThreat.collider.GetInstanceID())
            {
                //same sound
                if (_zombieStateMachine.targetPosition != _zombieStateMachine.AudioThreat.position &&
                    Mathf.Clamp(_zombieStateMachine.AudioThreat.distance * _repathDistanceMultiplier, _repathAudioMinDuration, _repathAudioMaxDuration) < _repathTimer)
                {
                    // Same distance throttle as the visual case but with a 0.25 s floor: at 4
                    // units, 4 × 0.035 = 0.14 s is raised to 0.25 s.
                    _zombieStateMachine.SetDestination(_zombieStateMachine.AudioThreat.position);
                    _repathTimer = 0f;
                }
                _zombieStateMachine.SetTarget(_zombieStateMachine.AudioThreat);

                Vector3 hitPos = _zombieStateMachine.SetDestination(_zombieStateMachine.AudioThreat.position);
                if (hitPos.Equals(Vector3.zero))
                {
                    _zombieStateMachine.AudioThreat.Clear();
                    return AIStateType.Alerted;
                }

                _zombieStateMachine.AudioThreat.SetPosition(hitPos);
                return AIStateType.Pursuit;
            }

            //new sound?
            _zombieStateMachine.SetTarget(_zombieStateMachine.AudioThreat);
            return GetNextState(AIStateType.Alerted);
        }

        return AIStateType.Pursuit;
    }

    /// <summary>
    /// convience function for debugging
    /// </summary>
    static AIStateType GetNextState(AIStateType type)
    {
        // Returns the argument unchanged, so routing a result through it never alters the
        // transition.
        return type;
    }

    public override void OnAnimatorIKUpdated()
    {
        if (this._zombieStateMachine == null)
            return;

        // Head look-at engages only while the target lies within _lookAtAngleThreshold (15° by
        // default) of the facing direction; the look point is one unit above the target position.
        float angle = Vector3.Angle(_zombieStateMachine.transform.forward, _zombieStateMachine.targetPosition - _zombieStateMachine.transform.position);

        if (angle < _lookAtAngleThreshold)
        {
            _zombieStateMachine.animator.SetLookAtPosition(_zombieStateMachine.targetPosition + Vector3.up);
            // Lerp by Time.deltaTime eases the weight: at 60 fps it closes about 1/60 of the
            // remaining gap to 0.7 on each frame.
            _currentLookAtWeight = Mathf.Lerp(_currentLookAtWeight, _lookAtWeight, Time.deltaTime);
            _zombieStateMachine.animator.SetLookAtWeight(_currentLookAtWeight);
        }
        else
        {
            // Outside that angle the weight eases back toward zero at the same rate instead of
            // dropping at once.
            _currentLookAtWeight = Mathf.Lerp(_currentLookAtWeight, 0, Time.deltaTime);
            _zombieStateMachine.animator.SetLookAtWeight(_currentLookAtWeight);
        }
    }

    public override void OnDestinationReached(bool isReached)
    {
        base.OnDestinationReached(isReached);
        if (!isReached)
            return;

        // Only audio targets are handled here: the target and sound are cleared at once, and
        // TargetLost is requested for the next OnUpdate.
        if (_zombieStateMachine.targetType == AITargetType.Audio)
        {
            _zombieStateMachine.ClearTarget();
            _isTargetLostRequest = true; //to set next frame
            _zombieStateMachine.AudioThreat.Clear();
        }
    }
}
