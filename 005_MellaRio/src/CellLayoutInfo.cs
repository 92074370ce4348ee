/*
 * Holds a cell's row and column indexes and two rectangles, Bounds and ClientBounds, as plain
 * settable values; no property checks its value or updates any other.
 */
using System.Drawing;

internal class CellLayoutInfo
{
	private int rowIndex;

	private int columnIndex;

	private Rectangle bounds;

	private Rectangle clientBounds;

	public int RowIndex
	{
		get
		{
			return rowIndex;
		}
		set
		{
			rowIndex = value;
		}
	}

	public int ColumnIndex
	{
		get
		{
			return columnIndex;
		}
		set
		{
			columnIndex = value;
		}
	}

	public Rectangle Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}

	public Rectangle ClientBounds
	{
		get
		{
			return clientBounds;
		}
		set
		{
			clientBounds = value;
		}
	}
}
