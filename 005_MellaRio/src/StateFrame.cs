/// <summary>
/// Record type 0x0171 with a 5-byte payload: the first four bytes of jgi, then jgj as 1 or 0.
/// </summary>
internal class StateFrame : RecordBase
{
    internal StateFrame()
    {
        this.gkz = 0x0171;
    }

    internal void SerializeState(CellValue2 value)
    {
        this.gky = new byte[5];
        System.Array.Copy(System.BitConverter.GetBytes(value.jgi), 0, this.gky, 0, 4);
        this.gky[4] = (byte)(value.jgj ? 1 : 0);
    }
}
