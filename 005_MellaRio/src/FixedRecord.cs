/*
 * Packs values from an spr᫆ object into a 24-byte buffer held in flv.
 */
using System;

internal sealed class FixedRecord : BaseRecord
{
	internal FixedRecord()
	{
		ᜁ = 0xaf;
	}

	internal void Serialize(spr᫆ source)
	{
		// A new array starts zeroed, so bytes 14 to 19 stay zero.
		this.flv = new byte[0x18];
		// The ushort cast keeps the low 16 bits, so 70000 becomes 4464.
		Array.Copy(BitConverter.GetBytes((ushort)source.ᜇ()), 0, this.flv, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)source.ᜃ()), 0, this.flv, 2, 2);
		Array.Copy(BitConverter.GetBytes(source.ᜄ()), 0, this.flv, 4, 4);
		Array.Copy(BitConverter.GetBytes((ushort)source.ᜅ()), 0, this.flv, 8, 2);
		Array.Copy(BitConverter.GetBytes((ushort)source.ᜁ()), 0, this.flv, 10, 2);
		Array.Copy(BitConverter.GetBytes((ushort)source.ᜀ()), 0, this.flv, 12, 2);
		Array.Copy(BitConverter.GetBytes(TypeMapper.ᜀ(source.ᜂ())), 0, this.flv, 20, 4);
	}
}
