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
    #region Fields

    [SerializeField] private HDK_AIWaypointNetwork m_WaypointNetwork;
    [SerializeField] private AIStateType m_StartState = AIStateType.Patrol;
    [SerializeField] private float m_MaxHealth = 100f;
    /// <summary>
    /// Horizontal distance within which the target counts as reached.
    /// </summary>
    [SerializeField] private float m_StoppingDistance = 0.5f;
    /// <summary>
    /// NavMeshAgent speed per unit of the animator speed the states set.
    /// </summary>
    [SerializeField] private float m_SpeedMultiplier = 2f;
    /// <summary>
    /// Seconds after a taunt before the next one is ready.
    /// </summary>
    [SerializeField] private float m_TauntCooldown = 30f;
    /// <summary>
    /// Distance at which a point counts as on the NavMesh for SetDestination.
    /// </summary>
    [SerializeField] private float m_NavMeshSampleDistance = 2f;

    private readonly Dictionary<AIStateType, HDK_AIZombieState> m_States = new Dictionary<AIStateType, HDK_AIZombieState>();
    private HDK_AIZombieState m_CurrentState;
    private AIStateType m_CurrentStateType;
    private bool m_IsInitialized;

    private Animator m_Animator;
    private float m_Speed;
    private int m_Seeking;
    private bool m_Feeding;
    private int m_AttackType;
    private int m_TauntType;
    private float m_Health;

    private bool m_IsTargetReached;
    private bool m_InMeleeRange;
    private int m_WaypointIndex = -1;
    private float m_NextTauntTime;
    private float m_ReanimateTime;

    /// <summary>
    /// Largest height difference at which the target still counts as reached.
    /// </summary>
    private const float REACHED_HEIGHT = 1.5f;

    private const string SPEED_PARAMETER = "speed";
    private const string SEEKING_PARAMETER = "seeking";
    private const string FEEDING_PARAMETER = "feeding";
    private const string ATTACK_PARAMETER = "attackType";
    private const string TAUNT_PARAMETER = "tauntType";

    #endregion

    #region Properties

    public Animator animator
    {
        get
        {
            if (m_Animator == null)
            {
                m_Animator = GetComponent<Animator>();
            }

            return m_Animator;
        }
    }

    /// <summary>
    /// Animator speed; the NavMeshAgent moves at this times the speed multiplier.
    /// </summary>
    public float speed
    {
        get { return m_Speed; }
        set
        {
            m_Speed = value;
            if (navAgent != null)
            {
                navAgent.speed = value * m_SpeedMultiplier;
            }

            if (animator != null)
            {
                animator.SetFloat(SPEED_PARAMETER, value);
            }
        }
    }

    public int seeking
    {
        get { return m_Seeking; }
        set
        {
            m_Seeking = value;
            if (animator != null)
            {
                animator.SetInteger(SEEKING_PARAMETER, value);
            }
        }
    }

    public bool feeding
    {
        get { return m_Feeding; }
        set
        {
            m_Feeding = value;
            if (animator != null)
            {
                animator.SetBool(FEEDING_PARAMETER, value);
            }
        }
    }

    public int attackType
    {
        get { return m_AttackType; }
        set
        {
            m_AttackType = value;
            if (animator != null)
            {
                animator.SetInteger(ATTACK_PARAMETER, value);
            }
        }
    }

    public int tauntType
    {
        get { return m_TauntType; }
        set
        {
            m_TauntType = value;
            if (animator != null)
            {
                animator.SetInteger(TAUNT_PARAMETER, value);
            }
        }
    }

    public float health
    {
        get { return m_Health; }
    }

    public bool inMeleeRange
    {
        get { return m_InMeleeRange; }
    }

    public bool isTargetReached
    {
        get { return m_IsTargetReached; }
    }

    public bool IsTrapSpawnPlanned { get; set; }

    #endregion

    #region Unity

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

        if (m_Health <= 0f)
        {
            ClearThreats();
            if (Time.timeSinceLevelLoad >= m_ReanimateTime)
            {
                Reanimate();
            }

            return;
        }

        if (m_CurrentState == null)
        {
            EnterState(m_StartState);
        }

        UpdateMeleeRange();
        UpdateTargetReached();

        AIStateType next = m_CurrentState.OnUpdate();
        if (next != m_CurrentStateType && m_States.ContainsKey(next))
        {
            EnterState(next);
        }

        ClearThreats();
    }

    private void OnAnimatorIK(int layerIndex)
    {
        if (m_CurrentState != null)
        {
            m_CurrentState.OnAnimatorIKUpdated();
        }
    }

    #endregion

    #region API

    public override void OnTriggerEvent(AITriggerEventType type, Collider other)
    {
        if (m_Health <= 0f)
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
        if (!NavMesh.SamplePosition(position, out hit, m_NavMeshSampleDistance, navAgent.areaMask))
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
        if (m_WaypointIndex < 0 || m_WaypointIndex >= count)
        {
            m_WaypointIndex = GetNearestWaypointIndex(network);
        }
        else if (advance)
        {
            m_WaypointIndex = (m_WaypointIndex + 1) % count;
        }

        Vector3 position = network.Waypoints[m_WaypointIndex].position;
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
        if (time < m_NextTauntTime)
        {
            return false;
        }

        m_NextTauntTime = time + m_TauntCooldown;
        return true;
    }

    /// <summary>
    /// Leaves the current state and starts over in the start state; a knocked-down zombie stays
    /// without a state until it gets up.
    /// </summary>
    public void ClearState()
    {
        Initialize();

        if (m_CurrentState != null)
        {
            m_CurrentState.OnExitState();
            m_CurrentState = null;
        }

        m_IsTargetReached = false;

        if (m_Health > 0f)
        {
            EnterState(m_StartState);
        }
    }

    /// <summary>
    /// Knocks the zombie down: no health, no state, no target, standing still. It gets up after
    /// the difficulty's enemy respawn time, in seconds.
    /// </summary>
    public void Kill()
    {
        if (m_Health <= 0f)
        {
            return;
        }

        m_Health = 0f;

        if (m_CurrentState != null)
        {
            m_CurrentState.OnExitState();
            m_CurrentState = null;
        }

        ClearTarget();
        ClearThreats();
        m_IsTargetReached = false;
        m_InMeleeRange = false;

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
        m_ReanimateTime = Time.timeSinceLevelLoad + knockedDownTime;
    }

    #endregion

    #region Implementation

    private void Initialize()
    {
        if (m_IsInitialized)
        {
            return;
        }

        m_IsInitialized = true;
        m_Health = m_MaxHealth;
    }

    /// <summary>
    /// Done on the first state change, once every component is on the GameObject.
    /// </summary>
    private void RegisterStates()
    {
        foreach (HDK_AIZombieState state in GetComponents<HDK_AIZombieState>())
        {
            AIStateType type = state.GetStateType();
            if (m_States.ContainsKey(type))
            {
                continue;
            }

            m_States.Add(type, state);
            state.SetStateMachine(this);
        }
    }

    private void EnterState(AIStateType type)
    {
        if (m_States.Count == 0)
        {
            RegisterStates();
        }

        HDK_AIZombieState state;
        if (!m_States.TryGetValue(type, out state))
        {
            return;
        }

        if (m_CurrentState != null)
        {
            m_CurrentState.OnExitState();
        }

        // A new state hears about a target it already stands at.
        m_IsTargetReached = false;
        m_CurrentState = state;
        m_CurrentStateType = type;
        m_CurrentState.OnEnterState();
    }

    private void Reanimate()
    {
        m_Health = m_MaxHealth;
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
            m_InMeleeRange = false;
            return;
        }

        float range = Owner.GameplayDirector.GameSettings.Player.ParalyseRange;
        m_InMeleeRange = Vector3.Distance(player.Position, transform.position) <= range;
    }

    private void UpdateTargetReached()
    {
        bool isReached = false;

        if (m_Target.type != AITargetType.None)
        {
            Vector3 offset = m_Target.position - transform.position;
            float height = Mathf.Abs(offset.y);
            offset.y = 0f;
            m_Target.distance = offset.magnitude;
            isReached = m_Target.distance <= m_StoppingDistance && height <= REACHED_HEIGHT;
        }

        if (isReached == m_IsTargetReached)
        {
            return;
        }

        m_IsTargetReached = isReached;
        m_CurrentState.OnDestinationReached(isReached);
    }

    private HDK_AIWaypointNetwork GetWaypointNetwork()
    {
        if (m_WaypointNetwork == null)
        {
            m_WaypointNetwork = FindObjectOfType<HDK_AIWaypointNetwork>();
        }

        return m_WaypointNetwork;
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

    #endregion
}
