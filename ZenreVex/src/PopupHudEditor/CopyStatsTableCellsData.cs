/*
 * Bundles a list of stats-table cells with a cut-or-copy flag, the table view model they came
 * from, and the starting column and row in that table; the constructor stores each argument as
 * given.
 */
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class CopyStatsTableCellsData
	{
		public List<StatsTableCell> Cells;
		public bool ToCut;
		public StatsTableViewModel ParentTable;
		public int InitialColumnInParentTable;
		public int InitialRowInParentTable;

		public CopyStatsTableCellsData(List<StatsTableCell> cells, bool toCut, StatsTableViewModel parentTable, int initialColumn, int initialRow)
		{
			Cells = cells;
			ToCut = toCut;
			ParentTable = parentTable;
			InitialColumnInParentTable = initialColumn;
			InitialRowInParentTable = initialRow;
		}
	}
}
