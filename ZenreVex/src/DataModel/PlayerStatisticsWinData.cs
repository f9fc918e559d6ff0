/*
 * Holds one player's cash-game results as money amounts and as big-blind amounts, along with the
 * number of hands they cover. FromPlayerInHand builds a record for a single hand, and Add sums
 * such records into a running total. WinRate and EvWinRate are derived from the big-blind totals
 * and are not stored. The ProtoMember tags set the serialized layout, so renumbering them stops
 * previously stored data from reading back correctly.
 */
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataModel
{
	[ProtoContract]
	public class PlayerStatisticsWinData
	{
		private double m_dNetWon;

		/// <summary>
		/// Result the all-in adjustment points to: net won minus the player's all-in EV difference.
		/// </summary>
		private double m_dAllinEv;

		private double m_dNetWonFromHero;

		private double m_dNetWonInBB;

		private double m_dAllinEvInBB;

		private int _handsCount;

		[ProtoMember(1)]
		public double NetWon
		{
			get
			{
				return m_dNetWon;
			}
            set
            {
                m_dNetWon = value;
            }
		}

		[ProtoMember(2)]
		public double AllinEv
		{
			get
			{
				return m_dAllinEv;
			}
            set
            {
                m_dAllinEv = value;
            }
		}

		[ProtoMember(3)]
		public double NetWonFromHero
		{
			get
			{
				return m_dNetWonFromHero;
			}
            set
            {
                m_dNetWonFromHero = value;
            }
		}

		[ProtoMember(4)]
		public double NetWonInBB
		{
			get
			{
				return m_dNetWonInBB;
			}
            set
            {
                m_dNetWonInBB = value;
            }
		}

		[ProtoMember(5)]
		public double AllinEvInBB
		{
			get
			{
				return m_dAllinEvInBB;
			}
            set
            {
                m_dAllinEvInBB = value;
            }
		}

		[ProtoMember(6)]
		public int HandsCount
		{
			get
			{
				return _handsCount;
			}
            set
            {
                _handsCount = value;
            }
		}

		/// <summary>
		/// Big blinds won per 100 hands; for example, NetWonInBB 15 over 300 hands gives 15 * 100 /
		/// 300 = 5. It returns 0 when no hands are counted, so an empty record never divides by
		/// zero.
		/// </summary>
		public double WinRate
		{
			get
			{
				if (HandsCount > 0)
				{
					return (NetWonInBB * 100.0) / HandsCount;
				}
				return 0.0;
			}
		}

		public double EvWinRate
		{
			get
			{
				if (HandsCount > 0)
				{
					return (AllinEvInBB * 100.0) / HandsCount;
				}
				return 0.0;
			}
		}

		/// <summary>
		/// Adds every stored field, so totals from different batches can be merged in any order.
		/// </summary>
		public void Add(PlayerStatisticsWinData data){
			NetWon += data.NetWon;
			HandsCount += data.HandsCount;
			AllinEv += data.AllinEv;
			NetWonFromHero += data.NetWonFromHero;
			NetWonInBB += data.NetWonInBB;
			AllinEvInBB += data.AllinEvInBB;
		}

		public static PlayerStatisticsWinData FromPlayerInHand(PlayerInHand player, Hand hand)
		{
		    // Money fields are converted from the hand's currency into the configured main
		    // currency so that totals across hands share one unit.
		    double netWon = player.AmountWonInHand.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency);

			// The big-blind fields use the unconverted amounts, because they are ratios of two
			// values in the same currency. A win of 10 with an EV difference of 4 yields an
			// AllinEv of 6.
			return new PlayerStatisticsWinData
			{
				HandsCount = 1,
				NetWon = netWon,
				AllinEv =
					netWon - player.AllInEvDiff.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
				NetWonFromHero = player.AmountWonFromHero.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
				NetWonInBB = player.AmountWonInHand/hand.BBAmount,
				AllinEvInBB = (player.AmountWonInHand - player.AllInEvDiff)/hand.BBAmount
			};
		}
	}
}
