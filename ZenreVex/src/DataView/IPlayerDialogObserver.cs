using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Told which player or alias the user chose in the player dialog.
    /// </summary>
    public interface IPlayerDialogObserver
    {
        void OnPlayerSelected(NicknameRoom player);

        void OnPlayerAliasSelected(PlayerAlias alias);
    }
}
