/// <summary>
/// Holds one fixed-size record of type 61750, made of an int of flag bits and a uint sequence
/// number. Four boolean properties each map to one bit of flags, with values 1, 2, 4 and 8.
/// ReadFrom and WriteTo use the same 8-byte layout: flags at the start and the sequence number 4
/// bytes after it.
/// </summary>
internal class BinaryRecord2 : RecordBase
{
	internal const int ShapeId = 61750;

	private int flags;

	private uint sequenceNumber;

	public BinaryRecord2()
	{
		// The new record passes the same 61750 type value, cast to ushort, to dxk().
		dxk().ᜀ((ushort)61750);
	}

	internal BinaryRecord2(object record, int id, int size, int cOption, byte[] data)
		: base(record, id, size, cOption, data)
	{
	}

	internal override int GetRecordSize()
	{
		// This must stay equal to the bytes that ReadFrom and WriteTo cover: 4 for flags plus 4
		// for the sequence number.
		return 8;
	}

	public bool IsLocked
	{
		get
		{
			return (flags & 1) == 1;
		}
		set
		{
			if (value)
			{
				this.flags |= 1;
			}
			else
			{
				// -2 has every bit set except bit 0, so the AND clears only that bit. For example,
				// flags 0b1011 becomes 0b1010.
				this.flags &= -2;
			}
		}
	}

	public bool IsHidden
	{
		get
		{
			return (flags & 2) == 2;
		}
		set
		{
			if (value)
			{
				this.flags |= 2;
			}
			else
			{
				this.flags &= -3;
			}
		}
	}

	public bool IsSelected
	{
		get
		{
			return (flags & 4) == 4;
		}
		set
		{
			if (value)
			{
				this.flags |= 4;
			}
			else
			{
				this.flags &= -5;
			}
		}
	}

	public bool IsDefault
	{
		get
		{
			return (flags & 8) == 8;
		}
		set
		{
			if (value)
			{
				this.flags |= 8;
			}
			else
			{
				this.flags &= -9;
			}
		}
	}

	public uint SequenceNumber
	{
		get
		{
			return sequenceNumber;
		}
		set
		{
			sequenceNumber = value;
		}
	}

	protected override void ReadFrom(byte[] data, int offset, int size)
	{
		flags = LittleEndian.ᜅ(data, offset);
		sequenceNumber = (uint)LittleEndian.ᜄ(data, offset + 4);
	}

	internal override int WriteTo(int pos, byte[] data)
	{
		LittleEndian.ᜂ(data, pos, flags);
		LittleEndian.ᜁ(data, 4 + pos, sequenceNumber);
		// The return value is the number of bytes written after pos.
		return GetRecordSize();
	}

	internal override int GetRecordType()
	{
		return 61750;
	}
}
