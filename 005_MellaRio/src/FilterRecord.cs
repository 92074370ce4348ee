/*
 * Builds and converts a fixed 20-byte type-224 record that packs one cell format into bit fields.
 * Reset lays down defaults, and BuildRecord then overwrites them from a CellFormat5. It maps
 * colors to palette indexes through the Compute helpers and uses the helper writers for borders
 * and alignment. Colors with no palette match are collected in the returned CellFormatList2 for
 * the caller to store elsewhere. Several bytes hold more than one field, so the order of
 * BuildRecord's writes matters. ConvertLayout instead rebuilds the buffer from a longer raw byte
 * layout.
 */
#region Using Directives

using System;

#endregion

internal class FilterRecord : RecordBase
{
	#region Constructors

	internal FilterRecord(AccessMode2 mode)
	{
		accessMode = mode;
		SetRecordType(224);
		SetLength(20);
		data = new byte[20];
		Reset();
	}

	internal FilterRecord()
	{
		SetRecordType(224);
		SetLength(20);
		data = new byte[20];
		Reset();
	}

	#endregion

	#region Methods

	/// <summary>
	/// Zeroes the buffer and writes the default bytes. The border color writers only OR into bytes
	/// 12 to 16, so they rely on those bytes being cleared first.
	/// </summary>
	internal void Reset()
	{
		Array.Clear(data, 0, data.Length);
		data[4] = 245;
		data[5] = byte.MaxValue;
		data[6] = 32;
		data[9] = 248;
		data[18] = 192;
		data[19] = 32;
	}

	internal void SetRequestId(ushort id)
	{
		// An id of zero leaves bytes 0 and 1 untouched rather than writing zero.
		if (id != 0)
		{
			Array.Copy(BitConverter.GetBytes(id), 0, data, 0, 2);
		}
	}

	/// <summary>
	/// Gives the foreground palette index for the fill. Pattern Code0 returns 64 without a lookup
	/// and leaves found true. Code1 passes 65 and any other pattern passes 64 to ToPaletteIndex,
	/// which also sets found.
	/// </summary>
	internal int ComputePriceCode(CellFormat5 format, out bool found)
	{
		found = true;
		if (format.FillPattern() == MenuCommand.Code0)
		{
			return 64;
		}
		if (format.FillPattern() == MenuCommand.Code1)
		{
			return format.foreColor.ToPaletteIndex(format.GetBook(), 65, out found);
		}
		return format.foreColor.ToPaletteIndex(format.GetBook(), 64, out found);
	}

	/// <summary>
	/// Background counterpart of ComputePriceCode with the fixed results swapped: Code1 gives 64,
	/// Code0 gives 65, and other patterns look up backColor passing 65.
	/// </summary>
	internal int ComputeOrderTypeCode(CellFormat5 format, out bool found)
	{
		found = true;
		switch (format.FillPattern())
		{
		case MenuCommand.Code1:
			return 64;
		case MenuCommand.Code0:
			return 65;
		default:
			return format.backColor.ToPaletteIndex(format.GetBook(), 65, out found);
		}
	}

	/// <summary>
	/// Uses format only for its book; the palette index comes from the given border color.
	/// </summary>
	internal int ComputeQuoteCode(CellFormat5 format, ColorChoice color, out bool found)
	{
		found = true;
		return color.ToPaletteIndex(format.GetBook(), 64, out found);
	}

	internal CellFormatList2 BuildRecord(CellFormat5 format, int index)
	{
		CellFormatList2 result = new CellFormatList2();
		if (format.IsCellXf())
		{
			// Cell formats store the used-attribute bits as they are. Other formats store them
			// inverted with the two low bits cleared, so 0x0C becomes 0xF0.
			data[9] = format.UsedAttributes();
		}
		else
		{
			data[9] = (byte)(~format.UsedAttributes() & 0xFC);
		}
		if (format.IsCellXf())
		{
			data[4] = 1;
			data[5] = 0;
			// A parent index of 3 writes (3 << 4) + 1 = 49 into bytes 4 and 5. Index 4095 gives
			// 65521 and is skipped, leaving 1 and 0.
			if (format.ParentIndex() != 0)
			{
				var parent = (ushort)((format.ParentIndex() << 4) + 1);
				if (parent != 65521)
				{
					Array.Copy(BitConverter.GetBytes(parent), 0, data, 4, 2);
				}
			}
		}
		else
		{
			data[4] = 245;
			data[5] = byte.MaxValue;
		}
		bool found = false;
		if (format.HasGradient())
		{
			data[17] = 4;
			var foreIndex = ComputePriceCode(format, out found);
			if (!found)
			{
				result.Add(ItemKind2.ForeColor, format.foreColor);
			}
			// Keeps bit 7 of byte 18 and puts the foreground index in the other bits.
			var current = data[18];
			current &= 128;
			data[18] = (byte)(current | foreIndex);
			GradientFill2 gradient = new GradientFill2(null, null);
			gradient.SetGradient(ColorKind.Gradient, format.foreColor, 0.0, format.backColor, format.GradientStyle(), format.GradientVariant());
			result.Add(ItemKind2.GradientFill, gradient);
		}
		else
		{
			if (!ColorHelper.IsEmpty(format.BackgroundColor()) && format.FillPattern() != MenuCommand.Code0)
			{
				var backIndex = ComputeOrderTypeCode(format, out found);
				if (!found)
				{
					result.Add(ItemKind2.BackColor, format.backColor);
				}
				// Bit 0 of the background index goes to bit 7 of byte 18 and the remaining bits go
				// to byte 19, so index 65 sets bit 7 and writes 32.
				if (backIndex != -1)
				{
					var bits = (int)format.FillPattern();
					bits <<= 2;
					data[17] = (byte)bits;
					bits = backIndex & 1;
					if (bits == 1)
					{
						data[18] |= 128;
					}
					else
					{
						data[18] &= 127;
					}
					bits = backIndex >> 1;
					data[19] = (byte)bits;
				}
			}
			// Runs after the background step. It rewrites byte 17 with the pattern and masks byte
			// 18 with 128, which keeps the background bit just stored there.
			if (format.FillPattern() != MenuCommand.Code0)
			{
				var bits = (int)format.FillPattern();
				bits <<= 2;
				data[17] = (byte)bits;
				var foreIndex = ComputePriceCode(format, out found);
				if (!found)
				{
					result.Add(ItemKind2.ForeColor, format.foreColor);
				}
				data[18] &= 128;
				data[18] |= (byte)foreIndex;
			}
		}
		if (format.IsPivotButton())
		{
			data[19] |= 64;
		}
		// Border styles follow the fill steps because the diagonal style sets bit 0 of byte 17,
		// which the fill steps overwrite whole.
		WriteBorderColors(format, result);
		WriteBorderStyles(format);
		WriteHorizontalAlignment(format);
		WriteVerticalAlignment(format);
		if (format.ReadingOrder() != ResultKind.Value0)
		{
			if (format.ReadingOrder() == ResultKind.Value1)
			{
				data[8] |= 64;
			}
			else
			{
				data[8] |= 128;
			}
		}
		if (format.NumberFormatIndex() != -1)
		{
			Array.Copy(BitConverter.GetBytes((ushort)format.NumberFormatIndex()), 0, data, 2, 2);
		}
		if (format.WrapText())
		{
			data[6] |= 8;
		}
		// A negative rotation is stored as 90 minus it, so -45 becomes 135; non-negative values
		// are stored directly.
		if (format.Rotation() >= 0)
		{
			data[7] = (byte)format.Rotation();
		}
		else
		{
			data[7] = (byte)(90 - format.Rotation());
		}
		// Every branch above leaves bit 0 of byte 4 set, so only an unlocked format clears it.
		if (!format.IsLocked())
		{
			data[4] &= 254;
		}
		if (format.IsHidden())
		{
			data[4] |= 2;
		}
		if (format.QuotePrefix())
		{
			data[4] |= 8;
		}
		if (format.ShrinkToFit())
		{
			data[8] |= 16;
		}
		if (format.IndentLevel() != 0)
		{
			data[8] &= 240;
			// The low nibble holds at most 15, so a level of 20 stores 15 and adds an Indent item
			// carrying 20.
			if (format.IndentLevel() > 15)
			{
				data[8] |= 15;
				result.Add(ItemKind2.Indent, (short)format.IndentLevel());
			}
			else
			{
				data[8] |= (byte)format.IndentLevel();
			}
		}
		// Set last because the fill steps assign byte 17 outright.
		data[17] |= 2;
		return result;
	}

	/// <summary>
	/// Packs each visible border's palette index into bytes 12 to 16 by OR, splitting some fields
	/// across byte boundaries. Borders whose style is Code0 are skipped, and colors with no palette
	/// match are also added to items.
	/// </summary>
	private void WriteBorderColors(CellFormat5 format, CellFormatList2 items)
	{
		int lowBits;
		int colorIndex = -1;
		var found = false;
		ColorChoice color = format.Borders().GetBorder(PermissionFlags2.Code1).color;
		if (format.Borders().GetBorder(PermissionFlags2.Code1).Style() != ModifierKey.Code0)
		{
			colorIndex = ComputeQuoteCode(format, color, out found);
			if (!found)
			{
				items.Add(ItemKind2.LeftBorderColor, color);
			}
			data[12] |= (byte)colorIndex;
		}
		color = format.Borders().GetBorder(PermissionFlags2.Code2).color;
		if (format.Borders().GetBorder(PermissionFlags2.Code2).Style() != ModifierKey.Code0)
		{
			colorIndex = ComputeQuoteCode(format, color, out found);
			if (!found)
			{
				items.Add(ItemKind2.RightBorderColor, color);
			}
			// The right border's bit 0 becomes bit 7 of byte 12 and the rest goes to byte 13; the
			// bottom border does the same with bytes 14 and 15.
			lowBits = colorIndex & 1;
			colorIndex >>= 1;
			if (lowBits == 0)
			{
				data[12] &= 127;
			}
			else
			{
				data[12] |= 128;
			}
			data[13] |= (byte)colorIndex;
		}
		color = format.Borders().GetBorder(PermissionFlags2.Code4).color;
		if (format.Borders().GetBorder(PermissionFlags2.Code4).Style() != ModifierKey.Code0)
		{
			colorIndex = ComputeQuoteCode(format, color, out found);
			if (!found)
			{
				items.Add(ItemKind2.TopBorderColor, color);
			}
			data[14] |= (byte)colorIndex;
		}
		color = format.Borders().GetBorder(PermissionFlags2.Code8).color;
		if (format.Borders().GetBorder(PermissionFlags2.Code8).Style() != ModifierKey.Code0)
		{
			colorIndex = ComputeQuoteCode(format, color, out found);
			if (!found)
			{
				items.Add(ItemKind2.BottomBorderColor, color);
			}
			lowBits = colorIndex & 1;
			if (lowBits == 0)
			{
				data[14] &= 127;
			}
			else
			{
				data[14] |= 128;
			}
			colorIndex >>= 1;
			data[15] |= (byte)colorIndex;
		}
		color = format.Borders().DiagonalColor();
		if (format.Borders().DiagonalStyle() != ModifierKey.Code0)
		{
			colorIndex = ComputeQuoteCode(format, color, out found);
			if (!found)
			{
				items.Add(ItemKind2.DiagonalBorderColor, color);
			}
			// Diagonal index 10 puts its low bits, 2, into bits 6 and 7 of byte 15 (adding 128),
			// and puts 10 >> 2 = 2 into byte 16.
			lowBits = colorIndex & 3;
			if (lowBits != 0)
			{
				data[15] |= (byte)(lowBits << 6);
			}
			lowBits = colorIndex & 65532;
			data[16] |= (byte)(lowBits >> 2);
		}
	}

	/// <summary>
	/// Left and right styles fill the low and high nibbles of byte 10, and top and bottom fill
	/// those of byte 11. A border is skipped when its style is Code0.
	/// </summary>
	private void WriteBorderStyles(CellFormat5 format)
	{
		BordersFormat borders = format.Borders();
		var style = borders.GetBorder(PermissionFlags2.Code1).Style();
		if (style != ModifierKey.Code0)
		{
			data[10] |= (byte)style;
		}
		style = borders.GetBorder(PermissionFlags2.Code2).Style();
		if (style != ModifierKey.Code0)
		{
			data[10] |= (byte)((byte)style << 4);
		}
		style = borders.GetBorder(PermissionFlags2.Code4).Style();
		if (style != ModifierKey.Code0)
		{
			data[11] |= (byte)style;
		}
		style = borders.GetBorder(PermissionFlags2.Code8).Style();
		if (style != ModifierKey.Code0)
		{
			data[11] |= (byte)((byte)style << 4);
		}
		style = format.Borders().DiagonalStyle();
		if (style != ModifierKey.Code0)
		{
			// The diagonal style spans two bytes. Style 13 gives 416, whose low byte 160 fills
			// bits 5 to 7 of byte 16 and whose bit 8 sets bit 0 of byte 17.
			var bits = (byte)style << 5;
			data[16] |= (byte)bits;
			bits &= 256;
			if (bits == 0)
			{
				data[17] &= 254;
			}
			else
			{
				data[17] |= 1;
			}
			// Diagonal flags go to the top two bits of byte 13, above the right border color.
			data[13] |= (byte)(format.Borders().DiagonalFlags() << 6);
		}
	}

	/// <summary>
	/// Replaces the low three bits of byte 6 with an alignment code; values not listed leave those
	/// bits as they were.
	/// </summary>
	private void WriteHorizontalAlignment(CellFormat5 format)
	{
		switch (format.HorizontalAlignment())
		{
		case CellAlignment.Center:
			data[6] &= 248;
			data[6] |= 2;
			break;
		case CellAlignment.CenterAcrossSelection:
			data[6] &= 248;
			data[6] |= 6;
			break;
		case CellAlignment.Distributed:
			data[6] &= 248;
			data[6] |= 7;
			break;
		case CellAlignment.Fill:
			data[6] &= 248;
			data[6] |= 4;
			break;
		case CellAlignment.General:
			data[6] &= 248;
			break;
		case CellAlignment.Justify:
			data[6] &= 248;
			data[6] |= 5;
			break;
		case CellAlignment.Left:
			data[6] &= 248;
			data[6] |= 1;
			break;
		case CellAlignment.Right:
			data[6] &= 248;
			data[6] |= 3;
			break;
		}
	}

	/// <summary>
	/// Replaces bits 4 to 6 of byte 6, so the wrap flag in bit 3 and the horizontal code survive.
	/// Top writes 0, and values not listed change nothing.
	/// </summary>
	private void WriteVerticalAlignment(CellFormat5 format)
	{
		switch (format.VerticalAlignment())
		{
		case CellAlignment.Bottom:
			data[6] &= 143;
			data[6] |= 32;
			break;
		case CellAlignment.Center:
			data[6] &= 143;
			data[6] |= 16;
			break;
		case CellAlignment.Justify:
			data[6] &= 143;
			data[6] |= 48;
			break;
		case CellAlignment.Distributed:
			data[6] &= 143;
			data[6] |= 64;
			break;
		case CellAlignment.Top:
			data[6] &= 143;
			break;
		}
	}

	/// <summary>
	/// An equal-length source is adopted as the buffer itself, not copied, so later writes change
	/// the caller's array. A longer source is repacked: its first seven bytes are copied, bytes 7
	/// to 15 are rebuilt from its bit fields, and bytes 16 to 19 keep their values. A shorter
	/// source changes nothing.
	/// </summary>
	internal void ConvertLayout(byte[] source)
	{
		if (data.Length == source.Length)
		{
			data = source;
			return;
		}
		if (source.Length > data.Length)
		{
			Array.Copy(source, 0, data, 0, 7);
			for (var i = 7; i < 16; i++)
			{
				data[i] = 0;
			}
			var value = source[7];
			// Only 90, 180 and 255 map to a code; any other value leaves the low bits of byte 7 at
			// 0.
			switch (value)
			{
			case 90:
				data[7] = 2;
				break;
			case 180:
				data[7] = 3;
				break;
			case 255:
				data[7] = 1;
				break;
			}
			if ((source[9] & 4) != 0)
			{
				data[7] |= 4;
			}
			if ((source[9] & 8) != 0)
			{
				data[7] |= 8;
			}
			if ((source[9] & 16) != 0)
			{
				data[7] |= 16;
			}
			if ((source[9] & 32) != 0)
			{
				data[7] |= 32;
			}
			if ((source[9] & 64) != 0)
			{
				data[7] |= 64;
			}
			if ((source[9] & 128) != 0)
			{
				data[7] |= (byte)128;
			}
			data[8] = source[18];
			data[9] = source[19];
			// Byte 10 takes the top six bits of source byte 17 shifted down, plus bits 4 and 5 of
			// source byte 11 moved to bits 6 and 7. For example, 0x1C with 0x10 gives 0x47.
			value = (byte)(source[17] & 0xFC);
			value >>= 2;
			data[10] = value;
			value = (byte)(source[11] & 0x30);
			value <<= 2;
			data[10] |= value;
			value = (byte)(source[11] & 0x40);
			value >>= 6;
			data[11] = value;
			value = (byte)(source[12] & 0x80);
			if (value != 0)
			{
				data[11] |= 2;
			}
			value = (byte)(source[13] & 0x3F);
			value <<= 2;
			data[11] |= value;
			value = (byte)(source[11] & 7);
			data[12] = value;
			value = (byte)(source[10] & 7);
			value <<= 3;
			data[12] |= value;
			value = (byte)(source[10] & 0x30);
			value <<= 2;
			data[12] |= value;
			value = (byte)(source[10] & 0x40);
			value >>= 6;
			data[13] = value;
			value = (byte)(source[14] & 0x7F);
			value <<= 1;
			data[13] |= value;
			data[14] = source[12];
			data[15] = source[13];
		}
	}

	#endregion
}
