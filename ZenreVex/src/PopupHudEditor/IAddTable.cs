/*
 * Adds a table sized by the given column and row counts.
 */
namespace ZenreVex.PopupHudEditor;

public interface IAddTable
{
	void AddTable(int columns, int rows);
}
