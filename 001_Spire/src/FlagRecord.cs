/*
 * Holds a 32-bit flag word and serializes it as a 6-byte record: a 16-bit header followed by the
 * four flag bytes.
 */
using System;
using System.IO;

internal class FlagRecord : ItemValue
{
	private uint flags;

	internal FlagRecord(int id, bool flag, uint flagValue) : base(id, flag)
	{
		this.flags = flagValue;
	}

	internal override void __n5feceb66ffc86f38d952786c(BinaryWriter writer)
	{
		int header = this.bxm();
		if (this.bxn())
		{
			// Bit 0x4000 is set in the header whenever the inherited bxn() check is true.
			header |= 16384;
		}
		writer.Write((short)header);
		writer.Write(this.flags);
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 6;
	}

	internal uint Flags
	{
		get
		{
			return this.flags;
		}
		set
		{
			this.flags = value;
		}
	}
}
