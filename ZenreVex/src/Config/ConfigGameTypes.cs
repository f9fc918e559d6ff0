using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// The game types the program keeps statistics and HUD profiles for, and the ones last shown in
    /// the HUD.
    /// </summary>
    [ProtoContract]
    public class ConfigGameTypes : SingleFileObject<ConfigGameTypes>
    {
        public static ConfigGameTypes I { get { return _i ?? (_i = new ConfigGameTypes().Load()); } }
        private static ConfigGameTypes _i;

        /// <summary>
        /// A new installation starts with the hands' game types (GameTypeHelper); a saved list replaces them.
        /// </summary>
        [ProtoMember(1, OverwriteList = true)]
        public List<GameTypeOption> GameTypes = GameTypeHelper.GameTypeOptions.Select(x => x.CloneByProto()).ToList();

        [ProtoMember(2)]
        public List<GameTypeOption> PreviousGameTypesInHud = new List<GameTypeOption>();

        [ProtoMember(3)]
        public bool RequiresProfilesDialog;

        /// <summary>The game type with this id, or null.</summary>
        public int GetHudProfileId(GameType gameType)
        {
            return GameTypes.FirstOrDefault(x => x.GameType.Equals(gameType))?.HudProfileId ?? 0;
        }

        public int GetPopupProfileId(GameType gameType)
        {
            return GameTypes.FirstOrDefault(x => x.GameType.Equals(gameType))?.PopupProfileId ?? 0;
        }

        public GameTypeOption GetGameType(int id)
        {
            return GameTypes.FirstOrDefault(x => x.Id == id);
        }
    }
}
