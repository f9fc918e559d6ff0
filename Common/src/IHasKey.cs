namespace Common
{
    /// <summary>
    /// A value that names its own key in a KeyValueRepository.
    /// </summary>
    public interface IHasKey<TKey>
    {
        TKey Key { get; }
    }
}
