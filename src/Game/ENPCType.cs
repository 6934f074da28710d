namespace Game
{
    /// <summary>
    /// Kind of scripted NPC; SpawnManager matches cached NPCs and prefabs by it.
    /// </summary>
    public enum ENPCType
    {
        Victim
    }
}
