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
using ZenreVex.Import;
using ZenreVex.MarkedHands;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.PopupHudEditor;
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
            OpenHudEditorCommand = new RelayCommand(() => EditorFactory.ShowEditor(new HudEditorViewModel()));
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
        public ICommand OpenHudEditorCommand { get; }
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
            });
            Status = $"{observer.HandsImportedCount} {ZenreVex.Properties.MainWindow.Hands}, {observer.DuplicatesCount} {ZenreVex.Properties.MainWindow.Duplicates}";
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
