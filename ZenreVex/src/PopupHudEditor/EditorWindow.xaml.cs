/*
 * Code-behind for the popup HUD editor window. It restores the widths of the filters tree and
 * properties panel from ConfigPopupHudEditor and saves them again after a splitter drag. Key
 * presses go to the EditorViewModel's undo and redo and to the clipboard and clear commands of the
 * page's FocusedStatsTable, which a press inside a table sets. Thumb drags on page items are
 * passed to the item's view model as start, delta and completion calls. Filters in the tree and
 * already selected table cells start copy drag-and-drop operations.
 */
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using Common;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for EditorWindow.xaml
    /// </summary>
    public partial class EditorWindow : MaterialGglDesign.MaterialWindow
    {
        /// <summary>
        /// Lower bound shared by both side panels, the properties panel and the filters tree, in
        /// the splitter handlers below.
        /// </summary>
        private const double PROPERTIES_PANEL_MIN_WIDTH = 325;

        public EditorWindow()
        {
            InitializeComponent();
            // These saved widths are written back by the DragCompleted handlers at the end of this
            // class.
            FiltersTreeView.Width = ConfigPopupHudEditor.I.FiltersTreeWidth;
            PropertiesView.Width = ConfigPopupHudEditor.I.PropertiesPanelWidth;
        }

        private void PreviewButton_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>The add dialog's Table button opens the table sizes.</summary>
        private void NewTableButton_Click(object sender, RoutedEventArgs e)
        {
            // Only a click whose source is ButtonAddTable opens the popup; other clicks bubbling
            // up through the add dialog are ignored.
            if ((e.OriginalSource as FrameworkElement)?.Name == "ButtonAddTable")
                this.newTablePopup.IsOpen = true;
        }

        /// <summary>A table chosen in the popup is added (by its button's command) and the popup closes.</summary>
        private void NewTablePopup_Click(object sender, RoutedEventArgs e)
        {
            this.newTablePopup.IsOpen = false;
        }

        private void EditorViewRoot_KeyDown(object sender, RoutedEventArgs e)
        {
            // Shortcuts are skipped while typing in an ordinary TextBox, so Ctrl+Z or Delete edit
            // the text there; a TextBox bound to a TextCellContentViewModel still gets the
            // editor's shortcuts.
            if (!(e.OriginalSource is TextBox) || e.OriginalSource.Cast<FrameworkElement>().DataContext is TextCellContentViewModel)
            {
                var vm = this.DataContext as EditorViewModel;
                var keyArgs = e as KeyEventArgs;

                // The modifiers must equal Control exactly, so Ctrl+Shift+Z matches neither undo
                // nor redo.
                if (Keyboard.Modifiers == ModifierKeys.Control && keyArgs.Key == Key.Z)
                {
                    if (vm.UndoCommand.CanExecute(null))
                        vm.UndoCommand.Execute(null);
                }
                else if (Keyboard.Modifiers == ModifierKeys.Control && keyArgs.Key == Key.Y)
                {
                    if (vm.RedoCommand.CanExecute(null))
                        vm.RedoCommand.Execute(null);
                }
                // The clipboard and clear keys act only once a table is focused, which
                // Table_PreviewMouseLeftButtonDown sets.
                var focusedTable = vm.SelectedPopup?.SelectedStatPage?.FocusedStatsTable;
                if (focusedTable != null)
                {
                    if (Keyboard.Modifiers == ModifierKeys.Control && keyArgs.Key == Key.C)
                    {
                        if (vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.CopyCommand.CanExecute(null))
                            vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.CopyCommand.Execute(null);
                    }
                    if (Keyboard.Modifiers == ModifierKeys.Control && keyArgs.Key == Key.X)
                    {
                        if (vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.CutCommand.CanExecute(null))
                            vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.CutCommand.Execute(null);
                    }
                    // The else pairs only with this Ctrl+V test, so plain Delete reaches the
                    // table's ClearCommand when the key is not Ctrl+V.
                    if (Keyboard.Modifiers == ModifierKeys.Control && keyArgs.Key == Key.V)
                    {
                        if (vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.PasteCommand.CanExecute(null))
                            vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.PasteCommand.Execute(null);
                    }
                    else
                        if (keyArgs.Key == Key.Delete)
                    {
                        if (vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.ClearCommand.CanExecute(null))
                            vm.SelectedPopup.SelectedStatPage.FocusedStatsTable.ClearCommand.Execute(null);
                    }
                }

                // Delete also reaches this step after the focused table has cleared its cells; a
                // press in a table unselects the page's items, so only items selected again since
                // then are affected here.
                if (keyArgs.Key == Key.Delete)
                {
                    vm.SelectedPopup?.SelectedStatPage?.DeleleSelectedItemsCommand.Execute(null);
                }
            }
        }


        #region Working area: selecting, moving and resizing items, dragging filters and cells

        /// <summary>
        /// A plain press selects the item alone in its page; with Ctrl it joins the page's selection.
        /// </summary>
        private static void SelectItem(StatPageItemViewModel item)
        {
            // With any modifier other than exactly Ctrl, the other items on the page are
            // unselected first; an item whose parent is not a StatPageViewModel is selected
            // without touching others.
            if (Keyboard.Modifiers != ModifierKeys.Control && item.Parent is StatPageViewModel page)
                page.StatPageItems.Where(x => x != item).ToList().ForEach(x => x.IsSelected = false);
            item.IsSelected = true;
        }

        private void ItemThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            var thumb = (Thumb)sender;
            var item = (StatPageItemViewModel)thumb.DataContext;
            SelectItem(item);
            var itemView = (FrameworkElement)thumb.Parent;
            // The thumb's parent is the item's view, so the view model starts the drag from the
            // size actually rendered on screen.
            item.OnDragStarted(itemView.ActualWidth, itemView.ActualHeight);
        }

        private void ItemThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // The thumb's alignment tells the edge it drags: the corner thumb resizes, the strip
            // stretched along the top matches no edge and moves the item.
            var thumb = (Thumb)sender;
            ((StatPageItemViewModel)thumb.DataContext).OnDragDelta(e.HorizontalChange, e.VerticalChange, thumb.HorizontalAlignment, thumb.VerticalAlignment);
        }

        /// <summary>
        /// Ends the move or resize started in ItemThumb_DragStarted for the same item.
        /// </summary>
        private void ItemThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            ((StatPageItemViewModel)((Thumb)sender).DataContext).OnDragCompleted();
        }

        /// <summary>
        /// A press in a table makes it the page's focused table (the one that copy, cut, paste,
        /// clear and merge act on) and unselects the page's items, so that Delete clears the
        /// selected cells and leaves the items.
        /// </summary>
        private void Table_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Acts only when the table sits in an item that sits on a page; a table anywhere else
            // is left unfocused.
            if (((FrameworkElement)sender).DataContext is StatsTableViewModel table && table.Parent is StatPageItemViewModel item && item.Parent is StatPageViewModel page)
            {
                // Being a Preview handler, this runs before the table's own mouse handling sees
                // the press.
                page.StatPageItems.ToList().ForEach(x => x.IsSelected = false);
                page.FocusedStatsTable = table;
            }
        }

        private void CellText_LostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;
            var content = (TextCellContentViewModel)textBox.DataContext;
            // A null Text counts as empty, so SetText runs only when the typed text really
            // differs; for example, leaving an empty box on a cell with null Text makes no call.
            if (textBox.Text != (content.Text ?? ""))
                content.SetText(textBox.Text);
        }

        private void FiltersTree_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts on any move with the left button held over a filter element, carrying
            // the Filter itself as a copy.
            if (e.LeftButton == MouseButtonState.Pressed && (e.OriginalSource as FrameworkElement)?.DataContext is Filter filter)
                DragDrop.DoDragDrop((DependencyObject)sender, filter, DragDropEffects.Copy);
        }

        private void FiltersTree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a filter passes it to EditFilterCommand; clicks on non-filter
            // elements do nothing.
            if ((e.OriginalSource as FrameworkElement)?.DataContext is Filter filter)
                ((EditorViewModel)DataContext).EditFilterCommand.Execute(filter);
        }

        /// <summary>
        /// Only a cell already selected is dragged, so a drag across unselected cells still
        /// selects them, and none while a text is typed (the mouse selects in the text).
        /// </summary>
        private void Cell_MouseMove(object sender, MouseEventArgs e)
        {
            var cell = (StatsTableCellViewModel)((FrameworkElement)sender).DataContext;
            // GetDragData may give null, and the is-object pattern then starts no drag.
            if (e.LeftButton == MouseButtonState.Pressed && cell.IsSelected && !(Keyboard.FocusedElement is TextBox) && cell.GetDragData() is object data)
                DragDrop.DoDragDrop((DependencyObject)sender, data, DragDropEffects.Copy);
        }

        #endregion

        #region Nasty propeties panel/filter tree panel resize bugfixes fixes
        private void gThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // The properties panel widens when its splitter moves left, so the change is
            // subtracted; e.g. MaxWidth 400 and a change of -50 give 450, and Width 350 becomes
            // min(450, 400) = 400, never below 325.
            PropertiesView.MaxWidth = Math.Max(PROPERTIES_PANEL_MIN_WIDTH, PropertiesView.MaxWidth - e.HorizontalChange);
            // A NaN Width means the panel is auto-sized; then only MaxWidth moves.
            if (!double.IsNaN(PropertiesView.Width))
            {
                PropertiesView.Width = Math.Max(PROPERTIES_PANEL_MIN_WIDTH, Math.Min(PropertiesView.MaxWidth, PropertiesView.Width - e.HorizontalChange));
            }
        }

        private void gThumb_DragDelta_1(object sender, DragDeltaEventArgs e)
        {
            // The filters tree widens when its splitter moves right, so here the change is added,
            // with the same 325 floor and the same MaxWidth cap.
            FiltersTreeView.MaxWidth = Math.Max(PROPERTIES_PANEL_MIN_WIDTH, FiltersTreeView.MaxWidth + e.HorizontalChange);
            if (!double.IsNaN(FiltersTreeView.Width))
            {
                FiltersTreeView.Width = Math.Max(PROPERTIES_PANEL_MIN_WIDTH, Math.Min(this.FiltersTreeView.MaxWidth, this.FiltersTreeView.Width + e.HorizontalChange));
            }
        }

        private void ThumbPropsPanel_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Saved once the drag ends instead of on every delta; a NaN Width from an auto-sized
            // panel would be stored as is.
            ConfigPopupHudEditor.I.PropertiesPanelWidth = this.PropertiesView.Width;
            ConfigPopupHudEditor.I.Save();
        }

        private void Thumb_DragCompletedFiltersTreeView(object sender, DragCompletedEventArgs e)
        {
            // Stores the final filters tree width so the constructor restores it next time the
            // window opens.
            ConfigPopupHudEditor.I.FiltersTreeWidth = this.FiltersTreeView.Width;
            ConfigPopupHudEditor.I.Save();
        }
        #endregion
    }
}
