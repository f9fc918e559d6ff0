namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An editor item whose display conditions a pack may hide.
    /// </summary>
    public interface IHasIsDisplayOptionsHidden
    {
        bool IsDisplayOptionsHidden { get; set; }
    }
}
