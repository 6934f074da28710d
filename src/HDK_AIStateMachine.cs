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
    #region Fields

    [System.NonSerialized]
    public AITarget VisualThreat = new AITarget();
    [System.NonSerialized]
    public AITarget AudioThreat = new AITarget();

    [SerializeField] private bool m_UseRootRotation = false;
    /// <summary>
    /// Full angle of the cone, around the forward direction, in which the player can be seen.
    /// </summary>
    [SerializeField, Range(0f, 360f)] private float m_FieldOfView = 120f;
    /// <summary>
    /// Eye height above the pivot, used when the Enemy has no LookAt transform.
    /// </summary>
    [SerializeField] private float m_EyeHeight = 1.6f;

    protected AITarget m_Target = new AITarget();

    private Enemy m_Owner;
    private NavMeshAgent m_NavAgent;

    /// <summary>
    /// Rays blocked by the enemy's own colliders are continued past them at most this many times.
    /// </summary>
    private const int MAX_SIGHT_STEPS = 4;

    #endregion

    #region Properties

    public Enemy Owner
    {
        get
        {
            if (m_Owner == null)
            {
                m_Owner = GetComponentInParent<Enemy>();
            }

            return m_Owner;
        }
    }

    public NavMeshAgent navAgent
    {
        get
        {
            if (m_NavAgent == null)
            {
                m_NavAgent = GetComponent<NavMeshAgent>();
            }

            return m_NavAgent;
        }
    }

    public bool useRootRotation
    {
        get { return m_UseRootRotation; }
    }

    public AITargetType targetType
    {
        get { return m_Target.type; }
    }

    public Vector3 targetPosition
    {
        get { return m_Target.position; }
    }

    /// <summary>
    /// Instance ID of the target's collider, or -1 when the target has none.
    /// </summary>
    public int targetColliderID
    {
        get { return m_Target.collider != null ? m_Target.collider.GetInstanceID() : -1; }
    }

    #endregion

    #region Unity

    protected virtual void Awake()
    {
        VisualThreat.Clear();
        AudioThreat.Clear();
        m_Target.Clear();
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

    #endregion

    #region API

    public void SetTarget(AITarget target)
    {
        m_Target = target;
    }

    public void SetTarget(AITargetType type, Collider collider, Vector3 position, float distance)
    {
        m_Target.Set(type, collider, position, distance);
    }

    public void ClearTarget()
    {
        m_Target.Clear();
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
        if (direction != Vector3.zero && Vector3.Angle(transform.forward, direction) > m_FieldOfView * 0.5f)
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

    #endregion

    #region Implementation

    private Vector3 GetEyePosition()
    {
        Enemy owner = Owner;
        if (owner != null && owner.LookAt != null)
        {
            return owner.LookAt.position;
        }

        return transform.position + Vector3.up * m_EyeHeight;
    }

    private bool HasLineOfSight(Player player)
    {
        Vector3 eye = GetEyePosition();
        Vector3 target = player.Collider != null ? player.Collider.bounds.center : player.Position + Vector3.up;
        Vector3 direction = target - eye;
        float distance = direction.magnitude;
        if (distance < 0.01f)
        {
            return true;
        }

        direction /= distance;
        Transform self = Owner != null ? Owner.transform : transform;
        Vector3 origin = eye;
        float travelled = 0f;

        for (int i = 0; i < MAX_SIGHT_STEPS; i++)
        {
            RaycastHit hit;
            if (!Physics.Raycast(origin, direction, out hit, distance - travelled, ~0, QueryTriggerInteraction.Ignore))
            {
                return true;
            }

            Transform hitTransform = hit.collider.transform;
            if (hitTransform.IsChildOf(player.transform))
            {
                return true;
            }

            if (!hitTransform.IsChildOf(self))
            {
                return false;
            }

            // The enemy's own collider: go on from where the ray leaves its bounds.
            float exit = GetBoundsExitDistance(hit.collider.bounds, origin, direction);
            if (exit <= 0f)
            {
                return false;
            }

            origin += direction * (exit + 0.01f);
            travelled += exit + 0.01f;
            if (travelled >= distance)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Distance along the ray at which it leaves the box (slab method).
    /// </summary>
    private static float GetBoundsExitDistance(Bounds bounds, Vector3 origin, Vector3 direction)
    {
        float exit = float.MaxValue;
        exit = GetSlabExit(exit, bounds.min.x, bounds.max.x, origin.x, direction.x);
        exit = GetSlabExit(exit, bounds.min.y, bounds.max.y, origin.y, direction.y);
        exit = GetSlabExit(exit, bounds.min.z, bounds.max.z, origin.z, direction.z);

        return exit == float.MaxValue ? 0f : exit;
    }

    private static float GetSlabExit(float exit, float min, float max, float origin, float direction)
    {
        if (Mathf.Abs(direction) < 1e-6f)
        {
            return exit;
        }

        float t = ((direction > 0f ? max : min) - origin) / direction;
        return Mathf.Min(exit, t);
    }

    #endregion
}
