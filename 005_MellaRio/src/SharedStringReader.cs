/*
 * Decodes a string table split over several byte blocks into the workbook's class1577_0 store, one
 * entry per index. The first block holds the string count at offset 4 and the entries from offset
 * 8. An entry may continue into later blocks, so its text, formatting runs and extra data are each
 * copied piece by piece with a moving blockIndex and offset. Any failure while reading becomes a
 * FormulaException.
 */
using System;
using System.Collections;
using System.Text;

internal partial class SharedStringReader
{
	internal SharedStringReader()
	{
	}

	internal static void ReadStringTable(ArrayList blocks, Workbook3 workbook)
	{
		try
		{
			byte[] richRuns = null;
			byte[] data = (byte[])blocks[0];
			int stringCount = BitConverter.ToInt32(data, 4);
			int blockIndex = 0;
			int offset = 8;
			RowStorage strings = workbook.class1577_0;
			for (int i = 0; i < stringCount; i++)
			{
				if (offset >= data.Length)
				{
					blockIndex++;
					offset = 0;
					data = (byte[])blocks[blockIndex];
				}
				int charCount = BitConverter.ToUInt16(data, offset);
				// Only bits 1, 4 and 8 of the option byte are kept. Bit 1 clear means one byte per
				// character, bit 8 adds a 2-byte count of 4-byte runs, and bit 4 adds a 4-byte
				// extra length.
				int options = data[offset + 2] & 0xD;
				offset += 3;
				bool compressed = (options & 1) == 0;
				int extLength = 0;
				int runsLength = 0;
				if ((options & 8) != 0)
				{
					runsLength = BitConverter.ToUInt16(data, offset) * 4;
					offset += 2;
				}
				if ((options & 4) != 0)
				{
					extLength = BitConverter.ToInt32(data, offset);
					offset += 4;
				}
				// An empty string is stored as "" at its index, and its run and extra bytes are
				// skipped.
				if (charCount == 0)
				{
					SharedStringValue empty = new SharedStringValue("", 0);
					strings.method_10(empty, i);
					offset += extLength + runsLength;
					continue;
				}
				// Always sized at two bytes per character; one-byte characters fill only the low
				// byte of each pair, which Encoding.Unicode reads as that code unit.
				byte[] chars = new byte[charCount * 2];
				int destOffset = 0;
				while (charCount > 0)
				{
					int available = data.Length - offset;
					if (compressed)
					{
						if (available >= charCount)
						{
							for (int j = 0; j < charCount; j++)
							{
								chars[destOffset + 2 * j] = data[j + offset];
							}
							offset += charCount;
							charCount = 0;
							continue;
						}
						for (int k = 0; k < available; k++)
						{
							chars[destOffset + 2 * k] = data[k + offset];
						}
						charCount -= available;
						destOffset += available * 2;
						blockIndex++;
						data = (byte[])blocks[blockIndex];
						// A continuation block starts with its own option byte, so the text may
						// switch width there: 5 compressed characters with 3 bytes left copy 3
						// here and the other 2 from offset 1.
						compressed = (data[0] & 1) == 0;
						offset = 1;
						continue;
					}
					int byteCount = charCount + charCount;
					if (available >= byteCount)
					{
						Array.Copy(data, offset, chars, destOffset, byteCount);
						offset += byteCount;
						charCount = 0;
						continue;
					}
					Array.Copy(data, offset, chars, destOffset, available);
					charCount -= available / 2;
					destOffset += available;
					blockIndex++;
					data = (byte[])blocks[blockIndex];
					compressed = (data[0] & 1) == 0;
					offset = 1;
				}
				string text = Encoding.Unicode.GetString(chars);
				if (runsLength > 0)
				{
					richRuns = new byte[runsLength];
					destOffset = 0;
					while (runsLength > 0)
					{
						int available = data.Length - offset;
						if (available >= runsLength)
						{
							Array.Copy(data, offset, richRuns, destOffset, runsLength);
							offset += runsLength;
							runsLength = 0;
							continue;
						}
						Array.Copy(data, offset, richRuns, destOffset, available);
						runsLength -= available;
						destOffset += available;
						blockIndex++;
						data = (byte[])blocks[blockIndex];
						// Run and extra data continue at offset 0, with no option byte.
						offset = 0;
					}
					strings.method_11(text, i, richRuns);
				}
				else
				{
					SharedStringValue value = new SharedStringValue(text, 0);
					strings.method_10(value, i);
				}
				if (extLength <= 0)
				{
					continue;
				}
				while (extLength > 0)
				{
					int available = data.Length - offset;
					if (available >= extLength)
					{
						offset += extLength;
						extLength = 0;
						continue;
					}
					extLength -= available;
					blockIndex++;
					data = (byte[])blocks[blockIndex];
					offset = 0;
				}
			}
		}
		catch
		{
			throw new FormulaException(ErrorCode2.const_6, "Invalid string in the file.");
		}
	}
}
