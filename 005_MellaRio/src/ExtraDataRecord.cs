/*
 * Builds an 18-byte record body from a CellFormat7. WriteExtraData stores bbci() at bytes 10-13
 * and a count of property sets that hold a range at bytes 14-17.
 */
using System;
using System.Text;

internal class ExtraDataRecord : RecordBase
{
    /// <summary>
    /// 中性类构造函数。
    /// </summary>
    internal ExtraDataRecord()
    {
        fxp(434);

        fxl(18);
        fxh = new Byte[18];
        fxh[0] = 4;
        for (Int32 LV_0 = 10; LV_0 < 14; LV_0++)
        {
            fxh[LV_0] = 255;
        }
    }

    internal Boolean WriteExtraData(CellFormat7 A_0)
    {
        Int32 LV_0 = 0;

        for (Int32 LV_1 = 0; LV_1 < A_0.Count; LV_1++)
        {
            PropertySet LV_2 = A_0.bbci(LV_1);
            // Sets for which kdi() holds are skipped. The break counts each remaining set once,
            // however many CellRange4 items it holds.
            if (LV_2.kdi()) continue;
            for (Int32 LV_3 = 0; LV_3 < LV_2.kec().Count; LV_3++)
            {
                Object LV_4 = LV_2.kec()[LV_3];
                if (LV_4 is CellRange4)
                {
                    LV_0++;
                    break;
                }
            }
        }
        Array.Copy(BitConverter.GetBytes(A_0.bbci()), 0, fxh, 10, 4);
        // With no matching set the method returns false, and bytes 14-17 stay zero.
        if (LV_0 == 0) return false;

        Array.Copy(BitConverter.GetBytes(LV_0), 0, fxh, 14, 4);
        return true;
    }
}
