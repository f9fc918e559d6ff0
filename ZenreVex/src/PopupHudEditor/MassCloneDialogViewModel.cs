/*
 * Builds the mass clone dialog from a list of filter ids and turns its fields into a
 * MassCloneDialogResult. The service creates the view model, shows the window with it as
 * DataContext, and reads the result only when the window closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The mass clone dialog: the suffix of the clones' names and the action parameters' new values, one row for
    /// each parameter that the page's filters use.
    /// </summary>
    public class MassCloneDialogViewModel : ObservableObject
    {
        public MassCloneDialogViewModel(List<int> filterIds)
        {
            FilterIds = filterIds;
            // One row for each distinct action parameter across every action of every street of
            // the found filters, starting at the value of its first occurrence; if two filters use
            // one parameter with 10 and 20, the row shows 10. Ids whose lookup gives null are
            // dropped by NotNull.
            Parameters = new ObservableCollection<MassCloneParameterViewModel>(filterIds.GetFilters().NotNull()
                .SelectMany(x => x.Streets).SelectMany(x => x.Actions).SelectMany(x => x.Pars)
                .GroupBy(x => x.Key).Select(x => new MassCloneParameterViewModel { Parameter = x.Key, Value = x.First().Value }));
        }

        public List<int> FilterIds { get; }

        public string NameSuffix { get; set; } = " (clone)";

        public bool CloneByParameters { get; set; } = true;

        public ObservableCollection<MassCloneParameterViewModel> Parameters { get; }

        public MassCloneDialogResult GetResult()
        {
            // ApplyDisplayConditions and DisplayOptions keep their defaults, false and null, so
            // unless a caller sets them afterwards, MassCloneHelper applies no display conditions
            // for this result.
            return new MassCloneDialogResult
            {
                CloneByParameters = CloneByParameters,
                NameSuffix = NameSuffix,
                FilterIds = FilterIds,
                Parameters = Parameters.ToDictionary(x => x.Parameter, x => x.Value)
            };
        }
    }

    public class MassCloneParameterViewModel : ObservableObject
    {
        public ActionParameters Parameter { get; set; }

        public double Value { get; set; }
    }

    public class MassCloneDialogService : IMassCloneDialogService
    {
        /// <summary>
        /// Null when the user cancelled.
        /// </summary>
        public MassCloneDialogResult ShowDialog(List<int> filters)
        {
            var viewModel = new MassCloneDialogViewModel(filters);
            // A window closed without OK gives a DialogResult other than true, and that is what
            // makes this method return null.
            return new MassCloneDialogWindow { DataContext = viewModel }.ShowDialog() == true ? viewModel.GetResult() : null;
        }
    }
}
