/*
 * Sets up the HUD's services by registering shared instances with Workflow, and installs the
 * factory that the replayer uses to build its HUD controller.
 */
using ZenreVex.ParseAndProcess;
using Common;
using ZenreVex.Import;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Replayer;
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
            Workflow.RegisterInstance<HudProfileProxyProvider>(new HudProfileProxyProvider());
            Workflow.RegisterInstance<IProfileForGametypeProvider>(new ProfileForGametypeProvider());
            var hudManager = new HudManager(findTableDynamic);
            Workflow.RegisterInstance<HudManager>(hudManager);
            // The same HudManager object also serves IHandsOnTableProvider requests, so both
            // registrations share its state.
            Workflow.RegisterInstance<IHandsOnTableProvider>(hudManager);
            // Each call builds a new ReplayerHudController. The editor-preview flag is set through
            // the initializer because the constructor takes no such argument.
            ReplayerService.CreateHudController = (hwnd, vm, hudProfile, isEditorsPreview) => new ReplayerHudController(hwnd, vm, hudProfile) { IsEditorsPreview = isEditorsPreview };
        }
    }
}
