/*
 * Turns raw poker hand-history text into either a lightweight HandLight summary or a full Hand
 * object. The text is split into lines, and a parser is chosen either by probing each room
 * parser's VerifyRoom in a fixed order or directly from a known Rooms value. The parser's
 * ParseLight or Parse is then run and its properties are copied into the result. Failures during
 * parsing are logged through LogSessions.Main and surface as HandParsingException, while the
 * OrCatch variants turn any exception into a null result. Because the parser object holds the
 * parsed state, Parse must finish before FromParserToHand reads it.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

#endregion


namespace ZenreVex.ParseAndProcess
{
    public class ParseManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLight ParseHandLight(string hh)
        {
            // A null text yields null here, whereas the ParseHand overloads throw
            // ArgumentNullException for it.
            if (hh == null)
            {
                return null;
            }

            // The line list is only used to pick a parser; the StringBuilder copy of the full text
            // is what ends up in HandLight.HH.
            List<string> strokes = hh.GetStrokes();
            return ParseHandLight(strokes, new StringBuilder(hh));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLight ParseHandLightOrCatch(string hh)
        {
            if (hh == null)
            {
                return null;
            }

            List<string> strokes = hh.GetStrokes();
            return ParseHandLightOrCatch(strokes, new StringBuilder(hh));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLight ParseHandLightOrCatch(List<string> strokes, StringBuilder hh)
        {
            try
            {
                // Any exception, including the argument checks and the HandParsingException
                // already logged by ParseHandLight, is turned into a null result.
                return ParseHandLight(strokes, hh);
            }
            catch (Exception)
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLight ParseHandLightOrCatch(StringBuilder hh, IHHParser parser)
        {
            try
            {
                // Same as the overload above, but with the parser already chosen, so no room
                // probing happens.
                return ParseHandLight(hh, parser);
            }
            catch (Exception)
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLight ParseHandLight(List<string> strokes, StringBuilder hh)
        {
            if (hh == null)
            {
                throw new ArgumentNullException("hh");
            }

            if (strokes == null)
            {
                throw new ArgumentNullException("strokes");
            }

            // GetParser returns null when no room matches; the next overload turns that null into
            // a HandParsingException.
            IHHParser parser = GetParser(strokes);

            return ParseHandLight(hh, parser);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLight ParseHandLight(StringBuilder hh, IHHParser parser)
        {
            try
            {
                if (parser == null)
                {
                    // Thrown inside the try so that the HandParsingException handler below logs it
                    // before rethrowing.
                    throw new HandParsingException("No appropriate parser for the given hh format", hh.ToString());
                }

                parser.ParseLight();
            }
            catch (HandParsingException ex)
            {
                LogSessions.Main.LogExceptionUnique(ex.Message, ex);

                // A bare throw keeps the original stack trace of parsing errors.
                throw;
            }
            catch (Exception ex)
            {
                // Other exceptions are wrapped with the hand text, so callers only ever see
                // HandParsingException from this method.
                var handParsingException = new HandParsingException("ParsingLight failed", hh.ToString(), ex);
                LogSessions.Main.LogExceptionUnique(handParsingException.Message, ex);
                throw handParsingException;
            }

            // Only these five values are taken from the parser; everything else it parsed is
            // discarded.
            return new HandLight
            {
                HH = hh,
                Room = parser.Room,
                DatePlayed = parser.DatePlayed,
                BaseStatsDatas = parser.BaseStatsDatas,
                GameNumber = parser.GameNumber
            };
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Hand ParseHand(int hh_id, Rooms room, string hh, bool isDynamic = false)
        {
            if (hh == null)
            {
                throw new ArgumentNullException("hh");
            }

            // Splitting on '\n' alone leaves any '\r' from CRLF text at the end of each line.
            var strokes = hh.Split('\n').ToList();
            // For a Rooms value that GetParser does not handle it returns null, and ParseHand then
            // falls back to probing the lines for a matching room.
            var hand = ParseHand(strokes, hh, GetParser(room, strokes), isDynamic);
            if (hand != null)
            {
                // The database id is attached only after parsing, since the parser does not know
                // it.
                hand.IdInDatabase = hh_id;
            }
            return hand;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Hand ParseHand(String hh, IHHParser iHhParser, bool isDynamic = false)
        {
            if (hh == null)
            {
                throw new ArgumentNullException("hh");
            }

            if (iHhParser == null)
            {
                throw new ArgumentNullException("iHhParser");
            }
            // Set before Parse so the flag is already on the parser while it runs.
            iHhParser.IsDynamic = isDynamic;

            try
            {
                iHhParser.Parse();
            }
            catch (Exception ex)
            {
                // Unlike the list-based overload, every exception here is wrapped, so a
                // HandParsingException thrown by Parse ends up as the inner exception of a new
                // one.
                var handParsingException = new HandParsingException("Parsing hand failed", hh, ex);
                LogSessions.Main.LogExceptionUnique(handParsingException.Message, handParsingException);
                throw handParsingException;
            }
            return FromParserToHand(iHhParser, hh, isDynamic);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Hand ParseHand(List<string> strokes, string hh, IHHParser parser = null, bool isDynamic = false)
        {
            if (hh == null)
            {
                throw new ArgumentNullException("hh");
            }
            
            if (parser == null)
            {
                // Without an explicit parser the lines are probed room by room, and the result can
                // still be null.
                parser = GetParser(strokes);
            }
            try
            {
                if (parser == null)
                {
                    throw new HandParsingException("No appropriate parser for the given hh format", hh);
                }
                // The null check stays inside the try so the missing-parser case is logged like
                // any other parse failure.
                parser.IsDynamic = isDynamic;
                parser.Parse();
            }
            catch (HandParsingException ex)
            {
                LogSessions.Main.LogExceptionUnique(ex.Message, ex);

                throw;
            }
            catch (Exception ex)
            {
                var handParsingException = new HandParsingException("Parsing hand failed", hh, ex);
                LogSessions.Main.LogExceptionUnique(handParsingException.Message, handParsingException);
                throw handParsingException;
            }

            return FromParserToHand(parser, hh, isDynamic);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Hand FromParserToHand(IHHParser parser, string hh, bool isDynamic)
        {
            var hand = new Hand
            {
                GameNumber = parser.GameNumber,
                DatePlayed = parser.DatePlayed,
                BBAmount = parser.BBAmount,
                SBAmount = parser.SBAmount,
                Ante = parser.Ante,
                HasHero = parser.HeroName != null,
                Heroname = parser.HeroName,
                Players = parser.Players
            };

            // The hero is the first player whose Nickname equals HeroName exactly; it stays null
            // if there is no hero name or no player matches.
            hand.HeroPlayer = (parser.HeroName != null ? parser.Players.FirstOrDefault(x => x.Nickname == parser.HeroName) : null);

            hand.StreetDatas = parser.StreetDatas;
            hand.Room = parser.Room;
            hand.TableSize = parser.TableSize;
            hand.TableName = parser.TableName;
            hand.IsTourney = parser.IsTourney;
            hand.IsOmaha = parser.IsOmaha;
            hand.IsZoom = parser.IsZoom;
            hand.IsLimit = parser.IsLimit;
            hand.IsCap = parser.IsCap;
            hand.IsPotLimit = parser.IsPotLimit;
            hand.HH = hh;
            hand.IsDynamic = isDynamic;
            hand.ButtonSeatNmb = parser.ButtonSeatNmb;
            hand.Currency = parser.Currency;
            hand.ContainsRunItTwice = parser.ContainsRunItTwice;
            hand.TournamentInfo = parser.TournamentInfo;

            // Computed last because it reads from the Hand that has just been filled in.
            hand.GameTypeOption = GameTypeHelper.GetGameTypeOption(hand);

            return hand;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IHHParser GetParser(List<string> hhStrokes)
        {
            IHHParser parser;

            // Probing order matters: the first parser whose VerifyRoom returns true wins, so text
            // accepted by several parsers goes to the earliest one. Each probe builds a new parser
            // instance.
            parser = new ParserStars(hhStrokes, LogSessions.Main);
            if (parser.VerifyRoom())
            {
                return parser;
            }

            parser = new ParserFullTilt(hhStrokes, LogSessions.Main);
            if (parser.VerifyRoom())
            {
                return parser;
            }

            parser = new ParserPacific(hhStrokes, LogSessions.Main);
            if (parser.VerifyRoom())
            {
                return parser;
            }


            parser = new ParserOngame(hhStrokes, LogSessions.Main);
            if (parser.VerifyRoom())
            {
                return parser;
            }

            parser = new ParserPartyPoker(hhStrokes, LogSessions.Main);
            if (parser.VerifyRoom())
            {
                return parser;
            }


            // The iPoker parser takes the lines joined back into a single string and is built
            // without the log session.
            parser = new ParserIpoker(hhStrokes.AggregateToStr("\n"));
            if (parser.VerifyRoom())
            {
                return parser;
            }

            // No parser recognized the text; callers in this class turn this into a
            // HandParsingException.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IHHParser GetParser(Rooms room, List<string> hhStrokes)
        {
            // The parser is returned without calling VerifyRoom, so a mismatch between room and
            // text only shows up when Parse runs.
            switch (room)
            {
                case Rooms.FullTiltPoker:
                    return new ParserFullTilt(hhStrokes, LogSessions.Main);
                case Rooms.PokerStars:
                    return new ParserStars(hhStrokes, LogSessions.Main);
                case Rooms.PartyPoker:
                    return new ParserPartyPoker(hhStrokes, LogSessions.Main);
                case Rooms.Ongame:
                    return new ParserOngame(hhStrokes, LogSessions.Main);
                case Rooms.Pacific:
                    return new ParserPacific(hhStrokes, LogSessions.Main);
                case Rooms.IPoker:
                    return new ParserIpoker(hhStrokes.AggregateToStr("\n"));
            }

            // Any Rooms value not listed above yields null.
            return null;
        }
    }
}
