/*
 * Widens a byte stream of tagged records, where each record starts with a one-byte tag that fixes
 * its length. MeasureExpansion walks the records and counts those tagged 24 whose next byte is 25.
 * ExpandRecords then rewrites each of those from 14 bytes into a 15-byte record built from
 * worksheet group data, so the count equals the number of extra bytes. Both walks must give each
 * tag the same size, or they fall out of step. A start of -1 means the stream begins with a
 * four-byte length that bounds the records and is rewritten on output.
 */
using System;

internal partial class BinaryDecoder
{
	/// <summary>
	/// Returns the number of bytes ExpandRecords will add; an unknown tag ends the walk and returns
	/// the count so far.
	/// </summary>
	internal static int MeasureExpansion(byte[] data, int start, int end)
	{
		int count = 0;
		int pos = start;
		// With start -1, the records begin after the Int32 length prefix, and end is recomputed
		// from that prefix, so the end argument is ignored.
		if (pos == -1)
		{
			pos = 4;
			end = pos + BitConverter.ToInt32(data, 0);
		}
		while (pos < end)
		{
			switch (data[pos])
			{
			case 1:
				pos += 7;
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
				pos++;
				break;
			case 23:
			{
				// Tag 23 holds a UInt16 count of two-byte units; for example, a count of 5 gives
				// 5*2+3 = 13 bytes.
				int length = BitConverter.ToUInt16(data, pos + 1);
				pos += (ushort)(length * 2 + 3);
				break;
			}
			case 24:
			{
				byte next = data[pos + 1];
				if (next == 25)
				{
					// Each such record grows by exactly one byte: it takes 14 bytes in and gives
					// 15 bytes out.
					count++;
					pos += 14;
				}
				else if (next == 29)
				{
					pos += 6;
				}
				else
				{
					pos++;
				}
				break;
			}
			case 25:
				if (data[pos + 1] == 4)
				{
					// Subtag 4 holds a UInt16 count of two-byte units plus a six-byte fixed part;
					// for example, a count of 3 gives 12 bytes.
					ushort size = BitConverter.ToUInt16(data, pos + 2);
					pos += size * 2 + 6;
				}
				else
				{
					pos += 4;
				}
				break;
			case 28:
			case 29:
				pos += 2;
				break;
			case 30:
			case 33:
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				pos += 3;
				break;
			case 34:
			case 66:
			case 98:
				pos += 4;
				break;
			case 35:
			case 67:
			case 99:
				pos += 5;
				break;
			case 36:
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 42:
			case 44:
			case 57:
			case 68:
			case 72:
			case 74:
			case 76:
			case 89:
			case 100:
			case 104:
			case 106:
			case 108:
			case 121:
				pos += 7;
				break;
			case 31:
			case 58:
			case 60:
			case 90:
			case 92:
			case 122:
			case 124:
				pos += 9;
				break;
			case 37:
			case 43:
			case 45:
			case 69:
			case 75:
			case 77:
			case 101:
			case 107:
			case 109:
				pos += 13;
				break;
			case 32:
			case 59:
			case 61:
			case 64:
			case 91:
			case 93:
			case 96:
			case 123:
			case 125:
				pos += 15;
				break;
			default:
				return count;
			}
		}
		return count;
	}

	internal static byte[] ExpandRecords(byte[] data, int start, int end, WorksheetRecord worksheet)
	{
		int extra = MeasureExpansion(data, start, end);
		// When nothing needs widening, the input array itself is returned.
		if (extra == 0)
		{
			return data;
		}
		int pos = start;
		byte[] result = new byte[data.Length + extra];
		int outPos = 0;
		if (pos == -1)
		{
			pos = 4;
			int length = BitConverter.ToInt32(data, 0);
			end = pos + length;
			outPos = 4;
			int newLength = length + extra;
			// The prefix gets the grown length, and the bytes after the records move up by extra.
			// For example, length 20 with one widened record gives a prefix of 21, and the tail
			// starts at 25 instead of 24.
			Array.Copy(BitConverter.GetBytes(newLength), 0, result, 0, 4);
			if (end <= data.Length)
			{
				Array.Copy(data, end, result, newLength + outPos, data.Length - end);
			}
		}
		else
		{
			outPos = pos;
			// Bytes before start are copied unchanged, and the tail after end shifts up by extra;
			// the loop fills the span in between.
			Array.Copy(data, 0, result, 0, pos);
			if (end <= data.Length)
			{
				Array.Copy(data, end, result, end + extra, data.Length - end);
			}
		}
		int referenceIndex = worksheet.GetRows().srz().lwd(worksheet.GetRows().ssc(), worksheet.GetItemCountValue());
		// Template for widened records: a tag byte, then the UInt16 referenceIndex; the tag byte
		// is replaced per record below.
		byte[] header = new byte[3];
		header[0] = 91;
		Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, header, 1, 2);
		while (pos < end)
		{
			int size;
			switch (data[pos])
			{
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
				size = 1;
				break;
			case 23:
				size = BitConverter.ToUInt16(data, pos + 1) * 2 + 3;
				break;
			case 24:
			{
				byte next = data[pos + 1];
				if (next == 25)
				{
					int groupIndex = BitConverter.ToInt32(data, pos + 6);
					int column = BitConverter.ToUInt16(data, pos + 10);
					BlockGroup group = worksheet.GetPivots().tan(groupIndex);
					// A missing group or an out-of-range column gives a tag-61 record whose other
					// 14 bytes stay zero.
					if (group == null || column >= group.qhq().Count)
					{
						result[outPos] = 61;
					}
					else
					{
						Array.Copy(header, 0, result, outPos, 3);
						// Flag bits in input byte 5 pick the tag: bit 8 takes priority over bit 4,
						// and 59 is used when neither is set.
						if ((data[pos + 5] & 8) != 0)
						{
							result[outPos] = 123;
						}
						else if ((data[pos + 5] & 4) != 0)
						{
							result[outPos] = 91;
						}
						else
						{
							result[outPos] = 59;
						}
						int columnIndex = group.qhl() + column;
						int firstRow = group.qhk();
						// The row span shrinks by one at the top when qhv() is positive and by one
						// at the bottom when qih() is true.
						if (group.qhv() > 0)
						{
							firstRow++;
						}
						int lastRow = group.qhn();
						if (group.qih())
						{
							lastRow--;
						}
						// Rows go at offsets 3 and 7 and the column at 11 and 13, with the same
						// column written to both slots.
						ValueCodec2.anrx(result, outPos + 3, firstRow, 0, true, false);
						ValueCodec2.anrx(result, outPos + 7, lastRow, 0, true, false);
						ValueCodec2.anrv(result, outPos + 11, columnIndex, 0, true, false);
						ValueCodec2.anrv(result, outPos + 13, columnIndex, 0, true, false);
					}
					// Output moves 15 bytes while input moves 14, and continue skips the generic
					// copy below.
					outPos += 15;
					pos += 14;
					continue;
				}
				size = next == 29 ? 6 : 1;
				break;
			}
			case 25:
				if (data[pos + 1] == 4)
				{
					size = BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
				}
				else
				{
					size = 4;
				}
				break;
			case 26:
			case 27:
				// Tags 26 and 27 end the rewrite right after their single byte is copied.
				result[outPos++] = data[pos++];
				return result;
			case 28:
			case 29:
				size = 2;
				break;
			case 30:
			case 33:
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				size = 3;
				break;
			case 34:
			case 66:
			case 98:
				size = 4;
				break;
			case 35:
			case 67:
			case 99:
				size = 5;
				break;
			case 1:
			case 36:
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 42:
			case 44:
			case 57:
			case 68:
			case 72:
			case 74:
			case 76:
			case 89:
			case 100:
			case 104:
			case 106:
			case 108:
			case 121:
				size = 7;
				break;
			case 31:
			case 58:
			case 60:
			case 90:
			case 92:
			case 122:
			case 124:
				size = 9;
				break;
			case 37:
			case 43:
			case 45:
			case 69:
			case 75:
			case 77:
			case 101:
			case 107:
			case 109:
				size = 13;
				break;
			case 32:
			case 59:
			case 61:
			case 64:
			case 91:
			case 93:
			case 96:
			case 123:
			case 125:
				size = 15;
				break;
			default:
				return result;
			}
			// Every record that is not widened is copied byte for byte at its tag's size.
			Array.Copy(data, pos, result, outPos, size);
			outPos += size;
			pos += size;
		}
		return result;
	}
}
