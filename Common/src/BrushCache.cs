using System.Collections.Generic;
using System.Windows.Media;

namespace Common
{
    /// <summary>
    /// Frozen solid brushes by colour text ("#AARRGGBB", "#RRGGBB" or a colour name), made once
    /// each, so that many cells drawn in the same colour share one brush.
    /// </summary>
    public class BrushCache
    {
        public static readonly BrushCache Default = new BrushCache();

        private readonly Dictionary<string, SolidColorBrush> brushes = new Dictionary<string, SolidColorBrush>();

        public SolidColorBrush GetBrush(string color)
        {
            lock (brushes)
            {
                if (!brushes.TryGetValue(color, out var brush))
                {
                    brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
                    brush.Freeze();
                    brushes.Add(color, brush);
                }
                return brush;
            }
        }
    }
}
