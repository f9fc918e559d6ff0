namespace ZenreVex.Common
{
    /// <summary>
    /// A view model that tells when the user changed it.
    /// </summary>
    public interface IHasChangedEvent<T>
    {
        event System.Action<T> Changed;
    }
}
