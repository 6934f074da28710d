namespace Game
{
    /// <summary>
    /// Game difficulty, declared from easy to hard (DifficultyControlledItem compares with &lt;=).
    /// DEBUG comes last: it is a stored marker meaning "use the director's inspector difficulty",
    /// never an active difficulty.
    /// </summary>
    public enum EDifficulty
    {
        Practice,
        Easy,
        Normal,
        Hard,
        DEBUG
    }
}
