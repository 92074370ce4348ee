/*
 * Builds a packet whose buffer holds the name's reference index, cut to 16 bits, at bytes 2 and 3.
 */
using System;

internal class ResponsePacket : PacketBase
{
	internal ResponsePacket(DefinedName name)
	{
		fyz(259);
		fyv(4);
		fyr = new byte[fyu()];
		Array.Copy(BitConverter.GetBytes((short)name.ReferenceIndex), 0, fyr, 2, 2);
	}
}
