namespace Game.Gameplay
{
    /// <summary>
    /// Marks a player item that goes straight to storage: it is never held in the hand and gets no
    /// drop button.
    /// </summary>
    public interface IStorableItem
    {
    }
}
