namespace Common
{
    /// <summary>
    /// Something kept under a number of its own.
    /// </summary>
    public interface IHasId
    {
        int Id { get; }
    }
}
