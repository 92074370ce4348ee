/// <summary>
/// Sets record type 2151 when constructed, then FillFlags allocates a 23-byte buffer, writes
/// constant header bytes and turns each enabled CellStyle2 option into one bit of byte 19 or 20.
/// The constructor allocates no buffer, so FillFlags must run before the buffer is read.
/// </summary>
internal class StatusPacket : BiffRecord3
{
    internal StatusPacket()
    {
        SetRecordType((short)2151);
    }

    internal void FillFlags(CellStyle2 A_0)
    {
        SetDataSize(23);
        // A new buffer is made on every call, so calling again clears earlier flags.
        buffer = new byte[(int)GetDataSize()];
        buffer[0] = 103;
        buffer[1] = 8;
        buffer[12] = 2;
        buffer[14] = 1;
        buffer[15] = byte.MaxValue;
        buffer[16] = byte.MaxValue;
        buffer[17] = byte.MaxValue;
        buffer[18] = byte.MaxValue;
        // Byte 20 holds delete columns 1, delete rows 2, select locked 4, sort 8, auto filter 16,
        // pivot tables 32 and select unlocked 64.
        if (A_0.GetSelectLockedCells())
        {
            buffer[20] |= 4;
        }
        if (A_0.GetSelectUnlockedCells())
        {
            buffer[20] |= 64;
        }
        // Byte 19 holds objects 1, scenarios 2, format cells 4, format columns 8, format rows 16,
        // insert columns 32, insert rows 64 and hyperlinks 128, so objects plus format rows gives
        // 17.
        if (A_0.GetObjects())
        {
            buffer[19] |= 1;
        }
        if (A_0.GetScenarios())
        {
            buffer[19] |= 2;
        }
        if (A_0.GetFormatCells())
        {
            buffer[19] |= 4;
        }
        if (A_0.GetFormatColumns())
        {
            buffer[19] |= 8;
        }
        if (A_0.GetFormatRows())
        {
            buffer[19] |= 16;
        }
        if (A_0.GetInsertColumns())
        {
            buffer[19] |= 32;
        }
        if (A_0.GetInsertHyperlinks())
        {
            buffer[19] |= 128;
        }
        if (A_0.GetInsertRows())
        {
            buffer[19] |= 64;
        }
        if (A_0.GetDeleteColumns())
        {
            buffer[20] |= 1;
        }
        if (A_0.GetDeleteRows())
        {
            buffer[20] |= 2;
        }
        if (A_0.GetSort())
        {
            buffer[20] |= 8;
        }
        if (A_0.GetAutoFilter())
        {
            buffer[20] |= 16;
        }
        if (A_0.GetPivotTables())
        {
            buffer[20] |= 32;
        }
    }
}
