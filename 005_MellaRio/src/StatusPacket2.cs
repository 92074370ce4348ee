/*
 * Fills a 16-byte payload for a kind-47 record from one cell. Bytes 0-9 hold five two-byte values.
 * Bytes 10-11 are written only when huu is present. Bytes 12-14 are bit fields, and byte 15 is
 * never written. Byte 12 and bits 0-3 of byte 13 come from huu when it is set, otherwise from the
 * style hvj. Byte 13's upper bits come from huv, and hut decides whether byte 14 stores its
 * booleans as they are or inverted. Each call replaces the earlier payload.
 */
using System;
internal class StatusPacket2 : SerializableRecord
{
    internal StatusPacket2()
    {
        this.Kind = 47;
    }
    internal void WriteCell(CellRecord13 cell)
    {
        this.Payload = new byte[16];
        // When hut is false, bytes 0-1 get 0xFFFF instead of hva.
        if (cell.hut)
        {
            Array.Copy(BitConverter.GetBytes(cell.hva), 0, this.Payload, 0, 2);
        }
        else
        {
            this.Payload[0] = 255;
            this.Payload[1] = 255;
        }
        Array.Copy(BitConverter.GetBytes(cell.huw), 0, this.Payload, 2, 2);
        // Values above 4 are stored one lower, e.g. 6 becomes 5, so stored 4 can come from 4 or 5.
        if (cell.hux <= 4)
        {
            Array.Copy(BitConverter.GetBytes(cell.hux), 0, this.Payload, 4, 2);
        }
        else
        {
            Array.Copy(BitConverter.GetBytes(cell.hux - 1), 0, this.Payload, 4, 2);
        }
        Array.Copy(BitConverter.GetBytes(cell.huy), 0, this.Payload, 6, 2);
        Array.Copy(BitConverter.GetBytes(cell.huz), 0, this.Payload, 8, 2);
        int flags = 0;
        CellStyle2 style = cell.hvj;
        if (cell.huu == null)
        {
            LineStyle3 first = style.apdk();
            LineStyle3 second = style.apdj();
            // The first style value fills the low bits, and the second is shifted three bits left
            // to sit above it.
            flags |= NumericHelper.bblz(first);
            flags |= NumericHelper.bbma(second) << 3;
            this.Payload[12] = (byte)flags;
            flags = 0;
            if (style.apcu())
            {
                flags |= 1;
            }
            // Protection kind 1 sets bit 2 and kind 2 sets bit 3; any other kind sets neither.
            if (style.apdt() == (ProtectionKind)1)
            {
                flags |= 4;
            }
            else if (style.apdt() == (ProtectionKind)2)
            {
                flags |= 8;
            }
        }
        else
        {
            this.Payload[10] = (byte)cell.huu.aprw;
            this.Payload[11] = (byte)cell.huu.apry;
            flags |= NumericHelper.bblz(cell.huu.apsb);
            flags |= NumericHelper.bbma(cell.huu.apsc) << 3;
            if (cell.huu.aprx)
            {
                // Bit 6 of byte 12 can only come from huu; the style branch never sets it.
                flags |= 64;
            }
            this.Payload[12] = (byte)flags;
            flags = 0;
            if (cell.huu.aprz)
            {
                flags |= 1;
            }
            if (cell.huu.apsa == (ProtectionKind)1)
            {
                flags |= 4;
            }
            else if (cell.huu.apsa == (ProtectionKind)2)
            {
                flags |= 8;
            }
        }
        // A null huv sets bit 4, the same as absx being true.
        if (cell.huv == null)
        {
            flags |= 16;
        }
        else
        {
            if (cell.huv.absx)
            {
                flags |= 16;
            }
            if (cell.huv.absy)
            {
                flags |= 32;
            }
        }
        // Byte 13 combines the bits from the huu-or-style branch with the huv bits.
        this.Payload[13] = (byte)flags;
        flags = 0;
        if (cell.hut)
        {
            if (cell.hvd)
            {
                flags |= 1;
            }
            if (cell.hve)
            {
                flags |= 2;
            }
            if (cell.hvh)
            {
                flags |= 4;
            }
            if (cell.hvi)
            {
                flags |= 32;
            }
        }
        else
        {
            // Inverted storage: each bit is set when its flag is false. This branch also covers
            // hvg and hvf as bits 3 and 4, which the hut branch omits.
            if (!cell.hvd)
            {
                flags |= 1;
            }
            if (!cell.hve)
            {
                flags |= 2;
            }
            if (!cell.hvh)
            {
                flags |= 4;
            }
            if (!cell.hvg)
            {
                flags |= 8;
            }
            if (!cell.hvf)
            {
                flags |= 16;
            }
            if (!cell.hvi)
            {
                flags |= 32;
            }
        }
        this.Payload[14] = (byte)flags;
    }
}
