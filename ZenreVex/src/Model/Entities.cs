using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A badge cell shows the badge's name for a player whose stats meet its condition.
    /// </summary>
    [ProtoContract]
    public class Badge : MultiEntity
    {
        [ProtoMember(1)]
        public StatisticalExpression Condition = new StatisticalExpression();

        public bool Hits(DataModel.GameTypeStatData data, System.Func<string, bool> isPackPurchased)
        {
            var value = Condition?.GetValue(data, isPackPurchased) ?? double.NaN;
            return !double.IsNaN(value) && value != 0;
        }
    }

    /// <summary>
    /// A stat of its own: the value of its expression over the player's stats.
    /// </summary>
    [ProtoContract]
    public class ExpressionStat : MultiEntity
    {
        [ProtoMember(1)]
        public StatisticalExpression Expression = new StatisticalExpression();
    }

    [ProtoContract]
    public class PlayerTypeProfile : MultiEntity
    {
    }

    /// <summary>
    /// Several players (nicknames in rooms) taken as one person in reports and sessions.
    /// </summary>
    [ProtoContract]
    public class PlayerAlias : MultiEntity, DataView.IPlayersProvider
    {
        [ProtoMember(1)]
        public System.Collections.Generic.List<Poker.NicknameRoom> Players = new System.Collections.Generic.List<Poker.NicknameRoom>();

        public System.Collections.Generic.IEnumerable<Poker.NicknameRoom> GetPlayers()
        {
            return Players;
        }
    }
}
