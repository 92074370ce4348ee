/*
 * Two walkers over the same byte stream of one-byte token codes, each followed by a fixed or
 * length-prefixed payload. RewriteMethodBody edits row numbers in place when rows are shifted. It
 * may also swap a token code for another code whose payload has the same size. ReadUnicodeString
 * skips tokens until it reaches the first code 23 and returns that token's UTF-16 text. Both stop
 * at the first unrecognised code.
 */
using System;
using System.Text;

internal partial class BinaryDecoder
{
	internal static void RewriteMethodBody(WorksheetRecord record, bool adjustRelative, int rowIndex, int rowCount, int reserved1, int reserved2, int offset, int end, ref byte[] data)
	{
		// An offset of -1 means the buffer starts with a 4-byte length, so tokens begin at 4. If
		// that length is 10, the walk covers bytes 4 to 13.
		if (offset == -1)
		{
			offset = 4;
			end = offset + BitConverter.ToInt32(data, 0);
		}
		while (offset < end)
		{
			// Each case must advance offset by exactly its token's size, or every later token is
			// misread.
			byte token = data[offset];
			switch (token)
			{
				case 1:
				case 2:
					if (adjustRelative)
					{
						int row = BitConverter.ToInt32(data, offset + 1);
						// Rows before rowIndex stay put and later rows move down by rowCount. With
						// rowIndex 5 and rowCount 3, row 7 becomes 10, while row 4 is unchanged.
						// The result is capped at 1048575.
						if (row >= rowIndex)
						{
							row += rowCount;
							if (row > 1048575)
							{
								row = 1048575;
							}
							ValueCodec2.anrx(data, offset + 1, row, 0, false, false);
						}
					}
					offset += 7;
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
					offset++;
					break;
				case 23:
					// The ushort is a count of 2-byte units, and 3 bytes are added for the code
					// and count. A count of 4 skips 11 bytes.
					offset += BitConverter.ToUInt16(data, offset + 1) * 2 + 3;
					break;
				case 25:
					{
						byte attrType = data[offset + 1];
						if (attrType == 4)
						{
							// Attribute subtype 4 has a variable size: the ushort at offset+4 plus
							// a 4-byte header. Every other subtype is 4 bytes.
							offset += BitConverter.ToUInt16(data, offset + 4) + 4;
						}
						else
						{
							offset += 4;
						}
						break;
					}
				case 28:
				case 29:
					offset += 2;
					break;
				case 30:
				case 33:
				case 65:
				case 97:
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;
				case 31:
					offset += 9;
					break;
				case 32:
				case 64:
				case 96:
					offset += 15;
					break;
				case 34:
				case 66:
				case 98:
					offset += 4;
					break;
				case 35:
				case 67:
				case 99:
					offset += 5;
					break;
				case 36:
				case 68:
				case 100:
					{
						// Nothing changes unless the high bit of the flag byte at offset+6 is set.
						if (adjustRelative && IsHighBitSet(data[offset + 6]))
						{
							int row = BitConverter.ToInt32(data, offset + 1);
							if (StepWithinBounds(rowIndex, rowCount, ref row, 1048575))
							{
								// When StepWithinBounds returns true, the code becomes code+6 (36
								// to 42, for example). Codes 42, 74 and 106 are also 7 bytes, so
								// the stride below stays valid.
								data[offset] = (byte)(data[offset] + 6);
							}
							else
							{
								ValueCodec2.anrx(data, offset + 1, row, 0, false, false);
							}
						}
						offset += 7;
						break;
					}
				case 37:
				case 69:
				case 101:
					{
						if (adjustRelative)
						{
							int firstRow = BitConverter.ToInt32(data, offset + 1);
							int lastRow = BitConverter.ToInt32(data, offset + 5);
							// The flag bytes at offset+10 and offset+12 go with the first and last
							// row. The swap to code+6 (37 to 43) keeps the 13-byte size.
							if (CompareCursors(rowIndex, rowCount, ref firstRow, data[offset + 10], ref lastRow, data[offset + 12], 1048575))
							{
								data[offset] = (byte)(data[offset] + 6);
							}
							else
							{
								ValueCodec2.anrx(data, offset + 1, firstRow, 0, false, false);
								ValueCodec2.anrx(data, offset + 5, lastRow, 0, false, false);
							}
						}
						offset += 13;
						break;
					}
				case 38:
				case 39:
				case 70:
				case 71:
				case 102:
				case 103:
				case 40:
				case 72:
				case 104:
				case 42:
				case 74:
				case 106:
				case 57:
				case 89:
				case 121:
					offset += 7;
					break;
				case 43:
				case 75:
				case 107:
					offset += 13;
					break;
				case 44:
				case 76:
				case 108:
					{
						if (adjustRelative)
						{
							bool rowRelative = IsHighBitSet(data[offset + 6]);
							// This row is read through anrw with rowIndex and its flag byte. It is
							// not read as a plain int, and it is written back through anrx with
							// rowIndex and the inverted flag.
							int row = ValueCodec2.anrw(data, offset + 1, rowIndex, data[offset + 6]);
							if (StepWithinBounds(rowIndex, rowCount, ref row, 1048575))
							{
								// Here the code drops by 2 (44 to 42, 45 to 43), and the sizes
								// still match.
								data[offset] = (byte)(data[offset] - 2);
							}
							else
							{
								ValueCodec2.anrx(data, offset + 1, row, rowIndex, !rowRelative, true);
							}
						}
						offset += 7;
						break;
					}
				case 45:
				case 77:
				case 109:
					{
						if (adjustRelative)
						{
							bool firstRelative = IsHighBitSet(data[offset + 10]);
							bool lastRelative = IsHighBitSet(data[offset + 12]);
							int firstRow = ValueCodec2.anrw(data, offset + 1, rowIndex, data[offset + 10]);
							int lastRow = ValueCodec2.anrw(data, offset + 5, rowIndex, data[offset + 12]);
							if (AdvanceIntervalPair(rowIndex, rowCount, ref firstRow, ref lastRow, 1048575))
							{
								data[offset] = (byte)(data[offset] - 2);
							}
							else
							{
								ValueCodec2.anrx(data, offset + 1, firstRow, rowIndex, !firstRelative, true);
								ValueCodec2.anrx(data, offset + 5, lastRow, rowIndex, !lastRelative, true);
							}
						}
						offset += 13;
						break;
					}
				case 58:
				case 90:
				case 122:
					{
						int sheet = BitConverter.ToUInt16(data, offset + 1);
						// The row is edited only when the ushort at offset+1, passed through lwf,
						// equals the record's GetItemCountValue and the flag byte at offset+8 is
						// set.
						if (record.GetRows().srz().lwf(sheet) == record.GetItemCountValue() && IsHighBitSet(data[offset + 8]))
						{
							int row = BitConverter.ToInt32(data, offset + 3);
							if (StepWithinBounds(rowIndex, rowCount, ref row, 1048575))
							{
								// Code+2 (58 to 60) keeps the 9-byte size that case 60 skips.
								data[offset] = (byte)(data[offset] + 2);
							}
							else
							{
								ValueCodec2.anrx(data, offset + 3, row, 0, false, false);
							}
						}
						offset += 9;
						break;
					}
				case 59:
				case 91:
				case 123:
					{
						int sheet = BitConverter.ToUInt16(data, offset + 1);
						// Unlike the single-row form, this check has no flag-byte condition. The
						// row pair sits at offsets 3 and 7, with flags at offsets 12 and 14.
						if (record.GetRows().srz().lwf(sheet) == record.GetItemCountValue())
						{
							int firstRow = BitConverter.ToInt32(data, offset + 3);
							int lastRow = BitConverter.ToInt32(data, offset + 7);
							if (CompareCursors(rowIndex, rowCount, ref firstRow, data[offset + 12], ref lastRow, data[offset + 14], 1048575))
							{
								data[offset] = (byte)(data[offset] + 2);
							}
							else
							{
								ValueCodec2.anrx(data, offset + 3, firstRow, 0, false, false);
								ValueCodec2.anrx(data, offset + 7, lastRow, 0, false, false);
							}
						}
						offset += 15;
						break;
					}
				case 60:
				case 92:
				case 124:
					offset += 9;
					break;
				case 61:
				case 93:
				case 125:
					offset += 15;
					break;
				default:
					// An unknown code stops the walk, and any later tokens are left as they are.
					return;
			}
		}
	}

	internal static string ReadUnicodeString(byte[] data, int offset)
	{
		// With an explicit offset, the scan runs to the end of the array, not to a length prefix.
		int end = data.Length;
		if (offset == -1)
		{
			offset = 4;
			end = offset + BitConverter.ToInt32(data, 0);
		}
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
				case 1:
				case 2:
					offset += 7;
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
					offset++;
					break;
				case 23:
					{
						int length = BitConverter.ToUInt16(data, offset + 1);
						// The first string token ends the scan. Its payload is length UTF-16
						// units, read starting after the 3-byte code and count.
						return Encoding.Unicode.GetString(data, offset + 3, 2 * length);
					}
				case 24:
					{
						byte subType = data[offset + 1];
						// Code 24 has subtype-dependent sizes: subtype 25 takes 14 bytes, subtype
						// 29 takes 5, and every other subtype takes only the code byte.
						if (subType == 25)
						{
							offset += 14;
						}
						else if (subType == 29)
						{
							offset += 5;
						}
						else
						{
							offset++;
						}
						break;
					}
				case 25:
					{
						byte attrType = data[offset + 1];
						if (attrType == 4)
						{
							offset += BitConverter.ToUInt16(data, offset + 4) + 4;
						}
						else
						{
							offset += 4;
						}
						break;
					}
				case 28:
				case 29:
					offset += 2;
					break;
				case 30:
				case 33:
				case 65:
				case 97:
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;
				case 31:
				case 58:
				case 90:
				case 122:
				case 60:
				case 92:
				case 124:
					offset += 9;
					break;
				case 32:
				case 64:
				case 96:
				case 59:
				case 91:
				case 123:
				case 61:
				case 93:
				case 125:
					offset += 15;
					break;
				case 34:
				case 66:
				case 98:
					offset += 4;
					break;
				case 35:
				case 67:
				case 99:
					offset += 5;
					break;
				case 36:
				case 68:
				case 100:
				case 40:
				case 72:
				case 104:
				case 42:
				case 74:
				case 106:
				case 44:
				case 76:
				case 108:
				case 57:
				case 89:
				case 121:
					offset += 7;
					break;
				case 37:
				case 69:
				case 101:
				case 43:
				case 75:
				case 107:
				case 45:
				case 77:
				case 109:
					offset += 13;
					break;
				default:
					// An unknown code gives null, the same result as reaching end without finding
					// a string.
					return null;
			}
		}
		return null;
	}
}
