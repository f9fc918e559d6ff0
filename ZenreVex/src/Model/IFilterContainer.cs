namespace ZenreVex.Model
{
    /// <summary>
    /// A model or view model that shows one filter's statistics.
    /// </summary>
    public interface IFilterContainer
    {
        int FilterId { get; set; }
    }
}
