/*
 * Builds a byte record from a SheetModel, putting a value from lkh() at offsets 12–13 and flag
 * bits at offset 14.
 */
using System;
using System.Text;

internal class GzipHeaderWriter : BaseRecord
{
    internal GzipHeaderWriter()
    {
        fyn(0x88b);
    }

    internal void WriteHeader(SheetModel A_0)
    {
        fyj(0x00000010);
        this.fyf = new byte[this.fyi()];
        this.fyf[0] = 0x8b;
        this.fyf[1] = 0x08;
        if (A_0.lkh() != null)
        {
            // Only element 2 is used, cast to 16 bits and written in BitConverter's byte order.
            byte[] tmpArray = BitConverter.GetBytes((UInt16)A_0.lkh()[2]);
            for (int i = 0; i < 2; i++)
            {
                this.fyf[12 + i] = tmpArray[i];
            }
        }
        else
        {
            this.fyf[12] = 0x64;
        }
        // Manual calculation adds 0x01 and lkl() adds 0x02, so both give 0x43.
        this.fyf[14] = 0x40;

        if (A_0.lkj() == CalcMode.Manual)
        {
            this.fyf[14] |= 0x01;
        }

        if (A_0.lkl() == true)
        {
            this.fyf[14] |= 0x02;
        }
    }
}
