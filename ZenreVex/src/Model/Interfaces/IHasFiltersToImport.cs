/*
 * Returns filter ids to import; the flag defaults to true when omitted.
 */
using System.Collections.Generic;

namespace ZenreVex.Model.Interfaces;

public interface IHasFiltersToImport
{
    IEnumerable<int> GetFiltersToImport(bool includeAssignedPopups = true);
}
