/*
 * Builds a StatValue from cases and opportunities as a percentage and formats its display text.
 * Zero opportunities leave Value unset and show "--".
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.DataModel;
using ZenreVex.Config;
using Common;
using ZenreVex.Common;
using System.Globalization;

namespace ZenreVex.DataView
{
    public class StatValueHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StatValue GetStatValue(int cases, int opps)
        {
            StatValue statValue = new StatValue()
            {
                Cases = cases,
                Opps = opps
            };
            if (opps == 0)
            {
                statValue.ValueString = "--";
            }
            else
            {
                statValue.Value = (double)cases / opps * 100;
                // When the setting is on, a value almost equal to 100 shows as 99. Otherwise
                // values up to MaxValueToDisplayOneDecimal keep one decimal, e.g. 1 of 3 gives
                // 33.333…, shown as 33.3 if the limit is at least that and as 33 if it is lower.
                if (ConfigDataViewGeneral.I.Display99InsteadOf100 && statValue.Value.Value.IsAlmostEqual(100))
                {
                    statValue.ValueString = "99";
                }
                else
                {
                    if (statValue.Value <= ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal)
                    {
                        statValue.ValueString = Math.Round(statValue.Value.Value, 1).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        statValue.ValueString = Math.Round(statValue.Value.Value).ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
            return statValue;
        }
    }
}
