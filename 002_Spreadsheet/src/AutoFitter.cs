/*
 * Sizes worksheet rows or columns to fit the formatted text of the cells in a rectangular range.
 * AutoFit checks the range, then formats each cell's value with its number format (or a combo
 * box's display item) and measures it through a GDI+ Graphics drawn on a small private bitmap,
 * padding the result in steps. Row mode keeps the tallest cell of each row and caps it at 400.
 * Column mode records the widest cell of each column and applies them all after the scan, capped
 * at 1700. The measuring objects are created in the constructor and released only by the
 * finalizer.
 */
using System;
using Spire.Spreadsheet.Forms.Utility;
internal class AutoFitter
{
	private Worksheet2 worksheet;
	private System.Drawing.Graphics measureGraphics;
	private System.Drawing.Bitmap measureBitmap;
	internal AutoFitter(Worksheet2 sheet)
	{
		worksheet = sheet;
		// The bitmap only gives Graphics a surface to measure against; the layout size passed to
		// MeasureString is what bounds the text.
		measureBitmap = new System.Drawing.Bitmap(10, 20);
		measureGraphics = System.Drawing.Graphics.FromImage(measureBitmap);
	}
	~AutoFitter()
	{
		if (measureGraphics != null)
		{
			measureGraphics.Dispose();
		}
		if (measureBitmap != null)
		{
			measureBitmap.Dispose();
		}
	}
	/// <summary>
	/// Rejects reversed or negative bounds and ends at or past the sheet's row or column count; the
	/// start bounds need no upper check once they are known not to exceed the ends.
	/// </summary>
	private bool IsRangeValid(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (lastRow < firstRow)
		{
			return false;
		}
		if (lastColumn < firstColumn)
		{
			return false;
		}
		if (firstRow < 0)
		{
			return false;
		}
		if (firstColumn < 0)
		{
			return false;
		}
		if (lastRow < 0)
		{
			return false;
		}
		if (lastColumn < 0)
		{
			return false;
		}
		if (lastRow >= worksheet.GetRowCount())
		{
			return false;
		}
		if (lastColumn >= worksheet.GetColumnCount())
		{
			return false;
		}
		return true;
	}
	private bool IsMergedCell(SheetCell cell)
	{
		Spire.Spreadsheet.Forms.CellAdressInfo address = new Spire.Spreadsheet.Forms.CellAdressInfo(cell.GetRow(), cell.GetColumn());
		return worksheet.__n4e07408562bedb8b60ce05c1(address);
	}
	internal void AutoFit(bool fitRows, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (!IsRangeValid(firstRow, firstColumn, lastRow, lastColumn))
		{
			return;
		}
		// Column index to the widest padded width measured so far, stored as boxed ints.
		System.Collections.Hashtable columnWidths = new System.Collections.Hashtable();
		System.Drawing.SizeF layoutSize = new System.Drawing.SizeF(1700f, 400f);
		// Skips the per-row merge lookup entirely when the sheet has no merges.
		bool checkMerges = worksheet.GetMergeCount() > 0;
		for (int row = firstRow; row <= lastRow; row++)
		{
			// -1 marks a row where no cell was measured, so its height is left as it was.
			int rowHeight = -1;
			if (!fitRows)
			{
				// In column mode the layout box is 1700 wide and as tall as the current row.
				layoutSize = new System.Drawing.SizeF(1700f, worksheet.GetRows()[row].Height);
			}
			bool rowMerged = false;
			if (checkMerges)
			{
				rowMerged = worksheet.IsRowMerged(row);
			}
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				SheetCell cell = worksheet.CellAt(row, column);
				if (cell == null)
				{
					continue;
				}
				// Cells inside merged regions are never measured, so they cannot affect any size.
				if (rowMerged && IsMergedCell(cell))
				{
					continue;
				}
				if (cell.GetValue() == null)
				{
					continue;
				}
				System.Drawing.Font font = cell.GetFont();
				CellStyle style = cell.GetStyleCopy();
				string numberFormat = style.ResolveNumberFormat();
				System.Drawing.Color color = System.Drawing.Color.Empty;
				string text = CellValueFormatter.FormatValue(cell.GetValue(), numberFormat, ref color);
				// For a combo box cell, the item matching the value replaces the formatted text.
				EmbeddedControlBase control = worksheet.GetEmbeddedControls()[row, column] as EmbeddedControlBase;
				if (control is ComboBoxCell)
				{
					ComboBoxCell comboBox = (ComboBoxCell)control;
					text = (string)comboBox.GetItemByValue(cell.GetValue());
				}
				if (text.Length == 0)
				{
					continue;
				}
				if (fitRows)
				{
					// In row mode the box is the column's current width and 400 tall, so wrapped
					// text grows downward.
					layoutSize = new System.Drawing.SizeF(worksheet.GetColumns()[column].Width, 400f);
				}
				System.Drawing.Size size = MeasureText(text, font, style, layoutSize);
				if (fitRows)
				{
					int height;
					if (size.Height > rowHeight)
					{
						height = size.Height;
					}
					else
					{
						height = rowHeight;
					}
					rowHeight = height;
				}
				else
				{
					int width = 0;
					if (columnWidths.ContainsKey(column))
					{
						width = (int)columnWidths[column];
					}
					// Keeps the maximum per column; widths 40 then 25 in one column leave 40.
					if (size.Width > width)
					{
						columnWidths[column] = size.Width;
					}
				}
			}
			if (fitRows && rowHeight != -1)
			{
				worksheet.GetRows()[row].Height = Math.Min(rowHeight, 400);
			}
		}
		if (fitRows)
		{
			return;
		}
		foreach (System.Collections.DictionaryEntry item in columnWidths)
		{
			int width = (int)item.Value;
			if (width == 0)
			{
				continue;
			}
			worksheet.GetColumns()[(int)item.Key].Width = Math.Min(width, 1700);
		}
	}
	private System.Drawing.Size MeasureText(string text, System.Drawing.Font font, CellStyle style, System.Drawing.SizeF layoutSize)
	{
		System.Drawing.SizeF measured = default(System.Drawing.SizeF);
		int width = 0;
		int height = 0;
		System.Drawing.StringFormat format = new System.Drawing.StringFormat();
		// Unwrapped or rotated text is measured on one line in a fixed 1700 by 100 box, whatever
		// the cell's size.
		if (!style.WrapText || style.Rotation != 0)
		{
			format.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
			layoutSize = new System.Drawing.SizeF(1700f, 100f);
		}
		measured = measureGraphics.MeasureString(text, font, layoutSize, format);
		format.Dispose();
		int rotation = style.Rotation;
		if (rotation == 0)
		{
			width = AdjustWidth(measured.Width);
			if (!style.WrapText)
			{
				height = AdjustHeight(measured.Height);
			}
			else
			{
				height = AdjustWidth(measured.Height);
			}
		}
		else if (rotation == -1)
		{
			// For these rotations the text runs vertically, so measured width and height swap,
			// both with width padding.
			width = AdjustWidth(measured.Height);
			height = AdjustWidth(measured.Width);
		}
		else if (rotation == -90)
		{
			width = AdjustWidth(measured.Height);
			height = AdjustWidth(measured.Width);
		}
		else if (rotation == 90)
		{
			width = AdjustWidth(measured.Height);
			height = AdjustWidth(measured.Width);
		}
		else
		{
			// Other angles take the bounding box of the rotated text plus margins; 100 by 20 at 30
			// degrees gives width (86.6+10+6.5)=103 and height (50+17.3)*1.05+5=75.
			double angle = Math.PI * Math.Abs(style.Rotation) / 180.0;
			width = (int)((double)measured.Width * Math.Cos(angle) + (double)measured.Height * Math.Sin(angle) + 6.5);
			height = (int)(((double)measured.Width * Math.Sin(angle) + (double)measured.Height * Math.Cos(angle)) * 1.05 + 5.0);
		}
		return new System.Drawing.Size(width, height);
	}
	/// <summary>
	/// Truncates, then pads by a step growing with size: 15 gives 17, 25 gives 28, 35 gives 40, 50
	/// gives 57.
	/// </summary>
	private int AdjustHeight(float value)
	{
		int size = (int)value;
		if (size < 20)
		{
			return size + 2;
		}
		if (size < 30)
		{
			return size + 3;
		}
		if (size < 40)
		{
			return size + 5;
		}
		return size + 7;
	}
	/// <summary>
	/// Same stepped padding with larger margins: 10 gives 15, 120 gives 130, 900 gives 930.
	/// </summary>
	private int AdjustWidth(float value)
	{
		int size = (int)value;
		if (size < 20)
		{
			return size + 5;
		}
		if (size < 100)
		{
			return size + 7;
		}
		if (size < 150)
		{
			return size + 10;
		}
		if (size < 300)
		{
			return size + 12;
		}
		if (size < 500)
		{
			return size + 15;
		}
		if (size < 800)
		{
			return size + 20;
		}
		return size + 30;
	}
}
