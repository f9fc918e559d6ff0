using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Turns a helper program's whole-hand message into a live hand.
    /// </summary>
    public interface IDynamicHandHelper
    {
        Hand OnReceived(string msg);

        string GetHandDynamicId(string msg);
    }
}
