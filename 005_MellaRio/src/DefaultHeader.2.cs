/// <summary>
/// Builds a packet with record code 2134 and a fixed ten-byte payload matching its stated length.
/// </summary>
internal class DefaultHeader : PacketBase
{
    internal DefaultHeader()
    {
        this.SetRecordCode((short)2134);
        this.SetDataLength(10);
        this.Data = new byte[10];
        this.Data[0] = 86;
        this.Data[1] = 8;
        this.Data[4] = 100;
        this.Data[6] = 2;
        this.Data[8] = 172;
        this.Data[9] = 177;
    }
}
