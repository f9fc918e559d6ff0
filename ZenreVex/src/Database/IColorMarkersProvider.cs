using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Players' colour markers: the one a user set, or the reg/fish default.
    /// </summary>
    public interface IColorMarkersProvider
    {
        void SetMarker(NicknameRoom player, ColorMarker marker);
        ColorMarkerResult GetMarker(NicknameRoom player, GameTypeOption gametypeToCheckReg);
        ColorMarker GetMarkerSetByUser(NicknameRoom player);
        void ReloadRegFishMarkers(ConfigColorMarkers config);
    }
}
