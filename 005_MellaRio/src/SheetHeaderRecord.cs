/*
 * Builds a record with id 0x0216 whose six option bytes carry a row and flag bits taken from the
 * context.
 */
using System;

internal class SheetHeaderRecord : BiffRecordBase
{
    internal SheetHeaderRecord(SheetContext3 link)
    {
        id = 0x0216;
        flagsOpt = new byte[6];
        // Only the first two bytes of the row's encoding are copied, and bytes 2, 3 and 5 stay
        // zero.
        Array.Copy(BitConverter.GetBytes(link.FirstRow()), 0, flagsOpt, 0, 2);
        if (link.IsRelative())
        {
            flagsOpt[4] |= 0x01;
        }
        if (link.IsWorkbook())
        {
            flagsOpt[4] |= 0x02;
        }
    }
}
