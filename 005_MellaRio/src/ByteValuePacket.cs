internal partial class ByteValuePacket : PacketBase
{
internal ByteValuePacket()
{
	SetRecordType(2133);
}

internal void SetByteValue(int value)
{
	// Only the low byte of value is kept; higher bits are dropped.
	SetDataLength(12);
	Data = new byte[12];
	Data[0] = 85;
	Data[1] = 8;
	Data[4] = (byte)(value);
}
}
