/*
 * Turns a 14-byte formula record that refers to a table into either a concrete cell area or
 * formula text. ResolveArea reads an extern-sheet reference at offset 2, flags at 4, a table id at
 * 6 and two column offsets at 10 and 12, then finds the table on the referenced sheet and builds
 * an AreaRange token. GetValueAt and ToExpression both pass through ResolveArea, so they fall back
 * to EmptyValue whenever it does. AppendFormula repeats the same lookup and checks but writes
 * table and column names into the builder instead.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class AreaReference : BinaryRecord
{
	public AreaReference(byte[] data, int offset) : base(data, offset, 14)
	{
	}

	/// <summary>
	/// A table reference never supplies a null-token kind of its own.
	/// </summary>
	public override DataKind GetNullToken(ArrayStorage storage)
	{
		return DataKind.None;
	}

	public override FormulaToken ResolveArea(ArrayStorage storage)
	{
		byte[] array = this.GetData();
		int num = this.GetOffset();
		SheetList sheets = storage.GetSheetList();
		// The reference is an index into the extern-sheet list, which yields both the workbook
		// index and the sheet index.
		int reference = BitConverter.ToUInt16(array, num + 2);
		int bookIndex = sheets.GetExternSheets().GetBookIndex(reference);
		int sheetIndex = sheets.GetExternSheets().GetSheetIndex(reference);
		// References that point to another workbook or have a negative sheet index resolve to
		// EmptyValue instead of an area.
		if (bookIndex != sheets.GetLocalBookIndex() || sheetIndex < 0 || sheetIndex > sheets.Count)
		{
			return EmptyValue.Instance;
		}
		ushort flags = BitConverter.ToUInt16(array, num + 4);
		int tableId = BitConverter.ToInt32(array, num + 6);
		SheetTable table = sheets.GetSheet(sheetIndex).GetTables().FindById(tableId);
		// A missing table, or either of bits 0x30 set in the high flag byte (byte 5), also gives
		// EmptyValue.
		if (table == null || (array[num + 5] & 48) != 0)
		{
			return EmptyValue.Instance;
		}
		int firstColumn = BitConverter.ToUInt16(array, num + 10);
		int lastColumn = BitConverter.ToUInt16(array, num + 12);
		if (firstColumn >= table.GetColumns().Count)
		{
			return EmptyValue.Instance;
		}
		// The stored columns are offsets inside the table; adding the table's first column makes
		// them sheet columns, so offsets 1 and 2 in a table starting at column 3 become columns 4
		// and 5.
		firstColumn = table.GetFirstColumn() + firstColumn;
		lastColumn = table.GetFirstColumn() + lastColumn;
		int firstRow = table.GetFirstRow();
		int lastRow = table.GetLastRow();
		// The low two flag bits give the column kind and the next five bits give the item kind;
		// for example flags 0x21 give column kind 1 and item kind 8.
		int columnKind = flags & 3;
		int itemKind = flags >> 2 & 31;
		// Item kind 8 selects only the totals row, and a table without one resolves to EmptyValue.
		if (itemKind == 8)
		{
			if (!table.HasTotalsRow())
			{
				return EmptyValue.Instance;
			}
			firstRow = lastRow = table.GetLastRow();
		}
		else if (itemKind == 16)
		{
			// Item kind 16 selects the formula's current row.
			firstRow = lastRow = storage.CurrentRow;
		}
		else
		{
			// Any other item kind covers the data rows, so the header row and a shown totals row
			// are left out.
			if (table.HasHeaderRow())
			{
				firstRow++;
			}
			if (table.ShowsTotalsRow())
			{
				lastRow--;
			}
			// Column kind 0 spans the whole table width and ignores the stored column offsets.
			if (columnKind == 0)
			{
				firstColumn = table.GetFirstColumn();
				lastColumn = table.GetLastColumn();
			}
		}
		return new CellReferenceToken(new AreaRange(sheets.GetExternSheets().GetSheetReference(reference), firstRow, firstColumn, lastRow, lastColumn));
	}

	public override FormulaToken GetValueAt(int row, int column, ArrayStorage storage)
	{
		return this.ResolveArea(storage).GetValueAt(row, column, storage);
	}

	public virtual Expression ToExpression(ArrayStorage storage, DataKind kind)
	{
		return this.ResolveArea(storage).ToExpression(storage, kind);
	}

	public override void AppendFormula(StringBuilder builder, ArrayStorage storage)
	{
		byte[] array = this.GetData();
		int num = this.GetOffset();
		SheetList sheets = storage.GetSheetList();
		int reference = BitConverter.ToUInt16(array, num + 2);
		int bookIndex = sheets.GetExternSheets().GetBookIndex(reference);
		int sheetIndex = sheets.GetExternSheets().GetSheetIndex(reference);
		if (bookIndex != sheets.GetLocalBookIndex() || sheetIndex < 0 || sheetIndex > sheets.Count)
		{
			builder.Append(RecordTableEnumerator.b("", 5));
			return;
		}
		ushort flags = BitConverter.ToUInt16(array, num + 4);
		int tableId = BitConverter.ToInt32(array, num + 6);
		SheetTable table = sheets.GetSheet(sheetIndex).GetTables().FindById(tableId);
		if (table == null || (array[num + 5] & 48) != 0)
		{
			builder.Append(RecordTableEnumerator.b("", 5));
			return;
		}
		int firstColumn = BitConverter.ToUInt16(array, num + 10);
		int lastColumn = BitConverter.ToUInt16(array, num + 12);
		if (firstColumn >= table.GetColumns().Count)
		{
			builder.Append(RecordTableEnumerator.b("", 5));
		}
		// A last column outside the table is reduced to the first column, so only one column name
		// is written.
		if (lastColumn >= table.GetColumns().Count)
		{
			lastColumn = firstColumn;
		}
		int columnKind = flags & 3;
		int itemKind = flags >> 2 & 31;
		// Totals-row and current-row items are written in the nested two-bracket form, with the
		// item specifier before the column names.
		if (itemKind == 8 || itemKind == 16)
		{
			builder.Append(table.GetName());
			builder.Append('[');
			builder.Append('[');
			builder.Append(RecordTableEnumerator.b("", 5));
			builder.Append(RecordTableEnumerator.b("", 5));
			builder.Append(FormulaWriter.EscapeName(table.GetColumns().GetColumn(firstColumn).GetName()));
			builder.Append(RecordTableEnumerator.b("", 5));
			if (lastColumn != firstColumn)
			{
				builder.Append(RecordTableEnumerator.b("", 5));
				builder.Append(FormulaWriter.EscapeName(table.GetColumns().GetColumn(lastColumn).GetName()));
				builder.Append(RecordTableEnumerator.b("", 5));
			}
			builder.Append(RecordTableEnumerator.b("", 5));
			return;
		}
		// Column kind 0 is written as the table name followed by a fixed suffix, with no column
		// names.
		if (columnKind == 0)
		{
			builder.Append(table.GetName());
			builder.Append(RecordTableEnumerator.b("", 5));
			return;
		}
		// The table name can be dropped only when the formula's own cell is on the same sheet and
		// inside the table's bounds.
		bool insideTable = storage.CurrentSheetIndex == sheetIndex
			&& storage.CurrentRow >= table.GetFirstRow()
			&& storage.CurrentRow <= table.GetLastRow()
			&& storage.CurrentColumn >= table.GetFirstColumn()
			&& storage.CurrentColumn <= table.GetLastColumn();
		if (!insideTable)
		{
			builder.Append(table.GetName());
		}
		builder.Append('[');
		// A column range is written as an inner bracket pair holding both column names around a
		// separator.
		if (firstColumn != lastColumn)
		{
			builder.Append('[');
			builder.Append(FormulaWriter.EscapeName(table.GetColumns().GetColumn(firstColumn).GetName()));
			builder.Append(RecordTableEnumerator.b("", 5));
			builder.Append(FormulaWriter.EscapeName(table.GetColumns().GetColumn(lastColumn).GetName()));
			builder.Append(']');
		}
		else
		{
			builder.Append(FormulaWriter.EscapeName(table.GetColumns().GetColumn(firstColumn).GetName()));
		}
		builder.Append(']');
	}
}
