/// <summary>
/// Sets up a packet with code 427, size 2 and payload bytes 1, 0.
/// </summary>
internal class FlagBufferInitializer : PacketBase
{
    public FlagBufferInitializer()
    {
        SetCode(427);
        SetSize(2);
        Buffer = new byte[] { 1, 0 };
    }
}
