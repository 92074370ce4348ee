internal partial class BinaryRecord : BinaryBlock
{
	internal EntryList Entries
	{
		get
		{
			return entries;
		}
		set
		{
			entries = value;
		}
	}

	internal short Flags
	{
		get
		{
			return flags;
		}
		set
		{
			flags = value;
		}
	}

	internal short Mode
	{
		get
		{
			return mode;
		}
		set
		{
			mode = value;
		}
	}

	internal short[] Indexes
	{
		get
		{
			return indexes;
		}
	}

	internal short[] Offsets
	{
		get
		{
			return offsets;
		}
	}

	internal BinaryRecord()
	{
		// A value of -1 marks each scalar and slot as absent, so WriteTo skips it and leaves its
		// mask bit clear.
		entries = new EntryList();
		flags = -1;
		mode = -1;
		indexes = new short[5] { -1, -1, -1, -1, -1 };
		offsets = new short[5] { -1, -1, -1, -1, -1 };
		// A new record gets type 4006; the parsing constructor takes its type from the caller
		// instead.
		recordType = 4006;
	}

	internal BinaryRecord(object parent, int type, int offset, int length, byte[] data, TextContent content)
	{
		entries = new EntryList();
		flags = -1;
		mode = -1;
		indexes = new short[5] { -1, -1, -1, -1, -1 };
		offsets = new short[5] { -1, -1, -1, -1, -1 };
		recordType = type;
		textContent = content;
		owner = parent;
		// Parse runs last, after the -1 defaults are set, so any field whose mask bit is clear
		// stays absent.
		Parse(data, offset, length);
	}

	protected override void ReadFrom(byte[] data, int offset, int length)
	{
		int position = 0;
		// The layout is a 32-bit presence mask, then optional 16-bit fields in a fixed order: bit
		// 0 flags, bit 1 mode, bit 2 the entry list, bits 3–7 indexes[0..4], bits 8–12
		// offsets[0..4].
		int mask = BinaryIO.ReadInt32(data, offset + position);
		position += 4;
		if ((mask & 0x1) > 0)
		{
			flags = BinaryIO.ReadInt16(data, offset + position);
			position += 2;
		}
		if ((mask & 0x2) > 0)
		{
			mode = BinaryIO.ReadInt16(data, offset + position);
			position += 2;
		}
		if ((mask & 0x4) > 0)
		{
			short count = BinaryIO.ReadInt16(data, offset + position);
			position += 2;
			// Each entry takes 4 bytes, a 16-bit value followed by a 16-bit state.
			for (int k = 0; k < count; k++)
			{
				int item = BinaryIO.ReadInt16(data, offset + position);
				int state = BinaryIO.ReadInt16(data, offset + 2 + position);
				position += 4;
				entries.Add(new EntryItem(item, (QuadState)state));
			}
		}
		// Index and offset slots are interleaved per i; for example, mask 0x108 reads indexes[0]
		// and then offsets[0].
		for (int i = 0; i < 5; i++)
		{
			if ((mask & (8 << i)) > 0)
			{
				indexes[i] = BinaryIO.ReadInt16(data, offset + position);
				position += 2;
			}
			if ((mask & (256 << i)) > 0)
			{
				offsets[i] = BinaryIO.ReadInt16(data, offset + position);
				position += 2;
			}
		}
	}

	internal override int WriteTo(int offset, byte[] data)
	{
		int start = offset;
		int mask = 0;
		// Four bytes are reserved for the mask, which is only known once every field has been
		// checked; it is back-filled at the start.
		offset += 4;
		if (flags != -1)
		{
			BinaryIO.WriteInt16(data, offset, flags);
			mask |= 1;
			offset += 2;
		}
		if (mode != -1)
		{
			BinaryIO.WriteInt16(data, offset, mode);
			mask |= 2;
			offset += 2;
		}
		if (entries.Count > 0)
		{
			mask |= 4;
			BinaryIO.WriteInt16(data, offset, (short)entries.Count);
			offset += 2;
			int index = 0;
			while (index < entries.Count)
			{
				BinaryIO.WriteInt16(data, offset, (short)entries.ItemAt(index).GetValue());
				BinaryIO.WriteInt16(data, 2 + offset, (short)entries.ItemAt(index).GetState());
				offset += 4;
				index++;
			}
		}
		for (int i = 0; i < 5; i++)
		{
			if (indexes[i] != -1)
			{
				mask |= 8 << i;
				BinaryIO.WriteInt16(data, offset, indexes[i]);
				offset += 2;
			}
			if (offsets[i] != -1)
			{
				mask |= 256 << i;
				BinaryIO.WriteInt16(data, offset, offsets[i]);
				offset += 2;
			}
		}
		BinaryIO.WriteInt32(data, start, mask);
		// Returns ComputeSize, which counts the same fields that were just written, rather than
		// the offset distance.
		return ComputeSize();
	}

	internal override int ComputeSize()
	{
		// For example, flags set, two entries and indexes[2] set give 4 + 2 + 2 + 8 + 2 = 18
		// bytes.
		int size = 4;
		int index = 0;
		for (int i = 0; i < 5; i++)
		{
			// Flags and mode are counted on the first two loop passes; the order does not affect
			// the total.
			if (i == 0 && flags != -1)
			{
				size += 2;
			}
			if (i == 1 && mode != -1)
			{
				size += 2;
			}
			if (indexes[i] != -1)
			{
				size += 2;
			}
			if (offsets[i] != -1)
			{
				size += 2;
			}
		}
		if (entries.Count > 0)
		{
			size += 2;
			while (index < entries.Count)
			{
				size += 4;
				index++;
			}
		}
		return size;
	}

	internal override int GetRecordType()
	{
		return 4006;
	}
	static BinaryRecord()
	{
		// Allocated once and shared by all instances of the class.
		scratch = new byte[4];
	}
}
