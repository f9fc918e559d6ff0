/*
 * Holds a text cell's text and its font as view model state and converts both to and from a
 * TextCellContent model. Only SetText records an undo step, and only when an UndoRedoManager was
 * given.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell's plain text and its font.
    /// </summary>
    public class TextCellContentViewModel : ViewModelBase<TextCellContent>, IHasTemplatableFontOptionsViewModel
    {
        private readonly UndoRedoManager undoRedoManager;
        private string text;
        private FontOptionsViewModel fontOptions;

        public TextCellContentViewModel(TextCellContent model, UndoRedoManager undoRedoManager, object parent, bool isNew)
            : base(model, false, parent)
        {
            this.undoRedoManager = undoRedoManager;
            IsNew = isNew;
            SetModel(model);
        }

        /// <summary>Made by the user just now (not loaded): the view puts it into edit mode.</summary>
        public bool IsNew { get; }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>Sets the text undoably.</summary>
        public void SetText(string value)
        {
            var buf = Text;
            // With a null manager the text still changes but nothing is recorded. Undoing calls
            // SetText with the old text, which pushes the replaced text in turn.
            undoRedoManager?.Push<TextCellContentViewModel>(x => x.SetText(buf), this, "SetText");
            Text = value;
        }

        public FontOptionsViewModel FontOptions
        {
            get { return fontOptions; }
            set
            {
                fontOptions = value;
                RaisePropertyChanged();
            }
        }

        public override void SetModel(TextCellContent model)
        {
            Text = model.Text;
            // A model without a font falls back to the shared FontOptions.Default.
            FontOptions = new FontOptionsViewModel(model.FontOptions ?? ZenreVex.Common.FontOptions.Default);
        }

        public override TextCellContent GetModel(TextCellContent model)
        {
            model.Text = Text;
            // The model's current FontOptions object is passed on for the font view model to fill.
            model.FontOptions = FontOptions.GetModel(model.FontOptions);
            return model;
        }

        public override string ToString()
        {
            // Returns null while the text is unset.
            return Text;
        }
    }
}
