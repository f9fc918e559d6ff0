using System;

namespace ZenreVex.Model
{
    /// <summary>
    /// A group of notes as a notes container of a popup shows it: the container's id and title.
    /// </summary>
    public class NoteGroup
    {
        public Guid Id;
        public string Title;
    }
}
