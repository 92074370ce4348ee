/*
 * Decodes string entries that are spread across a list of byte blocks and stores each one in the
 * sink at its index. Block 0 holds the entry count at offset 4, and entries start at offset 8.
 * Each entry has a 16-bit character count, a flag byte and optional run and extension size fields,
 * followed by its characters, runs and extension, and any of these can continue into the next
 * block. Any exception, such as running past the last block, is rethrown as a RecordException.
 */
using System;
using System.Collections;
using System.Text;
internal class SheetLinker
{
	internal SheetLinker()
	{
	}

	internal static void DecodeStringBlocks(ArrayList blocks, SheetContext3 context)
	{
		byte[] runs;
		byte[] block;
		try
		{
			runs = null;
			block = (byte[])blocks[0];
			int count = BitConverter.ToInt32(block, 4);
			int blockIndex = 0;
			int offset = 8;
			BinaryRecordSink sink = context.Sink;
			for (int index = 0; index < count; index++)
			{
				if (offset >= block.Length)
				{
					blockIndex++;
					offset = 0;
					block = (byte[])blocks[blockIndex];
				}
				int charCount = BitConverter.ToUInt16(block, offset);
				// Only flag bits 1, 4 and 8 are kept: 1 means two-byte characters, 4 means an
				// extension size follows, and 8 means a run count follows.
				int flags = block[offset + 2] & 13;
				offset += 3;
				bool compressed = (flags & 1) == 0;
				int extSize = 0;
				int runSize = 0;
				if ((flags & 8) != 0)
				{
					// Each run takes 4 bytes, so a count of 3 gives a runSize of 12.
					runSize = BitConverter.ToUInt16(block, offset) * 4;
					offset += 2;
				}
				if ((flags & 4) != 0)
				{
					extSize = BitConverter.ToInt32(block, offset);
					offset += 4;
				}
				if (charCount == 0)
				{
					BinaryRecord3 empty = new BinaryRecord3("", 0);
					sink.SetItem(empty, index);
					offset += extSize + runSize;
					continue;
				}
				// One-byte characters are written at even positions and the high bytes stay zero,
				// so the buffer always decodes as UTF-16.
				byte[] chars = new byte[charCount * 2];
				int position = 0;
				while (charCount > 0)
				{
					int available = block.Length - offset;
					if (compressed)
					{
						if (available < charCount)
						{
							for (int i = 0; i < available; i++)
							{
								chars[position + 2 * i] = block[i + offset];
							}
							charCount -= available;
							position += available * 2;
							blockIndex++;
							block = (byte[])blocks[blockIndex];
							// A continuation block starts with its own flag byte, so reading
							// resumes at offset 1 and the character width can change partway
							// through a string.
							compressed = (block[0] & 1) == 0;
							offset = 1;
						}
						else
						{
							for (int i = 0; i < charCount; i++)
							{
								chars[position + 2 * i] = block[i + offset];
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
							Array.Copy(block, offset, chars, position, available);
							charCount -= available / 2;
							position += available;
							blockIndex++;
							block = (byte[])blocks[blockIndex];
							compressed = (block[0] & 1) == 0;
							offset = 1;
						}
						else
						{
							Array.Copy(block, offset, chars, position, byteCount);
							offset += byteCount;
							charCount = 0;
						}
					}
				}
				string text = Encoding.Unicode.GetString(chars);
				if (runSize <= 0)
				{
					BinaryRecord3 record = new BinaryRecord3(text, 0);
					sink.SetItem(record, index);
				}
				else
				{
					runs = new byte[runSize];
					position = 0;
					while (runSize > 0)
					{
						int available = block.Length - offset;
						if (available < runSize)
						{
							Array.Copy(block, offset, runs, position, available);
							runSize -= available;
							position += available;
							blockIndex++;
							block = (byte[])blocks[blockIndex];
							// Runs continue from offset 0 of the next block, which has no flag
							// byte.
							offset = 0;
						}
						else
						{
							Array.Copy(block, offset, runs, position, runSize);
							offset += runSize;
							runSize = 0;
						}
					}
					sink.SetItem(text, index, runs);
				}
				// Extension bytes are skipped and not stored.
				while (extSize > 0)
				{
					int available = block.Length - offset;
					if (available < extSize)
					{
						extSize -= available;
						blockIndex++;
						block = (byte[])blocks[blockIndex];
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
			throw new RecordException(ErrorCode.InvalidData, "");
		}
	}
}
