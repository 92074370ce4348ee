/*
 * Holds the row, column, text and hint of a cell for an event; they are set once in the
 * constructor and read back through accessor methods.
 */
using System;

internal class CellHintEventArgs : EventArgs
{
	private int row;

	private int column;

	private string text;

	private string hint;

	internal CellHintEventArgs(int row, int column, string text, string hint)
	{
		this.row = row;
		this.column = column;
		this.text = text;
		this.hint = hint;
	}

	public int Row()
	{
		return row;
	}

	public int Column()
	{
		return column;
	}

	public string Text()
	{
		return text;
	}

	public string Hint()
	{
		return hint;
	}
}
