/*
 * Holds a zeroed eight-byte payload; each setter writes one field at a fixed offset, with words at
 * 0 and 2 and bytes at 4 and 6.
 */
using System;

internal class HeaderPacket : PacketBase
{
	internal HeaderPacket()
	{
		base.ᜁ(128);
		base.ᜂ(8);
		epv = new byte[8];
	}

	internal void SetWordAt0(ushort value)
	{
		Array.Copy(BitConverter.GetBytes(value), 0, epv, 0, 2);
	}

	internal void SetByteAt4(byte value)
	{
		epv[4] = value;
	}

	internal void SetWordAt2(ushort value)
	{
		Array.Copy(BitConverter.GetBytes(value), 0, epv, 2, 2);
	}

	internal void SetByteAt6(byte value)
	{
		epv[6] = value;
	}
}
