/*
 * Backs a sessions window that shows either cash or tournament sessions for one player or alias
 * over a date range, restoring and saving those choices through ConfigSessions. The cash and
 * tournament view models share the same players, statistics data and date range. When any of these
 * changes, both are marked not loaded, but only the one SelectedSessions returns is loaded right
 * away. The other loads when the mode switches to it, in OnModeChanged. Loads are started from
 * async void handlers, so the caller never waits for them.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Config;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class SessionsWindowViewModel : global::Common.ObservableObject, IPlayerDialogObserver
    {
        private PlayersRepository playersRepository;
        private ReportDateRangeViewModel dateRange;
        private CashSessionsViewModel cashSessions;
        private TournamentSessionsViewModel tournamentSessions;
        private PlayerDialogViewModel playerDialog;
        private NavigationMenuViewModel navigationMenu;
        private bool isLoading;
        private bool isTourneysMode;

        /// <summary>
        /// Opens on the choices saved last time (mode, date range, player or alias) and loads that
        /// player's sessions.
        /// </summary>
        public SessionsWindowViewModel()
        {
            var config = ConfigSessions.I;
            // With no saved range, it falls back to all time, ending at the moment the window is
            // built.
            this.DateRange = new ReportDateRangeViewModel(config.DateRange ?? new ReportDateRange { AllTime = true, DateEnds = System.DateTime.Now });
            this.DateRange.DateRangeChanged += OnDateRangeChanged;
            // Both session views start from the range the date picker last applied, not from
            // whatever it is currently editing.
            this.CashSessions = new CashSessionsViewModel { ReportDateRange = this.DateRange.LastAppliedDateRange };
            this.TournamentSessions = new TournamentSessionsViewModel { ReportDateRange = this.DateRange.LastAppliedDateRange };
            this.PlayerDialog = new PlayerDialogViewModel(this);
            this.PlayersDialog = new ReportsPlayerDialogViewModel(new ReportsPlayersDialogResult());
            this.PlayersDialog.OnSelectedPlayersChanged += LoadPlayers;
            this.NavigationMenu = new NavigationMenuViewModel();
            // Writes the field rather than the property, so opening the window neither triggers
            // OnModeChanged nor saves the config again.
            this.isTourneysMode = config.IsTourniesSessionsSelected;

            // A saved player wins over a saved alias, and an alias id of 0 means none was chosen.
            // If the saved alias is no longer in the repository, nothing is loaded.
            if (config.LastSelectedPlayer.HasValue)
                LoadPlayers(config.LastSelectedPlayer.Value);
            else if (config.LastSelectedAliasId != 0)
            {
                var alias = Workflow.Get<Repository<PlayerAlias>>().ListObjects.FirstOrDefault(x => x.Id == config.LastSelectedAliasId);
                if (alias != null)
                    LoadPlayers(alias);
            }
        }

        public ReportDateRangeViewModel DateRange
        {
            get { return this.dateRange; }
            set
            {
                this.dateRange = value;
                this.RaisePropertyChanged("DateRange");
            }
        }

        public CashSessionsViewModel CashSessions
        {
            get { return this.cashSessions; }
            set
            {
                this.cashSessions = value;
                this.RaisePropertyChanged("CashSessions");
            }
        }

        public TournamentSessionsViewModel TournamentSessions
        {
            get { return this.tournamentSessions; }
            set
            {
                this.tournamentSessions = value;
                this.RaisePropertyChanged("TournamentSessions");
            }
        }

        public PlayerDialogViewModel PlayerDialog
        {
            get { return this.playerDialog; }
            set
            {
                this.playerDialog = value;
                this.RaisePropertyChanged("PlayerDialog");
            }
        }

        public ReportsPlayerDialogViewModel PlayersDialog { get; }

        public NavigationMenuViewModel NavigationMenu
        {
            get { return this.navigationMenu; }
            set
            {
                this.navigationMenu = value;
                this.RaisePropertyChanged("NavigationMenu");
            }
        }

        public bool IsLoading
        {
            get { return this.isLoading; }
            set
            {
                this.isLoading = value;
                this.RaisePropertyChanged("IsLoading");
            }
        }

        public bool IsTourneysMode
        {
            get { return this.isTourneysMode; }
            set
            {
                // Setting the same mode again returns early, so it neither reloads nor rewrites
                // the config.
                if (this.isTourneysMode == value)
                    return;

                this.isTourneysMode = value;
                this.RaisePropertyChanged("IsTourneysMode");
                this.OnModeChanged();
            }
        }

        /// <summary>
        /// Computed on every read from IsTourneysMode, so it always reflects the current mode.
        /// </summary>
        public ISessionsViewModel SelectedSessions
        {
            get { return this.IsTourneysMode ? this.TournamentSessions : this.CashSessions; }
        }

        /// <summary>
        /// Also runs when the players dialog raises OnSelectedPlayersChanged. IsLoading covers only
        /// the statistics fetch, not the session load that follows.
        /// </summary>
        private async void LoadPlayers(IPlayersProvider playersProvider)
        {
            this.IsLoading = true;
            PlayersStatisticsData psd = await AliasHelper.GetPlayersPsdAsync(playersProvider.GetPlayers().ToList());
            this.IsLoading = false;
            // When no statistics come back, both views keep their previous players and data.
            if (psd == null)
                return;

            this.CashSessions.Psd = psd;
            // Clearing IsLoaded on both views makes the hidden one reload with the new data the
            // next time the mode switches to it.
            this.CashSessions.IsLoaded = false;
            this.TournamentSessions.IsLoaded = false;
            this.TournamentSessions.Psd = psd;
            this.CashSessions.Players = playersProvider;
            this.TournamentSessions.Players = playersProvider;

            await SelectedSessions.Load();
        }

        public void OnPlayerAliasSelected(PlayerAlias alias)
        {
            // Clears the player so that on the next start the constructor restores this alias
            // rather than an older player.
            ConfigSessions.I.LastSelectedPlayer = null;
            ConfigSessions.I.LastSelectedAliasId = alias.Id;
            ConfigSessions.I.Save();
            LoadPlayers(alias);
        }

        public void OnPlayerSelected(NicknameRoom player)
        {
            ConfigSessions.I.LastSelectedPlayer = player;
            // Sets the alias id to 0, so on the next start only this player is restored.
            ConfigSessions.I.LastSelectedAliasId = 0;
            ConfigSessions.I.Save();
            LoadPlayers(player);
        }

        private async void OnDateRangeChanged(ReportDateRange dateRange)
        {
            ConfigSessions.I.DateRange = dateRange;
            ConfigSessions.I.Save();
            // Both views drop their loaded state, but only the visible one reloads now. For
            // example, a new range picked in cash mode reloads cash sessions, and tournaments
            // reload only when that mode is opened.
            this.CashSessions.IsLoaded = false;
            this.TournamentSessions.IsLoaded = false;
            this.CashSessions.ReportDateRange = dateRange;
            this.TournamentSessions.ReportDateRange = dateRange;
            await SelectedSessions.Load();
        }

        private async void OnModeChanged()
        {
            // The mode is saved only after any needed load has finished. If the view was already
            // loaded, it is saved at once.
            if (!SelectedSessions.IsLoaded)
                await SelectedSessions.Load();
            ConfigSessions.I.IsTourniesSessionsSelected = this.IsTourneysMode;
            ConfigSessions.I.Save();
        }
    }
}
