/*
 * Keeps a table of 32-bit integers: 109 fixed header slots followed by block-sized runs, where
 * negative values mark unused entries. The table is filled in one of three ways: the header from a
 * stream, a chain of chunks from a ChunkProvider whose last four bytes name the next chunk, or
 * Append, which takes extra values from an IIntSource when space runs short. GetLength counts the
 * leading non-negative entries. GetBlocks and ToBytes turn that used prefix back into
 * little-endian byte buffers padded with 0xFF.
 */
using System;
using System.IO;
using System.Collections;

internal class PackedIntList : IntArrayBase
{
	// Fields
	private static readonly int HeaderSize;
	/// <summary>
	/// Index in Values where Append writes next; it starts at 0, so appended values begin in the
	/// header slots.
	/// </summary>
	private int position;
	private IIntSource source;
	/// <summary>
	/// Stays -2 until a header-only list overflows in Append, which then stores the source's next
	/// value here instead of in Values.
	/// </summary>
	private int currentValue = -2;

	// Methods
	public void SetSource(IIntSource value)
	{
		this.source = value;
	}

	public override int[] GetValues()
	{
		ArrayList list = new ArrayList();
		for (int i = 0; i < this.Values.Length; i++)
		{
			// Skips every 128th entry after the header, for example i = 236 and i = 364, since 236
			// - 109 + 1 = 128.
			if (((i - HeaderSize + 1) > 0) && ((i - HeaderSize + 1) % 0x80 == 0))
			{
				continue;
			}
			list.Add(this.Values[i]);
		}
		return (int[]) list.ToArray(typeof(int));
	}

	public int GetCurrentValue()
	{
		return this.currentValue;
	}

	static PackedIntList()
	{
		HeaderSize = 0x6d;
	}

	public PackedIntList(int blockSize) : this(0, blockSize)
	{
	}

	public PackedIntList(int blockCount, int blockSize)
	{
		this.FilledCount = HeaderSize;
		if (blockCount <= 0)
		{
			this.Values = new int[HeaderSize];
		}
		else
		{
			// For example, blockSize 512 and blockCount 2 give 109 + 128 * 2 = 365 slots, all set
			// to -2 below.
			this.Values = new int[HeaderSize + (blockSize / 4) * blockCount];
		}
		GraphicsUtils.FillInts(this.Values, -2);
		this.position = 0;
	}

	public void LoadFromStream(Stream stream)
	{
		for (int i = 0; i < HeaderSize; i++)
		{
			// BinaryReader reads little-endian, so each header slot takes four bytes in that
			// order.
			BinaryReader reader = new BinaryReader(stream);
			this.Values[i] = reader.ReadInt32();
		}

		// Marks all 109 header slots as used without checking for negative values; GetLength
		// rescans later and may report fewer.
		this.Reserved = HeaderSize;
	}

	public void Append(int value)
	{
		// Acts when fewer than two slots remain. With block slots present, it first stores a value
		// from source ahead of the given value. A header-only list acts only once position passes
		// its last slot, so position 108 of 109 is written without growing.
		if (this.position > (this.Values.Length - 2))
		{
			if (this.Values.Length != HeaderSize)
			{
				this.Grow();
				this.Values[this.position] = this.source.Next();
				this.position++;
			}
			else if (this.position > (this.Values.Length - 1))
			{
				this.Grow();
				this.currentValue = this.source.Next();
			}
		}
		this.Values[this.position] = value;
		this.position++;
	}

	public override int GetLength()
	{
		this.ScanReserved();
		return this.Reserved;
	}

	private void ScanReserved()
	{
		// Reserved ends as the count of leading non-negative entries, so 5, 7, -1, 9 gives 2.
		this.Reserved = 0;
		while (this.Reserved < this.Values.Length)
		{
			if (this.Values[this.Reserved] < 0)
			{
				break;
			}
			this.Reserved++;
		}
	}

	private void MarkFree()
	{
		// Zero entries past the header become -1 so that ScanReserved stops there, and the final
		// slot is forced to -2.
		for (int i = 0x6d; i < this.Values.Length; i++)
		{
			if (this.Values[i] == 0)
			{
				this.Values[i] = -1;
			}
		}
		if (this.Values.Length > 0x6d)
		{
			this.Values[this.Values.Length - 1] = -2;
		}
	}

	public void ReadFrom(ChunkProvider provider, int startIndex)
	{
		int Length = startIndex;
		// Follows the chunk chain until the next index is negative or FilledCount reaches the
		// array length. Each read is capped at the bytes still free, so 10 free slots allow 40
		// bytes.
		while ((Length > -1) && (this.FilledCount < this.Values.Length))
		{
			BinaryPayload2 payload = provider.GetChunk(Length);
			int count = payload.GetBytes().Length;
			count = Math.Min(count, (this.Values.Length - this.FilledCount) * 4);
			this.ReadWords(payload, count);
			Length = this.ReadNextIndex(payload);
		}
		// FilledCount is reset to the header size, and Reserved is recomputed from the loaded
		// data.
		this.FilledCount = HeaderSize;
		this.MarkFree();
		this.ScanReserved();
	}

	private int ReadNextIndex(BinaryPayload2 payload)
	{
		byte[] dst = new byte[4];
		// The last four bytes of the chunk hold the next chunk index; a chunk shorter than four
		// bytes makes Array.Copy throw.
		Array.Copy(payload.GetBytes(), payload.GetBytes().Length - 4, dst, 0, 4);
		return EndianBinaryCodec.ReadInt32(dst);
	}

	public override ArrayList GetBlocks(int blockSize)
	{
		int length = this.GetLength();
		ArrayList list = new ArrayList();
		if (length <= HeaderSize)
		{
			return list;
		}
		int num2 = HeaderSize;
		// Full blocks are emitted while more than one block's worth of used entries remains, so
		// the tail loop never overruns buffer2. For example, blockSize 512 and length 300 give one
		// full block for entries 109 to 236, then 63 entries fill 252 bytes of the last block.
		while (((num2 * 4) + blockSize) < (length * 4))
		{
			byte[] buffer = new byte[blockSize];
			// The 0xFF padding makes each unused four-byte slot read back as -1.
			GraphicsUtils.FillBytes(buffer, 0xff);
			for (int i = 0; (i < (blockSize / 4)) && (num2 < length); i++)
			{
				buffer[i * 4] = (byte)(this.Values[num2] & 0xff);
				buffer[(i * 4) + 1] = (byte)((this.Values[num2] >> 8) & 0xff);
				buffer[(i * 4) + 2] = (byte)((this.Values[num2] >> 0x10) & 0xff);
				buffer[(i * 4) + 3] = (byte)((this.Values[num2] >> 0x18) & 0xff);
				num2++;
			}
			list.Add(new BinaryPayload2(buffer));
		}
		byte[] buffer2 = new byte[blockSize];
		GraphicsUtils.FillBytes(buffer2, 0xff);
		int num4 = 0;
		while (num2 < length)
		{
			buffer2[num4] = (byte)(this.Values[num2] & 0xff);
			buffer2[num4 + 1] = (byte)((this.Values[num2] >> 8) & 0xff);
			buffer2[num4 + 2] = (byte)((this.Values[num2] >> 0x10) & 0xff);
			buffer2[num4 + 3] = (byte)((this.Values[num2] >> 0x18) & 0xff);
			num4 += 4;
			num2++;
		}
		list.Add(new BinaryPayload2(buffer2));
		return list;
	}

	public override int GetChunkCount(int blockSize)
	{
		// Counts capacity past the header rather than used entries: 365 slots with blockSize 512
		// give 256 * 4 / 512 = 2.
		return (int) Math.Ceiling((double)((((double) (this.Values.Length - HeaderSize)) * 4.0) / ((double) blockSize)));
	}

	public byte[] ToBytes()
	{
		byte[] buffer = new byte[HeaderSize * 4];
		GraphicsUtils.FillBytes(buffer, 0xff);
		// GetLength rescans on each pass, and slots from the first negative entry on keep their
		// 0xFF bytes; a length of 3 fills only the first 12 of 436 bytes.
		for (int i = 0; (i < HeaderSize) && (i < this.GetLength()); i++)
		{
			buffer[4 * i] = (byte)(this.Values[i] & 0xff);
			buffer[(4 * i) + 1] = (byte)((this.Values[i] >> 8) & 0xff);
			buffer[(4 * i) + 2] = (byte)((this.Values[i] >> 0x10) & 0xff);
			buffer[(4 * i) + 3] = (byte)((this.Values[i] >> 0x18) & 0xff);
		}
		return buffer;
	}
}
