using ZenreVex.ParseAndProcess;
using Common;
using ZenreVex.Import;
using ZenreVex.Database;
using ZenreVex.StatCalculation;
using ClientServerCommon;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
    public class HudModule
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
            // A single FindTableDynamic instance is both registered as IFindTable and given to
            // HudManager, so both share the same table lookup.
            var findTableDynamic = new FindTableDynamic();
            Workflow.RegisterInstance<IFindTable>(findTableDynamic);
            Workflow.RegisterInstance<ZoomTablesProvider>(new ZoomTablesProvider());
            Workflow.RegisterInstance<HudManager>(new HudManager(findTableDynamic));
        }
    }
}
