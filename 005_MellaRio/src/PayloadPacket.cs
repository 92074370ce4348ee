/*
 * Wraps a CellFormat4 in record 426: atys writes addn at offset 0, and the addp bytes follow from
 * offset 17.
 */
using System;

internal class PayloadPacket : RecordBase 
{
    #region Constructors

    internal PayloadPacket(CellFormat4 A_0) 
        {
            hqv = 426;
            int length = A_0.addp().Length;
            hqu = new Byte[17 + length];
            BiffStringWriter.atys(A_0.addn(), hqu, 0);
            Array.Copy(A_0.addp(), 0, hqu, 17, length);
        }
    #endregion 
}
