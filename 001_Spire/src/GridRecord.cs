/*
 * Stores a counted array of integers in a byte buffer behind a 6-byte header. The header holds an
 * unsigned 16-bit count at offset 0, a second 16-bit value at offset 2 and a signed 16-bit element
 * size at offset 4, and elements are packed from offset 6. The style decoded from offset 4 sets
 * each element's width, so the indexer and the 64-bit readers decode the same bytes at different
 * widths. Read fills the buffer from a stream, and the counting constructor builds a zeroed one.
 */
using System;
using System.IO;

internal class GridRecord : BinaryBlob
{
	internal GridRecord(int id, bool flag, int size) : base(id, flag, size)
	{
	}

	/// <summary>
	/// Builds a zeroed buffer sized for count elements; for count 10 and elementSize 2 that is 6 +
	/// 20 = 26 bytes.
	/// </summary>
	internal GridRecord(int id, int count, int elementSize) : base(id, true, 6 + count * elementSize)
	{
		this.bxs(6 + count * elementSize);
		base.__n5feceb66ffc86f38d952786c(new byte[this.bxr()]);
		EndianBinaryCodec.WriteUInt16At(this.bxq(), 0, count);
		// Offset 2 receives the count rounded up to a multiple of four, so count 5 gives (5 + 3) &
		// -4 = 8; ColumnCount reads this value back.
		EndianBinaryCodec.WriteUInt16At(this.bxq(), 2, count + 3 & -4);
		EndianBinaryCodec.WriteInt16At(this.bxq(), 4, (short)elementSize);
	}

	internal int RowCount()
	{
		if (this.bxr() == 0)
		{
			return 0;
		}
		return EndianBinaryCodec.ReadUInt16At(this.bxq(), 0);
	}

	internal int ColumnCount
	{
		get
		{
			if (this.bxr() == 0)
			{
				return 0;
			}
			return EndianBinaryCodec.ReadUInt16At(this.bxq(), 2);
		}
	}

	internal short Style()
	{
		if (this.bxr() == 0)
		{
			return 0;
		}
		short style = EndianBinaryCodec.ReadInt16At(this.bxq(), 4);
		// A negative stored size is decoded by negating it and shifting right by two, so -16
		// yields 4.
		if (style < 0)
		{
			return (short)(-style >> 2);
		}
		return style;
	}

	// The element accessors under the names the callers give them.
	internal uint nxl(int index)
	{
		return this[index];
	}

	internal uint GetUInt32(int index)
	{
		return this[index];
	}

	internal uint GetElement(int index)
	{
		return this[index];
	}

	internal void SetUInt32(int index, uint value)
	{
		this[index] = value;
	}

	internal void SetElement(int index, uint value)
	{
		this[index] = value;
	}

	internal byte[] GetBytes()
	{
		return this.bxq();
	}

	internal uint this[int index]
	{
		get
		{
			if (index < 0 || index >= this.RowCount())
			{
				throw new ArgumentOutOfRangeException();
			}
			uint result;
			// Style 1 reads one byte and style 2 a 16-bit value; every other style, 4 included,
			// reads 32 bits at offset 6 + index * 4.
			switch (this.Style())
			{
			case 1:
				result = this.bxq()[6 + index];
				break;
			case 2:
				result = (uint)EndianBinaryCodec.ReadUInt16At(this.bxq(), 6 + index * 2);
				break;
			default:
				result = (uint)EndianBinaryCodec.ReadUInt32At(this.bxq(), 6 + index * 4);
				break;
			}
			return result;
		}
		set
		{
			if (index < 0 || index >= this.RowCount())
			{
				throw new ArgumentOutOfRangeException();
			}
			switch (this.Style())
			{
			case 1:
				this.bxq()[6 + index] = (byte)value;
				return;
			case 2:
				EndianBinaryCodec.WriteUInt16At(this.bxq(), 6 + index * 2, (int)value);
				return;
			default:
				EndianBinaryCodec.WriteUInt32At(this.bxq(), 6 + index * 4, value);
				return;
			}
		}
	}

	internal long GetInt64(int index)
	{
		if (index < 0 || index >= this.RowCount())
		{
			throw new ArgumentOutOfRangeException();
		}
		long result;
		switch (this.Style())
		{
		case 1:
			result = this.bxq()[6 + index];
			break;
		case 2:
			result = EndianBinaryCodec.ReadInt16At(this.bxq(), 6 + index * 2);
			break;
		case 4:
			result = EndianBinaryCodec.ReadInt32At(this.bxq(), 6 + index * 4);
			break;
		// Any style other than 1, 2 or 4 is read as eight bytes.
		default:
			result = EndianBinaryCodec.ReadInt64At(this.bxq(), 6 + index * 8);
			break;
		}
		return result;
	}

	internal ulong GetUInt64(int index)
	{
		if (index < 0 || index >= this.RowCount())
		{
			throw new ArgumentOutOfRangeException();
		}
		ulong result;
		switch (this.Style())
		{
		case 1:
			result = this.bxq()[6 + index];
			break;
		case 2:
			result = (ulong)EndianBinaryCodec.ReadUInt16At(this.bxq(), 6 + index * 2);
			break;
		case 4:
			result = (ulong)EndianBinaryCodec.ReadUInt32At(this.bxq(), 6 + index * 4);
			break;
		default:
			result = (ulong)EndianBinaryCodec.ReadInt64At(this.bxq(), 6 + index * 8);
			break;
		}
		return result;
	}

	internal override void Read(BinaryReader reader)
	{
		if (this.bxr() == 0)
		{
			base.__n5feceb66ffc86f38d952786c(new byte[0]);
			return;
		}
		// The header is read only to learn the count and size; the stream is then moved back six
		// bytes, so the buffer keeps the header in front of the elements.
		ushort count = (ushort)reader.ReadInt16();
		reader.ReadInt16();
		short elementSize = reader.ReadInt16();
		if (elementSize >= 0)
		{
			int dataLength = elementSize * count;
			reader.BaseStream.Position -= 6L;
			base.__n5feceb66ffc86f38d952786c(reader.ReadBytes(dataLength + 6));
			return;
		}
		elementSize = (short)(-elementSize >> 2);
		reader.BaseStream.Position -= 6L;
		// For a negative encoded size, the whole recorded length bxr() is read unless it equals
		// the decoded element size, in which case only the 6-byte header is kept.
		if (this.bxr() != elementSize)
		{
			base.__n5feceb66ffc86f38d952786c(reader.ReadBytes(this.bxr()));
			return;
		}
		base.__n5feceb66ffc86f38d952786c(reader.ReadBytes(6));
	}
}
