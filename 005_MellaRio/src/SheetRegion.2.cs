/*
 * Part of SheetRegion that stores a start row, a start column and two Rectangle bounds, source and
 * target, each behind an unchecked setter and getter pair.
 */
using System.Drawing;

partial class SheetRegion
{
	private int startRow;

	private int startColumn;

	/// <summary>
	/// Rectangle is a struct, so the getter hands back a copy; changing that copy leaves the stored
	/// bounds unchanged until it is set again.
	/// </summary>
	private Rectangle sourceBounds;

	private Rectangle targetBounds;

	public void StartRow(int value)
	{
		this.startRow = value;
	}

	public int StartRow()
	{
		return this.startRow;
	}

	public void StartColumn(int value)
	{
		this.startColumn = value;
	}

	public int StartColumn()
	{
		return this.startColumn;
	}

	public void SourceBounds(Rectangle value)
	{
		this.sourceBounds = value;
	}

	public Rectangle SourceBounds()
	{
		return this.sourceBounds;
	}

	public void TargetBounds(Rectangle value)
	{
		this.targetBounds = value;
	}

	public Rectangle TargetBounds()
	{
		return this.targetBounds;
	}
}
