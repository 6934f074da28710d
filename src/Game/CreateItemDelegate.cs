namespace Game
{
    /// <summary>
    /// Factory a Cache calls to make a new object for the given ID.
    /// </summary>
    public delegate ICacheableObject CreateItemDelegate(string id);
}
