using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Gives the stored hands whose statistics are not built yet.
    /// </summary>
    public interface IUnbuiltHandsProvider
    {
        IEnumerable<Hand> GetUnbuiltHands(int lastBuiltHandId);
    }
}
