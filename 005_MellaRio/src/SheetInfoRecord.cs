/*
 * Builds a 24-byte record for one cell, writing its mapped kind code, row and column as four-byte
 * values at offsets 12, 16 and 20.
 */
using System;

internal partial class SheetInfoRecord : PacketBase
{
    internal SheetInfoRecord(CellInfo cell)
    {
        SetRecordType((short)2192);
        SetLength(24);

        data = new byte[(int)GetLength()];
        data[0] = 144;
        data[1] = 8;

        Array.Copy(BitConverter.GetBytes(TypeMapper.ToKindCode(cell.GetKind())), 0, data, 12, 4);
        Array.Copy(BitConverter.GetBytes(cell.GetRow()), 0, data, 16, 4);
        Array.Copy(BitConverter.GetBytes(cell.Column), 0, data, 20, 4);
    }
}
