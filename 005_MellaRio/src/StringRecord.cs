/// <summary>
/// Builds a kind-577 record whose payload holds A_0's axux string, written from offset zero into a
/// buffer of two bytes per character plus four.
/// </summary>
internal class StringRecord : SerializableRecord
{
    internal StringRecord(ExternalName A_0)
    {
        this.Kind = 577;
        int num = 0;
        string s = A_0.axux();
        this.Payload = new byte[s.Length * 2 + 4];
        BinarySerializer.WriteString(this.Payload, ref num, s);
    }
}
