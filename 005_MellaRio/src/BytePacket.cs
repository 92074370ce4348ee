/// <summary>
/// Packet whose two-byte payload holds the given byte first, then zero.
/// </summary>
internal class BytePacket : PacketBase
{
	internal BytePacket(byte value)
	{
		fyz((short)4124);
		fyv(2);
		fyr = new byte[2];
		fyr[0] = value;
	}
}
