using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;

namespace ZenreVex.Replayer.Chips
{
    /// <summary>
    /// Turns an amount into chips of a replayer profile's denominations and stacks them in heaps.
    /// </summary>
    public static class ChipHelper
    {
        /// <summary>
        /// Fewest chips for the amount, largest denomination first. A rest smaller than the
        /// smallest chip gets no chip.
        /// </summary>
        public static List<ReplayerChip> GetChips(double amount, List<ReplayerChip> denominations)
        {
            var result = new List<ReplayerChip>();
            if (denominations == null)
            {
                return result;
            }

            var rest = amount.RoundDeviation();
            foreach (var chip in denominations.Where(x => x.Value > 0).OrderByDescending(x => x.Value))
            {
                while (rest >= chip.Value - 1e-8)
                {
                    result.Add(chip);
                    rest = (rest - chip.Value).RoundDeviation();
                }
            }

            return result;
        }

        /// <summary>
        /// One heap per denomination, largest first, at most maxChipsInHeap chips each (a larger
        /// count starts another heap); only the first maxHeaps heaps are kept.
        /// </summary>
        public static List<List<ReplayerChip>> GetChipHeaps(List<ReplayerChip> chips, int maxHeaps, int maxChipsInHeap)
        {
            var heaps = new List<List<ReplayerChip>>();
            foreach (var group in chips.GroupBy(x => x.Value).OrderByDescending(x => x.Key))
            {
                var heap = new List<ReplayerChip>();
                foreach (var chip in group)
                {
                    if (heap.Count == maxChipsInHeap)
                    {
                        heaps.Add(heap);
                        heap = new List<ReplayerChip>();
                    }
                    heap.Add(chip);
                }
                heaps.Add(heap);
            }

            return heaps.Take(maxHeaps).ToList();
        }
    }
}
