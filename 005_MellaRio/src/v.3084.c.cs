/*
 * Decodes a 14-byte formula token that points at a column span inside a sheet entry. The UInt16 at
 * offset+2 is resolved through sheets.tci() into a book, a sheet and a sheet reference. Flags sit
 * at offset+4, a 32-bit entry id at offset+6, and entry-relative first and last columns at
 * offset+10 and offset+12. Decode turns these into a FormulaReference over an absolute range, or
 * CommonErrors.toz when any check fails. The text writer repeats the same lookups to render the
 * reference, and the cell and binding overloads just call Decode.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaParser2 : RecordSlice
{
	public FormulaParser2(byte[] data, int offset)
		: base(data, offset, 14)
	{
	}

	public override ReferenceKind Evaluate(EvalContext3 context)
	{
		return ReferenceKind.None;
	}

	public override Cell Decode(EvalContext3 context)
	{
		byte[] bytes = Bytes();
		int offset = Offset();
		SheetContext3 sheets = context.gxj();
		int index = BitConverter.ToUInt16(bytes, offset + 2);
		int book = sheets.tci().mdq(index);
		int sheetIndex = sheets.tci().mds(index);
		// A reference into another book, or to a negative sheet index, or to one above
		// sheets.Count, cannot be resolved.
		if (book != sheets.tcm() || sheetIndex < 0 || sheetIndex > sheets.Count)
		{
			return CommonErrors.toz;
		}
		ushort flags = BitConverter.ToUInt16(bytes, offset + 4);
		int entryId = BitConverter.ToInt32(bytes, offset + 6);
		CellEntry2 entry = sheets.tbz(sheetIndex).lnz().tkp(entryId);
		// Offset+5 is the high byte of the flags word. Any set bit under 0x30 (flags bits 0x3000)
		// rejects the token, as does an unknown entry id.
		if (entry == null || (bytes[offset + 5] & 0x30) != 0)
		{
			return CommonErrors.toz;
		}
		int firstColumn = BitConverter.ToUInt16(bytes, offset + 10);
		int lastColumn = BitConverter.ToUInt16(bytes, offset + 12);
		if (firstColumn >= entry.qre().Count)
		{
			return CommonErrors.toz;
		}
		// Stored columns are relative to the entry's first column qra(). For example, qra() = 3
		// with a stored first column of 1 gives absolute column 4.
		firstColumn = entry.qra() + firstColumn;
		lastColumn = entry.qra() + lastColumn;
		int firstRow = entry.qqy();
		int lastRow = entry.qqz();
		// Flags pack a 2-bit row mode in bits 0–1 and a 5-bit item code in bits 2–6. For example,
		// flags 0x21 gives row mode 1 and item code 8.
		int rowMode = flags & 3;
		int specialItem = flags >> 2 & 0x1F;
		// Item code 8 is valid only when qrw() holds, and it narrows both rows to the entry's last
		// row qqz().
		if (specialItem == 8)
		{
			if (!entry.qrw())
			{
				return CommonErrors.toz;
			}
			firstRow = (lastRow = entry.qqz());
		}
		else if (specialItem == 16)
		{
			// Item code 16 narrows the range to the row currently being evaluated.
			firstRow = (lastRow = context.gwy);
		}
		else
		{
			// Otherwise the rows start from the entry's full span qqy()..qqz(). They shrink by one
			// row at the top when qrf() holds and by one at the bottom when qrj() holds.
			if (entry.qrf())
			{
				firstRow++;
			}
			if (entry.qrj())
			{
				lastRow--;
			}
			// Row mode 0 also discards the token's columns and uses the entry's whole column span
			// qra()..qrc().
			if (rowMode == 0)
			{
				firstColumn = entry.qra();
				lastColumn = entry.qrc();
			}
		}
		return new FormulaReference(new CellRange6(sheets.tci().mdr(index), firstRow, firstColumn, lastRow, lastColumn));
	}

	public override Cell __n5feceb66ffc86f38d952786c(int row, int column, EvalContext3 context)
	{
		return Decode(context).__n5feceb66ffc86f38d952786c(row, column, context);
	}

	public virtual Binding __n5feceb66ffc86f38d952786c(EvalContext3 context, ReferenceKind kind)
	{
		return Decode(context).__n5feceb66ffc86f38d952786c(context, kind);
	}

	public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, EvalContext3 context)
	{
		int stringKey = 15;
		byte[] bytes = Bytes();
		int offset = Offset();
		SheetContext3 sheets = context.gxj();
		int index = BitConverter.ToUInt16(bytes, offset + 2);
		int book = sheets.tci().mdq(index);
		int sheetIndex = sheets.tci().mds(index);
		// The same checks as Decode apply here. On failure a fixed string is written in place of a
		// reference.
		if (book != sheets.tcm() || sheetIndex < 0 || sheetIndex > sheets.Count)
		{
			builder.Append(RecordTableEnumerator.b("", stringKey));
			return;
		}
		ushort flags = BitConverter.ToUInt16(bytes, offset + 4);
		int entryId = BitConverter.ToInt32(bytes, offset + 6);
		CellEntry2 entry = sheets.tbz(sheetIndex).lnz().tkp(entryId);
		if (entry == null || (bytes[offset + 5] & 0x30) != 0)
		{
			builder.Append(RecordTableEnumerator.b("", stringKey));
			return;
		}
		int firstColumn = BitConverter.ToUInt16(bytes, offset + 10);
		int lastColumn = BitConverter.ToUInt16(bytes, offset + 12);
		if (firstColumn >= entry.qre().Count)
		{
			builder.Append(RecordTableEnumerator.b("", stringKey));
		}
		// A last column past the entry's column list collapses onto the first, so the span prints
		// as a single column.
		if (lastColumn >= entry.qre().Count)
		{
			lastColumn = firstColumn;
		}
		int rowMode = flags & 3;
		int specialItem = flags >> 2 & 0x1F;
		// Item codes 8 and 16 always write the entry name qsm() with double-bracket column text. A
		// second column name is added only when the span covers more than one column.
		if (specialItem == 8 || specialItem == 16)
		{
			builder.Append(entry.qsm());
			builder.Append('[');
			builder.Append('[');
			builder.Append(RecordTableEnumerator.b("", stringKey));
			builder.Append(RecordTableEnumerator.b("", stringKey));
			builder.Append(CellReferenceFormatter.kbl(entry.qre().atsz(firstColumn).aaiq()));
			builder.Append(RecordTableEnumerator.b("", stringKey));
			if (lastColumn != firstColumn)
			{
				builder.Append(RecordTableEnumerator.b("", stringKey));
				builder.Append(CellReferenceFormatter.kbl(entry.qre().atsz(lastColumn).aaiq()));
				builder.Append(RecordTableEnumerator.b("", stringKey));
			}
			builder.Append(RecordTableEnumerator.b("", stringKey));
			return;
		}
		// Row mode 0 covers the entire entry, so only the entry name and a fixed suffix are
		// written.
		if (rowMode == 0)
		{
			builder.Append(entry.qsm());
			builder.Append(RecordTableEnumerator.b("", stringKey));
			return;
		}
		bool sameSheet = context.gxc == sheetIndex;
		// The entry name is left out only when the evaluating cell (gwy, gwz) is on the same sheet
		// and inside the entry's row and column bounds.
		if (!sameSheet || context.gwy < entry.qqy() || context.gwy > entry.qqz() || context.gwz < entry.qra() || context.gwz > entry.qrc())
		{
			builder.Append(entry.qsm());
		}
		builder.Append('[');
		// A multi-column span is wrapped in an extra pair of brackets, while a single column name
		// is not.
		if (firstColumn != lastColumn)
		{
			builder.Append('[');
			builder.Append(CellReferenceFormatter.kbl(entry.qre().atsz(firstColumn).aaiq()));
			builder.Append(RecordTableEnumerator.b("", stringKey));
			builder.Append(CellReferenceFormatter.kbl(entry.qre().atsz(lastColumn).aaiq()));
			builder.Append(']');
		}
		else
		{
			builder.Append(CellReferenceFormatter.kbl(entry.qre().atsz(firstColumn).aaiq()));
		}
		builder.Append(']');
	}
}
