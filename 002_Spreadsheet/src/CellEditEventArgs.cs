/*
 * Carries one cell edit's row and column with the text before and after it, all fixed at
 * construction and read back through getters.
 */
using System;
internal class CellEditEventArgs : EventArgs
{
	private int row;

	private int column;

	private string oldText;

	private string newText;

	internal CellEditEventArgs(int rowIndex, int columnIndex, string previousText, string editedText)
	{
		row = rowIndex;
		column = columnIndex;
		oldText = previousText;
		newText = editedText;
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
