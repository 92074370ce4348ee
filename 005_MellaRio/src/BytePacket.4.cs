/// <summary>
/// Stores one byte in a two-byte payload under code 4197; the second byte stays zero.
/// </summary>
internal class BytePacket : PacketBase
{
	internal BytePacket(byte value)
	{
		SetCode(4197);
		SetLength(2);
		Data = new byte[2];
		Data[0] = value;
	}
}
