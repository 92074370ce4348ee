/*
 * Reads and writes an eight-byte record holding a 32-bit value and a 16-bit set of flags.
 * Properties expose the top bit of the value and the three lowest flag bits.
 */
using System.Drawing;

internal class FlagsRecord : RecordBase
{
	internal const int ElementSize = 1009;

	private uint bits;

	private int flags;

	internal FlagsRecord()
	{
		RecordType = 1009;
	}

	internal FlagsRecord(object parent, int recordType, int offset, int length, byte[] data)
		: base(parent, recordType, offset, length, data)
	{
	}

	protected override void Decode(byte[] data, int offset, int length)
	{
		bits = (uint)BinaryHelper.ReadInt32(data, offset);
		// Casting through ushort keeps flags between 0 and 65535, so a stored 0xFFFF does not
		// become -1.
		flags = (ushort)BinaryHelper.ReadInt16(data, offset + 4);
	}

	internal override int Encode(int offset, byte[] data)
	{
		BinaryHelper.WriteInt32(data, offset, (int)bits);
		BinaryHelper.WriteUInt16(data, offset + 4, flags);
		// Decode never reads these last two bytes. Every encode writes the same constant here, so
		// the output is always the 8 bytes that Size reports.
		BinaryHelper.WriteInt16(data, offset + 6, 12298);
		return Size();
	}

	internal override int Size()
	{
		return 8;
	}

	internal bool HighFlag
	{
		get
		{
			return (bits & 0x80000000u) != 0;
		}
	}

	internal uint Bits
	{
		get
		{
			return bits;
		}
		set
		{
			bits = value;
		}
	}

	internal bool Enabled
	{
		get
		{
			return (flags & 1) == 1;
		}
		set
		{
			if (!value)
			{
				// -2 is the complement of 1, so only bit 0 is cleared; flags of 7 become 6. The
				// Pinned and Locked setters use -3 and -5 the same way.
				flags &= -2;
				return;
			}
			flags |= 1;
		}
	}

	internal bool Pinned
	{
		get
		{
			return (flags & 2) == 2;
		}
		set
		{
			if (!value)
			{
				flags &= -3;
				return;
			}
			flags |= 2;
		}
	}

	internal bool Locked
	{
		get
		{
			return (flags & 4) == 4;
		}
		set
		{
			if (value)
			{
				flags |= 4;
			}
			else
			{
				flags &= -5;
			}
		}
	}

	internal override int Kind()
	{
		return 1009;
	}
}
