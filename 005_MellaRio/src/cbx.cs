/*
 * Serializes a sheet's formatting settings into one binary record, and declares a thin subclass
 * for external workbook links. BuildRecordStream checks each group of flags on the SheetData:
 * font, number format, fill, alignment, borders and protection. For every flag that is set, it
 * builds a small property block through a CreateProperty overload. It then sums the block sizes,
 * allocates the record array egz, writes an 18-byte header and appends the blocks in the order
 * they were built. Color and border blocks share WriteValueBytes for their color encoding.
 */
using System;
using System.Collections;
using System.Text;

internal class SheetRecordWriter : RecordBase
{
	private ArrayList properties;

	internal SheetRecordWriter()
	{
		ehh((short)2189);
	}

	/// <summary>
	/// Each property block is laid out as a 2-byte type, then a length, then a payload starting at
	/// byte 4. Size starts at 18 because the header ends with a 2-byte block count at offsets 16 to
	/// 17.
	/// </summary>
	internal void BuildRecordStream(SheetData data, bool markModified, WriteContext context)
	{
		properties = new ArrayList();
		int size = 18;

		if (data.alyh() != null && data.alxi(SheetFlag.Font))
		{
			CellFormat2 font = data.alyi();
			if (data.alxi(SheetFlag.FontColor))
				properties.Add(CreateProperty(5, font.uzc, font.uzr(), false, context));
			if (data.alxi(SheetFlag.FontName) && font.uzv() != null)
				properties.Add(CreateProperty(24, font.uzv()));
			if (data.alxi(SheetFlag.FontWeight))
				properties.Add(CreateProperty(25, (ushort)font.vaf()));
			if (data.alxi(SheetFlag.FontUnderline))
				properties.Add(CreateProperty(26, (ushort)NumericConverter.axzr(font.vag())));
			if (data.alxi(SheetFlag.FontScript))
				properties.Add(CreateProperty(27, (ushort)font.vab()));
			if (data.alyi().uzn() != null)
				properties.Add(CreateProperty(37, NumericConverter.axzr(data.alyi().uzn())));
			if (data.alxi(SheetFlag.FontItalic))
				properties.Add(CreateProperty(28, font.uzu()));
			if (data.alxi(SheetFlag.FontStrikeout))
				properties.Add(CreateProperty(29, font.vaa()));
			if (data.alxi(SheetFlag.FontFamily))
				properties.Add(CreateProperty(35, font.vah()));
			if (data.alxi(SheetFlag.FontSize))
				properties.Add(CreateProperty(36, font.vak()));
		}

		if (data.alxi(SheetFlag.NumberFormat))
		{
			int formatIndex = data.alye();
			properties.Add(CreateProperty(38, data.alyq()));
			properties.Add(CreateProperty(41, (ushort)formatIndex));
		}

		if (data.alxi(SheetFlag.FillPattern) || data.alxi(SheetFlag.FillForeColor) || data.alxi(SheetFlag.FillBackColor))
		{
			int pattern = NumericConverter.axzr(data.alxm());
			if (data.alxi(SheetFlag.FillPattern))
				properties.Add(CreateProperty(0, (byte)pattern));
			if (data.alxi(SheetFlag.FillForeColor))
				properties.Add(CreateProperty(1, data.alwo, data.alxj(), false, context));
			if (data.alxi(SheetFlag.FillBackColor))
				properties.Add(CreateProperty(2, data.alwn, data.alxg(), false, context));
		}

		if (data.alxi(SheetFlag.Alignment))
		{
			properties.Add(CreateProperty(15, (byte)NumericConverter.axzr(data.alym())));
			properties.Add(CreateProperty(16, (byte)NumericConverter.axzs(data.alyl())));
			int rotation = data.alyj();
			if (rotation < 0)
				rotation = 90 - rotation;
			properties.Add(CreateProperty(17, (byte)rotation));
			properties.Add(CreateProperty(18, (ushort)data.alyg()));
			// Direction code 19 is written only for these two kinds; any other kind adds no block.
			if (data.alyu() == SheetKind.LeftToRight)
				properties.Add(CreateProperty(19, (byte)1));
			else if (data.alyu() == SheetKind.RightToLeft)
				properties.Add(CreateProperty(19, (byte)2));
			properties.Add(CreateProperty(20, data.alyn()));
			properties.Add(CreateProperty(22, data.alyt()));
		}

		// A border block is added only if its own side flag is also set, even though every side is
		// fetched from borders.
		if (data.alxi(SheetFlag.Border) && data.alxf() != null)
		{
			ValueWriter borders = data.alxf();
			CellValue border = borders.yhw(StreamSlot.Top);
			if (data.alxi(SheetFlag.TopBorder))
				properties.Add(CreateProperty(6, StreamSlot.Top, border, data, false, context));
			border = borders.yhw(StreamSlot.Bottom);
			if (data.alxi(SheetFlag.BottomBorder))
				properties.Add(CreateProperty(7, StreamSlot.Bottom, border, data, false, context));
			border = borders.yhw(StreamSlot.Left);
			if (data.alxi(SheetFlag.LeftBorder))
				properties.Add(CreateProperty(8, StreamSlot.Left, border, data, false, context));
			border = borders.yhw(StreamSlot.Right);
			if (data.alxi(SheetFlag.RightBorder))
				properties.Add(CreateProperty(9, StreamSlot.Right, border, data, false, context));
			border = borders.yhw(StreamSlot.DiagonalUp);
			if (data.alxi(SheetFlag.DiagonalUp))
				properties.Add(CreateProperty(13, StreamSlot.DiagonalUp, border, data, false, context));
			border = borders.yhw(StreamSlot.DiagonalDown);
			if (data.alxi(SheetFlag.DiagonalDown))
				properties.Add(CreateProperty(14, StreamSlot.DiagonalDown, border, data, false, context));
		}

		if (data.alxi(SheetFlag.Protection))
		{
			properties.Add(CreateProperty(43, data.alyp()));
			properties.Add(CreateProperty(44, data.alxi()));
		}

		// The color and border builders use egz as their scratch buffer, so egz must be allocated
		// only after every block has been built.
		foreach (byte[] property in properties)
		{
			size += property.Length;
		}

		egz = new byte[size];
		ehd((short)size);
		// The header bytes 141 and 8 read little-endian as 2189, the same number the constructor
		// passes to ehh.
		egz[0] = 141;
		egz[1] = 8;
		if (markModified)
			egz[12] |= 2;
		egz[12] = 3;
		int offset = 14;
		offset += 2;
		// Only the low two bytes of the count are copied, so the count wraps above 65535.
		Array.Copy(BitConverter.GetBytes(properties.Count), 0, egz, offset, 2);
		offset += 2;
		foreach (byte[] property in properties)
		{
			Array.Copy(property, 0, egz, offset, property.Length);
			offset += property.Length;
		}
	}

	/// <summary>
	/// Booleans are stored as a one-byte block holding 1 or 0.
	/// </summary>
	private byte[] CreateProperty(int type, bool value)
	{
		return CreateProperty(type, (byte)(value ? 1 : 0));
	}

	/// <summary>
	/// The 5-byte block puts its length in byte 2, leaves byte 3 zero and holds the value in byte
	/// 4.
	/// </summary>
	private byte[] CreateProperty(int type, byte value)
	{
		byte[] buffer = new byte[5];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, buffer, 0, 2);
		buffer[2] = 5;
		buffer[4] = value;
		return buffer;
	}

	private byte[] CreateProperty(int type, ushort value)
	{
		byte[] buffer = new byte[6];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, buffer, 0, 2);
		buffer[2] = 6;
		Array.Copy(BitConverter.GetBytes(value), 0, buffer, 4, 2);
		return buffer;
	}

	private byte[] CreateProperty(int type, int value)
	{
		byte[] buffer = new byte[8];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, buffer, 0, 2);
		buffer[2] = 8;
		Array.Copy(BitConverter.GetBytes(value), 0, buffer, 4, 4);
		return buffer;
	}

	/// <summary>
	/// The 12-byte block holds the 8-byte color encoding at offset 4. With isEmpty set, the payload
	/// is only the byte 4.
	/// </summary>
	private byte[] CreateProperty(int type, ColorSource color, int colorIndex, bool isEmpty, WriteContext context)
	{
		egz = new byte[12];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, egz, 0, 2);
		egz[2] = 12;
		if (isEmpty)
		{
			egz[4] = 4;
			return egz;
		}
		WriteValueBytes(egz, 4, color, 64, context);
		return egz;
	}

	/// <summary>
	/// Strings are stored as UTF-16LE after a total length and a character count, so "Arial"
	/// becomes 6 + 10 = 16 bytes.
	/// </summary>
	private byte[] CreateProperty(int type, string value)
	{
		byte[] buffer = new byte[6 + value.Length * 2];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, buffer, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)buffer.Length), 0, buffer, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)value.Length), 0, buffer, 4, 2);
		byte[] text = Encoding.Unicode.GetBytes(value);
		Array.Copy(text, 0, buffer, 6, text.Length);
		return buffer;
	}

	/// <summary>
	/// The 14-byte block has the color in bytes 4 to 11 and the line style as a ushort in bytes 12
	/// to 13.
	/// </summary>
	private byte[] CreateProperty(int type, StreamSlot slot, CellValue border, SheetData data, bool isEmpty, WriteContext context)
	{
		egz = new byte[14];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, egz, 0, 2);
		egz[2] = 14;
		if (isEmpty)
			egz[4] = 4;
		else
			WriteValueBytes(egz, 4, border.axps, 64, context);
		int style = NumericConverter.axzr(border.axpx());
		Array.Copy(BitConverter.GetBytes((ushort)style), 0, egz, 12, 2);
		return egz;
	}

	/// <summary>
	/// The encoding takes 8 bytes, and the writes go to egz, which is the array every caller passes
	/// as buffer. When fim() is true, it writes the byte 1 and then defaultIndex as a ushort, so 64
	/// becomes 64, 0.
	/// </summary>
	internal void WriteValueBytes(byte[] buffer, int offset, ColorSource color, int defaultIndex, WriteContext context)
	{
		if (color.fim())
		{
			egz[offset] = 1;
			Array.Copy(BitConverter.GetBytes((ushort)defaultIndex), 0, egz, offset + 1, 2);
			return;
		}
		// The first byte is the model code shifted left by one, plus 1 for every model except Rgb.
		// Theme, code 3, gives 7, and Rgb, code 2, gives 4.
		if (color.fin() != ColorModel.Rgb)
			egz[offset] = (byte)((EncodeColorModel(color.fin()) << 1) + 1);
		else
			egz[offset] = (byte)(EncodeColorModel(color.fin()) << 1);
		egz[offset + 1] = (byte)color.fip();
		// fiq() is scaled by 32767 and truncated to a short, so 0.5 is stored as 16383.
		Array.Copy(BitConverter.GetBytes((short)(color.fiq() * 32767d)), 0, egz, offset + 2, 2);
		int rgb = color.fil(context);
		// The color integer is split into red, green and blue bytes, and the last byte is fixed at
		// 255.
		egz[offset + 4] = (byte)((rgb & 16711680) >> 16);
		egz[offset + 5] = (byte)((rgb & 65280) >> 8);
		egz[offset + 6] = (byte)(rgb & 255);
		egz[offset + 7] = 255;
	}

	internal byte EncodeColorModel(ColorModel model)
	{
		switch (model)
		{
			case ColorModel.Automatic:
				return 0;
			case ColorModel.None:
				return 4;
			case ColorModel.Rgb:
				return 2;
			case ColorModel.Indexed:
				return 1;
			case ColorModel.Theme:
				return 3;
		}
		// Any model not listed falls back to 4, the same code as None.
		return 4;
	}
}

/// <summary>
/// Adds no behavior and passes the handle and parent straight to the base constructor.
/// </summary>
internal class ExternalWorkbookLink : MellaRio.Core.Spreadsheet.XlsExternWorkbook
{
	internal ExternalWorkbookLink(ObjectHandle handle, object parent) : base(handle, parent)
	{
	}
}
