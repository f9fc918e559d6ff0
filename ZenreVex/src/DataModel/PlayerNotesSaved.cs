using Microsoft.Practices.Prism.Events;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Prism event carrying a player's notes after they were saved.
    /// </summary>
    public class PlayerNotesSaved : CompositePresentationEvent<PlayerNotes>
    {
    }
}
