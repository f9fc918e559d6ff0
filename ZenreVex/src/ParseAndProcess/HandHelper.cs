/*
 * Builds processed, cut-down copies of a hand. Each method reparses the hand into a clone, removes
 * street data or actions past the cut, sets the partial flags and runs Process with the passed reg
 * helper or, if null, the one Workflow supplies.
 */
using System.Linq;
using Common;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class HandHelper
    {
        /// <summary>
        /// Gets Processed Partial LastPlayerAction Hand
        /// </summary>
        public static Hand GetPartialHandProcessed(Hand hand, int lastActionIndex, Streets lastStreet, IRegHelper iRegHelper = null)
        {
            Hand partial = hand.CloneByParsingHh();

            // Action does not exist (bet, raise, call)
            if (lastActionIndex == -1)
                partial.RemoveAllStreetDatas();
            else if (lastActionIndex >= 0)
            {
                partial.RemoveAllStreetDatasUntil(lastStreet);
                // The index counts the actions left after the street trim; an index at or past
                // that count makes ElementAt throw.
                partial.RemoveActionUntil(partial.GetAllActions().ElementAt(lastActionIndex));
            }

            partial.IsPartial = true;
            partial.Process(iRegHelper ?? Workflow.Get<IRegHelper>());

            return partial;
        }

        /// <summary>
        /// Gets Processed Partial AfterDeal Hand
        /// </summary>
        public static Hand GetPartialHandAfterDeal(Hand hand, Streets lastStreet, IRegHelper iRegHelper = null)
        {
            Hand partial = hand.CloneByParsingHh();
            partial.RemoveAllStreetDatasUntil(lastStreet);
            partial.GetStreetData(lastStreet).Actions.Clear();
            partial.IsPartial = true;
            partial.Process(iRegHelper ?? Workflow.Get<IRegHelper>());
            return partial;
        }

        /// <summary>
        /// Deal only processing;
        /// </summary>
        public static Hand GetHandInInitialStateProcessed(Hand hand, IRegHelper iRegHelper = null)
        {
            Hand partial = hand.CloneByParsingHh();
            partial.RemoveAllStreetDatas();
            partial.Process(iRegHelper ?? Workflow.Get<IRegHelper>());
            // Unlike the other two methods, the flags are set after Process, so processing runs
            // before they change.
            partial.IsPartial = true;
            partial.IsInInitialState = true;
            return partial;
        }
    }
}
