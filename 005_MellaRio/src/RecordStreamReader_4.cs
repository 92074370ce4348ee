/*
 * Decodes single binary records from a RecordReader4 into cells, rows, columns and sheet settings.
 * Each reader first calls ReadRecord, then takes fields from agez at fixed byte offsets, with agex
 * used as the byte count of that record, and pushes the results into cells from GetCell or into
 * ageq and aget. Several readers peek at the next record type with r.ReadRecordType(agey) and call
 * r.Skip(-2) when that record is not theirs, which leaves the stream on that record's type again.
 * ReadRowValues fills the shared columnStyles array, and ReadIndexedCells reads it to skip cells
 * that only repeat their column's format.
 */
using System;
using System.Text;

internal partial class RecordStreamReader
{

	#region Read Records

	/// <summary>
	/// Read a string that may go on in following CONTINUE or STRING records.
	/// </summary>
	///
	/// <param name="r">Record stream.</param>
	///
	/// <returns>The string, or null if the record is too short.</returns>
	internal string ReadString(RecordReader4 r)
	{
		int strLength;

		ReadRecord(r);

		// Characters still to read.
		strLength = BitConverter.ToUInt16(agez, 0);

		// The flag byte follows the 2-byte count: bit 0 clear means one byte per character, and
		// bits 2 and 3 each add extra header bytes.
		bool compressed = (agez[2] & 0x0001) == 0;
		bool farEast = (agez[2] & 0x0004) != 0;
		bool richtext = (agez[2] & 0x0008) != 0;
		// Example: rich text without the far-east flag gives 3 + 2 + 0 = 5, so characters start at
		// byte 5.
		int offset = 3 +
			(richtext ? 2 : 0) +
			(farEast ? 4 : 0);
		int fragmentLength;
		string label = null;

		// Example: agex 13, offset 3, two-byte characters gives (13 - 3) / 2 = 5 characters in
		// this record.
		fragmentLength = (agex - offset) / (compressed ? 1 : 2);

		// A negative length only arises when the record is shorter than its own header, and that
		// case returns null.
		if (fragmentLength >= 0)
			label = BlobCodec.GetString(agez, offset, compressed, fragmentLength);
		else
			return null;

		// If the first fragment already covers the count, strLength drops to zero or below and the
		// loop below never runs.
		strLength -= fragmentLength;

		// Each pass consumes one continuation record until the declared character count is
		// reached.
		while (strLength > 0)
		{
			agew = r.ReadRecordType(agey);
			if (agew == 0x003C || agew == 0x0207) // CONTINUE or STRING.
			{
				ReadRecord(r);

				// Each continuation starts with its own 1-byte flag, so the character width can
				// change partway through the string.
				compressed = (agez[0] & 0x0001) == 0;
				offset = 1;

				fragmentLength = (agex - offset) /
					(compressed ? 1 : 2);

				label += BlobCodec.GetString(agez, offset, compressed, fragmentLength);
				strLength -= fragmentLength;
			}
			else
			{
				// Rewinds over the type just peeked so the next reader sees it; the partial text
				// read so far is returned.
				r.Skip(-2);
				return label;
			}
		}

		return label;
	}

	/// <summary>
	/// Read a formula record and attach it to the cell as an array formula.
	/// </summary>
	/// <param name="s">Target cell</param>
	/// <param name="r">Record sequence</param>
	private void ReadFormulaRecord(Cell2 s, RecordReader4 r)
	{
		ReadRecord(r);

		Bounds2 pos = default(Bounds2);
		pos.FirstRow = BitConverter.ToUInt16(agez, 0);
		pos.LastRow = BitConverter.ToUInt16(agez, 2);
		pos.FirstColumn = agez[4];
		pos.LastColumn = agez[5];

		// Bytes 6 to 11 are skipped, and the formula bytes run from offset 12 to the end of the
		// record.
		byte[] data = new byte[agex - 12];
		Array.Copy(agez, 12, data, 0, data.Length);

		s.Attach(new Payload(pos, true, data));
		s.Formula().SetIsArray(true);
	}

	/// <summary>
	/// Read a style record that covers a range of cells.
	/// </summary>
	/// <param name="s">Target cell</param>
	/// <param name="r">Record sequence</param>
	private void ReadCellStyle(Cell2 s, RecordReader4 r)
	{
		ReadRecord(r);

		CellStyleRecord q = new CellStyleRecord();

		Bounds2 pos = default(Bounds2);
		pos.FirstRow = BitConverter.ToUInt16(agez, 0);
		pos.LastRow = BitConverter.ToUInt16(agez, 2);
		pos.FirstColumn = agez[4];
		pos.LastColumn = agez[5];

		q.Range = pos;
		q.SetType(agez[6]);

		// The type byte chooses which of the four values follow from offset 8. Example: when only
		// the last values are present, bytes 8 and 10 become Third and Fourth.
		if (q.HasAllValues())
		{
			q.First = BitConverter.ToUInt16(agez, 8);
			q.Second = BitConverter.ToUInt16(agez, 10);
			q.Third = BitConverter.ToUInt16(agez, 12);
			q.Fourth = BitConverter.ToUInt16(agez, 14);
		}
		else if (q.HasLastValues())
		{
			q.Third = BitConverter.ToUInt16(agez, 8);
			q.Fourth = BitConverter.ToUInt16(agez, 10);
		}
		else
		{
			q.First = BitConverter.ToUInt16(agez, 8);
			q.Second = BitConverter.ToUInt16(agez, 10);
		}

		s.Attach(q);
	}

	/// <summary>
	/// Read a range record and attach its data to the cell.
	/// </summary>
	/// <param name="s">Target cell</param>
	/// <param name="r">Record sequence</param>
	private void ReadArrayFormula(Cell2 s, RecordReader4 r)
	{
		ReadRecord(r);

		Bounds2 pos = default(Bounds2);
		pos.FirstRow = BitConverter.ToUInt16(agez, 0);
		pos.LastRow = BitConverter.ToUInt16(agez, 2);
		pos.FirstColumn = agez[4];
		pos.LastColumn = agez[5];

		// The payload here starts at offset 8, unlike the formula record, and is attached with the
		// array flag false.
		byte[] str = new byte[agex - 8];
		Array.Copy(agez, 8, str, 0, str.Length);

		s.Attach(new Payload(pos, false, str));
	}

	/// <summary>
	/// Read a boolean or error cell.
	/// </summary>
	/// <param name="r">Record sequence</param>
	private void ReadBoolOrError(RecordReader4 r)
	{
		ReadRecord(r);

		ushort row = BitConverter.ToUInt16(agez, 0);
		byte col = agez[2];
		ushort xf = BitConverter.ToUInt16(agez, 4);
		byte value = agez[6];
		byte isError = agez[7];

		Cell2 s = GetCell(row, col);
		s.SetFormatIndex(xf);

		// A nonzero byte 7 means byte 6 is an error code for ByteText.FromErrorCode; otherwise any
		// nonzero byte 6 is true.
		if (isError != 0)
			s.SetBoxedValue(ByteText.FromErrorCode(value));
		else
			s.SetBoxedValue(value != 0);
	}

	/// <summary>
	/// Read a blank cell.
	/// </summary>
	private void ReadBlankCell(RecordReader4 r)
	{
		ReadRecord(r);

		ushort row = BitConverter.ToUInt16(agez, 0);
		byte col = agez[2];
		ushort xf = BitConverter.ToUInt16(agez, 4);

		Cell2 s = GetCell(row, col);
		s.SetFormatIndex(xf);
	}

	private void ReadSheetLinks(RecordReader4 r)
	{
		ReadRecord(r);

		// Two 16-bit codes at offsets 0 and 2 are mapped through ToFunctionCode into the workbook
		// options.
		agep.Workbook().Options().SetPrimaryCode(ToFunctionCode(BitConverter.ToUInt16(agez, 0)));
		agep.Workbook().Options().SetSecondaryCode(ToFunctionCode(BitConverter.ToUInt16(agez, 2)));
	}

	private FunctionCode ToFunctionCode(int code)
	{
		// Only the listed codes are cast directly. Any other value, such as 5, becomes
		// default(FunctionCode).
		switch (code)
		{
			case 0:
			case 1:
			case 2:
			case 3:
			case 7:
			case 20:
			case 30:
			case 31:
			case 32:
			case 33:
			case 34:
			case 36:
			case 39:
			case 41:
			case 43:
			case 44:
			case 45:
			case 46:
			case 47:
			case 48:
			case 49:
			case 52:
			case 55:
			case 61:
			case 64:
			case 66:
			case 81:
			case 82:
			case 84:
			case 86:
			case 90:
			case 91:
			case 213:
			case 216:
			case 218:
			case 351:
			case 354:
			case 358:
			case 420:
			case 886:
			case 961:
			case 962:
			case 963:
			case 964:
			case 965:
			case 966:
			case 971:
			case 972:
			case 974:
			case 981:
				return (FunctionCode)code;
			default:
				return default(FunctionCode);
		}
	}

	/// <summary>
	/// Read a row of blank cells that only carry a format index.
	/// </summary>
	/// <param name="r">Record sequence</param>
	/// <param name="columnStyles">Format index of each column.</param>
	private void ReadIndexedCells(RecordReader4 r, ushort[] columnStyles)
	{
		ReadRecord(r);

		ushort row = BitConverter.ToUInt16(agez, 0);
		byte col = agez[2];
		SelectRow(row);
		// The row's own style index is read from ages after SelectRow(row).
		ushort rowXf = (ushort)ages.StyleIndex();
		ushort xf;

		// Format indexes are 2 bytes each from offset 4, and the last 2 bytes of the record are
		// not entries. Example: agex 12 gives 3 entries, at offsets 4, 6 and 8. The loop also
		// stops at the end of columnStyles.
		for (int idx = 0; idx < (agex - 6) / 2 && col + idx < columnStyles.Length; ++idx)
		{
			xf = BitConverter.ToUInt16(agez, 4 + (idx * 2));

			// Cells that repeat the row or column default are skipped.
			if (rowXf != 15)
			{
				// If the row style is not 15, only cells equal to the row style are skipped;
				// otherwise cells equal to their column style are skipped.
				if (rowXf == xf)
					continue;
			}
			else if (xf == columnStyles[col + idx])
				continue;

			Cell2 a = GetCell(row, col + idx);
			a.SetFormatIndex(xf);
		}
	}

	private void ReadPageSetup(RecordReader4 r)
	{
		ReadRecord(r);

		byte options = agez[0];
		ushort height = BitConverter.ToUInt16(agez, 2);
		ushort next = r.ReadRecordType(agey);

		// The options and height are applied only when the next record is not type 0x0080. The
		// peeked type is always rewound afterwards.
		if (next != 0x0080)
		{
			ageq.SetOptions(options);
			ageq.DefaultRowHeight = height;
		}

		r.Skip(-2);
	}

	/// <summary>
	/// Read the default column width.
	/// </summary>
	/// <param name="r">Record sequence</param>
	private void ReadNumericValue(RecordReader4 r)
	{
		ReadRecord(r);

		ushort width = BitConverter.ToUInt16(agez, 0);

		if (width != 8)
		{
			// Example: width 10 gives 80 pixels and (80 - 5) / 7 ≈ 10.71 characters, while width 1
			// gives 8 pixels and 8 / 12 ≈ 0.67. A width of 8 leaves the standard width unchanged.
			int pixels = width * 8;
			double chars = 0.0;
			if (pixels < 12)
				chars = pixels / 12d;
			else
				chars = (pixels - 5) / 7d;

			ageq.Cells().SetStandardWidth(chars);
		}

		agew = r.ReadRecordType(agey);
		if (agew != 0x0200)
		{
			r.Skip(-2);
			return;
		}

		// A following 0x0200 record is consumed here, and its contents are not used.
		ReadRecord(r);
	}

	private void ReadCellAttributes(RecordReader4 r)
	{
		Row2 b = null;
		uint bits;

		ReadRecord(r);

		ushort row = BitConverter.ToUInt16(agez, 0);
		ushort height = (ushort)ageq.GetStandardHeight();

		// When bit 15 is set, the height keeps only its low 15 bits. Example: 0x80FF becomes 255.
		// The standard height read above is always replaced.
		if ((agez[7] & 0x0080) != 0)
			height = (ushort)(BitConverter.ToUInt16(agez, 6) & 0x7FFF);
		else
			height = BitConverter.ToUInt16(agez, 6);

		b = aget.GetRow(row, false, false);
		b.SetHeight(height);

		bits = BitConverter.ToUInt32(agez, 12);

		// Any of the top 4 bits are moved down 16 places into bits 12 to 15. Example: 0x30000000
		// becomes 0x00003000.
		if ((bits & 0xF0000000) != 0)
			bits = ((bits & 0xF0000000) >> 16) | (bits & 0x0FFFFFFF);

		// When bit 0x100 is clear, the low 4 bits are cleared and 0x100 is set.
		if ((bits & 0x100) == 0)
		{
			bits &= 0xFFFFFFF0;
			bits |= 0x100;
		}

		// When bits 16 to 27 are all zero, the value 15 is written into bits 16 to 19.
		if ((bits & 0x0FFF0000) == 0)
			bits |= 0xF0000;

		if (height == 0)
			bits |= 0x20;

		b.SetOptions((int)bits);

		// ageq keeps the largest row outline level seen so far.
		if (b.OutlineLevel() > ageq.VerticalAlignment())
			ageq.SetVerticalAlignment(b.OutlineLevel());
	}

	/// <summary>
	/// Read the width and format of a range of columns.
	/// </summary>
	/// <param name="r">Record sequence</param>
	/// <param name="columnStyles">Format index of each column.</param>
	private void ReadRowValues(RecordReader4 r, ushort[] columnStyles)
	{
		ReadRecord(r);

		ushort first = BitConverter.ToUInt16(agez, 0);
		ushort last = BitConverter.ToUInt16(agez, 2);

		// A last column below 256 updates each column in turn. Otherwise the default column takes
		// the record, and columns first through 255 get its style, so columnStyles must hold at
		// least 256 entries.
		if (last < 256)
		{
			for (int col = first; col <= last; ++col)
			{
				Cursor c = ageq.Cells().GetColumn(col);
				// Each column cursor parses the whole record buffer, not just a slice of it.
				c.Parse(agez);

				if (c.OutlineLevel() > ageq.HorizontalAlignment())
					ageq.SetHorizontalAlignment(c.OutlineLevel());

				columnStyles[col] = (ushort)c.StyleIndex();
			}
		}
		else
		{
			ageq.Cells().DefaultColumn().Parse(agez);
			ageq.Cells().DefaultColumn().SetIndex(first);

			for (int col = first; col <= 255; ++col)
				columnStyles[col] = (ushort)ageq.Cells().DefaultColumn().StyleIndex();
		}
	}

	private void ReadStringCell(RecordReader4 r)
	{
		ReadRecord(r);

		ushort row = BitConverter.ToUInt16(agez, 0);
		byte col = agez[2];
		ushort xf = BitConverter.ToUInt16(agez, 4);
		int length = BitConverter.ToUInt16(agez, 6);
		// Text starts at byte 9, and the declared length is capped by the bytes actually present.
		int available = Math.Max(0, agex - 9);
		string text;

		if (length <= 0)
			text = "";
		else if (agez[8] != 0)
			text = Encoding.Unicode.GetString(agez, 9, Math.Min(length, available / 2) * 2);
		else
			text = BlobCodec.GetString(agez, 9, Math.Min(length, available));

		Cell2 s = GetCell(row, col);
		s.SetFormatIndex(xf);
		s.SetValue(text);
	}

	private void ReadDoubleCell(RecordReader4 r)
	{
		ReadRecord(r);
		ushort row = BitConverter.ToUInt16(agez, 0);
		byte col = agez[2];
		ushort xf = BitConverter.ToUInt16(agez, 4);
		// The value is a full 8-byte double at offset 6.
		double d = BitConverter.ToDouble(agez, 6);

		Cell2 s2 = GetCell(row, col);
		s2.SetFormatIndex(xf);
		s2.SetValue(d);
	}

	/// <summary>
	/// Read a cell holding an RK number.
	/// </summary>
	/// <param name="r">Record sequence</param>
	private void ReadRkCell(RecordReader4 r)
	{
		ReadRecord(r);
		ushort row = BitConverter.ToUInt16(agez, 0);
		byte col = agez[2];
		ushort xf = BitConverter.ToUInt16(agez, 4);
		int rk = BitConverter.ToInt32(agez, 6);
		double d = 0.0;
		long sign;

		// With bit 1 clear, the upper 30 bits of rk become the top bits of a double with zero low
		// bits. Example: 0x3FF00000 gives 1.0. Masking as a long keeps only the low 32 bits before
		// the shift.
		if ((rk & 0x02) == 0)
		{
			sign = (rk & 0xFFFFFFFCL) << 32;
			d = BitConverter.Int64BitsToDouble(sign);
		}
		else
			d = rk >> 2;

		// Bit 0 scales the result by 1/100. Example: rk 403 gives 100 / 100 = 1.0.
		if ((rk & 0x01) != 0)
			d /= 100.0d;

		Cell2 s2 = GetCell(row, col);
		s2.SetFormatIndex(xf);
		s2.SetValue(d);
	}

	/// <summary>
	/// Read a record holding several RK cells.
	/// </summary>
	/// <param name="r">Record sequence</param>
	private void ReadMultiCell(RecordReader4 r)
	{
		ReadRecord(r);
		ushort row = BitConverter.ToUInt16(agez, 0);
		SelectRow(row);
		ushort col = BitConverter.ToUInt16(agez, 2);
		ushort xf;
		int rk;
		double d;
		long sign;

		// Each entry is 6 bytes, a format index plus an rk value, starting at offset 4, and the
		// last 2 bytes of the record are not entries. Example: agex 24 gives 3 cells.
		for (int idx = 0; idx < (agex - 6) / 6; ++idx)
		{
			xf = BitConverter.ToUInt16(agez, 4 + (6 * idx));
			rk = BitConverter.ToInt32(agez, 6 + (6 * idx));
			d = 0.0;
			if ((rk & 0x02) == 0)
			{
				sign = (rk & 0xFFFFFFFCL) << 32;
				d = BitConverter.Int64BitsToDouble(sign);
			}

			else
				d = rk >> 2;

			if ((rk & 0x01) != 0)
				d /= 100.0d;

			Cell2 s2 = GetCell(row, col + idx);
			s2.SetFormatIndex(xf);
			s2.SetValue(d);
		}
	}

	private void ReadIntegerCell(RecordReader4 r)
	{
		ReadRecord(r);
		ushort row = BitConverter.ToUInt16(agez, 0);
		byte col = agez[2];
		ushort xf = BitConverter.ToUInt16(agez, 4);
		int value = BitConverter.ToInt32(agez, 6);

		Cell2 s2 = GetCell(row, col);
		s2.SetFormatIndex(xf);
		// The 32-bit value is stored through ageq.IntegerValues() rather than through the cell's
		// SetValue.
		ageq.IntegerValues().SetValue(s2, value);
	}

	#endregion
}
