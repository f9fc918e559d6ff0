using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Config
{
    /// <summary>
    /// This view model edits the preflop diagram config. The display flags and range lists are
    /// copied in by SetModel and written back by GetModel.
    /// </summary>
    public class ConfigPreflopDiagramViewModel : ConfigViewModelBase<ConfigPreflopDiagram>
    {
        bool m_doNotDisplaySecondDiagramAtAll;
        bool m_displaySecondDiagramSeparateInStatsPopup;
        bool m_doNotDisplaySecondDiagramInMainPopup;
        bool m_doNotDisplayDoubleDiagramInHUD;

        ListViewModel<ColorRange, ColorRangeViewModel> m_raiseColorRanges;
        ListViewModel<ColorRange, ColorRangeViewModel> m_callColorRanges;

        bool m_isPreviewInDoubleMode;

        PreflopRangeGroupsListViewModel m_actionProfitRanges;

        /// <summary>
        /// Assigning through the properties raises PropertyChanged for each one, and the preview
        /// redraws on each of those notifications.
        /// </summary>
        public override void SetModel(ConfigPreflopDiagram model)
        {
            DoNotDisplaySecondDiagramAtAll = model.DoNotDisplaySecondDiagramAtAll;
            DisplaySecondDiagramSeparateInStatsPopup = model.DisplaySecondDiagramSeparateInStatsPopup;
            DoNotDisplayDoubleDiagramInHUD = model.DoNotDisplayDoubleDiagramInHUD;
            DoNotDisplaySecondDiagramInMainPopup = model.DoNotDisplaySecondDiagramInMainPopup;

            // Each colour-range list gets its own UndoRedoManager, so undo history is not shared
            // between raise and call ranges. A fresh manager is made on every SetModel call.
            RaiseColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(model.RaiseColorRanges, new UndoRedoManager());
            CallColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(model.CallColorRanges, new UndoRedoManager());

            ActionProfitRanges = new PreflopRangeGroupsListViewModel(model.ActionProfitRanges);
        }

        /// <summary>
        /// The passed model is updated in place and then returned. IsPreviewInDoubleMode is not
        /// copied, so it stays a view-only setting.
        /// </summary>
        public override ConfigPreflopDiagram GetModel(ConfigPreflopDiagram model)
        {
            model.DoNotDisplaySecondDiagramAtAll = DoNotDisplaySecondDiagramAtAll;
            model.DisplaySecondDiagramSeparateInStatsPopup = DisplaySecondDiagramSeparateInStatsPopup;
            model.DoNotDisplayDoubleDiagramInHUD = DoNotDisplayDoubleDiagramInHUD;
            model.DoNotDisplaySecondDiagramInMainPopup = DoNotDisplaySecondDiagramInMainPopup;
            model.RaiseColorRanges = RaiseColorRanges.GetModel();
            model.CallColorRanges = CallColorRanges.GetModel();
            model.ActionProfitRanges = ActionProfitRanges.GetModel();

            return model;
        }

        /// <summary>
        /// Every setter raises PropertyChanged even when the value is unchanged, so assigning the
        /// same value still triggers listeners such as the preview redraw.
        /// </summary>
        public bool DoNotDisplaySecondDiagramAtAll
        {
            get { return m_doNotDisplaySecondDiagramAtAll; }
            set
            {
                m_doNotDisplaySecondDiagramAtAll = value;
                RaisePropertyChanged("DoNotDisplaySecondDiagramAtAll");
            }
        }

        public bool DisplaySecondDiagramSeparateInStatsPopup
        {
            get { return m_displaySecondDiagramSeparateInStatsPopup; }
            set
            {
                m_displaySecondDiagramSeparateInStatsPopup = value;
                RaisePropertyChanged("DisplaySecondDiagramSeparateInStatsPopup");
            }
        }

        public bool DoNotDisplaySecondDiagramInMainPopup
        {
            get { return m_doNotDisplaySecondDiagramInMainPopup; }
            set
            {
                m_doNotDisplaySecondDiagramInMainPopup = value;
                RaisePropertyChanged("DoNotDisplaySecondDiagramInMainPopup");
            }
        }

        public bool DoNotDisplayDoubleDiagramInHUD
        {
            get { return m_doNotDisplayDoubleDiagramInHUD; }
            set
            {
                m_doNotDisplayDoubleDiagramInHUD = value;
                RaisePropertyChanged("DoNotDisplayDoubleDiagramInHUD");
            }
        }

        public ListViewModel<ColorRange, ColorRangeViewModel> RaiseColorRanges
        {
            get { return m_raiseColorRanges; }
            set
            {
                m_raiseColorRanges = value;
                RaisePropertyChanged("RaiseColorRanges");
            }
        }

        public ListViewModel<ColorRange, ColorRangeViewModel> CallColorRanges
        {
            get { return m_callColorRanges; }
            set
            {
                m_callColorRanges = value;
                RaisePropertyChanged("CallColorRanges");
            }
        }

        /// <summary>
        /// This flag exists only in the view model. Neither SetModel nor GetModel touches it.
        /// </summary>
        public bool IsPreviewInDoubleMode
        {
            get { return m_isPreviewInDoubleMode; }
            set
            {
                m_isPreviewInDoubleMode = value;
                RaisePropertyChanged("IsPreviewInDoubleMode");
            }
        }

        public PreflopRangeGroupsListViewModel ActionProfitRanges
        {
            get { return m_actionProfitRanges; }
            set
            {
                m_actionProfitRanges = value;
                RaisePropertyChanged("ActionProfitRanges");
            }
        }

        /// <summary>
        /// A new raise or call range covers every value in the action's plain colour, until the
        /// user edits it; the preview follows the lists.
        /// </summary>
        public ICommand AddRaiseColorRangeCommand => new RelayCommand(() => RaiseColorRanges.Add(new ColorRange { Range = new Range(0, double.PositiveInfinity), Color = PreflopDiagramCellRenderData.DefaultRaiseColor }));

        public ICommand AddCallColorRangeCommand => new RelayCommand(() => CallColorRanges.Add(new ColorRange { Range = new Range(0, double.PositiveInfinity), Color = PreflopDiagramCellRenderData.DefaultCallColor }));

        /// <summary>Removes a range from the list it is in.</summary>
        public ICommand RemoveColorRangeCommand => new RelayCommand<ColorRangeViewModel>(x => ((ListViewModel<ColorRange, ColorRangeViewModel>)x.Parent).RemoveItem(x));
    }
}
