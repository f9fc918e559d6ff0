using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// One action a filter looks for: its type, whose action it is, the positions and the
    /// parameters (flags stored as 1, ranges as Left/Right pairs).
    /// </summary>
    [ProtoContract]
    public class ActionInFilter
    {
        [ProtoMember(1, IsRequired = true)]
        public ActionTypes Type;

        [ProtoMember(2)]
        public bool IsPlayersAction;

        [ProtoMember(3, IsRequired = true)]
        public Positions Positions;

        [ProtoMember(4)]
        public bool IsStatRangesAppliedToLeftVillains;

        /// <summary>
        /// 0 to 5, as the editor offers.
        /// </summary>
        [ProtoMember(5)]
        public int PlayerId;

        [ProtoMember(6)]
        public Dictionary<ActionParameters, double> Pars = new Dictionary<ActionParameters, double>();

        [ProtoMember(7)]
        public List<FilterStatRange> StatRanges = new List<FilterStatRange>();

        /// <summary>
        /// The editor's row on its street: actions of one row are alternatives for the same step of
        /// the street's line, rows follow each other in order.
        /// </summary>
        [ProtoMember(8)]
        public int Row;

        /// <summary>
        /// An action with no parameters asks for nothing beyond its type.
        /// </summary>
        public bool IsDefault()
        {
            return Pars.Count == 0;
        }

        private const double Eps = 1e-06;

        private static readonly Dictionary<ActionParameters, Func<ActionInHand, bool>> Flags = new Dictionary<ActionParameters, Func<ActionInHand, bool>>
        {
            { ActionParameters.IsFirstNonFoldActionOnStreet, x => !x.NotFoldHappedBefore },
            { ActionParameters.IsLastNonFoldActionOnStreet, x => x.IsLastNotFoldActionOnStreet },
            { ActionParameters.IsInPositionToEveryone, x => x.IsInPositionToPlayersLeft },
            { ActionParameters.IsOutOfPositionToEveryone, x => x.IsOutOfPositionToPlayersLeft },
            { ActionParameters.IsFirstPlayersActionOnStreet, x => x.IsFirstPlayersActionOnStreet },
            { ActionParameters.IsLastPlayersActionOnStreet, x => x.IsLastPlayersActionOnStreet },
            { ActionParameters.IsHeroByNickname, x => x.IsHero },
            { ActionParameters.IsNotHeroByNickname, x => !x.IsHero },
            { ActionParameters.IsHeroLeftInHand, x => x.IsHeroLeftInHand },
            { ActionParameters.OnlyAllin, x => x.IsAllin },
            { ActionParameters.ExcludeAllin, x => !x.IsAllin },
            { ActionParameters.IsReg, x => x.IsReg },
            { ActionParameters.IsFish, x => x.IsFish },
            { ActionParameters.IsFishOrAtLeast2RegsLeft, x => x.IsFishOrAtLeast2RegsLeft },
            { ActionParameters.ExcludeRegVsFish, x => !x.IsRegVsFishAction },
            { ActionParameters.IsRaisePossible, x => x.IsRaisePossible },
            { ActionParameters.IsCallAllinPossible, x => x.IsCallAllinPossible },
            { ActionParameters.IsCallNotAllinPossible, x => x.IsCallNotAllinPossible },
            { ActionParameters.IsRaiseNotAllinPossible, x => x.IsRaiseNotAllinPossible },
        };

        /// <summary>
        /// The measure each Left/Right pair bounds, under both of its keys.
        /// </summary>
        private static readonly Dictionary<ActionParameters, Func<ActionInHand, double>> Measures = Pairs(
            (ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight, x => x.AmountEffInBB),
            (ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight, x => x.AmountEffInM),
            (ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight, x => x.AmountToPot),
            (ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight, x => x.AmountToInitialPot),
            (ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight, x => x.AmountToPrevAction),
            (ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight, x => x.AmountToEffectiveStack),
            (ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight, x => x.PotBeforeAction),
            (ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight, x => x.StacksizeToInitialPot),
            (ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight, x => x.StacksizeInBB),
            (ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight, x => x.StacksizeInM),
            (ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight, x => x.EffStacksizeInBB),
            (ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight, x => x.EffStacksizeInM),
            (ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight, x => x.EffStacksizeToInitPot),
            (ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight, x => x.EffStacksizeToPrevAction),
            (ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight, x => x.EffStacksizeToPot),
            (ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight, x => x.EffStacksizeAmongVpipedInBB),
            (ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight, x => x.EffStacksizeAmongVpipedInM));

        private static readonly HashSet<ActionParameters> RightKeys = new HashSet<ActionParameters>(
            Enum.GetValues(typeof(ActionParameters)).Cast<ActionParameters>().Where(x => x.ToString().EndsWith("Right")));

        /// <summary>
        /// The parameters that tell what the action does rather than the situation it is made in: the
        /// all-in flags, being the street's last action and the bet-size measures.
        /// </summary>
        private static readonly HashSet<ActionParameters> Decided = new HashSet<ActionParameters>(
            Enum.GetValues(typeof(ActionParameters)).Cast<ActionParameters>().Where(x => x.ToString().StartsWith("Amount") || x.ToString().StartsWith("BetSize"))
                .Concat(new[] { ActionParameters.OnlyAllin, ActionParameters.ExcludeAllin, ActionParameters.IsLastNonFoldActionOnStreet, ActionParameters.IsLastPlayersActionOnStreet }));

        private static Dictionary<ActionParameters, Func<ActionInHand, double>> Pairs(params (ActionParameters left, ActionParameters right, Func<ActionInHand, double> measure)[] pairs)
        {
            var result = new Dictionary<ActionParameters, Func<ActionInHand, double>>();
            foreach (var pair in pairs)
            {
                result.Add(pair.left, pair.measure);
                result.Add(pair.right, pair.measure);
            }
            return result;
        }

        /// <summary>
        /// Whether a hand's action fits this one, for the player named: the player's action must be
        /// theirs and any other must be someone else's; type None takes any type, Positions None any
        /// position; each stored flag must hold and each stored bound must hold within 1e-06.
        /// Parameters the hand's action carries no measure for (the possible bet-sizing ranges) are
        /// left to the statistics. With situation, only whether the action is made in this one's situation
        /// (a filter's opportunity): the type and the Decided parameters are left out, and
        /// IsFirstNonFoldActionOnStreet asks only that no non-fold action came before (not that this one is none).
        /// </summary>
        public bool Hits(ActionInHand action, string nickname, bool situation = false)
        {
            if (IsPlayersAction != (action.Nickname == nickname))
                return false;
            if (!situation && (Type != ActionTypes.None && action.Type != Type || action.Type == ActionTypes.Fold && Pars.ContainsKey(ActionParameters.IsFirstNonFoldActionOnStreet)))
                return false;
            if (Positions != Positions.None && (Positions & action.Position) == 0)
                return false;

            foreach (var par in Pars.Where(x => !situation || !Decided.Contains(x.Key)))
            {
                Func<ActionInHand, bool> flag;
                Func<ActionInHand, double> measure;
                if (Flags.TryGetValue(par.Key, out flag))
                {
                    if (!flag(action))
                        return false;
                }
                else if (Measures.TryGetValue(par.Key, out measure))
                {
                    var value = measure(action);
                    if (RightKeys.Contains(par.Key) ? value > par.Value + Eps : value < par.Value - Eps)
                        return false;
                }
            }
            return true;
        }
    }
}
