/*
 * Builds an 18-byte buffer, then WriteHeader copies a worksheet record's flags, landscape bit,
 * first row and column, palette index and two margins into fixed offsets. The constructor
 * allocates the buffer that WriteHeader writes into.
 */
using System;
using System.Text;

internal class HeaderPacket2 : BiffRecord3
{

    internal HeaderPacket2(Session session)
        : base()
    {
        fwg(0x23E);
        fvx = session;
        fwc(18);

        buffer = new byte[18];
    }

    private void SetFirstRow(int row)
    {
        // Rows are capped at 65535 before the ushort cast, so 70000 is stored as 65535.
        if (row > 65535)
        {
            row = 65535;
        }
        System.Array.Copy(System.BitConverter.GetBytes((ushort)row), 0, buffer, 2, 2);
    }

    private void SetFirstColumn(int column)
    {
        // Only the low byte is kept, so column 300 is stored as 44.
        buffer[4] = (byte)column;
    }

    internal void WriteHeader(WorksheetRecord record)
    {
        System.Array.Copy(System.BitConverter.GetBytes(record.GetFlags()), 0, buffer, 0, 2);
        if (record.IsLandscape())
        {
            // The landscape bit is ORed in after the flags copy, so the copy does not overwrite
            // it.
            buffer[1] |= 8;
        }
        this.SetFirstRow(record.GetFirstRow());
        this.SetFirstColumn(record.GetFirstColumn());
        int num = record.GetPaletteIndex();
        // A palette index of -1 is written as 64.
        if (num == -1)
        {
            buffer[6] = 64;
        }
        else
        {
            this.buffer[6] = (byte)num;
        }
        System.Array.Copy(System.BitConverter.GetBytes(record.GetMargins()[1]), 0, this.buffer, 10, 2);
        System.Array.Copy(System.BitConverter.GetBytes(record.GetMargins()[0]), 0, this.buffer, 12, 2);
    }
}
