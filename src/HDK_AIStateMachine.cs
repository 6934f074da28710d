/*
 * Base of the enemy AI state machines. It finds its Enemy and NavMeshAgent by itself, hands itself
 * to every child HDK_AISensor, and holds the current target together with the two threats the
 * states read: VisualThreat, filled from the sensor when the player is inside it, within the field
 * of view and in line of sight (a hidden or dead player is not seen), and AudioThreat, filled by
 * the Enemy when a noise is heard. The threats are fields, because AITarget is a mutable struct.
 */
using AI.Utilities;
using Game.Gameplay;
using UnityEngine;
using UnityEngine.AI;

public abstract class HDK_AIStateMachine : MonoBehaviour
{
    [System.NonSerialized]
    public AITarget VisualThreat = new AITarget();
    [System.NonSerialized]
    public AITarget AudioThreat = new AITarget();

    [SerializeField] private bool _useRootRotation = false;
    /// <summary>
    /// Full angle of the cone, around the forward direction, in which the player can be seen.
    /// </summary>
    [SerializeField, Range(0f, 360f)] private float _fieldOfView = 120f;
    /// <summary>
    /// Eye height above the pivot, used when the Enemy has no LookAt transform.
    /// </summary>
    [SerializeField] private float _eyeHeight = 1.6f;

    protected AITarget _target = new AITarget();

    private Enemy _owner;
    private NavMeshAgent _navAgent;

    public Enemy Owner
    {
        get
        {
            if (_owner == null)
            {
                _owner = GetComponentInParent<Enemy>();
            }

            return _owner;
        }
    }

    public NavMeshAgent navAgent
    {
        get
        {
            if (_navAgent == null)
            {
                _navAgent = GetComponent<NavMeshAgent>();
            }

            return _navAgent;
        }
    }

    public bool useRootRotation
    {
        get { return _useRootRotation; }
    }

    public AITargetType targetType
    {
        get { return _target.type; }
    }

    public Vector3 targetPosition
    {
        get { return _target.position; }
    }

    /// <summary>
    /// Instance ID of the target's collider, or -1 when the target has none.
    /// </summary>
    public int targetColliderID
    {
        get { return _target.collider != null ? _target.collider.GetInstanceID() : -1; }
    }

    protected virtual void Awake()
    {
        VisualThreat.Clear();
        AudioThreat.Clear();
        _target.Clear();
    }

    /// <summary>
    /// The sensors are handed this machine once every object is in place.
    /// </summary>
    private void Start()
    {
        foreach (HDK_AISensor sensor in GetComponentsInChildren<HDK_AISensor>(true))
        {
            sensor.parentStateMachine = this;
        }
    }

    public void SetTarget(AITarget target)
    {
        _target = target;
    }

    public void SetTarget(AITargetType type, Collider collider, Vector3 position, float distance)
    {
        _target.Set(type, collider, position, distance);
    }

    public void ClearTarget()
    {
        _target.Clear();
    }

    /// <summary>
    /// Sensor events: a living, unhidden player inside the sensor, within the field of view and in
    /// line of sight becomes the visual threat, the nearest one winning.
    /// </summary>
    public virtual void OnTriggerEvent(AITriggerEventType type, Collider other)
    {
        if (type == AITriggerEventType.Exit)
        {
            return;
        }

        Player player = other.GetComponentInParent<Player>();
        if (player == null || player.IsHidden || !player.IsAlive)
        {
            return;
        }

        Vector3 direction = player.Position - transform.position;
        float distance = direction.magnitude;
        direction.y = 0f;
        if (direction != Vector3.zero && Vector3.Angle(transform.forward, direction) > _fieldOfView * 0.5f)
        {
            return;
        }

        if (!HasLineOfSight(player))
        {
            return;
        }

        if (VisualThreat.type != AITargetType.Visual_Player || distance < VisualThreat.distance)
        {
            VisualThreat.Set(AITargetType.Visual_Player, other, player.Position, distance);
        }
    }

    /// <summary>
    /// True when the director's player is not hidden and nothing but the enemy itself stands
    /// between the enemy's eyes and the player.
    /// </summary>
    public bool IsPlayerInLineOfSight()
    {
        Enemy owner = Owner;
        if (owner == null || owner.GameplayDirector == null)
        {
            return false;
        }

        Player player = owner.GameplayDirector.Player;
        if (player == null || player.IsHidden)
        {
            return false;
        }

        return HasLineOfSight(player);
    }

    private Vector3 GetEyePosition()
    {
        Enemy owner = Owner;
        if (owner != null && owner.LookAt != null)
        {
            return owner.LookAt.position;
        }

        return transform.position + Vector3.up * _eyeHeight;
    }

    private bool HasLineOfSight(Player player)
    {
        Vector3 eye = GetEyePosition();
        Vector3 target = player.Collider != null ? player.Collider.bounds.center : player.Position + Vector3.up;
        Vector3 direction = target - eye;

        // The ray starts inside the enemy's own collider, which it therefore does not hit.
        RaycastHit hit;
        return !Physics.Raycast(eye, direction, out hit, direction.magnitude, ~0, QueryTriggerInteraction.Ignore) ||
            hit.collider.transform.IsChildOf(player.transform);
    }
}
