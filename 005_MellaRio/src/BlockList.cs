/*
 * Reads and writes a counted list of NamedBlock records as a header size, a block count, any extra
 * header bytes, then each block in turn. Save always writes a header size of 8, so extra header
 * bytes that were skipped on load are not written back.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class BlockList
{
	private int headerSize = 8;

	private const int DefaultHeaderSize = 8;

	private List<NamedBlock> blocks = new List<NamedBlock>();

	public List<NamedBlock> Blocks()
	{
		return blocks;
	}

	public BlockList()
	{
	}

	public BlockList(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		byte[] buffer = new byte[4];
		headerSize = BinaryHelper2.smethod_0(stream, buffer);
		int count = BinaryHelper2.smethod_0(stream, buffer);
		// Capacity is pre-set only when the count is no larger than the bytes left in the stream,
		// so a huge count from a bad file does not force a huge allocation.
		if (blocks.Capacity < count && count <= stream.Length - stream.Position)
		{
			blocks.Capacity = count;
		}
		if (headerSize != 8)
		{
			// Header bytes beyond the 8 taken by the two ints are skipped; for example, a
			// headerSize of 12 moves the position ahead 4 bytes.
			stream.Position += headerSize - 8;
		}
		for (int i = 0; i < count; i++)
		{
			NamedBlock item = new NamedBlock(stream);
			blocks.Add(item);
		}
	}

	public void Save(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		BinaryHelper2.smethod_3(stream, DefaultHeaderSize);
		int count = blocks.Count;
		BinaryHelper2.smethod_3(stream, count);
		for (int i = 0; i < count; i++)
		{
			blocks[i].Save(stream);
		}
	}
}
