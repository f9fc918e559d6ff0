using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The editor's panel of a stats table's cells: a grid with as many auto-sized columns and rows
    /// as its cells (placed by Grid.Column/Row and their spans) reach.
    /// </summary>
    public class StatsTableGrid : Grid
    {
        protected override Size MeasureOverride(Size constraint)
        {
            int columns = 0, rows = 0;
            foreach (UIElement child in InternalChildren)
            {
                columns = Math.Max(columns, GetColumn(child) + GetColumnSpan(child));
                rows = Math.Max(rows, GetRow(child) + GetRowSpan(child));
            }
            while (ColumnDefinitions.Count < columns)
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            while (ColumnDefinitions.Count > columns)
                ColumnDefinitions.RemoveAt(ColumnDefinitions.Count - 1);
            while (RowDefinitions.Count < rows)
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            while (RowDefinitions.Count > rows)
                RowDefinitions.RemoveAt(RowDefinitions.Count - 1);
            return base.MeasureOverride(constraint);
        }
    }
}
