/// <summary>
/// Builds a fixed 10-byte record of type 2134 whose bytes are constants set in the constructor.
/// </summary>
internal class ProbePacket : BiffRecord3
{
    internal ProbePacket()
    {
        SetRecordType((short)2134);
        SetDataSize(10);
        buffer = new byte[10];
        buffer[0] = 86;
        buffer[1] = 8;
        buffer[4] = 100;
        buffer[6] = 2;
        buffer[8] = 172;
        buffer[9] = 177;
    }
}
