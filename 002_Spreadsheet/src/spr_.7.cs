/*
 * Event arguments recording a cell's row and column with its text before and after a change, all
 * set once by the constructor.
 */
using System;

internal class sprἱ : System.EventArgs
{
	internal sprἱ(int row, int column, string oldValue, string newValue)
	{
		this.row = row;
		this.column = column;
		this.oldValue = oldValue;
		this.newValue = newValue;
	}
	public int Row
	{
		get
		{
			return this.row;
		}
	}
	public int Column
	{
		get
		{
			return this.column;
		}
	}
	public string OldValue
	{
		get
		{
			return this.oldValue;
		}
	}
	public string NewValue
	{
		get
		{
			return this.newValue;
		}
	}
	private int row;
	private int column;
	private string oldValue;
	private string newValue;
}
