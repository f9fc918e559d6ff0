using Microsoft.Practices.Prism.Events;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The event channel of one stats view (StatisticsViewContext) for deactivated player badges: its
    /// cells subscribe here, apart from the program-wide Workflow.EventAggregator.
    /// </summary>
    public class PlayerBadgeDeactivatedEventAggregator : EventAggregator
    {
    }
}
