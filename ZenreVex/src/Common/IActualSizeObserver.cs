namespace ZenreVex.Common
{
    /// <summary>
    /// A view model that the view tells its rendered size.
    /// </summary>
    public interface IActualSizeObserver
    {
        double ActualWidth { get; set; }

        double ActualHeight { get; set; }
    }
}
