/// <summary>
/// Builds a kind-477 record with a two-byte payload: four checks on A_0 set the values 1, 2, 4 and
/// 24 in the first byte, and the second byte stays zero.
/// </summary>
internal class FlagRecord : SerializableRecord
{
    internal FlagRecord(CellFormat11 A_0)
    {
        this.Kind = 477;
        this.Payload = new byte[2];
        if (A_0.whj())
        {
            this.Payload[0] |= 1;
        }
        if (A_0.whk())
        {
            this.Payload[0] |= 2;
        }
        if (A_0.wio())
        {
            this.Payload[0] |= 4;
        }
        if (A_0.wip())
        {
            this.Payload[0] |= 24;
        }
    }
}
