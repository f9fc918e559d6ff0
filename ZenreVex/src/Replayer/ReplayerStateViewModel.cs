/*
 * Holds one replay state as a list of seat view models, which is public, and a list of board
 * cards, which only the class itself can reach; the constructor sets neither list, so both start
 * null.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    public class ReplayerStateViewModel : ObservableObject
    {
        #region Fields

        private List<ReplayerStateViewModel> seats;
        private List<Card> board;
        #endregion
        #region Properties
        public List<ReplayerStateViewModel> Seats { get => seats; set => seats = value; }
        private List<Card> Board { get => board; set => board = value; }
        #endregion
       public ReplayerStateViewModel()
        {
        }
    }
}
