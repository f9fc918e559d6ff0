/*
 * Drives a poker hand replayer's table view. The constructor turns a hand into an ordered list of
 * replay states, and commands move an index through that list: forward, backward, back to the
 * start, or on a timer. Each step goes through SetHandState, which copies the state's pot, board
 * and seat values into bindable properties and per-seat view models. The AddAnimations methods
 * then override some of those values and raise street events, so the view can animate bets going
 * into the pot and board cards appearing or leaving. Layout properties are recomputed from the
 * room's profile whenever ReplayerSize is set, separately from the current state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Replayer.Chips;
using Common;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Common;
using System.Windows;
using System.Windows.Input;
using ZenreVex.Config;

namespace ZenreVex.Replayer
{
    public class ReplayerHandViewModel : ObservableObject
    {
        private Size _replayerSize;
        private Point _playingAreaVerticalOffset;
        private Point _boardCardsStartPoint;
        private Point _potStartPoint;
        private Point _potChipsStartPoint;
        private double _potFontSize;
        private double _boardCardWidth;
        private List<Card> _boardCards;
        private double _pot;
        /// <summary>
        /// Pot chips grouped into heaps, each inner list being one heap; null once the final state
        /// has been reached.
        /// </summary>
        private List<List<ReplayerChip>> _potChipHeaps;
        private double _initialPot;
        private double _chipWidth;
        private double _colorMarkerWidth;

        /// <summary>
        /// The hand's replay steps, at the first one, drawn with the profile chosen for its room.
        /// nicknameOnPrefferedSeat is the player shown on the preferred seat.
        /// </summary>
        public ReplayerHandViewModel(Hand hand, string nicknameOnPrefferedSeat)
        {
            Hand = hand;
            NicknameOnPrefferedSeat = nicknameOnPrefferedSeat;
            ReplayerProfile = ReplayerProfile.GetForRoom(hand.Room);
            TableSize = hand.TableSize;
            // When the profile's image file is absent, TableImage stays null.
            if (System.IO.File.Exists(ReplayerProfile.TableImagePath))
            {
                TableImage = new BitmapImage(new Uri(ReplayerProfile.TableImagePath));
            }
            HandStates = ReplayerHandStatesBuilder.Build(hand, nicknameOnPrefferedSeat, ConfigReplayer.I.ShowHerosCards, ConfigReplayer.I.ShowOpponentsCards);
            InitializeCommands();
            // Requires the builder to return at least one state. Seats is still null here, so this
            // call creates the seat view models. Layout values stay at their defaults until
            // ReplayerSize is set, and HandStateChanged cannot have subscribers yet.
            SetHandState(HandStates[0], false);
        }

        #region Properties
        public Hand Hand { get; set; }
        public string NicknameOnPrefferedSeat { get; set; }
        public event Action<Streets> StreetCardsAnimated;
        public event Action<Streets> StreetCardsBackAnimated;
        public event Action<ReplayerHandViewModel, ReplayerHandState> HandStateChanged;
        public bool IsAutoPlaying { get; set; } = false;
        /// <summary>
        /// Reads HandStates live, so it follows CurrentHandStateIndex as soon as the index changes.
        /// </summary>
        public ReplayerHandState CurrentHandState => HandStates[CurrentHandStateIndex];
        public List<ReplayerHandState> HandStates { get; set; }
        public ReplayerProfile ReplayerProfile { get; set; }
        public int TableSize;
        public BitmapImage TableImage { get; set; }
        public List<ReplayerSeatViewModel> Seats { get; set; }
        public Size ReplayerSize
        {
            get { return _replayerSize; }
            set
            {
                _replayerSize = value;
                OnReplayerSizeChanged();
                // Layout is recomputed before the change is raised, so bindings see the new
                // positions together with the new size. The name strings in this and the other
                // setters must match the property names, or bindings will not refresh.
                RaisePropertyChanged("ReplayerSize");
            }
        }
        public Point PlayingAreaVerticalOffset
        {
            get { return _playingAreaVerticalOffset; }
            set
            {
                _playingAreaVerticalOffset = value;
                RaisePropertyChanged("PlayingAreaVerticalOffset");
            }
        }
        public Point BoardCardsStartPoint
        {
            get { return _boardCardsStartPoint; }
            set
            {
                _boardCardsStartPoint = value;
                RaisePropertyChanged("BoardCardsStartPoint");
            }
        }
        public Point PotStartPoint
        {
            get { return _potStartPoint; }
            set
            {
                _potStartPoint = value;
                RaisePropertyChanged("PotStartPoint");
            }
        }
        public Point PotChipsStartPoint
        {
            get { return _potChipsStartPoint; }
            set
            {
                _potChipsStartPoint = value;
                RaisePropertyChanged("PotChipsStartPoint");
            }
        }
        public double PotFontSize
        {
            get { return _potFontSize; }
            set
            {
                _potFontSize = value;
                RaisePropertyChanged("PotFontSize");
            }
        }
        public double BoardCardWidth
        {
            get { return _boardCardWidth; }
            set
            {
                _boardCardWidth = value;
                RaisePropertyChanged("BoardCardWidth");
            }
        }
        public List<Card> BoardCards
        {
            get { return _boardCards; }
            set
            {
                _boardCards = value;
                RaisePropertyChanged("BoardCards");
            }
        }
        public double Pot
        {
            get { return _pot; }
            set
            {
                _pot = value;
                RaisePropertyChanged("Pot");
            }
        }
        public List<List<ReplayerChip>> PotChipHeaps
        {
            get { return _potChipHeaps; }
            set
            {
                _potChipHeaps = value;
                RaisePropertyChanged("PotChipHeaps");
            }
        }
        public double InitialPot
        {
            get { return _initialPot; }
            set
            {
                _initialPot = value;
                RaisePropertyChanged("InitialPot");
            }
        }
        /// <summary>
        /// Raises no change notification. The step methods change it only after SetHandState and
        /// the animation calls have run.
        /// </summary>
        public int CurrentHandStateIndex { get; set; }
        public double ChipWidth
        {
            get { return _chipWidth; }
            set
            {
                _chipWidth = value;
                RaisePropertyChanged("ChipWidth");
            }
        }
        public double ColorMarkerWidth
        {
            get { return _colorMarkerWidth; }
            set
            {
                _colorMarkerWidth = value;
                RaisePropertyChanged("ColorMarkerWidth");
            }
        }

        #endregion

        #region Commands
        public ICommand NextActionCommand { get; set; }
        public ICommand PreviousActionCommand { get; set; }
        public ICommand StopCommand { get; set; }
        public ICommand PlayCommand { get; set; }
        public ICommand RestartCommand { get; set; }
        public ICommand ScrollToTheEndCommand { get; set; }
        /// <summary>
        /// The Can* predicates read the index and IsAutoPlaying each time WPF re-queries them, so
        /// button states follow the replay position.
        /// </summary>
        private void InitializeCommands()
        {
            NextActionCommand = new RelayCommand(OnNextActionExecute, CanNextActionExecute);
            PreviousActionCommand = new RelayCommand(OnPreviousActionExecute, CanPreviousActionExecute);
            PlayCommand = new RelayCommand(OnPlayExecute, CanPlayExecute);
            StopCommand = new RelayCommand(OnStopExecute, CanStopExecute);
            RestartCommand = new RelayCommand(OnRestartExecute, CanRestartExecute);
        }
        private void OnRestartExecute()
        {
            Restart();
        }
        /// <summary>
        /// Created on the first Play and reused afterwards; Stop only pauses it.
        /// </summary>
        private DispatcherTimer playTimer;
        public void OnPlayExecute()
        {
            if (IsAutoPlaying)
            {
                return;
            }

            IsAutoPlaying = true;
            if (playTimer is null)
            {
                playTimer = new DispatcherTimer();
                // The interval is read from config only when the timer is created, so later config
                // changes do not affect it.
                playTimer.Interval = TimeSpan.FromMilliseconds(ConfigReplayer.I.AutoPlayActionIntervalMs);
                playTimer.Tick += TimerTicked;
            }

            playTimer.Start();
        }
        private void OnStopExecute()
        {
            IsAutoPlaying = false;
            if (playTimer != null)
            {
                playTimer.Stop();
            }
        }
        public void OnNextActionExecute()
        {
            // Precondition: a next state exists, which CanNextActionExecute checks; otherwise the
            // indexer throws.
            var nextHandState = HandStates[CurrentHandStateIndex + 1];
            SetHandState(nextHandState, true);
            AddAnimationsToNextState(HandStates[CurrentHandStateIndex], nextHandState);
            // Incremented last on purpose: SetHandState and AddAnimationsToNextState both need
            // HandStates[CurrentHandStateIndex] to still be the state being left, to pick the
            // animation direction and its starting values.
            CurrentHandStateIndex++;
        }
        public void OnPreviousActionExecute()
        {
            var prevHandState = HandStates[CurrentHandStateIndex - 1];
            SetHandState(prevHandState, true);
            // HandStates[CurrentHandStateIndex] is still the later state being left, passed as
            // prevHandState, before the index is decremented.
            AddAnimationsToPreviosState(HandStates[CurrentHandStateIndex], prevHandState);
            CurrentHandStateIndex--;
        }
        public void Restart()
        {
            // Not animated, so the call does not depend on the current index, and each seat just
            // takes the first state's values.
            SetHandState(HandStates[0], false);
            CurrentHandStateIndex = 0;
        }
        #endregion

        #region Set states
        public void SetHandState(ReplayerHandState handState, bool animated)
        {
            try
            {
                // Shows the pot either in big blinds or in amounts, depending on config, rounded
                // to two decimals.
                Pot = DoubleExtensions.Rounded(ConfigReplayer.I.ShowBbsInsteadOfAmounts ? Math.Round(handState.PotInBB, 2) : Math.Round(handState.Pot, 2), 2);
                // Chips are always built from the money amount of InitialPot, even when the labels
                // show big blinds.
                PotChipHeaps = ChipHelper.GetChipHeaps(ChipHelper.GetChips(DoubleExtensions.Rounded(handState.InitialPot, 2), ReplayerProfile.Chips), ReplayerProfile.MaxChipHeapsInPot, ReplayerProfile.MaxChipsInHeap);
                InitialPot = DoubleExtensions.Rounded(ConfigReplayer.I.ShowBbsInsteadOfAmounts ? Math.Round(handState.InitialPotInBB, 2) : Math.Round(handState.InitialPot, 2), 2);
                // Copies the board into a new list so the bound collection is not the state's own.
                BoardCards = handState.BoardCards != null ? handState.BoardCards.ToList() : null;

                if (Seats is null)
                {
                    // Seat view models are created only once, from the first state applied; later
                    // states update them in place.
                    Seats = handState.Seats.Select(a => new ReplayerSeatViewModel(a, ReplayerProfile, TableSize, this)).ToList();
                }
                else
                {
                    // Seats are matched by position, so every state is expected to list its seats
                    // in the same order and count as the first one.
                    for (int i = 0; i < handState.Seats.Count; i++)
                    {
                        Seats[i].SetState(handState.Seats[i]);
                        if (animated)
                        {
                            // Direction comes from comparing StateIndex with the state still at
                            // CurrentHandStateIndex. For example, going from StateIndex 3 to 4
                            // animates forward, and going from 4 to 3 animates backward.
                            if (HandStates[CurrentHandStateIndex].StateIndex < handState.StateIndex)
                            {
                                Seats[i].AnimateStateSwitchToNext(HandStates[CurrentHandStateIndex].Seats[i], handState.Seats[i]);
                            }
                            else
                            {
                                Seats[i].AnimateStateSwitchToPrevious(HandStates[CurrentHandStateIndex].Seats[i], handState.Seats[i]);
                            }
                        }
                    }
                }

                HandStateChanged?.Invoke(this, handState);
            }
            catch (Exception e)
            {
                LogSessions.Main.LogException("in ReplayerHandViewModel.SetHandState", e);
            }
        }
        public void AddAnimationsToNextState(ReplayerHandState prevHandState, ReplayerHandState newHandState)
        {
            // Runs only when the step crosses into a later street, for example from flop to turn.
            if (newHandState != null && prevHandState != null && newHandState.Street > prevHandState.Street)
            {
                Seats?.NotNull().ForEach(x =>
                {
                    var prevSeatState = prevHandState.GetSeatState(x.Nickname);
                    // Overrides the bet that SetHandState just applied with the previous street's
                    // bet, so the chips shown are the ones moved into the pot. ChipsAmount always
                    // uses the money amount.
                    x.BetAmount = DoubleExtensions.Rounded(ConfigReplayer.I.ShowBbsInsteadOfAmounts ? prevSeatState.BetAmountInBB : prevSeatState.BetAmount, 2);
                    x.ChipsAmount = DoubleExtensions.Rounded(prevSeatState.BetAmount, 2);
                    x.RaiseChipsToPotAnimated(PotChipsStartPoint);
                });

                // Raised after every seat has started its chip animation, carrying the new street
                // so the view can deal its cards.
                StreetCardsAnimated?.Invoke(newHandState.Street);
            }

            // On the final state the pot display is emptied, even when no street change happened.
            if (newHandState != null && newHandState.IsFinalState)
            {
                Pot = 0;
                InitialPot = 0;
                PotChipHeaps = null;
            }
        }
        public void AddAnimationsToPreviosState(ReplayerHandState prevHandState, ReplayerHandState newHandState)
        {
            // Runs only when stepping back across a street boundary.
            if (prevHandState != null && newHandState.Street < prevHandState.Street)
            {
                // Restores the board of the street being left, replacing the shorter board
                // SetHandState applied, so the listener of StreetCardsBackAnimated can animate
                // those cards away.
                BoardCards = prevHandState.BoardCards.ToList();
                StreetCardsBackAnimated?.Invoke(prevHandState.Street);
            }
        }
        #endregion

        #region OnFunctions
        public void OnReplayerSizeChanged()
        {
            var size = ReplayerSize;
            // Each seat arranges itself against the new size; before the seats exist, only the
            // profile values below are updated.
            Seats?.ForEach(seatViewModel => seatViewModel?.Arrange(size, ReplayerProfile, TableSize));

            if (ReplayerProfile != null)
            {
                // Profile widths are fractions of the replayer width. For example, a width of 800
                // and a fraction of 0.03 give 24.
                BoardCardWidth = ReplayerProfile.BoardCardWidth * size.Width;
                BoardCardsStartPoint = ReplayerProfile.BoardTopLeftCorner.Scale(size.Width, size.Height);
                PotStartPoint = ReplayerProfile.PotTopLeftCorner.Scale(size.Width, size.Height);
                PotChipsStartPoint = ReplayerProfile.PotChipsStartPoint.Scale(size.Width, size.Height);
                ChipWidth = size.Width * ReplayerProfile.ChipWidth;
                ColorMarkerWidth = size.Width * ReplayerProfile.ColorMarkerWidth;
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Each tick advances one state while auto-playing. At the last state it stops the timer
        /// through StopCommand.
        /// </summary>
        private void TimerTicked(object sender, EventArgs e)
        {
            if (IsAutoPlaying)
            {
                if (NextActionCommand.CanExecute(null))
                {
                    NextActionCommand.Execute(null);
                }
                else
                {
                    StopCommand.Execute(null);
                    // Forces WPF to re-query CanExecute at once, so Play, Stop and Restart update
                    // without waiting for user input.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }
        private bool CanNextActionExecute()
        {
            // With 5 states, stepping forward is allowed at indexes 0 to 3 and disallowed at index
            // 4.
            return CurrentHandStateIndex < HandStates.Count - 1;
        }
        private bool CanPreviousActionExecute()
        {
            return CurrentHandStateIndex > 0;
        }
        private bool CanPlayExecute()
        {
            // Play needs a remaining state, so auto-play cannot start at the end of the hand.
            return !IsAutoPlaying && CurrentHandStateIndex < HandStates.Count - 1;
        }
        private bool CanStopExecute()
        {
            return IsAutoPlaying;
        }
        private bool CanRestartExecute()
        {
            // Restart is disabled while auto-playing and when already at the first state.
            return !IsAutoPlaying && CurrentHandStateIndex > 0;
        }
        #endregion
    }
}
