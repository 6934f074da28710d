/*
 * Hint zone kinds; None is value zero, so default(EHintZone) is None.
 */
namespace Game.Gameplay
{
    public enum EHintZone
    {
        None,
        Crouch
    }
}
