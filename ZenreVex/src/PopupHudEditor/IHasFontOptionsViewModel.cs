namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell content with a font.
    /// </summary>
    public interface IHasFontOptionsViewModel
    {
    }
}
