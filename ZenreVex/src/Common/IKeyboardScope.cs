namespace ZenreVex.Common
{
    /// <summary>
    /// A part of the editor that the editor's keyboard shortcuts (copy, cut, paste, clear) act on.
    /// </summary>
    public interface IKeyboardScope
    {
    }
}
