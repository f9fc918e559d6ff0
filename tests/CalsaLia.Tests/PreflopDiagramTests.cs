/*
 * Checks the preflop diagram from the recorded hands to the drawn cell, and then its settings
 * page. Hands added to the light in-memory data come back from a data proxy as hand-id lists per
 * cell. Those lists, an average frequency and the diagram config are then fed into the cell render
 * data. A cell's row, column, name, raise value and colours come out of that step. The second test
 * edits the page, saves it and reads the settings file back through a fresh load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Xunit;
using ZenreVex;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The preflop diagram: which cell a hand's data goes to and the colour it takes, and its
    /// settings page. The settings folder is global, so these run in the "ModelStore" collection.
    /// </summary>
    [Collection("ModelStore")]
    public class PreflopDiagramTests : TempStoreTest
    {
        [Fact]
        public void HandsGoToTheirCellsAndTakeTheColourOfTheirFrequency()
        {
            var data = new PreflopDiagramDataMemoryLight();
            // One raised hand recorded under two bet-sizing ids, as StatData does, counts once.
            data.AddHand(new PocketCards("KsAs"), 10, true, false, 0, true, 1, 0);
            data.AddHand(new PocketCards("KsAs"), 10, true, false, 0, true, 2, 0);
            data.AddHand(new PocketCards("AhAd"), 11, true, false, 0, true, 1, 0);
            data.AddHand(new PocketCards("7c2d"), 12, true, false, 0, false, 1, 0);

            var proxy = data.GetDataProxy(false, 0, true, null);
            // The proxy built with 0 as its second argument lists hand 10 only once, though it was
            // added under ids 1 and 2. Cell 1 is row 0, column 1, which is AKs.
            Assert.Equal(new List<int> { 10 }, proxy.GetHands(true, 1));
            // Cells are numbered row * 13 + column, so 12 * 13 + 7 = 163 is row 12, column 7
            // (72o). Hand 12 was added with the sixth argument false, so it lands in the call
            // list, not the raise list.
            Assert.Equal(new List<int> { 12 }, proxy.GetHands(false, 12 * 13 + 7));
            // The raised AKs hand never shows up in the call list of its cell.
            Assert.Empty(proxy.GetHands(false, 1));
            Assert.Equal(new List<int> { 10 }, data.GetDataProxy(false, 2, true, null).GetHands(true, 1));

            // AKs: 1 of 4 combinations, AA: 1 of 6; the average is 5/24, so AKs stands at 120%.
            var config = new ConfigPreflopDiagram();
            // The single raise range, 110 to 130, is meant to take in AKs's 120.
            config.RaiseColorRanges.Add(new ColorRange { Range = new Range(110, 130), Color = "#FF0000FF" });
            // The average is (0.25 + 0.1667) / 2 = 0.2083. AKs's 0.25 divided by it gives 1.2.
            var average = (1 / 4.0 + 1 / 6.0) / 2;
            var size = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(4);
            var aks = new PreflopDiagramCellRenderData(1, proxy.GetHands(true, 1), proxy.GetHands(false, 1), double.NaN, average, true, default(NicknameRoom), false, size, config);
            var aa = new PreflopDiagramCellRenderData(0, proxy.GetHands(true, 0), proxy.GetHands(false, 0), double.NaN, average, true, default(NicknameRoom), false, size, config);
            // 72o gets an empty raise list and only hand 12 on the call side. The config has no
            // call colour ranges at all.
            var sevenTwo = new PreflopDiagramCellRenderData(12 * 13 + 7, new List<int>(), proxy.GetHands(false, 12 * 13 + 7), 1 / 12.0, 0, false, default(NicknameRoom), false, size, config);

            Assert.Equal((0, 1, "AKs"), (aks.Row, aks.Column, aks.Name));
            Assert.Equal(120, aks.RaiseValue, 6);
            Assert.Equal("#FF0000FF", aks.RaiseColor);
            // AKs has no call hands (its call list is empty), so it gets no call colour at all
            // rather than the default.
            Assert.Null(aks.CallColor);
            // AA works out at (1/6) / (5/24) = 80%. That lies outside 110 to 130, so AA falls back
            // to the default raise colour.
            Assert.Equal(PreflopDiagramCellRenderData.DefaultRaiseColor, aa.RaiseColor);
            Assert.Equal((12, 7, "72o"), (sevenTwo.Row, sevenTwo.Column, sevenTwo.Name));
            // 72o does have a call hand, but no call range is configured, so it takes the default
            // call colour.
            Assert.Equal(PreflopDiagramCellRenderData.DefaultCallColor, sevenTwo.CallColor);
            Assert.Equal(new List<int> { 12 }, sevenTwo.Hands);
        }

        [Fact]
        public void PreflopDiagramPageSavesItsChangesIntoTheSettingsFile()
        {
            var page = new ConfigPreflopDiagramViewModel();
            // Nothing is configured yet, so the page starts with no raise ranges.
            Assert.Empty(page.RaiseColorRanges.Items);

            page.DoNotDisplayDoubleDiagramInHUD = true;
            // The page's add and remove: a raise range added twice, the second removed; a call range.
            page.AddRaiseColorRangeCommand.Execute(null);
            page.AddRaiseColorRangeCommand.Execute(null);
            // Only the first of the two added raise ranges is left to save.
            page.RemoveColorRangeCommand.Execute(page.RaiseColorRanges.Items[1]);
            // The saved range reads (0, 50), so a new raise range starts at 0. A new call range
            // ends at positive infinity (checked below).
            page.RaiseColorRanges.Items[0].Range.Right = 50;
            page.AddCallColorRangeCommand.Execute(null);
            page.CallColorRanges.Items[0].ColorPicker.SelectedColor = "#FF778899";
            page.ActionProfitRanges.Add(new ColorRange { Range = new Range(1, 2), Color = "#FFAABBCC" });
            // The edits are held in the page, and the global settings object stays unchanged until
            // Save.
            Assert.Empty(ConfigPreflopDiagram.I.RaiseColorRanges);
            page.Save();

            // A new instance loaded from the file, not the global one, shows what Save actually
            // wrote.
            var saved = new ConfigPreflopDiagram().Load();
            Assert.True(saved.DoNotDisplayDoubleDiagramInHUD);
            // The other display flag, left untouched, is saved as false.
            Assert.False(saved.DoNotDisplaySecondDiagramAtAll);
            Assert.Equal(new Range(0, 50), Assert.Single(saved.RaiseColorRanges).Range);
            Assert.Equal(PreflopDiagramCellRenderData.DefaultRaiseColor, saved.RaiseColorRanges[0].Color);
            Assert.Equal("#FF778899", Assert.Single(saved.CallColorRanges).Color);
            Assert.Equal(double.PositiveInfinity, saved.CallColorRanges[0].Range.Right);
            Assert.Equal("#FFAABBCC", Assert.Single(saved.ActionProfitRanges).Color);
        }
    }
}
