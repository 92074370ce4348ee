/*
 * Decodes a table reference record from the shared byte buffer at the record offset. It reads a
 * sheet index at byte 2, an options word at byte 4, a table id at byte 6 and two relative column
 * indexes at bytes 10 and 12. ParseRecord turns these into a cell-area reference, and the text
 * writer turns them into formula text. Both run the same validation sequence, and any failed check
 * gives ElementConstants.rtg or the text "#REF!". The two other operand overrides parse first and
 * then forward to the resulting operand, while ResolveRecord returns the default mode.
 */
using System;
using System.Text;

/// <summary>
/// Represents a structured reference to one or more columns of a table,
/// optionally limited to a special part of the table.
/// </summary>
internal class FormulaRecord : BiffRecord2
{
	public FormulaRecord(byte[] data, int offset)
		: base(data, offset, 0xe)
	{
	}

	public override ResolveMode ResolveRecord(EvalContext context)
	{
		return default(ResolveMode);
	}

	public override Operand ParseRecord(EvalContext context)
	{
		byte[] aryData = admc();
		int nOffset = admd();
		SheetCollection book = context.fom();
		// The sheet index maps to a first and a last sheet number, and only a reference whose
		// first sheet equals book.rgn() goes on.
		int sheetIndex = BitConverter.ToUInt16(aryData, nOffset + 2);
		int nFirstSheet = book.rgj().klt(sheetIndex);
		int nLastSheet = book.rgj().kls(sheetIndex);

		if (nFirstSheet != book.rgn())
		{
			return ElementConstants.rtg;
		}

		// A last sheet equal to book.Count passes, and only negative values or values above the
		// count fail.
		if (nLastSheet < 0 || nLastSheet > book.Count)
		{
			return ElementConstants.rtg;
		}

		ushort wOptions = BitConverter.ToUInt16(aryData, nOffset + 4);
		int tableId = BitConverter.ToInt32(aryData, nOffset + 6);
		CellRecord table = book.rga(nLastSheet).jvz().rov(tableId);

		if (table == null)
		{
			return ElementConstants.rtg;
		}

		// Either of bits 0x30 in the options word's high byte, byte 5, rejects the reference.
		if ((aryData[nOffset + 5] & 0x30) != 0)
		{
			return ElementConstants.rtg;
		}

		int colFirst_1 = BitConverter.ToUInt16(aryData, nOffset + 10);
		int colLast_1 = BitConverter.ToUInt16(aryData, nOffset + 12);

		// Only the first column is bounds-checked here, and colLast_1 is used as read.
		if (colFirst_1 >= table.owq().Count)
		{
			return ElementConstants.rtg;
		}

		// add the relative column offsets to the table's first column
		colFirst_1 = table.owl() + colFirst_1;
		// For example, if owl() is 3, relative columns 1 and 2 become columns 4 and 5.
		colLast_1 = table.owl() + colLast_1;
		int rwFirst_1 = table.owk();
		int rwLast_1 = table.own();
		// The low two bits select column handling, and bits 2 to 6 form a five-bit mask in which 8
		// and 16 are special cases.
		ushort wFlags = (ushort)(wOptions & 3);

		ushort wColMask = (ushort)((wOptions >> 2) & 0x1f);

		if (wColMask == 8)
		{
			if (!table.oxh())
			{
				return ElementConstants.rtg;
			}

			// Mask 8 keeps only the row from own() and fails unless oxh() is true.
			rwFirst_1 = rwLast_1 = table.own();
		}
		else if (wColMask == 16)
		{
			// Mask 16 narrows the area to the evaluating context's row.
			rwFirst_1 = rwLast_1 = context.fob;
		}
		else
		{
			// Otherwise, the top row moves down one when owr() is true and the bottom row moves up
			// one when owo() is true.
			if (table.owr())
			{
				rwFirst_1++;
			}

			if (table.owo())
			{
				rwLast_1--;
			}

			if (wFlags == 0)
			{
				// With zero flags, the columns widen to the table's full span from owl() to owp().
				colFirst_1 = table.owl();
				colLast_1 = table.owp();
			}
		}

		return new CellReference(new CellArea(book.rgj().klr(sheetIndex), rwFirst_1, colFirst_1, rwLast_1, colLast_1));
	}

	public override Operand __n5feceb66ffc86f38d952786c(int _eByte,
		int _ecByte, EvalContext context)
	{
		// The record is reparsed on every call, and the result is not cached.
		return (ParseRecord(context)).__n5feceb66ffc86f38d952786c(_eByte, _ecByte, context);
	}

	public virtual Expression __n5feceb66ffc86f38d952786c(EvalContext context, ResolveMode mode)
	{
		return ParseRecord(context).__n5feceb66ffc86f38d952786c(context, mode);
	}

	public override void __n5feceb66ffc86f38d952786c(StringBuilder builder,
		EvalContext context)
	{
		byte[] aryData = admc();
		int nOffset = admd();
		SheetCollection book = context.fom();
		int sheetIndex = BitConverter.ToUInt16(aryData, nOffset + 2);
		int nFirstSheet = book.rgj().klt(sheetIndex);
		int nLastSheet = book.rgj().kls(sheetIndex);

		if (nFirstSheet != book.rgn())
		{
			builder.Append("#REF!");

			return;
		}

		if (nLastSheet < 0 || nLastSheet > book.Count)
		{
			builder.Append("#REF!");

			return;
		}

		ushort wOptions = BitConverter.ToUInt16(aryData, nOffset + 4);
		int tableId = BitConverter.ToInt32(aryData, nOffset + 6);
		CellRecord table = book.rga(nLastSheet).jvz().rov(tableId);

		if (table == null)
		{
			builder.Append("#REF!");

			return;
		}

		if ((aryData[nOffset + 5] & 0x30) != 0)
		{
			builder.Append("#REF!");

			return;
		}

		int colFirst_1 = BitConverter.ToUInt16(aryData, nOffset + 10);
		int colLast_1 = BitConverter.ToUInt16(aryData, nOffset + 12);

		if (colFirst_1 >= table.owq().Count)
		{
			builder.Append("#REF!");

			return;
		}

		// Unlike ParseRecord, an out-of-range last column here collapses to the first column, so a
		// single name is written.
		if (colLast_1 >= table.owq().Count)
		{
			colLast_1 = colFirst_1;
		}

		ushort wFlags = (ushort)(wOptions & 3);

		ushort wColMask = (ushort)((wOptions >> 2) & 0x1f);

		// Both masks write the table text, then "[[Sheet]", the first column name, "]", an
		// optional ":" with a second name and "]", and a closing "]".
		if (wColMask == 8 || wColMask == 16)
		{
			builder.Append(table.oxy());
			builder.Append('[');
			builder.Append('[');
			builder.Append("Sheet");
			builder.Append("]");
			builder.Append(FormulaFormatter.ijy(table.owq().aqyh(colFirst_1).ybj()));
			builder.Append("]");
			if (colFirst_1 != colLast_1)
			{
				builder.Append(":");
				builder.Append(FormulaFormatter.ijy(table.owq().aqyh(colLast_1).ybj()));
				builder.Append("]");
			}
			builder.Append("]");

			return;
		}

		if (wFlags == 0)
		{
			builder.Append(table.oxy());
			builder.Append("[Sheet]");

			return;
		}

		// The table text prefix is left off only when the context cell is on the same sheet and
		// inside the table's row and column bounds.
		bool sameSheet = context.fof == nLastSheet;

		if (!sameSheet
			|| context.fob < table.owk()
			|| context.fob > table.own()
			|| context.foc < table.owl()
			|| context.foc > table.owp())
		{
			builder.Append(table.oxy());
		}

		builder.Append('[');

		if (colFirst_1 == colLast_1)
		{
			builder.Append(FormulaFormatter.ijy(table.owq().aqyh(colFirst_1).ybj()));
		}
		else
		{
			// A column range gets an inner pair of brackets around "first:last".
			builder.Append('[');
			builder.Append(FormulaFormatter.ijy(table.owq().aqyh(colFirst_1).ybj()));
			builder.Append(":");
			builder.Append(FormulaFormatter.ijy(table.owq().aqyh(colLast_1).ybj()));
			builder.Append(']');
		}

		builder.Append(']');
	}
}
