namespace Game
{
    /// <summary>
    /// Receives the item being returned, so one handler can serve many cached objects.
    /// </summary>
    public delegate void ReturnToCacheDelegate(ICacheableObject item);

    public interface ICacheableObject
    {
        string ID { get; }

        /// <summary>
        /// Метод, присваивающий кэшируемому объекту возможность себя уничтожить, или вернуть в кэш.
        /// </summary>
        ReturnToCacheDelegate ReturnToCache
        {
            // Write-only: the owner injects the handler and the object cannot read it back.
            set;
        }
    }
}
