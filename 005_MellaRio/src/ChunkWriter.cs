/*
 * Builds a variable-length byte record from a CellStyle5, made of a 6-byte header followed by
 * optional font (118 bytes), border (8 bytes) and pattern (4 bytes) blocks. The constructor runs
 * two passes over the style. CalculateSize decides which blocks are present, builds the flags
 * word, and grows the size passed to fya by each block's length. WriteData then allocates fxw from
 * fxz() and fills it, using a running offset. Both passes must test the same blocks in the same
 * order, or the writes will not match the allocated length.
 */
using System;

internal class ChunkWriter : PacketBase
{
    private CellStyle5 style;
    private uint flags;
    private ushort reserved;
    /// <summary>
    /// Write cursor into fxw shared by the block writers; each writer advances it by exactly its
    /// block length.
    /// </summary>
    private int offset;

    internal ChunkWriter(CellStyle5 style)
    {
        this.style = style;
        fya(6);
        CalculateSize();
        WriteData();
    }

    /// <summary>
    /// Starts the flags with all low 22 bits set and ORs in one bit per present block. The
    /// Set*Flags helpers then clear the bit of each sub-property the style applies. For example, a
    /// border-only style with left and top gives 0x3FFFFF | 0x10000000 = 0x103FFFFF, and clearing
    /// 0x400 and 0x1000 leaves 0x103FEBFF. With no style, or no block present, the flags become 0.
    /// </summary>
    private void CalculateSize()
    {
        flags = 0x3FFFFFu;
        bool hasBlock = false;
        if (style != null)
        {
            style.apcc();
            if (style.apce())
            {
                hasBlock = true;
                SetFontFlags();
                // The size passed to fya accumulates from the initial 6, so a style with all three
                // blocks ends at 6 + 118 + 8 + 4 = 136.
                fya((short)(fxz() + 118));
            }
            style.apcf();
            if (style.apcd())
            {
                hasBlock = true;
                SetBorderFlags();
                fya((short)(fxz() + 8));
            }
            if (style.apcg())
            {
                hasBlock = true;
                SetPatternFlags();
                fya((short)(fxz() + 4));
            }
            style.apch();
        }
        if (!hasBlock)
        {
            flags = 0u;
        }
    }

    private void SetFontFlags()
    {
        flags |= 0x04000000u;
    }

    private void SetBorderFlags()
    {
        flags |= 0x10000000u;
        if (style.apbg(RecordFlag.BorderLeft))
        {
            flags &= ~0x400u;
        }
        if (style.apbg(RecordFlag.BorderRight))
        {
            flags &= ~0x800u;
        }
        if (style.apbg(RecordFlag.BorderTop))
        {
            flags &= ~0x1000u;
        }
        if (style.apbg(RecordFlag.BorderBottom))
        {
            flags &= ~0x2000u;
        }
    }

    private void SetPatternFlags()
    {
        flags |= 0x20000000u;
        if (style.apbg(RecordFlag.PatternStyle))
        {
            flags &= ~0x10000u;
        }
        if (style.apbg(RecordFlag.PatternForeColor))
        {
            flags &= ~0x20000u;
        }
        if (style.apbg(RecordFlag.PatternBackColor))
        {
            flags &= ~0x40000u;
        }
    }

    private void WriteData()
    {
        // BitConverter writes in platform byte order. When flags are 0, the buffer holds only the
        // header, because CalculateSize added no block sizes.
        fxw = new byte[fxz()];
        Array.Copy(BitConverter.GetBytes(flags), 0, fxw, 0, 4);
        Array.Copy(BitConverter.GetBytes(reserved), 0, fxw, 4, 2);
        if (style == null || flags == 0u)
        {
            return;
        }

        offset = 6;
        // This repeats CalculateSize's call and check sequence exactly, so the same blocks are
        // written that were sized.
        style.apcc();
        if (style.apce())
        {
            WriteFontBlock();
        }
        style.apcf();
        if (style.apcd())
        {
            WriteBorderBlock();
        }
        if (style.apcg())
        {
            WritePatternBlock();
        }
        style.apch();
    }

    /// <summary>
    /// Writes 118 bytes: 64 zero bytes, then the font fields. A value of 255 or -1 marks a field
    /// the style does not set.
    /// </summary>
    private void WriteFontBlock()
    {
        for (int i = 0; i < 64; i++)
        {
            fxw[offset + i] = 0;
        }

        if (style.apbg(RecordFlag.FontHeight))
        {
            // The height is multiplied by 20, so a value of 11 is stored as 220.
            Array.Copy(BitConverter.GetBytes(style.apcl().xql() * 20), 0, fxw, offset + 64, 4);
        }
        else
        {
            fxw[offset + 64] = 255;
            fxw[offset + 65] = 255;
            fxw[offset + 66] = 255;
            fxw[offset + 67] = 255;
        }

        fxw[offset + 68] |= (byte)(style.apcl().xpw() ? 2 : 0);
        fxw[offset + 68] |= (byte)(style.apcl().xqa() ? 128 : 0);

        if (style.apbg(RecordFlag.FontBold))
        {
            int weight = style.apcl().xpx() ? 700 : 400;
            Array.Copy(BitConverter.GetBytes((short)weight), 0, fxw, offset + 72, 2);
        }
        else
        {
            fxw[offset + 72] = 255;
            fxw[offset + 73] = 255;
        }

        // Stays -1 if FontScript is not set, and also if it is set but neither xqe nor xqd is
        // true.
        short escapement = -1;
        if (style.apbg(RecordFlag.FontScript))
        {
            if (style.apcl().xqe())
            {
                escapement = 2;
            }
            else if (style.apcl().xqd())
            {
                escapement = 1;
            }
        }
        Array.Copy(BitConverter.GetBytes(escapement), 0, fxw, offset + 74, 2);

        // Any FillType2 value outside the four cases leaves 255, the same value as an unset
        // underline.
        byte underline = 255;
        if (style.apbg(RecordFlag.FontUnderline))
        {
            switch (style.apcl().xqh())
            {
                case FillType2.Single:
                    underline = 1;
                    break;
                case FillType2.Double:
                    underline = 2;
                    break;
                case FillType2.SingleAccounting:
                    underline = 33;
                    break;
                case FillType2.DoubleAccounting:
                    underline = 34;
                    break;
            }
        }
        fxw[offset + 76] = underline;

        for (int i = 0; i < 3; i++)
        {
            fxw[offset + 77 + i] = 0;
        }

        int color = -1;
        if (style.apbg(RecordFlag.FontColor))
        {
            color = style.apbj(style.apcl().xpc, 32767);
        }
        Array.Copy(BitConverter.GetBytes(color), 0, fxw, offset + 80, 4);

        for (int i = 0; i < 4; i++)
        {
            fxw[offset + 84 + i] = 0;
        }

        // Strikeout clears bit 128, so 152 becomes 24 and 154 becomes 26.
        int fontFlags = style.apbg(RecordFlag.FontBold) || style.apbg(RecordFlag.FontItalic) ? 152 : 154;
        if (style.apbg(RecordFlag.FontStrikeout))
        {
            fontFlags &= ~128;
        }
        Array.Copy(BitConverter.GetBytes(fontFlags), 0, fxw, offset + 88, 4);

        int escapementUnchanged = style.apbg(RecordFlag.FontScript) ? 0 : 1;
        Array.Copy(BitConverter.GetBytes(escapementUnchanged), 0, fxw, offset + 92, 4);

        int underlineUnchanged = style.apbg(RecordFlag.FontUnderline) ? 0 : 1;
        Array.Copy(BitConverter.GetBytes(underlineUnchanged), 0, fxw, offset + 96, 4);

        fxw[offset + 100] = (byte)(style.apbg(RecordFlag.FontBold) ? 0 : 1);
        fxw[offset + 101] = 0;
        fxw[offset + 102] = 0;
        fxw[offset + 103] = 0;

        for (int i = 0; i < 12; i++)
        {
            fxw[offset + 104 + i] = 0;
        }

        // The final short ends the block at offset 118, which matches the 118 added in
        // CalculateSize.
        Array.Copy(BitConverter.GetBytes((short)1), 0, fxw, offset + 116, 2);
        offset += 118;
    }

    /// <summary>
    /// Packs 4-bit line styles at shifts 0, 4, 8 and 12 for left, right, top and bottom. The 7-bit
    /// colour indexes go at shifts 0, 7, 16 and 23. apbj receives 64 as the default. Sides the
    /// style does not set contribute zero bits.
    /// </summary>
    private void WriteBorderBlock()
    {
        int lineStyles = 0;
        int colors = 0;
        int color = 64;

        if (style.apbg(RecordFlag.BorderLeft))
        {
            lineStyles |= (int)style.apbq().aazn(BorderSide2.Left).bbbj();
            color = style.apbj(style.apbq().aazn(BorderSide2.Left).bbbf, 64);
            colors |= color;
        }
        if (style.apbg(RecordFlag.BorderRight))
        {
            lineStyles |= (int)style.apbq().aazn(BorderSide2.Right).bbbj() << 4;
            color = style.apbj(style.apbq().aazn(BorderSide2.Right).bbbf, 64);
            colors |= color << 7;
        }
        if (style.apbg(RecordFlag.BorderTop))
        {
            lineStyles |= (int)style.apbq().aazn(BorderSide2.Top).bbbj() << 8;
            color = style.apbj(style.apbq().aazn(BorderSide2.Top).bbbf, 64);
            colors |= color << 16;
        }
        if (style.apbg(RecordFlag.BorderBottom))
        {
            lineStyles |= (int)style.apbq().aazn(BorderSide2.Bottom).bbbj() << 12;
            color = style.apbj(style.apbq().aazn(BorderSide2.Bottom).bbbf, 64);
            colors |= color << 23;
        }

        // Only the low 16 bits of lineStyles are kept, which is enough for the four 4-bit fields.
        Array.Copy(BitConverter.GetBytes((short)lineStyles), 0, fxw, offset, 2);
        Array.Copy(BitConverter.GetBytes(colors), 0, fxw, offset + 2, 4);
        fxw[offset + 6] = 0;
        fxw[offset + 7] = 0;
        offset += 8;
    }

    /// <summary>
    /// Writes the pattern style in bits 10 and up of a short, then the foreground and background
    /// colours. The colours are packed 7 bits apart and are written whether or not the pattern
    /// colour properties are set. Defaults of 64 and 65 are passed to gzm.
    /// </summary>
    private void WritePatternBlock()
    {
        int pattern = 0;
        int colors = 0;
        if (style.apbg(RecordFlag.PatternStyle))
        {
            pattern |= (int)style.apbo() << 10;
        }
        Array.Copy(BitConverter.GetBytes((short)pattern), 0, fxw, offset, 2);

        bool foreIsDefault;
        int foreColor = style.apap.gzm(style.apbr(), 64, out foreIsDefault);
        colors |= foreColor;
        bool backIsDefault;
        int backColor = style.apao.gzm(style.apbr(), 65, out backIsDefault);
        colors |= backColor << 7;
        // Truncation to short keeps both 7-bit fields, since together they use bits 0–13.
        Array.Copy(BitConverter.GetBytes((short)colors), 0, fxw, offset + 2, 2);
        offset += 4;
    }
}
