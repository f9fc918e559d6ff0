/*
 * Wraps a FilterGroup in a FilterGroupProxy that keeps the group itself, copies its ShortId, and
 * attaches the filter check proxy reference that FilterCheckProxyProvider, taken from Workflow on
 * each call, returns for the group's FilterId.
 */
namespace ZenreVex.Import
{
    using System;
    using System.Runtime.CompilerServices;

    using global::Common;

    using ZenreVex.Model;

    public class FilterGroupProxyConverter : IConverter<FilterGroup, FilterGroupProxy>
    {
        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterGroupProxy Convert(FilterGroup filterGroup)
        {
            if (filterGroup == null)
            {
                throw new ArgumentNullException("filterGroup");
            }

            return new FilterGroupProxy
                {
                    FilterGroup = filterGroup,
                    ShortId = filterGroup.ShortId,
                    FilterCheckProxy = Workflow.Get<FilterCheckProxyProvider>().GetProxyReference(filterGroup.FilterId)
            };
        }

        #endregion
    }
}
