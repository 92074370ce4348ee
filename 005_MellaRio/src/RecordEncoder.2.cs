/*
 * Builds a variable-length record from a cell format. WriteBody collects one small byte array for
 * each attribute group the format flags as set (font, number format, fill, alignment, borders,
 * protection). It then sums their sizes, allocates the record buffer, writes fixed header bytes
 * and a 2-byte property count, and copies the properties in list order. Each property starts with
 * a 2-byte type and a length; colors and borders also carry an 8-byte color block written by
 * WriteSample. The color and border overloads reassign the shared buffer field, so the record
 * buffer is allocated only after every property is built.
 */
using System;
using System.Collections;
using System.Text;

internal partial class RecordEncoder : BiffRecord3
{
	/// <summary>
	/// Per-call list of encoded properties, each a byte[], rebuilt on every WriteBody call; list
	/// order is output order.
	/// </summary>
	private ArrayList properties;

	internal RecordEncoder()
	{
		fwg(2189);
	}

	internal void WriteBody(CellFormat7 format, bool extended, WorkbookContext context)
	{
		properties = new ArrayList();
		// Fixed header size; the property count sits at offsets 16–17 and properties start at 18.
		int size = 18;
		if (format.anwi() != null && format.anvj(ColorFlag.Font))
		{
			FontInfo2 font = format.anwj();
			if (format.anvj(ColorFlag.FontColor))
			{
				properties.Add(CreateProperty(5, font.wtl, font.wub(), false, context));
			}
			if (format.anvj(ColorFlag.FontName) && font.wuf() != null)
			{
				properties.Add(CreateProperty(24, font.wuf()));
			}
			if (format.anvj(ColorFlag.FontWeight))
			{
				properties.Add(CreateProperty(25, (ushort)font.wup()));
			}
			if (format.anvj(ColorFlag.Underline))
			{
				properties.Add(CreateProperty(26, (ushort)SpreadsheetRecordMapper.FontStyleCode(font.wuq())));
			}
			if (format.anvj(ColorFlag.Script))
			{
				properties.Add(CreateProperty(27, (ushort)font.wul()));
			}
			if (format.anwj().wtx() != null)
			{
				properties.Add(CreateProperty(37, SpreadsheetRecordMapper.LookupCode(format.anwj().wtx())));
			}
			if (format.anvj(ColorFlag.Italic))
			{
				properties.Add(CreateProperty(28, font.wue()));
			}
			if (format.anvj(ColorFlag.Strikethrough))
			{
				properties.Add(CreateProperty(29, font.wuk()));
			}
			if (format.anvj(ColorFlag.FontFamily))
			{
				properties.Add(CreateProperty(35, font.wur()));
			}
			if (format.anvj(ColorFlag.FontSize))
			{
				properties.Add(CreateProperty(36, font.wuv()));
			}
		}
		if (format.anvj(ColorFlag.NumberFormat))
		{
			int numberFormatId = format.anwf();
			properties.Add(CreateProperty(38, format.anwr()));
			properties.Add(CreateProperty(41, (ushort)numberFormatId));
		}
		if (format.anvj(ColorFlag.FillPattern) || format.anvj(ColorFlag.ForegroundColor) || format.anvj(ColorFlag.BackgroundColor))
		{
			// The fill code is computed whenever any of the three fill flags is set, but it is
			// written only when the pattern flag itself is set.
			int pattern = SpreadsheetRecordMapper.FillKindCode(format.anvn());
			if (format.anvj(ColorFlag.FillPattern))
			{
				properties.Add(CreateProperty(0, (byte)pattern));
			}
			if (format.anvj(ColorFlag.ForegroundColor))
			{
				properties.Add(CreateProperty(1, format.anup, format.anvk(), false, context));
			}
			if (format.anvj(ColorFlag.BackgroundColor))
			{
				properties.Add(CreateProperty(2, format.anuo, format.anvh(), false, context));
			}
		}
		if (format.anvj(ColorFlag.Alignment))
		{
			properties.Add(CreateProperty(15, (byte)SpreadsheetRecordMapper.HorizontalAlignCode(format.anwn())));
			properties.Add(CreateProperty(16, (byte)SpreadsheetRecordMapper.ParseVerticalAlign(format.anwm())));
			int rotation = format.anwk();
			// A negative rotation is folded above 90, e.g. -45 becomes 90 - (-45) = 135.
			if (rotation < 0)
			{
				rotation = 90 - rotation;
			}
			properties.Add(CreateProperty(17, (byte)rotation));
			properties.Add(CreateProperty(18, (ushort)format.anwh()));
			// Property 19 is emitted only for the two explicit directions; any other mode adds
			// nothing.
			if (format.anwv() == ColorMode.LeftToRight)
			{
				properties.Add(CreateProperty(19, (byte)1));
			}
			else if (format.anwv() == ColorMode.RightToLeft)
			{
				properties.Add(CreateProperty(19, (byte)2));
			}
			properties.Add(CreateProperty(20, format.anwo()));
			properties.Add(CreateProperty(22, format.anwu()));
		}
		if (format.anvj(ColorFlag.Borders) && format.anvg() != null)
		{
			FieldResolver resolver = format.anvg();
			// Each side's handle is fetched even when that side's flag is clear; only flagged
			// sides produce a property.
			FieldHandle border = resolver.aado(FieldId.Top);
			if (format.anvj(ColorFlag.TopBorder))
			{
				properties.Add(CreateProperty(6, FieldId.Top, border, format, false, context));
			}
			border = resolver.aado(FieldId.Bottom);
			if (format.anvj(ColorFlag.BottomBorder))
			{
				properties.Add(CreateProperty(7, FieldId.Bottom, border, format, false, context));
			}
			border = resolver.aado(FieldId.Left);
			if (format.anvj(ColorFlag.LeftBorder))
			{
				properties.Add(CreateProperty(8, FieldId.Left, border, format, false, context));
			}
			border = resolver.aado(FieldId.Right);
			if (format.anvj(ColorFlag.RightBorder))
			{
				properties.Add(CreateProperty(9, FieldId.Right, border, format, false, context));
			}
			border = resolver.aado(FieldId.DiagonalUp);
			if (format.anvj(ColorFlag.DiagonalUp))
			{
				properties.Add(CreateProperty(13, FieldId.DiagonalUp, border, format, false, context));
			}
			border = resolver.aado(FieldId.DiagonalDown);
			if (format.anvj(ColorFlag.DiagonalDown))
			{
				properties.Add(CreateProperty(14, FieldId.DiagonalDown, border, format, false, context));
			}
		}
		if (format.anvj(ColorFlag.Protection))
		{
			properties.Add(CreateProperty(43, format.anwq()));
			properties.Add(CreateProperty(44, format.anvj()));
		}
		// The total must be known before allocating, so sizes are summed over the finished list.
		foreach (byte[] property in properties)
		{
			size += property.Length;
		}
		// Allocated after all CreateProperty calls, because the color and border overloads
		// overwrite this same field.
		buffer = new byte[size];
		fwc((short)size);
		buffer[0] = 141;
		buffer[1] = 8;
		if (extended)
		{
			buffer[12] |= 2;
		}
		buffer[12] = 3;
		int offset = 14;
		offset += 2;
		// Only the low two bytes of the int count are copied, which holds counts up to 65535.
		Array.Copy(BitConverter.GetBytes(properties.Count), 0, buffer, offset, 2);
		offset += 2;
		foreach (byte[] property in properties)
		{
			Array.Copy(property, 0, buffer, offset, property.Length);
			offset += property.Length;
		}
	}

	/// <summary>
	/// Booleans become a 5-byte byte property holding 1 for true and 0 for false.
	/// </summary>
	private byte[] CreateProperty(int type, bool value)
	{
		int result;
		if (!value)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return CreateProperty(type, (byte)result);
	}

	/// <summary>
	/// Layout: type (2 bytes), length 5 in byte 2 with byte 3 left zero, byte 3 unused, value at
	/// byte 4.
	/// </summary>
	private byte[] CreateProperty(int type, byte value)
	{
		byte[] array = new byte[5];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, array, 0, 2);
		array[2] = 5;
		array[4] = value;
		return array;
	}

	/// <summary>
	/// Same layout as the byte form but 6 bytes long, with the little-endian value at bytes 4–5.
	/// </summary>
	private byte[] CreateProperty(int type, ushort value)
	{
		byte[] array = new byte[6];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, array, 0, 2);
		array[2] = 6;
		Array.Copy(BitConverter.GetBytes(value), 0, array, 4, 2);
		return array;
	}

	/// <summary>
	/// 8-byte form with the 4-byte little-endian value at bytes 4–7.
	/// </summary>
	private byte[] CreateProperty(int type, int value)
	{
		byte[] array = new byte[8];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, array, 0, 2);
		array[2] = 8;
		Array.Copy(BitConverter.GetBytes(value), 0, array, 4, 4);
		return array;
	}

	/// <summary>
	/// 12-byte color property: header, then an 8-byte color block at offset 4. Every call in this
	/// file passes automatic as false.
	/// </summary>
	private byte[] CreateProperty(int type, PropertyBag color, int index, bool automatic, WorkbookContext context)
	{
		buffer = new byte[12];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, buffer, 0, 2);
		buffer[2] = 12;
		if (automatic)
		{
			buffer[4] = 4;
			return buffer;
		}
		WriteSample(buffer, 4, color, 64, context);
		return buffer;
	}

	/// <summary>
	/// Length counts the whole property. For "Arial" it is 6 + 5 × 2 = 16, the char count 5 sits at
	/// bytes 4–5, and the UTF-16LE text follows.
	/// </summary>
	private byte[] CreateProperty(int type, string value)
	{
		byte[] array = new byte[6 + value.Length * 2];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, array, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)array.Length), 0, array, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)value.Length), 0, array, 4, 2);
		byte[] bytes = Encoding.Unicode.GetBytes(value);
		Array.Copy(bytes, 0, array, 6, bytes.Length);
		return array;
	}

	/// <summary>
	/// 14-byte border property: color block at bytes 4–11 and the mapped line style at bytes 12–13.
	/// </summary>
	private byte[] CreateProperty(int type, FieldId side, FieldHandle border, CellFormat7 format, bool automatic, WorkbookContext context)
	{
		buffer = new byte[14];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, buffer, 0, 2);
		buffer[2] = 14;
		if (automatic)
		{
			buffer[4] = 4;
		}
		else
		{
			WriteSample(buffer, 4, border.azrd, 64, context);
		}
		int style = SpreadsheetRecordMapper.BorderStyleCode(border.azri());
		Array.Copy(BitConverter.GetBytes((ushort)style), 0, buffer, 12, 2);
		return buffer;
	}

	/// <summary>
	/// Writes 8 bytes at offset. The first byte is a kind code, then an index byte, a 2-byte tint,
	/// R, G, B and 255. Writes go to the buffer field, which the color and border overloads have
	/// just set to the property array.
	/// </summary>
	internal void WriteSample(byte[] target, int offset, PropertyBag color, int defaultIndex, WorkbookContext context)
	{
		// When this branch applies, only a marker byte and defaultIndex (64 from every caller
		// here) are written.
		if (color.gxn())
		{
			buffer[offset] = 1;
			Array.Copy(BitConverter.GetBytes((ushort)defaultIndex), 0, buffer, offset + 1, 2);
			return;
		}
		// Kind code is MapChannelKind shifted left one, plus 1 unless the color is Rgb: Theme
		// gives 3 << 1 + 1 = 7, Rgb gives 2 << 1 = 4.
		if (color.gxm() != ColorKind2.Rgb)
		{
			buffer[offset] = (byte)((MapChannelKind(color.gxm()) << 1) + 1);
		}
		else
		{
			buffer[offset] = (byte)(MapChannelKind(color.gxm()) << 1);
		}
		buffer[offset + 1] = (byte)color.gxp();
		// Tint is scaled to a signed 16-bit fraction, e.g. 0.5 × 32767 truncates to 16383.
		Array.Copy(BitConverter.GetBytes((short)(color.gxs() * 32767.0)), 0, buffer, offset + 2, 2);
		int rgb = color.gxm(context);
		// Red, green and blue are taken from bits 16–23, 8–15 and 0–7 of the resolved integer.
		buffer[offset + 4] = (byte)((rgb & 0xFF0000) >> 16);
		buffer[offset + 5] = (byte)((rgb & 0xFF00) >> 8);
		buffer[offset + 6] = (byte)(rgb & 0xFF);
		buffer[offset + 7] = byte.MaxValue;
	}

	/// <summary>
	/// Unset and any unlisted kind both map to 4.
	/// </summary>
	internal byte MapChannelKind(ColorKind2 kind)
	{
		switch (kind)
		{
		case ColorKind2.Automatic:
			return 0;
		case ColorKind2.Unset:
			return 4;
		case ColorKind2.Rgb:
			return 2;
		case ColorKind2.Indexed:
			return 1;
		case ColorKind2.Theme:
			return 3;
		default:
			return 4;
		}
	}
}
