/*
 * Turns a raw table message into a dynamic Hand for the HUD. It reads a hex table handle and
 * optional hex sit-out flags from the leading lines, then parses the rest with the PartyPoker
 * parser. A hand is accepted only when some player posted a first big blind and some player posted
 * a first small blind. Calls are serialized on one lock, which also guards the shared set that
 * marks the first message seen for each game number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    public class DynamicHandHelperPartyCaption : IDynamicHandHelper
    {
        #region Members

        /// <summary>
        /// Supplies the hero name when the parsed hand carries none.
        /// </summary>
        private readonly IHeronameProvider _herenameProvider;


        /// <summary>
        /// Held for the whole of OnReceived so the lookup and insert on _isNotNewHand can't
        /// interleave between threads.
        /// </summary>
        object _syncLock;

        /// <summary>
        /// Game numbers already returned as a hand, used so that only the first hand seen per game
        /// is marked as a startup hand.
        /// </summary>
        ExpirableHashSet<long> _isNotNewHand;

        #endregion

        public DynamicHandHelperPartyCaption(IHeronameProvider herenameProvider)
        {
            _herenameProvider = herenameProvider;
            _syncLock = new object();
            _isNotNewHand = new ExpirableHashSet<long>();
        }

        public Hand OnReceived(string msg)
        {
            lock (_syncLock)
            {
                try
                {
                    LogSessions.Hud.LogString("PP Dynamic", msg);

                    // Messages without a dealt-cards line are dropped before any parsing or handle
                    // reading.
                    if (!msg.Contains("Dealt to "))
                        return null;

                    // The handle is written in hex, so HANDLE=1A becomes 26. Text that isn't valid
                    // hex makes long.Parse throw, which the catch below logs before null is
                    // returned.
                    IntPtr tableHwnd = new IntPtr(long.Parse(msg.BetweenFirstAndNext("HANDLE=", "\r\n"), NumberStyles.HexNumber));
                    // Drops the handle line so that the SITOUT check below looks at the line that
                    // follows it.
                    msg = msg.FromFirstToEnd("\r\n");
                    String sitout = null;

                    // The sit-out line is optional. When present it is read and stripped the same
                    // way, so the parser sees only hand text.
                    if (msg.StartsWith("SITOUT"))
                    {
                        sitout = msg.BetweenFirstAndNext("SITOUT=", "\r\n");
                        msg = msg.FromFirstToEnd("\r\n");
                    }

                    List<string> listOfStrokes = msg.GetStrokes();
                    Hand hand = ParseManager.ParseHand(listOfStrokes, msg,
                        new ParserPartyPoker(listOfStrokes, LogSessions.Hud), true);

                    // Hands missing either a first big blind poster or a first small blind poster
                    // are not returned, and the method falls through to null.
                    if (hand != null
                        && hand.Players.Any(x => x.PostedBigBlindFirst)
                        && hand.Players.Any(x => x.PostedSmallBlindFirst))
                    {
                        hand.IsDynamic = true;
                        hand.TableHwnd = tableHwnd;
                        // No recorded actions yet means the hand is still at its starting state.
                        hand.IsInInitialState = !hand.GetAllActions().Any();

                        if (hand.Heroname == null)
                            hand.Heroname = _herenameProvider.GetHeroname();


                        if (sitout != null)
                        {
                            var sitoutFlags = int.Parse(sitout, NumberStyles.HexNumber);

                            // Loop index i stands for seat number i + 1, and the flag read at
                            // position i is matched to that seat.
                            for (int i = 0; i < hand.TableSize; i++)
                            {
                                if (BitHelper.GetBits(sitoutFlags, 1, i) > 0)
                                {
                                    // In tournaments a sitting-out player stays in the hand and is
                                    // only flagged. In other games the player is removed, but only
                                    // if no street holds an action under their nickname.
                                    if (hand.IsTourney)
                                    {
                                        var playerInHand = hand.Players.FirstOrDefault(x => x.SeatNmb == i + 1);

                                        if (playerInHand != null)
                                        {
                                            playerInHand.IsSittingOut = true;
                                        }
                                    }
                                    else
                                    {
                                        var player = hand.Players.FirstOrDefault(x => x.SeatNmb == i + 1);

                                        if (player != null)
                                        {
                                            if (hand.StreetDatas.Any(x=> x.Actions.Any(y=> y.Nickname == player.Nickname)) == false)
                                            {
                                                //	#7006 compatibility with PS when sitting out player folds
                                                hand.Players.Remove(player);
                                            }

                                        }
                                    }
                                }
                            }
                        }

                        hand.SideSoftware = SideSoftware.PartyCaption;

                        // Only the first message for a game number flags a startup hand. Later
                        // messages with the same number are not flagged while the set still holds
                        // it.
                        if (!_isNotNewHand.Contains(hand.GameNumber))
                        {
                            hand.IsStartupDynamicHand = true;
                            _isNotNewHand.AddExpirable(hand.GameNumber);
                        }

                        return hand;
                    }
                }
                catch (Exception ex)
                {
                    // Any parse or format error is logged together with the full message, and the
                    // method then returns null.
                    LogSessions.Hud.LogExceptionUnique("in HandBuilderPartyCaption.OnmsgReceived\n" + msg, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// The id is the message's first stroke as split by GetStrokes.
        /// </summary>
        public string GetHandDynamicId(string msg)
        {
            return msg.GetStrokes()[0];
        }
    }
}
