using System.Collections.Generic;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public static class ActionTypesExtensions
    {
        /// <summary>
        /// The action word of a text hand history ("folds", "calls", ...), or null for any other
        /// word.
        /// </summary>
        public static ActionTypes? ToActionType(this string word)
        {
            switch (word)
            {
                case "folds":
                    return ActionTypes.Fold;
                case "calls":
                    return ActionTypes.Call;
                case "raises":
                    return ActionTypes.Raise;
                case "checks":
                    return ActionTypes.Check;
                case "bets":
                    return ActionTypes.Bet;
                default:
                    return null;
            }
        }

        /// <summary>
        /// One letter, as in action stamps: F, C, R, X (check), B.
        /// </summary>
        /// <summary>
        /// The other actions that were open at the same decision: fold, call and raise facing a bet,
        /// check and bet otherwise.
        /// </summary>
        public static List<ActionTypes> GetAnalogActionTypes(this ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Fold:
                    return new List<ActionTypes> { ActionTypes.Call, ActionTypes.Raise };
                case ActionTypes.Call:
                    return new List<ActionTypes> { ActionTypes.Fold, ActionTypes.Raise };
                case ActionTypes.Raise:
                    return new List<ActionTypes> { ActionTypes.Fold, ActionTypes.Call };
                case ActionTypes.Check:
                    return new List<ActionTypes> { ActionTypes.Bet };
                case ActionTypes.Bet:
                    return new List<ActionTypes> { ActionTypes.Check };
                default:
                    return new List<ActionTypes>();
            }
        }

        /// <summary>
        /// Whether the action was taken at a decision where the other one was open too (the same
        /// action or one of its analogues).
        /// </summary>
        public static bool IsAnalogueTo(this ActionTypes type, ActionTypes other)
        {
            return type == other || other.GetAnalogActionTypes().Contains(type);
        }

        public static string ToShortAbr(this ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Fold:
                    return "F";
                case ActionTypes.Call:
                    return "C";
                case ActionTypes.Raise:
                    return "R";
                case ActionTypes.Check:
                    return "X";
                case ActionTypes.Bet:
                    return "B";
                default:
                    return "";
            }
        }

        /// <summary>
        /// The action word: fold, call, raise, check, bet.
        /// </summary>
        public static string ToLongAbbr(this ActionTypes type)
        {
            return type == ActionTypes.None ? null : type.ToString().ToLower();
        }

        public static string ToLongAbbrLowCaseS(this ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Fold:
                    return "folds";
                case ActionTypes.Call:
                    return "calls";
                case ActionTypes.Raise:
                    return "raises";
                case ActionTypes.Check:
                    return "checks";
                case ActionTypes.Bet:
                    return "bets";
                default:
                    return null;
            }
        }
    }

    public static class StreetsExtensions
    {
        public static HandStage ToHandStage(this Streets street)
        {
            return street == Streets.Preflop ? HandStage.Preflop : HandStage.Postflop;
        }

        /// <summary>
        /// The street after this one; null after the river.
        /// </summary>
        public static Streets? NextStreet(this Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return Streets.Flop;
                case Streets.Flop:
                    return Streets.Turn;
                case Streets.Turn:
                    return Streets.River;
                default:
                    return null;
            }
        }
    }

    public static class RoomsExtensions
    {
        private static readonly AttributesCache<Rooms, string, AbbreviationAttribute> Abbreviations = new AttributesCache<Rooms, string, AbbreviationAttribute>();
        private static readonly AttributesCache<Rooms, string, NameAttribute> Names = new AttributesCache<Rooms, string, NameAttribute>();

        /// <summary>
        /// The room's full name from its Name attribute ("PokerStars", "PartyPoker", ...).
        /// </summary>
        public static string ToLongStr(this Rooms room)
        {
            lock (Names)
                return Names.GetValue(room);
        }

        private static readonly AttributesCache<Rooms, string, ClassNameAttribute> ClassNames = new AttributesCache<Rooms, string, ClassNameAttribute>();

        /// <summary>
        /// The window class of the room's table windows, from its ClassName attribute.
        /// </summary>
        public static string GetClassName(this Rooms room)
        {
            lock (ClassNames)
                return ClassNames.GetValue(room);
        }

        /// <summary>
        /// The room's short name from its Abbreviation attribute ("PS", "FTP", "888", ...).
        /// </summary>
        public static string ToAbbr(this Rooms room)
        {
            lock (Abbreviations)
                return Abbreviations.GetValue(room);
        }
    }
}
