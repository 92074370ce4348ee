/*
 * Record with code 523 holding a 16-byte head of four ints and, on Write, a zero-filled tail of
 * four bytes per Total entry.
 */
#pragma warning disable 1591

internal class ChunkTable : BiffRecord3
{
	private int reserved;

	private int capacity;

	private int lastIndex;

	private int total;

	internal ushort Capacity
	{
		get
		{
			return (ushort)this.capacity;
		}
		set
		{
			this.capacity = (int)value;
		}
	}

	/// <summary>
	/// Stored plus one so that zero means none; the getter maps zero back to 65535, and Write emits
	/// the stored value, so LastIndex 4 is written as 5.
	/// </summary>
	internal ushort LastIndex
	{
		get
		{
			if (this.lastIndex == 0)
			{
				return 65535;
			}
			return (ushort)(this.lastIndex - 1);
		}
		set
		{
			if (value == 65535)
			{
				this.lastIndex = 0;
			}
			else
			{
				this.lastIndex = (int)(value + 1);
			}
		}
	}

	internal int Total
	{
		get
		{
			return this.total;
		}
		set
		{
			this.total = value;
		}
	}

	internal ChunkTable(Session session)
	{
		this.reserved = 0;
		base.SetRecordCode((short)523);
		this.capacity = 0;
		this.lastIndex = 0;
		this.session = session;
		base.SetLength(16);
	}

	internal override void Write(BinaryRecordWriter writer)
	{
		base.SetLength((short)(base.GetLength() + this.total * 4));
		writer.Write(base.GetRecordCode());
		writer.Write(base.GetLength());
		writer.Write(this.reserved);
		writer.Write(this.capacity);
		writer.Write(this.lastIndex);
		writer.Write(this.reserved);
		// With Total 0 the record is just the 16-byte head.
		if (this.Total != 0)
		{
			this.buffer = new byte[this.total * 4];
			writer.Write(this.buffer);
		}
	}
}
