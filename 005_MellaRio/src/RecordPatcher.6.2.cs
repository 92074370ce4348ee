internal partial class RecordPatcher
{
	/// <summary>
	/// Walks a byte buffer of one-byte token codes, each followed by a fixed or self-described
	/// payload, and rewrites 16-bit index values in place. For each code it either skips its
	/// payload or reads one or two indices, passes them to IsWithinBounds or AdvanceBounds with
	/// startIndex and shift, and then either writes them back or changes the token code itself.
	/// Codes 1, 36, 37, 44 and 45 (and their +32/+64 variants) are patched only when patchLocalRefs
	/// is set. Codes 58 and 59 are patched only when the sheet lookup matches context.lpx(). The
	/// walk stops at end or at the first code it does not recognise.
	/// </summary>
	internal static void PatchRecords(WorkbookContext context, bool patchLocalRefs, int startIndex, int shift, int readOffset, int writeOffset, int position, int end, byte[] data)
	{
		int first = 0, sheetIndex, last = 0;
		byte length = 0;
		bool isRelative = false, firstRelative = false, lastRelative = false;
		byte token = 0, option = 0;
		ushort skip;
		// A position of -1 means the buffer starts with its own 16-bit length. Tokens then begin
		// at offset 2, so a length of 10 gives end 12.
		if (position == -1)
		{
			position = 2;
			end = position + System.BitConverter.ToUInt16(data, 0);
		}
		while (position < end)
		{
			token = data[position];
			switch (token)
			{
			case 1:
				if (patchLocalRefs)
				{
					first = System.BitConverter.ToUInt16(data, position + 1);
					if (first >= startIndex)
					{
						// The shift is applied only at or after startIndex, and the sum is
						// clamped. For example, 65500 + 100 = 65600 is stored as 65535.
						first += shift;
						if (first > 65535)
						{
							first = 65535;
						}
						System.Array.Copy(System.BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
					}
				}
				position += 5;
				break;
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
			case 22:
				position++;
				break;
			case 23:
				// The byte after the code is a character count and the next byte is a flag. If the
				// flag is set, each character takes two bytes, so a count of 5 advances 13 bytes
				// instead of 8.
				length = data[position + 1];
				if (data[position + 2] != 0)
				{
					position += length * 2 + 3;
				}
				else
				{
					position += length + 3;
				}
				break;
			case 25:
				option = data[position + 1];
				// With option 4, the 16-bit value at offset 4 plus 4 gives the distance to the
				// next token. Every other option is a fixed 4 bytes.
				if (option == 4)
				{
					skip = System.BitConverter.ToUInt16(data, position + 4);
					position += skip + 4;
				}
				else
				{
					position += 4;
				}
				break;
			case 28:
			case 29:
				position += 2;
				break;
			case 30:
			case 33:
			case 65:
			case 97:
				position += 3;
				break;
			case 31:
				position += 9;
				break;
			case 32:
			case 64:
			case 96:
				position += 8;
				break;
			case 34:
			case 66:
			case 98:
				position += 4;
				break;
			case 35:
			case 67:
			case 99:
				position += 5;
				break;
			case 36:
			case 68:
			case 100:
				if (patchLocalRefs)
				{
					first = System.BitConverter.ToUInt16(data, position + 1);
					if (IsWithinBounds(startIndex, shift, ref first, 65535))
					{
						// When IsWithinBounds returns true, the index is left as it was and the
						// code is raised by 6. For example, 36 becomes 42, which this switch then
						// reads as a plain 5-byte token.
						data[position] = (byte)(data[position] + 6);
					}
					else
					{
						System.Array.Copy(System.BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
					}
				}
				position += 5;
				break;
			case 37:
			case 69:
			case 101:
				if (patchLocalRefs)
				{
					first = System.BitConverter.ToUInt16(data, position + 1);
					last = System.BitConverter.ToUInt16(data, position + 3);
					// A pair spanning 0 to 65535 is left untouched, whatever startIndex is.
					if (first != 0 || last != 65535)
					{
						if (AdvanceBounds(startIndex, shift, ref first, ref last, 65535))
						{
							// 37 + 6 = 43, which keeps the 9-byte length that the 43 case skips.
							data[position] = (byte)(data[position] + 6);
						}
						else
						{
							System.Array.Copy(System.BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
							System.Array.Copy(System.BitConverter.GetBytes((ushort)last), 0, data, position + 3, 2);
						}
					}
				}
				position += 9;
				break;
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 72:
			case 104:
				position += 7;
				break;
			case 41:
			case 73:
			case 105:
				position += 3;
				break;
			case 42:
			case 74:
			case 106:
				position += 5;
				break;
			case 43:
			case 75:
			case 107:
				position += 9;
				break;
			case 44:
			case 76:
			case 108:
				if (patchLocalRefs)
				{
					// When IsHighBitSet reports the flag byte, the stored value is signed and
					// relative. It is turned absolute with readOffset and stored relative to
					// writeOffset. For example, stored 2 with readOffset 5 gives 7; if 10 comes
					// back and writeOffset is 6, 4 is stored.
					isRelative = IsHighBitSet(data[position + 4]);
					if (isRelative)
					{
						first = System.BitConverter.ToInt16(data, position + 1) + readOffset;
					}
					else
					{
						first = System.BitConverter.ToUInt16(data, position + 1);
					}
					if (IsWithinBounds(startIndex, shift, ref first, 65535))
					{
						// 44 - 2 = 42, a 5-byte code, so the token length is unchanged.
						data[position] = (byte)(data[position] - 2);
					}
					else if (isRelative)
					{
						System.Array.Copy(System.BitConverter.GetBytes((short)(first - writeOffset)), 0, data, position + 1, 2);
					}
					else
					{
						System.Array.Copy(System.BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
					}
				}
				position += 5;
				break;
			case 45:
			case 77:
			case 109:
				if (patchLocalRefs)
				{
					// Each end of the pair has its own flag byte, so one end can be relative while
					// the other is absolute.
					firstRelative = IsHighBitSet(data[position + 6]);
					lastRelative = IsHighBitSet(data[position + 8]);
					if (firstRelative)
					{
						first = System.BitConverter.ToInt16(data, position + 1) + readOffset;
					}
					else
					{
						first = System.BitConverter.ToUInt16(data, position + 1);
					}
					if (lastRelative)
					{
						last = System.BitConverter.ToInt16(data, position + 3) + readOffset;
					}
					else
					{
						last = System.BitConverter.ToUInt16(data, position + 3);
					}
					if (AdvanceBounds(startIndex, shift, ref first, ref last, 65535))
					{
						// 45 - 2 = 43, which keeps the 9-byte length.
						data[position] = (byte)(data[position] - 2);
					}
					else
					{
						if (firstRelative)
						{
							System.Array.Copy(System.BitConverter.GetBytes((short)(first - writeOffset)), 0, data, position + 1, 2);
						}
						else
						{
							System.Array.Copy(System.BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
						}
						if (lastRelative)
						{
							System.Array.Copy(System.BitConverter.GetBytes((short)(last - writeOffset)), 0, data, position + 3, 2);
						}
						else
						{
							System.Array.Copy(System.BitConverter.GetBytes((ushort)last), 0, data, position + 3, 2);
						}
					}
				}
				position += 9;
				break;
			case 57:
			case 89:
			case 121:
				position += 7;
				break;
			case 58:
			case 90:
			case 122:
				sheetIndex = System.BitConverter.ToUInt16(data, position + 1);
				// Unlike the local cases, this one ignores patchLocalRefs. The index at offset 3
				// is patched only when the 16-bit value at offset 1, resolved through the context,
				// equals context.lpx().
				if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
				{
					first = System.BitConverter.ToUInt16(data, position + 3);
					if (IsWithinBounds(startIndex, shift, ref first, 65535))
					{
						// 58 + 2 = 60, and both codes are 7 bytes long.
						data[position] = (byte)(data[position] + 2);
					}
					else
					{
						System.Array.Copy(System.BitConverter.GetBytes((ushort)first), 0, data, position + 3, 2);
					}
				}
				position += 7;
				break;
			case 59:
			case 91:
			case 123:
				sheetIndex = System.BitConverter.ToUInt16(data, position + 1);
				if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
				{
					first = System.BitConverter.ToUInt16(data, position + 3);
					last = System.BitConverter.ToUInt16(data, position + 5);
					if (first != 0 || last != 65535)
					{
						if (AdvanceBounds(startIndex, shift, ref first, ref last, 65535))
						{
							// 59 + 2 = 61, and both codes are 11 bytes long.
							data[position] = (byte)(data[position] + 2);
						}
						else
						{
							System.Array.Copy(System.BitConverter.GetBytes((ushort)first), 0, data, position + 3, 2);
							System.Array.Copy(System.BitConverter.GetBytes((ushort)last), 0, data, position + 5, 2);
						}
					}
				}
				position += 11;
				break;
			case 60:
			case 92:
			case 124:
				position += 7;
				break;
			case 61:
			case 93:
			case 125:
				position += 11;
				break;
			default:
				// Codes with no case, such as 0, 2 and 24, end the walk, and all bytes after them
				// are left as they are.
				return;
			}
		}
	}
}
