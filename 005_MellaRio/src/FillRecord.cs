/*
 * Fills a 12-byte record body that describes an area fill. Bytes 0-2 hold RGB, byte 4 a pattern
 * value, bytes 6-7 arey() or 0xFFFF for Hairline, byte 8 flag bits and byte 10 a palette index.
 * The constructor sets defaults and the Write*Fill methods overwrite fixed presets.
 * WriteFillRecord and WriteFillStyle derive the bytes from an ItemBase, turning colours into
 * indexes through the shared ColorMapper.
 */
using System;
using System.Drawing;

internal partial class FillRecord : RecordBase
{
    /// <summary>
    /// 调色板存储管理器。
    /// </summary>
    private ColorMapper colorMapper;
    /// <summary>
    /// Holds the last ItemBase passed to either derive method; each call replaces it.
    /// </summary>
    private ItemBase item;

    /// <summary>
    /// 中性类构造函数。
    /// </summary>
    internal FillRecord(CellPosition A_0, ColorMapper A_1)
    {
        colorMapper = A_1;
        fxp(4103);
        fxg = A_0;
        fxl(12);
        fxh = new Byte[12];

        fxh[6] = 0xFF;
        fxh[7] = 0xFF;
        fxh[8] = 0x09;
        fxh[10] = 0x4D;
    }


    internal void WriteGradientFill()
    {
        fxh[0] = 0x80;
        fxh[1] = 0x80;
        fxh[2] = 0x80;
        fxh[6] = 0;
        fxh[7] = 0;
        fxh[8] = 0;
        fxh[10] = 0x17;
    }

    internal void WriteHatchFill()
    {
        fxh[6] = 0;
        fxh[7] = 0;
        fxh[8] = 1;
        fxh[10] = 79;
    }

    internal void WriteSolidFill()
    {
        fxh[4] = 5;
        fxh[8] = 8;
        fxh[10] = 77;
    }

    internal void WriteClearFill()
    {
        fxh[8] = 0;
        fxh[10] = 0x4F;
    }

    internal void WriteFillRecord(ItemBase A_0, Int32 A_1)
    {
        item = A_0;
        // When arfj() is false, a fixed set of bytes is written and every colour and flag step
        // below is skipped.
        if (!item.arfj())
        {
            fxh[4] = 5;
            fxh[6] = 0xFF;
            fxh[7] = 0xFF;
            fxh[8] = 8;
            fxh[10] = 0x4D;
            return;
        }

        if (ColorCheck.afyi(item.arer()))
        {
            if (item.arfk())
            {
                fxh[0] = 0;
                fxh[1] = 0;
                fxh[2] = 0;
                fxh[10] = 0x4D;
                fxh[8] = 9;
            }
            else
            {
                // The automatic index cycles with A_1, so A_1 = 40 gives 72 % 56 = 16.
                fxh[10] = (Byte)((32 + A_1) % 56);
                fxh[8] = 0;
            }
        }
        else
        {
            Int32 LV_0 = colorMapper.rbj(item.arer());
            if (LV_0 == -1)
            {
                Color LV_1 = item.arer();
                LV_0 = colorMapper.rbj(LV_1.R, LV_1.G, LV_1.B);
            }
            // If both lookups return -1, the RGB bytes, the index and byte 8 keep whatever the
            // constructor or an earlier call left.
            if (LV_0 != -1)
            {
                fxh[0] = item.arer().R;
                fxh[1] = item.arer().G;
                fxh[2] = item.arer().B;
                fxh[10] = (Byte)LV_0;
                fxh[8] = 0;
            }
        }

        fxh[4] = (Byte)item.arex();
        if (item.arey() != FillType2.Hairline)
        {
            fxh[6] = (Byte)item.arey();
            fxh[7] = 0;
        }
        else
        {
            fxh[6] = 0xFF;
            fxh[7] = 0xFF;
        }

        // Bit 0 of byte 8 is set last from arfk(), on top of the flag value chosen above.
        if (item.arfk())
        {
            fxh[8] |= 0x1;
        }
        else
        {
            fxh[8] &= 0xFE;
        }
    }

    /// <summary>
    /// Works like WriteFillRecord but has no early return. A_1 forces byte 8 to 4 whenever a colour
    /// index is found, arfj() is false, or byte 4 ends up non-zero.
    /// </summary>
    internal void WriteFillStyle(ItemBase A_0, Boolean A_1)
    {
        item = A_0;

        if (ColorCheck.afyi(item.arer()))
        {
            fxh[0] = 0;
            fxh[1] = 0;
            fxh[2] = 0;
            fxh[10] = 0x4D;
            fxh[8] = 9;
        }
        else
        {
            System.Drawing.Color LV_2 = item.arer();
            Int32 LV_1 = colorMapper.rbj(LV_2);
            if (LV_1 == -1) LV_1 = colorMapper.rbj(LV_2.R, LV_2.G, LV_2.B);
            if (LV_1 != -1)
            {
                fxh[0] = item.arer().R;
                fxh[1] = item.arer().G;
                fxh[2] = item.arer().B;
                fxh[10] = (Byte)LV_1;
                fxh[8] &= (Byte)0x7;
                if (A_1)
                {
                    fxh[8] = 4;
                }
            }
        }

        fxh[4] = (Byte)item.arex();
        if (!item.arfj())
        {
            fxh[4] = 5;
            if (A_1)
            {
                fxh[8] = 4;
            }
        }
        if (fxh[4] != 0 && A_1)
        {
            fxh[8] = 4;
        }

        if (item.arey() != FillType2.Hairline)
        {
            fxh[6] = (Byte)item.arey();
            fxh[7] = 0;
        }
        else
        {
            fxh[6] = 0xFF;
            fxh[7] = 0xFF;
        }

        // This runs after the A_1 overrides, so A_1 = true with arfk() true ends as 4 | 1 = 5.
        if (item.arfk())
        {
            fxh[8] |= 0x1;
        }
        else
        {
            fxh[8] &= 0xFE;
        }
    }

    internal void WriteNoFill()
    {
        fxh[8] = 0;
    }
}
