/*
 * Holds one parsed poker hand and, in Process, turns its seats, blinds and per-street action lists
 * into derived statistics on the hand, on each player and on each action. Process returns at once
 * if IsProcessed is already set. Otherwise it sorts players by seat, assigns positions, and
 * records each player's starting stack and forced investment in a per-nickname CurrentActionData
 * map. It then walks StreetDatas in order, replaying every action against that map and a running
 * pot to fill sizing, stack and position figures. Afterwards it derives uncalled bets, end stacks,
 * next-hand estimates, rake shares, tournament places and prizes, and, when players went all in
 * before the river with known cards, side pots and all-in EV. The remaining methods look up
 * players, streets and actions, or trim StreetDatas so a hand can be replayed up to a point.
 */
#pragma warning disable 169
#pragma warning disable 649

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.Poker;
using Common;
using DynamicAttribute = ZenreVex.Common.DynamicAttribute;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Members are tagged Initial, Dynamic or Final. LogInitialState logs the members tagged
    /// Initial, and most Final members are computed near the end of Process.
    /// </summary>
    public class Hand
    {
        /// <summary>
        /// Process adds one for each player who is not sitting out, or for every player in a
        /// tournament. It does not reset the value first. The same count is passed to IsInPosition
        /// when position flags are computed.
        /// </summary>
        [Dynamic] public int ActivePlayersCount { get; set; }

        /// <summary>
        /// Process sets this to the number of players who still have chips or who rebought in a
        /// tournament, and to Players.Count in cash games. Next-hand positions are only estimated
        /// for every player when it equals Players.Count.
        /// </summary>
        public int EstimatedActivePlayersCountInNextHand { get; set; }

        [Initial] public Currencies Currency { get; set; }

        [Initial] public double Ante { get; set; }

        [Initial] public double BBAmount { get; set; }

        /// <summary>
        /// Process appends the card abbreviations of each street in order. Side-pot boards for
        /// all-in EV are prefixes of this string.
        /// </summary>
        [Dynamic] public string Board { get; set; }

        [Initial] public int ButtonSeatNmb { get; set; }

        [Initial] public double CapAmount { get; set; }

        [Initial] public double Chipsum { get; set; }

        [Initial] public DateTime DatePlayed { get; set; }

        /// <summary>
        /// Sum of every player's PotWonAtSd divided by BBAmount, rounded once after the last player
        /// has been added.
        /// </summary>
        [Final] public double FinalPotSizeInBB { get; set; }

        /// <summary>
        /// Sum of every player's PotWonAtSd. The all-in rake share and AmountWonFromHero use it as
        /// a divisor.
        /// </summary>
        [Final] public double FinalPotSize { get; set; }

        [Initial] public long GameNumber { get; set; }

        /// <summary>
        /// Reads through GameTypeOption, so it fails when that is null. Process rejects a null
        /// GameTypeOption before doing any work.
        /// </summary>
        [Initial]
        public GameType GameType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GameTypeOption.GameType; }
        }

        [Initial] public GameTypeOption GameTypeOption { get; set; }

        /// <summary>
        /// Process fills this once per player with Add, so a duplicate nickname makes Process
        /// throw. An entry is true only when a reg helper was passed and the player is either
        /// HeroPlayerByConfig or reported as reg by the helper. With a null helper, every entry is
        /// false.
        /// </summary>
        [Initial] [Converter(typeof (DictionaryLogConverter<string, bool>))] public Dictionary<string, bool> DicNickname_IsReg = new Dictionary<string, bool>();

        [LogIgnore] public string HH { get; set; }

        [Initial] public bool HasHero { get; set; }

        [Initial] public bool HasKnownCards { get; set; }

        [Dynamic] public bool HasShowDown { get; set; }

        /// <summary>
        /// Supplied from outside this class. HeroPlayerByConfig falls back to it when no hero name
        /// is configured for the room.
        /// </summary>
        [Initial] public PlayerInHand HeroPlayer { get; set; }

        /// <summary>
        /// Process sets this to the seated player whose nickname matches the room's configured hero
        /// name, or to HeroPlayer when no name is configured. It is null when the configured name
        /// is not seated.
        /// </summary>
        [Initial] public PlayerInHand HeroPlayerByConfig;

        [Initial] public PlayerInHand HeroPlayerSitOuted;

        /// <summary>
        /// Set in Process from the seated player whose nickname equals Heroname.
        /// </summary>
        [Initial] public Positions HeroPosition { get; set; }

        [Initial] public string Heroname { get; set; }

        /// <summary>
        /// The hero's position moved on by one hand using the current player count.
        /// </summary>
        [Final] public Positions HerosPositionInNextHand { get; set; }

        [Initial] public int IdInDatabase { get; set; }

        [Initial] public bool IsCap { get; set; }

        [Initial] public bool IsDynamic { get; set; }

        [Initial] public bool IsPartial { get; set; }

        [Initial] public bool IsLimit { get; set; }

        [Initial] public bool IsPotLimit { get; set; }

        [Initial] public bool IsOmaha { get; set; }

        [Dynamic] public bool IsProcessed { get; set; }

        [Initial] public bool IsTourney { get; set; }

        [Initial] public bool IsZoom { get; set; }

        [Dynamic] public ActionInHand LastAction { get; set; }

        [Dynamic] public Streets LastStreet { get; set; }

        [Dynamic] public Streets LastStreetWithAction { get; set; }

        /// <summary>
        /// Process sets this to the antes of every seated player plus both blinds. Example: 6
        /// players, ante 0.1, SB 0.5 and BB 1 give M = 2.1. Stacks and amounts expressed "InM"
        /// divide by this value.
        /// </summary>
        [Initial] public double M { get; set; }

        /// <summary>
        /// Process sorts this list by seat number, ascending. Position offsets and the index-based
        /// button search both depend on that order.
        /// </summary>
        [Initial] [Converter(typeof (ListLogConverter))] public List<PlayerInHand> Players { get; set; }

        /// <summary>
        /// Players are added in the order they fold during Process.
        /// </summary>
        [Converter(typeof (ListLogConverter))] [Dynamic] public List<PlayerInHand> FoldedPlayers = new List<PlayerInHand>();

        /// <summary>
        /// Number of players still in the per-nickname map after all streets. HasShowDown is true
        /// when it exceeds one.
        /// </summary>
        [Dynamic] public int PlayersLeftCount;
        /// <summary>
        /// Takes the position of the first Raise seen on any street. Bets do not set it.
        /// </summary>
        [Dynamic] public Positions? PositionOfFirstRaiser;

        [Initial] public Rooms Room { get; set; }

        [Initial] public double SBAmount { get; set; }

        /// <summary>
        /// Fixed at twice the big blind.
        /// </summary>
        [Initial] public double BigBetAmount { get { return 2*BBAmount; } }

        /// <summary>
        /// Process walks this list in order and treats an empty list, or a first street without
        /// actions, as the initial state. GetStreetData relies on the list order to pick a street
        /// by index.
        /// </summary>
        [LogIgnore] public List<StreetData> StreetDatas { get; set; }

        [Initial] public IntPtr TableHwnd { get; set; }

        [Initial] public string TableName { get; set; }

        [Initial] public int TableSize { get; set; }

        [Initial] public string TableTitle { get; set; }

        [Dynamic] public bool SomebodyDidVip { get; set; }

        [Final] public bool ContainsRunItTwice { get; set; }

        [Dynamic] public bool IsInInitialState { get; set; }

        public bool IsStartupDynamicHand { get; set; }

        /// <summary>
        /// In tournaments, Players.Count minus the players whose end stack is below 0.001.
        /// Otherwise it is Players.Count.
        /// </summary>
        [Final] public int EstimatedPlayersCountInNextHand { get; set; }

        [Initial] public bool SomebodyPostedBbOutOfQueue { get; set; }

        [Initial] public PlayerInHand PlayerOnBB { get; set; }

        [Initial] public bool IsFishOnBb { get; set; }

        [Initial] public bool IsFishOnSb { get; set; }

        [Initial] public SideSoftware SideSoftware { get; set; }

        public DynamicMessagesSequence DynamicMessage;

        /// <summary>
        /// Process picks the player with the largest Positions value, which is the largest offset
        /// from the big blind in the position numbering.
        /// </summary>
        [Initial] public PlayerInHand FirstPlayerToAct { get; set; }

        [Final] public bool HasAllinComparison { get; set; }

        [Final] public double Rake { get; set; }

        [Final] public HandTournamentInfo TournamentInfo { get; set; }

        [Final] public int TableNumber { get; set; }

        /// <summary>
        /// True only for PokerStars three-handed tournament hands.
        /// </summary>
        public bool IsSpinNGo { get { return Room == Rooms.PokerStars && TableSize == 3 && IsTourney; } }

        /// <summary>
        ///     обработка Hand
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Process(IRegHelper iRegHelper)
        {
            if (IsProcessed) return;

            try
            {
                // A single player would leave no opponent for the Max calls over other players
                // that follow.
                if (Players.Count == 1) throw new InvalidOperationException("Players.Count == 1");
                if (GameTypeOption == null) throw new InvalidOperationException("GameTypeOption is null");

                #region проверки

                if (IsProcessed) throw new InvalidOperationException("Trying to process processed hand");

                #endregion

                if (!IsDynamic)
                {
                    // Only hands parsed from complete history have their time shifted for the
                    // room; dynamic hands keep DatePlayed as given.
                    DatePlayed = TimeShiftHelper.GetShifted(DatePlayed, Room);
                }

                M = (Players.Count*Ante + BBAmount + SBAmount).RoundDeviation();
                // A capped table limits effective stacks to 20 big blinds, for example BB 2 gives
                // 40. Uncapped tables use double.MaxValue so every Min against it passes the stack
                // through.
                CapAmount = (IsCap ? BBAmount*20 : double.MaxValue).RoundDeviation();

                Players.Sort(new ComparerLamda<PlayerInHand>(x => x.SeatNmb, x => x.SeatNmb.GetHashCode(), true)); //Players in order of seats(asc)

                if (Room == Rooms.PartyPoker && !IsDynamic && !IsPartial && !IsTourney && StreetDatas != null &&
                    StreetDatas.Count > 0)
                {
                    // For complete PartyPoker cash hands, drops seated entries that neither posted
                    // a blind first nor appear in the preflop actions, before positions are
                    // counted.
                    Players.RemoveAll(x => !x.PostedBigBlindFirst && !x.PostedSmallBlindFirst &&
                        !StreetDatas.First().Actions.Any(y => y.Nickname == x.Nickname));
                }

                // Positions are computed for parsed hands and always for PartyPoker. Dynamic hands
                // of other rooms keep the positions they arrived with.
                if (!IsDynamic || Room == Rooms.PartyPoker)
                {
                    // Despite its name, this index marks the big-blind seat, from which every
                    // position offset is counted.
                    var buttonIndex = 0;

                    if (Room == Rooms.PartyPoker)
                    {
                        // PartyPoker gives the button seat, so the big blind is found two players
                        // past it, or one player heads-up, wrapping around the seat order.
                        var buttonPosition = Players.IndexOf(f => f.SeatNmb == ButtonSeatNmb);

                        if (Players.Count > 2)
                        {
                            buttonIndex = buttonPosition + 2;
                        }
                        else
                        {
                            buttonIndex = buttonPosition + 1;
                        }

                        if (buttonIndex >= Players.Count)
                        {
                            buttonIndex -= Players.Count;
                        }
                    }
                    else
                    {
                        // Other rooms mark the big blind directly through the player who posted it
                        // first.
                        buttonIndex = Players.IndexOf(x => x.PostedBigBlindFirst);
                    }

                    for (var i = 0; i < Players.Count; i++)
                    {
                        var player = Players[i];
                        player.PositionIndex = i;
                        // The offset runs downward in seat order from the big-blind index and
                        // wraps around. Example with 6 players and index 3: i=3→1, i=2→2, i=1→4,
                        // i=0→8, i=5→16 (shift 6+3−5=4), i=4→32.
                        player.Position = (buttonIndex - i >= 0)
                            ? (Positions)(1 << (buttonIndex - i))
                            : (Positions)(1 << (Players.Count + buttonIndex - i));

                        // PartyPoker tournament histories get the blind-posting flags from the
                        // computed position, because the later stack and uncalled-bet steps read
                        // them.
                        if (Room == Rooms.PartyPoker && IsTourney)
                        {
                            if (player.Position == Positions.BB)
                            {
                                Players[i].PostedBigBlindFirst = true;
                            }
                            else if (player.Position == Positions.SB)
                            {
                                Players[i].PostedSmallBlindFirst = true;
                            }
                        }
                    }
                }

                var heronameInConfig = ConfigRooms.I.GetHeroname(Room);
                // An empty or whitespace configured name means the parsed HeroPlayer is used
                // instead.
                HeroPlayerByConfig = string.IsNullOrWhiteSpace(heronameInConfig)
                    ? HeroPlayer
                    : Players.FirstOrDefault(x => x.Nickname == heronameInConfig);
                // Per-nickname running state for the replay: remaining stack, bet on the current
                // street and stack at the street's start. Players are removed when they fold, and
                // on PartyPoker postflop when they never put money in voluntarily.
                var curData = new Dictionary<string, CurrentActionData>();
                // Positions of players still in the hand. Folds remove entries, and the
                // in-position checks for each action compare against what remains.
                var positionsLeft = new List<Positions>();

                foreach (var player in Players)
                {
                    #region определение начального стека

                    // Forced money before any action: BBAmount for the big blind, SBAmount for the
                    // small blind only if that player posted it first, plus the ante.
                    var inv = ((player.Position == Positions.BB
                        ? BBAmount
                        : player.Position == Positions.SB && player.PostedSmallBlindFirst ? SBAmount : 0) + Ante).RoundDeviation();

                    if (player.IsCardsKnown)
                    {
                        HasKnownCards = true;
                        player.PreflopCardsNmb = player.PocketCards.GetPreflopCellNmb();
                    }

                    player.ActionStamps = new Dictionary<Streets, string>();
                    player.IsHero = player.Nickname == Heroname;
                    if (player.IsHero)
                    {
                        HeroPosition = player.Position;
                        // The next-hand position uses the current player count, whether or not
                        // someone busts.
                        HerosPositionInNextHand = HeroPosition.GetNextPosition(Players.Count);
                    }

                    // Lookups of this dictionary later assume every nickname that acts was
                    // registered here.
                    DicNickname_IsReg.Add(player.Nickname, iRegHelper != null && (player == HeroPlayerByConfig || iRegHelper.IsReg(player.Nickname, Room, GameTypeOption)));
                    // Starting values that the street replay overwrites: LastSeenStreet advances
                    // with each street a player is still in, and LastActionStreet becomes the
                    // street of the player's latest action.
                    player.LastActionStreet = Streets.River;
                    player.LastSeenStreet = Streets.Preflop;

                    if (player.PostedBigBlindOutOfQueue)
                    {
                        SomebodyPostedBbOutOfQueue = true;
                    }

                    if (player.Position == Positions.BB)
                    {
                        PlayerOnBB = player;
                    }

                    positionsLeft.Add(player.Position);

                    // Out-of-queue posts add to the investment and reduce the stack. Only the
                    // big-blind post counts toward the street bet; the out-of-queue small blind is
                    // subtracted below as dead money.
                    if (player.PostedBigBlindOutOfQueue)
                        inv += BBAmount;
                    if (player.PostedSmallBlindOutOfQueue)
                        inv += SBAmount;

                    // Example: SB player with stack 100, ante 0.1 and SB 0.5 has inv 0.6, giving
                    // Stacksize 99.4, BetAmount 0.5 and InitialStacksizeOnStreet 99.9.
                    curData.Add(player.Nickname, new CurrentActionData
                    {
                        Player = player,
                        Stacksize = (player.InitialStacksize - inv).RoundDeviation(),
                        BetAmount = (inv - Ante - (player.PostedSmallBlindOutOfQueue ? SBAmount : 0)).RoundDeviation(),
                        InitialStacksizeOnStreet = (player.InitialStacksize - Ante).RoundDeviation()
                    });
                    player.InvestmentInHand = inv;

                    #endregion

                    player.InitialStacksizeInBB = (player.InitialStacksize/BBAmount).RoundDeviation();
                    // Both ratios divide the starting stack, including the ante, by BBAmount and
                    // by M.
                    player.InitialStacksizeInM = (player.InitialStacksize/M).RoundDeviation();

                    //Если в турнире, то игроки со стоящим стеком считаются сидящими за столом
                    if (!player.IsSittingOut || IsTourney)
                    {
                        ActivePlayersCount++;
                    }

                    Chipsum += player.InitialStacksize;
                }

                // WithMaxValue over Positions picks the player with the largest offset from the
                // big blind.
                FirstPlayerToAct = Players.WithMaxValue(x => x.Position);
                FirstPlayerToAct.IsFirstToActInHand = true;

                // foldSum is the pot used for sizing, with each finished street's approximate rake
                // taken off. noFoldSum collects only the current street and is reset after each
                // street, so the rake helper sees the street's own money.
                var foldSum = M;
                var noFoldSum = M;
                // Nicknames that have made at least one non-fold action and have not folded since.
                var nonFolder = new HashSet<string>();
                // Every action so far per nickname, across streets, used to link each action to
                // the same player's previous one.
                var playersActions = new Dictionary<string, List<ActionInHand>>();

                IsInInitialState = StreetDatas.Count == 0 || StreetDatas[0].Actions.Count == 0;
                // These flags turn false once the parsed hero, or the configured hero, folds. Each
                // action records whether that player was still in the hand when it happened.
                var anyHeroAction = HasHero;
                var anyHeroByConfigAction = HeroPlayerByConfig != null;

                // Preflop raise chain: the first raise is an open, the second a 3-bet, and any
                // later raise sets haveFourBet.
                var isAnyRaisePreflop = false;
                var isAny3betPreflop = false;
                var haveFourBet = false;

                foreach (var streetData in StreetDatas)
                {
                    LastStreet = streetData.Street;

                    if (streetData.BoardCards != null)
                    {
                        Board += streetData.BoardCards.AggregateToStr(x => x.Abbreviation);
                    }

                    // Exactly two players left in the map at the flop marks all of them as
                    // heads-up on the flop.
                    if (streetData.Street == Streets.Flop && curData.Count == 2)
                    {
                        curData.ForEach(x => x.Value.Player.WasHuOnFlop = true);
                    }

                    if (streetData.Street != Streets.Preflop)
                    {
                        curData.ForEach(x => x.Value.Player.LastSeenStreet = streetData.Street);
                    }

                    // When every preflop action is a fold, PlayersCount gets one extra. The
                    // per-action count below only counts players who acted, so the player who
                    // never had to act would be missing.
                    if (streetData.Street == Streets.Preflop && streetData.Actions.All(x => x.Type == ActionTypes.Fold))
                    {
                        streetData.PlayersCount++;
                    }

                    // A street with no actions changes no stacks or pot. In dynamic mode, the
                    // previous street's last action learns who acts next: the non-folded player
                    // furthest from the button by DistanceToBtn.
                    if (streetData.Actions.Count == 0)
                    {
                        //заполнение данных конца улицы
                        if (IsDynamic && streetData.Street != Streets.Preflop)
                        {
                            var prevData = StreetDatas.PreviousTo(streetData);
                            if (prevData.Actions.Count > 0)
                            {
                                prevData.Actions.Last().NextPlayerToAct = Players.Where(x => !x.IsFolded).WithMaxValue(x => x.Position.DistanceToBtn());
                            }
                        }

                        continue;
                    }

                    LastStreetWithAction = streetData.Street;
                    var playersTakedPartInHand = new List<string>();

                    streetData.InitialPot = foldSum;
                    streetData.InitialPotInBB = (foldSum/BBAmount).RoundDeviation();
                    var currentStreet = streetData.Street;

                    streetData.InitialPot = foldSum;

                    // Postflop streets measure effective stacks from what is left after earlier
                    // streets, not from the hand's start.
                    if (streetData.Street != Streets.Preflop)
                    {
                        foreach (var keyValue in curData)
                        {
                            keyValue.Value.InitialStacksizeOnStreet = keyValue.Value.Stacksize;
                        }
                    }

                    // PartyPoker postflop drops players who never put money in voluntarily from
                    // the running map, so they no longer count as opponents.
                    if (Room == Rooms.PartyPoker && streetData.Street != Streets.Preflop)
                    {
                        foreach (var player in Players.Where(player => !player.DidVpip))
                        {
                            curData.RemoveIfExists(player.Nickname);
                        }
                    }

                    var isCallers = false;
                    ActionInHand lastActionWhichFoldNotEq = null;
                    var anyNonFoldHappened = false;
                    // Preflop the blinds are already a bet to face, so an all-in there is judged
                    // as a call or raise rather than a bet. The largest bet starts at one BB.
                    var isRaiserOrCaller = streetData.Street == Streets.Preflop;
                    var maxBetAmount = streetData.Street == Streets.Preflop ? BBAmount : 0;
                    // Size of the last full raise increment. With maxBetAmount it gives the
                    // no-limit minimum raise-to.
                    var maxBetAmountFullRO = streetData.Street == Streets.Preflop ? BBAmount : 0;

                    // Bets and raises on the current street. The limit branch blocks further
                    // raises once four have been made.
                    var raiseOrBetCount = 0;

                    // Concatenated short codes of the preflop actions so far. The first preflop
                    // action gets null.
                    string previousActionStamp = null;

                    for (var i = 0; i < streetData.Actions.Count; i++)
                    {
                        var action = streetData.Actions[i];
                        if (action.Type != ActionTypes.Fold)
                        {
                            SomebodyDidVip = true;
                        }

                        LastAction = action;
                        var actionPlayerCurData = curData[action.Nickname];

                        #region Определение Возможных размеров ставки/рейза

                        action.IsHero = HasHero && action.Nickname == Heroname;
                        action.IsHeroLeftInHand = anyHeroAction;

                        if (action.IsHero && action.Type == ActionTypes.Fold)
                        {
                            anyHeroAction = false;
                        }

                        action.IsHeroByConfigLeftInHand = anyHeroByConfigAction;
                        if (anyHeroByConfigAction && action.Nickname == HeroPlayerByConfig.Nickname && action.Type == ActionTypes.Fold)
                        {
                            anyHeroByConfigAction = false;
                        }

                        //------- Парти и Пасифик
                        if (action.IsAllin)
                        {
                            if (Room == Rooms.PartyPoker || Room == Rooms.IPoker)
                            {
                                if (isRaiserOrCaller)
                                {
                                    // PartyPoker and iPoker all-ins are reclassified by total bet.
                                    // Example: a player with 2 already in goes all in for 6 while
                                    // the largest bet is 10; 8 ≤ 10 makes it a Call, and 12 would
                                    // make it a Raise. With no bet to face yet it becomes a Bet.
                                    if (actionPlayerCurData.BetAmount + action.Amount
                                        <= curData.Values.Max(x => x.BetAmount))
                                    {
                                        action.Type = ActionTypes.Call;
                                    }
                                    else
                                    {
                                        action.Type = ActionTypes.Raise;
                                    }
                                }
                                else
                                {
                                    action.Type = ActionTypes.Bet;
                                }
                            }
                        }

                        if (Room == Rooms.PartyPoker || Room == Rooms.Pacific)
                        {
                            if (action.Type == ActionTypes.Raise)
                            {
                                // These rooms report a raise as the added amount. Adding the
                                // player's current bet turns it into the raise-to total used
                                // below; for example, raising by 4 over an own bet of 2 gives 6.
                                action.Amount = (action.Amount + actionPlayerCurData.BetAmount).RoundDeviation();
                            }
                        }

                        //Определение возможной ставки \ рейза игрока

                        streetData.LastActionType = action.Type;

                        if (streetData.Street == Streets.Preflop)
                        {
                            action.PreviousActionStamp = previousActionStamp;
                            previousActionStamp += action.Type.ToShortAbr();
                        }

                        action.InitialPotOnStreet = streetData.InitialPot;
                        action.ShortAbbr = action.Type.ToShortAbr();
                        action.IndexOnStreet = i;
                        action.Stacksize = curData[action.Nickname].Stacksize;
                        // These ratios use the stack before the action. The pot is foldSum before
                        // this action's money is added.
                        action.StacksizeToInitialPot = (curData[action.Nickname].Stacksize/streetData.InitialPot).RoundDeviation();
                        action.StacksizeInBB = (curData[action.Nickname].Stacksize/BBAmount).RoundDeviation();
                        action.StacksizeInM = (curData[action.Nickname].Stacksize/M).RoundDeviation();
                        action.PotBeforeAction = foldSum;
                        action.IsReg = DicNickname_IsReg[action.Nickname];
                        action.IsFish = !action.IsReg;
                        // True when the actor is not a reg, or when at least two regs, counting
                        // the actor, are still in the hand.
                        action.IsFishOrAtLeast2RegsLeft = action.IsFish || !(curData.Keys.Count(x => DicNickname_IsReg[x]) < 2);
                        action.DoesOnlyUserLeftAsOpponent = HeroPlayerByConfig != null && curData.Count == 2 &&
                            action.Nickname != HeroPlayerByConfig.Nickname && curData.Any(x => x.Value.Player.Nickname == HeroPlayerByConfig.Nickname);
                        // A reg's action counts as against fish when no other reg has made a
                        // non-fold action and is still in. Before any non-fold action, it counts
                        // as against fish when fewer than two regs remain.
                        action.IsRegVsFishAction = action.IsFish == false &&
                            !(nonFolder.Count > 0 ? nonFolder.Any(x => x != action.Nickname && DicNickname_IsReg[x]) : action.IsFishOrAtLeast2RegsLeft);

                        action.PlayersLeftInHand = (byte)curData.Keys.Count;

                        action.VillainsLeftInHand = curData.Where(x => x.Key != action.Nickname).Select(x => x.Key).ToList();

                        // The largest street-start stack among opponents still in the map. With no
                        // opponent left the Max call would throw.
                        var stackInitialMax = curData.Where(kv => kv.Key != action.Nickname).Max(kv => kv.Value.InitialStacksizeOnStreet);

                        // Effective stack is the smallest of the cap, the actor's street-start
                        // stack and the deepest opponent's street-start stack. Example: own 80,
                        // opponents 50 and 120, uncapped, gives 80.
                        action.EffStacksize = (Math.Min(CapAmount, Math.Min(curData[action.Nickname].InitialStacksizeOnStreet, stackInitialMax)));
                        if (action.EffStacksize > actionPlayerCurData.InitialStacksizeOnStreet)
                            action.EffStacksize = actionPlayerCurData.InitialStacksizeOnStreet;
                        
                        // The same bound, counting only opponents who put money in preflop. With
                        // none it is 0.
                        action.EffStacksizeAmongVpiped = (Math.Min(CapAmount, Math.Min(curData[action.Nickname].InitialStacksizeOnStreet,
                            curData.Where(kv => kv.Key != action.Nickname && kv.Value.Player.DidVpip).Select(kv => kv.Value.InitialStacksizeOnStreet).DefaultIfEmpty(0).Max())));
                        action.EffStacksizeAmongVpipedInBB = (action.EffStacksizeAmongVpiped/BBAmount).RoundDeviation();
                        action.EffStacksizeAmongVpipedInM = (action.EffStacksizeAmongVpiped/M).RoundDeviation();

                        // Money beyond the effective stack cannot be matched, so ratios and the
                        // pot use the capped amount. Example: a bet of 150 with effective stack
                        // 100 gives AmountEff 100.
                        action.AmountEff = action.Amount;
                        if (action.AmountEff > action.EffStacksize)
                            action.AmountEff = action.EffStacksize;

                        action.AmountToEffectiveStack = (action.AmountEff/action.EffStacksize).RoundDeviation();
                        action.AmountEffInBB = (action.AmountEff/BBAmount).RoundDeviation();
                        action.AmountEffInM = (action.AmountEff/M).RoundDeviation();
                        action.AmountToInitialPot = (action.AmountEff/streetData.InitialPot).RoundDeviation();
                        action.AmountToPot = (action.AmountEff/foldSum).RoundDeviation();
                        // double.MaxValue stands for "no previous non-fold amount, or that amount
                        // was zero", which avoids a division by zero.
                        action.AmountToPrevAction = ((lastActionWhichFoldNotEq != null && !lastActionWhichFoldNotEq.AmountEff.IsAlmostZero())
                            ? action.AmountEff/lastActionWhichFoldNotEq.AmountEff
                            : double.MaxValue).RoundDeviation();
                        action.EffStacksizeInBB = (action.EffStacksize/BBAmount).RoundDeviation();
                        action.EffStacksizeInM = (action.EffStacksize/M).RoundDeviation();
                        action.EffStacksizeToInitPot = (action.EffStacksize/streetData.InitialPot).RoundDeviation();
                        action.EffStacksizeToPot = (action.EffStacksize/foldSum).RoundDeviation();
                        action.EffStacksizeToPrevAction = lastActionWhichFoldNotEq != null
                            ? (action.EffStacksize/lastActionWhichFoldNotEq.AmountEff).RoundDeviation()
                            : 0;

                        // The call price: the largest bet by another player still in minus the
                        // actor's own street bet, capped by the actor's remaining stack.
                        action.AmountToCall = GetMaxEffBetAmount(action.Nickname, curData);

                        action.BetAmountEff = curData[action.Nickname].BetAmount;

                        if (IsLimit == false)
                        {
                            if (action.Type == ActionTypes.Check || action.Type == ActionTypes.Bet)
                            {
                                // Стрит префлоп
                                if (action.Street == Streets.Preflop)
                                {
                                    // A no-limit preflop check or bet opens raising from two BB,
                                    // or from the whole effective stack when that is smaller, up
                                    // to the effective stack.
                                    action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, 2*BBAmount), action.EffStacksize);
                                }
                                    // посттфлоп
                                else
                                {
                                    action.PossibleBetAmountRange = new Range(0, action.EffStacksize);
                                }
                            }
                            else
                            {
                                // If the stack left after the current bet does not exceed the call
                                // price, calling is already all in and no raise range is set.
                                if (action.EffStacksize - action.BetAmountEff <= action.AmountToCall)
                                {
                                    action.IsRaisePossible = false;
                                }
                                else
                                {
                                    // Minimum raise-to is the largest bet plus the last full raise
                                    // increment. Example preflop with BB 1: after a raise to 3 the
                                    // increment is max(1, 3−1) = 2 and the largest bet 3, so the
                                    // next minimum is 5, capped at the effective stack.
                                    action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, maxBetAmountFullRO + maxBetAmount), action.EffStacksize);
                                }
                            }
                        }
                        else
                        {
                            if (action.Type == ActionTypes.Check || action.Type == ActionTypes.Bet)
                            {
                                // префлоп
                                if (action.Street == Streets.Preflop)
                                {
                                    action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, 2*BBAmount), Math.Min(action.EffStacksize, 2*BBAmount));
                                }
                                // посттфлоп
                                else
                                {
                                    // Fixed-limit bets are one BB on the flop and two BB later,
                                    // capped by the effective stack.
                                    var size = Math.Min(action.Street == Streets.Flop ? BBAmount : 2*BBAmount, action.EffStacksize);
                                    action.PossibleBetAmountRange = new Range(size, size);
                                }
                            }
                            else
                            {
                                if (action.Type == ActionTypes.Raise)
                                {
                                    action.IsRaisePossible = true;
                                    // In limit a raise has one size, the amount actually raised
                                    // to, capped by the effective stack.
                                    action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, action.Amount), Math.Min(action.EffStacksize, action.Amount));
                                }
                                else
                                {
                                    // Играем LIMIT - Вообщем каждый врагу может сделать только 4 РЕЙЗА 
                                    action.IsRaisePossible = raiseOrBetCount < 4 && action.EffStacksize > actionPlayerCurData.BetAmount + ((int)currentStreet <= 3 ? BBAmount : 2*BBAmount);

                                    //Вообщем запоминаем RaiseOrBet - после каждой улицы мы её обнуляем 
                                    if (action.IsRaisePossible)
                                    {
                                        // The raise-to is the own bet plus two steps. Example with
                                        // BB 1 below the threshold and own bet 0: min(eff, 2).
                                        var val = Math.Min(action.EffStacksize, actionPlayerCurData.BetAmount + ((int)currentStreet <= 3 ? 2*BBAmount : 4*BBAmount));
                                        action.PossibleRaiseAmountRange = new Range(val, val);
                                    }
                                }
                            }
                        }

                        // Only bets and raises move the full-raise increment and the street's
                        // raise count. Calls and checks leave them unchanged.
                        if (action.Type == ActionTypes.Bet || action.Type == ActionTypes.Raise)
                        {
                            maxBetAmountFullRO = Math.Max(maxBetAmountFullRO,
                                (action.Type == ActionTypes.Call ? action.BetAmountEff + action.Amount : action.Amount) - maxBetAmount);

                            raiseOrBetCount++;
                        }

                        // A call's total is the caller's current bet plus the added amount; for
                        // other actions the amount is taken as the total.
                        maxBetAmount = Math.Max(maxBetAmount, action.Type == ActionTypes.Call ? curData[action.Nickname].BetAmount + action.Amount : action.Amount);

                        // This final value comes from the range's right bound and replaces the
                        // flags set in the branches above.
                        action.IsRaisePossible = action.PossibleRaiseAmountRange.Right > 0;
                        action.IsRaiseNotAllinPossible = action.IsRaisePossible && action.PossibleRaiseAmountRange.Left < action.EffStacksize;

                        // Calling is all in when the own bet plus the call price equals the
                        // effective stack within 1e-6.
                        action.IsCallAllinPossible = (action.BetAmountEff + action.AmountToCall).IsAlmostEqual(action.EffStacksize, 1e-6);
                        action.IsCallNotAllinPossible = !action.IsCallAllinPossible;

                        #endregion Определение Возможных размеров ставки/рейза

                        var playerData = GetPlayer(action.Nickname);
                        action.Position = playerData.Position;

                        if (action.Type == ActionTypes.Fold)
                        {
                            playerData.FoldedBeforeShowdown = true;
                        }

                        // Money actually moved by the action: a raise-to minus what the player
                        // already had in, otherwise the amount itself.
                        var amount = (action.Amount - (action.Type == ActionTypes.Raise ? curData[action.Nickname].BetAmount : 0)).RoundDeviation();
                        curData[action.Nickname].Stacksize = curData[action.Nickname].Stacksize - amount;
                        // The action keeps the player's investment before it. The player's total
                        // then grows by the amount moved.
                        action.InvestmentInHand = playerData.InvestmentInHand;
                        playerData.InvestmentInHand = playerData.InvestmentInHand + amount;
                        action.NotFoldHappedBefore = anyNonFoldHappened;
                        action.PreviousNonFoldAction = lastActionWhichFoldNotEq;
                        // Each player's actions are chained across streets. Every action after a
                        // player's first is marked as not first-in.
                        var previousAction = GetPreviousAction(playersActions, action.Nickname);

                        if (previousAction != null)
                        {
                            previousAction.NextHerosAction = action;
                            action.IsNotFirstIn = true;
                        }

                        // Until a player has put money in preflop, each of their actions refreshes
                        // the effective stacks measured against non-folded opponents and against
                        // opponents who have put money in. Both use starting stacks.
                        if (!playerData.DidVpip)
                        {
                            var effStackMax = 0d;
                            var effStackForVpiped = 0d;

                            foreach (var player2 in Players)
                            {
                                if (player2 == playerData || player2.IsFolded)
                                {
                                    continue;
                                }

                                if (player2.InitialStacksize > effStackMax)
                                {
                                    effStackMax = player2.InitialStacksize;
                                }

                                if (!player2.DidVpip || !(player2.InitialStacksize > effStackForVpiped))
                                {
                                    continue;
                                }

                                effStackForVpiped = player2.InitialStacksize;
                            }

                            if (effStackMax > 0)
                            {
                                playerData.EffStackOnFirstAction = Math.Min(playerData.InitialStacksize, effStackMax);
                            }
                            if (!effStackForVpiped.IsAlmostZero())
                            {
                                playerData.EffStackAmongVpipedOnFirstAction = Math.Min(playerData.InitialStacksize, effStackForVpiped);
                            }
                        }

                        // A fold removes the player from the running map, the non-folder set and
                        // the remaining positions. Later actions no longer treat that player as an
                        // opponent.
                        if (action.Type == ActionTypes.Fold)
                        {
                            playerData.IsFolded = true;
                            FoldedPlayers.Add(playerData);
                            curData.Remove(playerData.Nickname);
                            if (nonFolder.Contains(action.Nickname))
                                nonFolder.Remove(action.Nickname);
                            positionsLeft.Remove(playerData.Position);
                        }
                        else
                        {
                            if (!nonFolder.Contains(action.Nickname))
                                nonFolder.Add(action.Nickname);
                            anyNonFoldHappened = true;
                            lastActionWhichFoldNotEq = action;
                        }

                        playerData.LastActionStreet = currentStreet;

                        playersActions.AddOrAddToList(action.Nickname, action);
                        playerData.ActionStamps.AddOrAddToStr(currentStreet, action.Type.ToShortAbr());

                        // Only non-fold preflop actions count as putting money in voluntarily, so
                        // a big blind who checks is marked too.
                        if (action.Street == Streets.Preflop && action.Type != ActionTypes.Fold)
                            playerData.DidVpip = true;

                        if (action.Type != ActionTypes.Raise)
                        {
                            // A non-raise adds its capped amount to the pot and to the player's
                            // street bet. Example: a call of 2 over a bet of 1 leaves the bet at
                            // 3.
                            foldSum = (foldSum + action.AmountEff).RoundDeviation();
                            noFoldSum = (noFoldSum + action.AmountEff).RoundDeviation();
                            actionPlayerCurData.BetAmount = (actionPlayerCurData.BetAmount + action.AmountEff).RoundDeviation();
                        }
                        else
                        {
                            // A raise adds only the difference over the player's existing bet, and
                            // the bet becomes the raise-to. Example: own bet 0.5 raising to 3 adds
                            // 2.5 to the pot.
                            foldSum = foldSum + action.AmountEff - actionPlayerCurData.BetAmount;
                            noFoldSum = (noFoldSum + action.AmountEff - actionPlayerCurData.BetAmount).RoundDeviation();
                            actionPlayerCurData.BetAmount = action.AmountEff;

                            if (!PositionOfFirstRaiser.HasValue)
                            {
                                PositionOfFirstRaiser = action.Position;
                            }
                        }

                        // A folded player is no longer in the map, so their all-in flag keeps
                        // whatever it held before.
                        if (curData.ContainsKey(action.Nickname))
                        {
                            // An action counts as all-in when nothing of the effective stack
                            // remains behind.
                            action.IsAllin = (action.EffStacksize - curData[action.Nickname].BetAmount).IsAlmostZero() ||
                                             action.EffStacksize < curData[action.Nickname].BetAmount;
                        }

                        //действие олл-ин
                        if (action.IsAllin)
                        {
                            streetData.ContainsAllinAction = true;
                            playerData.AllinStreet = currentStreet;
                        }

                        //Игроки, которые принимали участие в раздаче
                        if (!isCallers && !playersTakedPartInHand.Contains(action.Nickname))
                        {
                            playersTakedPartInHand.Add(action.Nickname);
                            streetData.PlayersCount++;
                        }

                        if (action.Street == Streets.Flop)
                        {
                            playerData.SawFlop = true;
                        }

                        #region Доп. Статистика

                        //По моим размышлениям это корректная реализация - IsActionCapped

                        if (action.Type != ActionTypes.Fold)
                        {
                            // Recomputed after every non-fold action, so the last non-fold action
                            // on the street decides it: true after a check or call, or when an
                            // all-in exists while a bet is already being faced.
                            streetData.ActionCapped = streetData.ContainsAllinAction && isRaiserOrCaller || action.Type == ActionTypes.Check ||
                                                      action.Type == ActionTypes.Call;
                        }

                        //Если действие не FOLD и не CHECK тогда возможно это рейз, бет, олл-ин
                        if (action.Type != ActionTypes.Fold &&
                            action.Type != ActionTypes.Check)
                        {
                            isRaiserOrCaller = true;
                        }

                        //Если мы на префлопе, тогда мы считаем сколько был рейзов, коллов, 3-беттов, 4-беттов
                        if (currentStreet == Streets.Preflop)
                        {
                            if (action.Type == ActionTypes.Raise)
                            {
                                // The raise sequence is hand-wide preflop: the first raiser opens,
                                // the second 3-bets, and later raises only set haveFourBet.
                                if (!isAnyRaisePreflop)
                                {
                                    playerData.OpenRaisedPreflop = true;
                                    isAnyRaisePreflop = true;
                                }
                                else if (!isAny3betPreflop)
                                {
                                    playerData.Did3betPreflop = true;
                                    isAny3betPreflop = true;
                                }
                                else if (isAnyRaisePreflop & isAny3betPreflop)
                                {
                                    haveFourBet = true;
                                }
                            }
                            else if (action.Type == ActionTypes.Call)
                            {
                                // A call before any 3-bet is a call of the open. A call after a
                                // 3-bet, but before any 4-bet, is a call of the 3-bet.
                                if (isAnyRaisePreflop && !isAny3betPreflop)
                                {
                                    playerData.CalledOpenRaisePreflop = true;
                                }
                                else if (isAnyRaisePreflop & isAny3betPreflop && !haveFourBet)
                                {
                                    playerData.Called3betPreflop = true;
                                }
                            }
                        }

                        // Определении IsInPositionToPlayersLeft - Стоит ли игрок позиции если учитывать только тех у кого он не в позиции 

                        action.IsInPositionToPlayersLeft = positionsLeft.NotEqual(playerData.Position).All(x => playerData.Position.IsInPosition(x, ActivePlayersCount));
                        action.IsOutOfPositionToPlayersLeft = positionsLeft.NotEqual(playerData.Position).All(x => !playerData.Position.IsInPosition(x, ActivePlayersCount));

                        if (IsDynamic)
                        {
                            // In dynamic mode each action stores the first non-folded player found
                            // when walking the players from the actor.
                            action.NextPlayerToAct = Players.EnumerateAllFromItem(x => x.Nickname == action.Nickname).FirstOrDefault(x => !x.IsFolded);
                        }

                        #endregion
                    }

                    // After the street, each participant's first and last actions on it are
                    // flagged. Preflop, the facing situation comes from the stamp of the actions
                    // before the first one. On the flop, the in-position flags come from that
                    // first action.
                    foreach (var player in playersTakedPartInHand)
                    {
                        var player1 = player;

                        var lastAction = streetData.Actions.Last(action1 => action1.Nickname == player1);
                        lastAction.IsLastPlayersActionOnStreet = true;
                        var firstAction = streetData.Actions.First(action1 => action1.Nickname == player1);
                        firstAction.IsFirstPlayersActionOnStreet = true;

                        //заполнение позиции действия на префлопе
                        if (streetData.Street == Streets.Preflop)
                        {
                            GetPlayer(player1).PreflopActionFacing = firstAction.PreviousActionStamp.ActionStampToPreflopActionFacing();
                        }

                        if (streetData.Street != Streets.Flop)
                            continue;

                        var pl = GetPlayer(player1);
                        pl.IsInPositionFlop = firstAction.IsInPositionToPlayersLeft;
                        pl.IsOutOfPositionFlop = firstAction.IsOutOfPositionToPlayersLeft;
                    }

                    //заполнение последнего нефолд действия
                    if (lastActionWhichFoldNotEq != null)
                    {
                        // Marks the street's final non-fold action.
                        lastActionWhichFoldNotEq.IsLastNotFoldActionOnStreet = true;
                    }

                    // Cash-game pots lose an approximate rake after every street, computed from
                    // the sizing pot and the street's own money. Tournament pots keep everything.
                    foldSum = foldSum - (IsTourney ? 0 : RakeHelper.GetRakeApprox(foldSum, noFoldSum));
                    noFoldSum = 0;

                    //ставки всех игроков приравниваются к 0
                    foreach (var i in curData)
                    {
                        // Street bets reset so the next street's call prices and minimum raises
                        // start from zero.
                        i.Value.BetAmount = 0d;
                    }
                }

                // Only players still in the map get an uncalled bet. Folded players keep the value
                // they had.
                using (var playersEnumerator = curData.Values.Select(x => x.Player).GetEnumerator())
                {
                    while (playersEnumerator.MoveNext())
                    {
                        var player = playersEnumerator.Current;
                        // The uncalled part is how far the player's total bet, without dead small
                        // blind, exceeds the largest total among the others. Example: 50 against a
                        // largest other of 30 gives 20; anything below zero becomes 0.
                        player.UncalledBet = Math.Max(0, GetTotalBetInHand(player) - Players.Where(x => x.Nickname != player.Nickname).Max(x => GetTotalBetInHand(x))).RoundDeviation();
                        player.ReturnedBet = player.UncalledBet;

                        // The uncalled amount is taken off PotWonAtSd only for PartyPoker and
                        // iPoker, and for the Pacific big blind when nobody put money in
                        // voluntarily.
                        if (Room != Rooms.PartyPoker && Room != Rooms.IPoker)
                        {
                            if (Room != Rooms.Pacific || SomebodyDidVip)
                                continue;

                            if (player.Position != Positions.BB)
                                continue;
                        }

                        player.PotWonAtSd -= player.UncalledBet;
                    }
                }

                PlayersLeftCount = curData.Count;

                if (!SomebodyDidVip)
                {
                    // When everyone folds, the big blind's uncalled bet is the difference between
                    // the blinds, or zero if the blind was posted out of queue.
                    PlayerOnBB.UncalledBet = SomebodyPostedBbOutOfQueue ? 0 : BBAmount - SBAmount;
                    PlayerOnBB.PreflopActionFacing = PreflopActionFacing.AllFoldedToBB;
                    PlayerOnBB.LastActionStreet = Streets.Preflop;
                }


                foreach (var player in Players)
                {
                    // Ongame end stacks are not computed here. For others, the end stack is the
                    // start minus the called investment plus any pot won.
                    if (Room != Rooms.Ongame)
                    {
                        player.StacksizeOnHandsEnd = (player.InitialStacksize - (player.InvestmentInHand - player.UncalledBet) + player.PotWonAtSd).RoundDeviation();
                    }

                    if (IsTourney)
                    {
                        player.EstimatedInitialStackInNextHand = player.StacksizeOnHandsEnd;
                    }
                    else
                    {
                        // Cash estimates assume a player tops up to the maximum buy-in, 20 BB on
                        // cap tables and 100 BB otherwise. A busted player is assumed to rebuy for
                        // the maximum.
                        var maxBuyIn = IsCap ? 20*BBAmount : 100*BBAmount;

                        if (player.StacksizeOnHandsEnd.IsAlmostZero())
                        {
                            player.EstimatedInitialStackInNextHand = maxBuyIn;
                        }
                        else if (player.InitialStacksize < maxBuyIn)
                        {
                            player.EstimatedInitialStackInNextHand = player.StacksizeOnHandsEnd;
                        }
                        else if (player.StacksizeOnHandsEnd >= maxBuyIn)
                        {
                            player.EstimatedInitialStackInNextHand = player.StacksizeOnHandsEnd;
                        }
                        else if (player.StacksizeOnHandsEnd < maxBuyIn && player.InitialStacksize >= maxBuyIn)
                        {
                            player.EstimatedInitialStackInNextHand = maxBuyIn;
                        }
                    }

                    player.EstimatedInitialStackInNextHandInBB = (player.EstimatedInitialStackInNextHand/BBAmount).RoundDeviation();
                    player.EstimatedInitialStackInNextHandInM = (player.EstimatedInitialStackInNextHand/M).RoundDeviation();

                    // A player counts as a winner only when the stack grew.
                    player.IsWinner = player.InitialStacksize < player.StacksizeOnHandsEnd;
                    player.IsReg = DicNickname_IsReg[player.Nickname];

                    // Non-reg blinds set hand-level flags for the two blind positions.
                    if (!player.IsReg)
                    {
                        if (player.Position == Positions.BB)
                        {
                            IsFishOnBb = true;
                        }
                        else if (player.Position == Positions.SB)
                        {
                            IsFishOnSb = true;
                        }
                    }


                    if (!HasHero || player.IsHero)
                        continue;

                    player.IsInPositionToHero = player.Position.IsInPosition(HeroPosition, ActivePlayersCount);
                    // A smaller Positions value is closer to the big blind, so it means acting
                    // later preflop.
                    player.IsInPosistionToHeroPreflop = player.Position < HeroPosition;
                    // Effective starting stack against the hero, without the ante.
                    player.EffInitialStackVsHero = (Math.Min(HeroPlayer.InitialStacksize, player.InitialStacksize) - Ante).RoundDeviation();

                    player.EffInitialStackVsHeroInBB = (player.EffInitialStackVsHero/BBAmount).RoundDeviation();
                    player.EffInitialStackVsHeroInM = (player.EffInitialStackVsHero/M).RoundDeviation();
                }

                EstimatedActivePlayersCountInNextHand = IsTourney
                    ? Players.Count(x => x.StacksizeOnHandsEnd > 0 || x.TournamentInfo.DidRebuy)
                    : Players.Count;

                var totalPotWon = 0d;
                var totalInvested = 0d;
                var playersWithoutAllin = 0;
                var maxAllinStreet = Streets.Preflop;

                foreach (var player in Players)
                {
                    // Next-hand positions are rotated only when nobody leaves. The tournament
                    // block below handles busts.
                    if (EstimatedActivePlayersCountInNextHand == Players.Count)
                    {
                        player.EstimatedPositionInNextHand = player.Position.GetNextPosition(EstimatedActivePlayersCountInNextHand);
                    }

                    // Effective starting stack against the deepest other player, ante excluded.
                    player.EffInitialStacksize = (Math.Min(player.InitialStacksize, Players.Where(x => x != player).Max(x => x.InitialStacksize)) - Ante).RoundDeviation();
                    player.EffInitialStacksizeInBB = (player.EffInitialStacksize/BBAmount).RoundDeviation();
                    player.EffInitialStacksizeInM = (player.EffInitialStacksize/M).RoundDeviation();

                    // Measured against the players with smaller Positions values, who act after
                    // this player preflop. Skipped for the big blind.
                    if (player.Position != Positions.BB)
                    {
                        player.EffStackAmongNextPlayers = (Math.Min(player.InitialStacksize, Players.Where(x => x.Position < player.Position).Max(x => x.InitialStacksize)) - Ante).RoundDeviation();
                        player.EffStackAmongNextPlayersInBB = (player.EffStackAmongNextPlayers/BBAmount).RoundDeviation();
                        player.EffStackAmongNextPlayersInM = (player.EffStackAmongNextPlayers/M).RoundDeviation();
                    }

                    // Same effective-stack idea using the next-hand stack estimates. This value is
                    // not rounded.
                    player.EstimatedEffInitialStackInNextHand = Math.Min(player.EstimatedInitialStackInNextHand, Players.NotEqual(player).Max(x => x.EstimatedInitialStackInNextHand)) - Ante;
                    player.EstimatedEffInitialStackInNextHandInBB = (player.EstimatedEffInitialStackInNextHand/BBAmount).RoundDeviation();
                    player.EstimatedEffInitialStackInNextHandInM = (player.EstimatedEffInitialStackInNextHand/M).RoundDeviation();

                    // totalInvested counts only called money, so rake = totalInvested −
                    // totalPotWon below.
                    totalPotWon += player.PotWonAtSd;
                    totalInvested += player.InvestmentInHand - player.UncalledBet;

                    // Counts non-folded players without an all-in, and stops after two. While the
                    // count is at most one, it tracks the latest street on which a non-folded
                    // player went all in.
                    if (player.IsFolded || playersWithoutAllin > 1)
                        continue;

                    if (!player.AllinStreet.HasValue)
                    {
                        playersWithoutAllin++;
                        continue;
                    }

                    if (player.AllinStreet.Value > maxAllinStreet)
                    {
                        maxAllinStreet = player.AllinStreet.Value;
                    }
                }

                var rake = totalInvested - totalPotWon;

                // Tournament places and next-hand positions are recomputed only for parsed hands
                // in which someone leaves.
                if (EstimatedActivePlayersCountInNextHand != Players.Count && IsTourney && !IsDynamic)
                {
                    var playersStayed = Players.Where(x => x.StacksizeOnHandsEnd > 0 || x.TournamentInfo.DidRebuy).ToList();

                    if (EstimatedActivePlayersCountInNextHand >= 2)
                    {
                        // The next button is the first player after the current button who still
                        // has chips. The big blind is two places past it among the players who
                        // stay (one place heads-up), and positions rotate as at the start of hand
                        // processing.
                        var nextButton = GetNextButton();
                        nextButton.EstimatedPositionInNextHand = Positions.BTN;

                        // Example: 5 players stay and the next button is at index 1, so the big
                        // blind is index 3. The loop then numbers offsets from it with
                        // wrap-around, exactly as the first position pass does.
                        var bbIndex = playersStayed.IndexOf(nextButton) + (playersStayed.Count > 2 ? 2 : 1);
                        if (bbIndex >= playersStayed.Count)
                        {
                            bbIndex -= playersStayed.Count;
                        }

                        for (var i = 0; i < playersStayed.Count; i++)
                        {
                            playersStayed[i].EstimatedPositionInNextHand = (bbIndex - i >= 0)
                                ? (Positions)(1 << (bbIndex - i))
                                : (Positions)(1 << (playersStayed.Count + bbIndex - i));
                        }
                    }

                    // Busted players without a place yet are ranked. A larger starting stack gets
                    // the better place, each placed just below the players who stay. Example: 2
                    // stay and two bust with 50 and 30, who get places 3 and 4.
                    var playersBusted = Players.Where(x => x.StacksizeOnHandsEnd.IsAlmostZero() && x.TournamentInfo.Place == 0).ToList();

                    if (playersBusted.Count > 0)
                    {
                        if (playersBusted.Count > 1)
                        {
                            playersBusted.SortBy(x => -x.InitialStacksize);
                        }

                        for (var i = 0; i < playersBusted.Count; i++)
                        {
                            var place = playersStayed.Count + i + 1;
                            var bustedPlayer = playersBusted[i];
                            bustedPlayer.TournamentInfo.Place = place;

                            if (bustedPlayer.TournamentInfo.Prize.IsAlmostZero())
                            {
                                // A prize not already set is the place's payout share times the
                                // table size times the buy-in, rounded to two decimals.
                                bustedPlayer.TournamentInfo.Prize = (TournamentStructureProvider.GetPrizePercentage(Room, TournamentInfo, place)*TableSize*TournamentInfo.BuyIn).Rounded(2);
                            }

                            bustedPlayer.TournamentInfo.LeftTournament = true;
                        }
                    }

                    // The last player left takes first place and the matching prize.
                    if (playersStayed.Count == 1)
                    {
                        var winner = playersStayed[0];
                        winner.TournamentInfo.Place = 1;

                        if (winner.TournamentInfo.Prize.IsAlmostZero())
                        {
                            winner.TournamentInfo.Prize = (TournamentStructureProvider.GetPrizePercentage(Room, TournamentInfo, 1)*TableSize*TournamentInfo.BuyIn).Rounded(2);
                        }

                        winner.TournamentInfo.LeftTournament = true;
                    }
                }

                //анализ действий в определённый момент улицы
                var actions = StreetDatas.SelectMany(x => x.Actions).ToList();

                foreach (var action in actions)
                {
                    // Each non-fold action is linked to the next action by a different player
                    // anywhere later in the hand, skipping that player's first-in folds.
                    action.NextVpipedVillainsAction = GetNextVpipedVillainsAction(action, actions);
                }

                // Set here, after the street replay, so the remaining per-player and all-in steps
                // are counted as part of the processed hand.
                IsProcessed = true;
                HasShowDown = PlayersLeftCount > 1;

                var playersBust = 0;
                var totalEffInvestment = 0d;

                //# Окончательная обработка
                //Определение результата игрока в ручке и его выигрыша в ручке
                foreach (var player in Players)
                {
                    player.IsInPositionToHeroInNextHand = player.EstimatedPositionInNextHand.IsInPosition(HerosPositionInNextHand, EstimatedActivePlayersCountInNextHand);
                    player.IsInPosistionToHeroPreflopNextHand = player.EstimatedPositionInNextHand < HerosPositionInNextHand;
                    player.WentToSd = HasShowDown && player.FoldedBeforeShowdown == false;

                    #region Определение стека игрока

                    FinalPotSizeInBB += player.PotWonAtSd/BBAmount;
                    FinalPotSize += player.PotWonAtSd;


                    if (player.StacksizeOnHandsEnd < 0.001)
                    {
                        playersBust++;
                    }

                    // Rake is shared in proportion to the pot each player won. Example: a player
                    // who won 60 of 100 won in total, with rake 5, pays 3.
                    player.RakePaid = (player.PotWonAtSd/totalPotWon*rake).RoundDeviation();
                    Rake += player.RakePaid;

                    // Net result: pot won minus the investment less the returned bet.
                    player.AmountWonInHand = (player.PotWonAtSd - (player.InvestmentInHand - player.ReturnedBet)).RoundDeviation();

                    #endregion

                    totalEffInvestment += player.EffInvestmentInHand;

                    // If exactly one non-folded player never went all in, that player takes the
                    // latest all-in street among the others.
                    if (playersWithoutAllin == 1 && !player.AllinStreet.HasValue)
                    {
                        player.AllinStreet = maxAllinStreet;
                    }

                    if (IsDynamic)
                    {
                        continue;
                    }

                    player.PreflopActionRow = player.GetActionStamp(Streets.Preflop).ToPreflopActionRow();
                    player.FlopActionRow = player.GetActionStamp(Streets.Flop).ToPostflopActionRow();
                    player.TurnActionRow = player.GetActionStamp(Streets.Turn).ToPostflopActionRow();
                    player.RiverActionRow = player.GetActionStamp(Streets.River).ToPostflopActionRow();
                }

                FinalPotSizeInBB = FinalPotSizeInBB.RoundDeviation();
                EstimatedPlayersCountInNextHand = IsTourney ? Players.Count - playersBust : Players.Count;

                if (!IsDynamic && HeroPlayer != null && HeroPlayer.InvestmentInHand > 0)
                {
                    foreach (var player in Players)
                    {
                        if (player.IsHero || !(player.InvestmentInHand > 0))
                        {
                            continue;
                        }

                        // Money moved between hero and this player: each side's effective
                        // investment, less its rake share, is multiplied by the other side's share
                        // of the final pot, and the two products are subtracted.
                        player.AmountWonFromHero =
                            ((HeroPlayer.EffInvestmentInHand - Rake*HeroPlayer.EffInvestmentInHand/totalEffInvestment)*player.PotWonAtSd/FinalPotSize -
                             ((player.EffInvestmentInHand - Rake*player.EffInvestmentInHand/totalEffInvestment)*HeroPlayer.PotWonAtSd/FinalPotSize));
                    }
                }

                if (!IsDynamic)
                {
                    // An all-in comparison needs a showdown and an all-in on some street other
                    // than the river.
                    HasAllinComparison = HasShowDown && StreetDatas.Any(x => x.ContainsAllinAction && x.Street != Streets.River);

                    if (HasAllinComparison)
                    {
                        var wentToSd = (from x in Players where x.WentToSd select x).ToList();

                        // EV is computed only when every player at showdown has known cards.
                        if (wentToSd.All(x => x.IsCardsKnown))
                        {
                            double potAtAllIn = 0;
                            double rakeAtAllIn = 0;
                            double postedBlindsOutOfQueue = Players.Sum(x => x.PostedSmallBlindOutOfQueue ? SBAmount : 0);

                            foreach (var player in wentToSd)
                            {
                                // The most a player can win: from each player, up to the amount
                                // this player put in, both net of uncalled bets, plus dead small
                                // blinds. Rake is taken off in proportion to FinalPotSize, rounded
                                // to cents and dropped below 0.01.
                                potAtAllIn = (Players.Sum(x => Math.Min(x.InvestmentInHand - x.UncalledBet, player.InvestmentInHand - player.UncalledBet)) +
                                              postedBlindsOutOfQueue).RoundDeviation();
                                rakeAtAllIn = (Rake*potAtAllIn/FinalPotSize).RoundDeviation();

                                if (rakeAtAllIn < 0.01)
                                {
                                    rakeAtAllIn = 0;
                                }
                                else
                                {
                                    rakeAtAllIn = Math.Round(rakeAtAllIn, 2);
                                }

                                potAtAllIn -= rakeAtAllIn;
                                player.MaxPotToWin = potAtAllIn;
                            }

                            // Calculatung allin EV
                            wentToSd.SortBy(x => x.MaxPotToWin);
                            var sidepots = new List<SidePotData>();

                            foreach (var player in wentToSd)
                            {
                                double potSize = (player.MaxPotToWin - (sidepots.Sum(x => x.PotSize))).RoundDeviation();

                                if (potSize > 0.01)
                                {
                                    sidepots.Add(new SidePotData {PotSize = potSize, Pretenders = new List<string>()});
                                    // The new layer and every lower pot get the player, since a
                                    // bigger stake contests every smaller pot.
                                    sidepots.ForEach(x => x.Pretenders.Add(player.Nickname));
                                }
                                else
                                {
                                    //add player to every sidepot which fits pot size that player can win
                                    double sum = 0;

                                    foreach (var sidePotData in sidepots)
                                    {
                                        sum += sidePotData.PotSize;

                                        if (player.MaxPotToWin > sum || Math.Abs(sum - player.MaxPotToWin) < 0.01)
                                        {
                                            sidePotData.Pretenders.Add(player.Nickname);
                                            continue;
                                        }

                                        break;
                                    }
                                }
                            }


                            foreach (var sidePotData in sidepots)
                            {
                                // Each pot's board stops at the earliest all-in street among its
                                // contenders. A contender with no all-in street makes it 0, so the
                                // pot gets no board. Otherwise the prefix is twice the street's
                                // numeric value in characters.
                                var minAllinStreet = sidePotData.Pretenders.Select(x => GetPlayer(x).AllinStreet).Min(x => x.HasValue ? (int)x.Value : 0);
                                sidePotData.Board = minAllinStreet == 0 ? null : Board.Substring(0, minAllinStreet*2);
                            }


                            var allinEvResult = AllinEvHelper.CalculateAllinEv(wentToSd.Select(x => new AllinEvPlayerData
                            {
                                Nickname = x.Nickname,
                                Cards = x.PocketCards
                            }).ToList(), sidepots);

                            // EV difference and win chance are stored only for players whose
                            // all-in came before the river.
                            foreach (var player in wentToSd.Where(x => x.AllinStreet.HasValue && x.AllinStreet.Value != Streets.River))
                            {
                                var playerEv = allinEvResult.First(x => x.Nickname == player.Nickname);
                                player.AllInEvInHand = playerEv.AllinEv;
                                player.AllInEvDiff = playerEv.AllinEv - player.PotWonAtSd;
                                player.WinAllInChance = playerEv.WinChance;
                            }

                            // Every showdown player then gets the calculated EV, including those
                            // not all in before the river.
                            wentToSd.ForEach(x => x.AllInEvInHand = allinEvResult.First(y => y.Nickname == x.Nickname).AllinEv);
                        }
                    }
                }
            }
            catch (LoadingBaseStatsException)
            {
                // This exception type passes through unwrapped.
                throw;
            }
            catch (Exception exc)
            {
                // Any other failure is wrapped with this hand, logged as a warning and rethrown.
                var ex = new HandProcessingException(this, exc);
                LogSessions.Main.LogExceptionUnique("in Process", ex, null, Level.Warning);
                throw ex;
            }
        }

        #region доп. методы

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ActionInHand GetPreviousAction(Dictionary<string, List<ActionInHand>> playersActions, string nickname)
        {
            // A player with no recorded actions gives null. Otherwise the most recent one is
            // returned.
            var actions = playersActions.GetValue(nickname);
            return actions == null ? null : actions.LastOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double GetMaxEffBetAmount(string nickname, Dictionary<string, CurrentActionData> curData)
        {
            // Largest street bet among others in the map minus the player's own bet, capped by the
            // remaining stack. Example: own bet 1, largest 6, stack 3 give 3.
            return Math.Min(curData[nickname].Stacksize, curData.Values.Where(x => x.Player.Nickname != nickname).Max(x => x.BetAmount) - curData[nickname].BetAmount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ActionInHand GetNextVpipedVillainsAction(ActionInHand action, List<ActionInHand> actions)
        {
            // Fold actions have no following opponent action.
            if (action.Type == ActionTypes.Fold)
            {
                return null;
            }

            for (int i = actions.IndexOf(action) + 1; i < actions.Count; i++)
            {
                if (actions[i].Nickname != action.Nickname)
                {
                    // An opponent's fold that is that opponent's first action is skipped. A fold
                    // after an earlier action is returned.
                    if (!actions[i].IsNotFirstIn && actions[i].Type == ActionTypes.Fold)
                        continue;

                    return actions[i];
                }
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Positions GetInitialPositionInHands(PlayerInHand player)
        {
            // Heads-up, the button seat is the small blind and the other player the big blind.
            if (Players.Count == 2)
            {
                return player.SeatNmb == ButtonSeatNmb ? Positions.SB : Positions.BB;
            }

            if (player.SeatNmb == ButtonSeatNmb)
            {
                return Positions.BTN;
            }

            var playerPositionIndex = Players.IndexOf(player);
            var buttonPositionIndex = Players.IndexOf(x => x.SeatNmb == ButtonSeatNmb);
            var shift = buttonPositionIndex - playerPositionIndex;

            //Проверка. Если последним индексом является блайнд, то ничего не даём, что он является баттоном - ИНАЧЕ, ВСЁ ПЛОХО!
            if (buttonPositionIndex == Players.Count - 1)
            {
                if (playerPositionIndex == 0)
                    return Positions.SB;
                if (playerPositionIndex == 1)
                    return Positions.BB;
            }

            //Проверка. Если предпоследний блайнд, то даём игрокам соответственно на StealBlind
            if (buttonPositionIndex == Players.Count - 2)
            {
                if (playerPositionIndex == Players.Count - 1)
                    return Positions.SB;
                if (playerPositionIndex == 0)
                    return Positions.BB;
            }

            // Otherwise the two indices after the button are the small and big blind.
            if (shift == -1)
            {
                return Positions.SB;
            }

            if (shift == -2)
            {
                return Positions.BB;
            }

            // Remaining seats get 1 shifted by their distance back from the button plus 2.
            // Example: 6 players, button index 2, player index 0: distance 2, value 1<<4.
            return (Positions)(1 << (GetDistanceAgainstClock(buttonPositionIndex, playerPositionIndex, Players.Count) + 2));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private PlayerInHand GetNextButton()
        {
            // Walks forward in seat order from the current button, wrapping around. The first
            // player with chips left becomes the next button.
            var buttonIndex = Players.IndexOf(x => x.Position == Positions.BTN);
            int index;
            for (index = 1; index < Players.Count; index++)
            {
                var pos = buttonIndex + index;
                if (pos >= Players.Count)
                {
                    pos -= Players.Count;
                }
                if (Players[pos].StacksizeOnHandsEnd > 0)
                {
                    return Players[pos];
                }
            }

            // Reached only when no other player has chips left.
            throw new InvalidOperationException("Can't find next button");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetDistanceAgainstClock(int val1, int val2, int count)
        {
            // Steps from val2 back to val1 in a circle of count. Example: val1 1, val2 4, count 6
            // give 3.
            return val1 >= val2 ? val1 - val2 : val1 + count - val2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Range GetPossibleBetAmountRange(ActionInHand action)
        {
            switch (action.Type)
            {
                case ActionTypes.Bet:
                    return new Range(BBAmount, action.EffStacksizeAmongVpiped);
                case ActionTypes.Check:
                    return new Range(0, action.EffStacksizeAmongVpiped);
                case ActionTypes.Fold:
                case ActionTypes.Call:
                    // Fold and call ranges start at the call price, or the whole stack when that
                    // is smaller, and go up to the stack.
                    return new Range(Math.Min(action.AmountToCall, action.Stacksize), action.Stacksize);
                case ActionTypes.Raise:

                    double val;

                    // A raise's minimum is double the previous non-fold amount, or two BB when
                    // there is none, capped at the effective stack.
                    if (action.PreviousNonFoldAction == null)
                    {
                        val = 2*BBAmount;
                    }
                    else
                    {
                        val = 2*action.PreviousNonFoldAction.AmountEff;
                    }

                    return new Range((Math.Min(val, action.EffStacksize)).RoundDeviation(), action.EffStacksize);
            }

            throw new ArgumentException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double GetRaiseSize(double maxBetAmount)
        {
            // No-limit doubles the current maximum bet; limit adds one big bet.
            if (!IsLimit)
            {
                return maxBetAmount*2;
            }

            return maxBetAmount + 2*BBAmount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand GetPlayer(string nickname)
        {
            string nick; //# ник для которого ищется

            if (nickname == null)
            {
                return null;
            }

            nick = nickname;
            // SingleOrDefault gives null when the nickname is absent and throws when it appears
            // twice.
            return Players.SingleOrDefault(p => p.Nickname == nick);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand GetUser()
        {
            // Unlike GetHero, this throws if two players share the hero name and does not check
            // Heroname for null.
            return Players.SingleOrDefault(p => p.Nickname == Heroname);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StreetData GetStreetData(Streets street)
        {
            // Preflop maps to index 0 and later streets to their numeric value minus 2, so this
            // assumes StreetDatas is ordered to match. Past the end it returns null.
            int i = street == Streets.Preflop ? 0 : (int)street - 2;
            return (StreetDatas.Count > i) ? StreetDatas[i] : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Card> GetCardsOnStreet(Streets street)
        {
            // Preflop, and any street after LastStreet, have no board cards here. The flop gives
            // its whole card list; later streets give their single card.
            if (LastStreet < street || street == Streets.Preflop) return null;
            var data = GetStreetData(street);
            if (street == Streets.Flop) return data.BoardCards;
            return new List<Card> { data.BoardStreetCard };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Card> GetCardsOnBoard(Streets street)
        {
            var cards = new List<Card>();
            // Joins the board cards from the flop through the given street.
            for (int i = (int)Streets.Flop; i <= (int)street; i++)
            {
                cards.AddRange(GetCardsOnStreet((Streets)i));
            }
            return cards;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand GetHero()
        {
            if (Heroname == null) return null;
            return Players.FirstOrDefault(x => x.Nickname == Heroname);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInHand GetPlayersFirstAction(string nickname)
        {
            // Looks only at preflop actions.
            return GetStreetData(Streets.Preflop).Actions.FirstOrDefault(x => x.Nickname == nickname);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInHand GetPlayersLastAction(string nickname)
        {
            return GetAllActions().LastOrDefault(x => x.Nickname == nickname);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInHand GetPlayersAction(string nickname, int actionIndex)
        {
            // ElementAt throws when the player has fewer actions than actionIndex + 1.
            return GetAllActions().Where(x => x.Nickname == nickname).ElementAt(actionIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInHand GetPlayersLastActionOnStreet(string nickname, Streets street)
        {
            var streetData = StreetDatas.FirstOrDefault(x => x.Street == street);
            if (streetData == null) return null;
            return streetData.Actions.LastOrDefault(x => x.Nickname == nickname);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ActionInHand> GetAllActions()
        {
            return StreetDatas.SelectMany(x => x.Actions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetPlayersOnStreet(Streets street)
        {
            var data = GetStreetData(street);
            if (data == null) return null;
            return data.GetPlayersOnStreet().ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetLimit()
        {
            // Tournaments are sized by buy-in, cash games by the big blind.
            if (IsTourney)
            {
                return TournamentInfo.BuyIn;
            }

            return BBAmount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StreetData GetOrCreateStreetData(Streets street)
        {
            StreetData streetData;
            // Adds the street at the end of the list if it is missing, then finds it again. The
            // list order therefore follows the order of calls.
            while (true)
            {
                streetData = StreetDatas.FirstOrDefault(x => x.Street == street);
                if (streetData != null)
                {
                    break;
                }
                StreetDatas.Add(new StreetData {Street = street});
            }

            return streetData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte GetPlayersLeftBeforeLastAction()
        {
            // Falls back to every seated player when no action has been recorded.
            return LastAction?.PlayersLeftInHand ?? (byte)Players.Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetInitialPot()
        {
            // The dead money before any street bet: each player's ante plus any small blind posted
            // out of queue.
            return Players.Sum(x => Ante + (x.PostedSmallBlindOutOfQueue ? SBAmount : 0));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsLastActionHerosFold()
        {
            if (LastAction == null)
            {
                return false;
            }
            // False when there is no last action or no configured hero.
            return LastAction.Nickname == HeroPlayerByConfig?.Nickname && LastAction.Type == ActionTypes.Fold;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand CloneByParsingHh()
        {
            // Builds a new Hand by re-parsing the stored history text with the room's parser.
            var strs = HH.GetStrokes();
            return ParseManager.ParseHand(strs, HH, ParseManager.GetParser(Room, strs), false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveActionUntil(ActionInHand lastAction)
        {
            // Keeps every action up to and including lastAction and removes the ones after it on
            // all streets. Each street is iterated over a copy so its list can be changed. If
            // lastAction is not found, nothing is removed.
            var itemFound = false;

            foreach (var streetData in StreetDatas)
            {
                foreach (var action in streetData.Actions.ToList())
                {
                    if (action == lastAction)
                    {
                        itemFound = true;
                        continue;
                    }

                    if (!itemFound)
                    {
                        continue;
                    }

                    streetData.Actions.Remove(action);
                }
            }

            LastAction = lastAction;
            LastStreetWithAction = lastAction.Street;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAllStreetDatasUntil(Streets lastStreet)
        {
            // Drops streets later than lastStreet. LastAction becomes the last action of the last
            // remaining street that has actions, and LastStreetWithAction is read from it.
            foreach (var streetData in StreetDatas.ToList())
            {
                if ((int)streetData.Street > (int)lastStreet)
                {
                    StreetDatas.Remove(streetData);
                    continue;
                }

                if (streetData.Actions.Count <= 0)
                {
                    continue;
                }

                LastAction = streetData.Actions.Last();
            }

            LastStreet = lastStreet;
            LastStreetWithAction = LastAction.Street;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAllStreetDatas()
        {
            // Back to the state before any street.
            StreetDatas.Clear();
            LastStreet = Streets.Preflop;
            LastStreetWithAction = Streets.Preflop;
            IsInInitialState = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetTotalBetInHand(PlayerInHand player)
        {
            // Investment without the dead small blind posted out of queue, so only money that
            // counts toward the player's bets is compared.
            return player.InvestmentInHand - (player.PostedSmallBlindOutOfQueue ? SBAmount : 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogInitialState(Session ses)
        {
            ses.LogObjectByAttrtibutes("hand[Initial]", this, typeof (InitialAttribute));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Hits(GameType GameType)
        {
            // The parameter shadows the GameType property, so this asks the given game type
            // whether this hand matches it.
            return GameType.Hits(this);
        }

        #endregion
    }
}
