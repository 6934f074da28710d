/*
 * Drives patrol: on entry it resets the shared state machine's combat flags, enables the nav agent
 * and sends it to a waypoint. If another state has planned a trap, it schedules one for 3 to 8
 * seconds later. Each update first handles that trap, then checks a seen player before a heard
 * sound, so sight always wins. Otherwise it walks at a fixed speed, turns smoothly toward the
 * agent's desired velocity, and asks for a new waypoint when the path breaks or the arrival
 * callback reports a reached waypoint.
 */
using UnityEngine;

public class HDK_AIZombieState_Patrol : HDK_AIZombieState
{
    /// <summary>
    /// Absolute time, in seconds since level load, at which the planned trap drops; set to
    /// float.MinValue once a trap has actually spawned.
    /// </summary>
    float _TrapSpawnTime;

    [SerializeField] float _turnOnSpotThreshold = 80f;
    [SerializeField] float _slerpSpeed = 5f;
    [SerializeField, Range(0, 3f)] float _speed = 1f;

    public override AIStateType GetStateType() { return AIStateType.Patrol; }

    public override void OnEnterState()
    {
        base.OnEnterState();

        if (this._zombieStateMachine == null)
            return;

        _zombieStateMachine.NavAgentControl(true, true);
        _zombieStateMachine.seeking = 0;
        _zombieStateMachine.feeding = false;
        _zombieStateMachine.attackType = 0;
        _zombieStateMachine.navAgent.SetDestination(_zombieStateMachine.GetWaypointPosition(false));
        _zombieStateMachine.navAgent.isStopped = false;

        if (_zombieStateMachine.IsTrapSpawnPlanned)
            _TrapSpawnTime = Random.Range(3f, 8f) + Time.timeSinceLevelLoad;
    }

    public override AIStateType OnUpdate()
    {
        float currTime = Time.timeSinceLevelLoad;
        // A null result counts as not spawned, so the expired time is kept and the spawn is tried
        // again on each update.
        if (currTime > _TrapSpawnTime && _zombieStateMachine.IsTrapSpawnPlanned)
        {
            var trap = _zombieStateMachine.SpawnTrap(this.transform.position);
            if (trap != null)//spawned
                _TrapSpawnTime = float.MinValue;
        }


        if (_zombieStateMachine.VisualThreat.type == AITargetType.Visual_Player)
        {
            _zombieStateMachine.SetTarget(_zombieStateMachine.VisualThreat);
            if (_zombieStateMachine.GetIsTauntReady())
                return AIStateType.Taunt;

            return AIStateType.Pursuit;
        }

        if (_zombieStateMachine.AudioThreat.type == AITargetType.Audio)
        {
            _zombieStateMachine.SetTarget(_zombieStateMachine.AudioThreat);
            return AIStateType.Alerted;
        }

        // Speed is held at zero and the rest of the update is skipped until the agent has a
        // computed path.
        if (_zombieStateMachine.navAgent.pathPending)
        {
            _zombieStateMachine.speed = 0f;
            return AIStateType.Patrol;
        }


        _zombieStateMachine.speed = _speed;

        // Example: a steering target directly beside the creature gives 90°, above the default 80°
        // threshold, so patrol hands over to Alerted instead of walking.
        float angle = Vector3.Angle(_zombieStateMachine.transform.forward, _zombieStateMachine.navAgent.steeringTarget - _zombieStateMachine.transform.position);
        if (angle > _turnOnSpotThreshold)
            return AIStateType.Alerted;

        if (!_zombieStateMachine.useRootRotation)
        {
            Vector3 velocity = _zombieStateMachine.navAgent.desiredVelocity;
            if (velocity != Vector3.zero)
            {
                var rot = Quaternion.LookRotation(velocity);
                _zombieStateMachine.transform.rotation = Quaternion.Slerp(_zombieStateMachine.transform.rotation, rot, Time.deltaTime * _slerpSpeed);
            }
        }

        // A stale, missing or partial path asks for the next waypoint instead of leaving the
        // creature stuck.
        if (_zombieStateMachine.navAgent.isPathStale ||
            !_zombieStateMachine.navAgent.hasPath ||
            _zombieStateMachine.navAgent.pathStatus != UnityEngine.AI.NavMeshPathStatus.PathComplete)
        {
            //repath in patrol state
            _zombieStateMachine.navAgent.SetDestination(_zombieStateMachine.GetWaypointPosition(true));
        }

        return AIStateType.Patrol;
    }

    public override void OnDestinationReached(bool isReached)
    {
        if (this._zombieStateMachine == null || !isReached)
            return;

        if (_zombieStateMachine.targetType == AITargetType.Waypoint)
            _zombieStateMachine.navAgent.SetDestination(_zombieStateMachine.GetWaypointPosition(true));
    }
}
