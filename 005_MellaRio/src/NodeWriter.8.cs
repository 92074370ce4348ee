/*
 * Packs a row's fields into the buffer fyf at fixed byte offsets.
 */
using System;

internal partial class NodeWriter : BaseRecord
{
    internal NodeWriter()
    {
        fyn((short)520);
        fyj(16);
        fyf = new byte[fyi()];
    }

    internal void WriteNode(Row2 row)
    {
        // A positive ajbj() writes columns ajbw() through ajck()+1, one past the last; otherwise
        // both bounds are zero.
        if (row.ajbj() > 0)
        {
            WriteNodeFields(row, row.ajbw(), row.ajck() + 1);
        }
        else
        {
            WriteNodeFields(row, 0, 0);
        }
    }

    internal void WriteNodeFields(Row2 row, int firstColumn, int lastColumn)
    {
        Array.Copy(BitConverter.GetBytes((ushort)row.ajbd), 0, fyf, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)firstColumn), 0, fyf, 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)lastColumn), 0, fyf, 4, 2);
        Array.Copy(BitConverter.GetBytes(row.ajbz()), 0, fyf, 6, 2);
        int num = row.ajbr();
        // Moves bits 12-15 up to bits 28-31, keeping the low 12 bits of each half, so 0xF123
        // becomes 0xF0000123.
        num = (((num & 0xF000) << 16) | (num & 0x0FFF0FFF));
        Array.Copy(BitConverter.GetBytes(num), 0, fyf, 12, 4);
    }
}
