/*
 * Maps an editor model to its view model by the model's runtime type, and opens the editor window
 * on a view model. The first matching case wins. A null model throws ArgumentNullException, and
 * any type without a case throws NotSupportedException.
 */
using System;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Makes the editor's view model for a model (a cell or item content, a popup, a table), and
    /// the editor window itself: the main window opens the HUD editor with
    /// ShowEditor(new HudEditorViewModel()) and the popup editor with
    /// ShowEditor(new PopupEditorViewModel(null)).
    /// </summary>
    public static class EditorFactory
    {
        public static ViewModelBase GetViewModel<T>(this T model, UndoRedoManager undoRedoManager = null, object parent = null)
        {
            // The cast to object lets the type patterns and the null case test the runtime value,
            // whatever T is.
            switch ((object)model)
            {
                case TextCellContent text:
                    return new TextCellContentViewModel(text, undoRedoManager, parent, false);
                // StatCellContent<Filter> and StatCellContent<ExpressionStat> are different closed
                // types, so each one reaches its own case.
                case StatCellContent<Filter> filterStat:
                    return new FilterCellContentViewModel(filterStat, undoRedoManager, parent);
                case StatCellContent<ExpressionStat> expressionStat:
                    return new ExpressionStatCellContentViewModel(expressionStat, undoRedoManager, parent);
                case BadgeCellContent badge:
                    return new BadgeCellContentViewModel(badge, false, parent);
                case PostflopDiagramCellContent postflopDiagram:
                    // The parent is cast with as, so a parent that is not a
                    // StatsTableCellViewModel arrives as null.
                    return new PostflopDiagramCellContentViewModel(postflopDiagram, parent as StatsTableCellViewModel, undoRedoManager, false);
                case PreflopDiagramOptions preflopDiagram:
                    return new PreflopDiagramViewModel(preflopDiagram, parent, undoRedoManager);
                case NotesContainer notesContainer:
                    return new NotesContainerViewModel(notesContainer, undoRedoManager, parent);
                case StatsTable table:
                    return new StatsTableViewModel(table, undoRedoManager, parent);
                case Popup popup:
                    return new PopupViewModel(popup, parent);
                // A null value matches none of the type patterns above, so it always reaches this
                // case.
                case null:
                    throw new ArgumentNullException(nameof(model));
                default:
                    // The message names the runtime type so an unhandled model can be identified.
                    throw new NotSupportedException("The editor has no view model for " + model.GetType().Name);
            }
        }

        public static EditorWindow ShowEditor(EditorViewModel viewModel)
        {
            // The view model is set as DataContext before Show. The window is returned so the
            // caller can keep hold of it.
            var window = new EditorWindow { DataContext = viewModel };
            window.Show();
            return window;
        }
    }
}
