/*
 * Walks a byte-coded token stream, where each token's first byte decides how many bytes it spans.
 * The walk either shifts index bytes inside tokens in place or returns the first embedded string.
 * Both methods start at position. When position is -1, they instead read a 16-bit length from
 * bytes 0 and 1 and scan bytes 2 up to 2 plus that length. Both stop at the first token byte they
 * have no case for. The width each token kind advances by is the same in both methods, so a change
 * to one table must also be made in the other or the walks fall out of step.
 */
using System;
using System.Drawing.Imaging;

internal partial class BinaryRecordScanner
{
	/// <summary>
	/// Rewrites index bytes in data in place for the token kinds it adjusts, and only skips over
	/// the others. When adjustLocal is false, only the kinds 58/90/122 and 59/91/123 can change,
	/// and only when the sheet lookup matches. Relative indexes are resolved against sourceOrigin
	/// and re-encoded against targetOrigin.
	/// </summary>
	internal static void ApplyFixups(SheetModel sheet, bool adjustLocal, int firstIndex, int count, int sourceOrigin, int targetOrigin, int position, int end, byte[] data)
	{
		int first;
		int last;
		int sheetIndex;
		byte attr;
		byte length;
		bool firstRelative;
		bool lastRelative;
		if (position == -1)
		{
			position = 2;
			end = position + System.BitConverter.ToUInt16(data, 0);
		}
		while (position < end)
		{
			byte token = data[position];
			switch (token)
			{
			case 1:
				// The index byte at offset 3 grows by count once it reaches firstIndex, capped at
				// 255. With firstIndex 4 and count 3, a stored 5 becomes 8, a stored 2 stays 2,
				// and a stored 254 becomes 255.
				if (adjustLocal)
				{
					first = data[position + 3];
					if (first >= firstIndex)
					{
						first += count;
						if (first > 255)
						{
							first = 255;
						}
						data[position + 3] = (byte)first;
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
			// The byte at offset 1 is a length, and a nonzero byte at offset 2 means two bytes per
			// unit. A length of 5 therefore spans 13 bytes when that flag is set and 8 when it is
			// clear, each including the 3 header bytes.
			case 23:
				length = data[position + 1];
				if (data[position + 2] != 0)
				{
					position += (ushort)(length * 2 + 3);
				}
				else
				{
					position += (ushort)(length + 3);
				}
				break;
			case 25:
				attr = data[position + 1];
				// Only attribute 4 carries an extra 16-bit count at offset 4, and the walk skips
				// that many bytes beyond the 4-byte header.
				if (attr == 4)
				{
					ushort skip = System.BitConverter.ToUInt16(data, position + 4);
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
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				position += 3;
				break;
			case 31:
			case 43:
			case 75:
			case 107:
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
			case 42:
			case 67:
			case 74:
			case 99:
			case 106:
				position += 5;
				break;
			case 36:
			case 68:
			case 100:
				if (adjustLocal)
				{
					first = data[position + 3];
					// When StepInRange returns true, the index is not written back. Instead the
					// token byte itself is raised by 6, which turns it into a different token
					// kind.
					if (StepInRange(firstIndex, count, ref first, 255))
					{
						data[position] = (byte)(data[position] + 6);
					}
					else
					{
						data[position + 3] = (byte)first;
					}
				}
				position += 5;
				break;
			case 37:
			case 69:
			case 101:
				if (adjustLocal)
				{
					first = data[position + 5];
					last = data[position + 7];
					// A pair of exactly 0 and 255 is left untouched. Any other pair is passed to
					// AdvanceBounds.
					if (first != 0 || last != 255)
					{
						if (AdvanceBounds(firstIndex, count, ref first, ref last, 255))
						{
							data[position] = (byte)(data[position] + 6);
						}
						else
						{
							data[position + 5] = (byte)first;
							data[position + 7] = (byte)last;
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
			case 57:
			case 60:
			case 72:
			case 89:
			case 92:
			case 104:
			case 121:
			case 124:
				position += 7;
				break;
			case 44:
			case 76:
			case 108:
				if (adjustLocal)
				{
					// When bit 6 of byte 4 is set, byte 3 holds a signed offset from sourceOrigin,
					// with values of 127 and above counting as negative. For example, 254 with
					// sourceOrigin 10 becomes 254 - 256 + 10 = 8.
					firstRelative = TestBit6(data[position + 4]);
					first = data[position + 3];
					if (firstRelative)
					{
						if (first >= 127)
						{
							first = first - 255 - 1 + sourceOrigin;
						}
						else
						{
							first += sourceOrigin;
						}
					}
					if (StepInRange(firstIndex, count, ref first, 255))
					{
						data[position] = (byte)(data[position] - 2);
					}
					else if (!firstRelative)
					{
						data[position + 3] = (byte)first;
					}
					else if (first <= targetOrigin)
					{
						data[position + 3] = (byte)(255 - targetOrigin + first + 1);
					}
					else
					{
						data[position + 3] = (byte)(first - targetOrigin);
					}
				}
				position += 5;
				break;
			case 45:
			case 77:
			case 109:
				if (adjustLocal)
				{
					firstRelative = TestBit6(data[position + 6]);
					lastRelative = TestBit6(data[position + 8]);
					first = data[position + 5];
					if (firstRelative)
					{
						if (first >= 127)
						{
							first = first - 255 - 1 + sourceOrigin;
						}
						else
						{
							first += sourceOrigin;
						}
					}
					last = data[position + 7];
					if (lastRelative)
					{
						if (last >= 127)
						{
							last = last - 255 - 1 + sourceOrigin;
						}
						else
						{
							last += sourceOrigin;
						}
					}
					if (AdvanceBounds(firstIndex, count, ref first, ref last, 255))
					{
						// For these kinds, a true result from the range helper lowers the token
						// byte by 2 rather than raising it.
						data[position] = (byte)(data[position] - 2);
					}
					else
					{
						if (!firstRelative)
						{
							data[position + 5] = (byte)first;
						}
						else if (first <= targetOrigin)
						{
							data[position + 5] = (byte)(255 - targetOrigin + first + 1);
						}
						else
						{
							data[position + 5] = (byte)(first - targetOrigin);
						}
						if (!lastRelative)
						{
							data[position + 7] = (byte)last;
						}
						else if (last <= targetOrigin)
						{
							data[position + 7] = (byte)(255 - targetOrigin + last + 1);
						}
						else
						{
							data[position + 7] = (byte)(last - targetOrigin);
						}
					}
				}
				position += 9;
				break;
			case 58:
			case 90:
			case 122:
				// The 16-bit value at offset 1 is looked up through the sheet. The index at offset
				// 5 is adjusted only when that lookup equals sheet.ljz(), and this check does not
				// depend on adjustLocal.
				sheetIndex = System.BitConverter.ToUInt16(data, position + 1);
				if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz())
				{
					first = data[position + 5];
					if (StepInRange(firstIndex, count, ref first, 255))
					{
						data[position] = (byte)(data[position] + 2);
					}
					else
					{
						data[position + 5] = (byte)first;
					}
				}
				position += 7;
				break;
			case 59:
			case 91:
			case 123:
				sheetIndex = System.BitConverter.ToUInt16(data, position + 1);
				if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz())
				{
					first = data[position + 7];
					last = data[position + 9];
					if (first != 0 || last != 255)
					{
						if (AdvanceBounds(firstIndex, count, ref first, ref last, 255))
						{
							data[position] = (byte)(data[position] + 2);
						}
						else
						{
							data[position + 7] = (byte)first;
							data[position + 9] = (byte)last;
						}
					}
				}
				position += 11;
				break;
			case 61:
			case 93:
			case 125:
				position += 11;
				break;
			// An unrecognised token ends the walk, and everything after it stays as it was.
			default:
				return;
			}
		}
	}

	/// <summary>
	/// Returns the text of the first token 23 reached, decoded by BlobCodec.akeu from the bytes
	/// after its 3-byte header. It returns null when the scan reaches end or an unknown token
	/// first.
	/// </summary>
	internal static string ReadName(byte[] data, int position)
	{
		// Without the -1 form, the scan runs to the end of the array.
		int end = data.Length;
		byte attr;
		if (position == -1)
		{
			position = 2;
			end = position + System.BitConverter.ToUInt16(data, 0);
		}
		while (position < end)
		{
			byte token = data[position];
			switch (token)
			{
			case 1:
			case 35:
			case 36:
			case 42:
			case 44:
			case 67:
			case 68:
			case 74:
			case 76:
			case 99:
			case 100:
			case 106:
			case 108:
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
			{
				int length = data[position + 1];
				// Here a zero flag byte means compressed, which matches ApplyFixups counting one
				// byte per unit when this flag is zero.
				bool compressed = data[position + 2] == 0;
				return BlobCodec.akeu(data, position + 3, compressed, length);
			}
			case 25:
				attr = data[position + 1];
				if (attr == 4)
				{
					ushort skip = System.BitConverter.ToUInt16(data, position + 4);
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
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				position += 3;
				break;
			case 31:
			case 37:
			case 43:
			case 45:
			case 69:
			case 75:
			case 77:
			case 101:
			case 107:
			case 109:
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
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 57:
			case 58:
			case 60:
			case 72:
			case 89:
			case 90:
			case 92:
			case 104:
			case 121:
			case 122:
			case 124:
				position += 7;
				break;
			case 59:
			case 61:
			case 91:
			case 93:
			case 123:
			case 125:
				position += 11;
				break;
			default:
				return null;
			}
		}
		return null;
	}
}
