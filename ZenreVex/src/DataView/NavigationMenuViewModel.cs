using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The sessions window's menu: cash or tournament sessions.
    /// </summary>
    public class NavigationMenuViewModel : ObservableObject
    {
    }
}
