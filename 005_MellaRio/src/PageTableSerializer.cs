/*
 * Encodes a PageTable into hqu: byte 1, the vbw string via atys, a 4-byte entry count, then per
 * entry a 2-byte column index and the 2-byte position of its color in the workbook's std list;
 * with no vcd list, one entry is written from vcb at column 0.
 */
using System;

internal class PageTableSerializer : RecordBase 
{
    #region Constructors

    internal PageTableSerializer() 
        {
            hqv = 637;
        }
    #endregion 

    #region Methods

    internal void Serialize(PageTable A_0, Workbook3 A_1)
    {
        int i = 0;
        int j = 0;

        if (A_0.vcd() != null)
        {
            i = A_0.vcd().Count;
        }
        else
        {
            i = 1;
        }

        if (A_0.vbw() != null)
        {
            // Size is 5 + 2 per vbw character + 4 for the count + 4 per entry; e.g. a 3-character
            // vbw with 2 entries gives 5+6+4+8 = 23 bytes.
            hqu = new Byte[5 + (A_0.vbw().Length * 2) + 4 + (i * 4)];
        }
        else
        {
            hqu = new Byte[5 + 4 + (i * 4)];
        }

        hqu[0] = 1;
        j = 1;
        BiffStringWriter.atys(hqu, ref j, A_0.vbw());

        Array.Copy(BitConverter.GetBytes(i), 0, hqu, j, 4);
        j += 4;

        if (A_0.vcd() == null)
        {
            int columnIndex = 0;
            int colorState = A_0.vcb();
            // Only the first 2 of the int's 4 bytes are copied, the low-order ones on
            // little-endian platforms.
            Array.Copy(BitConverter.GetBytes(columnIndex), 0, hqu, j, 2);
            j += 2;

            int color = FindColorIndex(colorState, A_1.aenb());
            Array.Copy(BitConverter.GetBytes(color), 0, hqu, j, 2);
            j += 2;
        }
        else
        {
            for (int k = 0; k < i; k++)
            {
                HyperlinkRecord colorItem = (HyperlinkRecord) A_0.vcd()[k];

                int columnIndex = colorItem.alhj();
                int RGB = colorItem.alhk().wvb();

                int color = FindColorIndex(RGB, A_1.aenb());
                Array.Copy(BitConverter.GetBytes(columnIndex), 0, hqu, j, 2);
                j += 2;

                Array.Copy(BitConverter.GetBytes(color), 0, hqu, j, 2);
                j += 2;
            }
        }

	}

    /// <summary>
    /// Returns the first position in std whose wvb equals A_0, or -1 if none matches.
    /// </summary>
    private int FindColorIndex(int A_0, Workbook2 A_1)
    {
        for (int i = 0; i < A_1.std().Count; i++)
        {
            Canvas color = (Canvas) A_1.std()[i];
            if (A_0 == color.wvb())
            {
                return i ;
            }
        }
        return -1;
    }
    #endregion 

}
