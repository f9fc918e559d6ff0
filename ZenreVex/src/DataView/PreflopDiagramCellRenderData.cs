using System.Collections.Generic;
using System.Linq;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One drawn cell of the preflop diagram: its place in the 13x13 grid (PreflopDiagramHelper),
    /// the ids of the hands raised and called with it, and the colours they take. A cell's value is
    /// its frequency (hands over the cell's combinations) in percent of the diagram's average
    /// frequency; its colour is the first of the settings' colour ranges holding that value, or
    /// the action's plain colour when none does.
    /// </summary>
    public class PreflopDiagramCellRenderData
    {
        public const string DefaultRaiseColor = "#FFD84A4A";
        public const string DefaultCallColor = "#FF4AA84A";

        public readonly byte Cell;
        public readonly int Row;
        public readonly int Column;
        public readonly List<int> RaiseHands;
        public readonly List<int> CallHands;

        /// <summary>Raised then called hands; the object a hover over the cell hands on.</summary>
        public readonly List<int> Hands;

        public readonly double RaiseValue;
        public readonly double CallValue;
        public readonly string RaiseColor;
        public readonly string CallColor;

        /// <summary>The diagram shows raises (otherwise calls) when it is not double.</summary>
        public readonly bool IsRaise;

        /// <summary>The cell shows raises and calls side by side.</summary>
        public readonly bool IsDouble;

        public readonly NicknameRoom Player;
        public readonly PreflopDiagramSize Size;

        public PreflopDiagramCellRenderData(byte cell, List<int> raiseHands, List<int> callHands, double callAverageFrequency, double raiseAverageFrequency,
            bool isRaise, NicknameRoom player, bool isDouble, PreflopDiagramSize size, ConfigPreflopDiagram config)
        {
            config = config ?? ConfigPreflopDiagram.I;
            Cell = cell;
            Row = cell / 13;
            Column = cell % 13;
            RaiseHands = raiseHands;
            CallHands = callHands;
            Hands = raiseHands.Concat(callHands).ToList();
            IsRaise = isRaise;
            IsDouble = isDouble;
            Player = player;
            Size = size;

            var weight = (double)PreflopDiagramHelper.GetCellWeight(cell);
            RaiseValue = raiseHands.Count / weight / raiseAverageFrequency * 100;
            CallValue = callHands.Count / weight / callAverageFrequency * 100;
            RaiseColor = raiseHands.Count == 0 ? null : ColorRangesHelper.GetColor(config.RaiseColorRanges, RaiseValue) ?? DefaultRaiseColor;
            CallColor = callHands.Count == 0 ? null : ColorRangesHelper.GetColor(config.CallColorRanges, CallValue) ?? DefaultCallColor;
        }

        public string Name => PreflopDiagramHelper.GetCellName(Cell);
    }
}
