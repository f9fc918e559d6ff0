/*
 * Edits one saved range report and builds, stores and opens its results. SetModel copies the
 * report into bindable properties and GetModel writes them back. After SetModel, edits to the
 * watched flags, the base stats range counters or the expression save the report again at once.
 * The build and rebuild commands check the hand database and the expression, save the report, run
 * RangeReportBuilder with a progress observer and a cancellation token, and store the result
 * through IRangeResearchDbService. The open command reads stored report data on a background task
 * and shows it in a topmost popup window. Configuration and repository events reload the color
 * marker, game type and profile lists.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ZenreVex.Config;
using System.ComponentModel;
using ZenreVex.Properties;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Implements IReportLoadingObserver so that HandleOpeningReport can pass this instance to
    /// GetReportData as the loading observer.
    /// </summary>
    public class RangeReportViewModel : MultiEntityViewModel<RangeReport>, IReportLoadingObserver
    {
        /// <summary>
        /// Resolved once in the constructor and used by SetModel for the header and the data check;
        /// other methods resolve the service again through Workflow.Get.
        /// </summary>
        private readonly IRangeResearchDbService _rangeResearchDbService;
        private List<ColorMarker> _availableColorMarkers;
        private List<GameTypeOption> _availableGameTypes;
        private List<Rooms> _availableRooms;
        private bool _isNameInEditMode;
        private BaseStatsRangeViewModel _baseStatsRange;
        private StatisticalExpressionViewModel _expression;
        private bool _isFish;
        private bool _isReg;
        private ColorMarker _colorMarker;
        private GameTypeOption _gameType;
        private ProgressViewModel _buildProgress;
        private bool _hasReportResult;
        private string _buildProgressResult;
        private PopupProfile _popupProfile;
        private Rooms _room;
        private bool _isOpeningReport;
        private double _loadReportProgressPercents;
        private RangeReportResultViewModel _result;
        private bool _isReportTabSelected;
        /// <summary>
        /// A new source is created for each build, and its token goes to RangeReportBuilder.
        /// StopCommandHandler cancels whichever source the latest build created.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public List<ColorMarker> AvailableColorMarkers
        {
            get => _availableColorMarkers;
            set
            {
                _availableColorMarkers = value;
            }
        }

        public List<GameTypeOption> AvailableGameTypes
        {
            get => _availableGameTypes;
            set => _availableGameTypes = value;
        }

        private List<PopupProfile> _availableProfiles;
        public List<PopupProfile> AvailableProfiles
        {
            get { return _availableProfiles; }
            set
            {
                _availableProfiles = value;
            }
        }

        public List<Rooms> AvailableRooms
        {
            get => _availableRooms;
            set => _availableRooms = value;
        }

        public bool IsNameInEditMode
        {
            get => _isNameInEditMode;
            set
            {
                _isNameInEditMode = value;
                RaisePropertyChanged(nameof(IsNameInEditMode));
            }
        }

        public BaseStatsRangeViewModel BaseStatsRange
        {
            get => _baseStatsRange;
            set
            {
                _baseStatsRange = value;
                RaisePropertyChanged(nameof(BaseStatsRange));
            }
        }

        public StatisticalExpressionViewModel Expression
        {
            get => _expression;
            set
            {
                _expression = value;
                RaisePropertyChanged(nameof(Expression));
            }
        }

        public bool IsFish
        {
            get => _isFish;
            set
            {
                _isFish = value;
                RaisePropertyChanged(nameof(IsFish));
            }
        }

        public bool IsReg
        {
            get => _isReg;
            set
            {
                _isReg = value;
                RaisePropertyChanged(nameof(IsReg));
            }
        }

        public ColorMarker ColorMarker
        {
            get => _colorMarker;
            set
            {
                _colorMarker = value;
                RaisePropertyChanged(nameof(ColorMarker));
            }
        }

        public GameTypeOption GameType
        {
            get => _gameType;
            set
            {
                _gameType = value;
                RaisePropertyChanged(nameof(GameType));
            }
        }

        public ProgressViewModel BuildProgress
        {
            get => _buildProgress;
            set
            {
                _buildProgress = value;
                RaisePropertyChanged(nameof(BuildProgress));
            }
        }

        public bool HasReportResult
        {
            get => _hasReportResult;
            set
            {
                _hasReportResult = value;
                RaisePropertyChanged(nameof(HasReportResult));
            }
        }

        public string BuildProgressResult
        {
            get => _buildProgressResult;
            set
            {
                _buildProgressResult = value;
                RaisePropertyChanged(nameof(BuildProgressResult));
            }
        }

        public PopupProfile PopupProfile
        {
            get => _popupProfile;
            set
            {
                _popupProfile = value;
                RaisePropertyChanged(nameof(PopupProfile));
            }
        }

        public Rooms Room
        {
            get => _room;
            set
            {
                _room = value;
                RaisePropertyChanged(nameof(Room));
            }
        }

        public bool IsOpeningReport
        {
            get => _isOpeningReport;
            set
            {
                _isOpeningReport = value;
                RaisePropertyChanged(nameof(IsOpeningReport));
            }
        }

        public double LoadReportProgressPercents
        {
            get => _loadReportProgressPercents;
            set
            {
                _loadReportProgressPercents = value;
                RaisePropertyChanged(nameof(LoadReportProgressPercents));
            }
        }

        public RangeReportResultViewModel Result
        {
            get => _result;
            set
            {
                _result = value;
                RaisePropertyChanged(nameof(Result));
            }
        }

        public bool IsReportTabSelected
        {
            get => _isReportTabSelected;
            set
            {
                _isReportTabSelected = value;
                RaisePropertyChanged(nameof(IsReportTabSelected));
            }
        }

        /// <summary>
        /// Each getter returns a new RelayCommand. Its can-execute predicate is re-queried when
        /// CommandManager.InvalidateRequerySuggested is called, which BuildReportAsync does at the
        /// start and end of a build.
        /// </summary>
        public ICommand BuildReportCommand { get { return new RelayCommand(BuildReportCommandHandler, BuildReportCommandCanExecute); } }
        public ICommand RebuildReportCommand { get { return new RelayCommand(RebuildReportCommandHandler, RebuildReportCommandCanExecute); } }

        public ICommand StopCommand { get { return new RelayCommand(StopCommandHandler, StopCommandCanExecute); } }

        /// <summary>
        /// Enabled only when stored data exists and no open is in progress, so a second load cannot
        /// start while IsOpeningReport is true.
        /// </summary>
        public ICommand OpenReportCommand { get { return new RelayCommand(HandleOpeningReport, () => HasReportResult && !IsOpeningReport); } }

        public RangeReportViewModel()
        {
            _rangeResearchDbService = Workflow.Get<IRangeResearchDbService>();
            LoadColorMarkersVm();
            AvailableGameTypes = ConfigGameTypes.I.GameTypes;
            AvailableRooms = Enum.GetValues(typeof(Rooms)).Cast<Rooms>().ToList();
            LoadAvailableProfiles();
            // These subscriptions keep the selectable lists in step with configuration and profile
            // saves made elsewhere in the application.
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigColorMarkers>>().Subscribe(AvailableColorMarkersOnChanged);
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigGameTypes>>().Subscribe(AvailableGameOfPokerOnChanged);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<PopupProfile>>().Subscribe(PopupProfilesRepositoryOnObjectUpdated);
        }

        public override void SetModel(RangeReport model)
        {
            // The property sets below run before the auto-save handlers are attached, so loading a
            // report does not save it back.
            base.SetModel(model);

            BaseStatsRange = new BaseStatsRangeViewModel(model.BaseStatsRange, true, null);
            Expression = new StatisticalExpressionViewModel(model.Expression, true, null) { ShouldBeBoolean = true };
            IsReg = model.IsReg;
            IsFish = model.IsFish;
            // Guid.Empty means no marker. An id that is not found in the configuration also yields
            // null here.
            ColorMarker = model.ColorMarkerId != Guid.Empty ? ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x => x.Id == model.ColorMarkerId) : null;
            GameType = model.GameTypeOptionId != 0 ? ConfigGameTypes.I.GetGameType(model.GameTypeOptionId) : null;
            // Falls back to the first configured game type. GameType stays null only when the
            // configuration has none, and then HasGameType disables both build commands.
            if (GameType == null)
                GameType = ConfigGameTypes.I.GameTypes.FirstOrDefault();
            PopupProfile = MultyEntityExtensions.GetEntity<PopupProfile>(model.PopupProfileId) ?? Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault();
            // A null room becomes Unrecognized here, and GetModel turns Unrecognized back into
            // null.
            Room = model.Room ?? Rooms.Unrecognized;

            // For a stored header with 12 players loaded out of 500 processed, the text reads
            // "12/500" followed by the localized players-found label.
            var header = _rangeResearchDbService.GetReportHeader(model.Id);
            if (header != null)
                BuildProgressResult = $"{header.PlayersLoaded}/{header.PlayersProcessed} {Properties.RangeResearch.PlayersFound}";
            // A report saved with data can be opened (and rebuilt) again.
            HasReportResult = _rangeResearchDbService.HasData(model.Id);

            // The auto-save handlers are attached once all fields are set, as GetModel needs them.
            PropertyChanged -= ChildViewModel_PropertyChanged;
            // Removing the handler before adding it leaves one handler on this view model when
            // SetModel runs again. The child handlers go on the child view models that were just
            // created above.
            PropertyChanged += ChildViewModel_PropertyChanged;
            BaseStatsRange.CountersChanged += BaseStatsRange_CountersChanged;
            Expression.PropertyChanged += Expression_PropertyChanged;
        }

        public override RangeReport GetModel(RangeReport model)
        {
            base.GetModel(model);

            // The placeholder marker with a null Color, inserted by LoadColorMarkersVm, is stored
            // as Guid.Empty, so "no marker" survives a save and reload.
            model.ColorMarkerId = ColorMarker != null && ColorMarker.Color != null ? ColorMarker.Id : Guid.Empty;
            model.BaseStatsRange = BaseStatsRange.GetModel();
            model.Expression = Expression.GetModel();
            model.IsReg = IsReg;
            model.IsFish = IsFish;
            model.GameTypeOptionId = GameType.Id;
            model.Room = Room != Rooms.Unrecognized ? Room : null;
            // No selected profile is stored as 0.
            model.PopupProfileId = PopupProfile?.Id ?? 0;

            return model;
        }

        /// <summary>
        /// Called during report data loading; this view model takes no action for each loaded
        /// player.
        /// </summary>
        public void OnPlayerDataLoaded()
        {
        }

        /// <summary>
        /// The current state is saved first, so the builder works on the report as it is persisted.
        /// </summary>
        private async void BuildReportCommandHandler()
        {
            if (!CanStartBuildReport())
                return;

            var report = MultyEntityExtensions.SaveEntity(GetModel());
            await BuildReportAsync(report);
        }

        /// <summary>
        /// The old stored report is deleted on a background task and awaited before the report is
        /// saved and built again. This keeps the delete from running after the new result is
        /// stored.
        /// </summary>
        private async void RebuildReportCommandHandler()
        {
            if (!CanStartBuildReport())
                return;

            await Task.Factory.StartNew(() => Workflow.Get<IRangeResearchDbService>().DeleteReport(Model.Id));
            await BuildReportAsync(MultyEntityExtensions.SaveEntity(GetModel()));
        }

        /// <summary>
        /// Clearing HasReportResult here disables Open and Rebuild while the build runs.
        /// </summary>
        private async Task BuildReportAsync(RangeReport report)
        {
            RangeReportResult reportResult;
            BuildProgressResult = null;
            HasReportResult = false;

            var totalPlayers = Workflow.Get<PlayersRepository>().PlayersCount;
            // One observer, sized by the total player count, is shared by the progress view model
            // and the builder. It collects the counts and elapsed time used for the header and
            // summary below.
            var reportBuildObserver = new RangeReportBuildObserver(totalPlayers);
            BuildProgress = new ProgressViewModel(reportBuildObserver);
            var reportBuilder = new RangeReportBuilder(reportBuildObserver);
            // Forces command states to be re-evaluated now that BuildProgress exists: Build and
            // Rebuild turn off while it is working and Stop turns on.
            CommandManager.InvalidateRequerySuggested();

            _cancellationTokenSource = new CancellationTokenSource();
            var data = await reportBuilder.BuildReportAsync(report, _cancellationTokenSource.Token);
            // Data may be null. The header then records 0 players found, and the result is still
            // saved.
            reportResult = new RangeReportResult()
            {
                Data = data,
                Header = new RangeReportResultHeader(report, data?.PlayersFound ?? 0, reportBuildObserver.PlayersProcessedWhileFinding, reportBuildObserver.LoadedPlayers)
            };
            // Saving runs on a background task between the observer's saving notifications.
            reportBuildObserver.OnSavingStarted();
            await Task.Factory.StartNew(() => Workflow.Get<IRangeResearchDbService>().SaveReport(reportResult));
            reportBuildObserver.OnSavingCompleted();
            
            // A result counts as present only when data was produced. That switches the enabled
            // command from Build to Rebuild and enables Open.
            if (reportResult.Data != null)
                HasReportResult = true;
            else
                HasReportResult = false;
            // Elapsed time is formatted as hh:mm:ss. For example, 3725 seconds gives "01:02:05",
            // after the loaded/processed counts.
            BuildProgressResult = $"{reportBuildObserver.LoadedPlayers}/{reportBuildObserver.PlayersProcessedWhileFinding} {Properties.RangeResearch.PlayersFound}, {reportBuildObserver.ElapsedTime.ToString("hh\\:mm\\:ss")}";
            CommandManager.InvalidateRequerySuggested();
            // The new result view model replaces any earlier one and is marked selected.
            Result = new RangeReportResultViewModel(reportResult);
            Result.IsSelected = true;
        }

        private bool HasGameType()
        {
            return GameType != null;
        }

        /// <summary>
        /// Build and Rebuild differ only in the last test. With a game type, no running build and a
        /// stored result, Build returns false and Rebuild returns true.
        /// </summary>
        private bool BuildReportCommandCanExecute()
        {
            if (!HasGameType())
                return false;

            if (BuildProgress?.IsWorking ?? false)
                return false;

            if (!HasReportResult)
                return true;

            return false;
        }

        private bool RebuildReportCommandCanExecute()
        {
            if (!HasGameType())
                return false;

            if (BuildProgress?.IsWorking ?? false)
                return false;

            if (HasReportResult)
                return true;

            return false;
        }

        private void StopCommandHandler()
        {
            // Signals cancellation through the token that the running RangeReportBuilder received.
            _cancellationTokenSource.Cancel();
        }

        private bool StopCommandCanExecute()
        {
            return BuildProgress?.IsWorking ?? false;
        }

        /// <summary>
        /// Runs before both build paths and shows a dialog for each refusal. A blank or
        /// whitespace-only expression needs no verification.
        /// </summary>
        private bool CanStartBuildReport()
        {
            if (CheckDatabaseIsEmpty())
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.RangeResearch.EmptyDatabaseMsg);
                return false;
            }

            if (string.IsNullOrWhiteSpace(Expression.Value))
                return true;

            if (!Expression.IsVerified)
            {
                // Runs verification synchronously and checks the flag again, so an expression that
                // passes now does not block the build.
                Expression.VerifyCommand.Execute(null);
                if (!Expression.IsVerified)
                {
                    Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.RangeResearch.VerifyExpressoinMsg);
                    return false;
                }
            }

            return true;
        }

        private bool CheckDatabaseIsEmpty()
        {
            // Zero built hands counts as an empty database.
            return DatabaseService.GetBuiltHandsCount() <= 0;
        }

        /// <summary>
        /// IsOpeningReport is set first to disable the open command, and every exit path below
        /// resets it to false.
        /// </summary>
        private async void HandleOpeningReport()
        {
            IsOpeningReport = true;

            // Stored data is read on a background task for this report and game type, with this
            // instance as the loading observer.
            var reportData = await Task<RangeReportResultData>.Factory.StartNew(() => Workflow.Get<IRangeResearchDbService>().GetReportData(Model.Id, GameType.Id, this));
            if (reportData == null)
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog("Can't load report data");
                IsOpeningReport = false;
                return;
            }

            var data = new StatisticsViewData()
            {
                GameTypeOption = GameType,
                GameTypeStatData = reportData.Data,
            };
            // Without a selected profile, the popup profile configured for the game type's
            // GameType is used.
            var popupProfile = PopupProfile ?? MultyEntityExtensions.GetEntity<PopupProfile>(ConfigGameTypes.I.GetPopupProfileId(GameType.GameType));
            if (popupProfile == null)
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog(string.Format("No popup for \"{0}\"", GameType));
                IsOpeningReport = false;
                return;
            }
            var context = new StatisticsViewContext()
            {
                IsRangeResearchReport = true,
                PopupProfile = popupProfile,
            };
            var logical = new MainPopupLogical(data, context, popupProfile);
            var popupWindowVm = new PopupWindowLogical(logical)
            {
                PinOnMoved = false
            };
            // The popup window runs GCHelper.CollectAndLog when it closes. The window is then
            // linked to its popup logic as the root view.
            var view = ((Window)popupWindowVm.GetRootView()).ToForceGCOnClosed(GCHelper.CollectAndLog);
            popupWindowVm.RootView = view;
            ManualTreeHelper.SetLogicalView(view, popupWindowVm);
            // Places the window near the mouse, offset by -50 and -75, within the current monitor.
            WindowPositionHelper.SetToOpenNearMouseToFitMonitor(view, -50d, -75d);
            PopupHelper.SetIsMainPopup(view, true);
            ManualPopupHelper.InitializePopup(view, popupWindowVm, logical, 0);
            // Topmost keeps the report popup above other windows.
            view.Topmost = true;
            view.Show();
            IsOpeningReport = false;
        }

        /// <summary>
        /// Copies the configured markers and inserts a placeholder with a null Color at index 0 to
        /// mean "no marker". An existing selection is kept; otherwise the placeholder is selected.
        /// </summary>
        private void LoadColorMarkersVm()
        {
            AvailableColorMarkers = ConfigColorMarkers.I.ColorMarkers.ToList();
            AvailableColorMarkers.Insert(0, new ColorMarker() { Color = null });
            ColorMarker = ColorMarker ?? AvailableColorMarkers.First();
        }

        private void AvailableColorMarkersOnChanged(ConfigColorMarkers sender)
        {
            LoadColorMarkersVm();
        }

        private void AvailableGameOfPokerOnChanged(ConfigGameTypes sender)
        {
            // Reloads the list from the configuration singleton rather than from the sender.
            AvailableGameTypes = ConfigGameTypes.I.GameTypes;
        }

        private void PopupProfilesRepositoryOnObjectUpdated(PopupProfile obj)
        {
            LoadAvailableProfiles();
        }
        private void PopupProfilesRepositoryOnObjectDeleted(PopupProfile obj)
        {
            LoadAvailableProfiles();
        }
        private void PopupProfilesRepositoryOnObjectCreated(PopupProfile obj)
        {
            LoadAvailableProfiles();
        }

        /// <summary>
        /// Takes the repository's current list each time a profile save event arrives.
        /// </summary>
        private void LoadAvailableProfiles()
        {
            AvailableProfiles = Workflow.Get<Repository<PopupProfile>>().ListObjects;
        }

        private void ChildViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these five properties trigger an immediate save. Build state, progress and
            // result properties never reach the database through this handler.
            if (e.PropertyName == nameof(IsFish) || e.PropertyName == nameof(IsReg) || e.PropertyName == nameof(ColorMarker) || e.PropertyName == nameof(GameType) || e.PropertyName == nameof(Room))
            {
                MultyEntityExtensions.SaveEntity(GetModel());
            }
        }

        private void BaseStatsRange_CountersChanged(BaseStatsRangeViewModel obj)
        {
            // Any change to the range counters persists the whole report through GetModel.
            MultyEntityExtensions.SaveEntity(GetModel());
        }

        private void Expression_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every property change on the expression view model saves the report, not only
            // changes to its value.
            MultyEntityExtensions.SaveEntity(GetModel());
        }
    }
}
