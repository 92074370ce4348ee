/// <summary>
/// Builds a fixed 12-byte record of type 2137 whose byte 4 starts at 1; UpdateFlags(false) clears
/// it.
/// </summary>
internal class HeaderPacket : PacketBase
{
    internal HeaderPacket()
    {
        SetRecordType(2137);
        SetLength(12);
        Data = new byte[GetLength()];
        Data[0] = 89;
        Data[1] = 8;
        Data[4] = 1;
    }

    internal void UpdateFlags(bool enabled)
    {
        if (!enabled)
        {
            Data[4] = 0;
        }
    }
}
