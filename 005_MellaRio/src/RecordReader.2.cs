/*
 * Decodes a count-prefixed table of strings spread over a list of byte arrays, where data that
 * passes the end of one array continues in the next. A header gives each string's length and
 * flags. Its characters, optional run bytes and skipped extension bytes are then read across array
 * boundaries, and the text goes to the context's sink with its index. Any failure is rethrown as a
 * read exception.
 */
using System;
using System.Collections;
using System.Text;

internal partial class RecordReader
{
	internal static void ReadRecordStrings(ArrayList A_0, WorkbookContext2 A_1)
	{
		int stringKey = 0;
		try
		{
			byte[] record = (byte[])A_0[0];
			// The string count is at byte 4 of the first array, and the first header starts at
			// byte 8.
			int count = BitConverter.ToInt32(record, 4);
			int recordIndex = 0;
			int offset = 8;
			RecordSink2 sink = A_1.sri;
			for (int index = 0; index < count; index++)
			{
				// If the previous string ended exactly at an array's end, the next header starts
				// at offset 0 of the following array.
				if (offset >= record.Length)
				{
					recordIndex++;
					offset = 0;
					record = (byte[])A_0[recordIndex];
				}
				int charCount = BitConverter.ToUInt16(record, offset);
				// Mask 13 keeps bits 1, 4 and 8. Bit 1 clear means one byte per character, bit 8
				// means a run count follows (4 bytes per run), and bit 4 means a 32-bit extension
				// size follows.
				int options = record[offset + 2] & 13;
				offset += 3;
				bool compressed = (options & 1) == 0;
				int extSize = 0;
				int runSize = 0;
				if ((options & 8) != 0)
				{
					runSize = BitConverter.ToUInt16(record, offset) * 4;
					offset += 2;
				}
				if ((options & 4) != 0)
				{
					extSize = BitConverter.ToInt32(record, offset);
					offset += 4;
				}
				if (charCount == 0)
				{
					StringReference empty = new StringReference("", 0);
					sink.arsy(empty, index);
					offset += extSize + runSize;
					continue;
				}
				// The buffer is UTF-16 little-endian, so a compressed byte fills only the low byte
				// of its pair. For example, 0x41 becomes 0x41, 0x00.
				byte[] chars = new byte[charCount * 2];
				int position = 0;
				while (charCount > 0)
				{
					int available = record.Length - offset;
					if (compressed)
					{
						if (available < charCount)
						{
							for (int k = 0; k < available; k++)
							{
								chars[position + 2 * k] = record[k + offset];
							}
							charCount -= available;
							position += available * 2;
							recordIndex++;
							record = (byte[])A_0[recordIndex];
							// A continuing array's first byte restates the compression flag, so
							// the width can change mid-string and data resumes at offset 1.
							compressed = (record[0] & 1) == 0;
							offset = 1;
						}
						else
						{
							for (int k = 0; k < charCount; k++)
							{
								chars[position + 2 * k] = record[k + offset];
							}
							offset += charCount;
							charCount = 0;
						}
					}
					else
					{
						int byteCount = charCount + charCount;
						if (available < byteCount)
						{
							Array.Copy(record, offset, chars, position, available);
							charCount -= available / 2;
							position += available;
							recordIndex++;
							record = (byte[])A_0[recordIndex];
							compressed = (record[0] & 1) == 0;
							offset = 1;
						}
						else
						{
							Array.Copy(record, offset, chars, position, byteCount);
							offset += byteCount;
							charCount = 0;
						}
					}
				}
				string text = Encoding.Unicode.GetString(chars);
				if (runSize > 0)
				{
					byte[] runs = new byte[runSize];
					position = 0;
					// Run bytes continue at offset 0 of the next array, with no flag byte.
					while (runSize > 0)
					{
						int available = record.Length - offset;
						if (available < runSize)
						{
							Array.Copy(record, offset, runs, position, available);
							runSize -= available;
							position += available;
							recordIndex++;
							record = (byte[])A_0[recordIndex];
							offset = 0;
						}
						else
						{
							Array.Copy(record, offset, runs, position, runSize);
							offset += runSize;
							runSize = 0;
						}
					}
					sink.arsy(text, index, runs);
				}
				else
				{
					StringReference reference = new StringReference(text, 0);
					sink.arsy(reference, index);
				}
				// Extension bytes are skipped unread, possibly across several arrays, so the next
				// header starts at the right offset.
				while (extSize > 0)
				{
					int available = record.Length - offset;
					if (available < extSize)
					{
						extSize -= available;
						recordIndex++;
						record = (byte[])A_0[recordIndex];
						offset = 0;
					}
					else
					{
						offset += extSize;
						extSize = 0;
					}
				}
			}
		}
		catch
		{
			throw new SpreadsheetException2(ErrorCode2.ReadError, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		}
	}
}
