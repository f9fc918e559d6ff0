using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Editor tab that owns four street view models (preflop, flop, turn, river), copies them to
    /// and from a Filter, tracks the selected action, row and street, and keeps IsDefault true only
    /// while every street is empty and at default settings.
    /// </summary>
    public class FilterActionTabViewModel : ViewModelBase<Filter>, ISelectable, ISelectionScope,IUndoRedoScope
    {
        #region Private fields
        private bool isSelected;
        private bool isStreetsOr;
        private bool isDefault;
        private bool isInitialize;
        private StreetFilterOptionsViewModel preflopOptions;
        private StreetFilterOptionsViewModel flopOptions;
        private StreetFilterOptionsViewModel turnOptions;
        private StreetFilterOptionsViewModel riverOptions;
        private ActionInFilterViewModel selectedAction;
        private ActionRowViewModel selectedActionRow;
        private StreetFilterOptionsViewModel selectedStreet;
        #endregion

        #region IUndoRedoScope implementation
        UndoRedoManager undoRedoManager;
        public UndoRedoManager UndoRedoManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return undoRedoManager; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            { this.undoRedoManager = value; }
        }
        #endregion

        #region Events and delegates

        /// <summary>Selected this instance.</summary>
        public event Action<FilterActionTabViewModel> Selected = delegate { };

        #endregion

        #region ctor
        /// <summary>The manager is set before the streets are built, since SetModel hands it to them.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterActionTabViewModel(Filter model, UndoRedoManager undoRedoManager) : base(model, false)
        {
            this.UndoRedoManager = undoRedoManager;
            global::Common.Workflow.EventAggregator.GetEvent<ActionInFilterSelected>().Subscribe(this.OnSelectAction);
            this.AddActionRowCommand = new RelayCommand<StreetFilterOptionsViewModel>(x => this.OnActionRowAdded(x.AddActionRow()));
            this.AddActionCommand = new RelayCommand<ActionRowViewModel>(x => this.OnActionInRowAdded(x.AddAction(new ActionInFilter())));
            this.RemoveActionRowCommand = new RelayCommand<ActionRowViewModel>(this.RemoveActionRow);
            this.RemoveActionCommand = new RelayCommand<ActionInFilterViewModel>(this.RemoveAction);
            this.SelectCommand = new RelayCommand<object>(x => this.OnSelectionInitiated(new SelectionInitiatedArgs(x)));
            this.SetModel(model);
        }
        #endregion

        #region Commands
        /// <summary>Adds an empty row at the end of the street given as the parameter.</summary>
        public ICommand AddActionRowCommand { get; private set; }

        /// <summary>Adds an action (any type, anyone's) to the row given as the parameter.</summary>
        public ICommand AddActionCommand { get; private set; }

        /// <summary>Removes the row given as the parameter from its street.</summary>
        public ICommand RemoveActionRowCommand { get; private set; }

        /// <summary>Removes the action given as the parameter from its row.</summary>
        public ICommand RemoveActionCommand { get; private set; }

        /// <summary>Selects the action or row given as the parameter (OnSelectionInitiated).</summary>
        public ICommand SelectCommand { get; private set; }
        #endregion

        #region Methods
        /// <summary>Sets the model.</summary>
        /// <param name="model">The model.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(Filter model)
        {
			// Raise the initialize flag first, so IsDefaultChanged events raised while the streets
			// are built do not recompute IsDefault against streets that are still null.
			this.isInitialize = true;
			// A street missing from the filter gets fresh StreetFilterOptions, so all four view
			// models always exist after SetModel and later code reads them without null checks.
			this.PreflopOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Preflop) ?? new StreetFilterOptions(), Streets.Preflop, this.UndoRedoManager);
			this.FlopOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Flop) ?? new StreetFilterOptions(), Streets.Flop, this.UndoRedoManager);
			this.TurnOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Turn) ?? new StreetFilterOptions(), Streets.Turn, this.UndoRedoManager);
			this.RiverOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.River) ?? new StreetFilterOptions(), Streets.River, this.UndoRedoManager);
			// Subscribed only after all four streets exist, since the handler reads every street.
			this.PreflopOptions.StreetDetails.IsDefaultChanged += this.OnActionRowStateChanged;
			this.FlopOptions.StreetDetails.IsDefaultChanged += this.OnActionRowStateChanged;
			this.TurnOptions.StreetDetails.IsDefaultChanged += this.OnActionRowStateChanged;
			this.RiverOptions.StreetDetails.IsDefaultChanged += this.OnActionRowStateChanged;
			this.IsStreetsOr = model.IsStreetsOR;
			// Clear the flag before the final recompute, otherwise that call would return early
			// and IsDefault would keep its old value.
			this.isInitialize = false;
			this.OnActionRowStateChanged();
        }

        /// <summary>Converts model to filter</summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Filter GetModel(Filter model)
		{
			StreetFilterOptions preflopOptions;
			StreetFilterOptions flopOptions;
			StreetFilterOptions turnOptions;
			StreetFilterOptions riverOptions;
			// Streets is rebuilt from scratch, so a street reset to defaults is dropped from the
			// filter instead of being kept as a stale entry.
			model.Streets.Clear();
			preflopOptions = this.PreflopOptions.GetModel();
			// Only non-default streets are stored, always in preflop, flop, turn, river order;
			// when all four are default, Streets ends up empty.
			if (!preflopOptions.IsDefault())
			{
				model.Streets.Add(preflopOptions);
			}
			flopOptions = this.FlopOptions.GetModel();
			if (!flopOptions.IsDefault())
			{
				model.Streets.Add(flopOptions);
			}
			turnOptions = this.TurnOptions.GetModel();
			if (!turnOptions.IsDefault())
			{
				model.Streets.Add(turnOptions);
			}
			riverOptions = this.RiverOptions.GetModel();
			if (!riverOptions.IsDefault())
			{
				model.Streets.Add(riverOptions);
			}
			model.IsStreetsOR = this.IsStreetsOr;
			return model;
        }
        #endregion

        #region Observable Properties

        /// <summary>
        /// Indicate if this instance is selected
        /// </summary>
        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.isSelected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Selected fires only on a change from false to true; setting true again or
                // setting false raises no event, though the property change is always raised.
                bool changed = this.isSelected != value;
                this.isSelected = value;
                if (changed && value)
                {
                    this.Selected(this);
                }
                this.RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>Gets or sets a value indicating whether this instance is streets or.</summary>
        /// <value> <c>true</c> if this instance is streets or; otherwise, <c>false</c>.</value>
        public bool IsStreetsOr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.isStreetsOr; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
				this.isStreetsOr = value;
				this.RaisePropertyChanged("IsStreetsOr");
            }
        }

        /// <summary>Gets or sets a value indicating whether [use default options].</summary>
        /// <value> <c>true</c> if [use default options]; otherwise, <c>false</c>.</value>
        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.isDefault; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
				this.isDefault = value;
				this.RaisePropertyChanged("IsDefault");
            }
        }
        /// <summary>Gets the preflop options.</summary>
        public StreetFilterOptionsViewModel PreflopOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.preflopOptions; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.preflopOptions = value;
                this.RaisePropertyChanged("PreflopOptions");
            }
        }

        /// <summary>
        /// Gets the flop options.
        /// </summary>
        public StreetFilterOptionsViewModel FlopOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.flopOptions; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.flopOptions = value;
                this.RaisePropertyChanged("FlopOptions");
            }
        }

        /// <summary>
        /// Gets the turn options.
        /// </summary>
        public StreetFilterOptionsViewModel TurnOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.turnOptions; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
				this.turnOptions = value;
				this.RaisePropertyChanged("TurnOptions");
            }
        }

        /// <summary>
        /// Gets the river options.
        /// </summary>
        public StreetFilterOptionsViewModel RiverOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.riverOptions; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
				this.riverOptions = value;
				this.RaisePropertyChanged("RiverOptions");
            }
        }

        /// <summary>
        /// Gets the selected action.
        /// </summary>
        /// <value>
        /// The selected action.
        /// </value>
        public ActionInFilterViewModel SelectedAction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.selectedAction; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
				this.selectedAction = value;
				this.RaisePropertyChanged("SelectedAction");
            }
        }

        /// <summary>
        /// Gets or sets the selected row.
        /// </summary>
        /// <value>
        /// The selected row.
        /// </value>
        public ActionRowViewModel SelectedActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.selectedActionRow; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.selectedActionRow = value;
                this.RaisePropertyChanged("SelectedActionRow");
            }
        }

        /// <summary>
        /// Gets or sets the selected street.
        /// </summary>
        /// <value>
        /// Вкладка с выбранным на данный момент улицей.
        /// </value>
        public StreetFilterOptionsViewModel SelectedStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.selectedStreet; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
                this.selectedStreet = value;
                this.RaisePropertyChanged("SelectedStreet");
			}
        }
        #endregion

        /// <summary>Called when [selection initiated].</summary>
        /// <param name="args">The <see cref="SelectionInitiatedArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnSelectionInitiated(SelectionInitiatedArgs args)
		{
            // An action selection also selects the row holding it, which in turn sets
            // SelectedStreet; a row selection leaves SelectedAction unchanged.
            if (args.Source is ActionInFilterViewModel)
            {
                this.SelectAction(args.Source as ActionInFilterViewModel);
                this.SelectActionRow(this.GetParentActionRow(args.Source as ActionInFilterViewModel));
                return;
            }
			if (args.Source is ActionRowViewModel)
			{
				this.SelectActionRow(args.Source as ActionRowViewModel);
			}
        }

        /// <summary>
        /// Selects the action.
        /// </summary>
        /// <param name="action">The action.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectAction(ActionInFilterViewModel action)
		{
			// Returning early on the same action keeps repeated selections from clearing and
			// resetting IsSelected.
			if (this.SelectedAction == action)
			{
				return;
			}
			// Deselect the old action before storing the new one, so at most one action is marked
			// selected by this tab.
			if (this.SelectedAction != null)
			{
				this.SelectedAction.IsSelected = false;
			}
			this.SelectedAction = action;
			// Checked first so that setting IsSelected on an action that is already selected does
			// not raise a second change from this call.
			if (!action.IsSelected)
			{
				action.IsSelected = true;
			}
        }

        /// <summary>
        /// Selects the action row.
        /// </summary>
        /// <param name="actionRow">The action row.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectActionRow(ActionRowViewModel actionRow)
		{
			// Same rule as SelectAction: no work when the row is already selected, and only one
			// row is marked selected at a time.
			if (actionRow == this.SelectedActionRow)
			{
				return;
			}
			if (this.SelectedActionRow != null)
			{
				this.SelectedActionRow.IsSelected = false;
			}
			this.SelectedActionRow = actionRow;
			if (!actionRow.IsSelected)
			{
				actionRow.IsSelected = true;
			}
			// The selected street always follows the selected row's parent, so it changes only
			// through SelectActionRow.
			this.SelectedStreet = actionRow.Parent.Cast<StreetFilterOptionsViewModel>();
        }

        /// <summary>
        /// Gets the parent action row by action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionRowViewModel GetParentActionRow(ActionInFilterViewModel action)
		{
			// Streets are searched in order preflop, flop, turn, river; the first row whose
			// Actions contain the action wins. Returns null when no street holds it.
			ActionRowViewModel found = this.PreflopOptions.ActionRows.FirstOrDefault((ActionRowViewModel x) => x.Actions.Contains(action));
			if (found != null)
			{
				return found;
			}
			found = this.FlopOptions.ActionRows.FirstOrDefault((ActionRowViewModel x) => x.Actions.Contains(action));
			if (found != null)
			{
				return found;
			}
			found = this.TurnOptions.ActionRows.FirstOrDefault((ActionRowViewModel x) => x.Actions.Contains(action));
			if (found != null)
			{
				return found;
			}
			return this.RiverOptions.ActionRows.FirstOrDefault((ActionRowViewModel x) => x.Actions.Contains(action));
        }

        /// <summary>
        /// Check if action line contains action.
        /// </summary>
        /// <param name="actionRow">Action row which contains the action.</param>
        /// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(ActionRowViewModel actionRow)
		{
			// True when any of the four streets lists this row; used to ignore rows that belong to
			// another tab.
			if (this.PreflopOptions.ActionRows.Contains(actionRow))
			{
				return true;
			}
			if (this.FlopOptions.ActionRows.Contains(actionRow))
			{
				return true;
			}
			if (this.TurnOptions.ActionRows.Contains(actionRow))
			{
				return true;
			}
			return this.RiverOptions.ActionRows.Contains(actionRow);
        }

        /// <summary>
        /// Check if action line contains action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(ActionInFilterViewModel action)
		{
			// True when any row on any street holds the action; the turn and flop checks are
			// combined, so all four streets are covered.
			if (this.PreflopOptions.ActionRows.Any((ActionRowViewModel x) => x.Actions.Contains(action)))
			{
				return true;
			}
			if (!this.TurnOptions.ActionRows.Any((ActionRowViewModel x) => x.Actions.Contains(action)) && !this.FlopOptions.ActionRows.Any((ActionRowViewModel x) => x.Actions.Contains(action)))
			{
				return this.RiverOptions.ActionRows.Any((ActionRowViewModel x) => x.Actions.Contains(action));
			}
			return true;
        }

        /// <summary>
        /// Called when [action row state changed].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActionRowStateChanged()
		{
			// Skipped while SetModel is building the four streets, because the first
			// IsDefaultChanged handlers can fire before all four options exist; SetModel calls
			// this once at its end instead.
			if (!this.isInitialize)
			{
				// Default means every street has no actions in any row and default street details;
				// a street with rows that are all empty still counts as default. The river details
				// are left out of the condition because they become the result below.
				if (this.PreflopOptions.ActionRows.All((ActionRowViewModel x) => x.Actions.Count == 0) && this.PreflopOptions.StreetDetails.IsDefault && (this.FlopOptions.ActionRows.All((ActionRowViewModel x) => x.Actions.Count == 0) && this.FlopOptions.StreetDetails.IsDefault) && (this.TurnOptions.ActionRows.All((ActionRowViewModel x) => x.Actions.Count == 0) && this.TurnOptions.StreetDetails.IsDefault) && this.RiverOptions.ActionRows.All((ActionRowViewModel x) => x.Actions.Count == 0))
				{
					this.IsDefault = this.RiverOptions.StreetDetails.IsDefault;
				}
				else
				{
					this.IsDefault = false;
				}
			}
        }

        /// <summary>
        /// Called when [select row].
        /// </summary>
        /// <param name="actionRow">The action row.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSelectRow(ActionRowViewModel actionRow)
		{
			// Rows from other tabs are ignored, so only rows of this tab can become selected here.
			if (this.Contains(actionRow))
			{
				this.SelectActionRow(actionRow);
			}
        }

        /// <summary>
        /// Called when [select action].
        /// </summary>
        /// <param name="action">The action.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSelectAction(ActionInFilterViewModel action)
		{
			// Actions from other tabs are ignored, so only actions of this tab can become selected
			// here.
			if (this.Contains(action))
			{
				this.SelectAction(action);
			}
        }

        /// <summary>
        /// Removes the row from its street; its actions and the row stop being the selected ones.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveActionRow(ActionRowViewModel actionRow)
		{
			actionRow.Parent.Cast<StreetFilterOptionsViewModel>().ActionRows.Remove(actionRow);
			foreach (ActionInFilterViewModel action in actionRow.Actions)
			{
				this.OnActionRemove(action);
			}
			this.OnActionRowRemove(actionRow);
			this.OnActionRowStateChanged();
        }

        /// <summary>
        /// Removes the action from its row; it stops being the selected one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveAction(ActionInFilterViewModel action)
		{
			this.GetParentActionRow(action).Actions.Remove(action);
			this.OnActionRemove(action);
			this.OnActionInRowRemoved(action);
        }

        /// <summary>
        /// Called when [action remove].
        /// </summary>
        /// <param name="action">The action.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActionRemove(ActionInFilterViewModel action)
		{
			// Clears the reference only; IsSelected on the removed action is not reset here.
			if (this.SelectedAction == action)
			{
				this.SelectedAction = null;
			}
        }

        /// <summary>
        /// Called when [action row remove].
        /// </summary>
        /// <param name="actionRow"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActionRowRemove(ActionRowViewModel actionRow)
		{
			// Clears the reference only; SelectedStreet keeps the street of the removed row.
			if (this.SelectedActionRow == actionRow)
			{
				this.SelectedActionRow = null;
			}
        }

        /// <summary>
        /// Called when [action row added].
        /// </summary>
        /// <param name="action">The action.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActionRowAdded(ActionRowViewModel action)
		{
			// Adding a row or an action changes whether every street is still empty, so IsDefault
			// is recomputed.
			this.OnActionRowStateChanged();
        }

        /// <summary>
        /// Called when [action in row added].
        /// </summary>
        /// <param name="action"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActionInRowAdded(ActionInFilterViewModel action)
		{
			this.OnActionRowStateChanged();
        }

        /// <summary>
        /// Called when [action in row removed].
        /// </summary>
        /// <param name="action">The action.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActionInRowRemoved(ActionInFilterViewModel action)
		{
			this.OnActionRowStateChanged();
        }
	}
}
