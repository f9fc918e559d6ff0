using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Model
{
    /// <summary>
    /// The sizes a preflop diagram can take, smallest first; PreflopDiagramOptions.SizeId names one.
    /// </summary>
    public static class PreflopDiagramAllowedSizes
    {
        public static readonly List<PreflopDiagramSize> Sizes = new List<PreflopDiagramSize>
        {
            new PreflopDiagramSize(0, 39, PreflopDiagramSizes.NoGridNoAbbreviations, 0),
            new PreflopDiagramSize(1, 65, PreflopDiagramSizes.GridNoAbbreviations, 2),
            new PreflopDiagramSize(2, 91, PreflopDiagramSizes.GridNoAbbreviations, 2),
            new PreflopDiagramSize(3, 130, PreflopDiagramSizes.Abbreviations, 3),
            new PreflopDiagramSize(4, 169, PreflopDiagramSizes.Abbreviations, 3),
        };

        /// <summary>The size with the id; the smallest when no size has it.</summary>
        public static PreflopDiagramSize GetPreflopDiagramSize(int id)
        {
            return Sizes.FirstOrDefault(x => x.Id == id) ?? Sizes[0];
        }

        /// <summary>The size whose edge is nearest to the width.</summary>
        public static PreflopDiagramSize GetNearestSize(double width)
        {
            return Sizes.OrderBy(x => Math.Abs(x.Edge - width)).First();
        }
    }
}
