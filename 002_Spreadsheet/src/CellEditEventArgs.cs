using System;
internal class CellEditEventArgs : EventArgs
{
	private int row;

	private int column;

	private string oldText;

	private string newText;

	internal CellEditEventArgs(int A_0, int A_1, string A_2, string A_3)
	{
		row = A_0;
		column = A_1;
		oldText = A_2;
		newText = A_3;
	}

	public int GetRow()
	{
		return row;
	}

	public int GetColumn()
	{
		return column;
	}

	public string GetOldText()
	{
		return oldText;
	}

	public string GetNewText()
	{
		return newText;
	}
}
