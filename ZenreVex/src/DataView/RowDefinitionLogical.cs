/*
 * Holds a grid row's height, minimum height and unit type as plain fields and turns them into a
 * WPF RowDefinition when asked.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
  public class RowDefinitionLogical
  {
    public double Height;
    public GridUnitType GridUnitType;
    public double MinHeight;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public RowDefinition ToRowDefinition()
    {
      // Height 1 with Auto sizes the row to its content, and MinHeight sets a floor under it.
      return new RowDefinition
      {
        Height = new GridLength(Height, GridUnitType),
        MinHeight = MinHeight
      };
    }
  }
}
