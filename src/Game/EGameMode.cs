namespace Game
{
    /// <summary>
    /// Game mode chosen in the menu; Progress defers to the mode set on the GameplayDirector.
    /// </summary>
    public enum EGameMode
    {
        Normal,
        Dark,
        Progress
    }
}
