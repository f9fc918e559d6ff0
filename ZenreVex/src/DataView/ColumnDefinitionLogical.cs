/*
 * Holds a grid column's width, minimum width and unit type as plain fields and turns them into a
 * WPF ColumnDefinition when asked.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
  public class ColumnDefinitionLogical
  {
    public double Width;
    public double MinWidth;
    public GridUnitType GridUnitType;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ColumnDefinition ToColumnDefinition()
    {
      // Width is read in the unit GridUnitType names, so Width 2 with Star takes two shares of the
      // leftover grid width.
      return new ColumnDefinition
      {
        Width = new GridLength(Width, GridUnitType),
        MinWidth = MinWidth
      };
    }
  }
}
