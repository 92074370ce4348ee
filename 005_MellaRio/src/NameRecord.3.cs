/*
 * Builds a record body from a 20-byte header followed by the UTF-16 text of atss() and then
 * atst(). Each string's length is stored as one byte, at offsets 16 and 18.
 */
using System;
using System.Text;

internal class NameRecord : RecordBase
{
    /// <summary>
    /// 中性类构造函数。
    /// </summary>
    internal NameRecord(CellRangeList A_0)
    {
        fxp(2190);

        fxl(0x14);
        if (A_0.atss() != null)
        {
            fxl((short)((fxk() + (A_0.atss().Length * 2))));
        }
        if (A_0.atst() != null)
        {
            fxl((short)((fxk() + (A_0.atst().Length * 2))));
        }

        fxh = new Byte[fxk()];
        fxh[0] = 0x8E;
        fxh[1] = 0x08;
        fxh[12] = 0x91;

        // For example, "AB" and "C" give 26 bytes, with the text at bytes 20-23 and 24-25. Lengths
        // above 255 wrap in the byte cast.
        int LV_0 = 0x14;
        if (A_0.atss() != null)
        {
            fxh[16] = (Byte)(A_0.atss().Length);
            Byte[] LV_1 = Encoding.Unicode.GetBytes(A_0.atss());
            Array.Copy(LV_1, 0, fxh, LV_0, LV_1.Length);
            LV_0 += LV_1.Length;
        }

        if (A_0.atst() != null)
        {
            fxh[18] = (Byte)(A_0.atst().Length);
            Byte[] LV_1 = Encoding.Unicode.GetBytes(A_0.atst());
            Array.Copy(LV_1, 0, fxh, LV_0, LV_1.Length);
            LV_0 += LV_1.Length;
        }
    }
}
