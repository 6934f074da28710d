/*
 * Lists the kinds of AI command: movement, combat, death, spawning, object activation, forces,
 * waiting, decals and fear.
 */
namespace Game.Gameplay.AI
{
    public enum ECommandType
    {
        Idle,
        WalkTo,
        RunTo,
        Dead,
        Move,
        Attack,
        Despawn,
        SpawnNPC,
        Interact,
        RotateTo,
        DragNPC,
        AttackFloor,
        AddForce,
        Wait,
        SpawnDecal,
        ActivateObject,
        DeactivateObject,
        Fear
    }
}
