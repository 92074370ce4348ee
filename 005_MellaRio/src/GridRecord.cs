/// <summary>
/// Builds record type 467 as three bytes: two narrowed border values, then 1 when rgg holds.
/// </summary>
internal class GridRecord : TaggedPayload
{
    internal GridRecord(BorderInfo A_0)
        : base()
    {
        typeCode = 467;
        payload = new byte[3];
        payload[0] = (byte)A_0.rge();
        payload[1] = (byte)A_0.rgf();
        if (A_0.rgg())
        {
            payload[2] = 1;
        }
    }
}
