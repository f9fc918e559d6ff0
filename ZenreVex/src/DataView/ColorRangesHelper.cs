/*
 * Maps a nullable stat value to a display color: no value gives null, otherwise the first range in
 * list order that contains the value supplies its color, or null if none matches.
 */
using ZenreVex.Model;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess;
using ZenreVex.Common;
using ZenreVex.Poker;
using ZenreVex.DataModel;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
    public class ColorRangesHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetColor(List<ColorRange> colorRanges, double? statValue)
        {
            if(!statValue.HasValue)
            {
                return null;
            }
            return colorRanges.FirstOrDefault(x => x.Range.Contains(statValue.Value))?.Color;
        }
    }
}
