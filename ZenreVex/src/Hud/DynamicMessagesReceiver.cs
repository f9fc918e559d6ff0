using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ZenreVex.Common;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Receives the helper programs' messages. No file tells their transport; their format (one message of fields
    /// split by control characters, or a caption program's whole hand history) implies one datagram per message, so
    /// each program sends UDP datagrams (UTF-8) to 127.0.0.1 on its own port: BasePort + (int)SideSoftware. The
    /// messages of a hand are gathered per table: a StartHand begins the hand, each later Action or Deal message
    /// adds to it, and every message passes on the hand's messages so far as one sequence.
    /// </summary>
    public class DynamicMessagesReceiver : IDisposable
    {
        public const int BasePort = 47100;

        private readonly Action<DynamicMessagesSequence> _onSequence;
        private readonly List<UdpClient> _clients = new List<UdpClient>();
        private readonly Dictionary<long, List<string>> _handMessages = new Dictionary<long, List<string>>();
        private readonly Dictionary<IntPtr, int> _indexOnTable = new Dictionary<IntPtr, int>();
        private int _indexOverall;

        public DynamicMessagesReceiver(Action<DynamicMessagesSequence> onSequence)
        {
            _onSequence = onSequence;
        }

        public void Start()
        {
            foreach (SideSoftware sideSoftware in Enum.GetValues(typeof(SideSoftware)))
            {
                if (sideSoftware == SideSoftware.None)
                    continue;

                try
                {
                    var client = new UdpClient(new IPEndPoint(IPAddress.Loopback, BasePort + (int)sideSoftware));
                    _clients.Add(client);
                    var thread = new Thread(() => Receive(client, sideSoftware)) { IsBackground = true, Name = "Dynamic messages " + sideSoftware };
                    thread.Start();
                }
                catch (SocketException ex)
                {
                    LogSessions.Hud.LogExceptionUnique("DynamicMessagesReceiver.Start " + sideSoftware, ex);
                }
            }
        }

        private void Receive(UdpClient client, SideSoftware sideSoftware)
        {
            var remote = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                string message;
                try
                {
                    message = Encoding.UTF8.GetString(client.Receive(ref remote));
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    return;
                }

                try
                {
                    var sequence = OnMessage(message, sideSoftware);
                    if (sequence != null)
                        _onSequence(sequence);
                }
                catch (Exception ex)
                {
                    LogSessions.Hud.LogExceptionUnique("DynamicMessagesReceiver.Receive\n" + message, ex);
                }
            }
        }

        /// <summary>
        /// The sequence that a message completes; null for an Action or Deal of a hand whose StartHand never came.
        /// </summary>
        public DynamicMessagesSequence OnMessage(string message, SideSoftware sideSoftware)
        {
            List<string> messages;
            IntPtr tableHwnd;

            if (sideSoftware == SideSoftware.PartyCaption)
            {
                messages = new List<string> { message };
                tableHwnd = HudManager.GetTableHwnd(message, sideSoftware);
            }
            else
            {
                var data = DynamicMessageParser.Parse(message, sideSoftware);
                lock (_handMessages)
                {
                    if (data.Type == DynamicMessageTypes.StartHand)
                        _handMessages[data.GameNumber] = messages = new List<string>();
                    else if (!_handMessages.TryGetValue(data.GameNumber, out messages))
                        return null;
                    messages.Add(message);
                    messages = new List<string>(messages);
                }
                tableHwnd = data.TableHwnd;
            }

            lock (_indexOnTable)
            {
                int index;
                _indexOnTable.TryGetValue(tableHwnd, out index);
                _indexOnTable[tableHwnd] = ++index;

                return new DynamicMessagesSequence
                {
                    IndexOverall = ++_indexOverall,
                    IndexOnTable = index,
                    SideSoftware = sideSoftware,
                    Messages = messages
                };
            }
        }

        public void Dispose()
        {
            foreach (var client in _clients)
                client.Dispose();
        }
    }
}
