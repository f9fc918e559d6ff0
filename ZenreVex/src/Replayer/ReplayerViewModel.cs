/*
 * Drives a hand replayer over a list of hands. It keeps an index into that list, wraps the hand at
 * that index in a ReplayerHandViewModel, and replaces that wrapper when the user steps to another
 * hand, loads a pasted hand history, switches profile or toggles card visibility. Each replacement
 * goes through the CurrentHand setter, which raises CurrentHandChanged, rebuilds the window title
 * and logs the hand text. The card-visibility flags and the profile chosen for a room are written
 * to the replayer configuration and saved at once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.MarkedHands;
using ZenreVex.PopupHudEditor;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    public class ReplayerViewModel : ObservableObject
    {
        /// <summary>
        /// Passed to each hand view model built from Hands; a pasted custom hand uses the hero
        /// nickname from config instead.
        /// </summary>
        private readonly string nickname;

        /// <summary>
        /// Set to null once a custom hand is loaded, which turns off both navigation commands.
        /// </summary>
        public List<Hand> Hands;

        /// <summary>
        /// Moves by exactly one per navigation step and is left unchanged when a custom hand
        /// replaces the list.
        /// </summary>
        public int CurrentHandIndex;

        /// <summary>
        /// Starts with an empty handler so the setter can invoke it without a null check.
        /// </summary>
        public event Action<ReplayerHandViewModel> CurrentHandChanged = delegate { };

        /// <summary>
        /// Replays hands[currentHandIndex]; next/previous step through hands. nickname is the
        /// player shown on the preferred seat.
        /// </summary>
        public ReplayerViewModel(List<Hand> hands, int currentHandIndex, string nickname)
        {
            this.nickname = nickname;
            this.Hands = hands;
            this.CurrentHandIndex = currentHandIndex;
            // Both flags go straight into the fields and skip the setters, so construction neither
            // saves config nor reloads a hand.
            this.showHerosCards = ConfigReplayer.I.ShowHerosCards;
            this.showOpponentsCards = ConfigReplayer.I.ShowOpponentsCards;
            this.AvailableProfiles = ReplayerProfile.AvailableProfiles;
            this.InitializeCommands();
            // No outside handler can subscribe before the constructor ends, so this first
            // assignment mainly sets Title and logs the hand.
            this.CurrentHand = new ReplayerHandViewModel(hands[currentHandIndex], nickname);
            // Later compared by reference in SwitchProfile and CanSwitchProfile.
            this.CurrentReplayerProfile = this.CurrentHand.ReplayerProfile;
        }

        private List<ReplayerProfile> availableProfiles;

        public List<ReplayerProfile> AvailableProfiles
        {
            get { return availableProfiles; }
            set { availableProfiles = value; }
        }

        private RectViewModel bounds;

        public RectViewModel Bounds
        {
            get { return bounds; }
            set
            {
                bounds = value;
                RaisePropertyChanged("Bounds");
            }
        }

        private ReplayerHandViewModel currentHand;

        public ReplayerHandViewModel CurrentHand
        {
            get
            {
                return this.currentHand;
            }
            set
            {
                // This is a reference check. Every caller assigns a newly built view model, so in
                // practice the setter always runs.
                if (this.currentHand != value)
                {
                    this.currentHand = value;
                    this.CurrentHandChanged(value);
                    // With blinds that RoundDeviation renders as 0.5 and 1 and table name T, the
                    // title reads "0.5/1 - T - " followed by the date. A blank table name formats
                    // as null, which is empty, so its part drops out.
                    this.Title = string.Format("{0}/{1}{2} - {3}", new object[]
                    {
                        DoubleExtensions.RoundDeviation(value.Hand.SBAmount),
                        DoubleExtensions.RoundDeviation(value.Hand.BBAmount),
                        (!string.IsNullOrWhiteSpace(value.Hand.TableName)) ? (" - " + value.Hand.TableName) : null,
                        value.Hand.DatePlayed
                    });
                    RaisePropertyChanged("CurrentHand");
                    LogSessions.Replayer.LogMessage("CurrentHand changed. CurrentHand=\n" + ((CurrentHand != null && CurrentHand.Hand != null) ? CurrentHand.Hand.HH : null));
                    if (this.currentHand == null)
                    {
                        LogSessions.Replayer.LogError("CurrentHand becomes null");
                    }
                }
            }
        }

        private bool showHerosCards;

        public bool ShowHerosCards
        {
            get => this.showHerosCards;
            set
            {
                // Returning early keeps an unchanged value from saving the config and rebuilding
                // the hand.
                if (this.showHerosCards == value)
                {
                    return;
                }
                this.showHerosCards = value;
                ConfigReplayer.I.ShowHerosCards = value;
                ConfigReplayer.I.Save();
                // The hand view model is rebuilt at the same state after the new setting is
                // stored.
                this.ReloadCurrentHand();
                this.RaisePropertyChanged("ShowHerosCards");
            }
        }

        private bool showOpponentsCards;

        public bool ShowOpponentsCards
        {
            get => this.showOpponentsCards;
            set
            {
                if (this.showOpponentsCards == value)
                {
                    return;
                }
                this.showOpponentsCards = value;
                ConfigReplayer.I.ShowOpponentsCards = value;
                ConfigReplayer.I.Save();
                this.ReloadCurrentHand();
                this.RaisePropertyChanged("ShowOpponentsCards");
            }
        }

        private string title;

        public string Title {
            get { return title; }
            set { title = value; 
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// This property raises no change notification, and profiles are compared by reference.
        /// </summary>
        public ReplayerProfile CurrentReplayerProfile { get; set; }

        /// <summary>
        /// Stops the replay only when StopCommand allows it.
        /// </summary>
        public void OnReplayerClosed()
        {
            if (this.CurrentHand == null)
            {
                return;
            }
            if (this.CurrentHand.StopCommand.CanExecute(null))
            {
                this.CurrentHand.StopCommand.Execute(null);
            }
        }

        #region Commands

        private void InitializeCommands()
        {
            // The navigation commands are enabled only while the index has a neighbour in Hands.
            this.ShowNextHandCommand = new RelayCommand(new Action(this.ShowNextHand), new Func<bool>(this.HasNextHand));
            this.ShowPreviousHandCommand = new RelayCommand(new Action(this.ShowPreviousHand), new Func<bool>(this.HasPreviousHand));
            this.SwitchProfileCommand = new RelayCommand<ReplayerProfile>(new Action<ReplayerProfile>(this.SwitchProfile), new Predicate<ReplayerProfile>(this.CanSwitchProfile));
        }

        private RelayCommand<ReplayerProfile> switchProfileCommand;
        public RelayCommand<ReplayerProfile> SwitchProfileCommand
        {
            get => this.switchProfileCommand;
            set => this.switchProfileCommand = value;
        }

        public ICommand ShowNextHandCommand { get;  set; }
        public ICommand ShowPreviousHandCommand { get; set; }
        /// <summary>
        /// Each get returns a new command, and the same holds for the mark and unmark commands.
        /// </summary>
        public ICommand SetHandCommand => new RelayCommand(new Action(this.SetCustomHand));

        /// <summary>Marks the hand shown (the marked hands window lists it); unmark takes it off.</summary>
        public ICommand MarkHandCommand => new RelayCommand(() => Workflow.Get<IMarkedHandsProvider>().Mark(this.CurrentHand.Hand),
            () => !Workflow.Get<IMarkedHandsProvider>().IsHandMarked(this.CurrentHand.Hand));

        public ICommand UnmarkHandCommand => new RelayCommand(() => Workflow.Get<IMarkedHandsProvider>().Unmark(this.CurrentHand.Hand),
            () => Workflow.Get<IMarkedHandsProvider>().IsHandMarked(this.CurrentHand.Hand));

        /// <summary>
        /// Shows a dialog prefilled with the last previewed hand history. The text is stored and
        /// saved, then parsed and processed with the reg helper and shown as the current hand.
        /// </summary>
        private void SetCustomHand()
        {
            string text = new DialogService().ShowDialog<string>(new HandHistoryDialogViewModel
            {
                HandHistory = ConfigPopupHudEditor.I.PreviewedHandHistory
            }, new OkCancelDialogView(new HandHistoryDialogView()), null);
            // A blank result is still saved as the previewed history, but the hand shown stays as
            // it was.
            if (string.IsNullOrWhiteSpace(text))
            {
                ConfigPopupHudEditor.I.PreviewedHandHistory = text;
                ConfigPopupHudEditor.I.Save();
                return;
            }
            LogSessions.Replayer.LogMessage("Switching to CUSTOM HH \n" + text);
            ConfigPopupHudEditor.I.PreviewedHandHistory = text;
            ConfigPopupHudEditor.I.Save();
            Hand hand = ParseManager.ParseHand(StringExtensions.GetStrokes(text), text, null, false);
            hand.Process(Workflow.Get<IRegHelper>());
            // With Hands null, HasNextHand and HasPreviousHand both return false.
            Hands = null;
            // The nickname is null when config names no hero.
            CurrentHand = new ReplayerHandViewModel(hand, hand.HeroPlayerByConfig?.Nickname);
        }

        private void ShowPreviousHand()
        {
            LogSessions.UserActions.LogMessage("Replayer: Show previous hand");
            // Only runs when HasPreviousHand holds, so the index stays at zero or above. With
            // three hands, index 1 becomes 0.
            this.CurrentHandIndex--;
            this.CurrentHand = new ReplayerHandViewModel(this.Hands[this.CurrentHandIndex], this.nickname);
        }

        private void ShowNextHand()
        {
            LogSessions.UserActions.LogMessage("Replayer: Show next hand");
            this.CurrentHandIndex++;
            this.CurrentHand = new ReplayerHandViewModel(this.Hands[this.CurrentHandIndex], this.nickname);
        }

        private void SwitchProfile(ReplayerProfile profile)
        {
            // Picking the profile already in use does nothing.
            if (this.CurrentReplayerProfile == profile)
            {
                return;
            }
            LogSessions.UserActions.LogMessage("Replayer: Switch profile. profile.RootDir = " + profile.RootDir);
            this.CurrentReplayerProfile = profile;
            // Remembers the profile's root directory for the current hand's room, so that room
            // keeps this choice in config.
            ConfigReplayer.I.ReplayersForRooms.AddOrSet(this.CurrentHand.Hand.Room, profile.RootDir);
            ConfigReplayer.I.Save();
            // The same hand is rebuilt so that the new profile takes effect.
            this.CurrentHand = new ReplayerHandViewModel(this.CurrentHand.Hand, this.nickname);
        }

        private void ReloadCurrentHand()
        {
            if (this.CurrentHand == null)
            {
                return;
            }
            // The state index is read from the old view model before it is replaced.
            int stateIndex = this.CurrentHand.CurrentHandStateIndex;
            // Auto-play is stopped on the old view model before that model is dropped.
            if (this.CurrentHand.IsAutoPlaying)
            {
                this.CurrentHand.StopCommand.Execute(null);
            }
            this.CurrentHand = new ReplayerHandViewModel(this.CurrentHand.Hand, this.nickname);
            // The state is applied first and its index set after. If state 7 was showing, the new
            // view model also shows state 7.
            this.CurrentHand.SetHandState(this.CurrentHand.HandStates[stateIndex], false);
            this.CurrentHand.CurrentHandStateIndex = stateIndex;
            // The view gave the new view model the grid's size when it took it; the layout is
            // pushed again for the state shown.
            this.CurrentHand.OnReplayerSizeChanged();
        }

        private bool HasNextHand()
        {
            // With three hands, index 2 fails the check against 2, so Next is disabled on the last
            // hand.
            return this.Hands != null && this.CurrentHandIndex < this.Hands.Count - 1;
        }

        private bool HasPreviousHand()
        {
            return this.Hands != null && this.CurrentHandIndex > 0;
        }

        private bool CanSwitchProfile(ReplayerProfile profile)
        {
            // Compares by reference, so only a different profile instance can be selected.
            return profile != this.CurrentReplayerProfile;
        }

        #endregion
    }
}
