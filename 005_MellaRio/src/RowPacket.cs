/*
 * Packs a cell's settings into an 18-byte payload under type code 4194. It holds 16-bit values at
 * offsets 0, 2, 4, 8 and 14, one-byte codes at 6, 10 and 12, and a bit mask in byte 16 that is
 * adjusted as each part is filled in. The values at 0 and 2 go through ConvertValue, which can
 * turn dates or date serials into year or month counts from a 1900 or 1904 base.
 */
using System;
using System.Text;

internal class RowPacket : PacketBase
{
    internal RowPacket(CellData A_0)
    {
        fye((short)4194);
        fya(18);
        fxw = new byte[18];
        // Bytes 4 and 8 default to 1 and are overwritten when txt() or txr() is false.
        fxw[4] = 1;
        fxw[8] = 1;
        // 239 sets every bit except 16. Example: a const_2 type with tyy() true, only txm() false,
        // tyi() not const_2 and twe false gives 239|16 = 255, then &254 and &127, ending at 126.
        fxw[16] = 239;
        // flag selects the 1904 rather than the 1900 base in every conversion below.
        bool flag = A_0.txg().rov().tcn().afnp().zqe();
        bool flag2 = false;
        if (A_0.tyr() == DataType3.const_2)
        {
            fxw[16] |= 16;
            if (!A_0.tyy())
            {
                fxw[16] &= 223;
                // flag2 is true only for a const_2 type with tyy() false and tyx() other than
                // const_0; only then are values turned into year or month counts.
                flag2 = (A_0.tyx() != IndexClass.const_0);
            }
            switch (A_0.tyx())
            {
            case IndexClass.const_2:
                fxw[12] = 2;
                break;
            case IndexClass.const_1:
                fxw[12] = 1;
                break;
            }
        }
        if (!A_0.txt())
        {
            fxw[16] &= 251;
            if (A_0.tyr() == DataType3.const_2 || A_0.tyr() == DataType3.const_0)
            {
                switch (A_0.tyz())
                {
                case IndexClass.const_2:
                    fxw[6] = 2;
                    break;
                case IndexClass.const_1:
                    fxw[6] = 1;
                    break;
                }
            }
            Array.Copy(BitConverter.GetBytes((ushort)A_0.txx()), 0, fxw, 4, 2);
        }
        if (!A_0.txr())
        {
            fxw[16] &= 247;
            if (A_0.tyr() == DataType3.const_2 || A_0.tyr() == DataType3.const_0)
            {
                switch (A_0.tza())
                {
                case IndexClass.const_2:
                    fxw[10] = 2;
                    break;
                case IndexClass.const_1:
                    fxw[10] = 1;
                    break;
                }
            }
            Array.Copy(BitConverter.GetBytes((ushort)A_0.txz()), 0, fxw, 8, 2);
        }
        if (!A_0.txm())
        {
            fxw[16] &= 254;
            double val2 = ConvertValue(A_0.txp(), flag2, A_0.tyx(), flag);
            // The converted double is cast to ushort, dropping any fractional part.
            Array.Copy(BitConverter.GetBytes((ushort)val2), 0, fxw, 0, 2);
        }
        if (!A_0.txu())
        {
            fxw[16] &= 253;
            double val = ConvertValue(A_0.txv(), flag2, A_0.tyx(), flag);
            Array.Copy(BitConverter.GetBytes((ushort)val), 0, fxw, 2, 2);
        }
        // Only const_0 types keep bit 128.
        if (A_0.tyr() != DataType3.const_0)
        {
            fxw[16] &= 127;
        }
        if (A_0.tyi() == ValueKind5.const_2)
        {
            fxw[16] &= 191;
            Array.Copy(BitConverter.GetBytes((ushort)A_0.tyg()), 0, fxw, 14, 2);
        }
        if (A_0.twe)
        {
            fxw[16] |= 64;
        }
    }

    /// <summary>
    /// Non-double inputs are unboxed as DateTime, so any other type throws InvalidCastException.
    /// </summary>
    internal double ConvertValue(object A_0, bool A_1, IndexClass A_2, bool A_3)
    {
        double result;
        if (A_1)
        {
            if (A_0 is double)
            {
                result = ConvertDouble((double)A_0, A_2, A_3);
            }
            else
            {
                result = ConvertDate((DateTime)A_0, A_2, A_3);
            }
        }
        else if (A_0 is double)
        {
            result = (double)A_0;
        }
        else
        {
            result = DateConverter.avft((DateTime)A_0, A_3);
        }
        return result;
    }

    internal double ConvertDate(DateTime A_0, IndexClass A_1, bool A_2)
    {
        double result;
        switch (A_1)
        {
        case IndexClass.const_2:
            // Example with the 1900 base: March 2023 gives 123 for const_2, and 123×12 + 2 = 1478
            // for const_1, a month count from January of the base year.
            result = A_0.Year - (A_2 ? 1904 : 1900);
            break;
        case IndexClass.const_1:
            result = (A_0.Year - (A_2 ? 1904 : 1900)) * 12 + A_0.Month - 1;
            break;
        default:
            result = DateConverter.avft(A_0, A_2);
            break;
        }
        return result;
    }

    internal double ConvertDouble(double A_0, IndexClass A_1, bool A_2)
    {
        double result;
        switch (A_1)
        {
        case IndexClass.const_2:
            {
                // The serial number becomes a date first, and then years or months are counted as
                // in ConvertDate; other index classes pass the number through unchanged.
                DateTime dateTime = DateConverter.avft(A_0, A_2);
                result = dateTime.Year - (A_2 ? 1904 : 1900);
                break;
            }
        case IndexClass.const_1:
            {
                DateTime dateTime2 = DateConverter.avft(A_0, A_2);
                result = (dateTime2.Year - (A_2 ? 1904 : 1900)) * 12 + dateTime2.Month - 1;
                break;
            }
        default:
            result = A_0;
            break;
        }
        return result;
    }
}
