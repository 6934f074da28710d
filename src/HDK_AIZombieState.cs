/*
 * Base of the enemy states. A state sits on the state machine's GameObject; the machine registers
 * it by GetStateType, hands it the machine, calls OnEnterState / OnUpdate / OnExitState and
 * switches to the type OnUpdate returns. OnDestinationReached reports the target being reached or
 * left, and OnAnimatorIKUpdated forwards the animator's IK pass.
 */
using Game.Gameplay;
using UnityEngine;

public abstract class HDK_AIZombieState : MonoBehaviour
{
    /// <summary>
    /// Both references point at the same machine.
    /// </summary>
    protected HDK_AIStateMachine _stateMachine;
    protected HDK_AIZombieStateMachine _zombieStateMachine;

    public Enemy Owner
    {
        get { return _stateMachine != null ? _stateMachine.Owner : null; }
    }

    public void SetStateMachine(HDK_AIZombieStateMachine stateMachine)
    {
        _stateMachine = stateMachine;
        _zombieStateMachine = stateMachine;
    }

    public abstract AIStateType GetStateType();

    public abstract AIStateType OnUpdate();

    public virtual void OnEnterState()
    {
    }

    public virtual void OnExitState()
    {
    }

    public virtual void OnDestinationReached(bool isReached)
    {
    }

    public virtual void OnAnimatorIKUpdated()
    {
    }

    protected bool IsPlayerInLineOfSight()
    {
        return _stateMachine != null && _stateMachine.IsPlayerInLineOfSight();
    }
}
