namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Stores hands in the table handhistory: AddHandToCache gathers them, FlushCache writes them.
    /// </summary>
    public interface ISaveHandLightService
    {
        int CacheMaxSize { get; set; }

        int CacheSize { get; }

        void AddHandToCache(HandLight hand);

        void FlushCache();
    }
}
