/*
 * Carries a key press together with the row and column it was raised for, both exposed read-only.
 */
using System.Windows.Forms;

internal class CellKeyEventArgs : KeyEventArgs
{
	private int row, column;

	internal CellKeyEventArgs(int row, int column, Keys keyData)
        : base(keyData)
	{
		this.row = row;
		this.column = column;
	}

	public int Row
	{
		get
		{
			return row;
		}
	}

	public int Column
	{
		get
		{
			return column;
		}
	}

}
