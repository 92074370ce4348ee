/*
 * Reads a 14-byte record from a byte array as a column range inside a block found on a sheet. The
 * record holds a 16-bit index at +2, a flags word at +4, a 32-bit block id at +6 and first and
 * last columns at +10 and +12. ParseToken resolves the index through the cursor to a book and a
 * sheet, finds the block by id and builds a CellRangeFormulaEntry with absolute rows and columns.
 * AppendText repeats those lookups and writes a text form instead. Shift and GetCells work on
 * whatever ParseToken returns, including ErrorValue.Empty when a check fails.
 */
using System;
using System.Text;

internal partial class CellRecord : ByteRangeRef {
	/// <summary>
	/// The fixed length 14 covers bytes offset through offset+13, the last ones read here being the
	/// column word at +12.
	/// </summary>
	public CellRecord(byte[] data, int offset) : base(data, offset, 14) {
	}

	public override CellValue ReadValue(ParseContext context) {
		return default(CellValue);
	}

	public override ExpressionNode ParseToken(ParseContext context) {
		byte[] data = Data();
		int offset = Offset();
		RangeCursor cursor = context.foq();
		// The same index is passed to kmb, kma and, at the end, klz, so all three results come
		// from one record field.
		int index = BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = cursor.rgq().kmb(index);
		int sheetIndex = cursor.rgq().kma(index);
		// A record whose book index differs from cursor.rgu() yields an error node and is not
		// resolved further.
		if (bookIndex != cursor.rgu()) {
			return ErrorValue.Empty;
		}
		if (sheetIndex < 0 || sheetIndex > cursor.Count) {
			return ErrorValue.Empty;
		}
		ushort flags = BitConverter.ToUInt16(data, offset + 4);
		int id = BitConverter.ToInt32(data, offset + 6);
		CellBlock block = cursor.rgi(sheetIndex).jwh().rpd(id);
		if (block == null) {
			return ErrorValue.Empty;
		}
		// Byte offset+5 is part of the flags word read at +4; if either bit of mask 48 is set, the
		// record is not turned into a range.
		if ((data[offset + 5] & 48) != 0) {
			return ErrorValue.Empty;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		// The stored first column must index an entry of owv(), or the result is an error.
		if (firstColumn >= block.owv().Count) {
			return ErrorValue.Empty;
		}
		// Stored columns are relative to block.owq(); for example, owq() = 3 and a stored column
		// of 1 give absolute column 4.
		firstColumn = block.owq() + firstColumn;
		lastColumn = block.owq() + lastColumn;
		int firstRow = block.owp();
		int lastRow = block.ows();
		// The low 2 bits of flags give scope and bits 2 to 6 give special; flags 0x20 gives
		// special 8 with scope 0, and flags 0x40 gives special 16.
		int scope = flags & 3;
		int special = (flags >> 2) & 31;
		// Special 8 narrows the range to the single row ows(), and is allowed only when oxm() is
		// true.
		if (special == 8) {
			if (!block.oxm()) {
				return ErrorValue.Empty;
			}
			firstRow = lastRow = block.ows();
		}
		else if (special == 16) {
			// Special 16 uses the row held in context.fof, so the result depends on the position
			// being parsed.
			firstRow = lastRow = context.fof;
		}
		else {
			// Otherwise the block's rows are trimmed by one at each end that the flags mark; rows
			// 5 to 20 with both oww() and owt() true become 6 to 19.
			if (block.oww()) {
				firstRow++;
			}
			if (block.owt()) {
				lastRow--;
			}
			// Scope 0 drops the stored columns and spans the block from owq() to owu().
			if (scope == 0) {
				firstColumn = block.owq();
				lastColumn = block.owu();
			}
		}
		return new CellRangeFormulaEntry(new CellInfo2(cursor.rgq().klz(index), firstRow, firstColumn, lastRow, lastColumn));
	}

	/// <summary>
	/// Each call parses the bytes again and shifts the new node; the record's bytes are left
	/// unchanged.
	/// </summary>
	public override ExpressionNode Shift(int rowOffset, int columnOffset, ParseContext context) {
		return ParseToken(context).Shift(rowOffset, columnOffset, context);
	}

	public virtual CellCollection2 GetCells(ParseContext context, CellValue value) {
		return ParseToken(context).GetCells(context, value);
	}

	public override void AppendText(StringBuilder builder, ParseContext context) {
		byte[] data = Data();
		int offset = Offset();
		RangeCursor cursor = context.foq();
		int index = BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = cursor.rgq().kmb(index);
		int sheetIndex = cursor.rgq().kma(index);
		if (bookIndex != cursor.rgu()) {
			builder.Append(System_Text_StringBuilder_A);
			return;
		}
		if (sheetIndex < 0 || sheetIndex > cursor.Count) {
			builder.Append(System_Text_StringBuilder_A);
			return;
		}
		ushort flags = BitConverter.ToUInt16(data, offset + 4);
		int id = BitConverter.ToInt32(data, offset + 6);
		CellBlock block = cursor.rgi(sheetIndex).jwh().rpd(id);
		if (block == null) {
			builder.Append(System_Text_StringBuilder_A);
			return;
		}
		if ((data[offset + 5] & 48) != 0) {
			builder.Append(System_Text_StringBuilder_A);
			return;
		}
		int firstColumn = BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= block.owv().Count) {
			builder.Append(System_Text_StringBuilder_A);
		}
		// A last column outside owv() collapses to the first column, so only one column name is
		// written.
		if (lastColumn >= block.owv().Count) {
			lastColumn = firstColumn;
		}
		int scope = flags & 3;
		int special = (flags >> 2) & 31;
		// Specials 8 and 16 write the same text: oyd(), two opening brackets and the formatted
		// column names, with the second name only when it differs from the first.
		if (special == 8) {
			builder.Append(block.oyd());
			builder.Append('[');
			builder.Append('[');
			builder.Append(System_Text_StringBuilder_A);
			builder.Append(System_Text_StringBuilder_A);
			builder.Append(NodeFormatter.ikf(block.owv().aqyr(firstColumn).ybq()));
			builder.Append(System_Text_StringBuilder_A);
			if (lastColumn != firstColumn) {
				builder.Append(System_Text_StringBuilder_A);
				builder.Append(NodeFormatter.ikf(block.owv().aqyr(lastColumn).ybq()));
				builder.Append(System_Text_StringBuilder_A);
			}
			builder.Append(System_Text_StringBuilder_A);
			return;
		}
		if (special == 16) {
			builder.Append(block.oyd());
			builder.Append('[');
			builder.Append('[');
			builder.Append(System_Text_StringBuilder_A);
			builder.Append(System_Text_StringBuilder_A);
			builder.Append(NodeFormatter.ikf(block.owv().aqyr(firstColumn).ybq()));
			builder.Append(System_Text_StringBuilder_A);
			if (lastColumn != firstColumn) {
				builder.Append(System_Text_StringBuilder_A);
				builder.Append(NodeFormatter.ikf(block.owv().aqyr(lastColumn).ybq()));
				builder.Append(System_Text_StringBuilder_A);
			}
			builder.Append(System_Text_StringBuilder_A);
			return;
		}
		// Scope 0 writes only the block's oyd() text and a fixed suffix, with no column names.
		if (scope == 0) {
			builder.Append(block.oyd());
			builder.Append(System_Text_StringBuilder_A);
			return;
		}
		// The oyd() prefix is written only when the context cell is on another sheet or outside
		// the block. For example, with block rows 2 to 10 and columns 1 to 4, a context cell at
		// row 5, column 2 on the same sheet gets just the bracketed part.
		bool sameSheet = context.foj == sheetIndex;
		if (!sameSheet
			|| context.fof < block.owp()
			|| context.fof > block.ows()
			|| context.fog < block.owq()
			|| context.fog > block.owu()) {
			builder.Append(block.oyd());
		}
		builder.Append('[');
		// A two-column range is wrapped in an extra bracket pair, with a fixed separator between
		// the two names.
		if (firstColumn != lastColumn) {
			builder.Append('[');
			builder.Append(NodeFormatter.ikf(block.owv().aqyr(firstColumn).ybq()));
			builder.Append(System_Text_StringBuilder_A);
			builder.Append(NodeFormatter.ikf(block.owv().aqyr(lastColumn).ybq()));
			builder.Append(']');
		}
		else {
			builder.Append(NodeFormatter.ikf(block.owv().aqyr(firstColumn).ybq()));
		}
		builder.Append(']');
	}
}
