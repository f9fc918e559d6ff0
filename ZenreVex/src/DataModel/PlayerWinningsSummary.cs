/*
 * Combines a player's cash results and tournament results into one serializable summary.
 * FromPlayerInHand turns a single hand into such a summary, filling either the tournament part or
 * the cash part depending on the hand type.
 */
using ProtoBuf;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataModel
{
	[ProtoContract]
	public class PlayerWinningsSummary
	{
		[ProtoMember(1)]
		public PlayerStatisticsWinData CashWinData { get; set; } = new PlayerStatisticsWinData();

		[ProtoMember(2)]
		public TournamentsWinData TournamentsWinData { get; set; } = new TournamentsWinData();

		/// <summary>
		/// Counts hands from both parts, since a summary may hold cash hands and tournament hands
		/// together.
		/// </summary>
		public int TotalHandsCount => this.CashWinData.HandsCount + this.TournamentsWinData.HandsCount;

        public static PlayerWinningsSummary FromPlayerInHand(PlayerInHand player, Hand hand)
		{
			var item = new PlayerWinningsSummary();
			if (hand.IsTourney)
			{
				item.TournamentsWinData.HandsCount = 1;
				if (player.TournamentInfo.LeftTournament)
				{
				    // For tournaments played for points, both prize and buy-in are recorded as 0,
				    // so they do not count as money won or spent.
				    item.TournamentsWinData.OnFinishedTournament(hand.TournamentInfo.Currency == Poker.Currencies.Points ? 0 : player.TournamentInfo.Prize,
				        hand.TournamentInfo.Currency == Poker.Currencies.Points ? 0 : hand.TournamentInfo.BuyInWithRake);
				}
				if (player.TournamentInfo.RebuyAmount > 0.0)
				{
                    item.TournamentsWinData.OnDidRebuy(player.TournamentInfo.RebuyAmount);
				}
			}
			else
			{
				item.CashWinData = PlayerStatisticsWinData.FromPlayerInHand(player, hand);
			}
			// This check runs for cash hands and tournament hands alike, so any hand with a bounty
			// credits the tournament part.
			if (player.TournamentInfo.Bounty > 0.0)
			{
                item.TournamentsWinData.AddBounty(player.TournamentInfo.Bounty, hand.TournamentInfo.BuyInWithRake);
			}
			return item;
		}
	}
}
