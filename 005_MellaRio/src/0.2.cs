/*
 * Two writers fill fixed-layout byte payloads in the inherited eok array. PageWriter starts from a
 * 20-byte default. WriteCell overlays foreground, background, pattern and weight fields from a
 * CellSource, turning colors into indices through the shared PaletteMapper. Bits OR-ed into byte
 * 10 by one WriteCell call stay set for later calls. FormatRecordWriter instead rebuilds its
 * payload on every WriteFormat call, packing a first/last pair, a scaled size, a format index and
 * two flag bytes.
 */
using System;
using System.Drawing;
internal partial class PageWriter : PacketBase
{
    /// <summary>
    /// Used for both foreground and background lookups, so both sides resolve colors the same way.
    /// </summary>
    private PaletteMapper palette;
    internal PageWriter(SheetContext2 context, PaletteMapper palette)
    {
        this.eos(4105);
        this.eoj = context;
        this.palette = palette;
        this.eoo(20);
        // Default payload: bit 0 of byte 10 set, both color index bytes at 77, and byte 16 at 60,
        // the value SetWeight(3) would write.
        this.eok = new byte[20];
        this.eok[10] = 1;
        this.eok[12] = 77;
        this.eok[14] = 77;
        this.eok[16] = 60;
    }
    internal void WriteCell(CellSource source, int index)
    {
        // A zero pattern writes nothing, leaving the payload as the constructor or an earlier call
        // left it.
        if (source.advf() == 0)
        {
            return;
        }
        // Only bit 0 of byte 10 is cleared here; bits 32 and 16 set by earlier calls remain.
        this.eok[10] &= 254;
        switch ((int)source.advl())
        {
            case 0:
            {
                // Mode 0 derives the index from the position, wrapping at 56: index 30 gives (32 +
                // 30) % 56 = 6.
                this.eok[12] = (byte)((32 + index) % 56);
                break;
            }
            case 1:
            {
                this.eok[10] |= 32;
                break;
            }
            case 2:
            {
                // Colors for which FormatChecker.adly is true are skipped, keeping the previous
                // bytes 0-2 and 12.
                if (!FormatChecker.adly(source.advk()))
                {
                    int colorIndex = this.palette.pgx(source.advk());
                    this.SetForegroundColor(source.advk(), colorIndex);
                }
                break;
            }
        }
        switch ((int)source.advn())
        {
            case 0:
            {
                this.eok[14] = (byte)((32 + index) % 56);
                break;
            }
            case 1:
            {
                this.eok[10] |= 16;
                break;
            }
            case 2:
            {
                if (!FormatChecker.adly(source.advm()))
                {
                    int colorIndex = this.palette.pgx(source.advm());
                    this.SetBackgroundColor(source.advm(), colorIndex);
                }
                break;
            }
        }
        this.SetPattern(source.advf());
        this.SetWeight(source.advh());
    }
    private void SetForegroundColor(Color color, int colorIndex)
    {
        // A -1 from the color lookup triggers a second lookup by the RGB components.
        if (colorIndex == -1)
        {
            colorIndex = this.palette.pgx((int)color.R, (int)color.G, (int)color.B);
        }
        // RGB goes to bytes 0-2 and the index to byte 12; an index above 255 keeps only its low
        // byte.
        this.eok[0] = color.R;
        this.eok[1] = color.G;
        this.eok[2] = color.B;
        this.eok[12] = (byte)colorIndex;
    }
    private void SetBackgroundColor(Color color, int colorIndex)
    {
        if (colorIndex == -1)
        {
            colorIndex = this.palette.pgx((int)color.R, (int)color.G, (int)color.B);
        }
        this.eok[4] = color.R;
        this.eok[5] = color.G;
        this.eok[6] = color.B;
        this.eok[14] = (byte)colorIndex;
    }
    private void SetWeight(int weight)
    {
        // Stores weight times 20 as two bytes in host byte order, e.g. weight 12 gives 240;
        // products above 65535 keep only their low 16 bits.
        Array.Copy(BitConverter.GetBytes(weight * 20), 0, this.eok, 16, 2);
    }
    private void SetPattern(Region2 pattern)
    {
        // Codes 0 and 3 share value 2, and codes outside 0-10 leave byte 8 unchanged.
        switch ((int)pattern)
        {
            case 0 :
            case 3 :
            {
                this.eok[8] = 2;
                return;
            }
            case 1 :
            {
                this.eok[8] = 8;
                return;
            }
            case 2 :
            {
                this.eok[8] = 7;
                return;
            }
            case 4 :
            {
                this.eok[8] = 6;
                return;
            }
            case 5 :
            {
                this.eok[8] = 0;
                return;
            }
            case 6 :
            {
                this.eok[8] = 9;
                return;
            }
            case 7 :
            {
                this.eok[8] = 1;
                return;
            }
            case 8 :
            {
                this.eok[8] = 5;
                return;
            }
            case 9 :
            {
                this.eok[8] = 3;
                return;
            }
            case 10 :
            {
                this.eok[8] = 4;
                return;
            }
        }
    }
}
internal class FormatRecordWriter : PacketBase
{
    internal FormatRecordWriter()
    {
        this.eos(125);
        this.eoo(12);
    }
    internal void WriteFormat(CellValue value, int unused, int offset, int first, int last)
    {
        // A fresh array on each call, so nothing carries over between calls.
        this.eok = new byte[this.eon()];
        Array.Copy(BitConverter.GetBytes(first), 0, this.eok, 0, 2);
        Array.Copy(BitConverter.GetBytes(last), 0, this.eok, 2, 2);
        double size = value.vod();
        if (size > 255.0)
        {
            size = 255.0;
        }
        ushort scaled;
        // Below 1.0 the offset is scaled with the size: 0.5 with offset 20 gives 0.5 * 276 + 0.5 =
        // 138.5, stored as 138; from 1.0 up it is added once: 10 with offset 0 gives 2560.
        if (size < 1.0)
        {
            scaled = (ushort)(size * (256.0 + (double)offset) + 0.5);
        }
        else
        {
            scaled = (ushort)(size * 256.0 + (double)offset + 0.5);
        }
        Array.Copy(BitConverter.GetBytes(scaled), 0, this.eok, 4, 2);
        int formatIndex;
        // A -1 from voi selects the default format index 15.
        if (value.voi() != -1)
        {
            formatIndex = value.voi();
        }
        else
        {
            formatIndex = 15;
        }
        Array.Copy(BitConverter.GetBytes(formatIndex), 0, this.eok, 6, 2);
        // Bit 2 is always set; bit 1 follows voj and bit 4 follows von.
        byte flags = 2;
        if (value.voj())
        {
            flags |= 1;
        }
        if (value.von())
        {
            flags |= 4;
        }
        this.eok[8] = flags;
        // Byte 9 starts from vog's value, with bit 16 added when vom is true.
        byte options = value.vog();
        if (value.vom())
        {
            options |= 16;
        }
        this.eok[9] = options;
    }
}
