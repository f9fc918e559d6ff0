using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
    /// <summary>
    /// Prism event announcing a note added through QuickNotesService.
    /// </summary>
    public class QuickNoteAdded : CompositePresentationEvent<QuickNoteAddedEventArgs>
    {
    }
}
