/*
 * Returns fixed notes built from a built-in hand history, whatever player is requested. Each
 * LoadItem call parses and processes that hand, then wraps a single note embedding it under the
 * hand's first listed player. It implements the same loader interface as PlayerNotesSaveLoad, so a
 * cache can be given either one.
 */
using Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Database
{
    public class PlayerNotesSaveLoadTest : IItemLoader<NicknameRoom, PlayerNotes>
    {
        public PlayerNotes LoadItem(NicknameRoom player)
        {
            // Starts null and is assigned inside the inner block; those braces only limit the
            // scope of the hand text.
            Hand hand = null;
            {
                // A complete six-seat hand with preflop, flop, turn and river betting, a showdown
                // and a summary, with each line ending in CRLF; GetStrokes is called on it and the
                // raw text is passed too.
                const string handStr =
                    "PokerStars Hand #118257024210:  Hold'em No Limit (€1/€2 EUR) - 2014/07/02 16:05:17 ET" + "\r\n" +
                    "Table 'Williams II' 6-max Seat #1 is the button" + "\r\n" +
                    "Seat 1: Bex47 (€252.28 in chips) " + "\r\n" +
                    "Seat 2: La Montana (€376.42 in chips) " + "\r\n" +
                    "Seat 3: rivermoon333 (€230.85 in chips) " + "\r\n" +
                    "Seat 4: huh?ANYdraw? (€204.60 in chips) " + "\r\n" +
                    "Seat 5: qelvo (€207 in chips) " + "\r\n" +
                    "Seat 6: zzrunfold (€160 in chips) " + "\r\n" +
                    "La Montana: posts small blind €1" + "\r\n" +
                    "rivermoon333: posts big blind €2" + "\r\n" +
                    "*** HOLE CARDS ***" + "\r\n" +
                    "huh?ANYdraw?: raises €2.20 to €4.20" + "\r\n" +
                    "qelvo: folds " + "\r\n" +
                    "zzrunfold: calls €4.20" + "\r\n" +
                    "Bex47: folds " + "\r\n" +
                    "La Montana: folds " + "\r\n" +
                    "rivermoon333: calls €2.20" + "\r\n" +
                    "*** FLOP *** [Jc Qs Kc]" + "\r\n" +
                    "rivermoon333: checks " + "\r\n" +
                    "huh?ANYdraw?: bets €10.39" + "\r\n" +
                    "zzrunfold: calls €10.39" + "\r\n" +
                    "rivermoon333: calls €10.39" + "\r\n" +
                    "*** TURN *** [Jc Qs Kc] [8c]" + "\r\n" +
                    "rivermoon333: checks " + "\r\n" +
                    "La Montana leaves the table" + "\r\n" +
                    "orlandeso joins the table at seat #2 " + "\r\n" +
                    "huh?ANYdraw?: checks " + "\r\n" +
                    "zzrunfold: bets €28" + "\r\n" +
                    "rivermoon333: calls €28" + "\r\n" +
                    "huh?ANYdraw?: folds " + "\r\n" +
                    "*** RIVER *** [Jc Qs Kc 8c] [8h]" + "\r\n" +
                    "rivermoon333: checks " + "\r\n" +
                    "zzrunfold: bets €53" + "\r\n" +
                    "rivermoon333: calls €53" + "\r\n" +
                    "*** SHOW DOWN ***" + "\r\n" +
                    "zzrunfold: shows [Tc 9c] (a flush, King high)" + "\r\n" +
                    "rivermoon333: shows [2c Ac] (a flush, Ace high)" + "\r\n" +
                    "rivermoon333 collected €204.62 from pot" + "\r\n" +
                    "*** SUMMARY ***" + "\r\n" +
                    "Total pot €206.77 | Rake €2.15 " + "\r\n" +
                    "Board [Jc Qs Kc 8c 8h]" + "\r\n" +
                    "Seat 1: Bex47 (button) folded before Flop (didn't bet)" + "\r\n" +
                    "Seat 2: La Montana (small blind) folded before Flop" + "\r\n" +
                    "Seat 3: rivermoon333 (big blind) showed [2c Ac] and won (€204.62) with a flush, Ace high" + "\r\n" +
                    "Seat 4: huh?ANYdraw? folded on the Turn" + "\r\n" +
                    "Seat 5: qelvo folded before Flop (didn't bet)" + "\r\n" +
                    "Seat 6: zzrunfold showed [Tc 9c] and lost with a flush, King high";

                // If ParseHand returned null, the Process call below would throw
                // NullReferenceException before any notes are built.
                hand = ParseManager.ParseHand(handStr.GetStrokes(), handStr, null, false);

                // Runs the processing pass with a RegHelper_EveryoneFish helper, so the hand is
                // processed before NotesHelper embeds it in the note.
                hand.Process(new RegHelper_EveryoneFish());
            }

            // The notes belong to the hand's first listed player, not to the player argument, so
            // the requested key and the returned Player can differ.
            PlayerNotes notes = new PlayerNotes
            {
                Player = new NicknameRoom()
                {
                    Nickname = hand.Players.First().Nickname,
                    Room = Rooms.PokerStars
                },
                Notes = new List<Note>
                {
                    new Note()
                    {
                        // Stamped with the current time at each call, so the write time changes
                        // from load to load.
                        DateWritten = DateTime.Now,
                        NoteBoxData = NotesHelper.CreateNoteBoxData("some note", hand, hand.Players.First().Nickname),
                        NoteGroupId = new Guid("ea6e3e62-4b6e-4a57-b052-8480043f08f4"),
                        NoteGroupName = "Preflop notes"
                    }
                }
            };
            return notes;
        }
    }
}
