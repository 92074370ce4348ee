/*
 * Packet whose two-byte payload holds a ushort in BitConverter's platform byte order.
 */
using System;
using System.Data;

internal class UnsignedWordRecord : PacketBase
{
	internal UnsignedWordRecord(ushort value):base()
	{
		fye(443);
		fya(2);
		fxw = new byte[fxz()];
		Array.Copy(BitConverter.GetBytes(value), 0, fxw, 0, 2);
	}
}
