/*
 * Packs a header into a byte buffer as consecutive 4-byte integers: an optional column index, then
 * an id looked up by slot, then an error index.
 */
using System;
using System.Collections;

internal class HandshakeBuilder : BiffRecordBase
{
    internal HandshakeBuilder() { }

    internal void BuildHeader(bool includeColumn, Cell5 cell, Hashtable slotIds)
    {
        int offset = 0;
        // With a column the buffer is 12 bytes (column, id, error); without it, 8 bytes (id,
        // error).
        if (includeColumn)
        {
            hsc = 7;
            hsb = new byte[12];
            Array.Copy(BitConverter.GetBytes(cell.ColumnIndex()), 0, hsb, 0, 4);
            offset = 4;
        }
        else
        {
            hsc = 18;
            hsb = new byte[8];
        }
        // A slot missing from the table yields null, and unboxing it to int throws.
        int charID = (int)slotIds[cell.ComputeSlot()];
        Array.Copy(BitConverter.GetBytes(charID), 0, hsb, offset, 4);
        offset += 4;
        Array.Copy(BitConverter.GetBytes(cell.GetErrorIndex()), 0, hsb, offset, 4);
    }
}
