/*
 * Decodes a fixed 14-byte formula token that names a table on a sheet and turns it into a cell
 * area or an empty result. Decode resolves the 16-bit reference at byte 2 to a book and sheet
 * index. It then reads the flags at byte 4, the table id at byte 6 and table-relative column
 * indices at bytes 10 and 12, and maps them onto the table's absolute rows and columns. Shift and
 * Compute decode first and delegate to the resulting expression, so they follow the same rules.
 * AppendTo repeats the same lookups to write the token as formula text instead.
 */
using System;
using System.Text;

internal class CellRecord : EncodedValueToken
{
	public CellRecord(byte[] data, int offset)
		: base(data, offset, 14)
	{
	}

	public override CompositionMode GetValueType(EvalContext context)
	{
		return CompositionMode.None;
	}

	public override Expression Decode(EvalContext context)
	{
		byte[] data = Buffer;
		int offset = Offset;
		SheetTable sheets = context.GetSheets();
		// Bytes 0 and 1 of the token are not read here; the reference index is an unsigned 16-bit
		// value at byte 2.
		int reference = BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = sheets.GetExternSheets().GetBookIndex(reference);
		int sheetIndex = sheets.GetExternSheets().GetSheetIndex(reference);
		// Only tables in the local book resolve; a reference into any other book yields NoValue.
		if (bookIndex != sheets.GetLocalBookIndex())
		{
			return EmptyResult.NoValue;
		}
		if (sheetIndex < 0 || sheetIndex > sheets.Count)
		{
			return EmptyResult.NoValue;
		}
		ushort flags = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		ColumnEntry table = sheets.GetSheet(sheetIndex).GetTables().FindById(tableId);
		if (table == null)
		{
			return EmptyResult.NoValue;
		}
		// Byte offset+5 is the high byte of the flags word, so 0x30 tests flag bits 12 and 13; if
		// either is set the token yields NoValue.
		if ((data[offset + 5] & 0x30) != 0)
		{
			return EmptyResult.NoValue;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.GetColumns().Count)
		{
			return EmptyResult.NoValue;
		}
		// The stored columns are relative to the table, so a table starting at column 3 with
		// stored index 1 gives absolute column 4.
		firstColumn = table.GetFirstColumn() + firstColumn;
		lastColumn = table.GetFirstColumn() + lastColumn;
		int firstRow = table.GetFirstRow();
		int lastRow = table.GetLastRow();
		// The low two flag bits give the column mode and bits 2 to 6 give the row mode; for
		// example, flags 0x41 gives rowMode 16 and columnMode 1, and flags 0x20 gives rowMode 8
		// and columnMode 0.
		int columnMode = flags & 3;
		int rowMode = (flags >> 2) & 0x1F;
		// Row mode 8 targets only the table's last row, and it resolves only when the total row is
		// shown.
		if (rowMode == 8)
		{
			if (!table.IsTotalRowShown())
			{
				return EmptyResult.NoValue;
			}
			firstRow = (lastRow = table.GetLastRow());
		}
		else if (rowMode == 16)
		{
			// Row mode 16 narrows the area to the row of the cell being evaluated.
			firstRow = (lastRow = context.CurrentRow);
		}
		else
		{
			// Any other row mode takes the data body: for a table on rows 5 to 20 with both a
			// header and a total row, the area becomes rows 6 to 19.
			if (table.HasHeaderRow())
			{
				firstRow++;
			}
			if (table.HasTotalRow())
			{
				lastRow--;
			}
			// Column mode 0 discards the stored columns and spans the whole table width.
			if (columnMode == 0)
			{
				firstColumn = table.GetFirstColumn();
				lastColumn = table.GetLastColumn();
			}
		}
		return new AreaPtg(new CellArea(sheets.GetExternSheets().GetSheetReference(reference), firstRow, firstColumn, lastRow, lastColumn));
	}

	public override Expression Shift(int rows, int columns, EvalContext context)
	{
		// Shifting is applied to the decoded area, so the result is whatever Decode produced,
		// shifted, not a table token.
		return Decode(context).Shift(rows, columns, context);
	}

	public virtual ComputeResult Compute(EvalContext context, CompositionMode mode)
	{
		return Decode(context).Compute(context, mode);
	}

	public override void AppendTo(StringBuilder builder, EvalContext context)
	{
		byte[] data = Buffer;
		int offset = Offset;
		SheetTable sheets = context.GetSheets();
		int reference = BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = sheets.GetExternSheets().GetBookIndex(reference);
		int sheetIndex = sheets.GetExternSheets().GetSheetIndex(reference);
		if (bookIndex != sheets.GetLocalBookIndex())
		{
			builder.Append("#REF!");
			return;
		}
		if (sheetIndex < 0 || sheetIndex > sheets.Count)
		{
			builder.Append("#REF!");
			return;
		}
		ushort flags = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		ColumnEntry table = sheets.GetSheet(sheetIndex).GetTables().FindById(tableId);
		if (table == null || (data[offset + 5] & 0x30) != 0)
		{
			builder.Append("#REF!");
			return;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.GetColumns().Count)
		{
			builder.Append("#REF!");
		}
		// An out-of-range last column collapses the reference to the single first column.
		if (lastColumn >= table.GetColumns().Count)
		{
			lastColumn = firstColumn;
		}
		int columnMode = flags & 3;
		int rowMode = (flags >> 2) & 0x1F;
		// Row modes 8 and 16 write the table name, a double opening bracket and the escaped column
		// name or names between fixed text pieces.
		if (rowMode == 8)
		{
			builder.Append(table.GetDisplayName());
			builder.Append('[');
			builder.Append('[');
			builder.Append("#REF!");
			builder.Append("#REF!");
			builder.Append(FormulaWriter.EscapeName(table.GetColumns().Get(firstColumn).GetName()));
			builder.Append("#REF!");
			if (lastColumn != firstColumn)
			{
				builder.Append("#REF!");
				builder.Append(FormulaWriter.EscapeName(table.GetColumns().Get(lastColumn).GetName()));
				builder.Append("#REF!");
			}
			builder.Append("#REF!");
			return;
		}
		if (rowMode == 16)
		{
			builder.Append(table.GetDisplayName());
			builder.Append('[');
			builder.Append('[');
			builder.Append("#REF!");
			builder.Append("#REF!");
			builder.Append(FormulaWriter.EscapeName(table.GetColumns().Get(firstColumn).GetName()));
			builder.Append("#REF!");
			if (lastColumn != firstColumn)
			{
				builder.Append("#REF!");
				builder.Append(FormulaWriter.EscapeName(table.GetColumns().Get(lastColumn).GetName()));
				builder.Append("#REF!");
			}
			builder.Append("#REF!");
			return;
		}
		// Column mode 0 writes only the table name followed by a fixed suffix.
		if (columnMode == 0)
		{
			builder.Append(table.GetDisplayName());
			builder.Append("#REF!");
			return;
		}
		// The bounds test is inclusive on all four edges and also requires the same sheet; when
		// the current cell is inside the table, the table name is left out.
		bool insideTable = context.CurrentSheet == sheetIndex
			&& context.CurrentRow >= table.GetFirstRow()
			&& context.CurrentRow <= table.GetLastRow()
			&& context.CurrentColumn >= table.GetFirstColumn()
			&& context.CurrentColumn <= table.GetLastColumn();
		if (!insideTable)
		{
			builder.Append(table.GetDisplayName());
		}
		builder.Append('[');
		// A column range is written as an inner bracketed pair joined by fixed text, and a single
		// column is written as one bare escaped name.
		if (firstColumn != lastColumn)
		{
			builder.Append('[');
			builder.Append(FormulaWriter.EscapeName(table.GetColumns().Get(firstColumn).GetName()));
			builder.Append("#REF!");
			builder.Append(FormulaWriter.EscapeName(table.GetColumns().Get(lastColumn).GetName()));
			builder.Append(']');
		}
		else
		{
			builder.Append(FormulaWriter.EscapeName(table.GetColumns().Get(firstColumn).GetName()));
		}
		builder.Append(']');
	}
}
