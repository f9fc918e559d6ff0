/*
 * Computes the border thickness of a stats-table cell from the border type in BorderOptions and
 * from which of its sides touch other cells in the list. The four neighbour tests compare grid
 * positions. A cell borders a side when its far edge line meets that side and its span along the
 * other axis overlaps.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.PopupHudEditor
{
	public class StatsTableBorderHelper
	{
		public static Thickness GetBorderThickness(StatsTableCellViewModel cell, IList<StatsTableCellViewModel> cells, BorderOptions options)
		{
			// All returns a uniform EdgeValue without scanning the neighbours.
			if (options.BorderType == BorderTypes.All)
				return new Thickness(options.EdgeValue);

			var isNeighbourExistOnLeft   = false;
			var isNeighbourExistOnTop    = false;
			var isNeighbourExistOnRight  = false;
			var isNeighbourExistOnBottom = false;

			// Each candidate is tested against all four sides, and the flags are OR-accumulated.
			// The cost is therefore linear in the number of cells for each call.
			foreach (var possibleNeigbourCell in cells.NotEqual(cell))
			{
				isNeighbourExistOnLeft   = isNeighbourExistOnLeft   ||  IsCellNeighbourOnLeft(cell, possibleNeigbourCell);
				isNeighbourExistOnTop    = isNeighbourExistOnTop    ||  IsCellNeighbourOnTop(cell, possibleNeigbourCell);
				isNeighbourExistOnRight  = isNeighbourExistOnRight  ||  IsCellNeighbourOnRight(cell, possibleNeigbourCell);
				isNeighbourExistOnBottom = isNeighbourExistOnBottom ||  IsCellNeighbourOnBottom(cell, possibleNeigbourCell);
			}

			// Outer borders only the sides with no neighbour. For example, a corner cell with
			// neighbours to its right and below gets EdgeValue on its left and top and 0 on its
			// right and bottom.
			if (options.BorderType == BorderTypes.Outer)
				return ThicknessHelper.Create(
						!isNeighbourExistOnLeft, 
						!isNeighbourExistOnTop, 
						!isNeighbourExistOnRight, 
						!isNeighbourExistOnBottom)
					.Multiply(options.EdgeValue);
			if (options.BorderType == BorderTypes.LeftOnly)
				return ThicknessHelper.Create(!isNeighbourExistOnLeft, false, false, false).Multiply(options.EdgeValue);
			if (options.BorderType == BorderTypes.TopOnly)
				return ThicknessHelper.Create(false, !isNeighbourExistOnTop, false, false).Multiply(options.EdgeValue);
			if (options.BorderType == BorderTypes.RightOnly)
				return ThicknessHelper.Create(false, false, !isNeighbourExistOnRight, false).Multiply(options.EdgeValue);
			if (options.BorderType == BorderTypes.BottomOnly)
				return ThicknessHelper.Create(false, false, false, !isNeighbourExistOnBottom).Multiply(options.EdgeValue);
			// Inner is the complement of Outer: only the sides shared with another cell get
			// EdgeValue.
			if (options.BorderType == BorderTypes.Inner)
				return ThicknessHelper.Create(
						isNeighbourExistOnLeft, 
						isNeighbourExistOnTop, 
						isNeighbourExistOnRight, 
						isNeighbourExistOnBottom)
					.Multiply(options.EdgeValue);
			if (options.BorderType == BorderTypes.NoBoder)
				return new Thickness(0);

			// Any BorderTypes value not handled above throws.
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// The candidate's right edge (Column + ColumnSpan) must equal cell.Column. For example,
		/// Column 1 with span 2 ends at 3, which touches a cell at Column 3. Its row range [Row,
		/// Row + RowSpan) must also overlap, tested with Overlaps or IsOverlappedBy with argument
		/// 0.
		/// </summary>
		public static bool IsCellNeighbourOnLeft(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
		{
			return  possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan == cell.Column &&
			( new Range(cell.Row, cell.Row + cell.RowSpan).Overlaps					  (new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 0)  ||
			  new Range(cell.Row, cell.Row + cell.RowSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 0));
		}
		/// <summary>
		/// The candidate's bottom edge (Row + RowSpan) must equal cell.Row, and the column ranges
		/// must overlap.
		/// </summary>
		public static bool IsCellNeighbourOnTop(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
		{
			return possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan == cell.Row &&
				(
					new Range(cell.Column, cell.Column + cell.ColumnSpan).Overlaps(new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 0)  ||
					new Range(cell.Column, cell.Column + cell.ColumnSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 0));
		}
		/// <summary>
		/// The cell's right edge must equal the candidate's Column, and the row ranges must
		/// overlap.
		/// </summary>
		public static bool IsCellNeighbourOnRight(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
		{
			return cell.Column + cell.ColumnSpan == possibleNeighbourCell.Column &&
				(new Range(cell.Row, cell.Row + cell.RowSpan).Overlaps(new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 0)  ||
				 new Range(cell.Row, cell.Row + cell.RowSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 0));
		}
		/// <summary>
		/// The cell's bottom edge must equal the candidate's Row, and the column ranges must
		/// overlap.
		/// </summary>
		public static bool IsCellNeighbourOnBottom(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
		{
			return cell.Row + cell.RowSpan == possibleNeighbourCell.Row &&
				(	new Range(cell.Column, cell.Column + cell.ColumnSpan).Overlaps				  (new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 0)  ||
				    new Range(cell.Column, cell.Column + cell.ColumnSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 0));
		}
	}
}
