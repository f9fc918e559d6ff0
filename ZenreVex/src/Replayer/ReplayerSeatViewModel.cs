/*
 * Holds the displayed values of one replayer seat and raises change notifications for its view.
 * SetState shows a ReplayerSeatState directly. The two Animate methods, called with the
 * neighbouring state, fire events that the view plays as animations, and they may first set the
 * bet back to the old amount so the animation starts from it. Amounts show in money or in big
 * blinds by ShowBbsInsteadOfAmounts, while chip heaps are always built from money amounts through
 * ChipHelper. Arrange computes the seat's rectangle, chip spot and sizes from the table size and
 * the profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// One seat of the replayed table: what it shows for the current state, where it sits, and the
    /// animation events its view (ReplayerSeatView) plays when the state changes.
    /// </summary>
    public class ReplayerSeatViewModel : ObservableObject
    {
        private double _betAmount;
        private double _chipsAmount;
        private double _stacksize;
        private bool _isActive;
        private bool _isWinner;
        private bool _isCardsHidden;
        private bool _isCardsVisible;
        private List<ReplayerCardViewModel> _hiddenCards;
        private List<ReplayerCardViewModel> _visibleCards;
        private List<List<ReplayerChip>> _chipHeaps;
        private RectViewModel _seatBounds;
        private Point _chipsLeftBottomCorner;
        private double _chipWidth;
        private double _cardWidth;

        /// <summary>
        /// The profile must be set before SetState, since setting ChipsAmount builds heaps from it.
        /// </summary>
        public ReplayerSeatViewModel(ReplayerSeatState state, ReplayerProfile profile, int tableSize, ReplayerHandViewModel parent)
        {
            ParentHandViewModel = parent;
            ReplayerProfile = profile;
            TableSize = tableSize;
            Nickname = state.Nickname;
            SeatNmb = state.SeatNmb;
            SetState(state);
        }

        #region Animation events

        /// <summary>
        /// Fired when a bet is placed on an empty spot.
        /// </summary>
        public event Action ChipsAnimated;
        /// <summary>
        /// Carries the pot point the chips fly to.
        /// </summary>
        public event Action<Point> ChipsToPotAnimated;
        public event Action ChipsBackAnimated;
        /// <summary>
        /// The extra-chip events carry the money difference for the chips and the displayed
        /// difference, in money or big blinds, for the label.
        /// </summary>
        public event Action<double, double> ExtraChipsAnimated;
        public event Action<double, double> ExtraChipsBackAnimated;
        public event Action<Point> ChipsToPotBackAnimated;
        public event Action<ActionTypes> ActionAnimated;
        public event Action FoldAnimated;
        public event Action FoldBackAnimated;
        /// <summary>
        /// Carries the won amount in money and in big blinds.
        /// </summary>
        public event Action<double, double> ChipsToWinnerAnimated;
        public event Action IsActiveAnimated;

        #endregion

        #region Properties

        public ReplayerHandViewModel ParentHandViewModel { get; }
        public ReplayerProfile ReplayerProfile { get; set; }
        public int TableSize { get; set; }
        public string Nickname { get; }
        public int SeatNmb { get; }

        /// <summary>
        /// The stack, in big blinds when ShowBbsInsteadOfAmounts is on.
        /// </summary>
        public double Stacksize { get => _stacksize; set { _stacksize = value; RaisePropertyChanged(); } }

        /// <summary>
        /// The bet shown at the seat, in big blinds when ShowBbsInsteadOfAmounts is on.
        /// </summary>
        public double BetAmount { get => _betAmount; set { _betAmount = value; RaisePropertyChanged(); } }

        /// <summary>
        /// The money amount the chips at the seat are drawn for.
        /// </summary>
        public double ChipsAmount
        {
            get => _chipsAmount;
            set
            {
                _chipsAmount = value;
                RaisePropertyChanged();
                // Heaps come from the profile's denominations, with at most MaxChipHeapsInBet
                // heaps, and there are none without a profile. With the default chips, 1.3 gives
                // one chip each of 1, 0.25 and 0.05, so three heaps.
                ChipHeaps = ReplayerProfile == null ? null : ChipHelper.GetChipHeaps(ChipHelper.GetChips(value.Rounded(), ReplayerProfile.Chips), ReplayerProfile.MaxChipHeapsInBet, ReplayerProfile.MaxChipsInHeap);
            }
        }

        public List<List<ReplayerChip>> ChipHeaps { get => _chipHeaps; set { _chipHeaps = value; RaisePropertyChanged(); } }
        public bool IsActive { get => _isActive; set { _isActive = value; RaisePropertyChanged(); } }
        public bool IsWinner { get => _isWinner; set { _isWinner = value; RaisePropertyChanged(); } }

        /// <summary>
        /// Whether the card backs (HiddenCards) are drawn.
        /// </summary>
        public bool IsCardsHidden { get => _isCardsHidden; set { _isCardsHidden = value; RaisePropertyChanged(); } }

        /// <summary>
        /// Whether the face-up cards (VisibleCards) are drawn.
        /// </summary>
        public bool IsCardsVisible { get => _isCardsVisible; set { _isCardsVisible = value; RaisePropertyChanged(); } }

        public List<ReplayerCardViewModel> HiddenCards { get => _hiddenCards; set { _hiddenCards = value; RaisePropertyChanged(); } }
        public List<ReplayerCardViewModel> VisibleCards { get => _visibleCards; set { _visibleCards = value; RaisePropertyChanged(); } }

        public RectViewModel SeatBounds { get => _seatBounds; set { _seatBounds = value; RaisePropertyChanged(); } }
        public Point ChipsLeftBottomCorner { get => _chipsLeftBottomCorner; set { _chipsLeftBottomCorner = value; RaisePropertyChanged(); } }
        public double ChipWidth { get => _chipWidth; set { _chipWidth = value; RaisePropertyChanged(); } }
        public double CardWidth { get => _cardWidth; set { _cardWidth = value; RaisePropertyChanged(); } }

        #endregion

        /// <summary>
        /// Shows the state at once, without animation.
        /// </summary>
        public void SetState(ReplayerSeatState state)
        {
            var inBB = ConfigReplayer.I.ShowBbsInsteadOfAmounts;
            Stacksize = (inBB ? state.StacksizeInBB : state.Stacksize).Rounded();
            // A winning seat shows its winnings in the bet spot instead of a bet.
            BetAmount = (state.IsWinner ? (inBB ? state.WonAmountInBB : state.WonAmount) : inBB ? state.BetAmountInBB : state.BetAmount).Rounded();
            // Chips always use money amounts, whatever the display setting.
            ChipsAmount = state.IsWinner ? state.WonAmount : state.BetAmount;
            IsActive = state.IsActive;
            IsWinner = state.IsWinner;

            // A seat whose cards are not visible gets CardsCount card backs; a visible one gets
            // none.
            HiddenCards = state.IsCardsVisible ? new List<ReplayerCardViewModel>()
                : Enumerable.Range(0, state.CardsCount).Select(x => new ReplayerCardViewModel { IsHidden = true }).ToList();
            // Cards is read only when visible, and the builder sets visible only for known cards.
            VisibleCards = state.IsCardsVisible ? state.Cards.Select(x => new ReplayerCardViewModel { Card = x }).ToList() : new List<ReplayerCardViewModel>();
            // A folded seat draws neither backs nor faces.
            IsCardsHidden = !state.IsFolded && HiddenCards.Count > 0;
            IsCardsVisible = !state.IsFolded && VisibleCards.Count > 0;
        }

        /// <summary>
        /// Plays the step forward from prevState to newState (already shown by SetState). A bet
        /// that grows on the same street is drawn again from the old amount while the extra chips
        /// fly in; bets going into the pot at a new street are the hand view model's part.
        /// </summary>
        public void AnimateStateSwitchToNext(ReplayerSeatState prevState, ReplayerSeatState newState)
        {
            // The action label comes from the new state, and Clone clears LastAction, so only the
            // seat that acted fires this.
            if (newState.LastAction != null)
            {
                ActionAnimated?.Invoke(newState.LastAction.Value);
            }
            if (newState.IsFolded && !prevState.IsFolded)
            {
                FoldAnimated?.Invoke();
            }
            // Winning takes precedence, so a bet growing in the same step is not animated
            // separately.
            if (newState.IsWinner && !prevState.IsWinner)
            {
                ChipsToWinnerAnimated?.Invoke(newState.WonAmount, newState.WonAmountInBB);
            }
            else if (newState.Street == prevState.Street && newState.BetAmount > prevState.BetAmount)
            {
                // From an empty spot the whole bet animates in, so the display needs no rollback.
                if (prevState.BetAmount.IsAlmostZero())
                {
                    ChipsAnimated?.Invoke();
                }
                else
                {
                    var inBB = ConfigReplayer.I.ShowBbsInsteadOfAmounts;
                    // The label and chips roll back to the old bet so the view adds the extra on
                    // top. With 2 out and a raise to 6, the extra is 4, or 2 in big blinds of 2.
                    BetAmount = (inBB ? prevState.BetAmountInBB : prevState.BetAmount).Rounded();
                    ChipsAmount = prevState.BetAmount;
                    ExtraChipsAnimated?.Invoke(newState.BetAmount - prevState.BetAmount,
                        inBB ? newState.BetAmountInBB - prevState.BetAmountInBB : newState.BetAmount - prevState.BetAmount);
                }
            }
            // Fires on any change, whether the seat gains or loses the turn.
            if (newState.IsActive != prevState.IsActive)
            {
                IsActiveAnimated?.Invoke();
            }
        }

        /// <summary>
        /// Plays the step back from curState to prevState (already shown by SetState).
        /// </summary>
        public void AnimateStateSwitchToPrevious(ReplayerSeatState curState, ReplayerSeatState prevState)
        {
            if (curState.IsFolded && !prevState.IsFolded)
            {
                FoldBackAnimated?.Invoke();
            }
            // Going back over a street change returns the earlier bet from the pot to the seat.
            if (curState.Street > prevState.Street && prevState.BetAmount > 0)
            {
                ChipsToPotBackAnimated?.Invoke(ParentHandViewModel.PotChipsStartPoint);
            }
            else if (curState.BetAmount > prevState.BetAmount)
            {
                if (prevState.BetAmount.IsAlmostZero())
                {
                    // When going back to an empty spot, the current bet is shown again so the view
                    // can take it away.
                    var inBB = ConfigReplayer.I.ShowBbsInsteadOfAmounts;
                    BetAmount = (inBB ? curState.BetAmountInBB : curState.BetAmount).Rounded();
                    ChipsAmount = curState.BetAmount;
                    ChipsBackAnimated?.Invoke();
                }
                else
                {
                    // The extra chips leave the existing heap; the second argument is the
                    // difference in big blinds.
                    ExtraChipsBackAnimated?.Invoke(curState.BetAmount - prevState.BetAmount, curState.BetAmountInBB - prevState.BetAmountInBB);
                }
            }
            if (curState.IsActive != prevState.IsActive)
            {
                IsActiveAnimated?.Invoke();
            }
        }

        /// <summary>
        /// The hand view model calls this when bets go to the pot at a new street, passing the
        /// pot's point.
        /// </summary>
        public void RaiseChipsToPotAnimated(Point potChipsStartPoint)
        {
            ChipsToPotAnimated?.Invoke(potChipsStartPoint);
        }

        /// <summary>
        /// Places the seat on the table's ellipse. Seats go clockwise by seat number from the
        /// bottom, where the parent's NicknameOnPrefferedSeat sits (else seat 1).
        /// </summary>
        public void Arrange(Size size, ReplayerProfile profile, int tableSize)
        {
            if (profile == null || tableSize <= 0)
            {
                return;
            }

            // The preferred nickname's seat is drawn at the bottom; without one, seat 1 is.
            var preferredSeat = ParentHandViewModel.CurrentHandState.GetSeatState(ParentHandViewModel.NicknameOnPrefferedSeat ?? "")?.SeatNmb ?? 1;
            // The double modulo keeps the index in 0..tableSize-1 for seats numbered below the
            // preferred one: with a table of 6, preferred seat 4 and seat 2, (-2 % 6 + 6) % 6 = 4.
            var index = ((SeatNmb - preferredSeat) % tableSize + tableSize) % tableSize;
            // On screen y grows downward, so the angle π/2 points straight down and index 0 sits
            // at the bottom. Each index adds one table-size share of the circle.
            var angle = Math.PI / 2 + 2 * Math.PI * index / tableSize;
            var center = profile.TableCenter.Scale(size.Width, size.Height);
            var seatCenter = new Point(center.X + profile.TableRadiusX * size.Width * Math.Cos(angle), center.Y + profile.TableRadiusY * size.Height * Math.Sin(angle));
            var width = profile.SeatWidth * size.Width;
            var height = profile.SeatHeight * size.Height;
            SeatBounds = new RectViewModel(new Rect(seatCenter.X - width / 2, seatCenter.Y - height / 2, width, height));
            // The chip spot is BetDistance of the way from the seat centre toward the table
            // centre: a seat at y 800, a centre at 470 and BetDistance 0.35 give y 684.5.
            ChipsLeftBottomCorner = new Point(seatCenter.X + (center.X - seatCenter.X) * profile.BetDistance, seatCenter.Y + (center.Y - seatCenter.Y) * profile.BetDistance);
            // Sizes scale with the width, so chips and cards keep their proportion to the table.
            ChipWidth = profile.ChipWidth * size.Width;
            CardWidth = profile.CardWidth * size.Width;
        }
    }
}
