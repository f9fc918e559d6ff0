using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The main popup's data context: the player's statistics and the view's settings.
    /// </summary>
    public class MainPopupViewModel : ObservableObject
    {
        public StatisticsViewData Data { get; private set; }
        public StatisticsViewContext Context { get; private set; }

        public MainPopupViewModel(StatisticsViewData data, StatisticsViewContext context)
        {
            Data = data;
            Context = context;
        }
    }
}
