/*
 * Models a fixed 8-byte record: a 32-bit flag word read at the offset and a 16-bit option word
 * four bytes later, whose bits 0, 1 and 2 are exposed as visible, locked and hidden. Writing puts
 * both words back and fills bytes 6–7 with a constant.
 */
using System;

internal class FlaggedRecord : BinaryRecord
{
	internal const int FlaggedRecordType = 1009;

	private uint flags;

	private int options;

	internal FlaggedRecord()
	{
		RecordType = 1009;
	}

	internal FlaggedRecord(object owner, int recordType, int offset, int length, byte[] data)
		: base(owner, recordType, offset, length, data)
	{
	}

	protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
	{
		flags = (uint)EndianBinaryCodec.ReadInt32At(data, offset);
		// The ushort cast keeps options within 0 to 65535 even though the field is an int.
		options = (ushort)EndianBinaryCodec.ReadUInt16At(data, offset + 4);
	}

	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		EndianBinaryCodec.WriteInt32At(buffer, offset, (int)flags);
		EndianBinaryCodec.WriteUInt16At(buffer, offset + 4, options);
		EndianBinaryCodec.WriteInt16At(buffer, offset + 6, (short)12298);
		return __n4e07408562bedb8b60ce05c1();
	}

	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return 8;
	}

	internal bool IsLongFormat()
	{
		// Tests only the top bit, so 0x80000001 gives true and 0x7FFFFFFF gives false.
		return (flags & 0x80000000u) != 0;
	}

	internal uint Flags()
	{
		return flags;
	}

	internal void SetFlags(uint value)
	{
		flags = value;
	}

	internal bool IsVisible()
	{
		return (options & 1) == 1;
	}

	internal void SetVisible(bool value)
	{
		if (value)
		{
			options |= 1;
		}
		else
		{
			// -2 is ~1, so this clears bit 0 and keeps the locked and hidden bits.
			options &= -2;
		}
	}

	internal bool IsLocked()
	{
		return (options & 2) == 2;
	}

	internal void SetLocked(bool value)
	{
		if (value)
		{
			options |= 2;
		}
		else
		{
			options &= -3;
		}
	}

	internal bool IsHidden()
	{
		return (options & 4) == 4;
	}

	internal void SetHidden(bool value)
	{
		if (!value)
		{
			options &= -5;
			return;
		}
		options |= 4;
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 1009;
	}
}
