/*
 * Walks a length-bounded byte stream of one-byte tokens, each followed by a fixed or length-driven
 * payload, and skips each token by its size. ParseRecords collects four-byte values from one kind
 * of token, and WriteRecords rewrites column or row values in place for two groups of tokens. Both
 * stop at the first unknown token, so their size tables must agree for the same stream. The
 * TryStep helpers move an index or an index pair by a step and clamp the result to a range.
 */
using System;

using System.Collections;

internal partial class RecordScanner
{
	internal static ArrayList ParseRecords(byte[] data, int position, int end)
	{
		ArrayList references = new ArrayList();
		// Passing -1 makes the stream self-describing: the first four bytes hold the payload
		// length, so a length of 20 scans bytes 4 up to 24.
		if (position == -1)
		{
			position = 4;
			end = BitConverter.ToInt32(data, 0) + position;
		}
		while (position < end)
		{
			byte token = data[position];
			// Tokens 3 to 22 have no payload and take up one byte each.
			if (token >= 3 && token <= 22)
			{
				position++;
				continue;
			}
			switch (token)
			{
			case 1:
			case 2:
				position += 7;
				break;
			case 23:
				{
					// The payload here is a 16-bit count of two-byte units, so a count of 5
					// advances 13 bytes.
					int length = BitConverter.ToUInt16(data, position + 1);
					position += length * 2 + 3;
					break;
				}
			case 24:
				// Only a token 24 whose next byte is 29 adds the Int32 at offset 2 to the result;
				// every token 24 still advances 6 bytes.
				if (data[position + 1] == 29)
				{
					references.Add(BitConverter.ToInt32(data, position + 2));
				}
				position += 6;
				break;
			case 25:
				{
					byte attributeType = data[position + 1];
					if (attributeType == 4)
					{
						ushort skip = BitConverter.ToUInt16(data, position + 2);
						// Attribute type 4 adds count + 1 two-byte offsets to a fixed 4 bytes, so a
						// count of 10 advances 26 bytes.
						position += 2 * skip + 6;
					}
					else
					{
						position += 4;
					}
					break;
				}
			case 28:
			case 29:
				position += 2;
				break;
			case 30:
			case 33:
			case 65:
			case 97:
			case 41:
			case 73:
			case 105:
				position += 3;
				break;
			case 31:
			case 58:
			case 90:
			case 122:
			case 60:
			case 92:
			case 124:
				position += 9;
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
				position += 15;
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
			case 44:
			case 76:
			case 108:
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
				position += 7;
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
				position += 13;
				break;
			default:
				// An unrecognised token ends the scan early and returns what has been collected,
				// with no error.
				return references;
			}
		}
		return references;
	}

	/// <summary>
	/// Edits data in place and uses the same size table as ParseRecords, except that two groups of
	/// tokens are examined before they are skipped.
	/// </summary>
	internal static void WriteRecords(SheetModel sheet, bool shiftAreas, int column, int row, bool isColumnShift, int offset, int position, int end, byte[] data)
	{
		if (position == -1)
		{
			position = 4;
			end = position + BitConverter.ToInt32(data, 0);
		}
		while (position < end)
		{
			byte token = data[position];
			if (token >= 3 && token <= 22)
			{
				position++;
				continue;
			}
			switch (token)
			{
			case 1:
			case 2:
				position += 7;
				break;
			case 23:
				{
					int length = BitConverter.ToUInt16(data, position + 1);
					position += length * 2 + 3;
					break;
				}
			case 24:
				position += 6;
				break;
			case 25:
				{
					byte attributeType = data[position + 1];
					if (attributeType == 4)
					{
						ushort skip = BitConverter.ToUInt16(data, position + 2);
						position += 2 * skip + 6;
					}
					else
					{
						position += 4;
					}
					break;
				}
			case 28:
			case 29:
				position += 2;
				break;
			case 30:
			case 33:
			case 65:
			case 97:
			case 41:
			case 73:
			case 105:
				position += 3;
				break;
			case 31:
			case 58:
			case 90:
			case 122:
			case 60:
			case 92:
			case 124:
				position += 9;
				break;
			case 32:
			case 64:
			case 96:
			case 61:
			case 93:
			case 125:
				position += 15;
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
			// Here tokens 44, 76 and 108 advance 7 bytes, as in ParseRecords.
			case 44:
			case 76:
			case 108:
			case 57:
			case 89:
			case 121:
				position += 7;
				break;
			case 43:
			case 75:
			case 107:
			case 45:
			case 77:
			case 109:
				position += 13;
				break;
			case 37:
			case 69:
			case 101:
				// When shiftAreas is false these tokens are skipped unchanged.
				if (shiftAreas)
				{
					if (isColumnShift)
					{
						int columnValue = BitConverter.ToInt32(data, position + 5);
						// Only a value exactly equal to column is moved by offset; other values
						// are left alone.
						if (columnValue == column)
						{
							columnValue += offset;
							ValueCodec.anuf(data, position + 5, columnValue, 0, false, false);
						}
					}
					else
					{
						int rowValue = ValueCodec.anue(data, position + 11);
						if (rowValue == row)
						{
							rowValue += offset;
							ValueCodec.anue(data, position + 11, rowValue, 0, false, false);
						}
					}
				}
				position += 13;
				break;
			case 59:
			case 91:
			case 123:
				{
					int sheetIndex = BitConverter.ToUInt16(data, position + 1);
					// The values are changed only when the sheet found through the 16-bit index at
					// offset 1 is the same object as this sheet's.
					if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz())
					{
						if (isColumnShift)
						{
							int columnValue = BitConverter.ToInt32(data, position + 7);
							if (columnValue == column)
							{
								columnValue += offset;
								ValueCodec.anuf(data, position + 7, columnValue, 0, false, false);
							}
						}
						else
						{
							int rowValue = ValueCodec.anue(data, position + 13);
							if (rowValue == row)
							{
								rowValue += offset;
								ValueCodec.anue(data, position + 13, rowValue, 0, false, false);
							}
						}
					}
					position += 15;
					break;
				}
			default:
				// An unknown token stops the rewrite, leaving the rest of the buffer untouched.
				return;
			}
		}
	}

	/// <summary>
	/// A value below limit is left alone and gives false. Otherwise step is added; for limit 5 and
	/// step -3, value 6 becomes 3 and gives true, unclamped. For step 4 and max 12, value 10
	/// becomes 14, is clamped to 12, and gives false.
	/// </summary>
	internal static bool TryStepBounded(int limit, int step, ref int value, int max)
	{
		if (value < limit)
		{
			return false;
		}
		value = value + step;
		if (value < limit)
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
	/// Each end at or above limit moves by step; first is clamped up to limit and last to limit -
	/// 1. With limit 5, step -3, first 5 and last 6, the result is 5 and 4, so it returns true for
	/// an emptied range.
	/// </summary>
	internal static bool TryStepRange(int limit, int step, ref int first, ref int last, int max)
	{
		if (first >= limit)
		{
			first = first + step;
			if (first < limit)
			{
				first = limit;
			}
			else if (first > max)
			{
				first = max;
			}
		}
		if (last >= limit)
		{
			last = last + step;
			if (last < limit)
			{
				last = limit - 1;
			}
			else if (last > max)
			{
				last = max;
			}
		}
		return last < first;
	}

	internal static bool TryStepPair(int limit, int step, ref int first, byte firstFlags, ref int last, byte lastFlags, int max)
	{
		// The same rules as TryStepRange, but each end moves only when IsBit7Set is true for its
		// own flag byte.
		if (IsBit7Set(firstFlags) && first >= limit)
		{
			first = first + step;
			if (first < limit)
			{
				first = limit;
			}
			else if (first > max)
			{
				first = max;
			}
		}
		if (IsBit7Set(lastFlags) && last >= limit)
		{
			last = last + step;
			if (last < limit)
			{
				last = limit - 1;
			}
			else if (last > max)
			{
				last = max;
			}
		}
		return last < first;
	}
}
