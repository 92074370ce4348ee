/*
 * A fixed two-byte record; SetShortValue fills it in BitConverter byte order.
 */
using System;

internal class ShortValuePacket : PacketBase
{
internal ShortValuePacket()
{
	SetRecordType(22);
	SetDataLength(2);
	Data = new byte[2];
}
internal void SetShortValue(ushort value)
{
	Array.Copy(BitConverter.GetBytes(value), 0, Data, 0, 2);
}
}
