namespace Game.Gameplay {

  using System;
  using System.Collections;
  using UnityEngine;
  using UnityEngine.AI;
  using Game.Gameplay.AI;

  /// <summary>
  /// Zombie enemy whose movement, health and targets come from the attached zombie state machine;
  /// door off-mesh links are crossed by a coroutine instead of automatically.
  /// </summary>
  public class Enemy : Agent {

    [SerializeField]
    private Transform m_LookAt;

    private HDK_AIZombieStateMachine m_AIStateMachine;
    private Coroutine m_OffMeshLinkCoroutine;

    public Transform LookAt {
      get { return m_LookAt; }
    }

    public Weapon Weapon {
      get;
      private set;
    }

    /// <summary>
    /// Reads the state machine, so it is only valid after OnInitialized has cached it.
    /// </summary>
    public override float Speed {
      get { return (m_AIStateMachine.speed); }
    }

    #region IAgent implementation

    public void Stop() {
      if (!NavMeshAgent.isActiveAndEnabled) {
        return;
      }

      NavMeshAgent.isStopped = true;
    }

    public void Resume() {
      if (!NavMeshAgent.isActiveAndEnabled) {
        return;
      }

      NavMeshAgent.isStopped = false;
    }

    /// <summary>
    /// Drops all targets first so the state machine does not steer the agent back toward an old
    /// threat after the warp.
    /// </summary>
    public void TeleportTo(Vector3 position) {
      // NOTE: the enemy won't teleport while on an OffMeshLink, because of this
      // we need to complete it.
      ClearTarget();
      if (NavMeshAgent.isOnOffMeshLink) {
        if (m_OffMeshLinkCoroutine != null) {
          // Stopping the door coroutine before completing the link keeps it from resuming on a
          // link the agent has already left.
          StopCoroutine(m_OffMeshLinkCoroutine);
          m_OffMeshLinkCoroutine = null;
        }

        NavMeshAgent.CompleteOffMeshLink();
      }

      NavMeshHit hitInfo;
      // Spawn points off the NavMesh by more than 1.5 units are ignored and the enemy stays where
      // it was.
      if (!NavMesh.SamplePosition(position, out hitInfo, 1.5f, NavMeshAgent.areaMask)) {
        return;
      }

      NavMeshAgent.Warp(hitInfo.position);
      // The transform is set as well so the position takes effect even if the agent does not move
      // the transform itself.
      NavMeshAgent.transform.position = hitInfo.position;
      // NOTE: we are disabling and enabling it so the agent can update the
      // waypoint, this is needed in case the agent was on an off-mesh link.
      NavMeshAgent.enabled = false;
      NavMeshAgent.enabled = true;
    }

    #endregion

    public void Kill() {
      m_AIStateMachine.Kill();
    }

    /// <summary>
    /// Clears both threat kinds and the current state, leaving the state machine with nothing to
    /// pursue.
    /// </summary>
    public void ClearTarget() {
      m_AIStateMachine.ClearTarget();
      m_AIStateMachine.AudioThreat.Clear();
      m_AIStateMachine.VisualThreat.Clear();
      m_AIStateMachine.ClearState();
    }

    #region IEntity implementation

    public override float Health {
      get { return (m_AIStateMachine.health); }
    }

    #endregion

    protected override void OnInitialized() {
      base.OnInitialized();
      m_AIStateMachine = GetComponent<HDK_AIZombieStateMachine>();
      // Off-mesh links must be crossed through TraverseOffMeshLink_Coroutine, which opens doors
      // first.
      NavMeshAgent.autoTraverseOffMeshLink = false;
      Weapon = Components.Find(obj => obj is Weapon) as Weapon;

      // Every noise message reaches every enemy; distance is worked out per enemy in
      // OnNoiseAppeared.
      Messages.Subscribe(MessageID.Noise.Appeared, this, OnNoiseAppeared);
    }

    protected override void OnSpawn(SpawnPoint spawnPoint) {
      base.OnSpawn(spawnPoint);
      TeleportTo(spawnPoint.Position);
    }

    protected override void OnRespawn(SpawnPoint spawnPoint) {
      base.OnRespawn(spawnPoint);
      TeleportTo(spawnPoint.Position);
    }

    protected override void OnUpdate() {
      base.OnUpdate();
      if (!NavMeshAgent.isOnOffMeshLink) {
        return;
      }

      // NOTE: this shouldn't happen, but here it is as a safeguard.
      if (m_OffMeshLinkCoroutine != null) {
        return;
      }

      m_OffMeshLinkCoroutine = StartCoroutine(TraverseOffMeshLink_Coroutine());
    }

    protected override void OnAttack() {
      base.OnAttack();
      if (Weapon == null) {
        return;
      }

      Weapon.Attack();
    }

    protected override void OnTaunt(int type) {
      base.OnTaunt(type);
      // A taunt goes straight into an attack.
      Attack();
    }

    private void OnNoiseAppeared(object sender, object data) {
      var attractivePoint = sender as IAttractivePoint;

      // The sender is cast to IAttractivePoint with no check, so only points of that type may send
      // this message.
      var collider = attractivePoint.Transform.GetComponent<Collider>();

      var noisePosition = attractivePoint.Transform.position;

      NavMeshHit hit;
      // The noise is snapped to the NavMesh within 2 units so the threat position can be reached;
      // otherwise the raw position is used.
      if (NavMesh.SamplePosition(noisePosition, out hit, 2.0f, NavMeshAgent.areaMask)) {
        noisePosition = hit.position;
      }

      float distance = Vector3.Distance(Position, noisePosition);
      m_AIStateMachine.AudioThreat.Set(AITargetType.Audio, collider, noisePosition, distance);
    }

    private IEnumerator TraverseOffMeshLink_Coroutine() {
      var data = NavMeshAgent.currentOffMeshLinkData;

      var door = data.offMeshLink.GetComponentInChildren<OpenableInteractiveObject>();
      // Links with no AI-usable door are left alone and the agent waits on the link; the handle
      // is cleared a frame later, once OnUpdate has stored it, and OnUpdate then tries again.
      if (door == null || !door.IsUsableByAI) {
        yield return null;
        m_OffMeshLinkCoroutine = null;
        yield break;
      }

      if (door.IsOpen) {
        yield return TraverseOffMeshLink(data);
      }
      else {
        // If the interaction does not finish, the coroutine is cleared (a frame later, as above)
        // so a later update can try again.
        var finished = door.Interact(this);
        if (!finished) {
          yield return null;
          m_OffMeshLinkCoroutine = null;
          yield break;
        }

        // Gives the door one second to open before the agent walks through.
        yield return new WaitForSeconds(1.0f);
        yield return TraverseOffMeshLink(data);
      }
    }

    private IEnumerator TraverseOffMeshLink(OffMeshLinkData data) {
      yield return AIUtils.TraverseOffMeshLink(this, data);
      // Clearing the handle only after traversal stops OnUpdate from starting a second coroutine
      // on the same link.
      m_OffMeshLinkCoroutine = null;
    }

    private void OnDrawGizmos() {
      if (NavMeshAgent == null) {
        return;
      }

      Gizmos.color = Color.red;
      var agentTransform = NavMeshAgent.transform;
      Gizmos.DrawLine(agentTransform.position + Vector3.up, agentTransform.position + (agentTransform.forward * 2.0f));
    }
  }
}
