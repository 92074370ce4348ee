/*
 * Decodes a 14-byte formula token that names a table by id and a span of its columns, either into
 * a range reference (Parse) or into formula text (AppendText). Both read the extern-sheet index at
 * offset+2, flags at +4, table id at +6 and first and last column at +10 and +12. GetCellAt and
 * ToExpression re-run Parse on each call.
 */
using System.Text;
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellRecord : FormulaToken2
{
	/// <summary>
	/// Fixed token length 14; the last field read, at offset+12, ends at offset+13.
	/// </summary>
	public CellRecord(byte[] data, int offset) : base(data, offset, 14)
	{
	}

	public override BindingOptions GetKind(FormulaContext context)
	{
		BindingOptions result = default(BindingOptions);
		return result;
	}

	/// <summary>
	/// Each failed check returns ErrorConstant.tey in place of a range rather than throwing.
	/// </summary>
	public override Cell Parse(FormulaContext context)
	{
		byte[] data = Data();
		int offset = Offset();
		Workbook2 workbook = context.gwe();
		int externSheetIndex = BitConverter.ToUInt16(data, offset + 2);
		// The extern-sheet index maps both to a workbook index, which must equal workbook.ssf(),
		// and to a sheet index.
		int externalWorkbookIndex = workbook.ssb().lwi(externSheetIndex);
		int sheetIndex = workbook.ssb().lwh(externSheetIndex);
		if (externalWorkbookIndex != workbook.ssf())
		{
			return ErrorConstant.tey;
		}
		if (sheetIndex < 0)
		{
			return ErrorConstant.tey;
		}
		if (sheetIndex > workbook.Count)
		{
			return ErrorConstant.tey;
		}
		ushort controlFlags = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		RecordBlock table = workbook.srt(sheetIndex).lgn().taq(tableId);
		if (table == null)
		{
			return ErrorConstant.tey;
		}
		// Either bit of 0x30 in the byte at offset+5 makes the reference an error.
		if ((data[offset + 5] & 0x30) != 0)
		{
			return ErrorConstant.tey;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.qhs().Count)
		{
			return ErrorConstant.tey;
		}
		// Columns become sheet-absolute by adding table.qhn(): qhn() = 3 with columns 0 and 2
		// gives columns 3 to 5.
		firstColumn = table.qhn() + firstColumn;
		lastColumn = table.qhn() + lastColumn;
		int firstRow = table.qhm();
		int lastRow = table.qhp();
		// The low two flag bits give rowKind and the next five give specialItem: flags 0x0021
		// yield rowKind 1 and specialItem 8.
		int rowKind = controlFlags & 3;
		int specialItem = controlFlags >> 2 & 31;
		// specialItem 8 keeps only row qhp(), and is an error unless table.qij() is true.
		if (specialItem == 8)
		{
			if (!table.qij())
			{
				return ErrorConstant.tey;
			}
			firstRow = lastRow = table.qhp();
		}
		else if (specialItem == 16)
		{
			// specialItem 16 uses row context.gvt alone.
			firstRow = lastRow = context.gvt;
		}
		else
		{
			// Otherwise rows run from qhm() to qhp(), trimmed by one at the top if qht() and at
			// the bottom if qhq().
			if (table.qht())
			{
				firstRow++;
			}
			if (table.qhq())
			{
				lastRow--;
			}
			// rowKind 0 drops the decoded columns for the full width qhn() to qhr().
			if (rowKind == 0)
			{
				firstColumn = table.qhn();
				lastColumn = table.qhr();
			}
		}
		return new RangeReferenceToken(new CellArea2(workbook.ssb().lwg(externSheetIndex), firstRow, firstColumn, lastRow, lastColumn));
	}

	public override Cell GetCellAt(int row, int column, FormulaContext context)
	{
		return Parse(context).GetCellAt(row, column, context);
	}

	public virtual Expression ToExpression(FormulaContext context, BindingOptions options)
	{
		return Parse(context).ToExpression(context, options);
	}

	/// <summary>
	/// Repeats Parse's checks, appending RecordTableEnumerator.b text instead of returning an error
	/// value when one fails.
	/// </summary>
	public override void AppendText(StringBuilder text, FormulaContext context)
	{
		byte[] data = Data();
		int offset = Offset();
		Workbook2 workbook = context.gwe();
		int externSheetIndex = BitConverter.ToUInt16(data, offset + 2);
		int externalWorkbookIndex = workbook.ssb().lwi(externSheetIndex);
		int sheetIndex = workbook.ssb().lwh(externSheetIndex);
		if (externalWorkbookIndex != workbook.ssf())
		{
			text.Append(RecordTableEnumerator.b("", 17));
			return;
		}
		if (sheetIndex < 0 || sheetIndex > workbook.Count)
		{
			text.Append(RecordTableEnumerator.b("", 17));
			return;
		}
		ushort controlFlags = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		RecordBlock table = workbook.srt(sheetIndex).lgn().taq(tableId);
		if (table == null || (data[offset + 5] & 0x30) != 0)
		{
			text.Append(RecordTableEnumerator.b("", 17));
			return;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.qhs().Count)
		{
			text.Append(RecordTableEnumerator.b("", 17));
		}
		// An out-of-range last column falls back to the first column.
		if (lastColumn >= table.qhs().Count)
		{
			lastColumn = firstColumn;
		}
		int rowKind = controlFlags & 3;
		int specialItem = controlFlags >> 2 & 31;
		// specialItem 8 and 16 write identical text: qja(), two brackets, the first column name,
		// and the last one if different.
		if (specialItem == 8)
		{
			text.Append(table.qja());
			text.Append('[');
			text.Append('[');
			text.Append(RecordTableEnumerator.b("", 17));
			text.Append(RecordTableEnumerator.b("", 17));
			text.Append(FormulaWriter.NormalizeQuotes(table.qhs().aslz(firstColumn).zng()));
			text.Append(RecordTableEnumerator.b("", 17));
			if (lastColumn != firstColumn)
			{
				text.Append(RecordTableEnumerator.b("", 17));
				text.Append(FormulaWriter.NormalizeQuotes(table.qhs().aslz(lastColumn).zng()));
				text.Append(RecordTableEnumerator.b("", 17));
			}
			text.Append(RecordTableEnumerator.b("", 17));
			return;
		}
		if (specialItem == 16)
		{
			text.Append(table.qja());
			text.Append('[');
			text.Append('[');
			text.Append(RecordTableEnumerator.b("", 17));
			text.Append(RecordTableEnumerator.b("", 17));
			text.Append(FormulaWriter.NormalizeQuotes(table.qhs().aslz(firstColumn).zng()));
			text.Append(RecordTableEnumerator.b("", 17));
			if (lastColumn != firstColumn)
			{
				text.Append(RecordTableEnumerator.b("", 17));
				text.Append(FormulaWriter.NormalizeQuotes(table.qhs().aslz(lastColumn).zng()));
				text.Append(RecordTableEnumerator.b("", 17));
			}
			text.Append(RecordTableEnumerator.b("", 17));
			return;
		}
		if (rowKind == 0)
		{
			text.Append(table.qja());
			text.Append(RecordTableEnumerator.b("", 17));
			return;
		}
		// qja() is left out only when context.gvx equals sheetIndex and gvt and gvu lie within the
		// table's row and column bounds.
		bool sameSheet = context.gvx == sheetIndex;
		if (!sameSheet || context.gvt < table.qhm() || context.gvt > table.qhp() || context.gvu < table.qhn() || context.gvu > table.qhr())
		{
			text.Append(table.qja());
		}
		text.Append('[');
		// A column span gets an extra bracket pair; a single column name sits inside one bracket
		// pair.
		if (firstColumn != lastColumn)
		{
			text.Append('[');
			text.Append(FormulaWriter.NormalizeQuotes(table.qhs().aslz(firstColumn).zng()));
			text.Append(RecordTableEnumerator.b("", 17));
			text.Append(FormulaWriter.NormalizeQuotes(table.qhs().aslz(lastColumn).zng()));
			text.Append(']');
		}
		else
		{
			text.Append(FormulaWriter.NormalizeQuotes(table.qhs().aslz(firstColumn).zng()));
		}
		text.Append(']');
	}
}
