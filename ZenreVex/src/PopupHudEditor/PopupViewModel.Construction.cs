/*
 * Builds a popup's view model: a separate undo history for its tabs, a background color picker
 * whose changes write to Background, its commands, and then the model's state.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class PopupViewModel
    {
        public PopupViewModel(Popup model, object parent = null) : base(model, false, parent)
        {
            TabsUndoRedoManager = new UndoRedoManager();
            BackgroundColorPicker = new ColorPickerViewModel(model.Background);
            BackgroundColorPicker.SelectedColorChanged += x => Background = x;
            AddCommands();
            SetModel(model);
        }
    }
}
