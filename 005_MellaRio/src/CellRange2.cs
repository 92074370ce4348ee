/*
 * Represents a rectangular block of cells on one Worksheet3 and carries out block operations on
 * it: geometry (overlap, joining into rectangles, shifting when rows move), naming, formats and
 * borders, sizes, moving, pasting, filling and clearing. Nearly every operation reads the area
 * field, which holds inclusive zero-based start and end rows and columns, and walks that rectangle
 * cell by cell through the worksheet. The copy operations (PasteCells, PasteValues, PasteRange,
 * CopyFrom, FillCore) first clamp the copy to the smaller of source and target. When the target
 * origin sits below or right of the source origin on the same sheet, they copy in reverse order.
 * They then carry merges, comments and other sheet-level collections across. Style edits keep an
 * old-to-new style index cache so cells sharing a style are rebuilt once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;

/// <summary>
/// The worksheet reference is fixed at construction; Assign later copies only area and name, so a
/// range never moves to another sheet.
/// </summary>
[DefaultMember("Item")]
internal class CellRange2
{
	/// <summary>
	/// Owning sheet; Intersects, Intersect, Subtract and the paste and fill methods compare it by
	/// reference to decide whether two ranges share a sheet.
	/// </summary>
	private Worksheet3 worksheet;

	/// <summary>
	/// Null until Name(string), SetNameUnchecked, Assign or CopyFrom sets it; MoveTo re-registers
	/// it only when non-null and ToString prints it only when non-null.
	/// </summary>
	private string name;

	/// <summary>
	/// Inclusive zero-based bounds; RowCount and ColumnCount add one to end minus start, so a
	/// single cell has start equal to end on both axes.
	/// </summary>
	private CellArea2 area;

	/// <summary>
	/// Target positions FillCore must leave alone, filled by CollectMergedCells as {targetRow,
	/// targetColumn, value from method_150}; only the first two entries are read. This class only
	/// ever appends to the list, so positions recorded by earlier fills stay in it.
	/// </summary>
	private List<object[]> mergedCells = new List<object[]>();

	/// <summary>
	/// Turns a start plus counts into inclusive bounds: row 3, column 2, 4 rows and 3 columns give
	/// rows 3–6 and columns 2–4. Only zero counts are rejected; negative counts pass through and
	/// give an end before the start. The end column goes through a ushort cast, so a sum above
	/// 65535 wraps.
	/// </summary>
	internal CellRange2(int row, int column, int rowCount, int columnCount, Worksheet3 sheet)
	{
		if (rowCount == 0 || columnCount == 0)
		{
			throw new FormulaException(ErrorCode2.Code6, "Number of rows or columns cannot be zero.");
		}
		worksheet = sheet;
		int lastRow = row + rowCount - 1;
		ushort lastColumn = (ushort)(column + columnCount - 1);
		area.StartRow = row;
		area.StartColumn = column;
		area.EndRow = lastRow;
		area.EndColumn = lastColumn;
	}

	/// <summary>
	/// Delegates the shift to RangeShifter.smethod_2 and keeps whatever area it returns; the
	/// clamped flag it reports through ref is discarded.
	/// </summary>
	internal void Offset(int rowOffset, int columnOffset)
	{
		bool clamped = false;
		area = RangeShifter.smethod_2(area, rowOffset, columnOffset, ref clamped);
	}

	/// <summary>
	/// Shifts the bounds by count rows for rows at or after row. A range starting at or after row
	/// moves as a whole: rows 10–20 with row 5 and count 3 become 13–23. A range that starts before
	/// row but reaches it changes only at its end: rows 10–20 with row 15 and count −2 become
	/// 10–18. A range ending before row is untouched.
	/// </summary>
	internal void AdjustBounds(int row, int count)
	{
		if (area.StartRow >= row)
		{
			// The new start is held between 0 and 1048575, the highest row index these clamps
			// allow.
			int newStart = area.StartRow + count;
			if (newStart < 0)
			{
				area.StartRow = 0;
			}
			else if (newStart > 1048575)
			{
				area.StartRow = 1048575;
			}
			else
			{
				area.StartRow = newStart;
			}
			// In this branch the end gets only the upper clamp at 1048575.
			int newEnd = area.EndRow + count;
			if (newEnd > 1048575)
			{
				area.EndRow = 1048575;
			}
			else
			{
				area.EndRow = newEnd;
			}
		}
		else if (area.EndRow >= row)
		{
			// Straddling range: the start stays put and only the end moves, clamped to 0..1048575.
			int newEnd = area.EndRow + count;
			if (newEnd < 0)
			{
				area.EndRow = 0;
			}
			else if (newEnd > 1048575)
			{
				area.EndRow = 1048575;
			}
			else
			{
				area.EndRow = newEnd;
			}
		}
	}

	/// <summary>
	/// Walks the current area of the owning sheet through CellRangeEnumerator.
	/// </summary>
	public IEnumerator GetEnumerator2()
	{
		return new CellRangeEnumerator(worksheet, area);
	}

	/// <summary>
	/// Two rectangles overlap when the larger start is not past the smaller end on both axes: rows
	/// 2–5 and 4–9 give top 4 and bottom 5, so the rows overlap, and columns are then tested the
	/// same way. Ranges on different sheets never intersect.
	/// </summary>
	public bool Intersects(CellRange2 other)
	{
		if (worksheet != other.worksheet)
		{
			return false;
		}
		int top = ((area.StartRow < other.area.StartRow) ? other.area.StartRow : area.StartRow);
		int bottom = ((area.EndRow > other.area.EndRow) ? other.area.EndRow : area.EndRow);
		if (top > bottom)
		{
			return false;
		}
		int left = ((area.StartColumn < other.area.StartColumn) ? other.area.StartColumn : area.StartColumn);
		int right = ((area.EndColumn > other.area.EndColumn) ? other.area.EndColumn : area.EndColumn);
		if (left > right)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Computes the overlap as Intersects does and returns null when there is none or the sheets
	/// differ. When the overlap equals one of the two ranges, that existing instance is returned
	/// instead of a new one, so a caller may receive this or other itself and share it.
	/// </summary>
	public CellRange2 Intersect(CellRange2 other)
	{
		if (worksheet != other.worksheet)
		{
			return null;
		}
		int top = ((area.StartRow < other.area.StartRow) ? other.area.StartRow : area.StartRow);
		int bottom = ((area.EndRow > other.area.EndRow) ? other.area.EndRow : area.EndRow);
		if (top > bottom)
		{
			return null;
		}
		int left = ((area.StartColumn < other.area.StartColumn) ? other.area.StartColumn : area.StartColumn);
		int right = ((area.EndColumn > other.area.EndColumn) ? other.area.EndColumn : area.EndColumn);
		if (left > right)
		{
			return null;
		}
		if (top == area.StartRow && left == area.StartColumn && bottom == area.EndRow && right == area.EndColumn)
		{
			return this;
		}
		if (top == other.area.StartRow && left == other.area.StartColumn && bottom == other.area.EndRow && right == other.area.EndColumn)
		{
			return other;
		}
		return new CellRange2(top, left, bottom - top + 1, right - left + 1, worksheet);
	}

	/// <summary>
	/// Returns a list of ranges built from this and other. Different sheets, or disjoint ranges
	/// that cannot be joined, give both ranges unchanged. Ranges touching edge to edge with
	/// identical columns (or rows) give one joined range. When one range lies inside the other only
	/// the larger comes back, and overlapping ranges with equal rows or equal columns give their
	/// joint span. Other overlaps are split into bands.
	/// </summary>
	public ArrayList Subtract(CellRange2 other)
	{
		ArrayList result = new ArrayList();
		if (worksheet != other.worksheet)
		{
			result.Add(this);
			result.Add(other);
			return result;
		}
		int top = ((area.StartRow < other.area.StartRow) ? other.area.StartRow : area.StartRow);
		int bottom = ((area.EndRow > other.area.EndRow) ? other.area.EndRow : area.EndRow);
		if (top > bottom)
		{
			// Vertically adjacent case: rows 0–2 and 3–5 give clamped bottom 2 and top 3, so
			// bottom + 1 == top; with exactly matching columns the two become one range over rows
			// 0–5.
			if (bottom + 1 == top && area.StartColumn == other.area.StartColumn && area.EndColumn == other.area.EndColumn)
			{
				int startRow = ((area.StartRow > other.area.StartRow) ? other.area.StartRow : area.StartRow);
				int endRow = ((area.EndRow < other.area.EndRow) ? other.area.EndRow : area.EndRow);
				CellRange2 rowUnion = new CellRange2(startRow, area.StartColumn, endRow - startRow + 1, area.EndColumn - area.StartColumn + 1, worksheet);
				result.Add(rowUnion);
			}
			else
			{
				result.Add(this);
				result.Add(other);
			}
			return result;
		}
		int left = ((area.StartColumn < other.area.StartColumn) ? other.area.StartColumn : area.StartColumn);
		int right = ((area.EndColumn > other.area.EndColumn) ? other.area.EndColumn : area.EndColumn);
		if (left > right)
		{
			// Column counterpart: side-by-side ranges with identical rows join into one range from
			// the smaller start column to the larger end column.
			if (right + 1 == left && area.StartRow == other.area.StartRow && area.EndRow == other.area.EndRow)
			{
				int startColumn = ((area.StartColumn > other.area.StartColumn) ? other.area.StartColumn : area.StartColumn);
				int endColumn = ((area.EndColumn < other.area.EndColumn) ? other.area.EndColumn : area.EndColumn);
				CellRange2 columnUnion = new CellRange2(area.StartRow, startColumn, area.EndRow - area.StartRow + 1, endColumn - startColumn + 1, worksheet);
				result.Add(columnUnion);
			}
			else
			{
				result.Add(this);
				result.Add(other);
			}
			return result;
		}
		// The overlap equals this range, so this lies inside other and other alone is returned;
		// the next test is the mirror case.
		if (top == area.StartRow && bottom == area.EndRow && left == area.StartColumn && right == area.EndColumn)
		{
			result.Add(other);
			return result;
		}
		if (top == other.area.StartRow && bottom == other.area.EndRow && left == other.area.StartColumn && right == other.area.EndColumn)
		{
			result.Add(this);
			return result;
		}
		// Same rows with overlapping columns: the result spans from the smaller start column to
		// the larger end column.
		if (area.StartRow == other.area.StartRow && area.EndRow == other.area.EndRow)
		{
			int startColumn2 = ((area.StartColumn > other.area.StartColumn) ? other.area.StartColumn : area.StartColumn);
			int endColumn2 = ((area.EndColumn < other.area.EndColumn) ? other.area.EndColumn : area.EndColumn);
			CellRange2 sameRows = new CellRange2(area.StartRow, startColumn2, area.EndRow - area.StartRow + 1, endColumn2 - startColumn2 + 1, worksheet);
			result.Add(sameRows);
			return result;
		}
		if (area.StartColumn == other.area.StartColumn && area.EndColumn == other.area.EndColumn)
		{
			int startRow2 = ((area.StartRow > other.area.StartRow) ? other.area.StartRow : area.StartRow);
			int endRow2 = ((area.EndRow < other.area.EndRow) ? other.area.EndRow : area.EndRow);
			CellRange2 sameColumns = new CellRange2(startRow2, area.StartColumn, endRow2 - startRow2 + 1, area.EndColumn - area.StartColumn + 1, worksheet);
			result.Add(sameColumns);
			return result;
		}
		// General overlap, split into up to three bands: the part of the earlier-starting range
		// above the overlap, a middle band over the overlap rows spanning the outermost columns of
		// both, and the part of the longer-reaching range below. Example: this rows 0–4 cols 0–2
		// and other rows 2–6 cols 1–3 give rows 0–1 cols 0–2, rows 2–4 cols 0–3 and rows 5–6 cols
		// 1–3.
		CellArea2 upper = area;
		CellArea2 lower = other.area;
		// Orders the pair so upper starts first; equal start rows remain possible here, and then
		// no top band is made.
		if (upper.StartRow > lower.StartRow)
		{
			CellArea2 swap = upper;
			upper = lower;
			lower = swap;
		}
		CellRange2 topPart = null;
		if (upper.StartRow < lower.StartRow)
		{
			topPart = new CellRange2(upper.StartRow, upper.StartColumn, lower.StartRow - upper.StartRow, upper.EndColumn - upper.StartColumn + 1, worksheet);
			result.Add(topPart);
		}
		int minColumn = ((area.StartColumn < other.area.StartColumn) ? area.StartColumn : other.area.StartColumn);
		int maxColumn = ((area.EndColumn > other.area.EndColumn) ? area.EndColumn : other.area.EndColumn);
		CellRange2 middlePart;
		// When the top band already spans the outer columns it is stretched down through the
		// overlap rows instead of adding a separate middle band.
		if (topPart != null && topPart.area.StartColumn == minColumn && topPart.area.EndColumn == maxColumn)
		{
			topPart.area.EndRow = bottom;
			middlePart = topPart;
		}
		else
		{
			middlePart = new CellRange2(top, minColumn, bottom - top + 1, maxColumn - minColumn + 1, worksheet);
			result.Add(middlePart);
		}
		// Equal end rows leave nothing below the overlap. Otherwise the tail comes from whichever
		// range ends lower and keeps that range's columns; it extends the middle band when the
		// columns match and is added as its own range otherwise.
		if (upper.EndRow != lower.EndRow)
		{
			CellArea2 tail = default(CellArea2);
			if (upper.EndRow > lower.EndRow)
			{
				tail.StartRow = lower.EndRow + 1;
				tail.EndRow = upper.EndRow;
				tail.StartColumn = upper.StartColumn;
				tail.EndColumn = upper.EndColumn;
			}
			else
			{
				tail.StartRow = upper.EndRow + 1;
				tail.EndRow = lower.EndRow;
				tail.StartColumn = lower.StartColumn;
				tail.EndColumn = lower.EndColumn;
			}
			if (middlePart != null)
			{
				if (middlePart.area.StartColumn == tail.StartColumn && middlePart.area.EndColumn == tail.EndColumn)
				{
					middlePart.area.EndRow = tail.EndRow;
				}
				else
				{
					CellRange2 tailPart = new CellRange2(tail.StartRow, tail.StartColumn, tail.EndRow - tail.StartRow + 1, tail.EndColumn - tail.StartColumn + 1, worksheet);
					result.Add(tailPart);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// MoveTo relies on Area() still returning the old bounds until its final reassignment of area.
	/// </summary>
	internal CellArea2 Area()
	{
		return area;
	}

	public int RowCount()
	{
		return area.EndRow - area.StartRow + 1;
	}

	public int ColumnCount()
	{
		return area.EndColumn - area.StartColumn + 1;
	}

	public string Name()
	{
		return name;
	}

	/// <summary>
	/// Trims the value, cuts it to 255 characters and stores it. It then gets an index for the name
	/// from method_13().method_2 on the sheet's workbook and passes this sheet's method_127 value
	/// and the current area to the entry at that index, so the registration reflects the bounds at
	/// the time of the call. A null value fails at Trim with NullReferenceException.
	/// </summary>
	public void Name(string value)
	{
		string text = value.Trim();
		if (text.Length > 255)
		{
			text = text.Substring(0, 255);
		}
		name = text;
		int index = worksheet.Workbook().method_13().method_2(name);
		worksheet.Workbook().method_13().method_9(index)
			.method_51(worksheet.GetEntry().method_127(), area);
	}

	/// <summary>
	/// Stores the name as given, with no trimming, truncation or workbook registration.
	/// </summary>
	internal void SetNameUnchecked(string value)
	{
		name = value;
	}

	/// <summary>
	/// Builds an absolute reference of the form =Sheet!$col$row, or =Sheet!$col$row:$col$row for
	/// more than one cell, from the sheet text returned by method_19. The sheet text is wrapped in
	/// single quotes when StringHelper.smethod_25 returns true for it. Columns come from
	/// DateConverter.smethod_7, and rows are written one-based, so StartRow 0 prints as 1.
	/// </summary>
	public string FormulaReference()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("=");
		string text = worksheet.GetEntry().method_19();
		if (StringHelper.smethod_25(text))
		{
			text = "'" + text + "'";
		}
		stringBuilder.Append(text);
		stringBuilder.Append("!");
		stringBuilder.Append("$");
		stringBuilder.Append(DateConverter.smethod_7(Area().StartColumn));
		stringBuilder.Append("$");
		stringBuilder.Append(Area().StartRow + 1);
		if (Area().StartRow != Area().EndRow || Area().StartColumn != Area().EndColumn)
		{
			stringBuilder.Append(":");
			stringBuilder.Append("$");
			stringBuilder.Append(DateConverter.smethod_7(Area().EndColumn));
			stringBuilder.Append("$");
			stringBuilder.Append(Area().EndRow + 1);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Used by ToString: one DateConverter.smethod_6 address for a single cell, otherwise the start
	/// and end addresses joined by a colon, with no sheet prefix or $ signs.
	/// </summary>
	internal string AddressText()
	{
		if (Area().StartRow == Area().EndRow && Area().StartColumn == Area().EndColumn)
		{
			return DateConverter.smethod_6(Area().StartRow, Area().StartColumn);
		}
		return DateConverter.smethod_6(Area().StartRow, Area().StartColumn) + ":" + DateConverter.smethod_6(Area().EndRow, Area().EndColumn);
	}

	public int FirstRow()
	{
		return area.StartRow;
	}

	public int FirstColumn()
	{
		return area.StartColumn;
	}

	/// <summary>
	/// Passes the bounds as origin plus counts to worksheet.ClearFormats; Unselect passes the same
	/// four arguments to method_99.
	/// </summary>
	public void Select()
	{
		worksheet.ClearFormats(FirstRow(), FirstColumn(), RowCount(), ColumnCount());
	}

	public void Unselect()
	{
		worksheet.method_99(FirstRow(), FirstColumn(), RowCount(), ColumnCount());
	}

	/// <summary>
	/// Two paths chosen by options.method_0(). When it is false, StringHelper.smethod_28 merges
	/// format into each cell's own style context under options, and the cache lets cells that
	/// started with the same index reuse the first result. When it is true, format is registered
	/// once through Workbook().method_7().method_111, and that single index, or −1 for a null
	/// format, goes to every cell.
	/// </summary>
	public void ApplyFormat(CellFormat5 format, StyleOptions options)
	{
		// A format whose method_14 returns null is first attached to the sheet's workbook through
		// method_15.
		if (format != null && format.method_14() == null)
		{
			format.method_15(worksheet.Workbook());
		}
		CellArea2 range = area;
		RowCollection rows = worksheet.Rows();
		// Resets the row collection's cursor before the row-by-row FindOrInsertRow calls below.
		rows.ResetCursor();
		if (!options.method_0())
		{
			Hashtable styleCache = new Hashtable();
			for (int i = range.StartRow; i <= range.EndRow; i++)
			{
				Row2 row = rows.FindOrInsertRow(i, false, true);
				for (int j = range.StartColumn; j <= range.EndColumn; j++)
				{
					Cell cell = row.method_16(j);
					int oldIndex = cell.GetCalcIndex();
					// Cache hit: if two cells start with style 20, the second gets the index
					// stored after the first was rebuilt, without another merge.
					if (styleCache[oldIndex] != null)
					{
						cell.SetCalcIndex((int)styleCache[oldIndex]);
						continue;
					}
					CellFormat5 cellFormat = cell.CreateStyleContext();
					StringHelper.smethod_28(format, cellFormat, options);
					cell.SetStyleContext(cellFormat);
					// GetCalcIndexRaw is read after SetStyleContext, so the cache stores the index
					// the rebuilt style received.
					styleCache.Add(oldIndex, cell.GetCalcIndexRaw());
				}
			}
			return;
		}
		int styleIndex = -1;
		if (format != null)
		{
			styleIndex = Workbook().method_7().method_111(format);
		}
		for (int k = range.StartRow; k <= range.EndRow; k++)
		{
			Row2 row2 = rows.FindOrInsertRow(k, false, true);
			for (int l = range.StartColumn; l <= range.EndColumn; l++)
			{
				row2.method_16(l).SetCalcIndex(styleIndex);
			}
		}
	}

	/// <summary>
	/// Resolves the index through worksheet.Workbook().method_111, or uses −1 for a null format,
	/// and hands it to ApplyStyleIndex.
	/// </summary>
	public void ApplyStyle(CellFormat5 format)
	{
		int styleIndex = -1;
		if (format != null)
		{
			styleIndex = worksheet.Workbook().method_111(format);
		}
		ApplyStyleIndex(styleIndex);
	}

	/// <summary>
	/// Writes the same index to every cell in the area; with one index per call no cache is needed.
	/// </summary>
	internal void ApplyStyleIndex(int styleIndex)
	{
		CellArea2 range = area;
		for (int i = range.StartRow; i <= range.EndRow; i++)
		{
			for (int j = range.StartColumn; j <= range.EndColumn; j++)
			{
				worksheet.FetchCellOrNull(i, j, false).SetCalcIndex(styleIndex);
			}
		}
	}

	/// <summary>
	/// Draws an outline around the range with one line style and colour, leaving interior cells
	/// untouched. Going by which cells SetBorder changes for each edge, Code1 is the left, Code2
	/// the right, Code4 the top and Code8 the bottom edge. A single cell gets all four edges. A
	/// single row gets top and bottom on every cell, plus left on the first and right on the last;
	/// a single column mirrors that. Larger ranges are walked top row, bottom row, then the inner
	/// cells of the left and right columns.
	/// </summary>
	public void SetBorders(ModifierKey lineStyle, Color color)
	{
		CellFormat5 format = null;
		Cell cell = null;
		int row = area.StartRow;
		int column = area.StartColumn;
		if (area.StartRow == area.EndRow)
		{
			if (area.StartColumn == area.EndColumn)
			{
				cell = worksheet.FetchCellOrNull(row, area.StartColumn, false);
				format = cell.CreateStyleContext();
				format.method_83(PermissionFlags2.Code1, lineStyle, color);
				format.method_83(PermissionFlags2.Code2, lineStyle, color);
				format.method_83(PermissionFlags2.Code4, lineStyle, color);
				format.method_83(PermissionFlags2.Code8, lineStyle, color);
				cell.SetStyleContext(format);
				return;
			}
			cell = worksheet.FetchCellOrNull(row, area.StartColumn, false);
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code1, lineStyle, color);
			format.method_83(PermissionFlags2.Code4, lineStyle, color);
			format.method_83(PermissionFlags2.Code8, lineStyle, color);
			cell.SetStyleContext(format);
			// Each loop starts a fresh cache because each loop adds a different set of edges; an
			// entry maps an old style index to the result of adding exactly this loop's edges.
			Hashtable rowCache = new Hashtable();
			for (column = area.StartColumn + 1; column < area.EndColumn; column++)
			{
				cell = worksheet.FetchCellOrNull(row, column, false);
				int styleIndex = cell.GetCalcIndex();
				if (rowCache[styleIndex] != null)
				{
					cell.SetCalcIndex((int)rowCache[styleIndex]);
					continue;
				}
				format = cell.CreateStyleContext();
				format.method_83(PermissionFlags2.Code4, lineStyle, color);
				format.method_83(PermissionFlags2.Code8, lineStyle, color);
				cell.SetStyleContext(format);
				rowCache.Add(styleIndex, cell.GetCalcIndexRaw());
			}
			// For a two-cell row the loop above does not run and this handles the second cell
			// directly.
			cell = worksheet.FetchCellOrNull(area.StartRow, area.EndColumn, false);
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code2, lineStyle, color);
			format.method_83(PermissionFlags2.Code4, lineStyle, color);
			format.method_83(PermissionFlags2.Code8, lineStyle, color);
			cell.SetStyleContext(format);
			return;
		}
		if (area.StartColumn == area.EndColumn)
		{
			cell = worksheet.FetchCellOrNull(row, column, false);
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code1, lineStyle, color);
			format.method_83(PermissionFlags2.Code2, lineStyle, color);
			format.method_83(PermissionFlags2.Code4, lineStyle, color);
			cell.SetStyleContext(format);
			Hashtable columnCache = new Hashtable();
			for (row = area.StartRow + 1; row < area.EndRow; row++)
			{
				cell = worksheet.FetchCellOrNull(row, column, false);
				int styleIndex = cell.GetCalcIndex();
				if (columnCache[styleIndex] != null)
				{
					cell.SetCalcIndex((int)columnCache[styleIndex]);
					continue;
				}
				format = cell.CreateStyleContext();
				format.method_83(PermissionFlags2.Code1, lineStyle, color);
				format.method_83(PermissionFlags2.Code2, lineStyle, color);
				cell.SetStyleContext(format);
				columnCache.Add(styleIndex, cell.GetCalcIndexRaw());
			}
			// After the loop row equals EndRow, so this is the bottom cell of the column.
			cell = worksheet.FetchCellOrNull(row, column, false);
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code1, lineStyle, color);
			format.method_83(PermissionFlags2.Code2, lineStyle, color);
			format.method_83(PermissionFlags2.Code8, lineStyle, color);
			cell.SetStyleContext(format);
			return;
		}
		// General case with at least two rows and two columns. Corner cells get two edges each and
		// are written outside the loops, so every loop covers only the cells strictly between two
		// corners.
		Hashtable styleCache = null;
		cell = worksheet.FetchCellOrNull(row, column, false);
		format = cell.CreateStyleContext();
		format.method_83(PermissionFlags2.Code1, lineStyle, color);
		format.method_83(PermissionFlags2.Code4, lineStyle, color);
		cell.SetStyleContext(format);
		styleCache = new Hashtable();
		for (column++; column < area.EndColumn; column++)
		{
			cell = worksheet.FetchCellOrNull(row, column, false);
			int styleIndex = cell.GetCalcIndex();
			if (styleCache[styleIndex] != null)
			{
				cell.SetCalcIndex((int)styleCache[styleIndex]);
				continue;
			}
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code4, lineStyle, color);
			cell.SetStyleContext(format);
			styleCache.Add(styleIndex, cell.GetCalcIndexRaw());
		}
		cell = worksheet.FetchCellOrNull(row, column, false);
		format = cell.CreateStyleContext();
		format.method_83(PermissionFlags2.Code2, lineStyle, color);
		format.method_83(PermissionFlags2.Code4, lineStyle, color);
		cell.SetStyleContext(format);
		// Bottom row; its cache starts empty again because bottom edges differ from the top-row
		// edges.
		row = area.EndRow;
		column = area.StartColumn;
		cell = worksheet.FetchCellOrNull(row, column, false);
		format = cell.CreateStyleContext();
		format.method_83(PermissionFlags2.Code1, lineStyle, color);
		format.method_83(PermissionFlags2.Code8, lineStyle, color);
		cell.SetStyleContext(format);
		styleCache = new Hashtable();
		for (column++; column < area.EndColumn; column++)
		{
			cell = worksheet.FetchCellOrNull(row, column, false);
			int styleIndex = cell.GetCalcIndex();
			if (styleCache[styleIndex] != null)
			{
				cell.SetCalcIndex((int)styleCache[styleIndex]);
				continue;
			}
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code8, lineStyle, color);
			cell.SetStyleContext(format);
			styleCache.Add(styleIndex, cell.GetCalcIndexRaw());
		}
		cell = worksheet.FetchCellOrNull(row, column, false);
		format = cell.CreateStyleContext();
		format.method_83(PermissionFlags2.Code2, lineStyle, color);
		format.method_83(PermissionFlags2.Code8, lineStyle, color);
		cell.SetStyleContext(format);
		// The left and right columns skip the first and last rows, whose corner cells were already
		// done.
		row = area.StartRow + 1;
		column = area.StartColumn;
		styleCache = new Hashtable();
		for (; row < area.EndRow; row++)
		{
			cell = worksheet.FetchCellOrNull(row, column, false);
			int styleIndex = cell.GetCalcIndex();
			if (styleCache[styleIndex] != null)
			{
				cell.SetCalcIndex((int)styleCache[styleIndex]);
				continue;
			}
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code1, lineStyle, color);
			cell.SetStyleContext(format);
			styleCache.Add(styleIndex, cell.GetCalcIndexRaw());
		}
		row = area.StartRow + 1;
		column = area.EndColumn;
		styleCache = new Hashtable();
		for (; row < area.EndRow; row++)
		{
			cell = worksheet.FetchCellOrNull(row, column, false);
			int styleIndex = cell.GetCalcIndex();
			if (styleCache[styleIndex] != null)
			{
				cell.SetCalcIndex((int)styleCache[styleIndex]);
				continue;
			}
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code2, lineStyle, color);
			cell.SetStyleContext(format);
			styleCache.Add(styleIndex, cell.GetCalcIndexRaw());
		}
	}

	/// <summary>
	/// Same outline as the single-style overload, but each edge takes its style and colour from
	/// arrays ordered top, bottom, left, right (indexes 0–3). Every shape of range reaches index 3
	/// somewhere, so both arrays need four entries. A shorter array throws IndexOutOfRangeException
	/// partway through, after earlier cells were already changed.
	/// </summary>
	public void SetBorders(ModifierKey[] lineStyles, Color[] colors)
	{
		CellFormat5 format = null;
		Cell cell = null;
		int row = area.StartRow;
		int column = area.StartColumn;
		if (area.StartRow == area.EndRow)
		{
			if (area.StartColumn == area.EndColumn)
			{
				cell = worksheet.FetchCellOrNull(row, area.StartColumn, false);
				format = cell.CreateStyleContext();
				format.method_83(PermissionFlags2.Code1, lineStyles[2], colors[2]);
				format.method_83(PermissionFlags2.Code2, lineStyles[3], colors[3]);
				format.method_83(PermissionFlags2.Code4, lineStyles[0], colors[0]);
				format.method_83(PermissionFlags2.Code8, lineStyles[1], colors[1]);
				cell.SetStyleContext(format);
				return;
			}
			cell = worksheet.FetchCellOrNull(row, area.StartColumn, false);
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code1, lineStyles[2], colors[2]);
			format.method_83(PermissionFlags2.Code4, lineStyles[0], colors[0]);
			format.method_83(PermissionFlags2.Code8, lineStyles[1], colors[1]);
			cell.SetStyleContext(format);
			Hashtable rowCache = new Hashtable();
			for (column = area.StartColumn + 1; column < area.EndColumn; column++)
			{
				cell = worksheet.FetchCellOrNull(row, column, false);
				int styleIndex = cell.GetCalcIndex();
				if (rowCache[styleIndex] != null)
				{
					cell.SetCalcIndex((int)rowCache[styleIndex]);
					continue;
				}
				format = cell.CreateStyleContext();
				format.method_83(PermissionFlags2.Code4, lineStyles[0], colors[0]);
				format.method_83(PermissionFlags2.Code8, lineStyles[1], colors[1]);
				cell.SetStyleContext(format);
				rowCache.Add(styleIndex, cell.GetCalcIndexRaw());
			}
			cell = worksheet.FetchCellOrNull(area.StartRow, area.EndColumn, false);
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code2, lineStyles[3], colors[3]);
			format.method_83(PermissionFlags2.Code4, lineStyles[0], colors[0]);
			format.method_83(PermissionFlags2.Code8, lineStyles[1], colors[1]);
			cell.SetStyleContext(format);
			return;
		}
		if (area.StartColumn == area.EndColumn)
		{
			cell = worksheet.FetchCellOrNull(row, column, false);
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code1, lineStyles[2], colors[2]);
			format.method_83(PermissionFlags2.Code2, lineStyles[3], colors[3]);
			format.method_83(PermissionFlags2.Code4, lineStyles[0], colors[0]);
			cell.SetStyleContext(format);
			Hashtable columnCache = new Hashtable();
			for (row = area.StartRow + 1; row < area.EndRow; row++)
			{
				cell = worksheet.FetchCellOrNull(row, column, false);
				int styleIndex = cell.GetCalcIndex();
				if (columnCache[styleIndex] != null)
				{
					cell.SetCalcIndex((int)columnCache[styleIndex]);
					continue;
				}
				format = cell.CreateStyleContext();
				format.method_83(PermissionFlags2.Code1, lineStyles[2], colors[2]);
				format.method_83(PermissionFlags2.Code2, lineStyles[3], colors[3]);
				cell.SetStyleContext(format);
				columnCache.Add(styleIndex, cell.GetCalcIndexRaw());
			}
			cell = worksheet.FetchCellOrNull(row, column, false);
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code1, lineStyles[2], colors[2]);
			format.method_83(PermissionFlags2.Code2, lineStyles[3], colors[3]);
			format.method_83(PermissionFlags2.Code8, lineStyles[1], colors[1]);
			cell.SetStyleContext(format);
			return;
		}
		Hashtable styleCache = null;
		cell = worksheet.FetchCellOrNull(row, column, false);
		format = cell.CreateStyleContext();
		format.method_83(PermissionFlags2.Code1, lineStyles[2], colors[2]);
		format.method_83(PermissionFlags2.Code4, lineStyles[0], colors[0]);
		cell.SetStyleContext(format);
		styleCache = new Hashtable();
		for (column++; column < area.EndColumn; column++)
		{
			cell = worksheet.FetchCellOrNull(row, column, false);
			int styleIndex = cell.GetCalcIndex();
			if (styleCache[styleIndex] != null)
			{
				cell.SetCalcIndex((int)styleCache[styleIndex]);
				continue;
			}
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code4, lineStyles[0], colors[0]);
			cell.SetStyleContext(format);
			styleCache.Add(styleIndex, cell.GetCalcIndexRaw());
		}
		cell = worksheet.FetchCellOrNull(row, column, false);
		format = cell.CreateStyleContext();
		format.method_83(PermissionFlags2.Code2, lineStyles[3], colors[3]);
		format.method_83(PermissionFlags2.Code4, lineStyles[0], colors[0]);
		cell.SetStyleContext(format);
		row = area.EndRow;
		column = area.StartColumn;
		cell = worksheet.FetchCellOrNull(row, column, false);
		format = cell.CreateStyleContext();
		format.method_83(PermissionFlags2.Code1, lineStyles[2], colors[2]);
		format.method_83(PermissionFlags2.Code8, lineStyles[1], colors[1]);
		cell.SetStyleContext(format);
		styleCache = new Hashtable();
		for (column++; column < area.EndColumn; column++)
		{
			cell = worksheet.FetchCellOrNull(row, column, false);
			int styleIndex = cell.GetCalcIndex();
			if (styleCache[styleIndex] != null)
			{
				cell.SetCalcIndex((int)styleCache[styleIndex]);
				continue;
			}
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code8, lineStyles[1], colors[1]);
			cell.SetStyleContext(format);
			styleCache.Add(styleIndex, cell.GetCalcIndexRaw());
		}
		cell = worksheet.FetchCellOrNull(row, column, false);
		format = cell.CreateStyleContext();
		format.method_83(PermissionFlags2.Code2, lineStyles[3], colors[3]);
		format.method_83(PermissionFlags2.Code8, lineStyles[1], colors[1]);
		cell.SetStyleContext(format);
		row = area.StartRow + 1;
		column = area.StartColumn;
		styleCache = new Hashtable();
		for (; row < area.EndRow; row++)
		{
			cell = worksheet.FetchCellOrNull(row, column, false);
			int styleIndex = cell.GetCalcIndex();
			if (styleCache[styleIndex] != null)
			{
				cell.SetCalcIndex((int)styleCache[styleIndex]);
				continue;
			}
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code1, lineStyles[2], colors[2]);
			cell.SetStyleContext(format);
			styleCache.Add(styleIndex, cell.GetCalcIndexRaw());
		}
		row = area.StartRow + 1;
		column = area.EndColumn;
		styleCache = new Hashtable();
		for (; row < area.EndRow; row++)
		{
			cell = worksheet.FetchCellOrNull(row, column, false);
			int styleIndex = cell.GetCalcIndex();
			if (styleCache[styleIndex] != null)
			{
				cell.SetCalcIndex((int)styleCache[styleIndex]);
				continue;
			}
			format = cell.CreateStyleContext();
			format.method_83(PermissionFlags2.Code2, lineStyles[3], colors[3]);
			cell.SetStyleContext(format);
			styleCache.Add(styleIndex, cell.GetCalcIndexRaw());
		}
	}

	/// <summary>
	/// Sets one edge along a whole side of the range, corners included: Code8 walks the bottom row,
	/// Code1 the left column, Code2 the right column, Code4 the top row. Any other edge value
	/// matches no case and nothing changes. One cache serves the whole call because only one edge
	/// is added.
	/// </summary>
	public void SetBorder(PermissionFlags2 edge, ModifierKey lineStyle, Color color)
	{
		CellFormat5 format = null;
		CellArea2 range = area;
		Hashtable styleCache = new Hashtable();
		switch (edge)
		{
		case PermissionFlags2.Code8:
		{
			for (int column = range.StartColumn; column <= range.EndColumn; column++)
			{
				Cell cell = worksheet.FetchCellOrNull(range.EndRow, column, false);
				int styleIndex = cell.GetCalcIndex();
				if (styleCache[styleIndex] != null)
				{
					cell.SetCalcIndex((int)styleCache[styleIndex]);
					continue;
				}
				format = cell.CreateStyleContext();
				BorderFormat border = format.method_13().method_5(PermissionFlags2.Code8);
				border.method_7(lineStyle);
				border.method_3(color);
				cell.SetStyleContext(format);
				styleCache.Add(styleIndex, cell.GetCalcIndexRaw());
			}
			break;
		}
		case PermissionFlags2.Code1:
		{
			for (int row = range.StartRow; row <= range.EndRow; row++)
			{
				Cell cell = worksheet.FetchCellOrNull(row, range.StartColumn, false);
				int styleIndex = cell.GetCalcIndex();
				if (styleCache[styleIndex] != null)
				{
					cell.SetCalcIndex((int)styleCache[styleIndex]);
					continue;
				}
				format = cell.CreateStyleContext();
				BorderFormat border = format.method_13().method_5(PermissionFlags2.Code1);
				border.method_7(lineStyle);
				border.method_3(color);
				cell.SetStyleContext(format);
				styleCache.Add(styleIndex, cell.GetCalcIndexRaw());
			}
			break;
		}
		case PermissionFlags2.Code2:
		{
			for (int row = range.StartRow; row <= range.EndRow; row++)
			{
				Cell cell = worksheet.FetchCellOrNull(row, range.EndColumn, false);
				int styleIndex = cell.GetCalcIndex();
				if (styleCache[styleIndex] != null)
				{
					cell.SetCalcIndex((int)styleCache[styleIndex]);
					continue;
				}
				format = cell.CreateStyleContext();
				BorderFormat border = format.method_13().method_5(PermissionFlags2.Code2);
				border.method_7(lineStyle);
				border.method_3(color);
				cell.SetStyleContext(format);
				styleCache.Add(styleIndex, cell.GetCalcIndexRaw());
			}
			break;
		}
		case PermissionFlags2.Code4:
		{
			for (int column = range.StartColumn; column <= range.EndColumn; column++)
			{
				Cell cell = worksheet.FetchCellOrNull(range.StartRow, column, false);
				int styleIndex = cell.GetCalcIndex();
				if (styleCache[styleIndex] != null)
				{
					cell.SetCalcIndex((int)styleCache[styleIndex]);
					continue;
				}
				format = cell.CreateStyleContext();
				BorderFormat border = format.method_13().method_5(PermissionFlags2.Code4);
				border.method_7(lineStyle);
				border.method_3(color);
				cell.SetStyleContext(format);
				styleCache.Add(styleIndex, cell.GetCalcIndexRaw());
			}
			break;
		}
		}
	}

	/// <summary>
	/// Reads only the first column's raw width, whatever the other columns hold.
	/// </summary>
	public double ColumnWidth()
	{
		return worksheet.GetColumnWidthRaw(FirstColumn());
	}

	/// <summary>
	/// Ranges narrower than 16384 columns set each column in turn. A range of 16384 or more columns
	/// converts width with ColumnInfo.smethod_0, using the workbook values from method_138 and
	/// method_140. It then passes the result to worksheet.SetDefaultRowHeight instead of touching
	/// single columns.
	/// </summary>
	public void ColumnWidth(double width)
	{
		if (ColumnCount() < 16384)
		{
			CellArea2 range = area;
			for (int i = range.StartColumn; i <= range.EndColumn; i++)
			{
				worksheet.SetColumnWidth(i, width);
			}
			return;
		}
		int firstMetric = Workbook().method_7().method_138();
		int secondMetric = Workbook().method_7().method_140();
		double converted = ColumnInfo.smethod_0(width, firstMetric, secondMetric);
		worksheet.SetDefaultRowHeight(converted);
	}

	/// <summary>
	/// Reads only the first row's height.
	/// </summary>
	public double RowHeight()
	{
		return worksheet.GetRowHeight(FirstRow());
	}

	/// <summary>
	/// Accepts 0 to 409 inclusive; the test is written as !(height &lt;= 409.0) so NaN is rejected
	/// as well. Ranges of 1048576 or more rows change the sheet default through
	/// SetDefaultRowHeightPoints instead of setting each row.
	/// </summary>
	public void RowHeight(double height)
	{
		if (height < 0.0 || !(height <= 409.0))
		{
			throw new ArgumentOutOfRangeException();
		}
		if (RowCount() < 1048576)
		{
			CellArea2 range = area;
			for (int i = range.StartRow; i <= range.EndRow; i++)
			{
				worksheet.SetRowHeightInternal(i, height);
			}
		}
		else
		{
			worksheet.SetDefaultRowHeightPoints(height);
		}
	}

	/// <summary>
	/// Copies bounds and name but keeps this range's own worksheet, and does not register the name
	/// with the workbook.
	/// </summary>
	internal void Assign(CellRange2 other)
	{
		area = other.area;
		name = other.name;
	}

	/// <summary>
	/// Moves a column's ColumnInfo entry: the entry at fromColumn is removed and its settings are
	/// applied to the entry at toColumn through method_15. When fromColumn has no entry, any entry
	/// at toColumn is removed, so the target ends up matching the empty source instead of keeping
	/// its old settings.
	/// </summary>
	private void MoveColumnInfo(int fromColumn, int toColumn)
	{
		int index = worksheet.ColumnCollection().method_13(fromColumn);
		if (index != -1)
		{
			ColumnInfo info = worksheet.ColumnCollection().method_8(index);
			worksheet.ColumnCollection().RemoveAt(index);
			worksheet.ColumnCollection().method_11(toColumn).method_15(info);
		}
		else
		{
			index = worksheet.ColumnCollection().method_13(toColumn);
			if (index != -1)
			{
				worksheet.ColumnCollection().RemoveAt(index);
			}
		}
	}

	/// <summary>
	/// Row counterpart of MoveColumnInfo: the record at fromRow is removed and copied onto the row
	/// at toRow through method_55, or the toRow record is removed when fromRow has none.
	/// </summary>
	private void MoveRowInfo(int fromRow, int toRow)
	{
		int index = worksheet.Rows().FindRowIndex(fromRow);
		if (index != -1)
		{
			Row2 row = worksheet.Rows().GetRow(index);
			worksheet.Rows().RemoveRowAt(index);
			worksheet.Rows().FindOrInsertRow(toRow, false, true).method_55(row);
		}
		else
		{
			index = worksheet.Rows().FindRowIndex(toRow);
			if (index != -1)
			{
				worksheet.Rows().RemoveRowAt(index);
			}
		}
	}

	/// <summary>
	/// Moves the cell at offset (rowOffset, columnOffset) inside the area to the same offset from
	/// (targetRow, targetColumn). The source's shared formula is reset and the source is removed
	/// from its row before the copy. A copied formula is then rewritten by CellUtil.smethod_33
	/// against the old area and new origin. With no source cell, the target position is removed so
	/// it keeps no stale content.
	/// </summary>
	private void MoveCell(int rowOffset, int columnOffset, int targetRow, int targetColumn)
	{
		Cell source = worksheet.GetOrCreateCell(area.StartRow + rowOffset, area.StartColumn + columnOffset);
		if (source != null)
		{
			source.ResetSharedFormula();
			worksheet.Rows().RemoveCell(source.GetRow(), source.GetColumn());
			Cell target = worksheet.FetchCellOrNull(targetRow + rowOffset, (short)(targetColumn + columnOffset), false);
			target.CopyFromCellInternal(source);
			if (target.HasFormula())
			{
				byte[] formula = target.GetFormulaBytes();
				CellUtil.smethod_33(area, targetRow, targetColumn, worksheet.GetEntry(), true, formula, -1, -1);
				target.SetFormulaBytes(formula);
			}
		}
		else
		{
			worksheet.Rows().RemoveCell(targetRow + rowOffset, targetColumn + columnOffset);
		}
	}

	/// <summary>
	/// Moves the contents so the top-left lands at (row, column), keeping the size, then updates
	/// formulas, shape formulas, comments, merges, the bounds and the registered name, in that
	/// order. Moving onto the current origin does nothing. The order matters: the formula and
	/// comment updates read the old bounds through area and Area(), which are replaced only near
	/// the end.
	/// </summary>
	public void MoveTo(int row, int column)
	{
		if (row == area.StartRow && column == area.StartColumn)
		{
			return;
		}
		worksheet.Workbook().method_34().method_11();
		// Built only to know the target's end row and end column for the formula scan below.
		CellRange2 target = new CellRange2(row, column, RowCount(), ColumnCount(), worksheet);
		bool overlapping = false;
		int rowCount = RowCount();
		int columnCount = ColumnCount();
		// A range exactly 65536 rows tall also moves its column records. Moving right walks from
		// the last column so nothing is overwritten before it moves: columns 2–4 going to 3–5 run
		// 4→5, 3→4, 2→3, where left-to-right would overwrite column 3 first.
		if (RowCount() == 65536)
		{
			if (area.StartColumn < column)
			{
				for (int i = columnCount - 1; i >= 0; i--)
				{
					MoveColumnInfo(area.StartColumn + i, column + i);
				}
			}
			else
			{
				for (int i = 0; i < columnCount; i++)
				{
					MoveColumnInfo(area.StartColumn + i, column + i);
				}
			}
		}
		// Likewise a range exactly 256 columns wide moves its row records, from the bottom row up
		// when moving down.
		if (ColumnCount() == 256)
		{
			if (area.StartRow < row)
			{
				for (int j = rowCount - 1; j >= 0; j--)
				{
					MoveRowInfo(area.StartRow + j, row + j);
				}
			}
			else
			{
				for (int j = 0; j < rowCount; j++)
				{
					MoveRowInfo(area.StartRow + j, row + j);
				}
			}
		}
		// The new origin lies inside the old area and below or to the right of the old origin, so
		// cells are moved from the bottom-right corner backwards. Moving rows 0–2 to row 1 moves
		// row 2 to 3 before row 1 to 2. Other targets use forward order.
		if ((row > area.StartRow && row <= area.EndRow && column >= area.StartColumn && column <= area.EndColumn) || (row >= area.StartRow && row <= area.EndRow && column > area.StartColumn && column <= area.EndColumn))
		{
			overlapping = true;
			for (int r = rowCount - 1; r >= 0; r--)
			{
				for (int c = columnCount - 1; c >= 0; c--)
				{
					MoveCell(r, c, row, column);
				}
			}
		}
		if (!overlapping)
		{
			for (int r = 0; r < rowCount; r++)
			{
				for (int c = 0; c < columnCount; c++)
				{
					MoveCell(r, c, row, column);
				}
			}
		}
		// Passes every formula cell outside the target block through CellUtil.smethod_33 with the
		// old area and new origin; cells inside the target were already rewritten by MoveCell.
		// Array-formula cells get RefreshSharedFormula first, and shared-formula masters keep
		// their bytes.
		for (int m = 0; m < worksheet.Rows().Count; m++)
		{
			Row2 currentRow = worksheet.Rows().GetRow(m);
			for (int n = 0; n < currentRow.method_0(); n++)
			{
				Cell cell = currentRow.method_8(n);
				if (!cell.HasFormula())
				{
					continue;
				}
				if (cell.GetRow() < row || cell.GetRow() > target.area.EndRow || cell.GetColumn() < column || cell.GetColumn() > target.area.EndColumn)
				{
					if (cell.IsArrayFormula())
					{
						cell.RefreshSharedFormula();
					}
					if (!cell.IsSharedFormulaMaster())
					{
						byte[] formula = cell.GetFormulaBytes();
						CellUtil.smethod_33(area, row, column, worksheet.GetEntry(), true, formula, -1, -1);
						cell.SetFormulaBytes(formula);
					}
				}
			}
		}
		// Shape formulas from method_7().method_13() get the same smethod_33 rewrite; shapes with
		// no formula bytes are skipped.
		Worksheet4 entry = worksheet.GetEntry();
		ShapeCollection shapes = entry.method_7().method_13();
		for (int k = 0; k < shapes.Count; k++)
		{
			CellFormula2 shape = shapes.method_9(k);
			byte[] shapeFormula = shape.method_2();
			if (shapeFormula != null)
			{
				CellUtil.smethod_33(area, row, column, worksheet.GetEntry(), true, shapeFormula, -1, -1);
				shape.method_3(shapeFormula);
			}
		}
		// Each comment entry inside the old area moves by its offset within the range, and the
		// object from get_Comment then moves by the same amount, keeping its position relative to
		// the cell. An entry at row 5 whose comment has method_88 at 4, moved from origin row 5 to
		// 10, ends at row 10 with method_88 at 9.
		for (int k = 0; k < entry.method_9().Count; k++)
		{
			WorksheetCell comment = entry.method_9().method_7(k);
			if (comment.get_Row() < Area().StartRow || comment.get_Row() > Area().EndRow || comment.get_Column() < Area().StartColumn || comment.get_Column() > Area().EndColumn)
			{
				continue;
			}
			int rowDelta = comment.get_Row() - Area().StartRow;
			int columnDelta = comment.get_Column() - Area().StartColumn;
			int oldRow = comment.get_Row();
			int oldColumn = comment.get_Column();
			comment.set_Row(row + rowDelta);
			comment.set_Column(column + columnDelta);
			rowDelta = comment.get_Comment().method_88() - oldRow;
			columnDelta = comment.get_Comment().method_92() - oldColumn;
			comment.get_Comment().method_89(comment.get_Row() + rowDelta);
			comment.get_Comment().method_93(comment.get_Column() + columnDelta);
		}
		// The merge collection shifts its merges from the old area before area itself changes.
		worksheet.MergeCollection().method_22(area, rowCount, columnCount, row, column);
		// Only now are the bounds replaced, with the size taken from the counts read at the start.
		area = default(CellArea2);
		area.StartRow = row;
		area.StartColumn = column;
		area.EndRow = row + rowCount - 1;
		area.EndColumn = column + columnCount - 1;
		// Re-registers the name so the workbook entry follows the new bounds; this needs area
		// already updated, since Name passes area along.
		if (name != null)
		{
			Name(name);
		}
	}

	/// <summary>
	/// Copies whole cells from source into this range, limited to the common size: a 5×3 source
	/// into a 2×10 target copies 2×3. Source method_64 entries are carried over first when the
	/// source sheet has any. A missing source cell clears the content of the matching target cell
	/// instead of leaving it.
	/// </summary>
	public void PasteCells(CellRange2 source)
	{
		Workbook().method_8().method_11();
		if (source.worksheet.GetEntry().method_64().Count != 0)
		{
			worksheet.GetEntry().method_64().method_17(source.worksheet.GetEntry().method_64(), source.Area(), Area());
		}
		CellArea2 sourceArea = source.area;
		CellArea2 targetArea = area;
		int rowCount = sourceArea.EndRow - sourceArea.StartRow + 1;
		int columnCount = sourceArea.EndColumn - sourceArea.StartColumn + 1;
		int targetRowCount = targetArea.EndRow - targetArea.StartRow + 1;
		int targetColumnCount = targetArea.EndColumn - targetArea.StartColumn + 1;
		if (rowCount > targetRowCount)
		{
			rowCount = targetRowCount;
		}
		if (columnCount > targetColumnCount)
		{
			columnCount = targetColumnCount;
		}
		bool overlapping = false;
		// Same sheet with the target origin below the source origin and within the copied span:
		// the copy runs from the bottom-right backwards so each source cell is read before it can
		// be overwritten.
		if (source.worksheet == worksheet && targetArea.StartRow > sourceArea.StartRow && targetArea.StartRow <= sourceArea.StartRow + rowCount && targetArea.StartColumn >= sourceArea.StartColumn && targetArea.StartColumn <= sourceArea.StartColumn + columnCount)
		{
			overlapping = true;
			for (int i = rowCount - 1; i >= 0; i--)
			{
				for (int j = columnCount - 1; j >= 0; j--)
				{
					Cell sourceCell = source.worksheet.GetOrCreateCell(sourceArea.StartRow + i, sourceArea.StartColumn + j);
					if (sourceCell != null)
					{
						worksheet.FetchCellOrNull(targetArea.StartRow + i, targetArea.StartColumn + j, false).CopyFromCell(sourceCell);
						continue;
					}
					Cell targetCell = worksheet.GetOrCreateCell(targetArea.StartRow + i, targetArea.StartColumn + j);
					if (targetCell != null)
					{
						targetCell.ClearContent();
					}
				}
			}
		}
		if (!overlapping)
		{
			for (int k = 0; k < rowCount; k++)
			{
				for (int l = 0; l < columnCount; l++)
				{
					Cell sourceCell = source.worksheet.GetOrCreateCell(sourceArea.StartRow + k, sourceArea.StartColumn + l);
					if (sourceCell != null)
					{
						worksheet.FetchCellOrNull(targetArea.StartRow + k, targetArea.StartColumn + l, false).CopyFromCell(sourceCell);
						continue;
					}
					Cell targetCell = worksheet.GetOrCreateCell(targetArea.StartRow + k, targetArea.StartColumn + l);
					if (targetCell != null)
					{
						targetCell.ClearContent();
					}
				}
			}
			// Lets tables with a header row in the target refresh their column names; this call is
			// made only on the forward path.
			RefreshShapesIn(targetArea);
		}
	}

	/// <summary>
	/// Same clamping, overlap order and clearing as PasteCells, but writes only values. A cell
	/// whose GetValueType is Kind5 passes its display text to vmethod_1, and any other cell passes
	/// GetRawOrValue to SetObjectValue. This method copies no styles and no sheet collections.
	/// </summary>
	public void PasteValues(CellRange2 source)
	{
		CellArea2 sourceArea = source.area;
		CellArea2 targetArea = area;
		int rowCount = sourceArea.EndRow - sourceArea.StartRow + 1;
		int columnCount = sourceArea.EndColumn - sourceArea.StartColumn + 1;
		int targetRowCount = targetArea.EndRow - targetArea.StartRow + 1;
		int targetColumnCount = targetArea.EndColumn - targetArea.StartColumn + 1;
		if (rowCount > targetRowCount)
		{
			rowCount = targetRowCount;
		}
		if (columnCount > targetColumnCount)
		{
			columnCount = targetColumnCount;
		}
		bool overlapping = false;
		if (source.worksheet == worksheet && targetArea.StartRow > sourceArea.StartRow && targetArea.StartRow <= sourceArea.StartRow + rowCount && targetArea.StartColumn >= sourceArea.StartColumn && targetArea.StartColumn <= sourceArea.StartColumn + columnCount)
		{
			overlapping = true;
			for (int i = rowCount - 1; i >= 0; i--)
			{
				for (int j = columnCount - 1; j >= 0; j--)
				{
					Cell sourceCell = source.worksheet.GetOrCreateCell(sourceArea.StartRow + i, sourceArea.StartColumn + j);
					if (sourceCell != null)
					{
						if (sourceCell.GetValueType() == CellValueType.Kind5)
						{
							worksheet.FetchCellOrNull(targetArea.StartRow + i, targetArea.StartColumn + j, false).vmethod_1(sourceCell.GetDisplayText());
						}
						else
						{
							worksheet.FetchCellOrNull(targetArea.StartRow + i, targetArea.StartColumn + j, false).SetObjectValue(sourceCell.GetRawOrValue());
						}
						continue;
					}
					Cell targetCell = worksheet.GetOrCreateCell(targetArea.StartRow + i, targetArea.StartColumn + j);
					if (targetCell != null)
					{
						targetCell.ClearContent();
					}
				}
			}
		}
		if (!overlapping)
		{
			for (int k = 0; k < rowCount; k++)
			{
				for (int l = 0; l < columnCount; l++)
				{
					Cell sourceCell = source.worksheet.GetOrCreateCell(sourceArea.StartRow + k, sourceArea.StartColumn + l);
					if (sourceCell != null)
					{
						if (sourceCell.GetValueType() == CellValueType.Kind5)
						{
							worksheet.FetchCellOrNull(targetArea.StartRow + k, targetArea.StartColumn + l, false).vmethod_1(sourceCell.GetDisplayText());
						}
						else
						{
							worksheet.FetchCellOrNull(targetArea.StartRow + k, targetArea.StartColumn + l, false).SetObjectValue(sourceCell.GetRawOrValue());
						}
						continue;
					}
					Cell targetCell = worksheet.GetOrCreateCell(targetArea.StartRow + k, targetArea.StartColumn + l);
					if (targetCell != null)
					{
						targetCell.ClearContent();
					}
				}
			}
			RefreshShapesIn(targetArea);
		}
	}

	/// <summary>
	/// Walks the list objects from Workbook().method_50() and asks those with a header row to
	/// RefreshColumnNames when the top row lies within the range's rows and the columns overlap the
	/// range's columns. A table whose top row is outside those rows is left alone even if its body
	/// overlaps.
	/// </summary>
	internal void RefreshShapesIn(CellArea2 range)
	{
		foreach (ListObject2 table in Workbook().method_50())
		{
			if (table.HasHeaderRow() && table.GetTop() >= range.StartRow && table.GetTop() <= range.EndRow && table.GetLeft() <= range.EndColumn && table.GetRight() >= range.StartColumn)
			{
				table.RefreshColumnNames();
			}
		}
	}

	/// <summary>
	/// Copies formatting rather than content: styles cell by cell, merges, method_165 entries and,
	/// for full spans, column or row records. Sizes are clamped as in PasteCells.
	/// </summary>
	public void PasteRange(CellRange2 source)
	{
		CopyContext context = new CopyContext(false, PasteFlags.Flag4);
		CellArea2 sourceArea = source.area;
		CellArea2 targetArea = area;
		int rowCount = sourceArea.EndRow - sourceArea.StartRow + 1;
		int columnCount = sourceArea.EndColumn - sourceArea.StartColumn + 1;
		int targetRowCount = targetArea.EndRow - targetArea.StartRow + 1;
		int targetColumnCount = targetArea.EndColumn - targetArea.StartColumn + 1;
		if (rowCount > targetRowCount)
		{
			rowCount = targetRowCount;
		}
		if (columnCount > targetColumnCount)
		{
			columnCount = targetColumnCount;
		}
		// A copy exactly 65536 rows tall first drops the target columns' records, then places each
		// source column's record shifted by the distance between the two start columns. With
		// source start 2 and target start 10, source column 5 lands on column 13. This source loop
		// covers the whole source width, not the clamped one.
		if (rowCount == 65536)
		{
			for (int k = targetArea.StartColumn; k < targetArea.StartColumn + columnCount; k++)
			{
				int index = worksheet.ColumnCollection().method_13(k);
				if (index != -1)
				{
					worksheet.ColumnCollection().RemoveAt(index);
				}
			}
			for (int l = sourceArea.StartColumn; l <= sourceArea.EndColumn; l++)
			{
				int sourceIndex = source.worksheet.ColumnCollection().method_13(l);
				if (sourceIndex != -1)
				{
					ColumnInfo info = source.worksheet.ColumnCollection().method_8(sourceIndex);
					worksheet.ColumnCollection().method_11(info.method_0() + targetArea.StartColumn - sourceArea.StartColumn).method_15(info);
				}
			}
		}
		// Same for rows when the copy is exactly 256 columns wide, using each row's int_1 as its
		// row number.
		if (columnCount == 256)
		{
			for (int m = targetArea.StartRow; m < targetArea.StartRow + rowCount; m++)
			{
				int index = worksheet.Rows().FindRowIndex(m);
				if (index != -1)
				{
					worksheet.Rows().RemoveRowAt(index);
				}
			}
			for (int n = sourceArea.StartRow; n <= sourceArea.EndRow; n++)
			{
				int sourceIndex = source.worksheet.Rows().FindRowIndex(n);
				if (sourceIndex != -1)
				{
					Row2 sourceRow = source.worksheet.Rows().GetRow(sourceIndex);
					worksheet.Rows().FindOrInsertRow(sourceRow.int_1 + targetArea.StartRow - sourceArea.StartRow, false, true).method_55(sourceRow);
				}
			}
		}
		// Equal indexes are skipped only within one workbook. Across workbooks the source style is
		// looked up through the source workbook's method_98 and set as a style context.
		bool sameWorkbook = worksheet.Workbook() == source.worksheet.Workbook();
		for (int i = 0; i < rowCount; i++)
		{
			for (int j = 0; j < columnCount; j++)
			{
				int sourceStyle = source.GetPasteStyleIndex(sourceArea.StartRow + i, sourceArea.StartColumn + j);
				int targetStyle = worksheet.GetCellStyleIndex(targetArea.StartRow + i, targetArea.StartColumn + j);
				if (sourceStyle == targetStyle && sameWorkbook)
				{
					continue;
				}
				// Pairs where both indexes are −1 or 15 are skipped. Otherwise, within one
				// workbook, the source index is written directly, which can also put −1 or 15 onto
				// a target that had another style.
				if ((sourceStyle != -1 && sourceStyle != 15) || (targetStyle != -1 && targetStyle != 15))
				{
					Cell cell = worksheet.FetchCellOrNull(targetArea.StartRow + i, targetArea.StartColumn + j, false);
					if (!sameWorkbook && sourceStyle != -1 && sourceStyle != 15)
					{
						cell.SetStyleContext(source.worksheet.Workbook().method_98(sourceStyle));
					}
					else
					{
						cell.SetCalcIndex(sourceStyle);
					}
				}
			}
		}
		CopyMerges(source, false);
		if (source.worksheet.GetEntry().method_165().Count != 0)
		{
			worksheet.GetEntry().method_165().method_3(source.worksheet.GetEntry().method_165(), source.area, area, context, false);
		}
	}

	/// <summary>
	/// Called on the source range, so area and worksheet here belong to the source. Returns the
	/// cell's style index, except on the range's first row when that row is not sheet row 0. There,
	/// if the cell's top edge is Code0 and the cell above has a calc index and a non-Code0 bottom
	/// edge, a format copy takes that bottom edge's style and class2360_0 as its top edge. The
	/// index method_110().method_6 gives the copy is returned, so the line the cell above draws
	/// goes with the pasted first row.
	/// </summary>
	private int GetPasteStyleIndex(int row, int column)
	{
		Workbook3 workbook = worksheet.Workbook();
		int styleIndex = worksheet.GetCellStyleIndex(row, column);
		CellFormat5 format = workbook.method_127();
		CellFormat5 adjusted = null;
		// Both −1 and 15 fall back to the workbook's method_127 format.
		if (styleIndex != -1 && styleIndex != 15)
		{
			format = workbook.method_110().method_0(styleIndex);
		}
		Cell cellAbove = null;
		if (row == area.StartRow && row != 0 && format.method_13().method_5(PermissionFlags2.Code4).method_6() == ModifierKey.Code0)
		{
			cellAbove = worksheet.GetOrCreateCell(row - 1, column);
			if (cellAbove != null && cellAbove.HasCalcIndex())
			{
				CellFormat5 aboveFormat = cellAbove.CreateStyleContext();
				if (aboveFormat.method_13().method_5(PermissionFlags2.Code8).method_6() != ModifierKey.Code0)
				{
					if (adjusted == null)
					{
						adjusted = new CellFormat5(workbook);
						adjusted.method_22(format);
					}
					BorderFormat topBorder = adjusted.method_13().method_5(PermissionFlags2.Code4);
					topBorder.method_7(aboveFormat.method_13().method_5(PermissionFlags2.Code8).method_6());
					topBorder.class2360_0.method_30(aboveFormat.method_13().method_5(PermissionFlags2.Code8).class2360_0);
				}
			}
		}
		if (adjusted != null)
		{
			styleIndex = workbook.method_110().method_6(adjusted);
		}
		return styleIndex;
	}

	/// <summary>
	/// First removes each merge on this sheet lying wholly inside the target, stepping i back after
	/// a removal so the entry that slid into slot i is still checked. Then each source merge lying
	/// wholly inside the source is added at the same offset from the target origin, or transposed:
	/// a 1×3 merge at offset (1,0) becomes a 3×1 merge at offset (0,1). The source count is read
	/// once, so merges added to the same sheet during the loop are not revisited.
	/// </summary>
	private void CopyMerges(CellRange2 source, bool transpose)
	{
		CellArea2 targetArea = Area();
		CellArea2 sourceArea = source.Area();
		for (int i = 0; i < worksheet.MergeCollection().Count; i++)
		{
			CellArea2 merge = worksheet.MergeCollection().method_0(i);
			if (merge.StartRow >= targetArea.StartRow && merge.EndRow <= targetArea.EndRow && merge.StartColumn >= targetArea.StartColumn && merge.EndColumn <= targetArea.EndColumn)
			{
				worksheet.MergeCollection().RemoveAt(i);
				i--;
			}
		}
		int count = source.worksheet.MergeCollection().Count;
		for (int j = 0; j < count; j++)
		{
			CellArea2 merge = source.worksheet.MergeCollection().method_0(j);
			if (merge.StartRow < sourceArea.StartRow || merge.EndRow > sourceArea.EndRow || merge.StartColumn < sourceArea.StartColumn || merge.EndColumn > sourceArea.EndColumn)
			{
				continue;
			}
			int rowOffset = merge.StartRow - sourceArea.StartRow;
			int columnOffset = merge.StartColumn - sourceArea.StartColumn;
			int mergeRows = merge.EndRow - merge.StartRow + 1;
			int mergeColumns = merge.EndColumn - merge.StartColumn + 1;
			if (transpose)
			{
				CellArea2 transposed = default(CellArea2);
				transposed.StartRow = targetArea.StartRow + columnOffset;
				transposed.EndRow = transposed.StartRow + mergeColumns - 1;
				transposed.StartColumn = targetArea.StartColumn + rowOffset;
				transposed.EndColumn = transposed.StartColumn + mergeRows - 1;
				worksheet.MergeCollection().method_1(transposed);
				continue;
			}
			CellArea2 moved = default(CellArea2);
			moved.StartRow = targetArea.StartRow + rowOffset;
			moved.EndRow = moved.StartRow + mergeRows - 1;
			moved.StartColumn = targetArea.StartColumn + columnOffset;
			moved.EndColumn = moved.StartColumn + mergeColumns - 1;
			worksheet.MergeCollection().method_1(moved);
		}
	}

	/// <summary>
	/// Fills with MeasureUnit.Item0, which copies no row heights or column widths.
	/// </summary>
	public void Fill(CellRange2 source, FilterState state)
	{
		Fill(source, state, MeasureUnit.Item0);
	}

	/// <summary>
	/// When the target is several columns wide and the source one column, FillCore runs once per
	/// target column with area narrowed to that column. Target columns 3–5 become 3–3, 4–4 and 5–5
	/// in turn before the bounds are restored. If FillCore throws, area stays narrowed.
	/// </summary>
	public void Fill(CellRange2 source, FilterState state, MeasureUnit unit)
	{
		if (ColumnCount() != 1 && source.ColumnCount() == 1)
		{
			int firstColumn = FirstColumn();
			int columnCount = ColumnCount();
			for (int i = 0; i < columnCount; i++)
			{
				area.StartColumn = (area.EndColumn = i + firstColumn);
				FillCore(source, state, unit);
			}
			area.StartColumn = firstColumn;
			area.EndColumn = firstColumn + columnCount - 1;
		}
		else
		{
			FillCore(source, state, unit);
		}
	}

	/// <summary>
	/// Copies sizes according to unit, then cells according to the filter mode of state, then per
	/// mode merges, comments and other sheet collections, and finally conditional formats. IsDirty
	/// acts as a transpose switch throughout: it picks the transposed cell copy and is passed as
	/// the transpose flag to CopyMerges and as the last argument to most collection copies.
	/// IsActive makes a missing source cell leave its target alone instead of notifying it with
	/// null.
	/// </summary>
	private void FillCore(CellRange2 source, FilterState state, MeasureUnit unit)
	{
		Worksheet3 sourceSheet = source.worksheet;
		switch (unit)
		{
		// Any unit other than Item0, Item1 and Item2 copies both heights and widths; Item1 copies
		// heights only, Item2 widths only, and Item0 neither.
		default:
			for (int sourceRow = source.Area().StartRow; sourceRow <= source.Area().EndRow; sourceRow++)
			{
				int offset = sourceRow - source.Area().StartRow;
				double sourceHeight = sourceSheet.GetRowHeight(sourceRow);
				double targetHeight = worksheet.GetRowHeight(Area().StartRow + offset);
				// A target row is skipped when its height is 0 and its row's method_36 is true.
				// Otherwise its height is set whenever it differs at all from the source, since
				// double.Epsilon is the smallest positive double.
				if (targetHeight != 0.0 || !worksheet.Rows().GetOrCreateRow(Area().StartRow + offset).method_36())
				{
					if (Math.Abs(sourceHeight - targetHeight) > double.Epsilon)
					{
						worksheet.SetRowHeightInternal(Area().StartRow + offset, sourceHeight);
					}
				}
			}
			for (int sourceColumn = source.Area().StartColumn; sourceColumn <= source.Area().EndColumn; sourceColumn++)
			{
				int offset = sourceColumn - source.Area().StartColumn;
				double sourceWidth = sourceSheet.GetColumnWidthRaw(sourceColumn);
				double targetWidth = worksheet.GetColumnWidthRaw(Area().StartColumn + offset);
				if (targetWidth != 0.0 || !worksheet.ColumnCollection().method_11(Area().StartColumn + offset).method_11())
				{
					if (Math.Abs(sourceWidth - targetWidth) > double.Epsilon)
					{
						worksheet.SetColumnWidth(Area().StartColumn + offset, sourceWidth);
					}
				}
			}
			break;
		case MeasureUnit.Item1:
			for (int sourceRow = source.Area().StartRow; sourceRow <= source.Area().EndRow; sourceRow++)
			{
				int offset = sourceRow - source.Area().StartRow;
				double sourceHeight = sourceSheet.GetRowHeight(sourceRow);
				double targetHeight = worksheet.GetRowHeight(Area().StartRow + offset);
				if (targetHeight != 0.0 || !worksheet.Rows().GetOrCreateRow(Area().StartRow + offset).method_36())
				{
					if (Math.Abs(sourceHeight - targetHeight) > double.Epsilon)
					{
						worksheet.SetRowHeightInternal(Area().StartRow + offset, sourceHeight);
					}
				}
			}
			break;
		case MeasureUnit.Item2:
		{
			for (int sourceColumn = source.Area().StartColumn; sourceColumn <= source.Area().EndColumn; sourceColumn++)
			{
				int offset = sourceColumn - source.Area().StartColumn;
				double sourceWidth = sourceSheet.GetColumnWidthRaw(sourceColumn);
				double targetWidth = worksheet.GetColumnWidthRaw(Area().StartColumn + offset);
				if (targetWidth != 0.0 || !worksheet.ColumnCollection().method_11(Area().StartColumn + offset).method_11())
				{
					if (Math.Abs(sourceWidth - targetWidth) > double.Epsilon)
					{
						worksheet.SetColumnWidth(Area().StartColumn + offset, sourceWidth);
					}
				}
			}
			break;
		}
		case MeasureUnit.Item0:
			break;
		}
		CopyContext context = new CopyContext(false);
		// These modes copy cell content through NotifyChanged; other modes go straight to the
		// collection copies further down.
		switch (state.GetFilterMode())
		{
		case FilterMode2.Mode0:
		case FilterMode2.Mode1:
		case FilterMode2.Mode4:
		case FilterMode2.Mode5:
		case FilterMode2.Mode6:
		case FilterMode2.Mode8:
		case FilterMode2.Mode9:
		case FilterMode2.Mode13:
		{
			// Transposed copy: source offset (i, j) lands at target offset (j, i), so a source
			// cell one row down and two columns right ends two rows down and one column right.
			if (state.IsDirty())
			{
				int transposeRows = source.Area().EndRow - source.Area().StartRow + 1;
				int transposeColumns = source.Area().EndColumn - source.Area().StartColumn + 1;
				for (int i = 0; i < transposeRows; i++)
				{
					Row2 sourceRow = source.worksheet.GetOrCreateRow(i + source.Area().StartRow);
					if (sourceRow == null)
					{
						if (state.IsActive())
						{
							continue;
						}
						for (int j = 0; j < transposeColumns; j++)
						{
							Cell targetCell = worksheet.GetOrCreateCell(j + Area().StartRow, i + Area().StartColumn);
							if (targetCell != null)
							{
								targetCell.NotifyChanged(null, state.GetFilterMode());
							}
						}
						continue;
					}
					for (int j = 0; j < transposeColumns; j++)
					{
						Cell sourceCell = sourceRow.method_18(j + source.Area().StartColumn);
						if (sourceCell != null || !state.IsActive())
						{
							if (sourceCell == null)
							{
								if (!state.IsActive())
								{
									Cell targetCell = worksheet.GetOrCreateCell(j + Area().StartRow, i + Area().StartColumn);
									if (targetCell != null)
									{
										targetCell.NotifyChanged(sourceCell, state.GetFilterMode());
									}
								}
							}
							else
							{
								worksheet.FetchCellOrNull(j + Area().StartRow, i + Area().StartColumn, false).NotifyChanged(sourceCell, state.GetFilterMode());
							}
						}
					}
				}
				break;
			}
			int rowCount = source.Area().EndRow - source.Area().StartRow + 1;
			int columnCount = source.Area().EndColumn - source.Area().StartColumn + 1;
			// On the same sheet with overlapping areas, cells inside the overlap are first copied
			// into new Cell objects so writing the target cannot change a source before it is
			// read. Cells outside the overlap are used directly. RangeShifter.smethod_6 must yield
			// a CellArea2 for this path; any other result falls through to the general path.
			if (worksheet == sourceSheet)
			{
				if (RangeShifter.smethod_6(source.Area(), Area()) is CellArea2 overlap)
				{
					Cell[][] snapshot = new Cell[rowCount][];
					for (int i = 0; i < rowCount; i++)
					{
						Row2 sourceRow = source.worksheet.GetOrCreateRow(i + source.Area().StartRow);
						if (sourceRow == null)
						{
							continue;
						}
						snapshot[i] = new Cell[columnCount];
						for (int j = 0; j < columnCount; j++)
						{
							Cell sourceCell = sourceRow.method_18(j + source.Area().StartColumn);
							if (sourceCell != null)
							{
								if (sourceCell.GetRow() >= overlap.StartRow && sourceCell.GetRow() <= overlap.EndRow && sourceCell.GetColumn() >= overlap.StartColumn && sourceCell.GetColumn() <= overlap.EndColumn)
								{
									Cell copy = new Cell(sourceCell.GetRow(), (short)sourceCell.GetColumn(), source.worksheet);
									copy.CopyFromCellInternal(sourceCell);
									snapshot[i][j] = copy;
								}
								else
								{
									snapshot[i][j] = sourceCell;
								}
							}
						}
					}
					// Writes from the snapshot; a null snapshot row stands for a missing source
					// row and only notifies existing target cells. The break that follows leaves
					// the switch, skipping CollectMergedCells and the merged-cell check.
					for (int i = 0; i < rowCount; i++)
					{
						if (snapshot[i] == null)
						{
							if (state.IsActive())
							{
								continue;
							}
							Row2 targetRow = worksheet.GetOrCreateRow(i + Area().StartRow);
							if (targetRow != null)
							{
								for (int j = 0; j < columnCount; j++)
								{
									Cell targetCell = targetRow.method_18(j + Area().StartColumn);
									if (targetCell != null)
									{
										targetCell.NotifyChanged(null, state.GetFilterMode());
									}
								}
							}
						}
						else
						{
							for (int j = 0; j < columnCount; j++)
							{
								if (snapshot[i][j] == null)
								{
									if (!state.IsActive())
									{
										Cell targetCell = worksheet.GetOrCreateCell(i + Area().StartRow, j + Area().StartColumn);
										if (targetCell != null)
										{
											targetCell.NotifyChanged(null, state.GetFilterMode());
										}
									}
								}
								else
								{
									worksheet.FetchCellOrNull(i + Area().StartRow, j + Area().StartColumn, false).NotifyChanged(snapshot[i][j], state.GetFilterMode());
								}
							}
						}
					}
					break;
				}
			}
			// Records target cells covered by source merges that reach outside the source, so the
			// loop below leaves them unchanged.
			CollectMergedCells(source);
			for (int i = 0; i < rowCount; i++)
			{
				Row2 sourceRow = source.worksheet.GetOrCreateRow(i + source.Area().StartRow);
				if (sourceRow == null)
				{
					if (state.IsActive())
					{
						continue;
					}
					Row2 targetRow = worksheet.GetOrCreateRow(i + Area().StartRow);
					if (targetRow == null)
					{
						continue;
					}
					for (int j = 0; j < columnCount; j++)
					{
						Cell targetCell = targetRow.method_18(j + Area().StartColumn);
						if (targetCell != null)
						{
							targetCell.NotifyChanged(null, state.GetFilterMode());
						}
					}
					continue;
				}
				for (int j = 0; j < columnCount; j++)
				{
					Cell sourceCell = sourceRow.method_18(j + source.Area().StartColumn);
					if (sourceCell != null)
					{
						// The shared formula of each source cell is reset before its content is
						// passed to the target.
						sourceCell.ResetSharedFormula();
					}
					if (sourceCell == null)
					{
						if (state.IsActive())
						{
							continue;
						}
						Cell targetCell = worksheet.GetOrCreateCell(i + Area().StartRow, j + Area().StartColumn);
						if (targetCell != null)
						{
							targetCell.NotifyChanged(sourceCell, state.GetFilterMode());
						}
					}
					else
					{
						Cell targetCell = worksheet.FetchCellOrNull(i + Area().StartRow, j + Area().StartColumn, false);
						// A target recorded by CollectMergedCells, in this fill or an earlier one,
						// is skipped; only row and column are compared.
						bool notMerged = true;
						foreach (object[] item in mergedCells)
						{
							if (targetCell.GetRow() == (int)item[0] && targetCell.GetColumn() == (int)item[1])
							{
								notMerged = false;
								break;
							}
						}
						if (notMerged)
						{
							targetCell.NotifyChanged(sourceCell, state.GetFilterMode());
						}
					}
				}
			}
			break;
		}
		}
		// Follow-up copies, each with its own mode list; Mode0 and Mode1 appear in every list and
		// so get all of them.
		switch (state.GetFilterMode())
		{
		case FilterMode2.Mode0:
		case FilterMode2.Mode1:
		case FilterMode2.Mode4:
		case FilterMode2.Mode12:
			CopyMerges(source, state.IsDirty());
			break;
		}
		switch (state.GetFilterMode())
		{
		case FilterMode2.Mode0:
		case FilterMode2.Mode1:
		case FilterMode2.Mode11:
			worksheet.GetEntry().method_165().method_3(source.worksheet.GetEntry().method_165(), source.Area(), Area(), context, state.IsDirty());
			break;
		}
		switch (state.GetFilterMode())
		{
		case FilterMode2.Mode0:
		case FilterMode2.Mode1:
		case FilterMode2.Mode3:
			worksheet.GetEntry().method_9().method_15(source, this, state.IsDirty());
			break;
		}
		switch (state.GetFilterMode())
		{
		case FilterMode2.Mode0:
		case FilterMode2.Mode1:
		case FilterMode2.Mode7:
			worksheet.GetEntry().method_129().method_13(source.worksheet.GetEntry().method_129(), source.Area(), Area(), context, state.IsDirty());
			break;
		}
		switch (state.GetFilterMode())
		{
		case FilterMode2.Mode0:
		case FilterMode2.Mode1:
		case FilterMode2.Mode10:
			// The method_119 collection is copied only for a non-transposed fill and only when the
			// source has entries.
			if (source.worksheet.GetEntry().method_119().Count != 0 && !state.IsDirty())
			{
				worksheet.GetEntry().method_119().method_50(source.worksheet.GetEntry().method_119(), source.area, area, context);
			}
			break;
		}
		// Runs for every mode when the source workbook has any conditional formats.
		if (source.Workbook().method_172().Count != 0)
		{
			CopyConditionalFormats(source);
		}
	}

	/// <summary>
	/// For each rule whose anchor (method_4 row, method_6 column) lies inside the source area, adds
	/// a separate CellFormat3 to the target list. It copies the rule's parent format, strips its
	/// rules and holds the one copied rule. Anchor and range bounds shift by the difference of
	/// first rows and first columns: with source first row 2 and target first row 10, anchor row 3
	/// becomes 11. The range text is rebuilt from Workbook().method_19, smethod_7 column text and
	/// smethod_10 row text.
	/// </summary>
	private void CopyConditionalFormats(CellRange2 source)
	{
		CellFormatList sourceFormats = source.Workbook().method_172();
		CellFormatList targetFormats = Workbook().method_172();
		for (int i = 0; i < sourceFormats.Count; i++)
		{
			CellFormat3 sourceFormat = sourceFormats.method_1(i);
			ConditionalFormatRuleList rules = sourceFormat.method_4();
			for (int j = 0; j < rules.Count; j++)
			{
				ConditionalFormatRule rule = rules.method_3(j);
				if (rule.method_4() >= source.Area().StartRow && rule.method_4() <= source.Area().EndRow && rule.method_6() >= source.Area().StartColumn && rule.method_6() <= source.Area().EndColumn)
				{
					CellFormat3 copy = new CellFormat3(targetFormats);
					copy.method_58(sourceFormat, new CopyContext());
					// Removing from the end keeps the remaining indexes valid while the copied
					// rules are cleared, so the new format holds only the rule added below.
					for (int k = copy.method_4().Count - 1; k >= 0; k--)
					{
						copy.method_4().RemoveAt(k);
					}
					ConditionalFormatRule ruleCopy = new ConditionalFormatRule(copy.method_4());
					ruleCopy.method_14(rule, new CopyContext());
					ruleCopy.method_5(FirstRow() - source.FirstRow() + rule.method_4());
					ruleCopy.method_10(FirstColumn() - source.FirstColumn() + rule.method_6());
					ConditionalFormatRange range = ruleCopy.method_0();
					range.int_0 = FirstRow() - source.FirstRow() + rule.method_0().int_0;
					range.int_2 = FirstRow() - source.FirstRow() + rule.method_0().int_2;
					range.int_1 = FirstColumn() - source.FirstColumn() + rule.method_0().int_1;
					range.int_3 = FirstColumn() - source.FirstColumn() + rule.method_0().int_3;
					range.method_1(Workbook().method_19() + "!" + DateConverter.smethod_7(range.int_1) + DateConverter.smethod_10(range.int_0) + ":" + DateConverter.smethod_7(range.int_3) + DateConverter.smethod_10(range.int_2));
					copy.method_4().method_4(ruleCopy);
					targetFormats.method_3(copy);
				}
			}
		}
	}

	/// <summary>
	/// Clears each cell of the area: its content, then vmethod_3 with the value from
	/// method_8().method_32(), and its array entry through method_9().method_11 when it has one.
	/// The bounds then go to class1989_0.method_0. Each ChartObject in method_119 whose start
	/// (method_88, method_92) and end (method_97, method_101) lie inside the area is removed, with
	/// k stepped back so the object that slid into slot k is not skipped.
	/// </summary>
	public void Clear()
	{
		for (int i = Area().StartRow; i <= Area().EndRow; i++)
		{
			for (int j = Area().StartColumn; j <= Area().EndColumn; j++)
			{
				Cell cell = worksheet.GetCellAt(i, j);
				cell.ClearContent();
				cell.vmethod_3(Workbook().method_8().method_32());
				if (cell.GetArrayEntry() != null)
				{
					Workbook().method_9().method_11(cell.GetArrayEntry());
				}
			}
		}
		Workbook().class1989_0.method_0(FirstRow(), FirstColumn(), RowCount(), ColumnCount());
		for (int k = 0; k < Workbook().method_119().Count; k++)
		{
			ChartObject chart = Workbook().method_119().method_7(k);
			if (chart.method_88() >= Area().StartRow && chart.method_92() >= Area().StartColumn && chart.method_97() <= Area().EndRow && chart.method_101() <= Area().EndColumn)
			{
				Workbook().method_119().method_58(chart);
				k--;
			}
		}
	}

	/// <summary>
	/// For each source cell, finds the first area in the source sheet's CachedRowList that contains
	/// it. Cells in no such area, or in one lying wholly inside the source, are skipped, since
	/// CopyMerges handles the latter. Others are recorded at their target position with the
	/// method_150 value of Workbook().method_10().method_28 there. With source origin (2,1) and
	/// target origin (8,4), source cell (3,1) is recorded as (9,4).
	/// </summary>
	private void CollectMergedCells(CellRange2 source)
	{
		int columnOffset = Area().StartColumn - source.Area().StartColumn;
		int rowOffset = Area().StartRow - source.Area().StartRow;
		for (int i = source.Area().StartRow; i < source.Area().EndRow + 1; i++)
		{
			for (int j = source.Area().StartColumn; j < source.Area().EndColumn + 1; j++)
			{
				Cell cell = source.worksheet.GetCellForWrite(i, j);
				object merge = null;
				foreach (CellArea2 candidate in source.worksheet.CachedRowList())
				{
					if (candidate.StartRow <= cell.GetRow() && candidate.EndRow >= cell.GetRow() && candidate.StartColumn <= cell.GetColumn() && candidate.EndColumn >= cell.GetColumn())
					{
						merge = candidate;
						break;
					}
				}
				if (merge == null)
				{
					continue;
				}
				CellArea2 mergeArea = (CellArea2)merge;
				if (mergeArea.StartRow >= source.Area().StartRow && mergeArea.EndRow <= source.Area().EndRow && mergeArea.StartColumn >= source.Area().StartColumn && mergeArea.EndColumn <= source.Area().EndColumn)
				{
					continue;
				}
				int targetColumn = cell.GetColumn() + columnOffset;
				int targetRow = cell.GetRow() + rowOffset;
				mergedCells.Add(new object[3] { targetRow, targetColumn, Workbook().method_10().method_28(targetRow, targetColumn).method_150() });
			}
		}
	}

	/// <summary>
	/// Full copy of source into this range: cells through CopyFrom, comments, name, merges, the
	/// method_64, method_119, method_129 and method_165 collections, and column or row records for
	/// full spans as in PasteRange. A copy onto itself returns right after the workbook call: same
	/// sheet, same origin, and a source no larger than the target.
	/// </summary>
	public void CopyFrom(CellRange2 source)
	{
		Workbook().method_8().method_11();
		if (worksheet == source.worksheet && source.FirstRow() == FirstRow() && source.FirstColumn() == FirstColumn() && source.RowCount() <= RowCount() && source.ColumnCount() <= ColumnCount())
		{
			return;
		}
		CopyContext context = new CopyContext(false, PasteFlags.Flag4);
		CellArea2 sourceArea = source.area;
		CellArea2 targetArea = area;
		int rowCount = sourceArea.EndRow - sourceArea.StartRow + 1;
		int columnCount = sourceArea.EndColumn - sourceArea.StartColumn + 1;
		int targetRowCount = targetArea.EndRow - targetArea.StartRow + 1;
		int targetColumnCount = targetArea.EndColumn - targetArea.StartColumn + 1;
		if (rowCount > targetRowCount)
		{
			rowCount = targetRowCount;
		}
		if (columnCount > targetColumnCount)
		{
			columnCount = targetColumnCount;
		}
		// Before anything is copied, formula cells with shared references across the whole source,
		// not just the clamped part, have their shared formula reset.
		for (int r = sourceArea.StartRow; r <= sourceArea.EndRow; r++)
		{
			Row2 row = source.worksheet.GetOrCreateRow(r);
			if (row == null)
			{
				continue;
			}
			for (int c = sourceArea.StartColumn; c <= sourceArea.EndColumn; c++)
			{
				Cell cell = row.method_18(c);
				if (cell != null && cell.HasFormula() && cell.HasSharedReferences())
				{
					cell.ResetSharedFormula();
				}
			}
		}
		if (rowCount == 65536)
		{
			for (int k = targetArea.StartColumn; k < targetArea.StartColumn + columnCount; k++)
			{
				int index = worksheet.ColumnCollection().method_13(k);
				if (index != -1)
				{
					worksheet.ColumnCollection().RemoveAt(index);
				}
			}
			for (int l = sourceArea.StartColumn; l <= sourceArea.EndColumn; l++)
			{
				int sourceIndex = source.worksheet.ColumnCollection().method_13(l);
				if (sourceIndex != -1)
				{
					ColumnInfo info = source.worksheet.ColumnCollection().method_8(sourceIndex);
					worksheet.ColumnCollection().method_11(info.method_0() + targetArea.StartColumn - sourceArea.StartColumn).method_15(info);
				}
			}
		}
		if (columnCount == 256)
		{
			for (int m = targetArea.StartRow; m < targetArea.StartRow + rowCount; m++)
			{
				int index = worksheet.Rows().FindRowIndex(m);
				if (index != -1)
				{
					worksheet.Rows().RemoveRowAt(index);
				}
			}
			for (int n = sourceArea.StartRow; n <= sourceArea.EndRow; n++)
			{
				int sourceIndex = source.worksheet.Rows().FindRowIndex(n);
				if (sourceIndex != -1)
				{
					Row2 sourceRow = source.worksheet.Rows().GetRow(sourceIndex);
					worksheet.Rows().FindOrInsertRow(sourceRow.int_1 + targetArea.StartRow - sourceArea.StartRow, false, true).method_55(sourceRow);
				}
			}
		}
		bool overlapping = false;
		if (source.worksheet == worksheet && targetArea.StartRow > sourceArea.StartRow && targetArea.StartRow <= sourceArea.StartRow + rowCount && targetArea.StartColumn >= sourceArea.StartColumn && targetArea.StartColumn <= sourceArea.StartColumn + columnCount)
		{
			overlapping = true;
			for (int i = rowCount - 1; i >= 0; i--)
			{
				for (int j = columnCount - 1; j >= 0; j--)
				{
					Cell sourceCell = source.worksheet.GetOrCreateCell(sourceArea.StartRow + i, sourceArea.StartColumn + j);
					if (sourceCell != null)
					{
						worksheet.FetchCellOrNull(targetArea.StartRow + i, targetArea.StartColumn + j, false).CopyFrom(sourceCell);
						continue;
					}
					Cell targetCell = worksheet.GetOrCreateCell(targetArea.StartRow + i, targetArea.StartColumn + j);
					if (targetCell != null)
					{
						targetCell.ClearContent();
					}
				}
			}
		}
		if (!overlapping)
		{
			for (int i = 0; i < rowCount; i++)
			{
				// Forward path, row by row: a missing source row clears the matching target cells
				// when the target row exists. Otherwise the target row is found or inserted
				// through FindOrInsertRow and each cell is copied or cleared.
				Row2 sourceRow = source.worksheet.GetOrCreateRow(sourceArea.StartRow + i);
				if (sourceRow == null)
				{
					Row2 targetRow = worksheet.GetOrCreateRow(targetArea.StartRow + i);
					if (targetRow != null)
					{
						for (int j = 0; j < columnCount; j++)
						{
							Cell targetCell = targetRow.method_18(targetArea.StartColumn + j);
							if (targetCell != null)
							{
								targetCell.ClearContent();
							}
						}
					}
					continue;
				}
				Row2 destinationRow = worksheet.Rows().FindOrInsertRow(targetArea.StartRow + i, false, true);
				for (int j = 0; j < columnCount; j++)
				{
					Cell sourceCell = sourceRow.method_18(sourceArea.StartColumn + j);
					if (sourceCell != null)
					{
						destinationRow.method_16(targetArea.StartColumn + j).CopyFrom(sourceCell);
						continue;
					}
					Cell targetCell = destinationRow.method_18(targetArea.StartColumn + j);
					if (targetCell != null)
					{
						targetCell.ClearContent();
					}
				}
			}
			RefreshShapesIn(targetArea);
		}
		// After the cells come comments, then the source's name replacing this one, then merges
		// and the sheet collections, each collection only when the source has entries.
		worksheet.GetEntry().method_9().method_15(source, this, false);
		name = source.name;
		CopyMerges(source, false);
		if (source.worksheet.GetEntry().method_64().Count != 0)
		{
			worksheet.GetEntry().method_64().method_17(source.worksheet.GetEntry().method_64(), source.Area(), Area());
		}
		if (source.worksheet.GetEntry().method_119().Count != 0)
		{
			worksheet.GetEntry().method_119().method_50(source.worksheet.GetEntry().method_119(), source.area, area, context);
		}
		if (source.worksheet.GetEntry().method_129().Count != 0)
		{
			worksheet.GetEntry().method_129().method_13(source.worksheet.GetEntry().method_129(), source.area, area, context, false);
		}
		if (source.worksheet.GetEntry().method_165().Count != 0)
		{
			worksheet.GetEntry().method_165().method_3(source.worksheet.GetEntry().method_165(), source.area, area, context, false);
		}
	}

	/// <summary>
	/// Row and column are relative to the range, (0,0) being the top-left; offsets outside
	/// 0..count−1 throw FormulaException with Code6.
	/// </summary>
	public Cell GetCell(int row, int column)
	{
		if (row < 0 || row >= RowCount() || column < 0 || column >= ColumnCount())
		{
			throw new FormulaException(ErrorCode2.Code6, "Row or column is out of the range.");
		}
		return worksheet.FetchCellOrNull(FirstRow() + row, FirstColumn() + column, false);
	}

	/// <summary>
	/// Same check as GetCell, but goes through GetOrCreateCell; other callers in this class test
	/// that method's result for null, so callers here should expect null too.
	/// </summary>
	public Cell TryGetCell(int row, int column)
	{
		if (row < 0 || row >= RowCount() || column < 0 || column >= ColumnCount())
		{
			throw new FormulaException(ErrorCode2.Code6, "Row or column is out of the range.");
		}
		return worksheet.GetOrCreateCell(FirstRow() + row, FirstColumn() + column);
	}

	/// <summary>
	/// Returns the sheet's GetEntry object, a Worksheet4, not worksheet.Workbook(); calls in this
	/// class go to one or the other, so keep them apart when changing code.
	/// </summary>
	public Worksheet4 Workbook()
	{
		return worksheet.GetEntry();
	}

	/// <summary>
	/// Includes the name when set, then the sheet text from method_19, an exclamation mark and
	/// AddressText.
	/// </summary>
	public override string ToString()
	{
		if (name != null)
		{
			return string.Format("MellaRio.Core.Converter.CellRange [ {0} : {1} ]", name, worksheet.GetEntry().method_19() + "!" + AddressText());
		}
		return string.Format("MellaRio.Core.Converter.CellRange [ {0} ]", worksheet.GetEntry().method_19() + "!" + AddressText());
	}
}
