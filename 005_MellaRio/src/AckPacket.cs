/*
 * Builds a four-byte payload: the index in bytes 0–1 and a flag in byte 2.
 */
using System;

internal class AckPacket : PacketBase
{
	internal AckPacket(bool enabled, int index)
	{
		base.ᜁ(4163);
		base.ᜂ(4);
		epv = new byte[4];
		if (enabled)
		{
			epv[2] |= 1;
		}
		else
		{
			epv[2] = 2;
		}
		Array.Copy(BitConverter.GetBytes((ushort)index), 0, epv, 0, 2);
	}
}
