/*
 * Drives a navmesh character other than the player. It keeps its own health, snaps to the nearest
 * navmesh point when it spawns or respawns, and plays a looping sound while spawned. Off-mesh
 * links are not crossed automatically: each update that finds the agent on a link starts one
 * coroutine, which opens an AI-usable door when needed and hands the crossing to
 * AIUtils.TraverseOffMeshLink. The handle in m_OffMeshLinkCoroutine is the shared state that
 * blocks a second attempt until the current one clears it. Death sets health to zero and either
 * flags the animator or switches to ragdoll, optionally detaching separable body parts.
 */
namespace Game.Gameplay {

  using System.Collections;
  using UnityEngine;
  using UnityEngine.AI;
  using Game.Gameplay.AI;

  public class NPC : Agent {

    [SerializeField]
    private ENPCType m_NPCType;
    [SerializeField]
    private GameplayEffect m_HitEffect;
    [SerializeField]
    private float m_MaxHealth = 1.0f;
    [SerializeField]
    private int m_PreCacheAmount = 1;
    [SerializeField]
    private AudioClip m_LoopSound;

    /// <summary>
    /// Current health, set to m_MaxHealth on respawn and on agent reset, and to zero on kill.
    /// </summary>
    private float m_Health;
    private float m_EffectTime;
    private Coroutine m_OffMeshLinkCoroutine;
    private Bodypart[] m_BodyParts;
    private AIScriptCommandManager m_ScriptManager;
    private RigidbodyDragger m_Dragger;

    public ENPCType Type {
      get { return m_NPCType; }
    }

    public bool IsScriptRunning {
      get { return m_ScriptManager != null && m_ScriptManager.IsRunning; }
    }

    public int PreCacheAmount {
      get { return m_PreCacheAmount; }
    }

    public DragPoint[] DragPoints {
      get;
      private set;
    }

    /// <summary>
    /// Both drag calls do nothing when no RigidbodyDragger was found among the active children at
    /// initialization.
    /// </summary>
    public void StartDragClosestNPC(DragPoint.EDragPoint dragType) {
      if (m_Dragger == null) {
        return;
      }

      m_Dragger.StartDragClosestNPC(dragType);
    }

    public void StopDragNPC() {
      if (m_Dragger == null) {
        return;
      }

      m_Dragger.StopDrag();
    }

    /// <summary>
    /// Returns the first drag point of the given type in DragPoints order, skipping null entries,
    /// or null when none matches.
    /// </summary>
    public DragPoint GetDragPoint(DragPoint.EDragPoint type) {
      for (int i = 0; i < DragPoints.SafeLength(); i++) {
        var point = DragPoints[i];
        if (point == null) {
          continue;
        }

        if (point.Type == type) {
          return point;
        }
      }

      return null;
    }

    #region IAgent implementation

    /// <summary>
    /// Reports zero while the navmesh agent is stopped, otherwise its configured speed rather than
    /// its current velocity.
    /// </summary>
    public override float Speed {
      get {
        return (NavMeshAgent.isStopped) ? 0.0f : NavMeshAgent.speed;
      }
    }

    #endregion

    #region IEntity implementation
    public override float Health {
      get { return (m_Health); }
    }
    #endregion

    /// <summary>
    /// Components are gathered from active children only, so parts inactive at this point are not
    /// tracked. Turning off automatic link traversal hands off-mesh links to OnUpdate.
    /// </summary>
    protected override void OnInitialized() {
      base.OnInitialized();
      m_BodyParts = GetComponentsInChildren<Bodypart>(false);
      m_ScriptManager = GetComponent<AIScriptCommandManager>();
      DragPoints = GetComponentsInChildren<DragPoint>(false);
      m_Dragger = GetComponentInChildren<RigidbodyDragger>(false);

      InitializeBodyParts();
      NavMeshAgent.autoTraverseOffMeshLink = false;
      NavMeshAgent.updatePosition = true;
      NavMeshAgent.updateRotation = true;
    }

    protected override void OnSpawn(SpawnPoint spawnPoint) {
      base.OnSpawn(spawnPoint);
      TeleportTo(spawnPoint.Position);
      StartLoopSound();
    }

    protected override void OnRespawn(SpawnPoint spawnPoint) {
      base.OnRespawn(spawnPoint);
      ResetBodyparts();
      RefillHealth();
      TeleportTo(spawnPoint.Position);
    }

    protected override void OnDespawn() {
      base.OnDespawn();
      ResetBodyparts();
      StopLoopSound();
    }

    protected override void OnUpdate() {
      base.OnUpdate();
      if (NavMeshAgent == null) {
        return;
      }

      if (!NavMeshAgent.isOnOffMeshLink) {
        return;
      }

      // NOTE: this shouldn't happen, but here it is as a safeguard.
      if (m_OffMeshLinkCoroutine != null) {
        return;
      }

      m_OffMeshLinkCoroutine = StartCoroutine(TraverseOffMeshLink_Coroutine());
    }

    protected override void ResetAgent() {
      base.ResetAgent();
      DisableRagdoll();
      RefillHealth();
    }

    /// <summary>
    /// Contact with a collider tagged Weapon starts the effect on its NPCChainSaw component, and
    /// OnCollisionExit stops it when the contact ends.
    /// </summary>
    private void OnCollisionEnter(Collision collision) {
      if (!collision.collider.CompareTag("Weapon")) {
        return;
      }

      var chainSaw = collision.collider.GetComponent<NPCChainSaw>();
      chainSaw.StartEffect();
    }

    private void OnCollisionExit(Collision collision) {
      if (!collision.collider.CompareTag("Weapon")) {
        return;
      }

      var chainSaw = collision.collider.GetComponent<NPCChainSaw>();
      chainSaw.StopEffect();
    }

    /// <summary>
    /// Without ragdoll only the animator's Dead flag is set; body parts are separated only when
    /// ragdoll is used as well.
    /// </summary>
    protected override void OnKill(bool useRagdoll, bool removeBodyparts) {
      base.OnKill(useRagdoll, removeBodyparts);
      m_Health = 0.0f;

      if (!useRagdoll) {
        Animator.SetBool("Dead", true);
        return;
      }

      EnableRagdoll();

      if (!removeBodyparts) {
        return;
      }

      SeparateBodyParts();
    }

    /// <summary>
    /// Both hands are pulled to one point half a unit along the world forward and up axes from the
    /// NPC's position, so an NPC at (2, 0, 3) reaches for (2, 0.5, 3.5) whichever way it faces.
    /// </summary>
    private void OnAnimatorIK(int layerIndex) {
      if (Animator == null) {
        return;
      }

      Animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1.0f);
      Animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1.0f);

      var targetPos = this.Position + Vector3.forward * .5f + Vector3.up * .5f;
      Animator.SetIKPosition(AvatarIKGoal.LeftHand, targetPos);
      Animator.SetIKPosition(AvatarIKGoal.RightHand, targetPos);
    }

    private void RefillHealth() {
      m_Health = m_MaxHealth;
    }

    /// <summary>
    /// Snaps to the closest navmesh point within 1.5 units that the agent's area mask allows; if
    /// there is none, the NPC stays where it is.
    /// </summary>
    private void TeleportTo(Vector3 position) {
      NavMeshHit hitInfo;
      if (!NavMesh.SamplePosition(position, out hitInfo, 1.5f, NavMeshAgent.areaMask)) {
        return;
      }

      NavMeshAgent.Warp(hitInfo.position);
      transform.position = hitInfo.position;

      // NOTE: we are disabling and enabling it so the agent can update the
      // waypoint, this is needed in case the agent was on an off-mesh link.
      NavMeshAgent.enabled = false;
      NavMeshAgent.enabled = true;
    }

    private IEnumerator TraverseOffMeshLink_Coroutine() {
      var data = NavMeshAgent.currentOffMeshLinkData;

      // An attempt that ends at once waits a frame first, so the handle is cleared after
      // OnUpdate has stored it and a later update can try again.
      var door = data.offMeshLink.GetComponentInChildren<OpenableInteractiveObject>();
      if (door == null || !door.IsUsableByAI) {
        yield return null;
        m_OffMeshLinkCoroutine = null;
        yield break;
      }

      // An open door needs no interaction, and the link is crossed straight away.
      if (door.IsOpen) {
        yield return TraverseOffMeshLink(data);
        yield break;
      }
      else {
        // A closed door that refuses the interaction ends the attempt; OnUpdate retries.
        var interacted = door.Interact(this);
        if (!interacted) {
          yield return null;
          m_OffMeshLinkCoroutine = null;
          yield break;
        }
      }

      // Runs after the door was just opened: it is traversed once with no wait.
      yield return TraverseOffMeshLink(data);
    }

    /// <summary>
    /// Clears the handle only after AIUtils.TraverseOffMeshLink finishes, so OnUpdate starts no new
    /// attempt during the crossing.
    /// </summary>
    private IEnumerator TraverseOffMeshLink(OffMeshLinkData data) {
      yield return AIUtils.TraverseOffMeshLink(this, data);
      m_OffMeshLinkCoroutine = null;
    }

    /// <summary>
    /// Walks the array from last to first and hands this NPC to each non-null part.
    /// </summary>
    private void InitializeBodyParts() {
      var iterations = m_BodyParts.SafeLength();

      while (iterations-- > 0) {
        var part = m_BodyParts[iterations];
        if (part == null) {
          continue;
        }

        part.Initialize(this);
      }
    }

    /// <summary>
    /// Only parts that are SeparableBodypart instances are detached; all other parts are skipped.
    /// </summary>
    private void SeparateBodyParts() {
      var iterations = m_BodyParts.SafeLength();
      while (iterations-- > 0) {
        var part = m_BodyParts[iterations] as SeparableBodypart;
        if (part == null) {
          continue;
        }

        part.Separate();
      }
    }

    private void ResetBodyparts() {
      foreach (var bodyPart in m_BodyParts) {
        bodyPart.ResetToDefault();
      }
    }

    private void StartLoopSound() {
      if (Audio == null) {
        return;
      }

      if (m_LoopSound == null) {
        return;
      }

      Audio.PlayClip(m_LoopSound, isLoop: true);
    }

    /// <summary>
    /// Clearing loop and clip before Stop leaves the source with nothing to replay.
    /// </summary>
    private void StopLoopSound() {
      if (Audio == null) {
        return;
      }

      Audio.loop = false;
      Audio.clip = null;
      Audio.Stop();
    }
  }
}
