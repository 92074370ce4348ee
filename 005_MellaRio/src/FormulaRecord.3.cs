/*
 * Decodes a structured table reference from the record's bytes at its offset and resolves it
 * through the session's extern sheet list to a table on a local sheet. ParseCell turns it into a
 * sheet cell range, and WriteFormula turns it into formula text built from the table and column
 * names. Offset and ToExpression both call ParseCell again, so they always work from the current
 * table layout. Each check that fails on the way yields a reference error: a foreign workbook, a
 * sheet index out of range, an unknown table id, set bits under mask 0x30, or a first column past
 * the table's width.
 */
using System;
using System.Text;

internal class FormulaRecord : RecordBase {
	/// <summary>
	/// The 14 passed to the base matches the span read here: fields run from offset+2 to offset+13
	/// (refIndex at +2, flags at +4, table id at +6, columns at +10 and +12).
	/// </summary>
	public FormulaRecord(byte[] A_0, int A_1)
		: base(A_0, A_1, 14)
	{
	}

	public override CellFlag GetValue(Context A_0)
	{
		return CellFlag.FormulaReferenceSingle;
	}

    public override Operand ParseCell(Context A_0)
	{
		byte[] array = base.GetData();
		int offset = base.GetOffset();
		Session session = A_0.GetSession();
		// The extern sheet index supplies both the workbook and the sheet; only references into
		// the local workbook can be resolved.
		ushort refIndex = BitConverter.ToUInt16(array, offset + 2);
		int bookIndex = session.GetExternSheets().GetBookIndex(refIndex);
		int sheetIndex = session.GetExternSheets().GetSheetIndex(refIndex);
		if (bookIndex != session.GetLocalBookIndex())
		{
			return ErrorCodeToken.RefError;
		}
		if (sheetIndex < 0)
		{
			return ErrorCodeToken.RefError;
		}
		if (sheetIndex > session.Count)
		{
			return ErrorCodeToken.RefError;
		}
		ushort flags = BitConverter.ToUInt16(array, offset + 4);
		int tableId = BitConverter.ToInt32(array, offset + 6);
		RowEntry table = session.GetSheet(sheetIndex).GetTables().FindById(tableId);
		if (table == null)
		{
			return ErrorCodeToken.RefError;
		}
		// Byte offset+5 is the high byte of the flags word, so this tests bits 12 and 13 of flags.
		if ((array[offset + 5] & 0x30) != 0)
		{
			return ErrorCodeToken.RefError;
		}
		int firstColumn = BitConverter.ToUInt16(array, offset + 10);
		int lastColumn = BitConverter.ToUInt16(array, offset + 12);
		if (firstColumn >= table.GetColumns().Count)
		{
			return ErrorCodeToken.RefError;
		}
		// Stored columns are relative to the table; with the table starting at sheet column 3, a
		// stored 1 becomes column 4.
		firstColumn = table.FirstColumn() + firstColumn;
		lastColumn = table.FirstColumn() + lastColumn;
		int firstRow = table.FirstRow();
		int lastRow = table.LastRow();
		// Flags 0x20 gives kind 8 and rowMode 0, and 0x40 gives kind 16.
		int rowMode = flags & 3;
		int kind = (flags >> 2) & 0x1F;
		// Kind 8 selects only the table's last row and needs a visible totals row; kind 16 selects
		// the formula's own row, A_0.Row.
		if (kind == 8)
		{
			if (!table.IsTotalsRowVisible())
			{
				return ErrorCodeToken.RefError;
			}
			firstRow = (lastRow = table.LastRow());
		}
		else if (kind == 16)
		{
			firstRow = (lastRow = A_0.Row);
		}
		else
		{
			// Any other kind covers only the data rows, dropping the header and totals rows. With
			// rowMode 0 it also widens to every table column.
			if (table.HasHeaderRow())
			{
				firstRow++;
			}
			if (table.HasTotalsRow())
			{
				lastRow--;
			}
			if (rowMode == 0)
			{
				firstColumn = table.FirstColumn();
				lastColumn = table.LastColumn();
			}
		}
		return new ReferenceToken(new CellRange2(session.GetExternSheets().GetSheetName(refIndex), firstRow, firstColumn, lastRow, lastColumn));
	}

	/// <summary>
	/// The range is resolved anew on each call and then shifted by the given amounts.
	/// </summary>
	public override Operand Offset(int A_0, int A_1, Context A_2)
	{
		return this.ParseCell(A_2).Offset(A_0, A_1, A_2);
	}

    public virtual FormulaExpression ToExpression(Context A_0, CellFlag A_1)
	{
		return this.ParseCell(A_0).ToExpression(A_0, A_1);
	}

    public override void WriteFormula(StringBuilder A_0, Context A_1)
    {
        byte[] array = base.GetData();
        int offset = base.GetOffset();
        Session session = A_1.GetSession();
        ushort refIndex = BitConverter.ToUInt16(array, offset + 2);
        int bookIndex = session.GetExternSheets().GetBookIndex(refIndex);
        int sheetIndex = session.GetExternSheets().GetSheetIndex(refIndex);
        if (bookIndex != session.GetLocalBookIndex())
        {
            A_0.Append("#REF!");
            return;
        }
        if (sheetIndex < 0 || sheetIndex > session.Count)
        {
            A_0.Append("#REF!");
            return;
        }
        ushort flags = BitConverter.ToUInt16(array, offset + 4);
        int tableId = BitConverter.ToInt32(array, offset + 6);
        RowEntry table = session.GetSheet(sheetIndex).GetTables().FindById(tableId);
        if (table == null || (array[offset + 5] & 0x30) != 0)
        {
            A_0.Append("#REF!");
            return;
        }
        int firstColumn = BitConverter.ToUInt16(array, offset + 10);
        int lastColumn = BitConverter.ToUInt16(array, offset + 12);
        if (firstColumn >= table.GetColumns().Count)
        {
            A_0.Append("#REF!");
            return;
        }
        // An out-of-range last column is clamped so that only a single column is written.
        if (lastColumn >= table.GetColumns().Count)
        {
            lastColumn = firstColumn;
        }
        int rowMode = flags & 3;
        int kind = (flags >> 2) & 0x1F;
        if (kind == 8 || kind == 16)
        {
            A_0.Append(table.GetName());
            A_0.Append('[');
            A_0.Append('[');
            A_0.Append("#REF!");
            A_0.Append("#REF!");
            A_0.Append(TokenWriter.Escape(table.GetColumns().GetItem(firstColumn).GetName()));
            A_0.Append("#REF!");
            if (lastColumn != firstColumn)
            {
                A_0.Append("#REF!");
                A_0.Append(TokenWriter.Escape(table.GetColumns().GetItem(lastColumn).GetName()));
                A_0.Append("#REF!");
            }
            A_0.Append("#REF!");
            return;
        }
        // With rowMode 0 the reference names the whole table and lists no columns.
        if (rowMode == 0)
        {
            A_0.Append(table.GetName());
            A_0.Append("#REF!");
            return;
        }
        // The table name is left out only when the formula cell is on the same sheet and inside
        // the table's row and column bounds.
        bool sameSheet = A_1.SheetIndex == sheetIndex;
        if (!sameSheet || A_1.Row < table.FirstRow() || A_1.Row > table.LastRow() || A_1.Column < table.FirstColumn() || A_1.Column > table.LastColumn())
        {
            A_0.Append(table.GetName());
        }
        A_0.Append('[');
        // One column is written as [Name]; a span puts the two escaped column names inside an
        // extra pair of brackets.
        if (firstColumn == lastColumn)
        {
            A_0.Append(TokenWriter.Escape(table.GetColumns().GetItem(firstColumn).GetName()));
        }
        else
        {
            A_0.Append('[');
            A_0.Append(TokenWriter.Escape(table.GetColumns().GetItem(firstColumn).GetName()));
            A_0.Append("#REF!");
            A_0.Append(TokenWriter.Escape(table.GetColumns().GetItem(lastColumn).GetName()));
            A_0.Append(']');
        }
        A_0.Append(']');
    }
}
