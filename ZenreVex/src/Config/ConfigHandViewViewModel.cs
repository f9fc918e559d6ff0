/*
 * Keeps the hand-view display settings editable and redraws a sample hand whenever one of them
 * changes. SetModel copies colors, font sizes and layout flags from a ConfigHandView into
 * observable properties, and wraps each color in a ColorPickerViewModel whose SelectedColorChanged
 * is wired to a refresh. GetModel writes the values back into the model it is given and returns
 * that model. The constructor hooks this object's own PropertyChanged, so both property setters
 * and color picks lead to RefreshViewSample. RefreshViewSample parses and processes a built-in
 * tournament hand off the calling thread and hands the result to ShowSample. SetModel has to run
 * before GetModel, because GetModel dereferences the picker objects that SetModel creates.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using System.Threading.Tasks;
using ZenreVex.ParseAndProcess;
using System.ComponentModel;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    public partial class ConfigHandViewViewModel : ConfigViewModelBase<ConfigHandView>
    {
        public ConfigHandViewViewModel()
        {
            // Subscribing in the constructor means every later named change is seen, including the
            // many assignments SetModel makes, and each one that is not named Hand starts its own
            // refresh.
            PropertyChanged += ConfigViewModelBase_PropertyChanged;
        }

        /// <summary>
        /// Each color becomes a fresh ColorPickerViewModel subscribed to ViewSettingsChanged, so
        /// calling this again replaces the pickers from an earlier call instead of reusing them.
        /// </summary>
        public override void SetModel(ConfigHandView model)
        {
            // Assigning the picker property reports a change by itself, and the subscription on
            // the next line makes later color picks refresh the preview too.
            BackgroundColor = new ColorPickerViewModel(model.BackgroundColor);
            BackgroundColor.SelectedColorChanged += ViewSettingsChanged;
            PotColor = new ColorPickerViewModel(model.PotColor);
            PotColor.SelectedColorChanged += ViewSettingsChanged;
            InfoColor = new ColorPickerViewModel(model.InfoColor);
            InfoColor.SelectedColorChanged += ViewSettingsChanged;
            GroupColor = new ColorPickerViewModel(model.GroupColor);
            GroupColor.SelectedColorChanged += ViewSettingsChanged;
            HeartsColor = new ColorPickerViewModel(model.HeartsColor);
            HeartsColor.SelectedColorChanged += ViewSettingsChanged;
            SpadesColor = new ColorPickerViewModel(model.SpadesColor);
            SpadesColor.SelectedColorChanged += ViewSettingsChanged;
            DiamondsColor = new ColorPickerViewModel(model.DiamondsColor);
            DiamondsColor.SelectedColorChanged += ViewSettingsChanged;
            ClubsColor = new ColorPickerViewModel(model.ClubsColor);
            ClubsColor.SelectedColorChanged += ViewSettingsChanged;

            // Ten position pickers are built through GetColorPickerModel, which does the same
            // create-and-subscribe step as the explicit pairs above. GetModel reads each of these
            // ten keys back.
            PositionsColors = new Dictionary<Positions, ColorPickerViewModel>
            {
                { Positions.UTG, GetColorPickerModel(model.UtgColor) },
                { Positions.UTG1, GetColorPickerModel(model.Utg1Color) },
                { Positions.UTG2, GetColorPickerModel(model.Utg2Color) },
                { Positions.MP, GetColorPickerModel(model.MpColor) },
                { Positions.MP1, GetColorPickerModel(model.Mp1Color) },
                { Positions.MP2, GetColorPickerModel(model.Mp2Color) },
                { Positions.CO, GetColorPickerModel(model.COColor) },
                { Positions.BTN, GetColorPickerModel(model.BtnColor) },
                { Positions.SB, GetColorPickerModel(model.SBColor) },
                { Positions.BB, GetColorPickerModel(model.BBColor) }
        };

            // Plain values are copied one to one, though several names differ from the model's:
            // CardsSize holds CardsWidth, IsAmountInChips holds AmountInDollars and
            // DoNotShowAmount holds ToNotShowAmount.
            ActionFontSize = model.ActionFontSize;
            HerosActionFontSize = model.HerosActionFontSize;
            PotFontSize = model.PotFontSize;
            GroupFontSize = model.GroupFontSize;
            InfoFontSize = model.InfoFontSize;
            CardsSize = model.CardsWidth;
            IsAmountInBB = model.AmountInBB;
            IsAmountInChips = model.AmountInDollars;
            DoNotShowAmount = model.ToNotShowAmount;
            // The three row-layout flags are copied independently, and nothing here forces exactly
            // one of them to be true.
            IsAllActionsInARow = model.IsAllActionInOneRow;
            IsEveryActionInANewRow = model.IsEveryActionInOneRow;
            IsActionsInRoundPerRow = model.IsOneActionRoundInOneRow;
            IsHerosActionBold = model.IsHerosActionBold;
            IsPotAboveBoardCards = model.IsPotAboveBoardCards;
            IsPotUnderBoardCards = model.IsPotUnderBoardCards;
            // Pot-to-the-right has no field in the model and is derived instead. Example: above
            // false and under false gives right true, while above true gives right false.
            IsPotToTheRightOfBoardCards = !model.IsPotUnderBoardCards && !model.IsPotAboveBoardCards;
            IsPotInScopes = model.IsPotInScopes;
            IsGroupAboveCards = model.IsGroupAboveBoardCards;
            IsGroupBelowCards = model.IsGroupUnderBoardCards;
            // Group-on-the-left is derived the same way, true only when the group is stored as
            // neither above nor under the cards.
            IsGroupdOnTheLeftOfCards = !model.IsGroupAboveBoardCards && !model.IsGroupUnderBoardCards;
            // The card abbreviation picker is wired like the other pickers, with a change to it
            // also refreshing the sample.
            CardsAbbreviationColor = new ColorPickerViewModel(model.CardsAbbreviationForeground);
            CardsAbbreviationColor.SelectedColorChanged += ViewSettingsChanged;
            ShowAnte = model.ShowAnte;
            ShowBlindsLevelBeforeCards = model.ShowBlindsLevelBeforeCards;
            AutoReplay = model.AutoReplay;
        }

        /// <summary>
        /// Writes the current values into the given instance and returns that same instance, so the
        /// caller's object changes in place.
        /// </summary>
        public override ConfigHandView GetModel(ConfigHandView model)
        {
            model.BackgroundColor = BackgroundColor.SelectedColor;
            model.PotColor = PotColor.SelectedColor;
            model.InfoColor = InfoColor.SelectedColor;
            model.GroupColor = GroupColor.SelectedColor;
            model.HeartsColor = HeartsColor.SelectedColor;
            model.SpadesColor = SpadesColor.SelectedColor;
            model.DiamondsColor = DiamondsColor.SelectedColor;
            model.ClubsColor = ClubsColor.SelectedColor;
            // The dictionary indexer throws KeyNotFoundException if PositionsColors was replaced
            // by a dictionary missing any of these ten positions. The order of these writes does
            // not matter.
            model.Utg1Color = PositionsColors[Positions.UTG1].SelectedColor;
            model.Utg2Color = PositionsColors[Positions.UTG2].SelectedColor;
            model.UtgColor = PositionsColors[Positions.UTG].SelectedColor;
            model.Mp1Color = PositionsColors[Positions.MP1].SelectedColor;
            model.Mp2Color = PositionsColors[Positions.MP2].SelectedColor;
            model.MpColor = PositionsColors[Positions.MP].SelectedColor;
            model.COColor = PositionsColors[Positions.CO].SelectedColor;
            model.BtnColor = PositionsColors[Positions.BTN].SelectedColor;
            model.SBColor = PositionsColors[Positions.SB].SelectedColor;
            model.BBColor = PositionsColors[Positions.BB].SelectedColor;
            model.ActionFontSize = ActionFontSize;
            model.HerosActionFontSize = HerosActionFontSize;
            model.PotFontSize = PotFontSize;
            model.GroupFontSize = GroupFontSize;
            model.InfoFontSize = InfoFontSize;
            // CardsSize goes back to CardsWidth, mirroring the renamed mapping in SetModel.
            model.CardsWidth = CardsSize;
            model.AmountInBB = IsAmountInBB;
            // IsAmountInChips is stored into AmountInDollars.
            model.AmountInDollars = IsAmountInChips;
            model.ToNotShowAmount = DoNotShowAmount;
            model.IsAllActionInOneRow = IsAllActionsInARow;
            model.IsEveryActionInOneRow = IsEveryActionInANewRow;
            model.IsOneActionRoundInOneRow = IsActionsInRoundPerRow;
            model.IsHerosActionBold = IsHerosActionBold;
            // For pot and group only the above/under flags are written. The right and left options
            // are represented by both flags being false, which is how SetModel derives them on the
            // next load.
            model.IsPotAboveBoardCards = IsPotAboveBoardCards;
            model.IsPotInScopes = IsPotInScopes;
            model.IsPotUnderBoardCards = IsPotUnderBoardCards;
            model.IsGroupAboveBoardCards = IsGroupAboveCards;
            model.IsGroupUnderBoardCards = IsGroupBelowCards;
            model.CardsAbbreviationForeground = CardsAbbreviationColor.SelectedColor;
            model.ShowAnte = ShowAnte;
            model.ShowBlindsLevelBeforeCards = ShowBlindsLevelBeforeCards;
            model.AutoReplay = AutoReplay;

            return model;
        }

        /// <summary>
        /// Builds a picker from a stored color string and subscribes it, so picking a new position
        /// color refreshes the sample just like the named pickers do.
        /// </summary>
        private ColorPickerViewModel GetColorPickerModel(string color)
        {
            ColorPickerViewModel res = new ColorPickerViewModel(color);
            res.SelectedColorChanged += ViewSettingsChanged;

            return res;
        }


        /// <summary>
        /// The font and card size lists have plain setters that report no change, so replacing a
        /// list does not restart the sample refresh.
        /// </summary>
        private List<double> availableFontSizes;

        public List<double> AvailableFontSizes
        {
            get { return availableFontSizes; }
            set { availableFontSizes = value; }
        }

        private List<double> availableCardSizes;

        public List<double> AvailableCardSizes
        {
            get { return availableCardSizes; }
            set { availableCardSizes = value; }
        }

        /// <summary>
        /// Each setter from here on stores its value and calls RaisePropertyChanged with its own
        /// property name. Through the constructor's subscription, that restarts RefreshViewSample.
        /// </summary>
        private ColorPickerViewModel backgroundColor;

        public ColorPickerViewModel BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; RaisePropertyChanged("BackgroundColor"); }
        }

        private ColorPickerViewModel potColor;

        public ColorPickerViewModel PotColor
        {
            get { return potColor; }
            set { potColor = value; RaisePropertyChanged("PotColor"); }
        }

        private ColorPickerViewModel infoColor;

        public ColorPickerViewModel InfoColor
        {
            get { return infoColor; }
            set { infoColor = value; RaisePropertyChanged("InfoColor"); }
        }

        private ColorPickerViewModel groupColor;

        public ColorPickerViewModel GroupColor
        {
            get { return groupColor; }
            set { groupColor = value; RaisePropertyChanged("GroupColor"); }
        }

        private ColorPickerViewModel heartsColor;

        public ColorPickerViewModel HeartsColor
        {
            get { return heartsColor; }
            set { heartsColor = value; RaisePropertyChanged("HeartsColor"); }
        }

        private ColorPickerViewModel spadesColor;

        public ColorPickerViewModel SpadesColor
        {
            get { return spadesColor; }
            set { spadesColor = value; RaisePropertyChanged("SpadesColor"); }
        }

        private ColorPickerViewModel diamondsColor;

        public ColorPickerViewModel DiamondsColor
        {
            get { return diamondsColor; }
            set { diamondsColor = value; RaisePropertyChanged("DiamondsColor"); }
        }

        private ColorPickerViewModel clubsColor;

        public ColorPickerViewModel ClubsColor
        {
            get { return clubsColor; }
            set { clubsColor = value; RaisePropertyChanged("ClubsColor"); }
        }

        /// <summary>
        /// Maps each position to its picker. A Dictionary does not report edits to its entries, so
        /// only assigning a whole new dictionary through this setter raises a change.
        /// </summary>
        private Dictionary<Positions, ColorPickerViewModel> positionsColors;

        public Dictionary<Positions, ColorPickerViewModel> PositionsColors
        {
            get { return positionsColors; }
            set { positionsColors = value; RaisePropertyChanged("PositionsColors"); }
        }

        private double actionFontSize;

        public double ActionFontSize
        {
            get { return actionFontSize; }
            set { actionFontSize = value; RaisePropertyChanged("ActionFontSize"); }
        }

        private double herosActionFontSize;

        public double HerosActionFontSize
        {
            get { return herosActionFontSize; }
            set { herosActionFontSize = value; RaisePropertyChanged("HerosActionFontSize"); }
        }


        private double potFontSize;

        public double PotFontSize
        {
            get { return potFontSize; }
            set { potFontSize = value; RaisePropertyChanged("PotFontSize"); }
        }

        private double groupFontSize;

        public double GroupFontSize
        {
            get { return groupFontSize; }
            set { groupFontSize = value; RaisePropertyChanged("GroupFontSize"); }
        }

        private double infoFontSize;

        public double InfoFontSize
        {
            get { return infoFontSize; }
            set { infoFontSize = value; RaisePropertyChanged("InfoFontSize"); }
        }

        private double cardsSize;

        public double CardsSize
        {
            get { return cardsSize; }
            set { cardsSize = value; RaisePropertyChanged("CardsSize"); }
        }

        /// <summary>
        /// The amount display options for BB, chips or none are independent booleans that are
        /// copied to and from the model.
        /// </summary>
        private bool isAmountInBB;

        public bool IsAmountInBB
        {
            get { return isAmountInBB; }
            set { isAmountInBB = value; RaisePropertyChanged("IsAmountInBB"); }
        }


        private bool isAmountInChips;

        public bool IsAmountInChips
        {
            get { return isAmountInChips; }
            set { isAmountInChips = value; RaisePropertyChanged("IsAmountInChips"); }
        }

        private bool doNotShowAmount;

        public bool DoNotShowAmount
        {
            get { return doNotShowAmount; }
            set { doNotShowAmount = value; RaisePropertyChanged("DoNotShowAmount"); }
        }

        private bool isAllActionsInARow;

        public bool IsAllActionsInARow
        {
            get { return isAllActionsInARow; }
            set { isAllActionsInARow = value; RaisePropertyChanged("IsAllActionsInARow"); }
        }

        private bool isActionsInRoundPerRow;

        public bool IsActionsInRoundPerRow
        {
            get { return isActionsInRoundPerRow; }
            set { isActionsInRoundPerRow = value; RaisePropertyChanged("IsActionsInRoundPerRow"); }
        }

        private bool isEveryActionInANewRow;

        public bool IsEveryActionInANewRow
        {
            get { return isEveryActionInANewRow; }
            set { isEveryActionInANewRow = value; RaisePropertyChanged("IsEveryActionInANewRow"); }
        }

        private bool isHerosActionBold;

        public bool IsHerosActionBold
        {
            get { return isHerosActionBold; }
            set { isHerosActionBold = value; RaisePropertyChanged("IsHerosActionBold"); }
        }

        private bool isPotAboveBoardCards;

        public bool IsPotAboveBoardCards
        {
            get { return isPotAboveBoardCards; }
            set { isPotAboveBoardCards = value; RaisePropertyChanged("IsPotAboveBoardCards"); }
        }

        private bool isPotUnderBoardCards;

        public bool IsPotUnderBoardCards
        {
            get { return isPotUnderBoardCards; }
            set { isPotUnderBoardCards = value; RaisePropertyChanged("IsPotUnderBoardCards"); }
        }

        /// <summary>
        /// This field is set only by SetModel from the two pot flags and is not written back by
        /// GetModel.
        /// </summary>
        private bool isPotToTheRightOfBoardCards;

        public bool IsPotToTheRightOfBoardCards
        {
            get { return isPotToTheRightOfBoardCards; }
            set { isPotToTheRightOfBoardCards = value; RaisePropertyChanged("IsPotToTheRightOfBoardCards"); }
        }

        private bool isPotInScopes;

        public bool IsPotInScopes
        {
            get { return isPotInScopes; }
            set { isPotInScopes = value; RaisePropertyChanged("IsPotInScopes"); }
        }

        /// <summary>
        /// This field is set only by SetModel from the two group flags and is not written back by
        /// GetModel.
        /// </summary>
        private bool isGroupdOnTheLeftOfCards;

        public bool IsGroupdOnTheLeftOfCards
        {
            get { return isGroupdOnTheLeftOfCards; }
            set { isGroupdOnTheLeftOfCards = value; RaisePropertyChanged("IsGroupdOnTheLeftOfCards"); }
        }

        private bool isGroupAboveCards;

        public bool IsGroupAboveCards
        {
            get { return isGroupAboveCards; }
            set { isGroupAboveCards = value; RaisePropertyChanged("IsGroupAboveCards"); }
        }

        private bool isGroupBelowCards;

        public bool IsGroupBelowCards
        {
            get { return isGroupBelowCards; }
            set { isGroupBelowCards = value; RaisePropertyChanged("IsGroupBelowCards"); }
        }

        /// <summary>
        /// ActionSeprator is neither loaded by SetModel nor saved by GetModel, so its value lives
        /// only in this object.
        /// </summary>
        private string actionSeprator;

        public string ActionSeprator
        {
            get { return actionSeprator; }
            set { actionSeprator = value; RaisePropertyChanged("ActionSeprator"); }
        }


        /// <summary>
        /// This picker is created and subscribed in SetModel and saved to
        /// CardsAbbreviationForeground in GetModel.
        /// </summary>
        private ColorPickerViewModel cardsAbbreviationColor;

        public ColorPickerViewModel CardsAbbreviationColor
        {
            get { return cardsAbbreviationColor; }
            set { cardsAbbreviationColor = value; RaisePropertyChanged("CardsAbbreviationColor"); }
        }

        /// <summary>
        /// This flag and ShowAnte are copied directly between this object and the model, with no
        /// derivation.
        /// </summary>
        private bool showBlindsLevelBeforeCards;

        public bool ShowBlindsLevelBeforeCards
        {
            get { return showBlindsLevelBeforeCards; }
            set { showBlindsLevelBeforeCards = value; RaisePropertyChanged("ShowBlindsLevelBeforeCards"); }
        }

        private bool showAnte;

        public bool ShowAnte
        {
            get { return showAnte; }
            set { showAnte = value; RaisePropertyChanged("ShowAnte"); }
        }


        /// <summary>
        /// AutoReplay is copied to and from the model like the other flags, and nothing in this
        /// class reads it.
        /// </summary>
        private bool autoReplay;

        public bool AutoReplay
        {
            get { return autoReplay; }
            set { autoReplay = value; RaisePropertyChanged("AutoReplay"); }
        }

        /// <summary>
        /// Being async void, it returns to its caller at the first await while the parse runs on a
        /// Task.Factory.StartNew task. The continuation then resumes on the captured context, where
        /// ShowSample receives the processed hand. Several changes in a row start several
        /// independent runs.
        /// </summary>
        private async void RefreshViewSample()
        {
            // This is a fixed six-seat tournament hand with antes, blinds, a preflop raise, bets
            // on the flop and river, and a showdown. Its pot adds up to 6 antes of 3 = 18, plus
            // the small blind of 15, plus 60+60 preflop, 60+60 on the flop and 110+110 on the
            // river, for a total of 493 with no rake.
            string handSample =
          @"PokerStars Hand #111013460695: Tournament #858085477, $193.52+$6.48 USD Hold'em No Limit - Level II (15/30) - 2014/01/30 15:37:59 ET
Table '858085477 1' 6-max Seat #6 is the button
Seat 1: NorthWind7 (450 in chips) 
Seat 2: RiverStone (672 in chips) 
Seat 3: bluefinch (502 in chips) 
Seat 4: 3_tally_x_3 (564 in chips) 
Seat 5: quietoak (372 in chips) 
Seat 6: TightRange (440 in chips) 
NorthWind7: posts the ante 3
RiverStone: posts the ante 3
bluefinch: posts the ante 3
3_tally_x_3: posts the ante 3
quietoak: posts the ante 3
TightRange: posts the ante 3
NorthWind7: posts small blind 15
RiverStone: posts big blind 30
*** HOLE CARDS ***
bluefinch: folds 
3_tally_x_3: folds 
quietoak: folds 
TightRange: raises 30 to 60
NorthWind7: folds 
RiverStone: calls 30
*** FLOP *** [3s Js Kh]
RiverStone: checks 
TightRange: bets 60
RiverStone: calls 60
*** TURN *** [3s Js Kh] [3c]
RiverStone: checks 
TightRange: checks 
*** RIVER *** [3s Js Kh 3c] [2d]
RiverStone: checks 
TightRange: bets 110
RiverStone: calls 110
*** SHOW DOWN ***
TightRange: shows [Tc 8c] (a pair of Threes)
RiverStone: shows [Jc 7c] (two pair, Jacks and Threes)
RiverStone collected 493 from pot
*** SUMMARY ***
Total pot 493 | Rake 0 
Board [3s Js Kh 3c 2d]
Seat 1: NorthWind7 (small blind) folded before Flop
Seat 2: RiverStone (big blind) showed [Jc 7c] and won (493) with two pair, Jacks and Threes
Seat 3: bluefinch folded before Flop (didn't bet)
Seat 4: 3_tally_x_3 folded before Flop (didn't bet)
Seat 5: quietoak folded before Flop (didn't bet)
Seat 6: TightRange (button) showed [Tc 8c] and lost with a pair of Threes
";
            ZenreVex.ParseAndProcess.Hand handToShow = await Task.Factory.StartNew(() =>
            {
                // ParseHand receives the text twice, once as the output of GetStrokes and once
                // raw, and the null and false arguments are passed as they stand.
                ZenreVex.ParseAndProcess.Hand hand =
                    ParseManager.ParseHand(handSample.GetStrokes(), handSample, null, false);

                // The parsed hand is given a GameTypeOption marked as tournament and not cash,
                // matching the tournament header in the sample text.
                hand.GameTypeOption = new Model.GameTypeOption
                {
                    Id = 1,
                    GameType = new Poker.GameType
                    {
                        IsTourney = true,
                        IsCash = false
                    }
                };

                // Processing with RegHelper_EveryoneFish runs only after the game type is
                // assigned, so it already sees that option on the hand.
                hand.Process(new RegHelper_EveryoneFish());

                // The processed hand becomes the awaited result that is passed on to ShowSample.
                return hand;
            });

            // The processed hand is shown by the view part (ConfigHandViewViewModel.HandView.cs),
            // which builds the HandView preview; without it the call is left out.
            ShowSample(handToShow);
        }

        /// <summary>
        /// Partial hook that receives each processed sample hand after its parse and processing
        /// finish.
        /// </summary>
        partial void ShowSample(ZenreVex.ParseAndProcess.Hand handToShow);

        /// <summary>
        /// Any property name other than Hand starts a refresh. A Hand notification is ignored, so
        /// that it does not start another parse.
        /// </summary>
        private void ConfigViewModelBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Hand")
                RefreshViewSample();
        }

        /// <summary>
        /// Handles SelectedColorChanged for every picker. The color argument is not used here and
        /// only triggers the refresh.
        /// </summary>
        private void ViewSettingsChanged(string color)
        {
            RefreshViewSample();
        }
    }
}
