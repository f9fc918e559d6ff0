namespace ZenreVex.Common
{
    /// <summary>
    /// An entity known by its integer id.
    /// </summary>
    public interface IHasId
    {
        int Id { get; set; }
    }
}
