namespace ZenreVex.Common
{
    /// <summary>
    /// An editor item that can be marked as the selected one.
    /// </summary>
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
