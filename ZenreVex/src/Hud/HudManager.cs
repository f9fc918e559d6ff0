using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Microsoft.Practices.Prism.Events;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Routes the hands of the tables to one TableHudManager per table window: the helper programs' message
    /// sequences (DynamicMessagesReceiver) and the auto-imported hands (HandAutoImported). It keeps the last hands of
    /// each table for the HUD menu.
    /// </summary>
    public class HudManager : IHandsOnTableProvider
    {
        /// <summary>
        /// Set by the HUD menu: stat popups do not open from the HUD.
        /// </summary>
        public static bool IsPopupsDisabled;

        private const int LastHandsCount = 100;

        private readonly IFindTable _findTable;
        private readonly Dictionary<IntPtr, TableHudManager> _tables = new Dictionary<IntPtr, TableHudManager>();
        private readonly Dictionary<IntPtr, List<Hand>> _handsOnTable = new Dictionary<IntPtr, List<Hand>>();
        private readonly DynamicMessagesReceiver _receiver;

        public HudManager(IFindTable findTable)
        {
            _findTable = findTable;
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported, ThreadOption.BackgroundThread, true);
            _receiver = new DynamicMessagesReceiver(OnDynamicMessagesSequence);
            _receiver.Start();
        }

        /// <summary>
        /// The table window that a sequence's first message names: the StartHand's handle, or a caption program's
        /// "HANDLE=" line.
        /// </summary>
        public static IntPtr GetTableHwnd(string message, SideSoftware sideSoftware)
        {
            if (sideSoftware == SideSoftware.PartyCaption)
                return new IntPtr(long.Parse(message.BetweenFirstAndNext("HANDLE=", "\r\n"), NumberStyles.HexNumber));

            return DynamicMessageParser.Parse(message, sideSoftware).TableHwnd;
        }

        /// <summary>
        /// The game number of a sequence's first message: the StartHand's, or the "#Game No : " line of a caption
        /// program's hand history.
        /// </summary>
        public static long GetGameNumber(string message, SideSoftware sideSoftware)
        {
            if (sideSoftware == SideSoftware.PartyCaption)
                return long.Parse(message.BetweenFirstAndNext(ParserPartyPoker.ParseTags.StartingStr, "\r\n"));

            return DynamicMessageParser.Parse(message, sideSoftware).GameNumber;
        }

        public void OnDynamicMessagesSequence(DynamicMessagesSequence sequence)
        {
            var first = sequence.Messages.FirstOrDefault();
            if (first == null)
                return;

            var tableHwnd = GetTableHwnd(first, sequence.SideSoftware);
            var room = sequence.SideSoftware.ToRoom();
            GetTableHudManager(tableHwnd, room).HandleDynamicMsg(sequence);

            Workflow.EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(new DynamicHandData
            {
                GameNumber = GetGameNumber(first, sequence.SideSoftware),
                SideSoftware = sequence.SideSoftware,
                Room = room,
                TableHwnd = tableHwnd
            });
        }

        public void OnHandAutoImported(Hand hand)
        {
            try
            {
                var tableHwnd = _findTable.FindTable(hand);
                if (tableHwnd == IntPtr.Zero)
                    return;

                hand.TableHwnd = tableHwnd;
                lock (_handsOnTable)
                {
                    List<Hand> hands;
                    if (!_handsOnTable.TryGetValue(tableHwnd, out hands))
                        _handsOnTable.Add(tableHwnd, hands = new List<Hand>());
                    hands.Insert(0, hand);
                    if (hands.Count > LastHandsCount)
                        hands.RemoveAt(hands.Count - 1);
                }

                GetTableHudManager(tableHwnd, hand.Room).OnHandAutoImported(hand);
            }
            catch (Exception ex)
            {
                LogSessions.Hud.LogExceptionUnique("HudManager.OnHandAutoImported", ex);
            }
        }

        public List<Hand> GetLastHandsOnTable(IntPtr tableHwnd)
        {
            lock (_handsOnTable)
            {
                List<Hand> hands;
                return _handsOnTable.TryGetValue(tableHwnd, out hands) ? hands.ToList() : null;
            }
        }

        /// <summary>
        /// The table's HUD manager; those of closed table windows are disposed on the way.
        /// </summary>
        private TableHudManager GetTableHudManager(IntPtr tableHwnd, Rooms room)
        {
            List<TableHudManager> closed;
            TableHudManager result;
            lock (_tables)
            {
                closed = _tables.Where(x => x.Key != tableHwnd && !WinApiHelper.IsWindow(x.Key)).Select(x => x.Value).ToList();
                foreach (var manager in closed)
                    _tables.Remove(manager.TableHwnd);

                if (!_tables.TryGetValue(tableHwnd, out result))
                {
                    result = new TableHudManager(tableHwnd, room, Workflow.Get<IRegHelper>());
                    _tables.Add(tableHwnd, result);
                }
            }

            foreach (var manager in closed)
                Task.Run(() => manager.Dispose());

            return result;
        }
    }
}
