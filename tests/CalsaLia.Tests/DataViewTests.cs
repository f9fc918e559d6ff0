/*
 * Checks how a statistic's cases and opportunities become display text and a colour. Values above
 * MaxValueToDisplayOneDecimal are rounded to whole numbers and smaller ones keep one decimal. The
 * colour comes from the first listed range holding the value.
 */
using System.Collections.Generic;
using Xunit;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Model;
using Range = ZenreVex.Common.Range;

namespace CalsaLia.Tests
{
    public class DataViewTests
    {
        /// <summary>
        /// The first two ranges overlap from 10 to 15, and the last starts where the second ends,
        /// at 30.
        /// </summary>
        private static readonly List<ColorRange> Ranges = new List<ColorRange>
        {
            new ColorRange { Range = new Range(0, 15), Color = "#FFFF0000" },
            new ColorRange { Range = new Range(10, 30), Color = "#FF00FF00" },
            new ColorRange { Range = new Range(30, double.PositiveInfinity), Color = "#FF0000FF" },
        };

        [Fact]
        public void StatValueIsShownAndColouredByItsRange()
        {
            ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal = 10;
            // 7 of 60 is 11.67: above the one-decimal limit, so "12"; it lies in the first two
            // ranges and the first listed wins.
            var value = StatValueHelper.GetStatValue(7, 60);
            Assert.Equal("12", value.ValueString);
            Assert.Equal("#FFFF0000", ColorRangesHelper.GetColor(Ranges, value.Value));
            // 1 of 60 is 1.67, below the limit of 10, so one decimal is kept.
            Assert.Equal("1.7", StatValueHelper.GetStatValue(1, 60).ValueString);

            var full = StatValueHelper.GetStatValue(60, 60);
            Assert.Equal("100", full.ValueString);
            // 100 lies only in the last range.
            Assert.Equal("#FF0000FF", ColorRangesHelper.GetColor(Ranges, full.Value));
            ConfigDataViewGeneral.I.Display99InsteadOf100 = true;
            // The flag is reset in finally because ConfigDataViewGeneral.I is shared by every
            // test.
            try { Assert.Equal("99", StatValueHelper.GetStatValue(60, 60).ValueString); }
            finally { ConfigDataViewGeneral.I.Display99InsteadOf100 = false; }
        }

        [Fact]
        public void NoOpportunitiesShowDashesAndNoColour()
        {
            var value = StatValueHelper.GetStatValue(0, 0);
            Assert.Equal("--", value.ValueString);
            Assert.Null(value.Value);
            Assert.Null(ColorRangesHelper.GetColor(Ranges, value.Value));
            // A value no range covers has no colour either.
            Assert.Null(ColorRangesHelper.GetColor(new List<ColorRange> { Ranges[0] }, StatValueHelper.GetStatValue(1, 2).Value));
        }
    }
}
