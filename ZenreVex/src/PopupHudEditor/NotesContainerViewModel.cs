using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A page item showing the player's notes of one note group; its title is set in the
    /// properties panel. The container's id is the group's, so it stays as loaded.
    /// </summary>
    public class NotesContainerViewModel : ViewModelBase<NotesContainer>
    {
        private readonly UndoRedoManager undoRedoManager;
        private string noteGroupTitle;

        public NotesContainerViewModel(NotesContainer model, UndoRedoManager undoRedoManager, object parent)
            : base(model, true, parent)
        {
            this.undoRedoManager = undoRedoManager;
        }

        public string NoteGroupTitle
        {
            get { return noteGroupTitle; }
            set
            {
                var buf = noteGroupTitle;
                undoRedoManager?.Push<NotesContainerViewModel>(x => x.NoteGroupTitle = buf, this, "SetNoteGroupTitle");
                noteGroupTitle = value;
                RaisePropertyChanged();
            }
        }

        public override void SetModel(NotesContainer model)
        {
            noteGroupTitle = model.NoteGroupTitle;
        }

        public override NotesContainer GetModel(NotesContainer model)
        {
            model.NoteGroupTitle = NoteGroupTitle;
            return model;
        }
    }
}
