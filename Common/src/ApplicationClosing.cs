using Microsoft.Practices.Prism.Events;

namespace Common.CompositeEvents
{
    /// <summary>
    /// Published once by the shutdown (ApplicationHelper.ShutDownExecute) with a null payload, before the program ends.
    /// </summary>
    public class ApplicationClosing : CompositePresentationEvent<object>
    {
    }
}
