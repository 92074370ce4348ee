/*
 * Walks a byte buffer of tagged items, using each item's first byte to decide how many bytes to
 * skip. ParseValueList collects 32-bit values from one tag form, and RewriteRecords moves matching
 * row or column numbers in place by shift. Both stop early at the first unknown tag. The three
 * helpers at the end shift a single index or a start/end pair by delta and keep it within min and
 * max.
 */
using System;
using System.Collections;

internal partial class BinaryDecoder
{
	internal static ArrayList ParseValueList(byte[] data, int offset, int end)
	{
		ArrayList arr = new ArrayList();
		int i = offset;
		// An offset of -1 means the buffer starts with a 32-bit length; items begin at byte 4. A
		// length of 10 gives end 14.
		if (i == -1)
		{
			i = 4;
			end = BitConverter.ToInt32(data, 0) + i;
		}
		while (i < end)
		{
			switch (data[i + 0])
			{
				case 0x01:
				case 0x02:
				case 0x24:
				case 0x44:
				case 0x64:
				case 0x26:
				case 0x46:
				case 0x66:
				case 0x27:
				case 0x47:
				case 0x67:
				case 0x28:
				case 0x48:
				case 0x68:
				case 0x2A:
				case 0x4A:
				case 0x6A:
				case 0x39:
				case 0x59:
				case 0x79:
				case 0x2C:
				case 0x4C:
				case 0x6C:
					i += 7;
					break;

				case 0x03:
				case 0x04:
				case 0x05:
				case 0x06:
				case 0x07:
				case 0x08:
				case 0x09:
				case 0x0A:
				case 0x0B:
				case 0x0C:
				case 0x0D:
				case 0x0E:
				case 0x0F:
				case 0x10:
				case 0x11:
				case 0x12:
				case 0x13:
				case 0x14:
				case 0x15:
				case 0x16:
					i++;
					break;

				case 0x17:
					// Variable-length item: a 16-bit count follows the tag and the item spans
					// count*2+3 bytes, so a count of 5 skips 13.
					int num = BitConverter.ToUInt16(data, i + 1);
					i += num * 2 + 3;
					break;

				case 0x18:
					// Only when the byte after the tag is 0x1D is the 32-bit value at i+2
					// collected; the item is always 6 bytes.
					if (data[i + 1] == 0x1D)
					{
						arr.Add(BitConverter.ToInt32(data, i + 2));
					}
					i += 6;
					break;

				case 0x19:
					byte td = data[i + 1];
					// With sub-byte 0x04, a 16-bit length at i+2 sets the size to 2*len+6, so 3
					// gives 12; any other sub-byte gives 4 bytes.
					if (td == 0x04)
					{
						int len = BitConverter.ToUInt16(data, i + 2);
						i += 2 * len + 6;
					}
					else
					{
						i += 4;
					}
					break;

				case 0x1C:
				case 0x1D:
					i += 2;
					break;

				case 0x1E:
				case 0x21:
				case 0x41:
				case 0x61:
				case 0x29:
				case 0x49:
				case 0x69:
					i += 3;
					break;

				case 0x1F:
				case 0x3A:
				case 0x5A:
				case 0x7A:
				case 0x3C:
				case 0x5C:
				case 0x7C:
					i += 9;
					break;

				case 0x20:
				case 0x40:
				case 0x60:
				case 0x3B:
				case 0x5B:
				case 0x7B:
				case 0x3D:
				case 0x5D:
				case 0x7D:
					i += 15;
					break;

				case 0x22:
				case 0x42:
				case 0x62:
					i += 4;
					break;

				case 0x23:
				case 0x43:
				case 0x63:
					i += 5;
					break;

				case 0x25:
				case 0x45:
				case 0x65:
				case 0x2B:
				case 0x4B:
				case 0x6B:
				case 0x2D:
				case 0x4D:
				case 0x6D:
					i += 13;
					break;

				default:
					// An unknown tag stops the walk and returns the values gathered so far,
					// because the size of the rest can't be known.
					return arr;
			}
		}
		return arr;
	}

	/// <summary>
	/// The skip sizes must match ParseValueList tag for tag, or later items are read from the wrong
	/// position. Only the 0x25 and 0x3B groups are changed, and only where the stored value equals
	/// row (byRow) or column exactly.
	/// </summary>
	internal static void RewriteRecords(Worksheet2 record, bool includeAreas, int row, int column, bool byRow, int shift, int offset, int end, byte[] data)
	{
		if (offset == -1)
		{
			offset = 4;
			end = offset + BitConverter.ToInt32(data, 0);
		}
		while (offset < end)
		{
			switch (data[offset + 0])
			{
				case 0x01:
				case 0x02:
				case 0x24:
				case 0x44:
				case 0x64:
				case 0x26:
				case 0x46:
				case 0x66:
				case 0x27:
				case 0x47:
				case 0x67:
				case 0x28:
				case 0x48:
				case 0x68:
				case 0x2A:
				case 0x4A:
				case 0x6A:
				case 0x2C:
				case 0x4C:
				case 0x6C:
				case 0x39:
				case 0x59:
				case 0x79:
					offset += 7;
					break;
				case 0x03:
				case 0x04:
				case 0x05:
				case 0x06:
				case 0x07:
				case 0x08:
				case 0x09:
				case 0x0A:
				case 0x0B:
				case 0x0C:
				case 0x0D:
				case 0x0E:
				case 0x0F:
				case 0x10:
				case 0x11:
				case 0x12:
				case 0x13:
				case 0x14:
				case 0x15:
				case 0x16:
					offset++;
					break;
				case 0x17:
					int cnt = BitConverter.ToUInt16(data, offset + 1);
					offset += cnt * 2 + 3;
					break;
				case 0x18:
					offset += 6;
					break;
				case 0x19:
					if (data[offset + 1] == 0x04)
					{
						int dat = BitConverter.ToUInt16(data, offset + 2);
						offset += 2 * dat + 6;
					}
					else
					{
						offset += 4;
					}
					break;
				case 0x1C:
				case 0x1D:
					offset += 2;
					break;
				case 0x1E:
				case 0x21:
				case 0x41:
				case 0x61:
				case 0x29:
				case 0x49:
				case 0x69:
					offset += 3;
					break;
				case 0x1F:
				case 0x3A:
				case 0x5A:
				case 0x7A:
				case 0x3C:
				case 0x5C:
				case 0x7C:
					offset += 9;
					break;
				case 0x20:
				case 0x40:
				case 0x60:
				case 0x3D:
				case 0x5D:
				case 0x7D:
					offset += 15;
					break;
				case 0x22:
				case 0x42:
				case 0x62:
					offset += 4;
					break;
				case 0x23:
				case 0x43:
				case 0x63:
					offset += 5;
					break;
				case 0x25:
				case 0x45:
				case 0x65:
					// The row is the 32-bit value at offset+5 and the column is read at offset+11.
					// These items are only rewritten when includeAreas is set.
					if (includeAreas)
					{
						if (byRow)
						{
							int r = BitConverter.ToInt32(data, offset + 5);
							if (r == row)
							{
								r += shift;
								ValueCodec2.anrx(data, offset + 5, r, 0, false, false);
							}
						}
						else
						{
							int c = ValueCodec2.anrw(data, offset + 11);
							if (c == column)
							{
								c += shift;
								ValueCodec2.anrw(data, offset + 11, c, 0, false, false);
							}
						}
					}
					offset += 13;
					break;
				case 0x2B:
				case 0x4B:
				case 0x6B:
				case 0x2D:
				case 0x4D:
				case 0x6D:
					offset += 13;
					break;
				case 0x3B:
				case 0x5B:
				case 0x7B:
					int index = BitConverter.ToUInt16(data, offset + 1);
					// The 16-bit index at offset+1 is looked up through the record's rows and
					// compared with its item count; only on a match is the row at offset+7 or the
					// column at offset+13 considered.
					if (record.GetRows().srz().lwf(index) == record.GetItemCountValue())
					{
						if (byRow)
						{
							int l02 = BitConverter.ToInt32(data, offset + 7);
							if (l02 == row)
							{
								l02 += shift;
								ValueCodec2.anrx(data, offset + 7, l02, 0, false, false);
							}
						}
						else
						{
							int l02N = ValueCodec2.anrw(data, offset + 13);
							if (l02N == column)
							{
								l02N += shift;
								ValueCodec2.anrw(data, offset + 13, l02N, 0, false, false);
							}
						}
					}
					offset += 15;
					break;
				default:
					return;
			}
		}
	}

	/// <summary>
	/// A value already below min is left alone and false is returned. Otherwise delta is added. If
	/// the result falls below min it stays there and true is returned. A result above max is
	/// clamped. With min 0 and max 100, 5 and -10 give -5 and true; 98 and +5 give 100 and false.
	/// </summary>
	internal static bool StepWithinBounds(int min, int delta, ref int value, int max)
	{
		if (value < min)
		{
			return false;
		}
		value = value + delta;
		if (value < min)
		{
			return true;
		}
		if (value > max)
		{
			value = max;
		}
		return false;
	}

	/// <summary>
	/// Endpoints already below min are not moved. start is clamped to min but end to min-1, so a
	/// pair pushed wholly below min comes back inverted and true is returned. With min 0, start 2,
	/// end 3 and delta -5, the result is start 0, end -1 and true.
	/// </summary>
	internal static bool AdvanceIntervalPair(int min, int delta, ref int start, ref int end, int max)
	{
		if (start >= min)
		{
			start += delta;
			if (start < min)
			{
				start = min;
			}
			else if (start > max)
			{
				start = max;
			}
		}
		if (end >= min)
		{
			end += delta;
			if (end < min)
			{
				end = min - 1;
			}
			else if (end > max)
			{
				end = max;
			}
		}
		return end < start;
	}

	/// <summary>
	/// Same as AdvanceIntervalPair, but each endpoint moves only when IsHighBitSet is true for its
	/// own flags byte.
	/// </summary>
	internal static bool CompareCursors(int min, int delta, ref int start, byte startFlags, ref int end, byte endFlags, int max)
	{
		if (IsHighBitSet(startFlags) && start >= min)
		{
			start += delta;
			if (start < min)
			{
				start = min;
			}
			else if (start > max)
			{
				start = max;
			}
		}
		if (IsHighBitSet(endFlags) && end >= min)
		{
			end += delta;
			if (end < min)
			{
				end = min - 1;
			}
			else if (end > max)
			{
				end = max;
			}
		}
		return end < start;
	}

	public BinaryDecoder()
	{
	}
}
