/*
 * Builds a Grid with rows and columns converted from the logical definitions. When
 * ManualTreeHelper adds each child view, the Grid reads that view's node through the attached
 * LogicalView. It then sets the Grid row, column and spans before the base AddChild puts the view
 * into the Grid's Children.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Logical element for a Grid; each child goes into the cell its Row and Column name.
    /// </summary>
    public class GridLogical : FrameworkElementLogical
    {
        public List<RowDefinitionLogical> RowDefinitions = new List<RowDefinitionLogical>();
        public List<ColumnDefinitionLogical> ColumnDefinitions = new List<ColumnDefinitionLogical>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            var grid = new Grid();
            foreach (var row in RowDefinitions)
                grid.RowDefinitions.Add(row.ToRowDefinition());
            foreach (var column in ColumnDefinitions)
                grid.ColumnDefinitions.Add(column.ToColumnDefinition());
            return SetProperties(grid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            var logical = ManualTreeHelper.GetLogicalView(child);
            // A view with no node attached gets no Grid settings, so it stays in WPF's default
            // cell, row 0 and column 0.
            if (logical != null)
            {
                Grid.SetRow(child, logical.Row);
                Grid.SetColumn(child, logical.Column);
                Grid.SetRowSpan(child, logical.RowSpan);
                Grid.SetColumnSpan(child, logical.ColumnSpan);
            }
            base.AddChild(rootView, child);
        }
    }
}
