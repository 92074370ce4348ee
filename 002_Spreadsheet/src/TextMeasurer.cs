/*
 * Measures formatted cell text with GDI+ on a small off-screen bitmap and resizes sheet rows or
 * columns to fit it. AutoFitCells walks a rectangular range, formats each cell value, and passes
 * it to MeasureContent, which returns a padded pixel size adjusted for wrapping and rotation. Row
 * heights take the tallest cell in each row, capped at 400. Column widths collect the widest cell
 * per column in a hashtable and are applied after the scan, capped at 1700.
 */
using System;
using System.Collections;
using System.Drawing;
using Font = System.Drawing.Font;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal class TextMeasurer
{

	private Worksheet2 sheet;
	private System.Drawing.Graphics graphics;
	private Bitmap bmp;

	internal TextMeasurer(Worksheet2 spread)
	{
		sheet = spread;
		// The bitmap only supplies a Graphics for measuring; its 10 by 20 size does not bound the
		// measured text.
		bmp = new Bitmap(10,20);
		graphics = Graphics.FromImage(bmp);
	}


	/// <summary>
	/// Releases the measuring Graphics before the bitmap it was created from.
	/// </summary>
	~TextMeasurer()
	{
		if(graphics != null)
		{
			graphics.Dispose();
		}
		if(bmp != null)
		{
			bmp.Dispose();
		}

	}
	#region public method

	#region optimize
	/// <summary>
	/// Rejects reversed ranges, negative indexes, and end indexes at or past the counts the sheet
	/// reports.
	/// </summary>
	private bool inVisibleRange(int r1, int c1, int r2, int c2)
	{
		if(r2 < r1 || c2 < c1)
			return false;
		if(r1 < 0 || c1 < 0)
			return false;
		if(r2 < 0 || c2 < 0)
			return false;
		if(r2 >= sheet.ᜤ())
			return false;
		if(c2 >= sheet.__n01485efd6a05ab365aec7ee8())
			return false;
		return true;
	}

	private bool inMergeRange(CellLocation c)
	{
		CellAdressInfo cell = new CellAdressInfo(c.ᜎ(),c.ᜉ());
		return sheet.ᜃ(cell);
	}
	#endregion
	/// <summary>
	/// Fits row heights or column widths of a cell range to the measured cell content.
	/// </summary>
	/// <param name="updateRowHeight">if true, update row heights; otherwise update column widths</param>
	/// <param name="startRow"></param>
	/// <param name="startColumn"> </param>
	/// <param name="endRow"></param>
	/// <param name="endColumn"> </param>
	internal void AutoFitCells(bool updateRowHeight,int startRow,int startColumn,int endRow,int endColumn)
	{
		if(!inVisibleRange(startRow,startColumn,endRow,endColumn))
			return;
		// Maps column index to the widest measured width so far; filled only when fitting widths.
		Hashtable ranges = new Hashtable();
		// Measurement bounds: in width mode the height becomes the row's current height, in height
		// mode the width becomes each column's width.
		SizeF cellSize = new SizeF(1700,400);
		bool hasMerge = sheet.ᜠ() > 0;
		for(int r = startRow;r<=endRow;r++)
		{
			// -1 marks a row with no measured cell, so its height is left unchanged.
			int rowHeight = -1;
			if(!updateRowHeight)
				cellSize = new SizeF(1700,sheet.__nc88af6188d74664f0fe4e959()[r].Height);
			bool merge = false;
			if(hasMerge)
				merge = sheet.ᜉ(r);
			for(int c = startColumn;c<=endColumn;c++)
			{
				CellLocation cell = sheet.ᜐ(r,c);
				if(cell == null)
					continue;
				if(merge && inMergeRange(cell))
					continue;
				if(cell.ᜑ() == null)
					continue;
				Font f = cell.ᜏ();
				CellStyle style = cell.ᜈ();
				string format = style.ᜉ();
				Color color = Color.Empty;
				string val = spr៏.ᜀ(cell.ᜑ(),format,ref color);
				CellRichText richText = sheet.ᜥ()[r,c] as CellRichText;
				// A formatter attached to the cell replaces the formatted string; an empty result
				// is skipped below.
				if(richText is CellValueFormatter)
				{
					CellValueFormatter formatter = (CellValueFormatter)richText;
					val = (string)formatter.ᜁ(cell.ᜑ());
				}
				if(val.Length == 0)
					continue;

				if(updateRowHeight)
					cellSize = new SizeF(sheet.ᜍ()[c].Width,400);
				Size contentSize = MeasureContent(val,f,style,cellSize);

				if(updateRowHeight)
				{
					if(contentSize.Height > rowHeight)
						rowHeight = contentSize.Height;
					continue;
				}

				int columnWidth;
				if(ranges.ContainsKey(c))
					columnWidth = (int)ranges[c];
				else
					columnWidth = 0;
				if(contentSize.Width > columnWidth)
				{
					ranges[c] = contentSize.Width;
				}
			}
			// A tallest cell of 450 pixels, for example, sets the row to 400.
			if(updateRowHeight && rowHeight != -1)
				sheet.__nc88af6188d74664f0fe4e959()[r].Height = Math.Min(rowHeight,400);
		}

		if(!updateRowHeight)
		{
			foreach(DictionaryEntry entry in ranges)
			{
				int width = (int)entry.Value;
				if(width != 0)
					sheet.ᜍ()[(int)entry.Key].Width = Math.Min(width,1700);
			}
		}
	}


	private Size MeasureContent(string val,Font f,CellStyle style,SizeF cellSize)
	{
		int width,height;	
	
		SizeF res;
		StringFormat sf = new StringFormat();
		// Unwrapped or rotated text is measured as one line in a 1700 by 100 area.
		if(!style.WrapText || style.Rotation != 0)//get the one line
		{
			sf.FormatFlags = StringFormatFlags.NoWrap;
			cellSize = new SizeF(1700,100);
		}
		res = graphics.MeasureString(val,f,cellSize,sf);
		sf.Dispose();
		if(style.Rotation == 0)
		{
			width = AddSpace(res.Width);
			if(style.WrapText)
				height = AddSpace(res.Height);
			else
				height = AddRowSpace(res.Height);
		}
		else if(style.Rotation == 90 || style.Rotation == -90 || style.Rotation == -1)//-1 is vertical text
		{
			// Quarter-turn or vertical text swaps the measured width and height.
			width = AddSpace(res.Height);
			height = AddSpace(res.Width);
		}
		else
		{
			// Other angles use the rotated rectangle's bounding box: at 45 degrees a 100 by 20
			// string gives width (int)(70.7+14.1+6.5)=91 and height (int)(84.9*1.05+5)=94.
			double r = Math.PI*Math.Abs(style.Rotation)/180d;
			width = (int)(res.Width*Math.Cos(r)+res.Height*Math.Sin(r)+6.5);
			height = (int)((res.Width*Math.Sin(r)+res.Height*Math.Cos(r))*1.05+5);
		}
		return new System.Drawing.Size(width,height);
	}

	/// <summary>
	/// Add some space for the row height
	/// </summary>
	/// <param name="m"></param>
	/// <returns></returns>
	private int AddRowSpace(float m)
	{
		// Truncates, then adds padding by band, so 25.6 becomes 28.
		int p = (int)m;
		if(p < 20)
			return p+2;
		if(p < 30)
			return p+3;
		if(p < 40)
			return p+5;
		return p + 7;
	}

	private int AddSpace(float m)
	{
		// Padding grows with size: 150 falls in the under-300 band and becomes 162.
		int p = (int)m;
		if(p < 20)
			return p+5;
		if(p < 100)
			return p+7;
		if(p < 150)
			return p+10;
		if(p < 300)
			return p+12;
		if(p < 500)
			return p+15;
		if(p < 800)
			return p+20;
		return p+30;
	}

	#endregion
}
