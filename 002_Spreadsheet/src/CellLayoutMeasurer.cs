/*
 * Auto-fits a rectangular cell range by measuring each cell's displayed text with GDI+ and setting
 * either row heights or column widths. ApplyAutoFit checks the range, walks it row by row, skips
 * cells that are null, excluded by the merged-area check, valueless or blank, and passes the rest
 * to MeasureText. MeasureText pads the raw MeasureString extents through PadExtent or
 * PadSingleLineHeight and accounts for rotation. Row mode sets each row to its tallest cell,
 * capped at 400. Column mode keeps the widest cell per column and applies the widths after the
 * loop, capped at 1700.
 */
using System;
using System.Collections;
using System.Drawing;
using Font = System.Drawing.Font;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal class CellLayoutMeasurer
{
	private Worksheet2 worksheet;

	private Graphics measureGraphics = null;

	private Bitmap measureBitmap = null;

	internal CellLayoutMeasurer(Worksheet2 worksheet)
	{
		this.worksheet = worksheet;
		// The Graphics only needs a device context for MeasureString; it is created once and
		// reused for every cell measured. Its bitmap is kept with it so the surface stays valid.
		this.measureBitmap = new Bitmap(10, 20);
		this.measureGraphics = Graphics.FromImage(this.measureBitmap);
	}

	~CellLayoutMeasurer()
	{
		this.ReleaseResources();
	}

	protected void ReleaseResources()
	{
		if (this.measureGraphics != null)
		{
			this.measureGraphics.Dispose();
		}
		if (this.measureBitmap != null)
		{
			this.measureBitmap.Dispose();
		}
	}

	/// <summary>
	/// Rejects reversed or negative bounds, and last indices not below the two worksheet values, so
	/// ApplyAutoFit then changes nothing.
	/// </summary>
	private bool IsValidRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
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
		if (lastRow >= this.worksheet.ᜤ())
		{
			return false;
		}
		return lastColumn < this.worksheet.__n01485efd6a05ab365aec7ee8();
	}

	/// <summary>
	/// True means the cell is skipped; ApplyAutoFit calls this only for rows the worksheet flags.
	/// </summary>
	private bool IsCellExcluded(CellAddress address)
	{
		CellAdressInfo cellAdressInfo = new CellAdressInfo(address.ᜎ(), address.ᜉ());
		return this.worksheet.ᜃ(cellAdressInfo);
	}

	internal void ApplyAutoFit(bool fitRows, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (!this.IsValidRange(firstRow, firstColumn, lastRow, lastColumn))
		{
			return;
		}
		Hashtable hashtable = new Hashtable();
		// The layout box's 1700 and 400 equal the caps applied to the results.
		SizeF fineSize = new SizeF(1700f, 400f);
		bool hasMergedAreas = this.worksheet.ᜠ() > 0;
		for (int row = firstRow; row <= lastRow; row++)
		{
			// A value of -1 means no cell was measured, so the row's height stays as it was.
			int maxHeight = -1;
			if (!fitRows)
			{
				// In column mode, the box height is the row's current height.
				fineSize = new SizeF(1700f, (float)this.worksheet.__nc88af6188d74664f0fe4e959()[row].Height);
			}
			bool checkMerged = false;
			if (hasMergedAreas)
			{
				checkMerged = this.worksheet.ᜉ(row);
			}
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				CellAddress cell = this.worksheet.ᜐ(row, column);
				if (cell == null)
				{
					continue;
				}
				if (checkMerged && this.IsCellExcluded(cell))
				{
					continue;
				}
				if (cell.ᜑ() == null)
				{
					continue;
				}
				Font font = cell.ᜏ();
				CellStyle cellStyle = cell.ᜈ();
				string style = cellStyle.ᜉ();
				Color empty = Color.Empty;
				string text = spr័.ᜀ(cell.ᜑ(), style, ref empty);
				// When this object is a CellStyleProvider, its returned text replaces the
				// formatted text.
				object cellObject = this.worksheet.ᜥ()[row, column] as TextCellObject;
				if (cellObject is CellStyleProvider)
				{
					CellStyleProvider provider = (CellStyleProvider)cellObject;
					text = (string)provider.ᜁ(cell.ᜑ());
				}
				if (text.Length == 0)
				{
					continue;
				}
				if (fitRows)
				{
					// In row mode, the box width is the column's current width, so wrapping text
					// grows in height.
					fineSize = new SizeF((float)this.worksheet.ᜍ()[column].Width, 400f);
				}
				Size size = this.MeasureText(text, font, cellStyle, fineSize);
				if (fitRows)
				{
					if (size.Height > maxHeight)
					{
						maxHeight = size.Height;
					}
				}
				else
				{
					// The hashtable holds the widest measured width per column index across all
					// rows.
					int currentWidth = hashtable.ContainsKey(column) ? (int)hashtable[column] : 0;
					if (size.Width > currentWidth)
					{
						hashtable[column] = size.Width;
					}
				}
			}
			if (fitRows && maxHeight != -1)
			{
				this.worksheet.__nc88af6188d74664f0fe4e959()[row].Height = Math.Min(maxHeight, 400);
			}
		}
		if (fitRows)
		{
			return;
		}
		IDictionaryEnumerator enumerator = hashtable.GetEnumerator();
		while (enumerator.MoveNext())
		{
			int width = (int)enumerator.Value;
			// Zero widths are skipped, so those columns keep their width.
			if (width == 0)
			{
				continue;
			}
			this.worksheet.ᜍ()[(int)enumerator.Key].Width = Math.Min(width, 1700);
		}
	}

	private Size MeasureText(string text, Font font, CellStyle cellStyle, SizeF layoutSize)
	{
		int width;
		int height;
		StringFormat stringFormat = new StringFormat();
		// Text that doesn't wrap, or is rotated, is measured on one line in a fixed 1700 by 100
		// box, ignoring the box passed in.
		if (!cellStyle.WrapText || cellStyle.Rotation != 0)
		{
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			layoutSize = new SizeF(1700f, 100f);
		}
		SizeF sizeF = this.measureGraphics.MeasureString(text, font, layoutSize, stringFormat);
		stringFormat.Dispose();
		int rotation = cellStyle.Rotation;
		if (rotation == 0)
		{
			width = this.PadExtent(sizeF.Width);
			if (cellStyle.WrapText)
			{
				height = this.PadExtent(sizeF.Height);
			}
			else
			{
				height = this.PadSingleLineHeight(sizeF.Height);
			}
		}
		else if (rotation == 90 || rotation == -90 || rotation == -1)
		{
			width = this.PadExtent(sizeF.Height);
			height = this.PadExtent(sizeF.Width);
		}
		else
		{
			// The result is the bounding box of the rotated text. At 45° with 100×20, the width is
			// (int)(70.71 + 14.14 + 6.5) = 91 and the height is (int)(84.85 × 1.05 + 5) = 94.
			double angle = Math.PI * Math.Abs(rotation) / 180.0;
			width = (int)(sizeF.Width * Math.Cos(angle) + sizeF.Height * Math.Sin(angle) + 6.5);
			height = (int)((sizeF.Width * Math.Sin(angle) + sizeF.Height * Math.Cos(angle)) * 1.05 + 5.0);
		}
		return new Size(width, height);
	}

	/// <summary>
	/// Padding grows with the height. For example, 25.4 truncates to 25 and returns 28.
	/// </summary>
	private int PadSingleLineHeight(float value)
	{
		int num = (int)value;
		if (num < 20)
		{
			return num + 2;
		}
		if (num < 30)
		{
			return num + 3;
		}
		if (num < 40)
		{
			return num + 5;
		}
		return num + 7;
	}

	/// <summary>
	/// Larger extents get larger padding. For example, 120.6 truncates to 120, falls in the
	/// under-150 band and returns 130.
	/// </summary>
	private int PadExtent(float value)
	{
		int num = (int)value;
		if (num < 20)
		{
			return num + 5;
		}
		if (num < 100)
		{
			return num + 7;
		}
		if (num < 150)
		{
			return num + 10;
		}
		if (num < 300)
		{
			return num + 12;
		}
		if (num < 500)
		{
			return num + 15;
		}
		if (num < 800)
		{
			return num + 20;
		}
		return num + 30;
	}
}
