/*
 * Decodes a 14-byte table reference record into a cell range and writes it as formula text.
 * ParseRecord and the text writer run the same checks. The index at offset 2 must resolve to the
 * session's own book and to a sheet index from 0 to Count. The table id at offset 6 must resolve
 * on that sheet, and bits 0x30 of the byte at offset 5 must be clear. A failed check returns
 * MatchSentinels.rkj or writes nothing, and the evaluation overloads reparse the record on every
 * call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal class FormulaRecord : BiffRecordBase
{
	/// <summary>
	/// The base gets the fixed record length of 14, and fields are read at offsets 2 through 13
	/// from offset.
	/// </summary>
	public FormulaRecord(byte[] data, int offset)
		: base(data, offset, 14)
	{
	}

	public override CellValue3 CreateEmptyFormula(EvaluationContext context)
	{
		return default(CellValue3);
	}

	public override ExpressionNode ParseRecord(EvaluationContext context)
	{
		byte[] data = adbr();
		int offset = adbs();
		Session session = context.fgz();
		int index = BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = session.qxj().keb(index);
		int sheetIndex = session.qxj().kea(index);
		if (bookIndex != session.qxp())
		{
			return MatchSentinels.rkj;
		}
		if (sheetIndex < 0)
		{
			return MatchSentinels.rkj;
		}
		if (sheetIndex > session.Count)
		{
			return MatchSentinels.rkj;
		}
		ushort flags = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		CellNode table = session.qxe(sheetIndex).jok().rfz(tableId);
		if (table == null)
		{
			return MatchSentinels.rkj;
		}
		if ((data[offset + 5] & 0x30) != 0)
		{
			return MatchSentinels.rkj;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.ook().Count)
		{
			return MatchSentinels.rkj;
		}
		// Stored columns are relative to the table, so adding oof() turns them into sheet columns;
		// with oof() 3 and stored 1 and 2 the range covers columns 4 to 5.
		firstColumn = table.oof() + firstColumn;
		lastColumn = table.oof() + lastColumn;
		int firstRow = table.ooe();
		int lastRow = table.ooh();
		// Bits 0-1 give the column mode and bits 2-6 the row mode, so flags 0x20 give row mode 8
		// and 0x40 give 16.
		int columnMode = flags & 3;
		int rowMode = flags >> 2 & 0x1F;
		// Row mode 8 narrows the range to the single row ooh(), and only when opb() is true.
		if (rowMode == 8)
		{
			if (!table.opb())
			{
				return MatchSentinels.rkj;
			}
			firstRow = (lastRow = table.ooh());
		}
		else if (rowMode == 16)
		{
			// Row mode 16 takes the single row fgo from the context.
			firstRow = (lastRow = context.fgo);
		}
		else
		{
			// Other row modes span ooe() to ooh(), dropping the top row when ool() is true and the
			// bottom row when ooi() is true; column mode 0 then widens the columns to oof()
			// through ooj().
			if (table.ool())
			{
				firstRow++;
			}
			if (table.ooi())
			{
				lastRow--;
			}
			if (columnMode == 0)
			{
				firstColumn = table.oof();
				lastColumn = table.ooj();
			}
		}
		return new ParentRangeReference(new FormulaSegment(session.qxj().kdz(index), firstRow, firstColumn, lastRow, lastColumn));
	}

	public override ExpressionNode __n5feceb66ffc86f38d952786c(int row, int column, EvaluationContext context)
	{
		return ParseRecord(context).__n5feceb66ffc86f38d952786c(row, column, context);
	}

	public virtual EvaluationResult __n5feceb66ffc86f38d952786c(EvaluationContext context, CellValue3 value)
	{
		return ParseRecord(context).__n5feceb66ffc86f38d952786c(context, value);
	}

	public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, EvaluationContext context)
	{
		byte[] data = adbr();
		int offset = adbs();
		Session session = context.fgz();
		int index = BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = session.qxj().keb(index);
		int sheetIndex = session.qxj().kea(index);
		if (bookIndex != session.qxp())
		{
			builder.Append("");
			return;
		}
		if (sheetIndex < 0 || sheetIndex > session.Count)
		{
			builder.Append("");
			return;
		}
		ushort flags = BitConverter.ToUInt16(data, offset + 4);
		int tableId = BitConverter.ToInt32(data, offset + 6);
		CellNode table = session.qxe(sheetIndex).jok().rfz(tableId);
		if (table == null || (data[offset + 5] & 0x30) != 0)
		{
			builder.Append("");
			return;
		}
		// Unlike ParseRecord, columns stay table-relative here because they index the table's
		// column list to get names.
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.ook().Count)
		{
			builder.Append("");
		}
		// A last column past the column list collapses the text to the single first column.
		if (lastColumn >= table.ook().Count)
		{
			lastColumn = firstColumn;
		}
		int columnMode = flags & 3;
		int rowMode = flags >> 2 & 0x1F;
		if (rowMode == 8)
		{
			builder.Append(table.zalnenor());
			builder.Append('[');
			builder.Append('[');
			builder.Append("");
			builder.Append("");
			builder.Append(FormulaFormatter.icl(table.ook().aqmn(firstColumn).xrl()));
			builder.Append("");
			if (lastColumn != firstColumn)
			{
				builder.Append("");
				builder.Append(FormulaFormatter.icl(table.ook().aqmn(lastColumn).xrl()));
				builder.Append("");
			}
			builder.Append("");
			return;
		}
		if (rowMode == 16)
		{
			builder.Append(table.zalnenor());
			builder.Append('[');
			builder.Append('[');
			builder.Append("");
			builder.Append("");
			builder.Append(FormulaFormatter.icl(table.ook().aqmn(firstColumn).xrl()));
			builder.Append("");
			if (lastColumn != firstColumn)
			{
				builder.Append("");
				builder.Append(FormulaFormatter.icl(table.ook().aqmn(lastColumn).xrl()));
				builder.Append("");
			}
			builder.Append("");
			return;
		}
		// Column mode 0 with an ordinary row mode names the whole table, so only its name is
		// written.
		if (columnMode == 0)
		{
			builder.Append(table.zalnenor());
			builder.Append("");
			return;
		}
		// The table name is left off only when the context is on this sheet and its fgo row and
		// fgp column fall inside the table's bounds.
		bool sameSheet = context.fgs == sheetIndex;
		if (!sameSheet || context.fgo < table.ooe() || context.fgo > table.ooh() || context.fgp < table.oof() || context.fgp > table.ooj())
		{
			builder.Append(table.zalnenor());
		}
		builder.Append('[');
		if (firstColumn != lastColumn)
		{
			builder.Append('[');
			builder.Append(FormulaFormatter.icl(table.ook().aqmn(firstColumn).xrl()));
			builder.Append("");
			builder.Append(FormulaFormatter.icl(table.ook().aqmn(lastColumn).xrl()));
			builder.Append(']');
		}
		else
		{
			builder.Append(FormulaFormatter.icl(table.ook().aqmn(firstColumn).xrl()));
		}
		builder.Append(']');
	}
}
