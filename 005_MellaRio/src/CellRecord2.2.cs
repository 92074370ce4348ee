/*
 * Decodes a 14-byte formula token that names rows inside an external sheet range, and either
 * resolves it into a SheetReferenceToken over a DocumentRange or writes it back as formula text.
 * ReadRecord and WriteText read the same byte fields and reject the same cases (wrong book, sheet
 * index out of range, missing group, reserved flag bits, first row past the row list). ShiftBy and
 * Build resolve through ReadRecord first, so they inherit its empty-value outcomes.
 */
using System;
using System.Text;

internal class CellRecord2 : ByteSegment
{
	/// <summary>
	/// The record length is fixed at 14 bytes, covering every field read below, from offset+2
	/// through the ushort at offset+12.
	/// </summary>
	public CellRecord2(byte[] data, int offset) : base(data, offset, 14)
	{
	}

	public override CellFormat8 ResolveEmpty(EvalContext context)
	{
		return 0;
	}

	/// <summary>
	/// Reads nameIndex at +2, flags at +4, lIndex at +6 and the two stored row numbers at +10 and
	/// +12. Any failed check returns EmptyValue2.tev rather than throwing.
	/// </summary>
	public override CellValue6 ReadRecord(EvalContext context)
	{
		byte[] array = Data();
		int offset = Offset();
		RowCollection srz = context.gvz();
		int nameIndex = BitConverter.ToUInt16(array, offset + 2);
		int bookIndex = srz.srz().lwg(nameIndex);
		int externSheetIndex = srz.srz().lwf(nameIndex);
		if (bookIndex != srz.ssc())
		{
			return EmptyValue2.tev;
		}
		if (externSheetIndex < 0)
		{
			return EmptyValue2.tev;
		}
		if (externSheetIndex > srz.Count)
		{
			return EmptyValue2.tev;
		}
		ushort flags = BitConverter.ToUInt16(array, offset + 4);
		int lIndex = BitConverter.ToInt32(array, offset + 6);
		BlockGroup externSheet = srz.sru(externSheetIndex).lgl().tan(lIndex);
		if (externSheet == null)
		{
			return EmptyValue2.tev;
		}
		// The byte at offset+5 is the high byte of the flags word, so mask 48 tests flag bits
		// 0x3000, and any set bit yields an empty value.
		if ((array[offset + 5] & 48) != 0)
		{
			return EmptyValue2.tev;
		}
		int firstRow = BitConverter.ToUInt16(array, offset + 10);
		int lastRow = BitConverter.ToUInt16(array, offset + 12);
		if (firstRow >= externSheet.qhq().Count)
		{
			return EmptyValue2.tev;
		}
		// Stored rows are relative to the group's qhl(): with qhl() = 4 and a stored firstRow of
		// 2, the resolved row is 6.
		firstRow = externSheet.qhl() + firstRow;
		lastRow = externSheet.qhl() + lastRow;
		int firstColumn = externSheet.qhk();
		int lastColumn = externSheet.qhn();
		// Example: flags 0x0021 gives relative = 1 and kind = (33 >> 2) & 31 = 8.
		int relative = flags & 3;
		int kind = flags >> 2 & 31;
		// Kind 8 narrows to the single qhn() column, and only when qih() holds. Kind 16 uses the
		// context's gvo column. Any other kind keeps the qhk()..qhn() span, trimmed at either end
		// by qhr() and qho().
		if (kind == 8)
		{
			if (!externSheet.qih())
			{
				return EmptyValue2.tev;
			}
			firstColumn = lastColumn = externSheet.qhn();
		}
		else if (kind == 16)
		{
			firstColumn = lastColumn = context.gvo;
		}
		else
		{
			if (externSheet.qhr())
			{
				firstColumn++;
			}
			if (externSheet.qho())
			{
				lastColumn--;
			}
			if (relative == 0)
			{
				// With relative 0 the stored rows are discarded and the whole qhl()..qhp() span is
				// used.
				firstRow = externSheet.qhl();
				lastRow = externSheet.qhp();
			}
		}
		return new SheetReferenceToken(new DocumentRange(srz.srz().lwe(nameIndex), firstColumn, firstRow, lastColumn, lastRow));
	}

	/// <summary>
	/// Resolves first, so an unresolvable record shifts as whatever EmptyValue2.tev does.
	/// </summary>
	public override CellValue6 ShiftBy(int rowOffset, int columnOffset, EvalContext context)
	{
		return ReadRecord(context).ShiftBy(rowOffset, columnOffset, context);
	}

	public virtual BuildResult Build(EvalContext context, CellFormat8 format)
	{
		return ReadRecord(context).Build(context, format);
	}

	/// <summary>
	/// Runs the same checks as ReadRecord but appends safeChar and stops instead of returning an
	/// empty value.
	/// </summary>
	public override void WriteText(StringBuilder builder, EvalContext context)
	{
		char safeChar = '\0';
		byte[] array = Data();
		int offset = Offset();
		RowCollection srz = context.gvz();
		int nameIndex = BitConverter.ToUInt16(array, offset + 2);
		int bookIndex = srz.srz().lwg(nameIndex);
		int externSheetIndex = srz.srz().lwf(nameIndex);
		if (bookIndex != srz.ssc())
		{
			builder.Append(safeChar);
			return;
		}
		if (externSheetIndex < 0 || externSheetIndex > srz.Count)
		{
			builder.Append(safeChar);
			return;
		}
		ushort flags = BitConverter.ToUInt16(array, offset + 4);
		int lIndex = BitConverter.ToInt32(array, offset + 6);
		BlockGroup externSheet = srz.sru(externSheetIndex).lgl().tan(lIndex);
		if (externSheet == null || (array[offset + 5] & 48) != 0)
		{
			builder.Append(safeChar);
			return;
		}
		int firstRow = BitConverter.ToUInt16(array, offset + 10);
		int lastRow = BitConverter.ToUInt16(array, offset + 12);
		if (firstRow >= externSheet.qhq().Count)
		{
			builder.Append(safeChar);
			return;
		}
		if (lastRow >= externSheet.qhq().Count)
		{
			// Unlike ReadRecord, an out-of-range last row collapses onto the first row, so only
			// one row name is written.
			lastRow = firstRow;
		}
		int relative = flags & 3;
		int kind = flags >> 2 & 31;
		if (kind == 8 || kind == 16)
		{
			builder.Append(externSheet.qiy());
			builder.Append('[');
			builder.Append('[');
			builder.Append(safeChar);
			builder.Append(safeChar);
			builder.Append(FormulaTextHelper.jty(externSheet.qhq().aslu(firstRow).znd()));
			builder.Append(safeChar);
			if (lastRow != firstRow)
			{
				builder.Append(safeChar);
				builder.Append(FormulaTextHelper.jty(externSheet.qhq().aslu(lastRow).znd()));
				builder.Append(safeChar);
			}
			builder.Append(safeChar);
			return;
		}
		if (relative == 0)
		{
			builder.Append(externSheet.qiy());
			builder.Append(safeChar);
			return;
		}
		bool sameSheet = context.gvs == externSheetIndex;
		// The qiy() prefix is written when the context sheet differs or gvo/gvp fall outside the
		// group's column and row bounds.
		if (!sameSheet || context.gvo < externSheet.qhk() || context.gvo > externSheet.qhn() || context.gvp < externSheet.qhl() || context.gvp > externSheet.qhp())
		{
			builder.Append(externSheet.qiy());
		}
		builder.Append('[');
		// Two rows are written inside nested brackets; a single row is written directly within one
		// bracket pair.
		if (firstRow != lastRow)
		{
			builder.Append('[');
			builder.Append(FormulaTextHelper.jty(externSheet.qhq().aslu(firstRow).znd()));
			builder.Append(safeChar);
			builder.Append(FormulaTextHelper.jty(externSheet.qhq().aslu(lastRow).znd()));
			builder.Append(']');
		}
		else
		{
			builder.Append(FormulaTextHelper.jty(externSheet.qhq().aslu(firstRow).znd()));
		}
		builder.Append(']');
	}
}
