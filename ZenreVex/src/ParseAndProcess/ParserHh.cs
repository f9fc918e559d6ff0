/*
 * Turns one poker hand history, held as a list of text lines in Strokes, into hand data: game
 * number, blinds and ante, seated players, per-street actions and board cards, the hero and their
 * cards, and shown cards, winnings and returned bets. Subclasses supply the room-specific getters,
 * and ParseTags supplies each room's markers and fixed line indexes. ParseLight is the quick path
 * that fills NicknameHashSet, HoleCardsIndex and the preflop base stats. Parse is the full path:
 * it sets HoleCardsIndex first and reads players before streets and summary, because action
 * reading and nickname lookups need NicknameHashSet and Players already filled. Several scans run
 * forward from HoleCardsIndex or backward from SummaryIndex, so those fields must be set before
 * those scans run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// An instance holds the state of one hand and its collections are never cleared, so
    /// GetBaseStatsDatas can run only once per instance: a second run would call baseStatsTable.Add
    /// with the same nicknames, and Dictionary.Add throws ArgumentException on a repeated key.
    /// </summary>
    public abstract class ParserHh : IHHParser
    {
        public ParseTags Tags { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParserHh(List<string> hhStrokes, ParseTags tags, SessionAdvanced logSession)
        {
            NicknameHashSet = new HashSet<string>();
            baseStatsTable = new Dictionary<string, PlayerBaseStatsData>();
            // Each marker has spaces on both sides so it matches a whole word in a summary line.
            // ContaisAmountWonAtShowDown tries the markers in this list order and stops at the
            // first one found.
            AmountWonMarkers = new List<string>() { " won ", " collected ", " wins " };

            Tags = tags;
            Strokes = hhStrokes;
            hku = logSession;
            // Room is copied from the tags, and many methods branch on it for PartyPoker,
            // PokerStars, FullTiltPoker and Pacific differences.
            Room = tags.Room;
        }

        public Rooms Room { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public DateTime DatePlayed { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public List<PlayerBaseStatsData> BaseStatsDatas { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public long GameNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public double BBAmount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public double SBAmount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public double Ante { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int TableSize { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string TableName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public List<PlayerInHand> Players { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public List<StreetData> StreetDatas { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string HeroName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Set only in Parse and only when the room has a ShownDownTag; it holds -1 when no line
        /// starts with that tag.
        /// </summary>
        public int ShowDownIndex;
        public bool IsTourney { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public bool IsOmaha { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public bool IsLimit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public bool IsZoom { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public bool IsCap { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int ButtonSeatNmb { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public bool IsDynamic { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public bool IsPotLimit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public double BuyIn { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public Currencies Currency { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public bool ContainsRunItTwice { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public HandTournamentInfo TournamentInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }

        /// <summary>
        /// Stays 0 unless Parse finds a SummaryTag. The backward scans start at SummaryIndex - 1
        /// and run while the index is above 0, so with 0 or -1 here they read nothing.
        /// </summary>
        protected int SummaryIndex;
        /// <summary>
        /// GetPlayers can overwrite entries in this list, so later readers see the shortened
        /// PokerStars tournament seat lines.
        /// </summary>
        protected List<string> Strokes;
        private readonly SessionAdvanced hku;

        /// <summary>
        /// Holds the nicknames taken from the seat lines, and ReadAction and the nickname lookups
        /// accept only names in this set. FillBaseStats removes each player once they act, so after
        /// ParseLight the set keeps only players who did not act in its window. GetPlayers adds the
        /// names back, and adding a name that is already in a HashSet does nothing.
        /// </summary>
        protected HashSet<string> NicknameHashSet;
        protected List<string> PreflopActionsStrokes;

        /// <summary>
        /// Index of the hole-cards line. GetAnte, GetStreetDatasRaiseTo, GetHeroname, FillBaseStats
        /// and ReadSeatOuts all measure from it.
        /// </summary>
        protected int HoleCardsIndex;
        /// <summary>
        /// Keyed by nickname. FillBaseStats looks players up here by the nickname found on each
        /// action line.
        /// </summary>
        protected Dictionary<string, PlayerBaseStatsData> baseStatsTable;
        protected List<string> AmountWonMarkers;

        public abstract DateTime GetDatePlayed();

        public abstract long GetGameNumber();

        public abstract string GetTableNameCash();

        public abstract string GetTableNameTourney();

        public abstract int GetTableSize();

        public abstract bool GetIsOmaha();

        public abstract bool GetIsZoom();

        public abstract bool GetIsLimit();

        public abstract HandTournamentInfo GetTournamentInfo();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool VerifyRoom()
        {
            try
            {
                // An empty Strokes list makes the indexer throw, and the catch turns that, or any
                // other exception, into false.
                return Strokes[0].StartsWith(Tags.StartingStr);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Cheap pass that reads only the game number, preflop stats and date. GetBaseStatsDatas
        /// fills NicknameHashSet and HoleCardsIndex, which later steps would otherwise see as empty
        /// or zero. A hand cut off before its end (a file the client is still writing, or a
        /// damaged one) is not complete and fails here, so it is not stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ParseLight()
        {
            if (!IsComplete())
            {
                throw new InvalidOperationException("The hand is not complete: it has no summary");
            }

            GameNumber = GetGameNumber();
            BaseStatsDatas = GetBaseStatsDatas();
            DatePlayed = GetDatePlayed();
        }

        /// <summary>
        /// A hand is complete with its summary section.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool IsComplete()
        {
            // GetSummaryIndex returns -1 when the tag is missing and never checks index 0, so a
            // summary tag on the first line also counts as incomplete.
            return GetSummaryIndex() > 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Parse()
        {
            // For PartyPoker a missing hole-cards line gives Strokes.Count, so later scans that
            // start after it find nothing. For other rooms a missing line throws before any field
            // is set.
            HoleCardsIndex = GetHoleCardsIndex();
            if (HoleCardsIndex == -1)
            {
                return;
            }

            IsOmaha = GetIsOmaha();
            // An Omaha hand stops here, so Players, StreetDatas, the blinds and every later field
            // keep their defaults.
            if (IsOmaha)
            {
                return;
            }

            PreflopActionsStrokes = GetPreflopActionStrokes();
            BBAmount = GetBBAmount();
            SBAmount = GetSBAmount();
            Ante = GetAnte();
            DatePlayed = GetDatePlayed();
            GameNumber = GetGameNumber();
            IsTourney = GetIsTourney();

            if (!IsTourney)
            {
                Currency = GetCurrency();
            }

            int seatsEndIndex = 0;
            // seatsEndIndex is the first line after the seat block, and blind posting lines are
            // searched from that point.
            Players = GetPlayers(IsTourney, out seatsEndIndex);
            ReadBlindsPosters(Players, seatsEndIndex);

            // In PartyPoker cash games, players named on "is sitting out" lines between the seat
            // block and the hole cards are dropped from Players.
            if (!IsTourney && Room == Rooms.PartyPoker)
            {
                ReadSeatOuts();
            }

            TableSize = GetTableSize();
            // Must run after GetPlayers. ReadAction ignores any line whose nickname is not in
            // NicknameHashSet, and shown cards are matched against Players.
            StreetDatas = GetStreetDatas();

            TableName = IsTourney ? GetTableNameTourney() : GetTableNameCash();

            IsZoom = GetIsZoom();
            IsLimit = GetIsLimit();

            IsCap = GetIsCap();
            IsPotLimit = GetIsPotLimit();

            List<Card> heroCards = null;
            HeroName = GetHeroname(out heroCards);
            if (heroCards != null)
            {
                // First throws InvalidOperationException when no player has HeroName. That happens
                // when the hero line names a player who was not kept, such as a cash player
                // skipped as sitting out, or when no nickname could be resolved.
                Players.First(a => a.Nickname == HeroName).PocketCards = new PocketCards(heroCards);
            }

            if (Tags.SummaryTag != null)
            {
                // SummaryIndex must be set before AnalyzeSummary and AnalyzeReturnedBets, because
                // both read from it.
                SummaryIndex = GetSummaryIndex();
                AnalyzeSummary();
            }

            // For limit games outside Pacific and PartyPoker the amounts read from the blinds line
            // are halved. For example, a BB of 4 and an SB of 2 become 2 and 1.
            if (IsLimit && Tags.Room != Rooms.Pacific && Tags.Room != Rooms.PartyPoker)
            {
                BBAmount /= 2;
                SBAmount /= 2;
            }

            if (Tags.ShownDownTag != null)
            {
                ShowDownIndex = GetShowdownIndex();
                // AnalyzeReturnedBets scans backward from SummaryIndex, not from ShowDownIndex.
                // When no summary was found it reads nothing.
                AnalyzeReturnedBets();
            }

            if (IsTourney)
            {
                // The subclass must return a non-null TournamentInfo, or the next line throws
                // NullReferenceException. The table size is copied into it so the two values
                // agree.
                TournamentInfo = GetTournamentInfo();
                TournamentInfo.TableSize = TableSize;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SpecialTournamentInfo ReadSpecialTournament(string stroke)
        {
            List<SpecialTournamentInfo> specialTournaments = SpecialTournamentsHelper.GetSpecialTournaments(Room);
            // Special tournaments are matched by their name appearing anywhere in the line. The
            // first match in the helper's list wins, and a null list gives null.
            if (specialTournaments == null) { return null; }

            return specialTournaments.FirstOrDefault(x => stroke.Contains(x.Name));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Currencies GetCurrency()
        {
            // The first currency symbol in the title line decides the result, so a title with '€'
            // before any '$' gives Euro. With no symbol, the second line is checked for Play
            // Money, and Dollar is the default.
            string str = Strokes[Tags.TitleStrokeIndex];
            for (int i = 0; i < str.Length; i++)
            {
                char word = str[i];
                if (word == '$')
                    return Currencies.Dollar;

                if (word == '€')
                    return Currencies.Euro;

                if (word == '£')
                    return Currencies.Pound;
            }

            if (IsPlayMoney())
            {
                return Currencies.PlayMoney;
            }

            return Currencies.Dollar;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool IsPlayMoney()
        {
            return Strokes[1].Contains("Play Money");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetIsCap()
        {
            // The spaces around Cap make it match a whole word, so a word such as Capped does not
            // count.
            return Strokes[Tags.TitleStrokeIndex].Contains(" Cap ");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool GetIsTourney()
        {
            return Strokes[Tags.TourneyStrokeIndex].Contains(Tags.TourneyTag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual double GetBBAmount()
        {
            // Both blinds come from the same line. Each Tags value tells ReadDouble where its
            // number starts.
            return Strokes[Tags.BlindsStrokeIndex].ReadDouble(Tags.BBAmountStartChar);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual double GetSBAmount()
        {
            return Strokes[Tags.BlindsStrokeIndex].ReadDouble(Tags.SBAmountStartChar);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual double GetAnte()
        {
            // Only the lines from the seat block up to the hole-cards line are searched, and the
            // first post-ante line gives the amount. GetRange throws ArgumentException if
            // HoleCardsIndex is below SeatsStartIndex, so HoleCardsIndex must be set first.
            foreach (var stroke in Strokes.GetRange(Tags.SeatsStartIndex, HoleCardsIndex - Tags.SeatsStartIndex))
            {
                if (stroke.Contains(Tags.PostAnteStr))
                {
                    return stroke.ReadDouble(Tags.PostAnteStr);
                }
            }

            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool GetIsPotLimit()
        {
            return Strokes[0].Contains("Pot Limit");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PlayerBaseStatsData> GetBaseStatsDatas()
        {
            var i = Tags.SeatsStartIndex;

            // At most 11 seat lines are read, and the loop stops at the first line that does not
            // start with "Seat ". If Strokes ends inside this window, the indexer throws
            // ArgumentOutOfRangeException.
            for (; i < Tags.SeatsStartIndex + 11; ++i)
            {
                string stroke = Strokes[i];

                if (!stroke.StartsWith("Seat ", StringComparison.Ordinal))
                {
                    break;
                }

                var data = new PlayerBaseStatsData();
                // The nickname is the text between the first ": " and the last " (". For example,
                // "Seat 3: p1 (1500 in chips)" gives "p1", and a nickname that itself contains "
                // (" is still read in full.
                data.Nickname = stroke.BetweenFirstAndLast(": ", " (");
                // Dictionary.Add throws ArgumentException when two seat lines carry the same
                // nickname.
                baseStatsTable.Add(data.Nickname, data);

                NicknameHashSet.Add(data.Nickname);
            }

            // i is now the first line after the seats, where FillBaseStats starts looking for the
            // hole-cards line.
            FillBaseStats(baseStatsTable, i);

            return baseStatsTable.Values.ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual List<PlayerInHand> GetPlayers(bool isTourney, out int seatsEndIndex)
        {
            List<PlayerInHand> players = new List<PlayerInHand>();

            int i;
            for (i = Tags.SeatsStartIndex; i < Tags.SeatsStartIndex + 11; ++i)
            {
                string stroke = Strokes[i];
                if (stroke.StartsWith("Seat ", StringComparison.Ordinal))
                {
                    // In PokerStars tournaments the " out of hand (moved" trailer is cut off and
                    // the shorter line is written back into Strokes. For example, "Seat 2: p1
                    // (1500 in chips) out of hand (moved ...)" becomes "Seat 2: p1 (1500 in
                    // chips)", so the stack read below finds the right parenthesis.
                    if (Room == Rooms.PokerStars && isTourney)
                    {
                        int movedPos = stroke.IndexOf(" out of hand (moved", StringComparison.Ordinal);
                        if (movedPos > 0)
                        {
                            stroke = Strokes[i] = stroke.Substring(0, movedPos);
                        }
                    }

                    bool isSittingOut = stroke.Contains("is sitting out");

                    // Sitting-out players in cash games are left out of both Players and
                    // NicknameHashSet. In tournaments they are kept and flagged with IsSittingOut.
                    if (!isTourney & isSittingOut)
                    {
                        continue;
                    }

                    // The stack is read from the last "(". The seat number is read from index 4,
                    // right after "Seat ", so "Seat 7: ..." gives 7, and the cast to int truncates
                    // any fraction.
                    PlayerInHand player = new PlayerInHand(null)
                    {
                        Nickname = stroke.BetweenFirstAndLast(": ", " ("),
                        InitialStacksize = stroke.ReadDouble(stroke.LastIndexOf("(", StringComparison.Ordinal)),
                        SeatNmb = (int)stroke.ReadDouble(4),
                        IsSittingOut = isSittingOut
                    };

                    players.Add(player);
                    NicknameHashSet.Add(player.Nickname);
                }
                else if (Room == Rooms.FullTiltPoker && stroke.StartsWith("Seats:"))
                {
                    continue;
                }
                else
                {
                    break;
                }
            }

            // seatsEndIndex is either the line that ended the block or SeatsStartIndex + 11 when
            // the window was all seat lines.
            seatsEndIndex = i;
            return players;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool GetIsTourneyFromStacksize()
        {
            for (int i = Tags.SeatsStartIndex; i < Tags.SeatsStartIndex + 11; ++i)
            {
                string stroke = Strokes[i];
                if (stroke.StartsWith("Seat ", StringComparison.Ordinal))
                {
                    // Only the first seat line decides. A stack in the last parentheses that
                    // starts with a digit, such as "(1500 in chips)", means a tournament, while
                    // "($25 in chips)" does not. With no seat line in the window,
                    // InvalidOperationException is thrown.
                    return char.IsDigit(stroke.BetweenLastAndLast("(", ")").Trim()[0]);
                }
            }

            throw new InvalidOperationException("unknown1");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ReadBlindsPosters(List<PlayerInHand> players, int seatsEndIndex)
        {
            bool firstPosterSbDetected = false;
            bool firstPosterBbDetected = false;
            // The scan runs to the end of Strokes, not only to the hole cards. The first
            // small-blind poster and the first big-blind poster get the First flags, and every
            // later poster of that blind is marked OutOfQueue. A line is tested for the
            // small-blind tag first, so a line holding both tags counts only as a small blind.
            for (int j = seatsEndIndex; j < Strokes.Count; ++j)
            {
                string stroke = Strokes[j];
                int position;
                if ((position = stroke.IndexOf(Tags.PostSmallBlindTag, StringComparison.Ordinal)) > 0)
                {
                    if (!firstPosterSbDetected)
                    {
                        // The nickname is the text before the tag minus the space in front of it.
                        // For example, "p1 posts small blind 5" with the tag at position 3 gives
                        // "p1". First throws if that nickname is not in players.
                        players.First(x => x.Nickname == stroke.Substring(0, position - 1)).PostedSmallBlindFirst = true;
                        firstPosterSbDetected = true;
                    }
                    else
                    {
                        players.First(x => x.Nickname == stroke.Substring(0, position - 1)).PostedSmallBlindOutOfQueue = true;
                    }
                }
                else if ((position = stroke.IndexOf(Tags.PostBigBlindTag, StringComparison.Ordinal)) > 0)
                {
                    if (!firstPosterBbDetected)
                    {
                        players.First(x => x.Nickname == stroke.Substring(0, position - 1)).PostedBigBlindFirst = true;
                        firstPosterBbDetected = true;
                    }
                    else
                    {
                        players.First(x => x.Nickname == stroke.Substring(0, position - 1)).PostedBigBlindOutOfQueue = true;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadSeatOuts()
        {
            // Walks backward from the line before the hole cards. It stops at the nearest "Seat "
            // line, or at index 1, since index 0 is never read. Each "is sitting out" line passes
            // its nickname to RemoveFirstIfExistst.
            int strokeIndex = HoleCardsIndex - 1;
            while (strokeIndex > 0)
            {
                var stroke = Strokes[strokeIndex];

                if (stroke.Contains("is sitting out"))
                {
                    var nickname = GetNicknameFromStart(stroke);
                    Players.RemoveFirstIfExistst(x => x.Nickname == nickname);
                    strokeIndex--;
                }
                else if (stroke.StartsWith("Seat "))
                {
                    break;
                }
                else
                {
                    strokeIndex--;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual List<StreetData> GetStreetDatas()
        {
            return GetStreetDatasRaiseTo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual string GetHeroname(out List<Card> heroCards)
        {
            // The cards always come from the first hero-cards line. If the very next line also
            // starts with the tag and names a known player, that player becomes the hero.
            // Otherwise the hero is the nickname on the first line, which can be null when no
            // known nickname is found. With no hero line, both outputs stay null.
            heroCards = null;

            for (int i = HoleCardsIndex + 1; i < Strokes.Count; ++i)
            {
                string stroke = Strokes[i];
                if (stroke.StartsWith(Tags.HeroCardsTag, StringComparison.Ordinal))
                {
                    heroCards = ReadCards(stroke);

                    if (i + 1 < Strokes.Count)
                    {
                        var nextStroke = Strokes[i + 1];
                        if (nextStroke.StartsWith(Tags.HeroCardsTag))
                        {
                            var heroName = GetNicknameFromStart(nextStroke.Remove(Tags.HeroCardsTag).Trim());
                            if (Players.Any(x => x.Nickname == heroName))
                            {
                                return heroName;
                            }
                        }
                    }

                    return GetNicknameFromStart(stroke.Remove(Tags.HeroCardsTag).Trim());
                }
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int GetSummaryIndex()
        {
            // Scans backward, so the last summary line is used. Index 0 is never checked.
            for (int i = Strokes.Count - 1; i > 0; i--)
            {
                if (Strokes[i].StartsWith(Tags.SummaryTag, StringComparison.Ordinal))
                {
                    return i;
                }
            }

            return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void AnalyzeSummary()
        {
            int strokeIndex;
            if (SummaryIndex <= 0)
            {
                return;
            }

            // After any "Seat N:" prefix is removed, each summary line that starts with a player's
            // nickname can give that player's shown cards and amount won. PotWonAtSd is assigned
            // here, so a later line for the same player replaces an earlier value.
            for (strokeIndex = SummaryIndex; strokeIndex < Strokes.Count; strokeIndex++)
            {
                var stroke = Strokes[strokeIndex];
                string withoutNickname;
                PlayerInHand player;
                if (StartsWithPlayer(stroke, out player, out withoutNickname))
                {
                    List<Card> cards;
                    if (ContainsCards(withoutNickname, out cards))
                    {
                        player.PocketCards = new PocketCards(cards);
                    }

                    double amount;
                    if (ContaisAmountWonAtShowDown(withoutNickname, out amount))
                    {
                        player.PotWonAtSd = amount;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetShowdownIndex()
        {
            // Like GetSummaryIndex, this finds the last line starting with the tag, skips index 0
            // and returns -1 when none is found.
            for (int i = Strokes.Count - 1; i > 0; i--)
            {
                if (Strokes[i].StartsWith(Tags.ShownDownTag, StringComparison.Ordinal))
                {
                    return i;
                }
            }

            return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void AnalyzeWonAndReturnedPots()
        {
            int strokeIndex;
            // Walks backward from the line before the summary and stops at the nearest showdown,
            // river or turn line. Collected amounts are added to PotWonAtSd with +=, so running
            // this twice, or after AnalyzeSummary has set a value, adds on top of that value.
            for (strokeIndex = SummaryIndex - 1; strokeIndex > 0; strokeIndex--)
            {
                var stroke = Strokes[strokeIndex];

                if (stroke.StartsWith(Tags.ShownDownTag) || stroke.StartsWith(Tags.RiverTag) || stroke.StartsWith(Tags.TurnTag))
                {
                    break;
                }

                PlayerInHand player;
                string withoutNickname;
                if (StartsWithPlayer(stroke, out player, out withoutNickname) && withoutNickname.Trim().StartsWith(Tags.CollectedFromPotTag))
                {
                    player.PotWonAtSd += withoutNickname.ReadDouble(Tags.CollectedFromPotTag.Length);
                }

                // The player is matched in the text FromFirstToEnd gives for ReturnedToTag. The
                // amount is read from just after the uncalled-bet tag at the start of the line.
                if (stroke.StartsWith(Tags.UncalledBetTag) && StartsWithPlayer(stroke.FromFirstToEnd(Tags.ReturnedToTag), out player, out withoutNickname))
                {
                    player.ReturnedBet = stroke.ReadDouble(Tags.UncalledBetTag.Length);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void AnalyzeReturnedBets()
        {
            int strokeIndex;
            // Uses the same backward window as AnalyzeWonAndReturnedPots but only sets
            // ReturnedBet. The player text is trimmed before matching, so leading spaces do not
            // stop the match.
            for (strokeIndex = SummaryIndex - 1; strokeIndex > 0; strokeIndex--)
            {
                var stroke = Strokes[strokeIndex];

                if (stroke.StartsWith(Tags.ShownDownTag) || stroke.StartsWith(Tags.RiverTag) || stroke.StartsWith(Tags.TurnTag) || stroke.StartsWith(Tags.RiverTag))
                {
                    break;
                }

                PlayerInHand player;
                string nickname;
                if (stroke.StartsWith(Tags.UncalledBetTag) && StartsWithPlayer(stroke.FromFirstToEnd(Tags.ReturnedToTag).Trim(), out player, out nickname))
                {
                    player.ReturnedBet = stroke.ReadDouble(Tags.UncalledBetTag.Length);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void AnalyzePotsWonAtSd()
        {
            int strokeIndex;
            // Uses the same backward window and adds only the collected amounts to PotWonAtSd.
            for (strokeIndex = SummaryIndex - 1; strokeIndex > 0; strokeIndex--)
            {
                var stroke = Strokes[strokeIndex];

                if (stroke.StartsWith(Tags.ShownDownTag) || stroke.StartsWith(Tags.RiverTag) || stroke.StartsWith(Tags.TurnTag) || stroke.StartsWith(Tags.RiverTag))
                {
                    break;
                }

                PlayerInHand player;
                string withoutNickname;
                if (StartsWithPlayer(stroke, out player, out withoutNickname) && withoutNickname.Trim().StartsWith(Tags.CollectedFromPotTag))
                {
                    player.PotWonAtSd += withoutNickname.ReadDouble(Tags.CollectedFromPotTag.Length);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool ContaisAmountWonAtShowDown(string stroke, out double amount)
        {
            // The first marker found decides. If the same marker appears a second time, that
            // amount is added too: a line holding " won " twice with 10 and 5 gives 15. A third
            // occurrence is ignored. With no marker, the result is false and amount is 0.
            foreach (var wonMarker in AmountWonMarkers)
            {
                int strStartIndex = stroke.IndexOf(wonMarker, StringComparison.Ordinal);
                if (strStartIndex == -1) continue;

                amount = stroke.ReadDouble(strStartIndex + wonMarker.Length);
                int strEndIndex = stroke.IndexOf(wonMarker, strStartIndex + 1, StringComparison.Ordinal);
                if (strEndIndex != -1)
                {
                    amount += stroke.ReadDouble(strEndIndex + wonMarker.Length);
                }

                return true;
            }

            amount = 0.0;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual List<StreetData> GetStreetDatasRaiseTo()
        {
            List<StreetData> streetDatas = new List<StreetData>();
            // The preflop entry always comes first, even when nothing follows the hole cards.
            var streetData = new StreetData { Street = Streets.Preflop };
            streetDatas.Add(streetData);

            var currentStreet = Streets.Preflop;
            Streets? nextStreet = Streets.Flop;

            // With HoleCardsIndex at 0 or below, only the empty preflop entry is returned.
            if (HoleCardsIndex <= 0)
            {
                return streetDatas;
            }

            for (int i = HoleCardsIndex + 1; i < Strokes.Count; ++i)
            {
                string stroke = Strokes[i];
                // A street starts only when a line begins with the tag of the expected next
                // street, so streets must appear in flop, turn, river order. GetStreetTag throws
                // for any other street value.
                if (nextStreet != null && stroke.StartsWith(GetStreetTag(nextStreet.Value)))
                {
                    streetData = new StreetData { Street = nextStreet.Value };
                    streetDatas.Add(streetData);

                    currentStreet = nextStreet.Value;
                    nextStreet = currentStreet.NextStreet();

                    // The board cards come from the last bracket group. For example, a turn line
                    // ending "[Ah Kd 2c] [7s]" gives "7s", while a flop line's only group gives
                    // three cards.
                    var cards = stroke.BetweenFirstAndNext("[", "]", stroke.LastIndexOf("[", StringComparison.Ordinal)).Replace(" ", "");
                    if (this.Tags.ToRemoveComaInCards)
                    {
                        cards = cards.Remove(",");
                    }

                    var cardsOnBoard = CardExtentions.GetCards(cards);
                    streetData.BoardCards.AddRange(cardsOnBoard);

                    // This relies on the enum order. For the turn and the river, the first card of
                    // the last group is the card newly dealt on that street.
                    if (streetData.Street > Streets.Flop)
                    {
                        streetData.BoardStreetCard = cardsOnBoard[0];
                    }
                }
                else
                {
                    // Lines that are not actions can still be showdown shows or run-it-twice
                    // markers. Shows are checked only after the current street has at least one
                    // action.
                    ActionInHand actionInHand = ReadAction(stroke);

                    if (actionInHand != null)
                    {
                        actionInHand.Street = currentStreet;
                        streetData.Actions.Add(actionInHand);
                    }
                    else
                    {
                        if (streetData.Actions.Count > 0)
                        {
                            CheckStrokeOnShowindCardsUntilSd(stroke);
                        }

                        if (stroke.StartsWith(Tags.RunItTwiceTag))
                        {
                            ContainsRunItTwice = true;
                        }
                    }
                }
            }

            return streetDatas;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void CheckStrokeOnShowindCardsUntilSd(string stroke)
        {
            List<Card> foundCards;
            // Only a show of exactly two cards sets pocket cards. The nickname is the text before
            // the last ":", and unknown names are ignored.
            if (stroke.Contains(": shows [") && ContainsCards(stroke, out foundCards))
            {
                if (foundCards.Count == 2)
                {
                    PlayerInHand player = GetPlayer(stroke.Substring(0, stroke.LastIndexOf(":", StringComparison.Ordinal)));
                    if (player != null)
                    {
                        player.PocketCards = new PocketCards(foundCards);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool WinnerAtSd(string stroke)
        {
            return stroke.Contains("and won (");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool WentToSd(string stroke)
        {
            return stroke.Contains(" mucks ") || stroke.Contains("doesn't show");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string GetActionStr(ActionTypes type)
        {
            return type.ToLongAbbrLowCaseS();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected DateTime GetDateTime(string dateStr, string format, Func<string, string> removeTimeZone, bool replaceTimezone = true)
        {
            DateTime dateTime;
            // The first attempt replaces the time-zone abbreviation and uses the format as given.
            // The second attempt strips the zone with removeTimeZone and drops " zzz" from the
            // format. If both fail, a warning with the whole hand is logged and default(DateTime)
            // is returned.
            string usingFormat = replaceTimezone ? TimeZoneHelper.ReplaceTimeZoneAbbr(dateStr) : dateStr;

            if (DateTime.TryParseExact(usingFormat, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime) ||
                DateTime.TryParseExact(removeTimeZone(dateStr).Trim(), format.Replace(" zzz", ""), CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
            {
                return dateTime;
            }

            this.hku.LogErrorUnqiue("can't parse date " + this.Room.ToAbbr() + " " + dateStr + "\n" + Strokes.AggregateToStr("\n"), "dateparse", Gurock.SmartInspect.Level.Warning);
            return dateTime;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillBaseStats(Dictionary<string, PlayerBaseStatsData> statsDatas, int startIndex)
        {
            // HoleCardsIndex is set here, which is how ParseLight gets it without calling Parse.
            HoleCardsIndex = GetHoleCardsIndex(startIndex);

            // Despite its name, LimpDetected is set by the first raise, so any call before it
            // counts as a limp. For example, with p1 calls, p2 raises, p3 calls: p1 gets DidLimp
            // and LimpOpp, p2 gets DidPfr and LimpOpp, and p3 gets DidVpip but no limp flags.
            bool LimpDetected = false;
            // Only the 14 lines after the hole cards are read. Outside PartyPoker, a summary line
            // ends the scan early.
            for (int i = HoleCardsIndex + 1; i < HoleCardsIndex + 15 && i < Strokes.Count; ++i)
            {
                string stroke = Strokes[i];
                string nickname = null;
                nickname = GetActionNickname(stroke);
                if (nickname == null)
                {
                    if (Room != Rooms.PartyPoker && stroke.StartsWith(Tags.SummaryTag, StringComparison.Ordinal))
                    {
                        return;
                    }
                    continue;
                }

                var type = GetActionWord(stroke, nickname).ToActionType();
                if (type == null)
                {
                    // A known nickname with an unrecognised action word ends the scan when only
                    // one player is left who has not acted.
                    if (this.NicknameHashSet.Count == 1) return;

                    if (this.Tags.SummaryTag != null && stroke.StartsWith(Tags.SummaryTag, StringComparison.Ordinal))
                    {
                        return;
                    }

                    continue;
                }

                // Throws KeyNotFoundException if the nickname is missing from statsDatas. In
                // ParseLight both collections are filled from the same seat lines.
                var data = statsDatas[nickname];
                if (type.Value == ActionTypes.Fold)
                {
                    data.VpipOpp = true;

                    if (!LimpDetected)
                    {
                        data.LimpOpp = true;
                    }
                }
                else if (type.Value == ActionTypes.Raise)
                {
                    data.DidPfr = true;
                    data.DidVpip = true;
                    data.VpipOpp = true;

                    if (!LimpDetected)
                    {
                        data.LimpOpp = true;
                        LimpDetected = true;
                    }
                }
                else if (type.Value == ActionTypes.Call)
                {
                    data.DidVpip = true;
                    data.VpipOpp = true;

                    if (!LimpDetected)
                    {
                        data.DidLimp = true;
                        data.LimpOpp = true;
                    }
                }
                else
                {
                    data.VpipOpp = true;
                }

                // Only each player's first preflop action is counted. Once a name is removed,
                // later lines for that player no longer resolve, and the loop ends when every
                // player has acted.
                this.NicknameHashSet.Remove(nickname);
                if (this.NicknameHashSet.Count == 0)
                {
                    break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetStreetTag(Streets street)
        {
            switch (street)
            {
                case Streets.Flop:
                    return Tags.FlopTag;

                case Streets.Turn:
                    return Tags.TurnTag;

                case Streets.River:
                    return Tags.RiverTag;

                default:
                    throw new System.Exception();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected List<string> GetPreflopActionStrokes()
        {
            // Collects the lines after the hole-cards line up to the flop line or, outside
            // PartyPoker, the summary line. Without a hole-cards line the list is empty.
            var strokes = new List<string>();
            bool isPreflop = false;

            foreach (string stroke in Strokes)
            {
                if (!isPreflop)
                {
                    if (stroke.StartsWith(Tags.HoleCardsTag))
                    {
                        isPreflop = true;
                    }
                    continue;
                }

                if (stroke.StartsWith(Tags.FlopTag))
                {
                    break;
                }

                if (Room != Rooms.PartyPoker && stroke.StartsWith(Tags.SummaryTag))
                {
                    break;
                }

                strokes.Add(stroke);
            }

            return strokes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual ActionInHand ReadAction(string stroke)
        {
            string nickname = null;
            nickname = GetActionNickname(stroke);

            // A null nickname is not contained in the set, so lines that do not start with a known
            // player return null.
            if (!this.NicknameHashSet.Contains(nickname)) return null;

            var word = GetActionWord(stroke, nickname);
            ActionTypes? actionType = word.ToActionType();
            bool isAllin = false;
            double amount = 0;

            // A PartyPoker "is" line that is not a disconnect is read as an all-in call, with the
            // amount read after "is".
            if (word == "is" && this.Room == Rooms.PartyPoker && !stroke.Contains("is disconnected"))
            {
                actionType = ActionTypes.Call;
                isAllin = true;
            }

            if (actionType == null)
            {
                return null;
            }

            // Bet and call amounts follow the last occurrence of the action word. Other action
            // types keep an amount of 0.
            if (actionType.Value == ActionTypes.Bet || actionType.Value == ActionTypes.Call)
            {
                amount = stroke.ReadDouble(stroke.LastIndexOf(word, StringComparison.Ordinal) + word.Length);
            }
            else if (actionType == ActionTypes.Raise)
            {
                if (Tags.RaiseActionAmountContansTo)
                {
                    // With RaiseActionAmountContansTo set, the raise total is read after the last
                    // "to", so "p1 raises 10 to 30" gives 30. PartyPoker and Pacific read it after
                    // the last "[" instead.
                    amount = stroke.ReadDouble((this.Room != Rooms.PartyPoker && this.Room != Rooms.Pacific) ? stroke.LastIndexOf("to", StringComparison.Ordinal) + 2 : stroke.LastIndexOf("[", StringComparison.Ordinal) + 1);
                }
                else
                {
                    amount = stroke.ReadDouble(stroke.LastIndexOf(word, StringComparison.Ordinal) + word.Length);
                }
            }

            return new ActionInHand()
            {
                Nickname = nickname,
                Amount = amount,
                Type = actionType.Value,
                IsAllin = isAllin
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetNicknameFromStart(string stroke)
        {
            if (string.IsNullOrWhiteSpace(stroke)) return null;

            // A nickname containing a space fails this lookup and falls back to prefix matching.
            // For example, "big fish calls 5" tries "big" first, then GetNicknameByCycle finds
            // "big fish".
            string nickname = stroke.Substring(0, stroke.IndexOf(" ", StringComparison.Ordinal));
            if (NicknameHashSet.Contains(nickname))
            {
                return nickname;
            }

            return GetNicknameByCycle(stroke);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual string GetActionWord(string stroke, string nickname)
        {
            return stroke.GetNextWord(nickname + " ");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual string GetActionNickname(string stroke)
        {
            // A line without any space has no nickname and gives null.
            int idx = stroke.IndexOf(" ", StringComparison.Ordinal);
            if (idx == -1)
            {
                return null;
            }

            var nickname = stroke.Substring(0, idx);
            if (NicknameHashSet.Contains(nickname))
            {
                return nickname;
            }

            return GetNicknameByCycle(stroke);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetNicknameByCycle(string stroke)
        {
            string foundKey = null;
            // Returns the first name in the set that starts the line. HashSet order is not
            // defined, so when one nickname is a prefix of another, either may be returned. No
            // match gives null.
            foreach (string key in NicknameHashSet)
            {
                if (stroke.StartsWith(key, StringComparison.Ordinal))
                {
                    foundKey = key;
                    break;
                }
            }

            return foundKey;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand GetPlayer(string nickname)
        {
            // Returns null when no player has this nickname. SingleOrDefault throws
            // InvalidOperationException if two players share it.
            return Players.SingleOrDefault(p => p.Nickname == nickname);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Card> ReadCards(string stroke)
        {
            // Cards are read from the last bracket group with spaces removed, and commas removed
            // too when the room's tags ask for it.
            if (!Tags.ToRemoveComaInCards)
            {
                return CardExtentions.GetCards(stroke.BetweenFirstAndNext("[", "]", stroke.LastIndexOf("[", StringComparison.Ordinal)).Remove(" "));
            }

            return CardExtentions.GetCards(stroke.BetweenFirstAndNext("[", "]", stroke.LastIndexOf("[", StringComparison.Ordinal)).Remove(",").Remove(" "));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool ContainsCards(string stroke, out List<Card> cards)
        {
            // Needs a "]" after the last "[" and at least 4 card characters, which is two
            // two-character cards such as "AhKd". When those checks fail, cards is null. Otherwise
            // TryReadCards decides both the result and the cards.
            int indexStart = stroke.LastIndexOf("[", StringComparison.Ordinal);
            if (indexStart != -1)
            {
                if (stroke.IndexOf("]", indexStart, StringComparison.Ordinal) > 0)
                {
                    string cardsStr = stroke.BetweenFirstAndNext("[", "]", indexStart).Remove(" ");

                    if (this.Tags.ToRemoveComaInCards)
                    {
                        cardsStr = cardsStr.Remove(",");
                    }

                    if (cardsStr.Length >= 4)
                    {
                        if (CardExtentions.TryReadCards(cardsStr, out cards))
                        {
                            return true;
                        }

                        return false;
                    }
                }
            }

            cards = null;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int GetHoleCardsIndex(int startIndex = 0)
        {
            // For PartyPoker a missing hole-cards line gives Strokes.Count. Other rooms throw
            // InvalidOperationException.
            for (int i = startIndex; i < Strokes.Count; ++i)
            {
                if (Strokes[i].StartsWith(Tags.HoleCardsTag, StringComparison.Ordinal))
                {
                    return i;
                }
            }

            if (Room == Rooms.PartyPoker)
            {
                return Strokes.Count;
            }
            else
            {
                throw new InvalidOperationException("EveryOne is sitting out in hand");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool StartsWithPlayer(string stroke, out PlayerInHand player, out string strokeWithoutNickname)
        {
            // After the "Seat N:" prefix is removed, the first player in Players order whose
            // nickname starts the line is chosen. The remaining text keeps its leading space,
            // which is why callers trim it before matching tags.
            stroke = RemoveSeatPrefix(stroke);

            player = null;
            strokeWithoutNickname = null;

            foreach (var p in Players)
            {
                if (stroke.StartsWith(p.Nickname))
                {
                    player = p;
                    strokeWithoutNickname = stroke.Remove(0, player.Nickname.Length);
                    return true;
                }
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual string RemoveSeatPrefix(string stroke)
        {
            if (stroke.StartsWith("Seat "))
            {
                // Drops everything up to and including the first ":" and trims the rest, so "Seat
                // 3: p1 showed [Ah Kd]" becomes "p1 showed [Ah Kd]".
                return stroke.Remove(0, stroke.IndexOf(":", StringComparison.Ordinal) + 1).Trim();
            }

            return stroke;
        }
    }
}
