using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common;
using Microsoft.Win32;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.MarkedHands;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.PopupHudEditor;
using ZenreVex.RangeResearch;
using ZenreVex.Replayer;

namespace CalsaLia
{
    /// <summary>
    /// The main window: where each part of the program is opened from.
    /// </summary>
    public class MainWindowViewModel : ObservableObject
    {
        private string status;

        public MainWindowViewModel()
        {
            ImportFilesCommand = new RelayCommand(ImportFiles);
            StartAutoImportCommand = new RelayCommand(() => Task.Factory.StartNew(() => Workflow.Get<AutoImportWorker>().Start()), () => !AutoImportWorker.IsStarted);
            StopAutoImportCommand = new RelayCommand(() => Task.Factory.StartNew(() => Workflow.Get<AutoImportWorker>().Stop()), () => AutoImportWorker.IsStarted);
            OpenReportsCommand = new RelayCommand(() => new ReportsWindow(new ReportsViewModel()).Show());
            OpenSessionsCommand = new RelayCommand(() => new SessionsWindow(new SessionsWindowViewModel()).Show());
            OpenPlayersListCommand = new RelayCommand(() => new PlayersListWindow { DataContext = new PlayersListViewModel() }.Show());
            OpenHudEditorCommand = new RelayCommand(() => EditorFactory.ShowEditor(new HudEditorViewModel()));
            OpenPopupEditorCommand = new RelayCommand(() => EditorFactory.ShowEditor(new PopupEditorViewModel(null)));
            OpenRangeResearchCommand = new RelayCommand(OpenRangeResearch);
            ActionHelperIndicators = Enum.GetValues<SideSoftware>().Where(x => x != SideSoftware.None)
                .Select(x => new ActionHelperIndicatorViewModel(x)).ToList();
            OpenFilterEditorCommand = new RelayCommand(() => Workflow.Get<IMultiEntityEditorService<Filter>>().Edit(null));
            OpenReplayerCommand = new RelayCommand(OpenReplayer);
            OpenMarkedHandsCommand = new RelayCommand(MarkedHandsService.OpenMarkedHandsWindow);
            OpenSettingsCommand = new RelayCommand(() => new SettingsWindow { Owner = Application.Current.MainWindow }.ShowDialog());
            OpenDatabaseDialogCommand = new RelayCommand(() => Workflow.Get<IDatabaseDialogService>().ShowDatabaseDialog());
            Status = $"{DatabaseService.GetHandsCount()} {ZenreVex.Properties.MainWindow.Hands}";
        }

        public ICommand ImportFilesCommand { get; }
        public ICommand StartAutoImportCommand { get; }
        public ICommand StopAutoImportCommand { get; }
        public ICommand OpenReportsCommand { get; }
        public ICommand OpenSessionsCommand { get; }
        public ICommand OpenPlayersListCommand { get; }
        public ICommand OpenHudEditorCommand { get; }
        public ICommand OpenPopupEditorCommand { get; }
        public ICommand OpenRangeResearchCommand { get; }

        /// <summary>One indicator for each helper program whose live data the HUD reads.</summary>
        public List<ActionHelperIndicatorViewModel> ActionHelperIndicators { get; }
        public ICommand OpenFilterEditorCommand { get; }
        public ICommand OpenReplayerCommand { get; }
        public ICommand OpenMarkedHandsCommand { get; }
        public ICommand OpenSettingsCommand { get; }
        public ICommand OpenDatabaseDialogCommand { get; }

        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                RaisePropertyChanged();
            }
        }

        private async void ImportFiles()
        {
            var dialog = new OpenFileDialog { Multiselect = true, Filter = "Hand histories (*.txt;*.xml)|*.txt;*.xml|All files (*.*)|*.*" };
            if (dialog.ShowDialog() != true)
                return;

            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);
            var observer = new LightImportObserver();
            await Task.Run(() =>
            {
                using (var import = new LightManualImportHelper(observer))
                    import.ImportFromFiles(dialog.FileNames);
                new BuildStatsHelper(Workflow.Get<PsdCache>(), Workflow.Get<UnbuiltHandsProvider>()).BuildUnbuiltHands();
            });
            Status = $"{observer.HandsImportedCount} {ZenreVex.Properties.MainWindow.Hands}, {observer.DuplicatesCount} {ZenreVex.Properties.MainWindow.Duplicates}";
        }

        /// <summary>
        /// The first saved range report, or a new one.
        /// </summary>
        private void OpenRangeResearch()
        {
            var report = Workflow.Get<Repository<RangeReport>>().ListObjects.FirstOrDefault() ?? new RangeReport { Name = "Range report" };
            var viewModel = new RangeReportViewModel();
            viewModel.SetModel(report);
            new RangeResearchWindow { DataContext = viewModel }.Show();
        }

        /// <summary>
        /// The last hundred stored hands, the newest shown first.
        /// </summary>
        private void OpenReplayer()
        {
            var lastId = "SELECT COALESCE(max(hh_id), 0) FROM handhistory".ExecuteQuery(x => x.GetInt32(0)).First();
            List<Hand> hands = DatabaseService.GetHandsWithIdGreaterThan(lastId - 100).ToList();
            if (hands.Count == 0)
                return;
            ReplayerService.ShowReplayer(hands.Last(), false, hands, ConfigRooms.I.GetHeroname(hands.Last().Room), Application.Current.MainWindow, true, null, false);
        }
    }
}
