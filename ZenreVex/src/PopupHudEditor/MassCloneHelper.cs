using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Clones the filters of a mass-cloned page: each filter once (a filter shown in several cells
    /// gets one clone), saved as a new filter with the dialog's parameter values.
    /// </summary>
    public class MassCloneHelper
    {
        private readonly Dictionary<int, Filter> clones = new Dictionary<int, Filter>();

        public Filter CloneFilter(Filter filter, MassCloneDialogResult dialogResult)
        {
            Filter clone;
            if (clones.TryGetValue(filter.Id, out clone))
                return clone;

            clone = filter.CloneByProto();
            clone.Id = 0;
            clone.IsBase = false;
            clone.PackId = null;
            clone.Name = filter.Name + dialogResult.NameSuffix;
            if (dialogResult.CloneByParameters)
            {
                foreach (var action in clone.Streets.SelectMany(x => x.Actions))
                    foreach (var parameter in dialogResult.Parameters)
                        if (action.Pars.ContainsKey(parameter.Key))
                            action.Pars[parameter.Key] = parameter.Value;
            }
            MultyEntityExtensions.SaveEntity(clone);
            clones[filter.Id] = clone;
            return clone;
        }

        /// <summary>Puts the dialog's display conditions into the options.</summary>
        public void SetDisplayOptions(DisplayOptions displayOptions, MassCloneDialogResult dialogResult)
        {
            if (dialogResult.DisplayOptions != null)
                displayOptions.ReplaceOptions(dialogResult.DisplayOptions);
        }

        /// <summary>
        /// Copies of the cells with their filters cloned; with applyToAllCells the dialog's display
        /// conditions go to every cell, otherwise only to the cells showing a filter.
        /// </summary>
        public List<StatsTableCell> CloneCells(List<StatsTableCell> cells, MassCloneDialogResult dialogResult, bool applyToAllCells)
        {
            var result = new List<StatsTableCell>();
            foreach (var cell in cells)
            {
                var clone = cell.CloneByProto();
                var filterId = (clone.Content as StatCellContent<Filter>)?.EntityId ?? (clone.Content as IFilterContainer)?.FilterId ?? 0;
                var filter = filterId.GetFilter();
                if (filter != null)
                {
                    var clonedId = CloneFilter(filter, dialogResult).Id;
                    if (clone.Content is StatCellContent<Filter> stat)
                        stat.EntityId = clonedId;
                    else
                        ((IFilterContainer)clone.Content).FilterId = clonedId;
                }
                if (dialogResult.ApplyDisplayConditions && dialogResult.CloneByParameters && (applyToAllCells || filter != null))
                    SetDisplayOptions(clone.GetOrCreateDisplayOptions(), dialogResult);
                result.Add(clone);
            }
            return result;
        }
    }
}
