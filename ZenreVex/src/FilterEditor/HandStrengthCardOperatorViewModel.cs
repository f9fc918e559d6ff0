/*
 * Wraps a HandStrengthCardOperator model for the filter editor, exposing its operator as a
 * bindable selection alongside the full list of choices. SetModel copies the operator in and
 * GetModel writes the current selection back out. Each setter raises a property-change
 * notification so bound views refresh.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class HandStrengthCardOperatorViewModel : ViewModelBase<HandStrengthCardOperator>, ISelectable
    {
        private readonly UndoRedoManager undoRedoManager;
        HandStrengthOperators selectedOperator;
        private List<HandStrengthOperators> availableOperators;
        bool isSelected;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandStrengthCardOperatorViewModel(HandStrengthCardOperator model, UndoRedoManager undoRedoManager) : base(model)
        {
            this.undoRedoManager = undoRedoManager;
            // The list holds every value the enum defines, so adding an enum member adds a choice
            // with no change here.
            AvailableOperators = new List<HandStrengthOperators>((HandStrengthOperators[])System.Enum.GetValues(typeof(HandStrengthOperators)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(HandStrengthCardOperator model)
        {
            // Only the operator is copied; going through the property raises change notification.
            SelectedOperator = model.Operator;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override HandStrengthCardOperator GetModel(HandStrengthCardOperator model)
        {
            // Mutates and returns the caller's instance rather than building a new model.
            model.Operator = SelectedOperator;
            return model;
        }

        public HandStrengthOperators SelectedOperator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => selectedOperator;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigns and notifies every time, even when the value is unchanged.
                selectedOperator = value;
                RaisePropertyChanged("SelectedOperator");
            }
        }

        public List<HandStrengthOperators> AvailableOperators
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => availableOperators;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                availableOperators = value;
                RaisePropertyChanged("AvailableOperators");
            }
        }

        /// <summary>
        /// Selection state lives only here, so SetModel and GetModel never carry it.
        /// </summary>
        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isSelected;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }
}
