namespace ZenreVex.Common
{
    /// <summary>
    /// An attribute that carries one value, read through AttributesCache.
    /// </summary>
    public interface ISingleValueAttribute<T>
    {
        T Value { get; }
    }
}
