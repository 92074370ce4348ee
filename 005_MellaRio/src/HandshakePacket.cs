/*
 * Builds a packet buffer with the field's value written at offset two.
 */
using System;

internal class HandshakePacket : PacketBase
{
	internal HandshakePacket(CacheField field)
	{
		fye(0x103);
		fya(4);
		fxw = new byte[fxz()];
		Array.Copy(BitConverter.GetBytes((short)field.akhn), 0, fxw, 2, 2);
	}
}
