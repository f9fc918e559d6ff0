using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// An action of a filter became the selected one.
    /// </summary>
    public class ActionInFilterSelected : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }
}
