/// <summary>
/// Builds a two-byte record with code 4189 whose first byte packs three flags: first 0x01, third
/// 0x02, second 0x04.
/// </summary>
internal class FlagsRecord : PacketBase
{
    internal FlagsRecord(bool firstFlag, bool secondFlag, bool thirdFlag)
        : base()
    {
        SetCode((short)4189);
        SetLength(0x0002);
        Data = new byte[2];

        if (firstFlag)
            Data[0] |= 0x0001;
        if (thirdFlag)
            Data[0] |= 0x0002;
        if (secondFlag)
            Data[0] |= 0x0004;
    }
}
