/*
 * Implementers return the integer ids of their display filters.
 */
using System.Collections.Generic;

namespace ZenreVex.Model.Interfaces;

public interface IHasDisplayFilters
{
	IEnumerable<int> GetDisplayFiltersIds();
}
