/*
 * Runs after the player hides: the creature walks to waypoints taken from the player's hiding
 * place, waits a random time at one, drops a trap there, and then leaves for Alerted. On entry it
 * picks an end time 10 to 25 s away, copies the hiding place's waypoints, resets the combat flags
 * and chooses a destination. Vector3.zero in m_Destination means no destination, either because no
 * usable waypoint was found or because a trap has been placed; OnUpdate then returns Alerted, with
 * a patrol trap planned if none was placed (after a placed one, its chance decides). A visible
 * unhidden player, a light, a sound or food ends the search first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class HDK_AIZombieState_TargetLost : HDK_AIZombieState
{
    [SerializeField] private float m_MinStateTime = 10f;
    [SerializeField] private float m_MaxStateTime = 25f;
    [SerializeField] private float m_Speed = 1f;
    [SerializeField] private float m_PatrolTrapChance = 0.5f;
    [SerializeField] private float m_MaxSpawnTrapTime = 5f;

    /// <summary>
    /// Absolute time since level load after which the search gives up and sends the creature to a
    /// waypoint.
    /// </summary>
    private float m_StateEndTime;
    /// <summary>
    /// Zero while no trap is waiting; otherwise the absolute time at which TrySpawnTrap places one.
    /// </summary>
    private float m_SpawnTrapTime;
    private List<Vector3> m_Waypoints = new List<Vector3>();
    private Vector3 m_Destination = Vector3.zero;
    private bool m_IsTrapSpawned;
    private Game.Gameplay.Player m_PlayerTarget;

    public override AIStateType GetStateType() 
    {
        return AIStateType.TargetLost;
    }
    
    public override void OnEnterState()
    {
        base.OnEnterState();

        if (this._zombieStateMachine == null)
            return;

        this.m_StateEndTime = Time.timeSinceLevelLoad + UnityEngine.Random.Range(this.m_MinStateTime, this.m_MaxStateTime);
        this.m_PlayerTarget = this._stateMachine.Owner.GameplayDirector.Player;
        this.LoadWaypoints();
        
        // The agent stays stopped until SetNextDestination finds a destination and restarts it;
        // with none, the next update returns Alerted.
        this._zombieStateMachine.navAgent.isStopped = true;
        this._zombieStateMachine.NavAgentControl(true, true);
        this._zombieStateMachine.seeking = 0;
        this._zombieStateMachine.feeding = false;
        this._zombieStateMachine.attackType = 0;
        this._zombieStateMachine.speed = 0f;
        this._zombieStateMachine.ClearTarget();
        this._zombieStateMachine.navAgent.isStopped = true;
        this.m_SpawnTrapTime = 0f;
        this.m_IsTrapSpawned = false;
        this.SetNextDestination();
    }

    public override AIStateType OnUpdate()
    {
        if (this._zombieStateMachine == null)
        {
            return AIStateType.Idle;
        }

        Game.Gameplay.GameplayDirector director = this._zombieStateMachine.Owner != null ? 
            this._zombieStateMachine.Owner.GameplayDirector : null;
        bool playerValid = director != null && director.Player != null && director.Player.IsAlive;

        if (!playerValid)
        {
            return AIStateType.Idle;
        }
        
        // A visual player counts only when not hidden, so staying hidden keeps the search going;
        // the checks after it run in the order light, sound, food.
        if (_zombieStateMachine.VisualThreat.type == AITargetType.Visual_Player && !m_PlayerTarget.IsHidden)
        {
            _zombieStateMachine.SetTarget(_zombieStateMachine.VisualThreat);
            if (_zombieStateMachine.GetIsTauntReady())
                return AIStateType.Taunt;

            return AIStateType.Pursuit;
        }
        
        if (_zombieStateMachine.VisualThreat.type == AITargetType.Visual_Light)
        {
            _zombieStateMachine.SetTarget(_zombieStateMachine.VisualThreat);
            return AIStateType.Alerted;
        }

        // Also fires when the current target is still of audio type, even with no new sound
        // stored.
        if (_zombieStateMachine.AudioThreat.type == AITargetType.Audio || _zombieStateMachine.targetType == AITargetType.Audio)
        {
            _zombieStateMachine.SetTarget(_zombieStateMachine.AudioThreat);
            return AIStateType.Alerted;
        }
        
        if (_zombieStateMachine.VisualThreat.type == AITargetType.Visual_Food)
        {
            _zombieStateMachine.SetTarget(_zombieStateMachine.VisualThreat);
            return AIStateType.Pursuit;
        }

        this.TrySpawnTrap();

        if (this.m_Destination != Vector3.zero)
        {
            if (_zombieStateMachine.navAgent.pathPending)
            {
                _zombieStateMachine.speed = 0f;
                return AIStateType.TargetLost;
            }

            // While a trap wait is pending, the zero speed set on arrival is left alone, so the
            // creature stays put until the trap drops.
            if (this.m_SpawnTrapTime < Time.timeSinceLevelLoad)
            {
                _zombieStateMachine.speed = m_Speed;
            }

            if (!_zombieStateMachine.useRootRotation)
            {
                Vector3 velocity = this._zombieStateMachine.navAgent.desiredVelocity;
                if (velocity != Vector3.zero)
                {
                    Quaternion rot = Quaternion.LookRotation(velocity);
                    this._zombieStateMachine.transform.rotation = Quaternion.Slerp(_zombieStateMachine.transform.rotation, rot, Time.deltaTime * 1f);
                }
            }
            
            // The destination is sent again on every update while one exists.
            this._zombieStateMachine.navAgent.SetDestination(this.m_Destination);
        }
        else
        {
            // With no destination left, a patrol trap is planned before returning to Alerted,
            // unless a trap was placed here: then TrySpawnTrap's roll has decided.
            if (!this.m_IsTrapSpawned)
            {
                this._zombieStateMachine.IsTrapSpawnPlanned = true;
            }
            return AIStateType.Alerted;
        }

        // Example: entering at 100 s with a 15 s roll makes the search end after 115 s, and the
        // creature heads for a waypoint.
        if (Time.timeSinceLevelLoad > this.m_StateEndTime)
        {
            this._zombieStateMachine.navAgent.SetDestination(_zombieStateMachine.GetWaypointPosition(false));
            this._zombieStateMachine.navAgent.isStopped = false;
            return AIStateType.Alerted;
        }

        return AIStateType.TargetLost;
    }

    public override void OnDestinationReached(bool isReached)
    {
        base.OnDestinationReached(isReached);
        if (this._zombieStateMachine == null || !isReached)
        {
            return;
        }

        // Arrival is handled once per destination: while a trap time is set, further reports are
        // ignored.
        if (this.m_SpawnTrapTime > 0f)
        {
            return;
        }

        // The creature stops on arrival and waits 1 to m_MaxSpawnTrapTime seconds (5 by default)
        // before the trap spawns.
        this._zombieStateMachine.speed = 0f;
        
        // Wait for a random time before spawning a trap
        this.m_SpawnTrapTime = Time.timeSinceLevelLoad + UnityEngine.Random.Range(1f, this.m_MaxSpawnTrapTime);
    }

    private void LoadWaypoints()
    {
        this.m_Waypoints.Clear();

        Game.Gameplay.HidingPlace hidingPlace = this.m_PlayerTarget.HidingPlace;
        // Without a hiding place the list stays empty, and GetRandomWaypoint falls back to a
        // navmesh point near the creature.
        if (hidingPlace == null)
        {
            return;
        }

        foreach (Game.Gameplay.AI.AIWaypoint waypoint in this.m_PlayerTarget.HidingPlace.AIWaypoints)
        {
            this.m_Waypoints.Add(waypoint.Position);
        }
    }

    private Vector3 GetRandomWaypoint()
    {
        // With an empty list, the nearest navmesh point within 2 units on the agent's area mask is
        // used, or Vector3.zero when none is found.
        if (this.m_Waypoints.Count == 0)
        {
            NavMeshHit hit = new NavMeshHit();
            if (NavMesh.SamplePosition(this.transform.position, 
                out hit, 
                2F, 
                this._stateMachine.navAgent.areaMask))
            {
                return hit.position;
            }

            return Vector3.zero;
        }

        // After shuffling, entries are tried from the end; positions the traps manager rejects are
        // skipped but kept, and the chosen one is removed so it is not used twice.
        this.m_Waypoints.Shuffle();

        int count = this.m_Waypoints.Count;
        // Example: with 3 waypoints, count goes 2, 1, 0; if index 2 is rejected and index 1
        // accepted, index 1 is removed and returned.
        while (count-- > 0)
        {
            Vector3 position = this.m_Waypoints[count];
            if (!this.Owner.GameplayDirector.TrapsManager.IsPositionValid(position))
            {
                continue;
            }

            this.m_Waypoints.RemoveAt(count);
            return position;
        }

        // If every waypoint is rejected, Vector3.zero is returned, which ends the search through
        // Alerted.
        return Vector3.zero;
    }
    
    private void SetNextDestination()
    {
        this.m_Destination = this.GetRandomWaypoint();

        if (this.m_Destination == Vector3.zero)
        {
            return;
        }
        
        // The waypoint becomes a Waypoint target with no collider and with its straight-line
        // distance from the creature.
        this._zombieStateMachine.SetTarget(
            AITargetType.Waypoint, 
            null, 
            this.m_Destination, 
            (this.m_Destination - this.transform.position).magnitude);
        this._zombieStateMachine.navAgent.isStopped = false;
        this._zombieStateMachine.navAgent.SetDestination(this.m_Destination);
    }

    private void TrySpawnTrap()
    {
        if (this.m_Destination == Vector3.zero)
        {
            return;
        }
        
        // A trap needs a destination, a scheduled non-zero wait, and that time to have passed.
        if (this.m_SpawnTrapTime <= 0f)
        {
            return;
        }
        
        if (this.m_SpawnTrapTime > Time.timeSinceLevelLoad)
        {
            return;
        }
        
        // Reset before spawning, so at most one trap is placed per arrival.
        this.m_SpawnTrapTime = 0f;
        
        this._zombieStateMachine.SpawnTrap(this.m_Destination);
        this.m_IsTrapSpawned = true;
        float random = UnityEngine.Random.Range(0f, 1f);
        // With the default 0.5 chance, about half of the placed traps also plan one for the next
        // patrol.
        if (random <= this.m_PatrolTrapChance)
        {
            this._zombieStateMachine.IsTrapSpawnPlanned = true;
        }
        
        // Clearing the destination makes the next OnUpdate leave for Alerted.
        this.m_Destination = Vector3.zero;
    }
}
