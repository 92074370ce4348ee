/*
 * Serializes a cell style's set properties into one record of type 2189. SerializeEntries walks
 * the style flags and turns each set property into a typed byte entry. It then sizes Data to an
 * 18-byte header plus all entries and copies them in order. Each entry starts with a 2-byte type
 * id, followed by a length at offset 2. The colour and border builders borrow the Data field as
 * their working buffer, so SerializeEntries must allocate Data only after every entry is built.
 */
using System;
using System.Collections;
using System.Text;

internal class ItemSerializer : PacketBase
{
	/// <summary>
	/// Entry byte arrays from the latest SerializeEntries call, in write order; replaced on each
	/// call.
	/// </summary>
	private ArrayList entries;

	internal ItemSerializer()
	{
		base.SetRecordType(2189);
	}

	internal void SerializeEntries(CellStyle2 style, bool isNew, WorkbookContext3 context)
	{
		entries = new ArrayList();
		// Starts at the 18-byte header size; every entry's length is added before Data is
		// allocated.
		int num = 18;
		// Font entries need both a font source and the Font flag; each font property then also
		// needs its own flag.
		if (style.FontSource() != null && style.HasFlag(CellFlag.Font))
		{
			FontInfo4 fontInfo = style.Font();
			if (style.HasFlag(CellFlag.FontColor))
			{
				entries.Add(CreateColorEntry(5, fontInfo.Color, fontInfo.ColorIndex(), false, context));
			}
			if (style.HasFlag(CellFlag.FontName) && fontInfo.Name() != null)
			{
				entries.Add(CreateEntry(24, fontInfo.Name()));
			}
			if (style.HasFlag(CellFlag.FontWeight))
			{
				entries.Add(CreateEntry(25, (ushort)fontInfo.Weight()));
			}
			if (style.HasFlag(CellFlag.Underline))
			{
				entries.Add(CreateEntry(26, (ushort)NumericHelper.ToRecordValue(fontInfo.Underline())));
			}
			if (style.HasFlag(CellFlag.FontEscapement))
			{
				entries.Add(CreateEntry(27, (ushort)fontInfo.Escapement()));
			}
			// Unlike its neighbours, the scheme entry is added whenever the font reports a scheme,
			// with no flag check.
			if (style.Font().Scheme() != null)
			{
				entries.Add(CreateEntry(37, NumericHelper.ToRecordValue(style.Font().Scheme())));
			}
			if (style.HasFlag(CellFlag.Italic))
			{
				entries.Add(CreateEntry(28, fontInfo.IsItalic()));
			}
			if (style.HasFlag(CellFlag.Strikethrough))
			{
				entries.Add(CreateEntry(29, fontInfo.IsStrikeout()));
			}
			if (style.HasFlag(CellFlag.FontFamily))
			{
				entries.Add(CreateEntry(35, fontInfo.Family()));
			}
			if (style.HasFlag(CellFlag.FontSize))
			{
				entries.Add(CreateEntry(36, fontInfo.Size()));
			}
		}
		if (style.HasFlag(CellFlag.NumberFormat))
		{
			int num3 = style.NumberFormatIndex();
			// Number format adds two entries: the format string as type 38, then its index as a
			// 16-bit type 41.
			entries.Add(CreateEntry(38, style.NumberFormatString()));
			entries.Add(CreateEntry(41, (ushort)num3));
		}
		if (style.HasFlag(CellFlag.FillPattern) || style.HasFlag(CellFlag.ForegroundColor) || style.HasFlag(CellFlag.BackgroundColor))
		{
			// The pattern is read even when only a colour flag is set, but it is written only when
			// FillPattern is set.
			int pattern = NumericHelper.ToRecordValue(style.FillPattern());
			if (style.HasFlag(CellFlag.FillPattern))
			{
				entries.Add(CreateEntry(0, (byte)pattern));
			}
			if (style.HasFlag(CellFlag.ForegroundColor))
			{
				entries.Add(CreateColorEntry(1, style.ForegroundColor, style.ForegroundColorIndex(), false, context));
			}
			if (style.HasFlag(CellFlag.BackgroundColor))
			{
				entries.Add(CreateColorEntry(2, style.BackgroundColor, style.BackgroundColorIndex(), false, context));
			}
		}
		if (style.HasFlag(CellFlag.Alignment))
		{
			entries.Add(CreateEntry(15, (byte)NumericHelper.ToRecordValue(style.HorizontalAlignment())));
			entries.Add(CreateEntry(16, (byte)NumericHelper.ToVerticalAlignmentValue(style.VerticalAlignment())));
			int num2 = style.Rotation();
			// Negative rotations are stored above 90 so they fit one byte apart from positive
			// ones: for example -45 becomes 90 + 45 = 135.
			if (num2 < 0)
			{
				num2 = 90 - num2;
			}
			entries.Add(CreateEntry(17, (byte)num2));
			entries.Add(CreateEntry(18, (ushort)style.Indent()));
			// Reading order is written as 1 or 2 only for the two named directions; any other
			// value adds no type 19 entry.
			if (style.ReadingOrder() == ProtectionKind.LeftToRight)
			{
				entries.Add(CreateEntry(19, (byte)1));
			}
			else if (style.ReadingOrder() == ProtectionKind.RightToLeft)
			{
				entries.Add(CreateEntry(19, (byte)2));
			}
			entries.Add(CreateEntry(20, style.WrapText()));
			entries.Add(CreateEntry(22, style.ShrinkToFit()));
		}
		if (style.HasFlag(CellFlag.Borders) && style.Borders() != null)
		{
			BorderSet borderSet = style.Borders();
			// Each side's line is fetched before its flag is checked; only flagged sides get an
			// entry, in the order top, bottom, left, right, diagonal up, diagonal down.
			BorderLine borderLine = borderSet.GetBorder(BorderSide.Top);
			if (style.HasFlag(CellFlag.TopBorder))
			{
				entries.Add(CreateBorderEntry(6, BorderSide.Top, borderLine, style, false, context));
			}
			borderLine = borderSet.GetBorder(BorderSide.Bottom);
			if (style.HasFlag(CellFlag.BottomBorder))
			{
				entries.Add(CreateBorderEntry(7, BorderSide.Bottom, borderLine, style, false, context));
			}
			borderLine = borderSet.GetBorder(BorderSide.Left);
			if (style.HasFlag(CellFlag.LeftBorder))
			{
				entries.Add(CreateBorderEntry(8, BorderSide.Left, borderLine, style, false, context));
			}
			borderLine = borderSet.GetBorder(BorderSide.Right);
			if (style.HasFlag(CellFlag.RightBorder))
			{
				entries.Add(CreateBorderEntry(9, BorderSide.Right, borderLine, style, false, context));
			}
			borderLine = borderSet.GetBorder(BorderSide.DiagonalUp);
			if (style.HasFlag(CellFlag.DiagonalUp))
			{
				entries.Add(CreateBorderEntry(13, BorderSide.DiagonalUp, borderLine, style, false, context));
			}
			borderLine = borderSet.GetBorder(BorderSide.DiagonalDown);
			if (style.HasFlag(CellFlag.DiagonalDown))
			{
				entries.Add(CreateBorderEntry(14, BorderSide.DiagonalDown, borderLine, style, false, context));
			}
		}
		if (style.HasFlag(CellFlag.Protection))
		{
			entries.Add(CreateEntry(43, style.IsLocked()));
			entries.Add(CreateEntry(44, style.IsHidden()));
		}
		foreach (byte[] item in entries)
		{
			num += item.Length;
		}
		// Allocated only here, because the colour and border builders above overwrite Data while
		// they build their entries.
		Data = new byte[num];
		SetLength((short)num);
		// Bytes 0 and 1 repeat the record type 2189 (0x088D) low byte first.
		Data[0] = 141;
		Data[1] = 8;
		Data[12] = 3;
		// Bytes 14 and 15 stay zero; the count goes at 16 and entries begin at 18, matching the
		// initial size.
		int num4 = 14;
		num4 += 2;
		// Only the first two bytes of the int count are copied, which on little-endian machines
		// gives the count as a 16-bit value.
		byte[] array2 = BitConverter.GetBytes(entries.Count);
		Array.Copy(array2, 0, Data, num4, 2);
		num4 += 2;
		foreach (byte[] array3 in entries)
		{
			Array.Copy(array3, 0, Data, num4, array3.Length);
			num4 += array3.Length;
		}
	}

	private byte[] CreateEntry(int type, bool value)
	{
		return CreateEntry(type, (byte)(value ? 1 : 0));
	}

	/// <summary>
	/// Layout: 2-byte type, length byte 5, a zero byte, then the value; the length counts the whole
	/// entry.
	/// </summary>
	private byte[] CreateEntry(int type, byte value)
	{
		byte[] array = new byte[5];
		byte[] array2 = BitConverter.GetBytes((ushort)type);
		Array.Copy(array2, 0, array, 0, 2);
		array[2] = 5;
		array[4] = value;
		return array;
	}

	/// <summary>
	/// Same layout with a 16-bit value at offset 4, giving 6 bytes.
	/// </summary>
	private byte[] CreateEntry(int type, ushort value)
	{
		byte[] array = new byte[6];
		byte[] array2 = BitConverter.GetBytes((ushort)type);
		Array.Copy(array2, 0, array, 0, 2);
		array[2] = 6;
		byte[] array3 = BitConverter.GetBytes(value);
		Array.Copy(array3, 0, array, 4, 2);
		return array;
	}

	/// <summary>
	/// Same layout with a 32-bit value at offset 4, giving 8 bytes.
	/// </summary>
	private byte[] CreateEntry(int type, int value)
	{
		byte[] array = new byte[8];
		byte[] array2 = BitConverter.GetBytes((ushort)type);
		Array.Copy(array2, 0, array, 0, 2);
		array[2] = 8;
		byte[] array3 = BitConverter.GetBytes(value);
		Array.Copy(array3, 0, array, 4, 4);
		return array;
	}

	/// <summary>
	/// Builds a 12-byte entry: type, length 12, then an 8-byte colour block from offset 4 written
	/// by WriteSampleValue. It returns the Data array itself, so each call allocates a fresh one
	/// before the field is reused.
	/// </summary>
	private byte[] CreateColorEntry(int type, ColorValue color, int colorIndex, bool isAuto, WorkbookContext3 context)
	{
		Data = new byte[12];
		byte[] array = BitConverter.GetBytes((ushort)type);
		Array.Copy(array, 0, Data, 0, 2);
		Data[2] = 12;
		if (isAuto)
		{
			Data[4] = 4;
		}
		else
		{
			WriteSampleValue(Data, 4, color, 64, context);
		}
		return Data;
	}

	/// <summary>
	/// Layout: type, total length, character count, then UTF-16 little-endian text; for example
	/// "Arial" gives 6 + 5 * 2 = 16 bytes, with no terminator.
	/// </summary>
	private byte[] CreateEntry(int type, string value)
	{
		byte[] array = new byte[6 + value.Length * 2];
		byte[] array2 = BitConverter.GetBytes((ushort)type);
		Array.Copy(array2, 0, array, 0, 2);
		byte[] array3 = BitConverter.GetBytes((ushort)array.Length);
		Array.Copy(array3, 0, array, 2, 2);
		byte[] array4 = BitConverter.GetBytes((ushort)value.Length);
		Array.Copy(array4, 0, array, 4, 2);
		byte[] bytes = Encoding.Unicode.GetBytes(value);
		Array.Copy(bytes, 0, array, 6, bytes.Length);
		return array;
	}

	/// <summary>
	/// Same colour layout as CreateColorEntry, widened to 14 bytes with the line style as a 16-bit
	/// value at offset 12.
	/// </summary>
	private byte[] CreateBorderEntry(int type, BorderSide side, BorderLine line, CellStyle2 style, bool isAuto, WorkbookContext3 context)
	{
		Data = new byte[14];
		byte[] array = BitConverter.GetBytes((ushort)type);
		Array.Copy(array, 0, Data, 0, 2);
		Data[2] = 14;
		if (isAuto)
		{
			Data[4] = 4;
		}
		else
		{
			WriteSampleValue(Data, 4, line.Color, 64, context);
		}
		int num = NumericHelper.ToRecordValue(line.LineStyle());
		array = BitConverter.GetBytes((ushort)num);
		Array.Copy(array, 0, Data, 12, 2);
		return Data;
	}

	/// <summary>
	/// Writes an 8-byte colour block at offset through the Data field, so the caller must have set
	/// Data to the entry buffer first.
	/// </summary>
	internal void WriteSampleValue(byte[] buffer, int offset, ColorValue color, int index, WorkbookContext3 context)
	{
		// Transparent colours take a short form: kind byte 1, then index as 16 bits (64 from both
		// callers).
		if (color.Transparent())
		{
			Data[offset] = 1;
			byte[] array = BitConverter.GetBytes((ushort)index);
			Array.Copy(array, 0, Data, offset + 1, 2);
			return;
		}
		// The kind byte is the mapped kind shifted left one bit, with the low bit set for every
		// kind but Rgb: Theme gives (3 << 1) + 1 = 7, Rgb gives 2 << 1 = 4.
		if (color.Kind() == BorderLineStyle.Rgb)
		{
			Data[offset] = (byte)(MapSampleKind(color.Kind()) << 1);
		}
		else
		{
			Data[offset] = (byte)((MapSampleKind(color.Kind()) << 1) + 1);
		}
		Data[offset + 1] = (byte)color.Rgb();
		// Amount is scaled to a signed 16-bit fraction and truncated: 0.5 becomes 16383.
		byte[] bytes = BitConverter.GetBytes((short)(color.Amount() * 32767.0));
		Array.Copy(bytes, 0, Data, offset + 2, 2);
		int num = color.GetArgbValue(context);
		// Red, green and blue come from the context-resolved ARGB value with alpha dropped; the
		// last byte is fixed at 255.
		Data[offset + 4] = (byte)((uint)(num & 0xFF0000) >> 16);
		Data[offset + 5] = (byte)((uint)(num & 0xFF00) >> 8);
		Data[offset + 6] = (byte)(num & 0xFF);
		Data[offset + 7] = byte.MaxValue;
	}

	/// <summary>
	/// Maps the colour kind to a code from 0 to 4; Custom and any unlisted kind share code 4.
	/// </summary>
	internal byte MapSampleKind(BorderLineStyle kind)
	{
		switch (kind)
		{
		case BorderLineStyle.Auto:
			return 0;
		case BorderLineStyle.Custom:
			return 4;
		case BorderLineStyle.Rgb:
			return 2;
		case BorderLineStyle.Indexed:
			return 1;
		case BorderLineStyle.Theme:
			return 3;
		default:
			return 4;
		}
	}
}
