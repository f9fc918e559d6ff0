/*
 * Builds and maintains the players list shown by a WPF view. Each repository player becomes a
 * PlayerInListViewModel that pairs hands data with base stats. The list is filtered by the cash or
 * the tournament filter, depending on the current mode, then published through a
 * ListCollectionView. Search results go to a separate found collection. Mode and filter choices
 * are stored in the ConfigPlayersList singleton and read back from it when filter predicates are
 * built. Aggregator events trigger rebuilds or a full clear, while repository change events only
 * raise IsRefreshRequired until the user refreshes.
 */
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Common.Constants;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataProcessor;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZenreVex.Database
{
	public class PlayersListViewModel : ObservableObject, ISearchBoxObserver
	{
		#region Constants and Fields

		/// <summary>
		/// A new source is created for each rebuild. Only ClearCollections cancels it, which stops
		/// the running rebuild loop and makes its result be discarded.
		/// </summary>
		private CancellationTokenSource _cancellationTokenSource;

		private PlayersRepository _playersRepository;
		private PlayersBaseStatsRepository _playersBaseStatsRepository;
		private PlayerNotesProvider _playerNotesProvider;
		public static int MaxPlayersToShow = 200;

		/// <summary>
		/// This flag is true only while ClearCollections runs. The filter handlers and
		/// UpdateFilteredPlayers check it, so rebuilds requested in the middle of a clear are
		/// skipped.
		/// </summary>
		public bool _isProcessingStatiscsCleared;

		private ObservableCollection<PlayerInListViewModel> _filteredPlayers;
		private ListCollectionView _filteredPlayersView;
		private ObservableCollection<PlayerInListViewModel> _foundPlayers;
		private ListCollectionView _foundPlayersView;
		private SearchBoxViewModel _searchBox;
		private int _playersCount;
		private bool _hasPlayers;
		private bool _isSearching;
		private bool _isUpdatingPlayers;
		private bool _isRefreshRequired;
		private PlayersCashFilterViewModel _cashFilter;
		private PlayersTournamentsFilterViewModel _tournamentsFiter;
		private bool _isInCashMode;
		private string _sortingColumnId;
		private bool _isExpanded;
		private bool _toSortInUIThread;

		private ICommand _openPlayersPopupCommand;
		private ICommand _refreshCommand;

		/// <summary>
		/// It has one slot, so only one UpdateFilteredPlayers run builds and publishes at a time.
		/// Later calls wait asynchronously instead of blocking the UI thread.
		/// </summary>
		private SemaphoreSlim _updateFilteredPlayersLock;

		#endregion

		#region Properties

		/// <summary>
		/// The setter raises no change notification. Bindings see new data through
		/// FilteredPlayersView, which UpdateFilteredPlayers sets right after this.
		/// </summary>
		public ObservableCollection<PlayerInListViewModel> FilteredPlayers
		{
			get => _filteredPlayers;
			set
			{
				_filteredPlayers = value;
			}
		}

		public ListCollectionView FilteredPlayersView
		{
			get => _filteredPlayersView;
			set
			{
				_filteredPlayersView = value;
				RaisePropertyChanged("FilteredPlayersView");
			}
		}

		public ObservableCollection<PlayerInListViewModel> FoundPlayers
		{
			get => _foundPlayers;
			set
			{
				_foundPlayers = value;
			}
		}

		public ListCollectionView FoundPlayersView
		{
			get => _foundPlayersView;
			set
			{
				_foundPlayersView = value;
				RaisePropertyChanged("FoundPlayersView");
			}
		}

		public SearchBoxViewModel SearchBox
		{
			get => _searchBox;
			set
			{
				_searchBox = value;
				RaisePropertyChanged("SearchBox");
			}
		}

		/// <summary>
		/// Setting the count also derives HasPlayers. For example, 0 gives false and 37 gives true.
		/// </summary>
		public int PlayersCount
		{
			get => _playersCount;
			set
			{
				_playersCount = value;
				HasPlayers = PlayersCount > 0;
				RaisePropertyChanged("PlayersCount");
			}
		}

		public bool HasPlayers
		{
			get => _hasPlayers;
			set
			{
				_hasPlayers = value;
				RaisePropertyChanged("HasPlayers");
			}
		}

		public bool IsSearching
		{
			get => _isSearching;
			set
			{
				_isSearching = value;
				RaisePropertyChanged("IsSearching");
			}
		}

		public bool IsUpdatingPlayers
		{
			get => _isUpdatingPlayers;
			set
			{
				_isUpdatingPlayers = value;
				RaisePropertyChanged("IsUpdatingPlayers");
			}
		}

		public bool IsRefreshRequired
		{
			get => _isRefreshRequired;
			set
			{
				_isRefreshRequired = value;
				RaisePropertyChanged("IsRefreshRequired");
			}
		}

		public PlayersCashFilterViewModel CashFilter
		{
			get => _cashFilter;
			set
			{
				_cashFilter = value;
				RaisePropertyChanged("CashFilter");
			}
		}

		public PlayersTournamentsFilterViewModel TournamentsFiter
		{
			get => _tournamentsFiter;
			set
			{
				_tournamentsFiter = value;
				RaisePropertyChanged("TournamentsFiter");
			}
		}

		/// <summary>
		/// Switching mode also moves the sort column to that mode's hands column, either
		/// "HandsCash" or "HandsTournaments".
		/// </summary>
		public bool IsInCashMode
		{
			get => _isInCashMode;
			set
			{
				_isInCashMode = value;
				RaisePropertyChanged("IsInCashMode");
				SortingColumnId = value ? "HandsCash" : "HandsTournaments";
			}
		}

		/// <summary>Use this property only to bind it to a grid's view.</summary>
		public string SortingColumnId
		{
			get => _sortingColumnId;
			set
			{
				_sortingColumnId = value;
				DispatcherHelper.InvokeIfNotSTA(() => RaisePropertyChanged("SortingColumnId"), DispatcherPriority.Normal);
			}
		}

		public bool IsExpanded
		{
			get => _isExpanded;
			set
			{
				// The config is saved only on a real change, but the notification is raised on
				// every set.
				if (_isExpanded != value)
				{
					_isExpanded = value;
					ConfigPlayersList.I.IsExpanded = value;
					ConfigPlayersList.I.Save();
				}

				RaisePropertyChanged("IsExpanded");
			}
		}

		/// <summary>
		/// Sorted rebuilds set this to false before replacing FilteredPlayersView and back to true
		/// afterwards, so the view sees a pulse around the swap.
		/// </summary>
		public bool ToSortInUIThread
		{
			get => _toSortInUIThread;
			set
			{
				_toSortInUIThread = value;
				RaisePropertyChanged("ToSortInUIThread");
			}
		}


		public ICommand OpenPlayersPopupCommand
		{
			get => _openPlayersPopupCommand;
			set => _openPlayersPopupCommand = value;
		}

		public ICommand RefreshCommand
		{
			get => _refreshCommand;
			set => _refreshCommand = value;
		}


		public ICommand SwitchToCashModeCommand
		{
			get
			{
				// Each get returns a new command, which can execute only when the list is not
				// already in cash mode.
				return new RelayCommand(
					/*onExecute*/ () =>
					{
						IsInCashMode = true;

						ConfigPlayersList.I.IsCashSelected = true;
						ConfigPlayersList.I.Save();

						// The list is rebuilt and sorted only when at least one saved filter is
						// non-default. When both are default, the current list stays and only the
						// sort column changes with the mode.
						if (!ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault() || !ConfigPlayersList.I.PlayersCashFilter.IsDefault())
						{
							UpdateFilteredPlayers(GetPlayersFilterFunc(), toSort: true);
						}
					},
					/*canExecute*/ () => !IsInCashMode);
			}
		}

		public ICommand SwitchToTrnyModeCommand
		{
			get
			{
				// This mirrors the cash command: it can execute only in cash mode and saves the
				// tournament choice.
				return new RelayCommand(
					/*onExecute*/ () =>
					{
						IsInCashMode = false;

						ConfigPlayersList.I.IsCashSelected = false;
						ConfigPlayersList.I.Save();

						if (!ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault() || !ConfigPlayersList.I.PlayersCashFilter.IsDefault())
						{
							UpdateFilteredPlayers(GetPlayersFilterFunc(), toSort: true);
						}
					},
					/*canExecute*/ () => IsInCashMode);
			}
		}

		public RelayCommand<PlayerInListViewModel> OpenMainPopupCommand
		{
			get
			{
				return new RelayCommand<PlayerInListViewModel>(
					/*onExecute*/ async (p) =>
					{
						LogSessions.UserActions.LogMessage(@"User opens main popup from players' list ""{0}"", {1}", p.Nickname, p.Room);
						// The statistics are looked up off the UI thread in PsdCache, keyed by
						// nickname and room. A missing entry ends the command with an exception.
						var psd = await Task<PlayersStatisticsData>.Factory.StartNew(() => Workflow.Get<PsdCache>().GetPsd(p.Nickname.ToNicknameRoom(p.Room)));
						if(psd == null)
							throw new InvalidOperationException("no data on the player");

						// The game type is first requested with !IsInCashMode. The other flag is
						// used only when that first lookup returns null.
						GameTypeOption gameTypeOption = psd.GetMajorGameType(!IsInCashMode) ?? psd.GetMajorGameType(IsInCashMode);

						StatisticsPopupService.ShowMainPopup(p.Nickname, p.Room, gameTypeOption, 
							new StatisticsViewContext()
							{
								IsOpenedFromPlayersList = true,
							}
							, psd: psd);
					});
			}
		}

		#endregion

		#region Construction and Initializing methods

		public PlayersListViewModel()
		{
			// The semaphore must exist before UpdateIsInCashMode runs at the end of the
			// constructor, since that call starts a rebuild.
			this._updateFilteredPlayersLock = new SemaphoreSlim(1, 1);

			// Repositories come first because InitializeSearchBox subscribes to repository events.
			// The filters must exist before any clear resets them.
			InitializeRepositories();
			InitializeSearchBox();
			InitializeFilters();

			_isProcessingStatiscsCleared = false;

			RefreshCommand = new RelayCommand(OnTryRefreshStats);
			OpenPlayersPopupCommand = OpenMainPopupCommand;
			// A statistics reset clears everything. A repository reload re-derives the mode and
			// rebuilds. Loaded base stats trigger a sorted rebuild.
			Workflow.EventAggregator.GetEvent<StatisticsCleared>().Subscribe(OnStatisticsReseted);
			Workflow.EventAggregator.GetEvent<PlayersrRepositoryReloaded>().Subscribe(Refresh);
			Workflow.EventAggregator.GetEvent<PlayerBaseStatsLoaded>().Subscribe(OnFilteredPlayersChanged);
			// The repositories are usually loaded before the window opens, so their events have passed.
			UpdateIsInCashMode();
		}

		private void InitializeRepositories()
		{
			this._playersRepository = Workflow.Get<PlayersRepository>();
			// The PlayerChanged subscription is queued on the dispatcher at Loaded priority rather
			// than attached immediately.
			VsyncDispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, () => this._playersRepository.PlayerChanged += OnPlayerChanged);

			this._playerNotesProvider = Workflow.Get<PlayerNotesProvider>();
			this._playersBaseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
		}

		private void InitializeSearchBox()
		{
			// Range, stakes and game type changes only set IsRefreshRequired. The list itself is
			// rebuilt later by RefreshCommand.
			_playersRepository.DatesRangeChanged += (s, e) => IsRefreshRequired = true;
			_playersRepository.FieldsRangeChanged += (s, e) => IsRefreshRequired = true;
			_playersRepository.NetIncomeMinMaxChanged += (s, e) => IsRefreshRequired = true;
			_playersRepository.FeltStakesChanged += (s, e) => { Logger.LogMessage(@"Players repository: Felt stakes changed!"); IsRefreshRequired = true; };
			_playersRepository.GameTypesChanged += (s, e) => IsRefreshRequired = true;

			_playersRepository.PlayersCountChanged += (s, count) => PlayersCount = count;

			SearchBox = new SearchBoxViewModel(this);
		}

		private void InitializeFilters()
		{
			// The cash filter starts from the saved config. Any property change on it is turned
			// into a data filter and passed to OnCashFilterChanged, which saves it and may rebuild
			// the list.
			CashFilter = new PlayersCashFilterViewModel(ConfigPlayersList.I.PlayersCashFilter);
			CashFilter.PropertyChanged += (s, e) => OnCashFilterChanged(CashFilter.GetDataFilter());

			PlayersTournametnsFilter filter2 = ConfigPlayersList.I.PlayersTournamentsFilter;

			// The handler is attached before the saved values are copied in, so any notifications
			// those assignments raise reach OnTournamentsFilterChanged.
			TournamentsFiter = new PlayersTournamentsFilterViewModel();
			TournamentsFiter.PropertyChanged += (s, e) => OnTournamentsFilterChanged(TournamentsFiter.GetDataFilter());
			TournamentsFiter.IsApplied = filter2.IsApplied;
			TournamentsFiter.HideTournamentsCountMinUnknown = filter2.HideTournamentsCountMinUnknown;
			TournamentsFiter.HideTournamentsCountMaxUnknown = filter2.HideTournamentsCountMaxUnknown;

			TournamentsFiter.TournametnsCountMinValue = filter2.TournametnsCountMinValue;
			TournamentsFiter.TournametnsCountMaxValue = filter2.TournametnsCountMaxValue;
			TournamentsFiter.NetWinUSDMinValue = filter2.NetWinUSDMinValue;
			TournamentsFiter.NetWinUSDMaxValue = filter2.NetWinUSDMaxValue;
		}

		#endregion

		#region Assembly methods

		/// <summary>
		/// Saves the filter and rebuilds only in tournament mode and outside a clear. A default
		/// filter maps to a null predicate, which lets every player through. The rebuilt list is
		/// not sorted, so it keeps repository order.
		/// </summary>
		private void OnTournamentsFilterChanged(PlayersTournametnsFilter filter)
		{
			LogSessions.Main.EnterMethod("PlayerListViewModel.OnTournamentsFilterChanged");
			ConfigPlayersList.I.PlayersTournamentsFilter = filter;
			ConfigPlayersList.I.Save();

			if (!IsInCashMode && !_isProcessingStatiscsCleared)
			{
				UpdateFilteredPlayers(filter.IsDefault() ? null : (PlayerInListViewModel plName) => plName.HitsFilter(filter), toSort: false);
			}

			LogSessions.Main.LeaveMethod("PlayerListViewModel.OnTournamentsFilterChanged");
		}

 		/// <summary>
 		/// Cash counterpart of OnTournamentsFilterChanged. It rebuilds only in cash mode.
 		/// </summary>
 		private void OnCashFilterChanged(PlayersCashFilter filter)
		{
			LogSessions.Main.EnterMethod("PlayerListViewModel.OnCashFilterChanged");
			ConfigPlayersList.I.PlayersCashFilter = filter;
			ConfigPlayersList.I.Save();			

			if (IsInCashMode && !_isProcessingStatiscsCleared)
			{
				UpdateFilteredPlayers(filter.IsDefault() ? null : (PlayerInListViewModel plName) => plName.HitsFilter(filter), toSort: false);
			}

			LogSessions.Main.LeaveMethod("PlayerListViewModel.OnCashFilterChanged");
		}

		/// <summary>
		/// Because this is async void, callers do not wait and the list is published later. The
		/// clearing flag is checked both before and after taking the lock. When either repository
		/// is not loaded yet, the lock is released and nothing changes. Players are built and
		/// filtered on a pool thread, and the result is published after the await only if the run
		/// was neither cancelled nor overtaken by a clear.
		/// </summary>
		async void UpdateFilteredPlayers(Func<PlayerInListViewModel, bool> filterFunc, bool toSort = false)
		{
			LogSessions.Main.EnterMethod("PlayerListViewModel.UpdateAllPlayers");
			LogSessions.Main.LogStackTrace(@"StackTrace", new StackTrace());

			if (_isProcessingStatiscsCleared)
			{
				LogSessions.Main.LeaveMethod("PlayerListViewModel.UpdateAllPlayers");
				return;
			}

			await _updateFilteredPlayersLock.WaitAsync();

			if (_playersRepository.IsLoaded && _playersBaseStatsRepository.IsLoaded && !_isProcessingStatiscsCleared)
			{
				IsUpdatingPlayers = true;
				_cancellationTokenSource = new CancellationTokenSource();

				ObservableCollection<PlayerInListViewModel> filteredPlayers = await Task<ObservableCollection<PlayerInListViewModel>>.Factory.StartNew(() => 
				{
					List<PlayerInListViewModel> playersForView = new List<PlayerInListViewModel>();

					// Each run creates fresh PlayerInListViewModel objects for every repository
					// player through GetPlayer.
					foreach (var player in GetAllPlayers())
					{
						if (_cancellationTokenSource.IsCancellationRequested)
						{
							break;
						}

						if (filterFunc == null || filterFunc.Invoke(player))
							playersForView.Add(player);
					}

					if (toSort)
					{
						// Sorting by the negated hands count gives descending order. For example,
						// counts 500, 20 and 1200 end up as 1200, 500, 20.
						if (IsInCashMode)
							playersForView.SortBy(x => -x.HandsData.WinningsSummary.CashWinData.HandsCount);
						else
							playersForView.SortBy(x => -x.HandsData.WinningsSummary.TournamentsWinData.HandsCount);
					}

					return playersForView.ToObservableCollection();			
				});

				if (!_cancellationTokenSource.IsCancellationRequested && !_isProcessingStatiscsCleared)
				{
					FilteredPlayers = filteredPlayers;

					if (toSort)
						ToSortInUIThread = false;

					// When the repository reports zero players, the view gets an empty list even
					// if FilteredPlayers has entries.
					if (_playersRepository.GetPlayersCount() > 0)
					{
						LogSessions.Main.LogMessage(@"Setting FilteredPlayersView. Count = " + FilteredPlayers.Count);
						FilteredPlayersView = new ListCollectionView(FilteredPlayers);
					}
					else
					{
						LogSessions.Main.LogMessage(@"Setting FilteredPlayerView. Count = 0, because _playersRepository.GetPlayersCount() == 0 and FilteredPlayers.Count = " + FilteredPlayers.Count);
						FilteredPlayersView = new ListCollectionView(new List<PlayerInListViewModel>());
					}

					if (toSort)
					ToSortInUIThread = true;

					// This is the repository's total count, not the number of players that passed
					// the filter.
					PlayersCount = _playersRepository.PlayersCount;
				}

				IsUpdatingPlayers = false;
			}

			_updateFilteredPlayersLock.Release();
			LogSessions.Main.LeaveMethod("PlayerListViewModel.UpdateAllPlayers");
		}

		private IEnumerable<PlayerInListViewModel> GetAllPlayers() => GetPlayers(_playersRepository.GetAllPlayers());

		#region ISearchBoxObserver

		public void OnSearchStarted()
		{
			IsSearching = true;
		}

		public void OnSearchCompleted()
		{
			IsSearching = false;
		}

		/// <summary>
		/// Matches the text against each player's nickname with no result limit (int.MaxValue), off
		/// the UI thread. The result replaces FoundPlayers and its view. This path does not take
		/// the update semaphore and does not touch the filtered list.
		/// </summary>
		public async void OnSearchedTextChanged(string searchedText)
		{
			IsUpdatingPlayers = true;

			ObservableCollection<PlayerInListViewModel> foundPlayers = await Task<ObservableCollection<PlayerInListViewModel>>.Factory.StartNew(() =>
				GetPlayers(SearchHelper.SearchByContain(searchedText, _playersRepository.GetAllPlayers(), x => x.Player.Nickname, int.MaxValue)).ToObservableCollection());

			FoundPlayers = foundPlayers;
			FoundPlayersView = new ListCollectionView(FoundPlayers);

			IsUpdatingPlayers = false;
		}

		#endregion

		/// <summary>
		/// The Select is lazy, so every enumeration of the result builds new view models.
		/// </summary>
		private IEnumerable<PlayerInListViewModel> GetPlayers(IEnumerable<PlayerHandsData> datas)
		{
			return datas.Select(GetPlayer);
		}

		/// <summary>
		/// The flag is set before the filters are reset, so resetting them does not start rebuilds.
		/// A running rebuild is cancelled and its result dropped. The flag is cleared again at the
		/// end of this synchronous method.
		/// </summary>
		private void ClearCollections()
		{
			_isProcessingStatiscsCleared = true;

			if (_cancellationTokenSource != null)
				_cancellationTokenSource.Cancel();

			FoundPlayers = null;
			FoundPlayersView = null;

			FilteredPlayers = null;
			FilteredPlayersView = null;

			IsSearching = false;

			PlayersCount = 0;
			CashFilter.ResetExecute();
			TournamentsFiter.ResetExecute();
			_isProcessingStatiscsCleared = false;
		}

		private void OnStatisticsReseted(object sender)
		{
			ClearCollections();
		}

		private void OnPlayerChanged(PlayerHandsData obj)
		{
			// The dispatcher is called only when the flag is not yet set, so a burst of player
			// changes costs one invoke.
			if (!IsRefreshRequired)
				DispatcherHelper.Invoke(() => IsRefreshRequired = true);
		}

		private void UpdateIsInCashMode()
		{
			// A saved mode choice wins. Without one, the mode follows whether the repository holds
			// more cash hands than tournament hands.
			IsInCashMode = ConfigPlayersList.I.IsCashSelected.HasValue ? ConfigPlayersList.I.IsCashSelected.Value : _playersRepository.CashHandsMoreThanTournaments;
			UpdateFilteredPlayers(GetPlayersFilterFunc(), toSort: true);
		}

		private void OnFilteredPlayersChanged(int obj)
		{
			// The int argument is ignored. Any base stats load triggers a sorted rebuild on the
			// dispatcher.
			DispatcherHelper.Invoke(
				() => UpdateFilteredPlayers(GetPlayersFilterFunc(), toSort: true)
			);
		}

		#endregion

		#region Private methods

		private void Refresh(object obj)
		{
			// The mode is re-derived on the dispatcher, and that step starts a sorted rebuild.
			DispatcherHelper.Invoke(UpdateIsInCashMode);
		}

		private void OnCashFilterDataChanged(PlayersCashFilter x)
		{
			DispatcherHelper.Invoke(() => OnCashFilterChanged(x));
		}

		private void OnTournamentsFilterDataChanged(PlayersTournametnsFilter x)
		{
			DispatcherHelper.Invoke(() => OnTournamentsFilterChanged(x));
		}

		private void OnTryRefreshStats()
		{
			// Clearing the search first hides found results before the filtered list rebuilds.
			IsSearching = false;
			SearchBox.SearchedText = null;

			UpdateFilteredPlayers(GetPlayersFilterFunc());
			// The flag is cleared right away, while the rebuild it started is still running
			// asynchronously.
			IsRefreshRequired = false;
		}

		/// <summary>
		/// Acts only while PlayersCount is 0, no update is running and the new count is positive.
		/// The mode comes from comparing hand totals; for example, 300 tournament hands against 500
		/// cash hands selects cash mode.
		/// </summary>
		private void OnRepositoryPlayersCountChanged(int playersCount)
		{
			if (PlayersCount == 0)
			{
				if (IsUpdatingPlayers || playersCount <= 0)
					return;

				IsInCashMode = _playersRepository.TourneyHandsCount < _playersRepository.CashHandsCount;
				UpdateFilteredPlayers(GetPlayersFilterFunc(), toSort: true);
				IsRefreshRequired = false;
			}
		}

		/// <summary>
		/// Returns null for a default filter, meaning every player passes. Otherwise the predicate
		/// reads ConfigPlayersList each time it runs, so it uses whatever filter is saved at that
		/// moment.
		/// </summary>
		private Func<PlayerInListViewModel, bool> GetPlayersFilterFunc()
		{
			return IsInCashMode ? (!ConfigPlayersList.I.PlayersCashFilter.IsDefault() ? (x => x.HitsFilter(ConfigPlayersList.I.PlayersCashFilter)) : null) :
				(!ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault() ? (x => x.HitsFilter(ConfigPlayersList.I.PlayersTournamentsFilter)) : null);
		}

		/// <summary>
		/// Base stats are looked up by nickname and room and combined with the hands data into a
		/// new list item.
		/// </summary>
		private PlayerInListViewModel GetPlayer(PlayerHandsData data)
		{
			PlayerBaseStatsData bsData = this._playersBaseStatsRepository.Get(data.Player.Nickname, data.Player.Room);

			return new PlayerInListViewModel(data, bsData, false);
		}

		#endregion
	}
}
