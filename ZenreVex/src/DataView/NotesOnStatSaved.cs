using Microsoft.Practices.Prism.Events;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Published when a player's notes are saved (the stat note markers follow it). The one notes
    /// event: PlayerNotesProvider's PlayerNotesSaved is this event.
    /// </summary>
    public class NotesOnStatSaved : CompositePresentationEvent<NotesSavedEventArgs>
    {
    }
}
