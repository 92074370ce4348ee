/*
 * Collects cells into rectangles one at a time, extending the last rectangle when a cell continues
 * its one-column or one-row strip, then turns the list into worksheet ranges. Coordinates are
 * inclusive: a single cell has zero width and height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core; using MellaRio.Core.Spreadsheet.Collections; using MellaRio.Core.Spreadsheet;

internal partial class RectangleCollection
{
	private List<Rectangle> jlf = new List<Rectangle>();

	public Rectangle this[int index]
	{
		get
		{
			return jlf[index];
		}
	}

	public int Count
	{
		get
		{
			return jlf.Count;
		}
	}

	public void AddRectangle(int row, int column)
	{
		int num = Count;
		bool flag = true;
		// Rectangle is a struct, so the edits below change a copy that is written back to the list
		// at the end.
		Rectangle rectangle = Rectangle.Empty;
		if (num > 0)
		{
			rectangle = this[num - 1];
			// Example: last cell (row 5, column 3) and new cell (6, 3) give Bottom+1 = 6, so
			// Height becomes 1 and rows 5 to 6 are covered.
			if (rectangle.Width == 0 && rectangle.Left == column)
			{
				flag = false;
				if (rectangle.Top - 1 == row)
				{
					rectangle.Height += 1;
					// Growing upward also moves Y so Top names the new row.
					rectangle.Y -= 1;
				}
				else if (rectangle.Bottom + 1 == row)
				{
					rectangle.Height += 1;
				}
				else
				{
					flag = true;
				}
			}
			else if (rectangle.Height == 0)
			{
				flag = false;
				if (rectangle.Left - 1 == column)
				{
					rectangle.Width += 1;
					rectangle.X -= 1;
				}
				else if (rectangle.Right + 1 == column)
				{
					rectangle.Width += 1;
				}
				else
				{
					flag = true;
				}
			}
		}
		if (flag)
		{
			jlf.Add(CreateRectangle(row, column));
			return;
		}
		jlf[num - 1] = rectangle;
	}

	public void Clear()
	{
		jlf.Clear();
	}

	public IXLSRange ToRange(IWorksheet sheet)
	{
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		int count = jlf.Count;
		if (count == 0)
		{
			return null;
		}
		if (count == 1)
		{
			Rectangle first = this[0];
			return sheet[first.Top, first.Left, first.Bottom, first.Right];
		}
		// With several rectangles, each one becomes a range collected into one ranges object.
		IXLSRanges ranges = ((XlsWorksheet)sheet).ᜤ();
		for (int i = 0; i < count; i++)
		{
			Rectangle rect = this[i];
			((XlsRangesCollection)ranges).Add(sheet.AllocatedRange[rect.Top, rect.Left, rect.Bottom, rect.Right]);
		}
		return ranges;
	}

	public static Rectangle CreateRectangle(int row, int column)
	{
		return Rectangle.FromLTRB(column, row, column, row);
	}
}
