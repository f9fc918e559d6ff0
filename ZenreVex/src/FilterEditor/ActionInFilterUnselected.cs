using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// An action of a filter stopped being the selected one.
    /// </summary>
    public class ActionInFilterUnselected : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }
}
