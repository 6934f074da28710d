namespace Game
{
    /// <summary>
    /// Tutorial hints; the declaration order is the order in which automatic hints are offered.
    /// </summary>
    public enum ETutorialType
    {
        Movement,
        Look,
        Crouch,
        TakeItem,
        DropItem,
        Hide
    }
}
