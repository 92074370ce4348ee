/*
 * Serialises the changed parts of a CellFormat into the byte buffer elw: a 4-byte mask at 0, a
 * 2-byte option word at 4, then optional sections for number format, font, alignment, border,
 * pattern and protection in that order. The constructor passes 244 to eme; for a non-null format
 * CalculateLength sizes the sections, sets ema, allocates elw from elz() and calls WriteData. Both
 * methods test the same conditions in the same order so offsets agree, and both add bits to
 * maskFlags.
 */
using System;

internal class RecordHeaderWriter : RecordBase
{
    /// <summary>
    /// May be null; then no length is calculated and elw is not allocated by this constructor.
    /// </summary>
    private CellFormat format;
    /// <summary>
    /// Bits 0x02000000 to 0x40000000 mark the sections present; lower bits and 0x80000000 are set
    /// by WriteData for each sub-property that is not among the format's changes.
    /// </summary>
    private uint maskFlags = 0U;
    /// <summary>
    /// Bit 1 is added for a non-empty number-format string and bit 4 when ameo().yns is true.
    /// </summary>
    private ushort optionFlags = 32774;

    internal RecordHeaderWriter(CellFormat cellFormat)
    {
        eme((short)244);
        format = cellFormat;
        if (cellFormat != null)
            CalculateLength();
    }

    private void CalculateLength()
    {
        int length = 6;
        string str = null;
        if (format.amej(ChangeKind.NumberFormat))
        {
            str = format.amfr();
            // A non-empty string is written out in full; otherwise the section is two bytes, a
            // zero and the amfp() value. Example: if ayho returns 10 the section adds 14.
            if (str != null && str.Length > 0)
            {
                optionFlags |= 1;
                length += 4 + AreaFormatter.ayho(str);
            }
            else
                length += 2;
            maskFlags |= 0x02000000u;
        }
        // Remaining sections have fixed sizes: font 118, alignment 8, border 8, pattern 4,
        // protection 2.
        if (format.amej(ChangeKind.Font))
        {
            maskFlags |= 0x04000000u;
            length += 118;
        }
        if (format.amej(ChangeKind.Alignment))
        {
            maskFlags |= 0x08000000u;
            length += 8;
        }
        if (format.amej(ChangeKind.Border))
        {
            maskFlags |= 0x10000000u;
            length += 8;
        }
        if (format.amej(ChangeKind.Pattern))
        {
            maskFlags |= 0x20000000u;
            length += 4;
        }
        if (format.amfe())
        {
            maskFlags |= 0x40000000u;
            length += 2;
        }
        // Example: with only font and alignment changed the total is 6 + 118 + 8 = 132. The buffer
        // must exist before WriteData, which writes by index.
        ema((short)length);
        elw = new byte[(int)elz()];
        WriteData();
    }

    private void WriteData()
    {
        // Starts past the mask and option word; each section must advance offset by exactly the
        // size CalculateLength counted for it.
        int offset = 6;
        if (format.amej(ChangeKind.NumberFormat))
        {
            string text = format.amfr();
            if (text != null && text.Length > 0)
            {
                offset += 2;
                int written = StringSerializer.WriteNullableString(elw, ref offset, text);
                // The size field sits at fixed offset 6 because the number format is always the
                // first section; it holds the bytes written plus 2.
                Array.Copy(BitConverter.GetBytes((short)(written + 2)), 0, elw, 6, 2);
            }
            else
            {
                elw[offset++] = 0;
                elw[offset++] = (byte)format.amfp();
            }
        }
        if (format.amej(ChangeKind.Font))
        {
            // Bytes 0 to 63 of the font block hold the name: its length in byte 0 and the text
            // from byte 1.
            for (int index = 0; index < 64; index++)
                elw[offset + index] = 0;
            if (format.amej(ChangeKind.FontName))
            {
                int nameLength = StringSerializer.WritePrefixedString(elw, offset + 1, format.amfj().vfm());
                elw[offset] = (byte)nameLength;
            }
            // Size is stored times 20, e.g. 11 becomes 220, in 4 bytes at 64; -1 there means no
            // size.
            if (format.amej(ChangeKind.FontSize))
                Array.Copy(BitConverter.GetBytes(format.amfj().vgb() * 20), 0, elw, offset + 64, 4);
            else
                Array.Copy(BitConverter.GetBytes(-1), 0, elw, offset + 64, 4);
            // Italic and strikeout set bits 2 and 128 of byte 68 when on; when unchanged they set
            // the same bits in byte 88 instead.
            if (format.amej(ChangeKind.FontItalic))
            {
                if (format.amfj().vfl())
                    elw[offset + 68] |= 2;
            }
            else
                elw[offset + 88] |= 2;
            // Weight goes in 2 bytes at 72 and script, 2 when vfv() is true else 1, at 74;
            // unchanged, each puts a 1 in 4 bytes at 100 or 92.
            if (format.amej(ChangeKind.FontWeight))
                Array.Copy(BitConverter.GetBytes((ushort)format.amfj().vfw()), 0, elw, offset + 72, 2);
            else
                Array.Copy(BitConverter.GetBytes(1), 0, elw, offset + 100, 4);
            if (format.amej(ChangeKind.FontStrikeout))
            {
                if (format.amfj().vfr())
                    elw[offset + 68] |= 128;
            }
            else
                elw[offset + 88] |= 128;
            if (format.amej(ChangeKind.FontScript))
            {
                short script = 1;
                if (format.amfj().vfv())
                    script = 2;
                Array.Copy(BitConverter.GetBytes(script), 0, elw, offset + 74, 2);
            }
            else
                Array.Copy(BitConverter.GetBytes(1), 0, elw, offset + 92, 4);
            if (format.amej(ChangeKind.FontUnderline))
            {
                byte underline = 0;
                // Single maps to 1, Double to 2, SingleAccounting to 33 and DoubleAccounting to
                // 34; any other value leaves 0. Unchanged underline puts a 1 at 96.
                switch (format.amfj().vfx())
                {
                    case FillPattern3.Single:
                        underline = 1;
                        break;
                    case FillPattern3.Double:
                        underline = 2;
                        break;
                    case FillPattern3.SingleAccounting:
                        underline = 33;
                        break;
                    case FillPattern3.DoubleAccounting:
                        underline = 34;
                        break;
                }
                elw[offset + 76] = underline;
            }
            else
                Array.Copy(BitConverter.GetBytes(1), 0, elw, offset + 96, 4);
            // Colour stays -1 unless FontColor changed, when amej is given amfj().ves and 32767;
            // byte 116 always gets 1 and the block ends at 118.
            int fontColor = -1;
            if (format.amej(ChangeKind.FontColor))
                fontColor = format.amej(format.amfj().ves, 32767);
            Array.Copy(BitConverter.GetBytes(fontColor), 0, elw, offset + 80, 4);
            Array.Copy(BitConverter.GetBytes((short)1), 0, elw, offset + 116, 2);
            offset += 118;
        }
        // Byte 0 holds horizontal alignment in the low bits, vertical shifted left 4 and wrap as
        // bit 8; byte 1 is rotation; byte 2 holds small indents, shrink bit 16 and reading order
        // in bits 6 and 7.
        if (format.amej(ChangeKind.Alignment))
        {
            if (format.amej(ChangeKind.HorizontalAlignment))
                elw[offset] |= (byte)ByteTextFormatter.vxi(format.amfn(), false);
            else
                maskFlags |= 1u;
            if (format.amej(ChangeKind.VerticalAlignment))
                elw[offset] |= (byte)(ByteTextFormatter.vxi(format.amfm(), true) << 4);
            else
                maskFlags |= 2u;
            if (format.amej(ChangeKind.WrapText))
            {
                if (format.amfo())
                    elw[offset] |= 8;
            }
            else
                maskFlags |= 4u;
            if (format.amej(ChangeKind.Rotation))
                elw[offset + 1] = (byte)format.amfk();
            else
                maskFlags |= 8u;
            maskFlags |= 16u;
            if (format.amej(ChangeKind.Indent))
            {
                // Indent 20 goes whole into byte 4; indent 3 goes into byte 2's low bits and byte
                // 4 becomes 255.
                if (format.amfh() > 15)
                {
                    elw[offset + 4] = (byte)format.amfh();
                }
                else
                {
                    elw[offset + 2] |= (byte)format.amfh();
                    elw[offset + 4] = 255;
                }
            }
            else
                maskFlags |= 32u;
            if (format.amej(ChangeKind.ShrinkToFit))
            {
                if (format.amfu())
                    elw[offset + 2] |= 16;
            }
            else
                maskFlags |= 64u;
            maskFlags |= 128u;
            if (format.amej(ChangeKind.ReadingOrder))
            {
                byte order = 0;
                switch (format.amfv())
                {
                    case AlignmentMode2.LeftToRight:
                        order = 1;
                        break;
                    case AlignmentMode2.RightToLeft:
                        order = 2;
                        break;
                }
                elw[offset + 2] |= (byte)(order << 6);
            }
            else
                maskFlags |= 2147483648u;
            offset += 8;
        }
        // Styles take four bits per side in the first word: left, right, top, bottom from the
        // lowest. Left and right colours fill the second word, 7 bits each; top and bottom
        // colours, diagonal colour from bit 14 and diagonal style from bit 21 fill the 4-byte
        // word.
        if (format.amej(ChangeKind.Border))
        {
            if (format.ameo().yns)
                optionFlags |= 4;
            ushort styles = 0;
            ushort colors = 0;
            uint diagonal = 0u;
            int lineColor;
            if (format.amej(ChangeKind.BorderLeft))
            {
                styles |= (ushort)(int)format.ameo().ynz(ChildKind.Left).axzj();
                lineColor = format.amej(format.ameo().ynz(ChildKind.Left).axze, 64);
                colors |= (ushort)lineColor;
            }
            else
                maskFlags |= 1024u;
            if (format.amej(ChangeKind.BorderRight))
            {
                styles |= (ushort)((int)format.ameo().ynz(ChildKind.Right).axzj() << 4);
                lineColor = format.amej(format.ameo().ynz(ChildKind.Right).axze, 64);
                colors |= (ushort)(lineColor << 7);
            }
            else
                maskFlags |= 2048u;
            if (format.amej(ChangeKind.BorderTop))
            {
                styles |= (ushort)((int)format.ameo().ynz(ChildKind.Top).axzj() << 8);
                lineColor = format.amej(format.ameo().ynz(ChildKind.Top).axze, 64);
                diagonal |= (uint)lineColor;
            }
            else
                maskFlags |= 4096u;
            if (format.amej(ChangeKind.BorderBottom))
            {
                styles |= (ushort)((int)format.ameo().ynz(ChildKind.Bottom).axzj() << 12);
                lineColor = format.amej(format.ameo().ynz(ChildKind.Bottom).axze, 64);
                diagonal |= (uint)(lineColor << 7);
            }
            else
                maskFlags |= 8192u;
            if (format.amej(ChangeKind.BorderDiagonalDown))
            {
                // Bits 14 and 15 of the colour word flag diagonal down and up; both diagonals OR
                // their style and colour into the same bits.
                colors |= 16384;
                diagonal |= (uint)(int)format.ameo().ynz(ChildKind.DiagonalDown).axzj() << 21;
                lineColor = format.amej(format.ameo().ynz(ChildKind.DiagonalDown).axze, 64);
                diagonal |= (uint)(lineColor << 14);
            }
            else
                maskFlags |= 16384u;
            if (format.amej(ChangeKind.BorderDiagonalUp))
            {
                colors |= 32768;
                diagonal |= (uint)(int)format.ameo().ynz(ChildKind.DiagonalUp).axzj() << 21;
                lineColor = format.amej(format.ameo().ynz(ChildKind.DiagonalUp).axze, 64);
                diagonal |= (uint)(lineColor << 14);
            }
            else
                maskFlags |= 32768u;
            Array.Copy(BitConverter.GetBytes(styles), 0, elw, offset, 2);
            Array.Copy(BitConverter.GetBytes(colors), 0, elw, offset + 2, 2);
            Array.Copy(BitConverter.GetBytes(diagonal), 0, elw, offset + 4, 4);
            offset += 8;
        }
        if (format.amej(ChangeKind.Pattern))
        {
            int patternStyle = 0;
            int patternColors = 0;
            // Style starts at bit 10 of the first word; the second holds the fore colour in its
            // low 7 bits and the back colour from bit 7, with 64 and 65 passed to amej.
            if (format.amej(ChangeKind.PatternStyle))
                patternStyle |= (int)format.amen() << 10;
            else
                maskFlags |= 65536u;
            Array.Copy(BitConverter.GetBytes((short)patternStyle), 0, elw, offset, 2);
            if (format.amej(ChangeKind.PatternForeColor))
                patternColors |= format.amej(format.amdp, 64);
            else
                maskFlags |= 131072u;
            if (format.amej(ChangeKind.PatternBackColor))
                patternColors |= format.amej(format.amdo, 65) << 7;
            else
                maskFlags |= 262144u;
            Array.Copy(BitConverter.GetBytes((short)patternColors), 0, elw, offset + 2, 2);
            offset += 4;
        }
        // Protection is gated by amfe() rather than a change kind; locked sets bit 1 and hidden
        // bit 2 of its first byte.
        if (format.amfe())
        {
            if (format.amej(ChangeKind.Locked))
            {
                if (format.amfq())
                    elw[offset] |= 1;
            }
            else
                maskFlags |= 256u;
            if (format.amej(ChangeKind.Hidden))
            {
                if (format.amej())
                    elw[offset] |= 2;
            }
            else
                maskFlags |= 512u;
            offset += 2;
        }
        // Header goes in last because WriteData adds mask bits while filling the sections.
        Array.Copy(BitConverter.GetBytes(maskFlags), 0, elw, 0, 4);
        Array.Copy(BitConverter.GetBytes(optionFlags), 0, elw, 4, 2);
    }
}
