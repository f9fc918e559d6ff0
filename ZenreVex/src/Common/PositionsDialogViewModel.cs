/*
 * Edits a Positions flag set. The dialog lists every Positions value except None, and GetModel
 * returns the edited set, ignoring its argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// Picks a set of table positions (the [Flags] Positions) out of AllPositions.
    /// </summary>
    public class PositionsDialogViewModel : ViewModelBase<Positions>
    {
        private Positions positions;

        public PositionsDialogViewModel(Positions model) : base(model)
        {
        }

        public Positions Positions
        {
            get { return positions; }
            set
            {
                positions = value;
                RaisePropertyChanged();
                // Description is read from Positions, so it is raised again whenever they change.
                RaisePropertyChanged(nameof(Description));
            }
        }

        public IEnumerable<Positions> AllPositions =>
            Enum.GetValues(typeof(Positions)).Cast<Positions>().Where(x => x != Positions.None);

        /// <summary>
        /// For a flags enum, ToString gives the names of the set values separated by commas.
        /// </summary>
        public string Description => Positions.ToString();

        public override void SetModel(Positions model)
        {
            Positions = model;
        }

        public override Positions GetModel(Positions model)
        {
            return Positions;
        }
    }
}
