using Microsoft.Practices.Prism.Events;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The event channel of one stats view (StatisticsViewContext) for changes of filters' data: its
    /// cells subscribe here, apart from the program-wide Workflow.EventAggregator.
    /// </summary>
    public class FiltersDataChangedEventAggregator : EventAggregator
    {
    }
}
