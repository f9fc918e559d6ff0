/*
 * Builds the whole logical tree up front in the constructor: one tab logical per stat page, each
 * holding a grid in which every item's content sits in a border placed at the item's bounds.
 * GetContentLogical picks a logical by the content's type and returns null for any other type;
 * callers skip a null and add nothing for it. Tables and nested popups go back through the same
 * logic, so tables in tables and popups in popups are built the same way. The data and context
 * given to the constructor are passed down unchanged to every child logical. GetRootView only
 * makes the tab control when the view is realized, taking the tab strip side and the background
 * from the popup.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A popup of the model as a logical tree: a tab per stat page; on a page each item at its
    /// bounds, framed by its border; stats tables as grids of cells. Cells and items show stats
    /// (FilterCellContentViewLogical), expression stats, badges, preflop and postflop diagrams,
    /// texts, notes containers and nested popups; other contents are drawn by the HUD's own logicals.
    /// </summary>
    public class PopupViewLogical : FrameworkElementLogical
    {
        public Popup Popup;
        protected readonly StatisticsViewData data;
        protected readonly StatisticsViewContext context;

        public PopupViewLogical(Popup popup, StatisticsViewData data, StatisticsViewContext context)
        {
            Popup = popup;
            this.data = data;
            this.context = context;

            foreach (var page in popup.StatPages)
            {
                var tab = new TabItemLogical { Header = page.Title };
                tab.Children.Add(GetPageLogical(page));
                Children.Add(tab);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            // LeftTop puts the tab strip on the left; any other placement puts it on top.
            var tabControl = new TabControl { TabStripPlacement = Popup.TabsPlacement == PopupTabsPlacement.LeftTop ? Dock.Left : Dock.Top };
            if (Popup.Background != null)
                tabControl.Background = Popup.Background.ToBrush();
            return SetProperties(tabControl);
        }

        private FrameworkElementLogical GetPageLogical(StatPage page)
        {
            var canvas = new GridLogical();
            foreach (var item in page.Items)
            {
                // A page item is not in a table, so it gets row 0, column 0 and spans of 1.
                var content = GetContentLogical(item.Content, 0, 0, 1, 1);
                if (content == null)
                    continue;
                // Every border is aligned top-left and pushed out by a margin of the item's X and
                // Y, so the grid acts as a canvas of absolute positions; the thickness is the
                // border's edge value unless there is no border or its type is NoBoder.
                var border = new BorderLogical(content)
                {
                    BorderThickness = item.Border != null && item.Border.BorderType != BorderTypes.NoBoder ? item.Border.EdgeValue : 0,
                    BorderBrush = item.Border?.Color,
                    Width = item.Bounds.Width,
                    Height = item.Bounds.Height,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(item.Bounds.X, item.Bounds.Y, 0, 0)
                };
                canvas.Children.Add(border);
            }
            return canvas;
        }

        internal FrameworkElementLogical GetContentLogical(ProtoObject content, int row, int column, int rowSpan, int columnSpan)
        {
            switch (content)
            {
                // Cases are tested in order and the first match wins; the expression-stat case
                // comes before the plain stat case.
                case StatsTable table:
                    return GetTableLogical(table);
                case StatCellContent<ExpressionStat> expressionStat:
                    return new ExpressionStatCellContentViewLogical(expressionStat, data, context);
                case StatCellContent statCellContent:
                    return new FilterCellContentViewLogical(statCellContent, data, context, row, column, rowSpan, columnSpan);
                case TextCellContent textCellContent:
                    return new TextCellContentViewLogical(textCellContent, data, context);
                case NotesContainer notesContainer:
                    return new NotesContainerViewLogical(notesContainer, data, context, double.NaN);
                case Popup popup:
                    // A nested popup builds its own PopupViewLogical with the same data and
                    // context.
                    return new PopupViewLogical(popup, data, context);
                case PreflopDiagramOptions preflopDiagram:
                    return new PreflopDiagramViewLogical(preflopDiagram, data, context);
                case PostflopDiagramCellContent postflopDiagram:
                    return new PostflopDiagramViewLogical(postflopDiagram, data);
                case BadgeCellContent badge:
                    return new BadgeCellContentViewLogical(badge, data, context);
                default:
                    return null;
            }
        }

        private FrameworkElementLogical GetTableLogical(StatsTable table)
        {
            var grid = new GridLogical();
            // An empty table gives an empty grid; Max below would throw on an empty cell list.
            if (table.Cells.Count == 0)
                return grid;
            // The grid's size is the farthest extent of any cell: a cell at row 2 with RowSpan 2
            // needs 4 rows.
            var rows = table.Cells.Max(x => x.Row + x.RowSpan);
            var columns = table.Cells.Max(x => x.Column + x.ColumnSpan);
            for (var i = 0; i < rows; i++)
                grid.RowDefinitions.Add(new RowDefinitionLogical { Height = 1, GridUnitType = GridUnitType.Auto });
            for (var i = 0; i < columns; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinitionLogical { Width = 1, GridUnitType = GridUnitType.Auto });

            foreach (var cell in table.Cells)
            {
                var content = GetContentLogical(cell.Content, cell.Row, cell.Column, cell.RowSpan, cell.ColumnSpan);
                if (content == null)
                    continue;
                // A cell with no custom background takes the colour of CellBackground.Default.
                var background = (cell.Background?.Custom ?? CellBackground.Default).Color;
                var border = new BorderLogical(content)
                {
                    Background = background,
                    Row = cell.Row,
                    Column = cell.Column,
                    RowSpan = cell.RowSpan,
                    ColumnSpan = cell.ColumnSpan,
                    Margin = cell.Padding.ToThickness()
                };
                // A stat keeps its own alignment (the editor's alignment of the selected cells), as its logical's updates do.
                var stat = cell.Content as StatCellContent;
                content.HorizontalAlignment = stat?.HorizontalAlignment ?? cell.HorizontalAlignment;
                content.VerticalAlignment = stat?.VerticalAlignment ?? cell.VerticalAlignment;
                // Cells whose content gave no logical were skipped above, yet they still count
                // toward the row and column totals, so their slots stay empty.
                grid.Children.Add(border);
            }
            return grid;
        }
    }
}
