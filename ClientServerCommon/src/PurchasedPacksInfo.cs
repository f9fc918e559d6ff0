using System;
using System.Collections.Generic;
using System.Linq;

using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// The packs (locked filter sets, see LockConfig) that the client has bought, each until its end date.
    /// </summary>
    [ProtoContract]
    public class PurchasedPacksInfo
    {
        [ProtoMember(1)]
        public List<PurchasedPack> Packs = new List<PurchasedPack>();

        public IEnumerable<string> GetActivePacksIds()
        {
            return this.Packs.Where(p => p.DateEnds > DateTime.Now).Select(p => p.PackId);
        }
    }

    [ProtoContract]
    public class PurchasedPack
    {
        [ProtoMember(1)]
        public string PackId;

        [ProtoMember(2)]
        public DateTime DateEnds;
    }
}
