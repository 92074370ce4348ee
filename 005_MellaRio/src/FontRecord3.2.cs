/*
 * Builds a font-flag record body from a Workbook3. Attribute values are read through
 * ValueFormatter.anhc and turned into bits in bytes 0-1. A 32-bit value is stored at offset 4, and
 * a string from afnh().tbq() is written from offset 8. The buffer is recreated on each call.
 */
using System;
using System.Text;

internal partial class FontRecord3 : BiffRecordBase
{

    internal FontRecord3()
    {
        hsc = 153;
    }

    internal void WriteFontFlags(Workbook3 A_0)
    {
        Int32 LV_f = 0;
        Int32 LV_b = 0;
        Int32 LV_c = 0;
        Int32 LV_d = 0;
        Int32 LV_e = 0;

        // Missing attributes stay zero, except LV_f, which falls back to 124226 here and also when
        // afmk is null.
        FontAttributes LS_0;
        if (A_0.afmk != null)
        {
            LS_0 = A_0.afmk.huo;
            if (LS_0.pfc != null)
            {
                LV_f = ValueFormatter.anhc(LS_0.pfc);
            }
            else
            {
                LV_f = 124226;
            }
            if (LS_0.pfd != null)
            {
                LV_b = ValueFormatter.anhc(LS_0.pfd);
            }
            if (LS_0.pfe != null)
            {
                LV_c = ValueFormatter.anhc(LS_0.pfe);
            }
            if (LS_0.pff != null && TextHelper2.bbis(LS_0.pff))
            {
                LV_d = ValueFormatter.anhc(LS_0.pff);
            }
            if (LS_0.pfg != null)
            {
                LV_e = ValueFormatter.anhc(LS_0.pfg);
            }
        }
        else
        {
            LV_f = 124226;
        }

        Int32 LV_g = 8;
        if (A_0.afnh().tbq() != null)
        {
            // The size is 8 fixed bytes, plus 4, plus 2 per character: a 5-character string gives
            // 22 bytes, and a null string gives 12.
            LV_g += 4 + (A_0.afnh().tbq().Length * 2);
        }
        else
        {
            LV_g += 4;
        }
        hsb = new Byte[LV_g];
        hsb[0] = 0x20;
        if (A_0.afmz().zpp())
        {
            hsb[0] |= 0x01;
        }
        if (LV_b == 1)
        {
            hsb[0] |= 0x08;
        }
        if (LV_c == 1)
        {
            hsb[1] |= 0x04;
        }
        if (LV_e == 1)
        {
            hsb[1] |= 0x08;
        }
        // An LV_d of 2 sets bit 0 of byte 1 and an LV_d of 1 sets bit 7 of byte 0; any other value
        // sets neither.
        if (LV_d == 2)
        {
            hsb[1] |= 0x01;
        }
        else if (LV_d == 1)
        {
            hsb[0] |= 0x80;
        }
        hsb[2] = 0x01;

        Array.Copy(BitConverter.GetBytes(LV_f), 0, hsb, 4, 4);
        if (A_0.afnh().tbq() != null)
        {
            Int32 LV_h = 8;
            BinaryHelper2.avfw(hsb, ref LV_h, A_0.afnh().tbq());
        }
    }
}
