/*
 * Packs one filter into a 16-byte payload under code 47. It writes two-byte fields at offsets 0 to
 * 8, and optional bytes 10 and 11 from hry. Bytes 12 to 14 are flag bytes whose bits come from
 * hry, or from the format hsn when hry is null, and from hrz and the boolean fields. Byte 15 is
 * never written and stays zero.
 */
#region

using System;

#endregion

internal class FilterRecord : PacketBase
{
    internal FilterRecord()
    {
        hqq = 47;
    }

    internal void BuildHeader(Filter2 filter)
    {
        int num = 0;

        hqp = new byte[16];

        // When hrx is false, bytes 0 and 1 hold 0xFF 0xFF in place of hse.
        if (filter.hrx)
        {
            Array.Copy(BitConverter.GetBytes(filter.hse), 0, hqp, 0, 2);
        }
        else
        {
            hqp[0] = 0xff;
            hqp[1] = 0xff;
        }

        Array.Copy(BitConverter.GetBytes(filter.hsa), 0, hqp, 2, 2);

        // Values up to 4 are written unchanged, and larger ones are written one lower. So both 4
        // and 5 become 4, and 6 becomes 5.
        if (filter.hsb <= 4)
        {
            Array.Copy(BitConverter.GetBytes(filter.hsb), 0, hqp, 4, 2);
        }
        else
        {
            Array.Copy(BitConverter.GetBytes(filter.hsb - 1), 0, hqp, 4, 2);
        }

        Array.Copy(BitConverter.GetBytes(filter.hsc), 0, hqp, 6, 2);
        Array.Copy(BitConverter.GetBytes(filter.hsd), 0, hqp, 8, 2);

        num = 0;
        CellFormat7 format = filter.hsn;

        if (filter.hry == null)
        {
            // With no hry, bytes 10 and 11 stay zero. Byte 12 takes the alternate code in its low
            // bits, with the record type code shifted left by 3.
            num |= SpreadsheetRecordMapper.AltRecordTypeCode(format.anwn());
            num |= SpreadsheetRecordMapper.RecordTypeCode(format.anwm()) << 3;
            hqp[12] = (byte) num;
            num = 0;

            if (format.anwu())
            {
                num |= 1;
            }

            if (format.anwv() == ColorMode.Indexed)
            {
                num |= 4;
            }
            else if (format.anwv() == ColorMode.Rgb)
            {
                num |= 8;
            }
        }
        else
        {
            // The hry branch uses the same byte-12 layout, adds 0x40 for aolb, and also fills
            // bytes 10 and 11.
            hqp[10] = (byte) filter.hry.aola;
            hqp[11] = (byte) filter.hry.aolc;

            num |= SpreadsheetRecordMapper.AltRecordTypeCode(filter.hry.aolf);
            num |= SpreadsheetRecordMapper.RecordTypeCode(filter.hry.aolg) << 3;

            if (filter.hry.aolb)
            {
                num |= 0x40;
            }

            hqp[12] = (byte) num;
            num = 0;

            if (filter.hry.aold)
            {
                num |= 1;
            }

            if (filter.hry.aole == ColorMode.Indexed)
            {
                num |= 4;
            }
            else if (filter.hry.aole == ColorMode.Rgb)
            {
                num |= 8;
            }
        }

        // A null hrz sets 0x10, just as a true aavw does, so byte 13 can't tell those two cases
        // apart.
        if (filter.hrz == null)
        {
            num |= 0x10;
        }
        else
        {
            if (filter.hrz.aavw)
            {
                num |= 0x10;
            }

            if (filter.hrz.aavx)
            {
                num |= 0x20;
            }
        }

        hqp[13] = (byte) num;
        num = 0;

        // When hrx is true, the flags map straight to bits 1, 2, 4 and 0x20. Otherwise each bit
        // marks a false flag, and hsk (8) and hsj (0x10) are encoded only in that branch.
        if (filter.hrx)
        {
            if (filter.hsh)
            {
                num |= 1;
            }

            if (filter.hsi)
            {
                num |= 2;
            }

            if (filter.hsl)
            {
                num |= 4;
            }

            if (filter.hsm)
            {
                num |= 0x20;
            }
        }
        else
        {
            if (!filter.hsh)
            {
                num |= 1;
            }

            if (!filter.hsi)
            {
                num |= 2;
            }

            if (!filter.hsl)
            {
                num |= 4;
            }

            if (!filter.hsk)
            {
                num |= 8;
            }

            if (!filter.hsj)
            {
                num |= 0x10;
            }

            if (!filter.hsm)
            {
                num |= 0x20;
            }
        }

        hqp[14] = (byte) num;
    }
}
