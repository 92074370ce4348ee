/// <summary>
/// Fills a byte buffer, sized by elz() after eme(520) and ema(16), with one row's data: ahir, a
/// column span (zero to zero when ahiw() is not positive), two bytes from ahjm(), and repacked
/// ahjh() bits at offset 12.
/// </summary>
internal class ShapeDataRecord : RecordBase
{
    internal ShapeDataRecord()
    {
        eme(520);
        ema(16);
        elw = new byte[elz()];
    }

    internal void WriteShapeRecord(RowCursor row)
    {
        if (row.ahiw() > 0)
        {
            WriteShapeRecordFields(row, row.ahjd(), row.ahjw() + 1);
            return;
        }
        WriteShapeRecordFields(row, 0, 0);
    }

    internal void WriteShapeRecordFields(RowCursor row, int firstColumn, int columnLimit)
    {
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)row.ahir), 0, (System.Array)elw, 0, 2);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)firstColumn), 0, (System.Array)elw, 2, 2);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)columnLimit), 0, (System.Array)elw, 4, 2);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(row.ahjm()), 0, (System.Array)elw, 6, 2);
        int value = row.ahjh();
        // Moves bits 12 to 15 up to bits 28 to 31 and clears their old place, so 0x3005 becomes
        // 0x30000005.
        value = ((value & 0xF000) << 16) | (value & 0xFFF0FFF);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(value), 0, (System.Array)elw, 12, 4);
    }
}
