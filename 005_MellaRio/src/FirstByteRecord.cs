/// <summary>
/// Fills an 18-byte payload, zero except the supplied first byte.
/// </summary>
internal class FirstByteRecord : PacketBase
{
    internal FirstByteRecord(byte value)
    {
        this.eos(4125);
        this.eoo(18);
        this.eok = new byte[18];
        this.eok[0] = value;
    }
}
