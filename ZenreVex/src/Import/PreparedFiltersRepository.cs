/*
 * Turns every saved filter and filter group in the Workflow repositories into the proxies the
 * statistics build checks hands against. Filters go through the registered
 * FilterCheckProxyProvider by id, and groups go through one shared converter.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// The filters and filter groups that the statistics build checks hands against: every saved one.
    /// </summary>
    public class PreparedFiltersRepository
    {
        private readonly FilterGroupProxyConverter filterGroupProxyConverter = new FilterGroupProxyConverter();

        public List<FilterCheckProxy> GetFiltersToImport(GameType gameType)
        {
            var provider = Workflow.Get<FilterCheckProxyProvider>();
            // The provider gets each filter by its id only, not the filter object itself.
            return Workflow.Get<Repository<Filter>>().ListObjects.Select(x => provider.GetProxyReference(x.Id)).ToList();
        }

        public List<FilterGroupProxy> GetFilterGroupsToImport(GameType gameType)
        {
            return Workflow.Get<Repository<FilterGroup>>().ListObjects.Select(filterGroupProxyConverter.Convert).ToList();
        }
    }
}
