using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// Parser of IPoker hands. Because of IPoker's xml structure, we in fact support two IPoker's handhistory types - the dedicated one
	/// and the retrieved one from its database (which is initially designed for statistics handtracker) - we call this second version
	/// "Light".
	/// </summary>
	public class ParserIpoker : IHHParser
	{
		/// <summary>
		/// Players of the hand by their nicknames.
		/// </summary>
		private readonly Dictionary<string, PlayerInHand> m_dicPlayersXmlDictionary = new Dictionary<string, PlayerInHand>();

		/// <summary>
		/// Index of the player on the button in <see cref="Players"/>.
		/// </summary>
		private int m_buttonPlayerIndex;

		public ParserIpoker(string hh)
		{
			Hh = hh;
		}

		/// <summary>
		/// Gets the raw hh string.
		/// </summary>
		public string Hh { get; set; }

		/// <summary>
		/// Gets the Room from which the hh is taken.
		/// </summary>
		public Rooms Room { get { return Rooms.IPoker; } }

		/// <summary>
		/// Gets the value indicating whether the hand from provided <see cref="Hh"/> is from this room.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the hand is from this room; otherwise, <c>false</c>.
		/// </returns>
		public bool VerifyRoom()
		{
			return Hh.StartsWith(@"<");
		}

		/// <summary>
		/// Gets the time in UTC when the hand was played.
		/// </summary>
		public DateTime DatePlayed { get; set; }

		/// <summary>
		/// Gets the bases stat data of players that played in this session.
		/// </summary>
		public List<PlayerBaseStatsData> BaseStatsDatas { get; set; }

		/// <summary>
		/// Gets the number of the game.
		/// </summary>
		public long GameNumber { get; set; }

		/// <summary>
		/// Gets the size of big blind.
		/// </summary>
		public double BBAmount { get; set; }

		/// <summary>
		/// Gets the size of small blind.
		/// </summary>
		public double SBAmount { get; set; }

		/// <summary>
		/// Gets the size of the ante.
		/// </summary>
		public double Ante { get; set; }

		/// <summary>
		/// Gets the size of the table (6-handed, 8-handed or 10-handed).
		/// </summary>
		public int TableSize { get; set; }

		/// <summary>
		/// Gets the name of the table (in fact, could be the tournament id also when the hand is a tournament one).
		/// </summary>
		public string TableName { get; set; }

		/// <summary>
		/// Gets the list of players in hand in the when they sat at the table (including those, which don't play in this hand).
		/// </summary>
		public List<PlayerInHand> Players { get; set; }

		/// <summary>
		/// Gets the list of streets in hand (i.e. one or more of Preflop, Flop, Turn or River).
		/// </summary>
		public List<StreetData> StreetDatas { get; set; }

		/// <summary>
		/// The hero's nickname.
		/// </summary>
		public string HeroName { get; set; }

		/// <summary>
		/// Gets the value indicating whether hand is tourney hand.
		/// </summary>
		public bool IsTourney { get; set; }

		/// <summary>
		/// Gets the value indicating whether this hand is an Omaha hand.
		/// </summary>
		public bool IsOmaha { get; set; }

		/// <summary>
		/// Gets the value indicating whether this is a limit poker hand.
		/// </summary>
		public bool IsLimit { get; set; }

		/// <summary>
		/// Gets the value indicating whether this is a Zoom hand.
		/// </summary>
		public bool IsZoom { get; set; }

		/// <summary>
		/// Gets the value indicating whether this is a cap hand.
		/// </summary>
		public bool IsCap { get; set; }

		/// <summary>
		/// Gets the value indicating whether this is a dynamic bounty hand.
		/// </summary>
		public bool IsDynamic { get; set; }

		/// <summary>
		/// Gets the value indicating whether this is a Pot Limit hand.
		/// </summary>
		public bool IsPotLimit { get; set; }

		/// <summary>
		/// Gets the button seat number.
		/// </summary>
		public int ButtonSeatNmb { get; set; }

		/// <summary>
		/// Gets the buy in amount.
		/// </summary>
		public double BuyIn { get; set; }

		/// <summary>
		/// Gets the currency.
		/// </summary>
		public Currencies Currency { get; set; }

		/// <summary>
		/// Gets the value indicating whether hand contains a run it twice runout.
		/// </summary>
		public bool ContainsRunItTwice { get; set; }

		/// <summary>
		/// Gets the tourney information (if the hh is for any tourney format).
		/// </summary>
		public HandTournamentInfo TournamentInfo { get; set; }

		/// <summary>
		/// Parses the light version of IPoker handhistory.
		/// </summary>
		/// <exception cref="InvalidDataException">On missing game number, invalid date or unknown action types.</exception>
		public void ParseLight()
		{
			CleanUpHandHistory();
			GameNumber = Convert.ToInt64(Hh.BetweenFirstAndNext("gamecode=\"", "\"", 0));
			if (GameNumber == 0)
			{
				throw new InvalidDataException("GameNumber == 0");
			}

			var bases = new Dictionary<string, PlayerBaseStatsData>();
			// The game's own start, not the session's <startdate> before it.
			DatePlayed = ParseDate(Hh.BetweenFirstAndNext("<startdate>", "</", Hh.IndexOf("gamecode=\"", StringComparison.Ordinal)));

			// Light mode reads only preflop (round 1) through a streaming reader, wrapped in a
			// root node so that several action elements form one document.
			using (var actions = XmlReader.Create(new StringReader(Hh.BetweenFirstAndNext("<round no=\"1\">", "</round>", 0).PackIntoRootNode())))
			{
				while (actions.Read())
				{
					if (actions.Name == @"action")
					{
						actions.MoveToAttribute("player");
						var nick = actions.Value;
						PlayerBaseStatsData player;
						if (!bases.TryGetValue(nick, out player))
						{
							bases.Add(nick, player = new PlayerBaseStatsData() { Nickname = nick });
						}
						actions.MoveToAttribute("type");
						var actType = ConvertActionTypeName(actions.Value);
						player.DidPfr = player.DidPfr || actType == ActionTypes.Raise;
						// Any preflop action other than fold or check counts as voluntarily
						// putting money in; every player who acts has a VPIP chance.
						player.DidVpip = player.DidVpip || (actType != ActionTypes.Fold && actType != ActionTypes.Check);
						player.VpipOpp = true;
					}
				}
			}

			BaseStatsDatas = bases.Values.ToList();
		}

		/// <summary>
		/// Parses the Hand from the <see cref="Hh"/>.
		/// </summary>
		/// <exception cref="InvalidDataException">On unknown action types or invalid date in the Hand History.</exception>
		public void Parse()
		{
			CleanUpHandHistory();

			XElement xHand = XDocument.Parse(Hh).Element("root");
			XElement xSession = xHand.Element("general") ?? xHand.Element("session").Element("general");

			var gameType = xSession.Element("gametype").Value;
			IsOmaha = gameType.StartsWith("Omaha");
			if (IsOmaha)
			{
				// Omaha hands are not parsed further; every other property keeps its default
				// value.
				return;
			}

			IsLimit = gameType.StartsWith("Holdem L");
			IsPotLimit = gameType.Contains("PL");
			IsTourney = xSession.Element("tournamentcurrency") != null;

			HeroName = xSession.Element("nickname").Value;
			// TableSize for tournament info is taken from this assumption too.
			TableSize = 10; // IPoker doesn't provide info about table max, so we assume by default that is a 10-max table

			var xGame = xHand.Element("game")
							 ?? xHand.Element("session").Element("game"); // if Hand was taken from database, the xml structure differs a little

			GameNumber = Convert.ToInt64(xGame.Attribute("gamecode").Value);
			TableName = xSession.Element("tablename").Value;
			// Play-money tables are recognised by the table name alone, before the currency
			// element is checked; an unknown currency code leaves Currency unchanged.
			if (TableName.Contains("(Fun)"))
			{
				Currency = Currencies.PlayMoney;
			}
			else
			{
				var tableCurrency = xSession.Element("tablecurrency");
				if (tableCurrency != null)
				{
					switch (tableCurrency.Value)
					{
						case @"EUR":
							Currency = Currencies.Euro;
							break;
						case @"USD":
							Currency = Currencies.Dollar;
							break;
						case @"GPB":
						case @"GBP":
							Currency = Currencies.Pound;
							break;
						default:
							break;
					}
				}
			}

			// Parse Buy ins
			if (IsTourney)
			{
				string buyInInfo = xSession.Element("buyin").Value;
				TournamentInfo = new HandTournamentInfo
				{
					BuyIn = buyInInfo.ReadDouble(),
					Rake = buyInInfo.ReadDouble("+"),
					Currency = buyInInfo.Substring(0, 1).ReadCurrency(),
					TableSize = TableSize,
					IsDoubleOrNothing = TableName.Contains("Double Up"),
				};
			}

			// Get the number of tourney
			if (TableName.Contains(","))
			{
				if (IsTourney)
				{
					// Tourney names end in the tournament id after the last comma, which is parsed
					// as a number below and throws if it is not numeric. Cash names keep the part
					// before the first comma, or the first word.
					TableName = TableName.FromLastToEnd(",").Trim();
				}
				else
				{
					TableName = TableName.Substring(0, TableName.IndexOf(",", StringComparison.Ordinal)).Trim();
				}
			}
			else if (TableName.Contains(" "))
			{
				TableName = TableName.Substring(0, TableName.IndexOf(" ", StringComparison.Ordinal));
			}

			if (IsTourney)
			{
				// Depends on the name trimming above having left only digits.
				TournamentInfo.TournamentId = Int64.Parse(TableName);
			}

			IsZoom = TableName.StartsWith("Speed");

			// Parse Date
			XElement xDetails = xGame.Element("general");
			DatePlayed = ParseDate(xDetails.Element("startdate").Value);

			// Parse players
			XElement xPlayers = xDetails.Element("players");

			Players = new List<PlayerInHand>();
			var foundHero = false;
			foreach (var player in xPlayers.Elements("player"))
			{
				// Cash players start as sitting out and are switched back below when they act or
				// hold cards preflop; tourney players are always treated as present.
				var p = new PlayerInHand(null) { IsSittingOut = !IsTourney };
				Players.Add(p);
				foreach (var attr in player.Attributes())
				{
					switch (attr.Name.ToString())
					{
						case "seat":
							p.SeatNmb = StringExtensions.ToInt(attr.Value);
							break;
						case "name":
						    p.Nickname = attr.Value;
							// Add throws on a duplicate nickname, and the dictionary is never
							// cleared, so each parser instance can parse only one hand.
							m_dicPlayersXmlDictionary.Add(p.Nickname, p);
							if (p.Nickname == HeroName)
							{
								foundHero = true;
								p.IsHero = true;
							}
							break;
						case "chips":
							p.InitialStacksize = attr.Value.ReadDouble();
							break;
						case "win":
							p.PotWonAtSd += attr.Value.ReadDouble();
							break;
						case "dealer":
							if (attr.Value == "1")
							{
								ButtonSeatNmb = p.SeatNmb;
								// The index is taken while the list is still being filled, so it
								// is the seat order from the xml, before any players are removed.
								m_buttonPlayerIndex = Players.IndexOf(p);
							}
							break;
						default:
							break;
					}
				}
			}

			if (!foundHero)
			{
				HeroName = null;
			}

			List<XElement> xStreets = xGame.Elements("round").ToList();
			// Parsing SITTING OUT players:
			// Parse PreFlop with any action from player = in hand and not sitting out
			XElement xPreflopStreet = GetStreet(xStreets, "1");
			foreach (var xAction in xPreflopStreet.Elements("action"))
			{
				PlayerInHand p = GetPlayer(xAction);
				p.IsSittingOut = false;
			}
			// all other players, who shows the cards in PreFlop, are also in hand
			foreach (var xCards in xPreflopStreet.Elements("cards"))
			{
				PlayerInHand p = GetPlayer(xCards);
				p.IsSittingOut = false;

				// shown cards
				// Porker doesn't show opponent's cards not shown in showdown, but instead X-ed cards
				// Also, Runed-cards - are [][][] (parenthesized)
				if (!xCards.Value.StartsWith("X") && !xCards.Value.StartsWith("["))
				{
					PocketCards pocketCards = null;
					try
					{
						string normalized = ConvertCardNames(xCards.Value);
						if (normalized != null)
						{
							pocketCards = new PocketCards(normalized);
						}
					}
					catch
					{
						pocketCards = null;
					}
					p.PocketCards = pocketCards;
				}
			}

			// Parse Streets
			StreetDatas = new List<StreetData> { new StreetData { Street = Streets.Preflop, Actions = GetActions(xPreflopStreet, Streets.Preflop).ToList() } };
			bool heroActedPreflop = HeroName != null && StreetDatas[0].Actions.Any(a => a.Nickname == HeroName);

			var flopStreet = GetStreet(xStreets, "2");
			StreetData prevStreetData = null;
			if (flopStreet != null)
			{
				StreetDatas.Add(prevStreetData = ParseStreet(flopStreet, Streets.Flop));
			}
			var turnStreet = GetStreet(xStreets, "3");
			if (turnStreet != null)
			{
				StreetDatas.Add(prevStreetData = ParseStreet(turnStreet, Streets.Turn));
			}
			var riverStreet = GetStreet(xStreets, "4");
			if (riverStreet != null)
			{
				StreetDatas.Add(ParseStreet(riverStreet, Streets.River));
			}

			// Parse antes and blinds
			var severalBigBlindsPosted = false;
			var bigBlindPosted = false;
			var heroFoundInBlinds = false;
			foreach (var xAction in GetStreet(xStreets, "0").Elements("action"))
			{
				var actionType = xAction.Attribute("type").Value;
				if (!heroFoundInBlinds && xAction.Attribute("player").Value == HeroName)
				{
					heroFoundInBlinds = true;
				}

				// Only the first ante post sets Ante; every ante action is skipped so it is never
				// taken for a blind.
				if (Ante == 0 && actionType == "15")
				{
					Ante = xAction.Attribute("sum").Value.ReadDouble();
					continue;
				}

				if (actionType == "1")
				{
					GetPlayer(xAction).PostedSmallBlindFirst = true;
					// The first small and big blind posts fix the stakes; later posts of the same
					// type only mark the player.
					if (DoubleExtensions.IsAlmostZero(SBAmount, 1e-05))
					{
						SBAmount = xAction.Attribute("sum").Value.ReadDouble();
					}
				}
				else if (actionType == "2")
				{
					if (bigBlindPosted)
					{
						severalBigBlindsPosted = true;
					}
					bigBlindPosted = true;

					var p = GetPlayer(xAction);
					p.PostedBigBlindFirst = true;
					if (DoubleExtensions.IsAlmostZero(BBAmount, 1e-05))
					{
						BBAmount = xAction.Attribute("sum").Value.ReadDouble();
					}

					// small and big blind posted together
					if (SBAmount > 0 && BBAmount > 0
						&& DoubleExtensions.IsAlmostEqual(xAction.Attribute("sum").Value.ReadDouble(), SBAmount + BBAmount, 1e-06))
					{
						p.PostedBigBlindOutOfQueue = true;
						p.PostedSmallBlindOutOfQueue = true;
					}
				}
			}

			if (!IsTourney)
			{
				// Only cash hands drop non-playing seats; tourney hands keep every seat, since
				// tourney players start with IsSittingOut false and IsNotInHand treats a player
				// posting the big blind first or acting on any street as in hand.
				Players.RemoveAll(IsNotInHand);
			}

			// When more than one big blind was posted, only the player two seats after the button
			// (or the non-button player heads-up) keeps PostedBigBlindFirst; the others are marked
			// as posting out of queue. This runs after RemoveAll so the seat arithmetic counts
			// only remaining players.
			if (severalBigBlindsPosted)
			{
				var playerOnBB = GetPlayerWhoOpenedActionOnBB();
				LinqExtensions.ForEach(Players.Where(x => x.PostedBigBlindFirst && !ReferenceEquals(x, playerOnBB)), x =>
				{
					x.PostedBigBlindFirst = false;
					x.PostedBigBlindOutOfQueue = true;
					x.PostedSmallBlindFirst = false;
				});
			}

			// The hero is kept only if posting in round 0 or acting preflop; otherwise HeroName is
			// cleared even when the nickname was found among the seated players.
			HeroName = heroFoundInBlinds || heroActedPreflop ? HeroName : null;
		}

		/// <summary>
		/// Cleans up hand history to convert it to <see cref="XDocument"/> and make it easy to parse.
		/// </summary>
		private void CleanUpHandHistory()
		{
			// A truncated session export lacks the closing tag; adding it lets XDocument.Parse
			// load it.
			if (Hh.Contains("<session")) // only full, unparsed HH
			{
				if (!Hh.Contains("</session>"))
				{
					Hh += "</session>";
				}
			}

			// Some HH don't have parent <root></root> tags, so we need to add them
			if (Hh.StartsWith("<?"))
			{
				// Drops the XML declaration before wrapping, because a declaration inside a root
				// element is invalid XML.
				Hh = Hh.Remove(0, Hh.IndexOf(">", StringComparison.Ordinal) + 1);
				Hh = Hh.PackIntoRootNode();
			}
		}

		/// <summary>
		/// Parses the date from the Hand History.
		/// </summary>
		/// <param name="str">The string with date.</param>
		/// <returns>UTC time when the hand was played.</returns>
		/// <exception cref="InvalidDataException">In case if date is invalid and can't be parsed.</exception>
		private DateTime ParseDate(string str)
		{
			DateTime dt;
			// Three layouts are tried in order; only when none matches does the parse fail with
			// the raw hand in the message.
			if (!DateTime.TryParseExact(str, "dd-MMM-yyyy H:mm:ss",
				                        CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
			{
				// Sometimes this stupid IPoker switching time format randomely, so alternative parsing is needed
				if (!DateTime.TryParseExact(str, "dd/MM/yyyy H:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
				{
					if (!DateTime.TryParseExact(str, "yyyy-MM-dd H:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
					{
						throw new InvalidDataException(string.Format("Can't parse datetime \"{0}\", \n{1}", str, Hh));
					}
				}
			}

			return dt;
		}

		/// <summary>
		/// Returns wether hero can be found in session hh.
		/// </summary>
		/// <param name="nickname">The nickname to look for.</param>
		/// <returns><c>true</c> if the player has any action in the hand; otherwise, <c>false</c>.</returns>
		private bool IsHeroCanBeFoundInSessionLog(string nickname)
		{
			return StreetDatas.SelectMany(x => x.Actions).Any(x => x.Nickname == nickname);
		}

		/// <summary>
		/// Returns the player sitting on the big blind position.
		/// </summary>
		/// <returns>Returns the player sitting on the big blind position.</returns>
		private PlayerInHand GetPlayerWhoOpenedActionOnBB()
		{
			if (Players.Count == 2)
			{
				return Players.First(x => x.SeatNmb != ButtonSeatNmb);
			}

			// Two seats after the button, wrapping once: with 6 players and the button at index 5,
			// 5 + 2 = 7 becomes index 1. If no player sits on ButtonSeatNmb, IndexOf gives -1 and
			// the search starts at index 1.
			int searchStart = LinqExtensions.IndexOf(Players, x => x.SeatNmb == ButtonSeatNmb) + 2;
			if (searchStart >= Players.Count)
			{
				searchStart = searchStart - Players.Count;
			}

			return Players[searchStart];
		}

		/// <summary>
		/// Gets the <see cref="PlayerInHand"/> from <see cref="Players"/> by nickname.
		/// </summary>
		/// <param name="nickname">The player's nickname.</param>
		/// <returns>The player with this nickname.</returns>
		private PlayerInHand GetPlayerByNick(string nickname)
		{
			return m_dicPlayersXmlDictionary[nickname];
		}

		/// <summary>
		/// Converts IPoker's card names (e.g. "S10 HA") to the common notation (e.g. "TsAh").
		/// </summary>
		private string ConvertCardNames(string cards)
		{
			return LinqExtensions.AggregateToStr(
				cards.Trim().Split(' ').Select(x => (x[1] != '1' ? x[1] : 'T').ToString() + x[0].ToString(CultureInfo.InvariantCulture).ToLower()),
				null);
		}

		/// <summary>
		/// Gets the player referenced by the "player" attribute of the xml node.
		/// </summary>
		private PlayerInHand GetPlayer(XElement xNode)
		{
			return m_dicPlayersXmlDictionary[xNode.Attribute("player").Value];
		}

		/// <summary>
		/// Gets the action type of the xml action node.
		/// </summary>
		private ActionTypes ConvertActionType(XElement xAction)
		{
			return ConvertActionTypeName(xAction.Attribute("type").Value);
		}

		/// <summary>
		/// Converts IPoker's action type code to <see cref="ActionTypes"/>.
		/// </summary>
		/// <exception cref="InvalidDataException">On unknown action type.</exception>
		private ActionTypes ConvertActionTypeName(string type)
		{
			switch (type)
			{
				case "23":
					return ActionTypes.Raise;
				case "0":
				case "9":
					return ActionTypes.Fold;
				case "3":
					return ActionTypes.Call;
				case "4":
					return ActionTypes.Check;
				case "5":
					return ActionTypes.Bet;
				case "7":
					return ActionTypes.Raise;
				default:
					throw new InvalidDataException(string.Format("Unknown action type \"{0}\" in Ipoker's handhistory\n", type));
			}
		}

		/// <summary>
		/// Gets the actions of the street ordered by their numbers.
		/// </summary>
		private IEnumerable<ActionInHand> GetActions(XElement xStreet, Streets street)
		{
			// Actions are sorted by their "no" attribute, not by document order. Type 7 is a raise
			// flagged as all-in.
			return LinqExtensions.SortBy(xStreet.Elements("action").ToList(), x => Convert.ToInt32(x.Attribute("no").Value))
				.Select(x =>
				{
					var action = new ActionInHand
					{
						Nickname = x.Attribute("player").Value,
						Type = ConvertActionType(x),
						Amount = x.Attribute("sum").Value.ReadDouble(),
						Street = street
					};
					if (x.Attribute("type").Value == "7")
					{
						action.IsAllin = true;
					}
					return action;
				});
		}

		/// <summary>
		/// Gets the board cards of the street in the common notation.
		/// </summary>
		private string GetBoardCards(XElement xStreet)
		{
			return ConvertCardNames(xStreet.Element("cards").Value);
		}

		/// <summary>
		/// Gets the round with the given number (or null).
		/// </summary>
		private XElement GetStreet(IEnumerable<XElement> elements, string no)
		{
			// Every round element must have a "no" attribute, otherwise this throws.
			return elements.FirstOrDefault(x => x.Attribute("no").Value == no);
		}

		/// <summary>
		/// Parses the postflop street with its board cards and actions.
		/// </summary>
		private StreetData ParseStreet(XElement xStreet, Streets street)
		{
			List<Card> boardCards = CardExtentions.GetCards(GetBoardCards(xStreet));
			return new StreetData
			{
				Street = street,
				Actions = GetActions(xStreet, street).ToList(),
				BoardCards = boardCards,
				BoardStreetCard = street != Streets.Flop ? boardCards.Last() : null
			};
		}

		/// <summary>
		/// Gets the value indicating whether the player doesn't take part in the hand.
		/// </summary>
		private bool IsNotInHand(PlayerInHand player)
		{
			if (player.IsSittingOut)
			{
				return true;
			}
			if (player.PostedBigBlindFirst)
			{
				return false;
			}
			return !StreetDatas.SelectMany(x => x.Actions).Any(y => y.Nickname == player.Nickname);
		}
	}
}
