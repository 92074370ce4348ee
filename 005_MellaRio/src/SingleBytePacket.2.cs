internal partial class SingleBytePacket : PacketBase
{
    /// <summary>
    /// The payload is two bytes: the given value, then a zero.
    /// </summary>
    internal SingleBytePacket(byte value)
    {
        SetRecordType(4124);
        SetLength(2);
        Data = new byte[2];
        Data[0] = value;
    }
}
