using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell content whose font is a custom value or a saved template.
    /// </summary>
    public interface IHasTemplatableFontOptionsViewModel : IHasFontOptionsViewModel
    {
        FontOptionsViewModel FontOptions { get; }
    }
}
