/*
 * Resolves a structured table reference, held as bytes in the token buffer, into a cell range, and
 * writes the same reference back out as formula text. ParseCell reads a reference index at
 * offset+2, an options word at offset+4, a table id at offset+6 and two table-relative column
 * indices at offset+10 and offset+12. It returns the N/A error when the book, sheet, table, option
 * flags or first column fail their checks. OffsetBy and Bind both resolve the token through
 * ParseCell first. AppendTo repeats the same decoding but emits text fragments instead of a range.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellRecordReader : PtgRef3D
{
	/// <summary>
	/// The buffer and offset are passed to the base with a fixed 14. The reads in this class cover
	/// bytes offset+2 through offset+13.
	/// </summary>
	public CellRecordReader(byte[] A_0, int A_1) : base(A_0, A_1, 14)
	{
	}

	public override ElementDescriptor ReadValueType(CellContext2 A_0)
	{
		// Always null for this token.
		return null;
	}

	public override Expression ParseCell(CellContext2 A_0)
	{
		byte[] data = this.afzg();
		int offset = this.afzh();
		SheetContext3 book = A_0.GetBook();
		// The unsigned reference index is mapped through tcx to both a book index and a sheet
		// index. A reference into any book other than the current one resolves to N/A.
		int refIndex = BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = book.tcx().mef(refIndex);
		int sheetIndex = book.tcx().meh(refIndex);
		if (bookIndex != book.tdb())
		{
			return FormulaErrorValue.NotAvailable;
		}
		if (sheetIndex < 0 || sheetIndex > book.Count)
		{
			return FormulaErrorValue.NotAvailable;
		}
		ushort options = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		CellIterator table = book.tco(sheetIndex).lop().tle(tableId);
		if (table == null)
		{
			return FormulaErrorValue.NotAvailable;
		}
		// Any set bit among bits 4 and 5 of the byte at offset+5, which is the high byte of the
		// options word, makes the reference unresolvable.
		if ((data[offset + 5] & 48) != 0)
		{
			return FormulaErrorValue.NotAvailable;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		// Only the first column is bounds-checked against the table's column list here; the last
		// column is used as read.
		if (firstColumn >= table.qrt().Count)
		{
			return FormulaErrorValue.NotAvailable;
		}
		// Stored columns are relative to the table, so they are shifted by its first column. For
		// example, qrp() 3 and a stored first column of 1 give sheet column 4.
		firstColumn = table.qrp() + firstColumn;
		lastColumn = table.qrp() + lastColumn;
		int firstRow = table.qrn();
		int lastRow = table.qro();
		// The low two bits of the options word select the row kind and bits 2 to 6 select the item
		// kind. For example, options 33 gives row kind 1 and item kind 8.
		int rowKind = options & 3;
		int itemKind = options >> 2 & 31;
		if (itemKind == 8)
		{
			// Item kind 8 needs qsl() to be true and then collapses the range to the table's last
			// row.
			if (!table.qsl())
			{
				return FormulaErrorValue.NotAvailable;
			}
			firstRow = lastRow = table.qro();
		}
		else if (itemKind == 16)
		{
			// Item kind 16 takes the row of the cell being evaluated, for both ends of the range.
			firstRow = lastRow = A_0.RowIndex;
		}
		else
		{
			// For other item kinds, qru() drops the first table row and qry() drops the last. Row
			// kind 0 then widens the range to every column from qrp() to qrr().
			if (table.qru())
			{
				firstRow++;
			}
			if (table.qry())
			{
				lastRow--;
			}
			if (rowKind == 0)
			{
				firstColumn = table.qrp();
				lastColumn = table.qrr();
			}
		}
		return new ReferenceResolver2(new CellRange12(book.tcx().meg(refIndex), firstRow, firstColumn, lastRow, lastColumn));
	}

	public override Expression OffsetBy(int A_0, int A_1, CellContext2 A_2)
	{
		// The stored token is not shifted itself; the resolved expression is offset instead.
		return this.ParseCell(A_2).OffsetBy(A_0, A_1, A_2);
	}

	public virtual BindResult Bind(CellContext2 A_0, ElementDescriptor A_1)
	{
		return this.ParseCell(A_0).Bind(A_0, A_1);
	}

	public override void AppendTo(StringBuilder A_0, CellContext2 A_1)
	{
		// Every fixed text fragment below is fetched from RecordTableEnumerator.b with this same
		// id.
		int textId = 19;
		byte[] data = this.afzg();
		int offset = this.afzh();
		SheetContext3 book = A_1.GetBook();
		int refIndex = BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = book.tcx().mef(refIndex);
		int sheetIndex = book.tcx().meh(refIndex);
		if (bookIndex != book.tdb())
		{
			A_0.Append(RecordTableEnumerator.b("", textId));
			return;
		}
		if (sheetIndex < 0 || sheetIndex > book.Count)
		{
			A_0.Append(RecordTableEnumerator.b("", textId));
			return;
		}
		ushort options = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		CellIterator table = book.tco(sheetIndex).lop().tle(tableId);
		if (table == null || (data[offset + 5] & 48) != 0)
		{
			A_0.Append(RecordTableEnumerator.b("", textId));
			return;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.qrt().Count)
		{
			A_0.Append(RecordTableEnumerator.b("", textId));
		}
		// An out-of-range last column falls back to the first column, so only one column name is
		// written.
		if (lastColumn >= table.qrt().Count)
		{
			lastColumn = firstColumn;
		}
		int rowKind = options & 3;
		int itemKind = options >> 2 & 31;
		// Item kinds 8 and 16 emit the same text: the table name, two opening brackets, fixed
		// fragments, and the first column's name, plus the last column's name when it differs.
		if (itemKind == 8)
		{
			A_0.Append(table.qtb());
			A_0.Append('[');
			A_0.Append('[');
			A_0.Append(RecordTableEnumerator.b("", textId));
			A_0.Append(RecordTableEnumerator.b("", textId));
			// Column names are taken from the table's own column list by table-relative index and
			// formatted through kca.
			A_0.Append(CellAddressFormatter.kca(table.qrt().attq(firstColumn).aajf()));
			A_0.Append(RecordTableEnumerator.b("", textId));
			if (lastColumn != firstColumn)
			{
				A_0.Append(RecordTableEnumerator.b("", textId));
				A_0.Append(CellAddressFormatter.kca(table.qrt().attq(lastColumn).aajf()));
				A_0.Append(RecordTableEnumerator.b("", textId));
			}
			A_0.Append(RecordTableEnumerator.b("", textId));
			return;
		}
		if (itemKind == 16)
		{
			A_0.Append(table.qtb());
			A_0.Append('[');
			A_0.Append('[');
			A_0.Append(RecordTableEnumerator.b("", textId));
			A_0.Append(RecordTableEnumerator.b("", textId));
			A_0.Append(CellAddressFormatter.kca(table.qrt().attq(firstColumn).aajf()));
			A_0.Append(RecordTableEnumerator.b("", textId));
			if (lastColumn != firstColumn)
			{
				A_0.Append(RecordTableEnumerator.b("", textId));
				A_0.Append(CellAddressFormatter.kca(table.qrt().attq(lastColumn).aajf()));
				A_0.Append(RecordTableEnumerator.b("", textId));
			}
			A_0.Append(RecordTableEnumerator.b("", textId));
			return;
		}
		// Row kind 0 writes only the table name followed by one fragment.
		if (rowKind == 0)
		{
			A_0.Append(table.qtb());
			A_0.Append(RecordTableEnumerator.b("", textId));
			return;
		}
		// The table name is left out when the formula's cell is on the referenced sheet and lies
		// within the table's row and column bounds.
		bool insideTable = A_1.Index == sheetIndex
			&& A_1.RowIndex >= table.qrn()
			&& A_1.RowIndex <= table.qro()
			&& A_1.ColumnIndex >= table.qrp()
			&& A_1.ColumnIndex <= table.qrr();
		if (!insideTable)
		{
			A_0.Append(table.qtb());
		}
		A_0.Append('[');
		// A single column is written as one bracketed name. A span is written as two bracketed
		// names joined by a fragment and wrapped in an outer pair of brackets.
		if (firstColumn == lastColumn)
		{
			A_0.Append(CellAddressFormatter.kca(table.qrt().attq(firstColumn).aajf()));
		}
		else
		{
			A_0.Append('[');
			A_0.Append(CellAddressFormatter.kca(table.qrt().attq(firstColumn).aajf()));
			A_0.Append(RecordTableEnumerator.b("", textId));
			A_0.Append(CellAddressFormatter.kca(table.qrt().attq(lastColumn).aajf()));
			A_0.Append(']');
		}
		A_0.Append(']');
	}
}
