/*
 * Backs a report filter dialog. It keeps three things: the last applied filter as a baseline, an
 * editable ReportFilterViewModel, and a list of removable cells, one for each criterion that
 * differs from a fresh default ReportFilter. Closing the popup applies the edits. The edited model
 * is compared with the baseline, and only a real change rebuilds the cells, notifies the observer
 * and becomes the new baseline. Removing a cell and resetting the filter change the edited model,
 * update the baseline and notify straight away, without waiting for the popup to close. The two
 * bool flags stop the popup setter from starting an apply while a reset or apply is already
 * closing the popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Common;
using Microsoft.Practices.Prism;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    using Poker = ZenreVex.Properties.Poker;
    using PopupHudEditor = ZenreVex.Properties.PopupHudEditor;

    public class ReportFilterDialogViewModel : ObservableObject
    {
        /// <summary>
        /// Receives the new ReportFilter whenever an apply, a reset or a cell removal changes the
        /// applied filter.
        /// </summary>
        private readonly IReportFilterChangedObserver eventer;
        /// <summary>
        /// True only while ResetFilter runs, so that closing the popup during a reset does not
        /// apply the half-edited filter.
        /// </summary>
        private bool _isFilterResetting = false;

        /// <summary>
        /// True while ApplyFilter runs; without it, the IsPopupOpened = false inside ApplyFilter
        /// would start a second, nested ApplyFilter.
        /// </summary>
        private bool _isRollback = false;
        /// <summary>
        /// Baseline used to decide whether an apply or reset is a real change worth reporting to
        /// the observer.
        /// </summary>
        private ReportFilter _reportFilterModel;
        private ReportFilterViewModel _reportFilter;

        /// <summary>
        /// The dialog edits a copy of the applied filter; the observer is told when the edits are
        /// applied or the filter is reset.
        /// </summary>
        public ReportFilterDialogViewModel(ReportFilter reportFilter, IReportFilterChangedObserver eventer)
        {
            this.eventer = eventer;
            // The baseline and the edited view model are both built from the incoming filter, so
            // closing the dialog with no edits reports nothing.
            _reportFilterModel = reportFilter.CloneByProto();
            ReportFilter = new ReportFilterViewModel(reportFilter.CloneByProto(), null);
            FilterCells = new ObservableCollection<ReportFilterCellViewModel>();
            RemoveFilterCellCommand = new RelayCommand<ReportFilterCellViewModel>(RemoveFilterCell);
            // Builds the initial cells from the filter already in effect.
            SetReportFilter(reportFilter);
        }

        public ReportFilterViewModel ReportFilter
        {
            get { return _reportFilter; }
            set
            {
                _reportFilter = value;
                RaisePropertyChanged();
            }
        }

        private ObservableCollection<ReportFilterCellViewModel> _filterCells;

        public ObservableCollection<ReportFilterCellViewModel> FilterCells
        {
            get { return _filterCells; }
            set
            {
                _filterCells = value;
                RaisePropertyChanged();
            }
        }

        private bool _isPopupOpened;

        public bool IsPopupOpened
        {
            get { return _isPopupOpened; }
            set
            {
                var isChanged = _isPopupOpened != value;
                _isPopupOpened = value;
                RaisePropertyChanged();

                // Only an open-to-closed change triggers an apply; setting false when the popup is
                // already closed, or closing it from inside ApplyFilter or ResetFilter, does not.
                if (isChanged && value == false && _isRollback == false && _isFilterResetting == false)
                    ApplyFilter();
            }
        }

        /// <summary>
        /// Each read of this property creates a new RelayCommand instance.
        /// </summary>
        public ICommand ApplyFilterCommand => new RelayCommand(ApplyFilter);


        public ICommand ResetFilterCommand => new RelayCommand(ResetFilter);

        public RelayCommand<ReportFilterCellViewModel> RemoveFilterCellCommand { get; set; }

        private void ResetFilter()
        {
            ReportFilter reportFilter;

            // The flag is set before the popup is closed, so the setter's automatic apply is
            // skipped.
            _isFilterResetting = true;

            IsPopupOpened = false;

            reportFilter = new ReportFilter();
            // The edited view model takes a new default filter, discarding any pending edits.
            ReportFilter.SetModel(reportFilter);

            // Notifies only when the baseline was not already the default; for example, a second
            // reset in a row changes nothing and reports nothing. The cells are cleared directly
            // instead of being rebuilt.
            if (!_reportFilterModel.Equals(reportFilter))
            {
                _reportFilterModel = reportFilter.CloneByProto();
                FilterCells.Clear();
                eventer.OnReportFilterChanged(reportFilter);
            }

            _isFilterResetting = false;
        }

        private void ApplyFilter()
        {
            _isRollback = true;

            IsPopupOpened = false;

            // An edit that equals the baseline is dropped. So is a change where both the old and
            // the new filter hit all hands. Nothing is reported, and _isRollback is cleared before
            // returning so later closes can apply again.
            var newReportFilter = ReportFilter.GetModel();
            if (newReportFilter.Equals(_reportFilterModel) ||
                newReportFilter.HitsAllHands() && _reportFilterModel.HitsAllHands())
            {
                _isRollback = false;
                return;
            }

            // The cells are rebuilt from the applied filter before the observer hears of it.
            SetReportFilter(newReportFilter);
            eventer.OnReportFilterChanged(newReportFilter);

            // The baseline is stored last, from a CloneByProto of the applied filter.
            _reportFilterModel = newReportFilter.CloneByProto();
            _isRollback = false;
        }

        private void RemoveFilterCell(ReportFilterCellViewModel cell)
        {
            ReportFilter reportFilter;

            // Only the clicked cell is removed; the other cells stay as they are rather than being
            // regenerated.
            FilterCells.Remove(cell);

            // Takes the model, runs the cell's clear action on it and writes it back, so the view
            // model's editors show the cleared value.
            reportFilter = ReportFilter.GetModel();
            cell.ClearValueAction(reportFilter);
            ReportFilter.SetModel(reportFilter);

            // Updating the baseline here means a later popup close only reports further edits, not
            // this removal again.
            _reportFilterModel = reportFilter.CloneByProto();
            eventer.OnReportFilterChanged(reportFilter);
        }

        private void SetReportFilter(ReportFilter filter)
        {
            // Clear followed by AddRange fully enumerates the lazy GetFilterCells iterator for the
            // given filter.
            FilterCells.Clear();
            FilterCells.AddRange(GetFilterCells(filter));
        }

        /// <summary>
        /// Lazily yields one cell per criterion that differs from a fresh default ReportFilter.
        /// Each cell holds a label and an action that writes that criterion's default back into a
        /// given filter. For example, if BbAmount differs, the cell reads "&lt;BigBlindSize&gt;:
        /// &lt;rounded range&gt;" and its action restores the default BbAmount. Flag criteria yield
        /// a cell when true, and their action sets them false.
        /// </summary>
        private IEnumerable<ReportFilterCellViewModel> GetFilterCells(ReportFilter filter)
        {
            // One default instance per enumeration; its values are captured by the clear lambdas
            // and used when a cell is removed later.
            var def = new ReportFilter();
            var defaultHandFilter = def.ReportHandDataFilter;
            var defaultTrnyFilter = def.TournamentInfoFilter;

            var hand = filter.ReportHandDataFilter;
            var trny = filter.TournamentInfoFilter;

            // The room is compared with != and its label reads Room.Value.
            if (hand.Room != defaultHandFilter.Room)
                yield return new ReportFilterCellViewModel($"{Poker.Room}: {hand.Room.Value.ToLongStr()}", x =>
                {
                    x.ReportHandDataFilter.Room = defaultHandFilter.Room;
                });

            // Range criteria are compared by equality, so a label appears whenever the chosen
            // range differs from the default range.
            if (!hand.FishCount.Equals(defaultHandFilter.FishCount))
                yield return new ReportFilterCellViewModel($"{Poker.FishCount}: {hand.FishCount.ToStringRounded()}",
                    x => { x.ReportHandDataFilter.FishCount = defaultHandFilter.FishCount; });

            if (!hand.BbAmount.Equals(defaultHandFilter.BbAmount))
                yield return new ReportFilterCellViewModel($"{Poker.BigBlindSize}: {hand.BbAmount.ToStringRounded()}",
                    x => { x.ReportHandDataFilter.BbAmount = defaultHandFilter.BbAmount; });

            if (!hand.PlayersInHand.Equals(defaultHandFilter.PlayersInHand))
                yield return new ReportFilterCellViewModel(
                    $"{Poker.PlayersInHand}: {hand.PlayersInHand.ToStringRounded()}",
                    x => { x.ReportHandDataFilter.PlayersInHand = defaultHandFilter.PlayersInHand; });

            if (!hand.TableSize.Equals(defaultHandFilter.TableSize))
                yield return new ReportFilterCellViewModel($"{Poker.TableSize}: {hand.TableSize.ToStringRounded()}",
                    x => { x.ReportHandDataFilter.TableSize = defaultHandFilter.TableSize; });

            if (!hand.InitialStacksize.Equals(defaultHandFilter.InitialStacksize))
                yield return new ReportFilterCellViewModel(
                    $"{PopupHudEditor.InitialStacksize}: {hand.InitialStacksize.ToStringRounded()}",
                    x => { x.ReportHandDataFilter.InitialStacksize = defaultHandFilter.InitialStacksize; });

            // DistanceToFish is checked against null rather than the default filter, and clearing
            // it sets it back to null.
            if (hand.DistanceToFish != null)
                yield return new ReportFilterCellViewModel($"{Poker.DistanceToFish}: {hand.DistanceToFish}",
                    x => { x.ReportHandDataFilter.DistanceToFish = null; });

            if (!hand.MaxFishVpip.Equals(defaultHandFilter.MaxFishVpip))
                yield return new ReportFilterCellViewModel($"{Poker.FishVpip}: {hand.MaxFishVpip.ToStringRounded()}",
                    x => { x.ReportHandDataFilter.MaxFishVpip = defaultHandFilter.MaxFishVpip; });

            if (!hand.CurrentSessionLengthMinutes.Equals(defaultHandFilter.CurrentSessionLengthMinutes))
                yield return new ReportFilterCellViewModel(
                    $"{Poker.CurrentSessionLengthMinutes}: {hand.CurrentSessionLengthMinutes.ToStringRounded()}",
                    x =>
                    {
                        x.ReportHandDataFilter.CurrentSessionLengthMinutes = defaultHandFilter.CurrentSessionLengthMinutes;
                    });

            if (hand.IsZoom)
                yield return new ReportFilterCellViewModel(Poker.IsZoom, x => { x.ReportHandDataFilter.IsZoom = false; });

            if (hand.IsCap)
                yield return new ReportFilterCellViewModel(Poker.IsCap, x => { x.ReportHandDataFilter.IsCap = false; });

            if (hand.IsLimit)
                yield return new ReportFilterCellViewModel(Poker.IsLimit,
                    x => { x.ReportHandDataFilter.IsLimit = false; });

            if (hand.IsPotLimit)
                yield return new ReportFilterCellViewModel(Poker.IsPotLimit,
                    x => { x.ReportHandDataFilter.IsPotLimit = false; });

            if (hand.IsNoLimit)
                yield return new ReportFilterCellViewModel(Poker.IsNoLimit,
                    x => { x.ReportHandDataFilter.IsNoLimit = false; });

            if (hand.IsHoldem)
                yield return new ReportFilterCellViewModel(Poker.IsHoldem,
                    x => { x.ReportHandDataFilter.IsHoldem = false; });

            if (hand.IsOmaha)
                yield return new ReportFilterCellViewModel(Poker.IsOmaha,
                    x => { x.ReportHandDataFilter.IsOmaha = false; });

            // Rebuys uses the filter's own IsRebuysRangeDefault check instead of an equality test.
            // Its action resets the filter-level RebuysRange rather than a field of
            // ReportHandDataFilter.
            if (filter.IsRebuysRangeDefault == false)
            {
                yield return new ReportFilterCellViewModel($"{Poker.Rebuys}: {filter.RebuysRange.ToStringRounded()}", 
                    x => { x.RebuysRange = def.RebuysRange; });
            }

            // Like DistanceToFish, WentToShowdown counts as set whenever it is not null.
            if (hand.WentToShowdown != null)
                yield return new ReportFilterCellViewModel(
                    $"{Poker.WentToShowdown}: {hand.WentToShowdown.Value}",
                    x => { x.ReportHandDataFilter.WentToShowdown = null; }
                );

            if (hand.SomeonePostedBlindsOutOfQueue)
                yield return new ReportFilterCellViewModel(
                    Poker.BlindPostersOutOfQueue,
                    x => { x.ReportHandDataFilter.SomeonePostedBlindsOutOfQueue = false; }
                );

            if (hand.WonHand)
                yield return new ReportFilterCellViewModel(
                    Poker.WonHand,
                    x => { x.ReportHandDataFilter.WonHand = false; }
                );
            
            if (hand.IsInPositionFlop)
                yield return new ReportFilterCellViewModel(
                    Poker.IsInPositionFlop,
                    x => { x.ReportHandDataFilter.IsInPositionFlop = false; }
                );

            if (hand.IsOutOfPositionFlop)
                yield return new ReportFilterCellViewModel(
                    Poker.IsOutOfPositionOnFlop,
                    x => { x.ReportHandDataFilter.IsOutOfPositionFlop = false; }
                );

            // Position sets are compared with != against the default and labelled with
            // ToStringRepresentation.
            if (hand.PlayerPositions != defaultHandFilter.PlayerPositions)
                yield return new ReportFilterCellViewModel($"{Poker.Positions}: {hand.PlayerPositions.ToStringRepresentation()}",
                    x => { x.ReportHandDataFilter.PlayerPositions = defaultHandFilter.PlayerPositions; });

            if (hand.PositionsOfFirstRaiser != defaultHandFilter.PositionsOfFirstRaiser)
                yield return new ReportFilterCellViewModel(
                    $"{Poker.FirstRaiserPositionLower}: {hand.PositionsOfFirstRaiser.ToStringRepresentation()}",
                    x => { x.ReportHandDataFilter.PositionsOfFirstRaiser = defaultHandFilter.PositionsOfFirstRaiser; });

            // Action-filter cells are produced by the edited view model's ActionFilter, given the
            // action filter of the filter passed in. They are yielded unchanged, in the middle of
            // the hand criteria.
            foreach (var filterCell in ReportFilter.ReportHandDataFilter.ActionFilter.ToFilterCells(hand.ActionFilter))
            {
                yield return filterCell;
            }

            // Tournament criteria follow the same pattern as the hand criteria, but compare
            // against and restore the default TournamentInfoFilter.
            if (!trny.BuyIn.Equals(defaultTrnyFilter.BuyIn))
                yield return new ReportFilterCellViewModel($"{Poker.BuyIn}: {trny.BuyIn.ToStringRounded()}",
                    x => { x.TournamentInfoFilter.BuyIn = defaultTrnyFilter.BuyIn; });

            if (trny.Room != defaultTrnyFilter.Room)
                yield return new ReportFilterCellViewModel($"{Poker.Room}: {trny.Room.Value.ToLongStr()}", x =>
                {
                    x.TournamentInfoFilter.Room = defaultTrnyFilter.Room;
                });

            if (!trny.InitialStacksizeInBb.Equals(defaultTrnyFilter.InitialStacksizeInBb))
                yield return new ReportFilterCellViewModel(
                    $"{Poker.InitialTrnyStacksizeInBb}: {trny.InitialStacksizeInBb.ToStringRounded()}",
                    x => { x.TournamentInfoFilter.InitialStacksizeInBb = defaultTrnyFilter.InitialStacksizeInBb; });

            if (!trny.TotalPlayers.Equals(defaultTrnyFilter.TotalPlayers))
                yield return new ReportFilterCellViewModel(
                    $"{Poker.TotalPlayerInTrny}: {trny.TotalPlayers.ToStringRounded()}",
                    x => { x.TournamentInfoFilter.TotalPlayers = defaultTrnyFilter.TotalPlayers; });

            if (!trny.TableSize.Equals(defaultTrnyFilter.TableSize))
                yield return new ReportFilterCellViewModel($"{Poker.TableSize}: {trny.TableSize.ToStringRounded()}",
                    x => { x.TournamentInfoFilter.TableSize = defaultTrnyFilter.TableSize; });

            // The bounty flag yields a cell only when set, and clearing it sets it false.
            if (trny.HasBounty)
                yield return new ReportFilterCellViewModel(Poker.HasBounty,
                    x => { x.TournamentInfoFilter.HasBounty = false; });
        }
    }
}
