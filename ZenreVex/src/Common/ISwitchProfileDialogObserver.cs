using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Told by the HUD menu's profile dialog when the user picks another profile or game type
    /// for a table.
    /// </summary>
    public interface ISwitchProfileDialogObserver
    {
        void OnProfileSwitched(GameTypeOption gameType, int profileId);

        void OnGameTypeSwitched(GameTypeOption gameType, int profileId);
    }
}
