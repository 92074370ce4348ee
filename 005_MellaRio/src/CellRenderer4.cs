/*
 * Sets column widths in a range of a sheet from the text the cells show. RenderCellContent makes a
 * Graphics context and runs FitColumns with the zpe flag set on. FitColumns keeps a per-column
 * pixel maximum in one Hashtable and per-column font groups of candidate strings in another, both
 * keyed by column index. Cells with a filter button or rotated text are measured at once with
 * MeasureCellWidth. Other text goes through AddToGroup and is later measured with
 * MeasureGroupWidth. The non-zero maxima are then written back to the sheet.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellRenderer4
{
	public CellRenderer4()
	{
	}
	//
	// Creates a graphics context backed by a bitmap.
	//
	private static Graphics CreateGraphics()
	{
		Graphics aqxh;
		using (Bitmap bitmap = new Bitmap(100, 2000))
			aqxh = System.Drawing.Graphics.FromImage(bitmap);
		// The caller owns the returned Graphics; RenderCellContent disposes it through its using
		// block.
		return aqxh;
	}
	//
	// Fits the widths of the columns in the given range to their contents.
	//
	internal static void RenderCellContent(RecordTable3 aqxb, int firstRow, int lastRow,
		int firstColumn, int lastColumn, RenderOptions b)
	{
		using (Graphics graphics = CreateGraphics())
		{
			// The zpe flag is on only while FitColumns runs and is turned off right after it
			// returns.
			aqxb.Book().tdi().afok().zpe = true;
			FitColumns(graphics, aqxb, firstRow, lastRow, firstColumn, lastColumn, b);
			aqxb.Book().tdi().afok().zpe = false;
		}
	}
	//
	// Get the width in pixels needed by the text of a cell, honoring
	// the text rotation.
	//
	private static int MeasureCellWidth(Graphics g, CellStyle2 col, string contents,
		int rowidth, RectangleF pagebounds)
	{
		const int npf = 16;
		FontInfo4 c;
		FontMetrics font;
		FontStyle fontStyle;
		string fontname;
		int i, returnvalue, rowwidth;
		int fontsize;
		int rowheight;
		int absrot;
		double angle;
		Size size;

		// Without font information the style measures as regular 10-point text in the default font
		// name.
		fontStyle = FontStyle.Regular;
		fontsize = 10;
		fontname = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b
		("", npf);

		c = col.apdf();
		if (c != null)
		{
			fontStyle = c.xqs() ? fontStyle | FontStyle.Bold : fontStyle;
			fontStyle = c.xqr() ? fontStyle | FontStyle.Italic : fontStyle;
			fontStyle = c.xqv() ? fontStyle | FontStyle.Strikeout :
				fontStyle;
			fontStyle = c.xrc() != 0 ? fontStyle | FontStyle.Underline :
				fontStyle;
			fontname = col.apcm().tdi().afoj(c.xrd());
			fontsize = c.xrg();
		}
		font = FontFactory.aqzr(fontname, fontStyle, false);
		// The returned quarter digit width times four plus one is the cell padding; a result of 2
		// adds 9 pixels.
		returnvalue = MeasureTextWidth(fontname, fontsize, fontStyle);
		rowwidth = 0;
		//
		// Single row return
		//
		if (col.apdh() == 0 || col.apdh() == 255)
		{
			for (i = 0; i < contents.Length; i++)
			{
				rowwidth += (int)font.aame(contents[i], fontsize);
			}
			return (rowwidth + returnvalue * 4 + 1);
		}
		absrot = Math.Abs(col.apdh());
		// Math.Abs makes +90 and -90 alike, so vertical text needs a width equal to the text
		// height.
		if (absrot == 90)
		{
			size = FontMetrics.aamg(fontname, fontsize,
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", npf), fontStyle);
			rowheight = size.Height;
			return rowheight;
		}
		size = FontMetrics.aamg(fontname, fontsize,
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", npf), fontStyle);
		rowheight = size.Height;
		// Degrees become radians here, and the projected width is cos times width plus sin times
		// height; at 30 degrees and height 14 the height term adds 7 before the 6.5 that rounds
		// and pads.
		angle = 3.141592653589793 * (double)Math.Abs(col.apdh()) / 180.0;
		rowwidth = (int)(rowwidth * Math.Cos(angle) + rowheight * Math.Sin(angle) + 6.5);
		return rowwidth + returnvalue * 4 + 1;
	}
	//
	// Calculate the average width of the digit characters at a font size,
	// scaled down by four.
	//
	public static int MeasureTextWidth(string s, int fontsize, FontStyle fontStyle)
	{
		int absheight, height;
		int i;
		int width;
		int[] heights;
		FontMetrics font;
		int c;
		CellFormat stringsize;
		int roundheight;
		const int dpi = 96;

		// Points become pixels at 96 dpi through twips (20 per point, 1440 per inch), rounded; 10
		// points gives (19200 + 720) / 1440 = 13.
		absheight = (fontsize * 20 * dpi + (1440 / 2)) / 1440;
		width = -absheight;
		heights = new int[10];
		font = FontFactory.aqzr(s, fontStyle, false);
		// Codes 48 to 57 are the characters '0' to '9'; the advance of each digit is stored.
		for (c = 48; c < 58; c++)
		{
			stringsize = font.aamg(Math.Abs(width),
				(char)c, fontsize);
			heights[c - 48] = stringsize.axcl;
		}

		height = 0;
		for (i = 0; i < 10; i++)
		{
			height += heights[i];
		}
		// Both divisions round up: a digit sum of 75 gives an average of 8, and 8 / 4 rounds up to
		// 2.
		roundheight = (height + (10 - 1)) / 10;
		return (roundheight + (4 - 1)) / 4;
	}
	//
	// Calculate the width in pixels of the widest string in a font group.
	//
	private static int MeasureGroupWidth(FontSpec header, int rowheight,
		RectangleF pagebounds)
	{
		int i, j;
		string s;
		FontMetrics font;
		int width;
		int maxwidth;
		int digitwidth;

		maxwidth = 0;
		// Each string is padded the same way as in MeasureCellWidth, and the widest one wins; an
		// empty group gives 0.
		for (i = 0; i < header.Items.Count; ++i)
		{
			s = (string)header.Items[i];
			font = FontFactory.aqzr(header.Name, header.Style, false);
			digitwidth = MeasureTextWidth(header.Name, header.Size, header.Style);
			width = digitwidth * 4 + 1;
			for (j = 0; j < s.Length; j++)
			{
				width += (int)font.aame(s[j], header.Size);
			}
			if (maxwidth < width)
				maxwidth = width;
		}
		return maxwidth;
	}
	//
	// Test whether the cell carries a filter button.
	//
	private static bool IsFilterCell(RecordTable3 doc, int row, int column)
	{
		CellBounds aqvn;
		// A cell matches the first check when its row equals Left and its column lies between aees
		// and Bottom inclusive; otherwise the tmb lookup decides, and only while that collection
		// is not empty.
		if (doc.agqk().lqa() > 0)
		{
			aqvn = doc.agqk().lod().agsy();
			if (row == aqvn.Left && column >= aqvn.aees && column <= aqvn.Bottom)
				return true;
		}
		if (doc.agqk().lpk().Count <= 0)
			return (false);
		return doc.agqk().lpk().tmb(row, column);
	}
	//
	// Measure the cells of the range and set the column widths.
	//
	private static void FitColumns(Graphics g, RecordTable3 doc, int firstRow, int lastRow,
		int firstColumn, int lastColumn, RenderOptions d)
	{
		int a;
		CellStyle2 col;
		Hashtable skipcolumns, rowstore, groups;
		RectangleF pagebounds;
		RecordList3 headers;
		int i;
		CellRow filtercolumn;
		ArrayList filterrow;
		int j;
		Cell4 row;
		string rowcontents;
		int rowheight;
		CellStyle2 filtercolumn_TopRow;
		CellRecord5 filtercell;
		Cell4 nextrow;
		CellStyle2 dataval;
		int columnid;
		int index;
		ArrayList al;
		int m;
		int maxwidth;
		int styleindex;
		CellRecord5 columncell;
		FontSpec header;
		IDictionaryEnumerator enumerator;

		// This value is passed on to every measuring call as its row-height argument.
		a = doc.Book().tfe() + doc.Book().tcl() + 2;
		col = doc.Book().tex();
		skipcolumns = new Hashtable();
		// Only when options are given and arjw is true, columns in the range whose column record
		// reports xwc are left at their current width.
		if (d != null)
		{
			for (i = 0; i < doc.Styles().Count; i++)
			{
				filtercell = doc.Styles().ardr(i);
				if (filtercell.xvu() < firstColumn || filtercell.xvu() > lastColumn)
					continue;
				if (d.arjw() && filtercell.xwc())
					skipcolumns[filtercell.xvu()] = true;
			}
		}

		rowstore = new Hashtable();
		groups = new Hashtable();
		pagebounds = new RectangleF(0F, 0F, 1800F, 100F);
		headers = doc.agqj();

		//
		// Get all cell information, ascertain column width.
		//
		for (index = 0; index < headers.Count; index++)
		{
			filtercolumn = headers.wdd(index);
			// Rows must come in ascending row order and cells in ascending column order, because
			// both loops stop at the first index past the range.
			if (filtercolumn.akcz < firstRow)
				continue;
			if (filtercolumn.akcz > lastRow)
				break;
			filterrow = filtercolumn.akdg();

			for (j = 0; j < filterrow.Count; j++)
			{
				row = (Cell4)filterrow[j];
				if (row.ube() < firstColumn)
					continue;
				if (row.ube() > lastColumn)
					break;
				if (skipcolumns[row.ube()] != null)
					continue;
				if (IsInMergedRange(doc, row.uax(), row.ube()))
					continue;
				// The zero entry is made before the empty-text check, so every grouped column
				// already has a maximum to compare against when the groups are measured.
				if (rowstore[row.ube()] == null)
					rowstore[row.ube()] = 0;

				rowcontents = row.FormatNumber(1, false);
				if (rowcontents == null || rowcontents == "")
					continue;
				filtercolumn_TopRow = row.ResolveEntry(col);

				//
				// Leave room for the filter button.
				//
				if (IsFilterCell(doc, row.uax(), row.ube()))
				{
					rowheight = MeasureCellWidth(g, filtercolumn_TopRow, rowcontents, a, pagebounds);
					// Twenty extra pixels leave room for the filter button beside the text.
					rowheight += 20;
					if ((int)rowstore[row.ube()] < rowheight)
						rowstore[row.ube()] = rowheight;
					continue;
				}

				//
				// Rotated text is measured at once.
				//
				if (filtercolumn_TopRow.apdh() != 0 && filtercolumn_TopRow.apdh() != 255)
				{
					rowheight = MeasureCellWidth(g, filtercolumn_TopRow, rowcontents, a, pagebounds);
					if ((int)rowstore[row.ube()] < rowheight)
						rowstore[row.ube()] = rowheight;
					continue;
				}

				al = (ArrayList)groups[row.ube()];
				if (al == null)
				{
					al = new ArrayList();
					groups[row.ube()] = al;
				}

				// For a Medium style that is not on the row's last cell, the next column's style
				// is found: from the adjacent cell if it exists and ubb holds, or else from the
				// row's style index, then the column record's, where 15 or a negative index falls
				// back to the default style. The text is left out of the group when that style is
				// also Medium.
				if (filtercolumn_TopRow.apdk() == LineStyle3.Medium && j != filtercolumn.akdf() - 1)
				{
					nextrow = filtercolumn.akdj(j + 1);
					dataval = null;
					if (nextrow.ube() == row.ube() + 1)
					{
						if (nextrow.ubb())
							dataval = nextrow.ResolveEntry(col);
					}
					else
					{
						styleindex = filtercolumn.akdr();
						if (styleindex < 0 || styleindex == 15)
						{
							columncell = doc.Styles().ardo(row.ube() + 1);
							if (columncell != null)
								styleindex = columncell.xvv();
						}
						if (styleindex < 0 || styleindex == 15)
							dataval = col;
						else
							dataval = doc.Book().tev().aazj(styleindex);
					}
					if (dataval != null && dataval.apdk() == LineStyle3.Medium)
						continue;
				}
				AddToGroup(al, filtercolumn_TopRow, rowcontents);
			}
		}

		//
		// Now fit the string groups into the columns.
		//
		enumerator = groups.GetEnumerator();
		while (enumerator.MoveNext())
		{
			al = (ArrayList)enumerator.Value;
			columnid = (int)enumerator.Key;
			maxwidth = 0;
			for (m = 0; m < al.Count; ++m)
			{
				header = (FontSpec)al[m];
				rowheight = MeasureGroupWidth(header, a, pagebounds);
				if (maxwidth < rowheight)
					maxwidth = rowheight;
			}
			// The largest group width replaces the column's maximum only when it is larger.
			if (maxwidth > (int)rowstore[columnid])
				rowstore[columnid] = maxwidth;
		}

		//
		// Store these now.
		//
		enumerator = rowstore.GetEnumerator();
		while (enumerator.MoveNext())
		{
			rowheight = (int)enumerator.Value;
			// A zero maximum means the column held only empty text, so its width is left
			// unchanged.
			if (rowheight == 0)
				continue;
			doc.SetColumnWidthByPixelsAlt((int)enumerator.Key, rowheight);
			// After its width is set, the column's record is marked with xvz(true).
			doc.Styles().ardt((int)enumerator.Key).xvz(true);
		}
	}
	//
	// Keeps the ten longest strings per font, longest first.
	//
	private static void AddToGroup(ArrayList arraylist, CellStyle2 col, string str)
	{
		const ushort npf = 15;
		FontInfo4 c;
		FontStyle f;
		int fs;
		string v;
		string[] rows;
		int i;
		int n;
		FontSpec header;
		string value;
		char[] splitchar;

		// Fonts resolve as in MeasureCellWidth, except that the name is taken from xrd directly
		// without the afoj lookup.
		f = FontStyle.Regular;
		fs = 10;
		v = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b
		("", npf);

		c = col.apdf();
		if (c != null)
		{
			f = c.xqs() ? f | FontStyle.Bold : f;
			f = c.xqr() ? f | FontStyle.Italic : f;
			f = c.xqv() ? f | FontStyle.Strikeout : f;
			f = c.xrc() != 0 ? f | FontStyle.Underline : f;
			v = c.xrd();
			fs = c.xrg();
		}

		//
		// Use the longest line of wrapped text.
		//
		if (col.apdl())
		{
			// For wrapped text only the line with the most characters is kept; on a tie the
			// earlier line stays.
			splitchar = new char[] { '\n' };
			rows = str.Split(splitchar);

			if (rows.Length > 1)
			{
				str = rows[0] != null ? rows[0] : "";
				for (i = 1; i < rows.Length; i++)
				{
					if (rows[i] != null && rows[i].Length > str.Length)
						str = rows[i];
				}
			}
		}

		// Items in a group stay sorted by length, longest first, and a duplicate string is
		// dropped; inserting a 6-character string into lengths 9, 5 and 3 gives 9, 6, 5 and 3.
		for (i = 0; i < arraylist.Count; i++)
		{
			header = (FontSpec)arraylist[i];
			if (header.Name != v || header.Size != fs || header.Style != f)
				continue;
			for (n = 0; n < header.Items.Count; n++)
			{
				value = (string)header.Items[n];
				if (value == str)
					return;
				if (value.Length < str.Length)
				{
					header.Items.Insert(n, str);
					// When the insert makes eleven items, the shortest one, at index 10, is
					// removed.
					if (header.Items.Count > 10)
						header.Items.RemoveAt(10);
					return;
				}
			}
			// A string no longer than any item is appended only while the group has fewer than ten
			// items.
			if (header.Items.Count < 10)
				header.Items.Add(str);
			return;
		}

		// If no group has this name, size and style, a new group starts with this string as its
		// one item.
		header = new FontSpec();
		header.Name = v;
		header.Size = fs;
		header.Style = f;
		header.Items.Add(str);
		arraylist.Add(header);
	}
	//
	// Test whether the cell lies in a range that spans more than one cell.
	//
	private static bool IsInMergedRange(RecordTable3 doc, int row, int column)
	{
		int i;
		CellBounds v;

		// Only the first range that holds the cell decides the result, and that result is true
		// only when the range's aees and Bottom bounds differ.
		for (i = 0; i < doc.Sheet().Count; i++)
		{
			v = doc.Sheet().lwy(i);

			if (v.Left > row)
				continue;
			if (v.aeer < row)
				continue;
			if (v.aees > column)
				continue;
			if (v.Bottom < column)
				continue;
			return (v.aees != v.Bottom);
		}
		return (false);
	}
}
