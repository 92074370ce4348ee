/*
 * Serializes a list of extended format items into a type-2173 record: a 20-byte header, then the
 * items. The header holds the format index at offset 14 and the item count at offset 18.
 * MeasureItems sizes the buffer first and WriteItemsTo then fills it, so both must agree on each
 * kind's size: gradient 52 plus 22 per stop, colors 20, font scheme 5, indent 6. Kinds that
 * neither method lists take no space and do not advance the offset.
 */
#region Using Directives

using System;

#endregion

internal class ItemListBlock : RecordBase
{
	#region Constructors

	internal ItemListBlock()
	{
		SetRecordType(2173);
	}

	#endregion

	#region Methods

	internal void WriteItems(int formatIndex, CellFormatList2 items)
	{
		SetLength(20);
		// The length is the header plus the measured items; with one color and one indent item it
		// is 20 + 20 + 6 = 46.
		SetLength((short)(GetLength() + (short)MeasureItems(items)));
		data = new byte[GetLength()];
		data[0] = 125;
		data[1] = 8;
		Array.Copy(BitConverter.GetBytes((ushort)formatIndex), 0, data, 14, 2);
		Array.Copy(BitConverter.GetBytes((ushort)items.Count), 0, data, 18, 2);
		WriteItemsTo(items, data, 20);
	}

	internal static int MeasureItems(CellFormatList2 items)
	{
		int size = 0;
		for (int i = 0; i < items.Count; i++)
		{
			switch (items.GetItem(i).kind)
			{
			case ItemKind2.GradientFill:
				size += (short)(52 + 22 * ((GradientFill2)items.GetItem(i).value).Stops().Count);
				break;
			case ItemKind2.TextColor:
			case ItemKind2.ForeColor:
			case ItemKind2.BackColor:
			case ItemKind2.TopBorderColor:
			case ItemKind2.BottomBorderColor:
			case ItemKind2.LeftBorderColor:
			case ItemKind2.RightBorderColor:
			case ItemKind2.DiagonalBorderColor:
				size += 20;
				break;
			case ItemKind2.FontScheme:
				size += 5;
				break;
			case ItemKind2.Indent:
				size += 6;
				break;
			}
		}
		return size;
	}

	/// <summary>
	/// Writes each item's kind byte and then its payload, returning the offset just past the last
	/// item.
	/// </summary>
	internal static int WriteItemsTo(CellFormatList2 items, byte[] buffer, int offset)
	{
		for (int i = 0; i < items.Count; i++)
		{
			Item item = items.GetItem(i);
			if (offset < buffer.Length)
				buffer[offset] = (byte)item.kind;
			switch (items.GetItem(i).kind)
			{
			case ItemKind2.GradientFill:
				offset = WriteGradient(buffer, offset, (GradientFill2)item.value);
				continue;
			case ItemKind2.TextColor:
			case ItemKind2.ForeColor:
			case ItemKind2.BackColor:
			case ItemKind2.TopBorderColor:
			case ItemKind2.BottomBorderColor:
			case ItemKind2.LeftBorderColor:
			case ItemKind2.RightBorderColor:
			case ItemKind2.DiagonalBorderColor:
			{
				buffer[offset + 2] = 20;
				ColorChoice color = (ColorChoice)item.value;
				// Code2 colors write the value high byte first with 255 after, so 0x112233 gives
				// 0x11, 0x22, 0x33, 0xFF. Code3 copies the raw value, and Code4 also stores the
				// tint scaled by 32767, so 0.5 gives 16383.
				switch (color.ColorType())
				{
				case ThicknessLevel.Code0:
				case ThicknessLevel.Code1:
					buffer[offset + 4] = 0;
					break;
				case ThicknessLevel.Code2:
				{
					buffer[offset + 4] = 2;
					var value = color.Value();
					buffer[offset + 8] = (byte)(value >> 16 & 0xFF);
					buffer[offset + 9] = (byte)(value >> 8 & 0xFF);
					buffer[offset + 10] = (byte)(value & 0xFF);
					buffer[offset + 11] = byte.MaxValue;
					break;
				}
				case ThicknessLevel.Code3:
					buffer[offset + 4] = 1;
					Array.Copy(BitConverter.GetBytes(color.Value()), 0, buffer, offset + 8, 4);
					break;
				case ThicknessLevel.Code4:
					buffer[offset + 4] = 3;
					Array.Copy(BitConverter.GetBytes((short)(color.Tint() * 32767.0)), 0, buffer, offset + 6, 2);
					Array.Copy(BitConverter.GetBytes(color.Value()), 0, buffer, offset + 8, 4);
					break;
				}
				offset += 20;
				continue;
			}
			case ItemKind2.FontScheme:
				buffer[offset + 2] = 5;
				buffer[offset + 4] = (byte)item.value;
				offset += 5;
				continue;
			case ItemKind2.Indent:
				// Indent breaks out to the shared tail below, which writes a 6-byte entry holding
				// the value as a short.
				break;
			default:
				continue;
			}
			buffer[offset + 2] = 6;
			Array.Copy(BitConverter.GetBytes((short)item.value), 0, buffer, offset + 4, 2);
			offset += 6;
		}
		return offset;
	}

	/// <summary>
	/// Overwrites the kind byte at offset with 6, then writes a 4-byte head, 12 bytes of type data,
	/// a 32-byte rectangle area, a 4-byte stop count and 22 bytes per stop. Together these total
	/// the 52 + 22n stored as its length.
	/// </summary>
	private static int WriteGradient(byte[] buffer, int offset, GradientFill2 gradient)
	{
		buffer[offset] = 6;
		Array.Copy(BitConverter.GetBytes((ushort)(52 + 22 * gradient.Stops().Count)), 0, buffer, offset + 2, 2);
		offset += 4;
		if (gradient.GradientType() == PriceMode.Path)
		{
			buffer[offset] = 1;
			offset += 12;
			// Rectangle edges are divided by 100000, so 50000 is stored as 0.5.
			Array.Copy(BitConverter.GetBytes((double)gradient.FillToRect().left / 100000.0), 0, buffer, offset, 8);
			Array.Copy(BitConverter.GetBytes((double)gradient.FillToRect().right / 100000.0), 0, buffer, offset + 8, 8);
			Array.Copy(BitConverter.GetBytes((double)gradient.FillToRect().top / 100000.0), 0, buffer, offset + 16, 8);
			Array.Copy(BitConverter.GetBytes((double)gradient.FillToRect().bottom / 100000.0), 0, buffer, offset + 24, 8);
		}
		else
		{
			buffer[offset] = 0;
			Array.Copy(BitConverter.GetBytes((double)gradient.Angle()), 0, buffer, offset + 4, 8);
			offset += 12;
			// Without a focus rectangle the 32 bytes keep their prior contents, which are zero in
			// a freshly made buffer.
			if (gradient.FocusRect() != null)
			{
				Array.Copy(BitConverter.GetBytes((double)gradient.FocusRect().left / 100000.0), 0, buffer, offset, 8);
				Array.Copy(BitConverter.GetBytes((double)gradient.FocusRect().right / 100000.0), 0, buffer, offset + 8, 8);
				Array.Copy(BitConverter.GetBytes((double)gradient.FocusRect().top / 100000.0), 0, buffer, offset + 16, 8);
				Array.Copy(BitConverter.GetBytes((double)gradient.FocusRect().bottom / 100000.0), 0, buffer, offset + 24, 8);
			}
		}
		offset += 32;
		Array.Copy(BitConverter.GetBytes(gradient.Stops().Count), 0, buffer, offset, 4);
		offset += 4;
		for (int i = 0; i < gradient.Stops().Count; i++)
		{
			LineStyle stop = gradient.Stops().GetStop(i);
			var value = stop.paint.Value();
			switch (stop.paint.ColorType())
			{
			case ThicknessLevel.Code0:
			case ThicknessLevel.Code1:
				buffer[offset] = 0;
				break;
			case ThicknessLevel.Code2:
			{
				// Code2 stop colors have their low and high bytes swapped, so 0x112233 is written
				// as 0x332211.
				var low = value & 0xFF;
				var middle = (value & 0xFF00) >> 8;
				var high = (value & 0xFF0000) >> 16;
				value = ((low << 16) + (middle << 8) + high);
				buffer[offset] = 2;
				break;
			}
			case ThicknessLevel.Code3:
				buffer[offset] = 1;
				break;
			case ThicknessLevel.Code4:
				buffer[offset] = 3;
				break;
			}
			Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset + 2, 4);
			// Width is divided by 100 before it is stored as a double.
			Array.Copy(BitConverter.GetBytes(stop.GetWidth() / 100.0), 0, buffer, offset + 6, 8);
			Array.Copy(BitConverter.GetBytes(stop.paint.Tint()), 0, buffer, offset + 14, 8);
			offset += 22;
		}
		return offset;
	}

	#endregion
}
