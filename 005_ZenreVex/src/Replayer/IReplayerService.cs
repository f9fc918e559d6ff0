using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Shows a hand in the replayer window. The replayer part registers its implementation in the
    /// Workflow; ReplayerService forwards to it.
    /// </summary>
    public interface IReplayerService
    {
        void ShowReplayer(Hand hand, bool isDynamic, object heroName, object owner, object handsList, bool showHud, HudProfile hudProfile, bool isEditorsPreview);
    }
}
