/*
 * Serializes a list of cell ranges into a record body: the constructor sets the record id through
 * fvv, and WriteRanges sizes and fills fvn with fixed header bytes, the range count, four 16-bit
 * bounds per range and azqn.
 */
using System;

internal class CellRangeRecord : BiffRecord4
{
    internal CellRangeRecord()
    {
        fvv((short)0x868);
    }

    internal void WriteRanges(RangeCollection ranges)
    {
        // The size is 31 fixed bytes plus 8 per range; for two ranges that is 47, with ranges at
        // offsets 27 to 42 and azqn at 43.
        fvr((short)(ranges.azqm.Count * 8 + 0x1f));
        fvn = new byte[fvq()];
        int offset = 0;
        fvn[offset] = 104;
        fvn[offset + 1] = 8;
        offset += 0xc;
        fvn[offset] = 3;
        offset += 7;
        Array.Copy(BitConverter.GetBytes(ranges.azqm.Count), 0, fvn, offset, 2);
        offset += 2;
        fvn[offset] = 4;
        offset += 6;

        foreach (RangeBounds bounds in ranges.azqm)
        {
            Array.Copy(BitConverter.GetBytes(bounds.adch), 0, fvn, offset, 2);
            Array.Copy(BitConverter.GetBytes(bounds.adci), 0, fvn, offset + 2, 2);
            Array.Copy(BitConverter.GetBytes(bounds.adcj), 0, fvn, offset + 4, 2);
            Array.Copy(BitConverter.GetBytes(bounds.adck), 0, fvn, offset + 6, 2);
            offset += 8;
        }

        Array.Copy(BitConverter.GetBytes(ranges.azqn), 0, fvn, offset, 2);
        offset += 4;
    }
}
