/*
 * Decodes a sequence of fixed-layout binary records into cells, rows, column styles and sheet
 * settings. Every reader first calls ahfa(stream), then reads little-endian fields out of ahen,
 * bounded by (ushort)ahel. Several readers peek at the next record id with stream.bblo(ahem); when
 * they do not take that record they pass -2 to stream.bblm. ReadSlots fills the shared formats
 * array, and ReadIdList later compares against it, so column records must be read before the rows
 * that use them.
 */
using System;

internal partial class RecordParser2
{
	internal string ReadName(RecordStream stream)
	{
		// Header layout: a 16-bit character count, then a flag byte. Bit 0 clear means one byte
		// per character; bit 3 adds 2 header bytes and bit 2 adds 4. Example: flags 0x09 with
		// (ushort)ahel 20 gives offset 5 and at most (20-5)/2 = 7 two-byte characters.
		ahfa(stream);
		int remaining = BitConverter.ToUInt16(ahen, 0);
		bool compressed = (ahen[2] & 1) == 0;
		bool hasExtended = (ahen[2] & 4) != 0;
		bool hasRichText = (ahen[2] & 8) != 0;
		int offset = 3 + (hasRichText ? 2 : 0) + (hasExtended ? 4 : 0);
		int count = Math.Min(remaining, (int)(((ushort)ahel - offset) / (compressed ? 1 : 2)));
		// Only negative when the header claims more bytes than (ushort)ahel holds, e.g. an
		// uncompressed name whose payload is 2 bytes shorter than offset.
		if (count < 0)
		{
			return null;
		}
		string text = StringDecoder.algp(ahen, offset, compressed, count);
		remaining -= count;
		// The rest of the characters come from following records with id 60 or 519. Each of these
		// has its own one-byte flag and data from offset 1. Its count uses the whole payload and
		// is not capped by remaining. Any other id ends the loop with the text read so far.
		while (remaining > 0)
		{
			recordId = stream.bblo(ahem);
			if (recordId != 60 && recordId != 519)
			{
				stream.bblm(-2);
				return text;
			}
			ahfa(stream);
			compressed = (ahen[0] & 1) == 0;
			offset = 1;
			count = (int)(((ushort)ahel - offset) / (compressed ? 1 : 2));
			text += StringDecoder.algp(ahen, offset, compressed, count);
			remaining -= count;
		}
		return text;
	}

	/// <summary>
	/// Same 6-byte bounds header as ParseBlock, but data starts at byte 12 and the cell is also
	/// marked through agbi(true).
	/// </summary>
	private void ReadSizedPacket(Cell4 cell, RecordStream stream)
	{
		ahfa(stream);
		CellBounds bounds = default(CellBounds);
		bounds.Left = BitConverter.ToUInt16(ahen, 0);
		bounds.aeer = BitConverter.ToUInt16(ahen, 2);
		bounds.aees = ahen[4];
		bounds.Bottom = ahen[5];
		byte[] data = new byte[(ushort)ahel - 12];
		Array.Copy(ahen, 12, data, 0, data.Length);
		cell.Binding(new ShapeRecord(bounds, true, data));
		cell.GetCell().agbi(true);
	}

	private void ParseRecords(Cell4 cell, RecordStream stream)
	{
		ahfa(stream);
		CellProperties properties = new CellProperties();
		CellBounds bounds = default(CellBounds);
		bounds.Left = BitConverter.ToUInt16(ahen, 0);
		bounds.aeer = BitConverter.ToUInt16(ahen, 2);
		bounds.aees = ahen[4];
		bounds.Bottom = ahen[5];
		properties.onl = bounds;
		// The byte at 6 selects the layout: onx reads two pairs from bytes 8–15, ony reads only
		// ono/onp from bytes 8–11, otherwise onm/onn come from bytes 8–11.
		properties.ons(ahen[6]);
		if (properties.onx())
		{
			properties.onm = BitConverter.ToUInt16(ahen, 8);
			properties.onn = BitConverter.ToUInt16(ahen, 10);
			properties.ono = BitConverter.ToUInt16(ahen, 12);
			properties.onp = BitConverter.ToUInt16(ahen, 14);
		}
		else if (properties.ony())
		{
			properties.ono = BitConverter.ToUInt16(ahen, 8);
			properties.onp = BitConverter.ToUInt16(ahen, 10);
		}
		else
		{
			properties.onm = BitConverter.ToUInt16(ahen, 8);
			properties.onn = BitConverter.ToUInt16(ahen, 10);
		}
		cell.Locator(properties);
	}

	private void ParseBlock(Cell4 cell, RecordStream stream)
	{
		ahfa(stream);
		CellBounds bounds = default(CellBounds);
		bounds.Left = BitConverter.ToUInt16(ahen, 0);
		bounds.aeer = BitConverter.ToUInt16(ahen, 2);
		bounds.aees = ahen[4];
		bounds.Bottom = ahen[5];
		byte[] data = new byte[(ushort)ahel - 8];
		Array.Copy(ahen, 8, data, 0, data.Length);
		cell.Binding(new ShapeRecord(bounds, false, data));
	}

	private void ReadFlagPacket(RecordStream stream)
	{
		ahfa(stream);
		ushort row = BitConverter.ToUInt16(ahen, 0);
		byte column = ahen[2];
		ushort format = BitConverter.ToUInt16(ahen, 4);
		byte value = ahen[6];
		byte isError = ahen[7];
		Cell4 cell = this.ahew(row, column);
		cell.SetPosition(format);
		// A nonzero byte 7 means byte 6 is a code for CodeConverter.FormatByteKind rather than a
		// boolean.
		if (isError != 0)
		{
			cell.StoreValue(CodeConverter.FormatByteKind(value));
			return;
		}
		bool flag = value != 0;
		cell.StoreValue(flag);
	}

	/// <summary>
	/// Only the format is applied, and no value is stored, so the cell exists but stays empty.
	/// </summary>
	private void ReadIntPacket(RecordStream stream)
	{
		ahfa(stream);
		ushort row = BitConverter.ToUInt16(ahen, 0);
		byte column = ahen[2];
		ushort format = BitConverter.ToUInt16(ahen, 4);
		Cell4 cell = this.ahew(row, column);
		cell.SetPosition(format);
	}

	private void ReadEntityLinks(RecordStream stream)
	{
		ahfa(stream);
		// Both 16-bit codes go through MapItemCode, so codes outside its list become 0.
		ahed.tdi().afok().zrs(this.MapItemCode(BitConverter.ToUInt16(ahen, 0)));
		ahed.tdi().afok().zrz(this.MapItemCode(BitConverter.ToUInt16(ahen, 2)));
	}

	/// <summary>
	/// Whitelist: a listed code is cast unchanged (7 → (NumberFormatId)7), and any other, e.g. 5,
	/// becomes 0.
	/// </summary>
	private NumberFormatId MapItemCode(int code)
	{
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
			return (NumberFormatId)code;
		default:
			return 0;
		}
	}

	private void ReadIdList(RecordStream stream, ushort[] formats)
	{
		ahfa(stream);
		ushort row = BitConverter.ToUInt16(ahen, 0);
		byte column = ahen[2];
		ahev(row);
		ushort rowFormat = (ushort)aheg.akdr();
		// After the 4-byte row/column header the payload holds 2-byte formats and ends with 2 more
		// bytes. Example: length 12 gives (12-6)/2 = 3 entries at offsets 4, 6 and 8. Taking the
		// minimum with ahen.Length keeps reads inside the buffer.
		int count = (Math.Min(ahen.Length, (int)(ushort)ahel) - 6) / 2;
		for (int i = 0; i < count; i++)
		{
			ushort format = BitConverter.ToUInt16(ahen, 4 + 2 * i);
			// A cell is only created when its format differs from the row's own format. When the
			// row format is 15, each cell is instead compared with that column's entry in formats
			// from ReadSlots.
			if (rowFormat != 15)
			{
				if (format == rowFormat)
				{
					continue;
				}
			}
			else if (column + i < formats.Length && format == formats[column + i])
			{
				continue;
			}
			Cell4 cell = ahew(row, column + i);
			cell.SetPosition(format);
		}
	}

	private void ReadCounters(RecordStream stream)
	{
		ahfa(stream);
		byte flags = ahen[0];
		ushort count = BitConverter.ToUInt16(ahen, 2);
		ushort nextId = stream.bblo(ahem);
		// The flags and count are kept only when the next record id is not 128. The peeked id is
		// always handed back through bblm(-2).
		if (nextId != 128)
		{
			ahee.Flags(flags);
			ahee.agpl = count;
		}
		stream.bblm(-2);
	}

	private void ReadScaled(RecordStream stream)
	{
		ahfa(stream);
		ushort size = BitConverter.ToUInt16(ahen, 0);
		// A size of 8 leaves the width untouched. Otherwise pixels = size*8. Example: size 10 → 80
		// pixels → (80-5)/7 ≈ 10.71. Size 1 → 8 pixels → 8/12 ≈ 0.67.
		if (size != 8)
		{
			int pixels = size * 8;
			double width = 0.0;
			if (pixels < 12)
			{
				width = (double)pixels / 12.0;
			}
			else
			{
				width = (double)(pixels - 5) / 7.0;
			}
			ahee.Styles().ardn(width);
		}
		// A following record with id 512 is taken with ahfa. Any other id is handed back.
		recordId = stream.bblo(ahem);
		if (recordId != 512)
		{
			stream.bblm(-2);
			return;
		}
		ahfa(stream);
	}

	private void ReadEntityUpdate(RecordStream stream)
	{
		ahfa(stream);
		ushort rowIndex = BitConverter.ToUInt16(ahen, 0);
		BitConverter.ToInt16(ahen, 2);
		BitConverter.ToInt16(ahen, 4);
		ushort height = (ushort)ahee.agqe();
		// Bit 15 of the height word is masked off, so only the low 15 bits count as the height.
		if ((ahen[7] & 128) != 0)
		{
			height = (ushort)(BitConverter.ToUInt16(ahen, 6) & 0x7FFF);
		}
		else
		{
			height = BitConverter.ToUInt16(ahen, 6);
		}
		CellRow row = EntityFactory.wdc(rowIndex, false, false);
		row.akdj(height);
		uint options = BitConverter.ToUInt32(ahen, 12);
		// A nonzero top nibble is moved down into bits 12–15. Example: 0x30000100 becomes 0x3000 |
		// 0x100 = 0x3100.
		if ((options & 0xF0000000u) != 0)
		{
			options = ((options & 0xF0000000u) >> 16) | (options & 0xFFFFFFFu);
		}
		// Without bit 0x100 the low four bits are cleared and 0x100 is set. Then bits 16–27 get
		// the default 0xF0000 if all are zero, and a zero height adds 0x20.
		if ((options & 0x100u) == 0)
		{
			options &= 0xFFFFFFF0u;
			options |= 0x100u;
		}
		if ((options & 0xFFF0000u) == 0)
		{
			options |= 0xF0000u;
		}
		if (height == 0)
		{
			options |= 0x20u;
		}
		row.akdq((int)options);
		// ThemeIndex keeps the largest akdz seen across rows.
		if (row.akdz() > ahee.ThemeIndex())
		{
			ahee.ThemeIndex(row.akdz());
		}
	}

	private void ReadSlots(RecordStream stream, ushort[] formats)
	{
		ahfa(stream);
		ushort first = BitConverter.ToUInt16(ahen, 0);
		ushort last = BitConverter.ToUInt16(ahen, 2);
		// A range ending below 256 gives each column its own record, raises OutlineLevel to the
		// largest xwa and stores xvv into formats. Otherwise the shared ardn record takes the data
		// and supplies the format for columns first through 255. That loop does nothing when first
		// exceeds 255, and formats needs at least 256 slots.
		if (last < 256)
		{
			for (int column = first; column <= last; column++)
			{
				if (column > 255)
				{
					return;
				}
				CellRecord5 record = ahee.Styles().ardt(column);
				record.xvx(ahen);
				if (record.xwa() > ahee.OutlineLevel())
				{
					ahee.OutlineLevel(record.xwa());
				}
				formats[column] = (ushort)record.xvv();
			}
			return;
		}
		ahee.Styles().ardn().xvx(ahen);
		ahee.Styles().ardn().xvv(first);
		for (int column = first; column <= 255; column++)
		{
			formats[column] = (ushort)ahee.Styles().ardn().xvv();
		}
	}

	private void ReadStringPacket(RecordStream stream)
	{
		ahfa(stream);
		ushort row = BitConverter.ToUInt16(ahen, 0);
		byte column = ahen[2];
		ushort format = BitConverter.ToUInt16(ahen, 4);
		int length = BitConverter.ToUInt16(ahen, 6);
		string text;
		if (length <= 0)
		{
			text = "";
		}
		else if (ahen[8] != 0)
		{
			text = System.Text.Encoding.Unicode.GetString(ahen, 9, length * 2);
		}
		else
		{
			text = StringDecoder.algp(ahen, 9, length);
		}
		Cell4 cell = this.ahew(row, column);
		cell.SetPosition(format);
		cell.uaw(text);
	}

	private void ReadDoublePacket(RecordStream stream)
	{
		ahfa(stream);
		ushort row = BitConverter.ToUInt16(ahen, 0);
		byte column = ahen[2];
		ushort format = BitConverter.ToUInt16(ahen, 4);
		double value = BitConverter.ToDouble(ahen, 6);
		Cell4 cell = this.ahew(row, column);
		cell.SetPosition(format);
		cell.uba(value);
	}

	private void ReadFloatPacket(RecordStream stream)
	{
		ahfa(stream);
		ushort row = BitConverter.ToUInt16(ahen, 0);
		byte column = ahen[2];
		ushort format = BitConverter.ToUInt16(ahen, 4);
		int packed = BitConverter.ToInt32(ahen, 6);
		double value = 0.0;
		// The packed word holds a double or an integer. With bit 1 clear its top 30 bits become
		// the high 32 bits of a double. With bit 1 set it is a signed 30-bit integer, and bit 0
		// divides by 100. Example: 407 → 407>>2 = 101, bit 0 set → 1.01.
		if ((packed & 2) == 0)
		{
			long bits = (packed & 0xFFFFFFFCu) << 32;
			value = BitConverter.Int64BitsToDouble(bits);
		}
		else
		{
			value = (double)(packed >> 2);
		}
		if ((packed & 1) != 0)
		{
			value /= 100.0;
		}
		Cell4 cell = this.ahew(row, column);
		cell.SetPosition(format);
		cell.uba(value);
	}

	private void ReadArrayEntries(RecordStream stream)
	{
		ahfa(stream);
		ushort row = BitConverter.ToUInt16(ahen, 0);
		ahev(row);
		ushort firstColumn = BitConverter.ToUInt16(ahen, 2);
		// Entries are 6 bytes (2 for the format, then the packed word) starting at byte 4, with 2
		// trailing bytes. Example: length 18 → 2 entries for firstColumn and firstColumn+1.
		int count = (ahel - 6) / 6;
		for (int i = 0; i < count; i++)
		{
			ushort format = BitConverter.ToUInt16(ahen, 4 + 6 * i);
			int packed = BitConverter.ToInt32(ahen, 6 + 6 * i);
			double value = 0.0;
			if ((packed & 2) == 0)
			{
				long bits = (packed & 0xFFFFFFFCu) << 32;
				value = BitConverter.Int64BitsToDouble(bits);
			}
			else
			{
				value = packed >> 2;
			}
			if ((packed & 1) != 0)
			{
				value /= 100.0;
			}
			Cell4 cell = ahew(row, firstColumn + i);
			cell.SetPosition(format);
			cell.uba(value);
		}
	}
}
