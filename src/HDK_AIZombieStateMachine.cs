/*
 * The zombie's state machine, on the Enemy's GameObject. It registers the HDK_AIZombieState
 * components beside it by type, starts in the start state and, on every frame while its Enemy is
 * spawned and the round runs: updates whether the player is in melee range and whether the target
 * is reached (telling the state when that changes), runs the current state and switches to the
 * state it returns, then clears both threats so the next frame holds only fresh sensor sightings
 * and noises. It also keeps the movement and animator values the states set, the patrol route,
 * the planned trap and the taunt cool-down. Kill knocks the zombie down; after the difficulty's
 * respawn time it gets up again and reports it, so the director moves it away.
 */
using System.Collections.Generic;
using AI.Utilities;
using Game;
using Game.Gameplay;
using UnityEngine;
using UnityEngine.AI;

public class HDK_AIZombieStateMachine : HDK_AIStateMachine
{
    [SerializeField] private HDK_AIWaypointNetwork _waypointNetwork;
    [SerializeField] private AIStateType _startState = AIStateType.Patrol;
    [SerializeField] private float _maxHealth = 100f;
    /// <summary>
    /// Horizontal distance within which the target counts as reached.
    /// </summary>
    [SerializeField] private float _stoppingDistance = 0.5f;
    /// <summary>
    /// NavMeshAgent speed per unit of the animator speed the states set.
    /// </summary>
    [SerializeField] private float _speedMultiplier = 2f;
    /// <summary>
    /// Seconds after a taunt before the next one is ready.
    /// </summary>
    [SerializeField] private float _tauntCooldown = 30f;
    /// <summary>
    /// Distance at which a point counts as on the NavMesh for SetDestination.
    /// </summary>
    [SerializeField] private float _navMeshSampleDistance = 2f;

    private readonly Dictionary<AIStateType, HDK_AIZombieState> _states = new Dictionary<AIStateType, HDK_AIZombieState>();
    private HDK_AIZombieState _currentState;
    private AIStateType _currentStateType;
    private bool _isInitialized;

    private Animator _animator;
    private float _speed;
    private int _seeking;
    private bool _feeding;
    private int _attackType;
    private int _tauntType;
    private float _health;

    private bool _isTargetReached;
    private bool _inMeleeRange;
    private int _waypointIndex = -1;
    private float _nextTauntTime;
    private float _reanimateTime;

    /// <summary>
    /// Largest height difference at which the target still counts as reached.
    /// </summary>
    private const float REACHED_HEIGHT = 1.5f;

    private const string SPEED_PARAMETER = "speed";
    private const string SEEKING_PARAMETER = "seeking";
    private const string FEEDING_PARAMETER = "feeding";
    private const string ATTACK_PARAMETER = "attackType";
    private const string TAUNT_PARAMETER = "tauntType";

    public Animator animator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }

            return _animator;
        }
    }

    /// <summary>
    /// Animator speed; the NavMeshAgent moves at this times the speed multiplier.
    /// </summary>
    public float speed
    {
        get { return _speed; }
        set
        {
            _speed = value;
            if (navAgent != null)
            {
                navAgent.speed = value * _speedMultiplier;
            }

            if (animator != null)
            {
                animator.SetFloat(SPEED_PARAMETER, value);
            }
        }
    }

    public int seeking
    {
        get { return _seeking; }
        set
        {
            _seeking = value;
            if (animator != null)
            {
                animator.SetInteger(SEEKING_PARAMETER, value);
            }
        }
    }

    public bool feeding
    {
        get { return _feeding; }
        set
        {
            _feeding = value;
            if (animator != null)
            {
                animator.SetBool(FEEDING_PARAMETER, value);
            }
        }
    }

    public int attackType
    {
        get { return _attackType; }
        set
        {
            _attackType = value;
            if (animator != null)
            {
                animator.SetInteger(ATTACK_PARAMETER, value);
            }
        }
    }

    public int tauntType
    {
        get { return _tauntType; }
        set
        {
            _tauntType = value;
            if (animator != null)
            {
                animator.SetInteger(TAUNT_PARAMETER, value);
            }
        }
    }

    public float health
    {
        get { return _health; }
    }

    public bool inMeleeRange
    {
        get { return _inMeleeRange; }
    }

    public bool isTargetReached
    {
        get { return _isTargetReached; }
    }

    public bool IsTrapSpawnPlanned { get; set; }

    protected override void Awake()
    {
        base.Awake();
        Initialize();
    }

    private void Update()
    {
        Enemy owner = Owner;
        if (owner == null || !owner.IsSpawnedAndReady)
        {
            ClearThreats();
            return;
        }

        if (_health <= 0f)
        {
            ClearThreats();
            if (Time.timeSinceLevelLoad >= _reanimateTime)
            {
                Reanimate();
            }

            return;
        }

        if (_currentState == null)
        {
            EnterState(_startState);
        }

        UpdateMeleeRange();
        UpdateTargetReached();

        AIStateType next = _currentState.OnUpdate();
        if (next != _currentStateType && _states.ContainsKey(next))
        {
            EnterState(next);
        }

        ClearThreats();
    }

    private void OnAnimatorIK(int layerIndex)
    {
        if (_currentState != null)
        {
            _currentState.OnAnimatorIKUpdated();
        }
    }

    public override void OnTriggerEvent(AITriggerEventType type, Collider other)
    {
        if (_health <= 0f)
        {
            return;
        }

        base.OnTriggerEvent(type, other);
    }

    public void NavAgentControl(bool positionUpdate, bool rotationUpdate)
    {
        if (navAgent == null)
        {
            return;
        }

        navAgent.updatePosition = positionUpdate;
        navAgent.updateRotation = rotationUpdate;
    }

    /// <summary>
    /// Sends the agent to the NavMesh point nearest the position and returns it, or Vector3.zero
    /// when no NavMesh point is near enough; a point found at the origin is raised a millimetre, as
    /// the states take Vector3.zero for unreachable.
    /// </summary>
    public Vector3 SetDestination(Vector3 position)
    {
        NavMeshHit hit;
        if (!NavMesh.SamplePosition(position, out hit, _navMeshSampleDistance, navAgent.areaMask))
        {
            return Vector3.zero;
        }

        navAgent.SetDestination(hit.position);
        return hit.position == Vector3.zero ? new Vector3(0f, 0.001f, 0f) : hit.position;
    }

    /// <summary>
    /// Returns the current patrol waypoint, or moves on to the next one first, and makes it the
    /// target. The first waypoint is the one nearest the zombie. Without waypoints the zombie's
    /// own position is returned.
    /// </summary>
    public Vector3 GetWaypointPosition(bool advance)
    {
        HDK_AIWaypointNetwork network = GetWaypointNetwork();
        if (network == null || network.Waypoints.Count == 0)
        {
            return transform.position;
        }

        int count = network.Waypoints.Count;
        if (_waypointIndex < 0 || _waypointIndex >= count)
        {
            _waypointIndex = GetNearestWaypointIndex(network);
        }
        else if (advance)
        {
            _waypointIndex = (_waypointIndex + 1) % count;
        }

        Vector3 position = network.Waypoints[_waypointIndex].position;
        SetTarget(AITargetType.Waypoint, null, position, Vector3.Distance(transform.position, position));

        return position;
    }

    /// <summary>
    /// Drops a trap through the traps manager; a trap placed clears the plan.
    /// </summary>
    public Trap SpawnTrap(Vector3 position)
    {
        Trap trap = Owner.GameplayDirector.TrapsManager.SpawnTrap(position);
        if (trap != null)
        {
            IsTrapSpawnPlanned = false;
        }

        return trap;
    }

    /// <summary>
    /// True at most once per taunt cool-down; asking when ready starts the next cool-down.
    /// </summary>
    public bool GetIsTauntReady()
    {
        float time = Time.timeSinceLevelLoad;
        if (time < _nextTauntTime)
        {
            return false;
        }

        _nextTauntTime = time + _tauntCooldown;
        return true;
    }

    /// <summary>
    /// Leaves the current state and starts over in the start state; a knocked-down zombie stays
    /// without a state until it gets up.
    /// </summary>
    public void ClearState()
    {
        Initialize();

        if (_currentState != null)
        {
            _currentState.OnExitState();
            _currentState = null;
        }

        _isTargetReached = false;

        if (_health > 0f)
        {
            EnterState(_startState);
        }
    }

    /// <summary>
    /// Knocks the zombie down: no health, no state, no target, standing still. It gets up after
    /// the difficulty's enemy respawn time, in seconds.
    /// </summary>
    public void Kill()
    {
        if (_health <= 0f)
        {
            return;
        }

        _health = 0f;

        if (_currentState != null)
        {
            _currentState.OnExitState();
            _currentState = null;
        }

        ClearTarget();
        ClearThreats();
        _isTargetReached = false;
        _inMeleeRange = false;

        seeking = 0;
        feeding = false;
        attackType = 0;
        tauntType = 0;
        speed = 0f;
        if (navAgent != null && navAgent.isActiveAndEnabled)
        {
            navAgent.isStopped = true;
        }

        int knockedDownTime = Owner.GameplayDirector.Difficulty.EnemyRespawnTime;
        _reanimateTime = Time.timeSinceLevelLoad + knockedDownTime;
    }

    private void Initialize()
    {
        if (_isInitialized)
        {
            return;
        }

        _isInitialized = true;
        _health = _maxHealth;
    }

    /// <summary>
    /// Done on the first state change, once every component is on the GameObject.
    /// </summary>
    private void RegisterStates()
    {
        foreach (HDK_AIZombieState state in GetComponents<HDK_AIZombieState>())
        {
            AIStateType type = state.GetStateType();
            if (_states.ContainsKey(type))
            {
                continue;
            }

            _states.Add(type, state);
            state.SetStateMachine(this);
        }
    }

    private void EnterState(AIStateType type)
    {
        if (_states.Count == 0)
        {
            RegisterStates();
        }

        HDK_AIZombieState state;
        if (!_states.TryGetValue(type, out state))
        {
            return;
        }

        if (_currentState != null)
        {
            _currentState.OnExitState();
        }

        // A new state hears about a target it already stands at.
        _isTargetReached = false;
        _currentState = state;
        _currentStateType = type;
        _currentState.OnEnterState();
    }

    private void Reanimate()
    {
        _health = _maxHealth;
        ClearTarget();
        ClearState();

        Messages.Send(MessageID.Enemy.Reanimated, Owner, null);
    }

    private void ClearThreats()
    {
        VisualThreat.Clear();
        AudioThreat.Clear();
    }

    private void UpdateMeleeRange()
    {
        Player player = Owner.GameplayDirector.Player;
        if (player == null || !player.IsAlive)
        {
            _inMeleeRange = false;
            return;
        }

        float range = Owner.GameplayDirector.GameSettings.Player.ParalyseRange;
        _inMeleeRange = Vector3.Distance(player.Position, transform.position) <= range;
    }

    private void UpdateTargetReached()
    {
        bool isReached = false;

        if (_target.type != AITargetType.None)
        {
            Vector3 offset = _target.position - transform.position;
            float height = Mathf.Abs(offset.y);
            offset.y = 0f;
            _target.distance = offset.magnitude;
            isReached = _target.distance <= _stoppingDistance && height <= REACHED_HEIGHT;
        }

        if (isReached == _isTargetReached)
        {
            return;
        }

        _isTargetReached = isReached;
        _currentState.OnDestinationReached(isReached);
    }

    private HDK_AIWaypointNetwork GetWaypointNetwork()
    {
        if (_waypointNetwork == null)
        {
            _waypointNetwork = FindObjectOfType<HDK_AIWaypointNetwork>();
        }

        return _waypointNetwork;
    }

    private int GetNearestWaypointIndex(HDK_AIWaypointNetwork network)
    {
        int nearest = 0;
        float nearestDistance = float.MaxValue;

        for (int i = 0; i < network.Waypoints.Count; i++)
        {
            float distance = Vector3.Distance(transform.position, network.Waypoints[i].position);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearest = i;
            }
        }

        return nearest;
    }
}
