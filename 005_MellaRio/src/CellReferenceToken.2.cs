/*
 * Turns a 14-byte formula token that points at columns of a ColumnBlock on a worksheet into a cell
 * range, and writes the token's text form. Parse reads a sheet reference at offset 2, flags at
 * offset 4, a 32-bit block id at offset 6, and first and last column indices at offsets 10 and 12.
 * It then finds the block on that sheet and shifts the columns by the block's starting column.
 * GetItem and Evaluate call Parse and pass the work to the ReferenceToken2 it returns. AppendTo
 * repeats the same lookups and checks on its own, writing text where Parse would return
 * ErrorConstants.xcm.
 */
using System;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;

internal partial class CellReferenceToken : FormulaToken3
{
	/// <summary>
	/// The fixed length 14 is the byte count that FormulaToken3.Matches compares.
	/// </summary>
	public CellReferenceToken(byte[] data, int offset) : base(data, offset, 14)
	{
	}

	public override ArgumentKind Precedence(FormulaContext context)
	{
		return ArgumentKind.Reference;
	}

	public override ArrayElement Parse(FormulaContext context)
	{
		byte[] data = Data;
		int offset = Offset;
		// The sheet reference is split through workbook.hss() into a book value (ailt) and a sheet
		// index (ailv), and the token resolves only when the book equals workbook.hsx().
		WorkbookContext workbook = context.aijp();
		int sheetRef = BitConverter.ToUInt16(data, offset + 2);
		int book = workbook.hss().ailt(sheetRef);
		int sheetIndex = workbook.hss().ailv(sheetRef);
		if (book != workbook.hsx() || sheetIndex < 0 || sheetIndex > workbook.Count)
			return ErrorConstants.xcm;
		ushort flags = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		ColumnBlock table = workbook.hsk(sheetIndex).fgb().fsy(tableId);
		// The value 48 tests bits 4 and 5 of the byte at offset 5, which are bits 12 and 13 of
		// flags, and either bit being set rejects the token.
		if (table == null || (data[offset + 5] & 48) != 0)
			return ErrorConstants.xcm;
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		// Only the first column is checked against the block's column count; both indices are
		// relative until offset by llt(), so with llt() = 3, indices 1 and 2 become columns 4 and
		// 5.
		if (firstColumn >= table.llx().Count)
			return ErrorConstants.xcm;
		firstColumn = table.llt() + firstColumn;
		lastColumn = table.llt() + lastColumn;
		int firstRow = table.llr();
		int lastRow = table.lls();
		// columnMode is the low two bits and rowMode is bits 2 to 6, so flags 0x20 gives rowMode 8
		// and flags 0x40 gives rowMode 16.
		int columnMode = flags & 3;
		int rowMode = flags >> 2 & 31;
		// Mode 8 narrows to the single row lls(), but only when lmp() is true. Mode 16 narrows to
		// the formula's own row, context.aije.
		if (rowMode == 8)
		{
			if (!table.lmp())
				return ErrorConstants.xcm;
			firstRow = lastRow = table.lls();
		}
		else if (rowMode == 16)
		{
			firstRow = lastRow = context.aije;
		}
		else
		{
			// In every other mode the rows run from llr() to lls(), dropping the first row when
			// lly() is true and the last when lmc() is true. Column mode 0 widens the columns to
			// the block's full llt() to llv() span.
			if (table.lly())
				firstRow++;
			if (table.lmc())
				lastRow--;
			if (columnMode == 0)
			{
				firstColumn = table.llt();
				lastColumn = table.llv();
			}
		}
		return new ReferenceToken2(new CellRange(workbook.hss().ailu(sheetRef), firstRow, firstColumn, lastRow, lastColumn));
	}

	public override ArrayElement GetItem(int row, int column, FormulaContext context)
	{
		return Parse(context).GetItem(row, column, context);
	}

	public virtual FormulaResult Evaluate(FormulaContext context, ArgumentKind kind)
	{
		return Parse(context).Evaluate(context, kind);
	}

	public override void AppendTo(StringBuilder builder, FormulaContext context)
	{
		byte[] data = Data;
		int offset = Offset;
		WorkbookContext workbook = context.aijp();
		int sheetRef = BitConverter.ToUInt16(data, offset + 2);
		int book = workbook.hss().ailt(sheetRef);
		int sheetIndex = workbook.hss().ailv(sheetRef);
		if (book != workbook.hsx() || sheetIndex < 0 || sheetIndex > workbook.Count)
		{
			builder.Append(FilePassRecord.b("", 15));
			return;
		}
		ushort flags = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		ColumnBlock table = workbook.hsk(sheetIndex).fgb().fsy(tableId);
		if (table == null || (data[offset + 5] & 48) != 0)
		{
			builder.Append(FilePassRecord.b("", 15));
			return;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.llx().Count)
			builder.Append(FilePassRecord.b("", 15));
		// A last column beyond the block's column count is set to the first column, which selects
		// the single-column text form below.
		if (lastColumn >= table.llx().Count)
			lastColumn = firstColumn;
		int columnMode = flags & 3;
		int rowMode = flags >> 2 & 31;
		// Modes 8 and 16 write the block name, two opening brackets, fixed pieces and the
		// formatted column name. The second column name is written only when it differs from the
		// first.
		if (rowMode == 8 || rowMode == 16)
		{
			builder.Append(table.lnf());
			builder.Append('[');
			builder.Append('[');
			builder.Append(FilePassRecord.b("", 15));
			builder.Append(FilePassRecord.b("", 15));
			builder.Append(RefFormatter.xcw(table.llx().aiek(firstColumn).rls()));
			builder.Append(FilePassRecord.b("", 15));
			if (lastColumn != firstColumn)
			{
				builder.Append(FilePassRecord.b("", 15));
				builder.Append(RefFormatter.xcw(table.llx().aiek(lastColumn).rls()));
				builder.Append(FilePassRecord.b("", 15));
			}
			builder.Append(FilePassRecord.b("", 15));
			return;
		}
		if (columnMode == 0)
		{
			builder.Append(table.lnf());
			builder.Append(FilePassRecord.b("", 15));
			return;
		}
		// The block name is left out only when the formula sits on the same sheet and its position
		// (aije, aijf) lies inside the block's rows llr to lls and columns llt to llv.
		bool sameSheet = context.aiji == sheetIndex;
		if (!sameSheet
			|| context.aije < table.llr() || context.aije > table.lls()
			|| context.aijf < table.llt() || context.aijf > table.llv())
		{
			builder.Append(table.lnf());
		}
		builder.Append('[');
		// A column span is written inside a nested pair of brackets with both names; a single
		// column gets one bracket pair.
		if (firstColumn != lastColumn)
		{
			builder.Append('[');
			builder.Append(RefFormatter.xcw(table.llx().aiek(firstColumn).rls()));
			builder.Append(FilePassRecord.b("", 15));
			builder.Append(RefFormatter.xcw(table.llx().aiek(lastColumn).rls()));
			builder.Append(']');
		}
		else
		{
			builder.Append(RefFormatter.xcw(table.llx().aiek(firstColumn).rls()));
		}
		builder.Append(']');
	}
}
