/// <summary>
/// Packet that sets only its code and sets no length or payload.
/// </summary>
internal class EmptyPacket : PacketBase
{
	internal EmptyPacket()
	{
		fyz((short)2215);
	}
}
