/*
 * Reads a 14-byte token that points into a table on a sheet, and turns it into either a cell area
 * for evaluation or formula text. ParseRange and AppendText decode the same layout: the
 * extern-sheet index at +2, flags at +4, the table id at +6, and the first and last column
 * indices, relative to the table, at +10 and +12. Both give up early when the reference points to
 * another book, the sheet index fails the range test, no table has that id, byte +5 has a bit
 * under mask 48 set, or the first column is past the table's column count. GetValue and GetArea
 * call ParseRange again on every call, so their result follows the context they are given.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class AreaPtgReader : RecordBase
{
	/// <summary>
	/// Key passed with an empty string to BordersCollectionArrayWrapper.GetString for every fixed
	/// text piece AppendText writes, including its fallback output.
	/// </summary>
	private const int StringKey = 12;

	/// <summary>
	/// The base record gets a fixed length of 14, which covers the last field, the two-byte value
	/// read at offset + 12.
	/// </summary>
	public AreaPtgReader(byte[] data, int offset)
		: base(data, offset, 14)
	{
	}

	/// <summary>
	/// Returns CalcOptions.None whatever the context.
	/// </summary>
	public override CalcOptions ReadFlags(EvalContext context)
	{
		return CalcOptions.None;
	}

	public override ArrayItem ParseRange(EvalContext context)
	{
		byte[] data = GetData();
		int offset = GetOffset();
		SheetData sheets = context.GetSheetData();
		// refIndex selects the extern-sheet entry that supplies the book index, the sheet index
		// and, at the end, the sheet reference for the built area.
		int refIndex = BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = sheets.GetExternSheets().GetBookIndex(refIndex);
		int sheetIndex = sheets.GetExternSheets().GetSheetIndex(refIndex);
		if (bookIndex != sheets.GetBookIndex())
		{
			return EmptyCells.Instance;
		}
		if (sheetIndex < 0 || sheetIndex > sheets.Count)
		{
			return EmptyCells.Instance;
		}
		ushort flags = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		CellRange table = sheets.GetSheet(sheetIndex).GetTables().FindById(tableId);
		if (table == null)
		{
			return EmptyCells.Instance;
		}
		// Byte offset + 5 is the high byte of flags, so mask 48 tests flag bits 12 and 13; if
		// either is set the result is empty.
		if ((data[offset + 5] & 48) != 0)
		{
			return EmptyCells.Instance;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.GetColumns().Count)
		{
			return EmptyCells.Instance;
		}
		// Stored columns are relative to the table: with the table starting at column 5 and stored
		// indices 1 and 2, the area spans sheet columns 6 to 7.
		firstColumn = table.GetFirstColumn() + firstColumn;
		lastColumn = table.GetFirstColumn() + lastColumn;
		int firstRow = table.GetFirstRow();
		int lastRow = table.GetLastRow();
		// Column mode is bits 0–1 and row mode is bits 2–6 of flags; for example, flags 0x0021
		// gives columnMode 1 and rowMode 8.
		int columnMode = flags & 3;
		int rowMode = flags >> 2 & 31;
		// Row mode 8 narrows the area to the table's last row, and yields an empty result unless
		// IsTotalsRowShown is true.
		if (rowMode == 8)
		{
			if (!table.IsTotalsRowShown())
			{
				return EmptyCells.Instance;
			}
			firstRow = lastRow = table.GetLastRow();
		}
		else if (rowMode == 16)
		{
			// Row mode 16 narrows the area to the row being evaluated, taken from the context.
			firstRow = lastRow = context.CurrentRow;
		}
		else
		{
			// Any other row mode covers the table body, skipping the header row at the top and the
			// totals row at the bottom, so a table on rows 10–20 with both becomes rows 11–19.
			if (table.HasHeaderRow())
			{
				firstRow++;
			}
			if (table.HasTotalsRow())
			{
				lastRow--;
			}
			// Column mode 0 ignores the stored columns and spans every column of the table.
			if (columnMode == 0)
			{
				firstColumn = table.GetFirstColumn();
				lastColumn = table.GetLastColumn();
			}
		}
		// The area is built from the extern-sheet reference rather than from sheetIndex, and is
		// wrapped in a BorderFormatter.
		return new BorderFormatter(new AreaBuilder(sheets.GetExternSheets().GetSheetReference(refIndex), firstRow, firstColumn, lastRow, lastColumn));
	}

	/// <summary>
	/// Reparses on each call, so a row-mode 16 reference follows the row held in the given context.
	/// </summary>
	public override ArrayItem GetValue(int row, int column, EvalContext context)
	{
		return ParseRange(context).GetValue(row, column, context);
	}

	public virtual AreaSubset GetArea(EvalContext context, CalcOptions options)
	{
		return ParseRange(context).GetArea(context, options);
	}

	/// <summary>
	/// Repeats ParseRange's decoding and its early tests, but writes text; most failed tests append
	/// the StringKey text and stop.
	/// </summary>
	public override void AppendText(StringBuilder builder, EvalContext context)
	{
		byte[] data = GetData();
		int offset = GetOffset();
		SheetData sheets = context.GetSheetData();
		int refIndex = BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = sheets.GetExternSheets().GetBookIndex(refIndex);
		int sheetIndex = sheets.GetExternSheets().GetSheetIndex(refIndex);
		if (bookIndex != sheets.GetBookIndex())
		{
			builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			return;
		}
		if (sheetIndex < 0 || sheetIndex > sheets.Count)
		{
			builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			return;
		}
		ushort flags = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		CellRange table = sheets.GetSheet(sheetIndex).GetTables().FindById(tableId);
		if (table == null)
		{
			builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			return;
		}
		if ((data[offset + 5] & 48) != 0)
		{
			builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			return;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.GetColumns().Count)
		{
			builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
		}
		// A last column outside the table collapses the reference to the first column alone.
		if (lastColumn >= table.GetColumns().Count)
		{
			lastColumn = firstColumn;
		}
		int columnMode = flags & 3;
		int rowMode = flags >> 2 & 31;
		// Row modes 8 and 16 write the same shape: the table name, two opening brackets, fixed
		// pieces, the escaped first column name and, when it differs, the escaped last column
		// name.
		if (rowMode == 8)
		{
			builder.Append(table.GetName());
			builder.Append('[');
			builder.Append('[');
			builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			builder.Append(RefFormatter.Escape(table.GetColumns().GetColumn(firstColumn).GetName()));
			builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			if (lastColumn != firstColumn)
			{
				builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
				builder.Append(RefFormatter.Escape(table.GetColumns().GetColumn(lastColumn).GetName()));
				builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			}
			builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			return;
		}
		if (rowMode == 16)
		{
			builder.Append(table.GetName());
			builder.Append('[');
			builder.Append('[');
			builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			builder.Append(RefFormatter.Escape(table.GetColumns().GetColumn(firstColumn).GetName()));
			builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			if (lastColumn != firstColumn)
			{
				builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
				builder.Append(RefFormatter.Escape(table.GetColumns().GetColumn(lastColumn).GetName()));
				builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			}
			builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			return;
		}
		// Column mode 0 writes only the table name followed by one fixed piece.
		if (columnMode == 0)
		{
			builder.Append(table.GetName());
			builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			return;
		}
		// The table name is left out only when the current cell is inside the table's bounds on
		// the same sheet; otherwise it prefixes the brackets.
		bool sameSheet = context.CurrentSheetIndex == sheetIndex;
		if (!sameSheet
			|| context.CurrentRow < table.GetFirstRow()
			|| context.CurrentRow > table.GetLastRow()
			|| context.CurrentColumn < table.GetFirstColumn()
			|| context.CurrentColumn > table.GetLastColumn())
		{
			builder.Append(table.GetName());
		}
		builder.Append('[');
		// A column span is written as an inner bracket pair around the fixed separator; a single
		// column is written as its escaped name alone inside the outer brackets.
		if (firstColumn != lastColumn)
		{
			builder.Append('[');
			builder.Append(RefFormatter.Escape(table.GetColumns().GetColumn(firstColumn).GetName()));
			builder.Append(BordersCollectionArrayWrapper.GetString("", StringKey));
			builder.Append(RefFormatter.Escape(table.GetColumns().GetColumn(lastColumn).GetName()));
			builder.Append(']');
		}
		else
		{
			builder.Append(RefFormatter.Escape(table.GetColumns().GetColumn(firstColumn).GetName()));
		}
		builder.Append(']');
	}
}
