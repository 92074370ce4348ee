/*
 * Keeps a 12-byte colour-and-flag buffer. The constructor presets it, and the short methods each
 * overwrite a fixed set of bytes. WritePixelData and WriteFrame fill it from an AttributeRecord.
 * They look the colour up in the palette, first as a Color and then by its RGB parts. On a match
 * they copy R, G, B to bytes 0-2 and the found index to byte 10. Byte 8 is a bit field whose bit 0
 * ends up mirroring argw() in both methods.
 */
using System.Drawing;
internal class SpritePacket : PacketBase
{
    /// <summary>
    /// Palette supplied at construction and used only for the colour-index lookups.
    /// </summary>
    private ColorPalette palette;
    /// <summary>
    /// Last record passed to WritePixelData or WriteFrame; each call replaces it.
    /// </summary>
    private AttributeRecord record;
    internal SpritePacket(BlockKind3 kind, ColorPalette palette)
    {
        this.palette = palette;
        this.fyz(4103);
        this.fyq = kind;
        this.fyv(12);
        this.fyr = new byte[12];
        this.fyr[6] = 255;
        this.fyr[7] = 255;
        this.fyr[8] = 9;
        this.fyr[10] = 77;
    }
    /// <summary>
    /// Sets grey RGB bytes and clears bytes 6-8, leaving bytes 3, 4, 5, 9 and 11 as they were.
    /// </summary>
    internal void ClearFlags()
    {
        this.fyr[0] = 128;
        this.fyr[1] = 128;
        this.fyr[2] = 128;
        this.fyr[6] = 0;
        this.fyr[7] = 0;
        this.fyr[8] = 0;
        this.fyr[10] = 23;
    }
    internal void SetMode()
    {
        this.fyr[6] = 0;
        this.fyr[7] = 0;
        this.fyr[8] = 1;
        this.fyr[10] = 79;
    }
    internal void ApplyDefaults()
    {
        this.fyr[4] = 5;
        this.fyr[8] = 8;
        this.fyr[10] = 77;
    }
    internal void ClearMask()
    {
        this.fyr[8] = 0;
        this.fyr[10] = 79;
    }
    internal void WritePixelData(AttributeRecord record, int index)
    {
        this.record = record;
        // When argv() is false, fixed defaults are written and the method returns early, skipping
        // the argi, argj and argw steps below.
        if (!this.record.argv())
        {
            this.fyr[4] = 5;
            this.fyr[6] = 255;
            this.fyr[7] = 255;
            this.fyr[8] = 8;
            this.fyr[10] = 77;
            return;
        }
        if (ColorHelper.afzt(this.record.argc()))
        {
            if (!record.argw())
            {
                // Derives the index from the position, e.g. index 30 gives (32+30)%56 = 6, and
                // index 0 gives 32; non-negative indexes stay within 0-55.
                int num = (32 + index) % 56;
                this.fyr[10] = (byte)num;
                this.fyr[8] = 0;
            }
            else
            {
                this.fyr[0] = 0;
                this.fyr[1] = 0;
                this.fyr[2] = 0;
                this.fyr[10] = 77;
                this.fyr[8] = 9;
            }
        }
        else
        {
            // Palette lookup by Color first, then by its RGB components; a -1 from both leaves
            // bytes 0-2, 8 and 10 as they were.
            int num2 = this.palette.rct(this.record.argc());
            if (num2 == -1)
            {
                Color color = this.record.argc();
                num2 = this.palette.rct((int)color.R, (int)color.G, (int)color.B);
            }
            if (num2 != -1)
            {
                this.fyr[0] = this.record.argc().R;
                this.fyr[1] = this.record.argc().G;
                this.fyr[2] = this.record.argc().B;
                this.fyr[10] = (byte)num2;
                this.fyr[8] = 0;
            }
        }
        this.fyr[4] = (byte)this.record.argi();
        // A mode of -1 means none and is stored as 255,255 in bytes 6-7; otherwise byte 6 holds
        // the mode and byte 7 is zero.
        if (this.record.argj() != (ColorMode2)(-1))
        {
            this.fyr[6] = (byte)this.record.argj();
            this.fyr[7] = 0;
        }
        else
        {
            this.fyr[6] = 255;
            this.fyr[7] = 255;
        }
        // Sets or clears only bit 0 of byte 8, keeping the bits chosen above.
        if (this.record.argw())
        {
            this.fyr[8] |= 1;
            return;
        }
        this.fyr[8] &= 254;
    }
    /// <summary>
    /// As in WritePixelData, a colour missing from the palette leaves bytes 0-2, 8 and 10 as they
    /// were.
    /// </summary>
    internal void WriteFrame(AttributeRecord record, bool forceMode)
    {
        this.record = record;
        if (ColorHelper.afzt(this.record.argc()))
        {
            this.fyr[0] = 0;
            this.fyr[1] = 0;
            this.fyr[2] = 0;
            this.fyr[10] = 77;
            this.fyr[8] = 9;
        }
        else
        {
            Color color = this.record.argc();
            int num = this.palette.rct(color);
            if (num == -1)
            {
                num = this.palette.rct((int)color.R, (int)color.G, (int)color.B);
            }
            if (num != -1)
            {
                this.fyr[0] = this.record.argc().R;
                this.fyr[1] = this.record.argc().G;
                this.fyr[2] = this.record.argc().B;
                this.fyr[10] = (byte)num;
                // Keeps only the low three bits of byte 8 before forceMode may replace the whole
                // byte with 4.
                this.fyr[8] &= 7;
                if (forceMode)
                {
                    this.fyr[8] = 4;
                }
            }
        }
        this.fyr[4] = (byte)this.record.argi();
        // Unlike WritePixelData, a false argv() does not skip the colour step; it only overrides
        // byte 4 with 5 after argi was stored.
        if (!this.record.argv())
        {
            this.fyr[4] = 5;
            if (forceMode)
            {
                this.fyr[8] = 4;
            }
        }
        // With forceMode, any nonzero byte 4 forces byte 8 to 4. The argw step may still add bit
        // 0, e.g. argi 2 with argw true yields 5.
        if (this.fyr[4] != 0 && forceMode)
        {
            this.fyr[8] = 4;
        }
        if (this.record.argj() != (ColorMode2)(-1))
        {
            this.fyr[6] = (byte)this.record.argj();
            this.fyr[7] = 0;
        }
        else
        {
            this.fyr[6] = 255;
            this.fyr[7] = 255;
        }
        if (this.record.argw())
        {
            this.fyr[8] |= 1;
            return;
        }
        this.fyr[8] &= 254;
    }
    internal void ResetFlag()
    {
        this.fyr[8] = 0;
    }
}
