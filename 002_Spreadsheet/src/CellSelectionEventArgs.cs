/*
 * Carries the row and column of a selection change, a Handled flag that starts false and a
 * receiver can set, and the selected row and column lists, which are kept by reference rather than
 * copied.
 */
using System;
using System.Collections;
using System.Windows.Forms;


internal class CellSelectionEventArgs : EventArgs 
{
	private		int		_rowIndex;
	private		int		_colIndex;
	private		bool	_handled;
	private		ArrayList		selectedRows;
	private		ArrayList		selectedColumns;

	internal CellSelectionEventArgs(int row,int col, ArrayList rowCollections, ArrayList colCollections)
	{
		_rowIndex = row;
		_colIndex = col;
		_handled  = false;
		selectedRows = rowCollections;
		selectedColumns = colCollections;
	}

	public int Row()
	{
		return _rowIndex;
	}

	public int Column()
	{
		return _colIndex;
	}

	public bool Handled()
	{
		return _handled;
	}

	public void Handled(bool value)
	{
		_handled = value;
	}

	public ArrayList SelectedRows()
	{
		return selectedRows;
	}

	public ArrayList SelectedColumns()
	{
		return selectedColumns;
	}
}
