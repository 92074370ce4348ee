/*
 * Builds a 16-byte record body from a CellRange7's bounds. WriteRange picks the bounds and
 * WriteRangeBounds encodes them.
 */
using System;
using System.Text;


internal class RowColRecord : RecordBase
{
    /// <summary>
    /// 中性类构造函数。
    /// </summary>
    internal RowColRecord()
    {
        fxp(520);

        fxl(16);

        fxh = new Byte[fxk()];
    }

    internal void WriteRange(CellRange7 A_0)
    {
        if (A_0.akbu() > 0)
        {
            // The upper bound is stored one past akcu(). When akbu() is not positive, both bounds
            // are 0.
            WriteRangeBounds(A_0, A_0.akct(), A_0.akcu() + 1);
        }
        else
        {
            WriteRangeBounds(A_0, 0, 0);
        }
    }

    internal void WriteRangeBounds(CellRange7 A_0, Int32 A_1, Int32 A_2)
    {
        Array.Copy(BitConverter.GetBytes((UInt16)(A_0.akbo)), 0, fxh, 0, 2);
        Array.Copy(BitConverter.GetBytes((UInt16)A_1), 0, fxh, 2, 2);
        Array.Copy(BitConverter.GetBytes((UInt16)A_2), 0, fxh, 4, 2);
        Array.Copy(BitConverter.GetBytes(A_0.akbx()), 0, fxh, 6, 2);
        Int32 LV_0 = A_0.akce();
        // Moves bits 12-15 up to 28-31 and drops the original top four bits, so 0x00012345 becomes
        // 0x20010345.
        LV_0 = (LV_0 & 0x0F000) << 16 | (LV_0 & 0x0FFF0FFF);
        Array.Copy(BitConverter.GetBytes(LV_0), 0, fxh, 12, 4);
    }
}
