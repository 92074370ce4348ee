/*
 * Tracks 1024-byte blocks, each tagged with a stream id (luk) and a byte count (lul), plus a
 * header holding a running position (afpy) and byte total (afpz). OpenStream starts a stream in a
 * fresh block and hands its start to an EscherShapeWriter. ReserveBytes, ReleaseBytes and
 * ResizeBlock then adjust the counts and append a block when a stream crosses a block boundary.
 */
using System;
using System.Collections;

internal partial class BlockTable
{
	private BlockHeader header;

	private ShapeAnchorFactory anchorFactory;

	private ArrayList blocks;

	private ushort blockCounter;

	internal BlockTable(ShapeAnchorFactory factory)
	{
		anchorFactory = factory;
		blocks = new ArrayList();
		header = new BlockHeader();
	}

	/// <summary>
	/// Replaces any current entries with fresh ones filled by lum, and fills this table's own
	/// header through afqb.
	/// </summary>
	internal void CopyFrom(BlockTable source)
	{
		header.afqb(source.header);
		blockCounter = source.blockCounter;
		blocks.Clear();
		for (int i = 0; i < source.blocks.Count; i++)
		{
			BlockEntry2 sourceEntry = (BlockEntry2)source.blocks[i];
			BlockEntry2 entry = new BlockEntry2();
			entry.lum(sourceEntry);
			blocks.Add(entry);
		}
	}

	internal int ComputeSize
	{
		get
		{
			// Sixteen bytes plus eight per entry: three blocks give 40.
			return 16 + blocks.Count * 8;
		}
	}

	internal BlockHeader Header
	{
		get
		{
			return header;
		}
		set
		{
			header = value;
		}
	}

	internal ArrayList Blocks
	{
		get
		{
			return blocks;
		}
	}

	internal ushort BlockCounter
	{
		get
		{
			return blockCounter;
		}
		set
		{
			blockCounter = value;
		}
	}

	internal int FindBlockOffset(int blockId)
	{
		foreach (BlockEntry2 entry in blocks)
		{
			if (blockId == entry.luk)
			{
				// Block i starts at (i + 1) * 1024, so a first match at index 2 gives 3072.
				return blocks.IndexOf(entry) * 1024 + 1024;
			}
		}
		return -1;
	}

	/// <summary>
	/// Each call takes the next counter value as the stream id and resets the header's afqa and
	/// afpz to 1.
	/// </summary>
	internal EscherShapeWriter OpenStream(ItemList2 items, ShapeAnchorFactory factory)
	{
		blockCounter++;
		BlockEntry2 entry = new BlockEntry2();
		entry.luk = blockCounter;
		entry.lul = 1;
		Blocks.Add(entry);
		int position = blocks.Count * 1024 + 1;
		// With 2 blocks the position is 2049; if afpy is 5000 it moves to (4 + 1) * 1024 + 1 =
		// 5121, so a new block never starts below afpy.
		if (position < Header.afpy)
		{
			int pageCount = (int)Math.Ceiling((Header.afpy - 1) / 1024.0);
			if (pageCount > blocks.Count)
			{
				position = (Header.afpy / 1024 + 1) * 1024 + 1;
			}
		}
		Header.afpy = position;
		Header.afqa = 1;
		Header.afpz = 1;
		return new EscherShapeWriter(items, factory, blockCounter, Header.afpy - 1);
	}

	internal void ReleaseBytes(int blockId, int byteCount)
	{
		Header.afpz -= byteCount;
		// Scanning backwards finds the stream's latest block; afpy shrinks only if that block is
		// last in the table.
		for (int index = blocks.Count - 1; index >= 0; index--)
		{
			BlockEntry2 entry = (BlockEntry2)blocks[index];
			if (entry.luk == blockId)
			{
				if (index == blocks.Count - 1)
				{
					Header.afpy -= byteCount;
				}
				entry.lul -= byteCount;
				break;
			}
		}
	}

	internal int ResizeBlock(int blockId, int byteCount)
	{
		for (int index = blocks.Count - 1; index >= 0; index--)
		{
			BlockEntry2 entry = (BlockEntry2)blocks[index];
			if (entry.luk == blockId)
			{
				// Continues only when the count plus byteCount lies in 1024 to 2047; the returned
				// position is one below OpenStream's placement.
				if ((entry.lul + byteCount) / 1024 != 1)
				{
					return -1;
				}
				entry = new BlockEntry2();
				entry.luk = blockId;
				entry.lul = 1;
				blocks.Add(entry);
				int position = blocks.Count * 1024 + 1;
				if (position < Header.afpy)
				{
					int pageCount = (int)Math.Ceiling((Header.afpy - 1) / 1024.0);
					if (pageCount > blocks.Count)
					{
						position = (Header.afpy / 1024 + 1) * 1024 + 1;
					}
				}
				position--;
				Header.afpy = position;
				return Header.afpy;
			}
		}
		return -1;
	}

	internal int ReserveBytes(int blockId, int byteCount)
	{
		Header.afpz += byteCount;
		for (int index = blocks.Count - 1; index >= 0; index--)
		{
			BlockEntry2 entry = (BlockEntry2)blocks[index];
			if (entry.luk == blockId)
			{
				// Moves afpy to the next block slot when the last block has not yet passed it.
				if (index == blocks.Count - 1 && Header.afpy / 1024 <= blocks.Count)
				{
					Header.afpy = (blocks.Count + 1) * 1024 + 1;
				}
				entry.lul += byteCount;
				// A new block is split off only when one byte lifts the count to 1025, 2049 and so
				// on; that byte moves to the new block.
				if (byteCount != 1 || entry.lul == 1 || entry.lul % 1024 != 1)
				{
					return -1;
				}
				entry.lul--;
				entry = new BlockEntry2();
				entry.luk = blockId;
				entry.lul = 1;
				blocks.Add(entry);
				int position = blocks.Count * 1024 + 1;
				if (position < Header.afpy)
				{
					int pageCount = (int)Math.Ceiling((Header.afpy - 1) / 1024.0);
					if (pageCount > blocks.Count)
					{
						position = (Header.afpy / 1024 + 1) * 1024 + 1;
					}
				}
				Header.afpy = position;
				return Header.afpy;
			}
		}
		return -1;
	}
}
