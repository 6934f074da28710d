/*
 * The kinds of enemy AI state; each HDK_AIZombieState reports one through GetStateType, and the
 * state machine keys its states by it.
 */
public enum AIStateType
{
    Idle,
    Alerted,
    Patrol,
    Attack,
    Pursuit,
    TargetLost,
    Taunt
}
