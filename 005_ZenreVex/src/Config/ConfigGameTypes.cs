using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Model;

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

        [ProtoMember(1)]
        public List<GameTypeOption> GameTypes = new List<GameTypeOption>();

        [ProtoMember(2)]
        public List<GameTypeOption> PreviousGameTypesInHud = new List<GameTypeOption>();

        [ProtoMember(3)]
        public bool RequiresProfilesDialog;

        /// <summary>The game type with this id, or null.</summary>
        public GameTypeOption GetGameType(int id)
        {
            return GameTypes.FirstOrDefault(x => x.Id == id);
        }
    }
}
