namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An editor item with display conditions.
    /// </summary>
    public interface IHasDisplayOptionsViewModel
    {
        DisplayOptionsViewModel DisplayOptions { get; }
    }
}
