using Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The replayer's entry for other parts (the HUD editor's preview): forwards to the
    /// IReplayerService that the replayer part registers in the Workflow.
    /// </summary>
    public static class ReplayerService
    {
        public static void ShowReplayer(Hand hand, bool isDynamic, object heroName, object owner, object handsList, bool showHud, HudProfile hudProfile, bool isEditorsPreview)
        {
            Workflow.Get<IReplayerService>().ShowReplayer(hand, isDynamic, heroName, owner, handsList, showHud, hudProfile, isEditorsPreview);
        }
    }
}
