/// <summary>
/// Builds a kind-475 record whose four payload bytes hold the arguments rotated: second, third,
/// fourth, then first.
/// </summary>
internal class QuadByteRecord : SerializableRecord
{
    internal QuadByteRecord(byte A_0, byte A_1, byte A_2, byte A_3)
    {
        this.Kind = 475;
        this.Payload = new byte[4];
        this.Payload[0] = A_1;
        this.Payload[1] = A_2;
        this.Payload[2] = A_3;
        this.Payload[3] = A_0;
    }
}
