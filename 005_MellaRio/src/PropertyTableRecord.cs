/// <summary>
/// A record whose gkz is fixed at 461 and whose payload FillEntries builds from a Counter.
/// </summary>
internal class PropertyTableRecord : RecordBase
{
    internal PropertyTableRecord()
    {
        gkz = 461;
    }

    internal void FillEntries(Counter counter)
    {
        int count;
        // The buffer is 12 bytes plus 16 per entry, so 3 entries give 60. acpr fills bytes 0 to 3,
        // bytes 4 to 7 stay zero, and awdn writes the entries from offset 8.
        count = 12 + counter.acph.Count * 16;
        gky = new byte[count];
        System.Array.Copy(System.BitConverter.GetBytes(counter.acpr()), 0, gky, 0, 4);
        BiffStringWriter.awdn(counter.acph, gky, 8);
    }
}
