/*
 * Extends KeyEventArgs with the row and column of the cell a key event belongs to, fixed in the
 * constructor.
 */
using System.Windows.Forms;

internal class CellKeyEventArgs : System.Windows.Forms.KeyEventArgs
{
	private int _row = 0;

	private int _column = 0;

	internal CellKeyEventArgs(int A_0, int A_1, Keys A_2) : base(A_2)
	{
		_row = A_0;
		_column = A_1;
	}

	public int RowIndex()
	{
		return _row;
	}

	public int ColumnIndex()
	{
		return _column;
	}
}
