/*
 * Draws chip heaps as ellipses: each heap becomes a bottom-aligned vertical stack, and the stacks
 * stand side by side. Changing either Chips or ChipWidth rebuilds the whole content.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ZenreVex.Replayer.Chips
{
    /// <summary>
    /// Heaps of chips side by side, each heap a column of chips ChipWidth wide, bottom up.
    /// </summary>
    public class ChipsView : ContentControl
    {
        public static readonly DependencyProperty ChipsProperty = DependencyProperty.Register(nameof(Chips), typeof(List<List<ReplayerChip>>), typeof(ChipsView), new PropertyMetadata(null, OnChanged));
        /// <summary>
        /// The default width is 20, and each chip is a third as tall, so about 6.7.
        /// </summary>
        public static readonly DependencyProperty ChipWidthProperty = DependencyProperty.Register(nameof(ChipWidth), typeof(double), typeof(ChipsView), new PropertyMetadata(20.0, OnChanged));

        public List<List<ReplayerChip>> Chips
        {
            get { return (List<List<ReplayerChip>>)GetValue(ChipsProperty); }
            set { SetValue(ChipsProperty, value); }
        }

        public double ChipWidth
        {
            get { return (double)GetValue(ChipWidthProperty); }
            set { SetValue(ChipWidthProperty, value); }
        }

        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ChipsView)d).Build();
        }

        private void Build()
        {
            var heaps = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Bottom };
            // A null Chips gives an empty row.
            foreach (var heap in Chips ?? new List<List<ReplayerChip>>())
            {
                var column = new StackPanel { VerticalAlignment = VerticalAlignment.Bottom };
                foreach (var chip in heap)
                {
                    // Inserting at index 0 puts each later chip above the earlier ones, because a
                    // StackPanel lays out from the top; the first chip of a heap ends at the
                    // bottom.
                    column.Children.Insert(0, new Ellipse
                    {
                        Width = ChipWidth,
                        Height = ChipWidth / 3,
                        Fill = Brushes.Goldenrod,
                        Stroke = Brushes.Black,
                        ToolTip = chip.Value
                    });
                }
                heaps.Children.Add(column);
            }
            // The new panel replaces the old one rather than updating it.
            Content = heaps;
        }
    }
}
