/// <summary>
/// Sets only the type code 2215; no length or payload is assigned here.
/// </summary>
internal class HeartbeatPacket : PacketBase
{
    internal HeartbeatPacket()
    {
        fye((short)2215);
    }
}
