/*
 * Builds a formatting record payload from a CellStyle2 in two passes that must stay in step.
 * CalculateSize sets option bits and adds each block's byte count to the length. WriteData then
 * allocates exactly that many bytes, writes the 4-byte options and 2-byte format flags, and
 * appends the font, border and pattern blocks in the same order. Both passes call apcx, apda and
 * apdc at matching points, so the size check and the write check the same conditions. A style with
 * no blocks yields a 6-byte payload whose options are 0.
 */
using System;
using System.Text;

internal partial class RecordWriter7 : PacketBase
{
    private CellStyle2 style;
    /// <summary>
    /// Starts at 0x3fffff; each Set method ORs in a block bit and may clear per-item bits.
    /// </summary>
    private uint options;
    private ushort formatFlags;
    /// <summary>
    /// Write cursor into fyr, starting after the 6 header bytes and advanced by each Write method
    /// by the same count its Set counterpart added.
    /// </summary>
    private int offset;

    internal RecordWriter7(CellStyle2 style)
    {
        this.style = style;
        // The 6 bytes are the options and formatFlags that WriteData always writes first.
        this.fyv(6);
        this.CalculateSize();
        this.WriteData();
    }

    private void CalculateSize()
    {
        this.options = 0x3fffff;
        bool hasBlock = false;
        if (this.style != null)
        {
            this.style.apcx();
            if (this.style.apcz())
            {
                hasBlock = true;
                this.SetFontBlock();
                // 0x76 is 118, the exact number of bytes WriteFontBlock fills and adds to offset.
                this.fyv((short)(this.fyu() + 0x76));
            }
            this.style.apda();
            if (this.style.apcy())
            {
                hasBlock = true;
                this.SetBorderBlock();
                this.fyv((short)(this.fyu() + 8));
            }
            if (this.style.apdb())
            {
                hasBlock = true;
                this.SetPatternBlock();
                this.fyv((short)(this.fyu() + 4));
            }
            this.style.apdc();
        }
        // With no block the options become 0, which also makes WriteData stop after the header.
        if (!hasBlock)
        {
            this.options = 0;
        }
    }

    /// <summary>
    /// A non-null format costs 5 + 2n bytes (2 length, 2 count, 1 flag, then UTF-16); otherwise bit
    /// 0x80000 is cleared and 2 bytes are counted for the built-in index.
    /// </summary>
    private void SetNumberFormat()
    {
        this.options |= 0x2000000;
        if (this.style.apdr() != null)
        {
            this.formatFlags = (ushort)(this.formatFlags | 1);
            this.fyv((short)(this.fyu() + 5 + this.style.apdr().Length * 2));
            return;
        }
        uint value = this.options;
        value &= 0xfff7ffff;
        this.options = value;
        this.fyv((short)(this.fyu() + 2));
    }

    private void SetFontBlock()
    {
        this.options |= 0x4000000;
    }

    private void SetAlignmentBlock()
    {
        this.options |= 0x8000000;
    }

    private void SetBorderBlock()
    {
        this.options |= 0x10000000;
        // Each present side clears its own bit from 0x400 to 0x2000, so after this a bit stays set
        // only for sides that are absent.
        if (this.style.apcb((CellFlag)2))
        {
            this.options &= 0xfffffbff;
        }
        if (this.style.apcb((CellFlag)3))
        {
            this.options &= 0xfffff7ff;
        }
        if (this.style.apcb((CellFlag)4))
        {
            this.options &= 0xffffefff;
        }
        if (this.style.apcb((CellFlag)5))
        {
            this.options &= 0xffffdfff;
        }
    }

    private void SetPatternBlock()
    {
        this.options |= 0x20000000;
        // Same scheme as the border block, clearing bits 0x10000 to 0x40000 for each flag present.
        if (this.style.apcb((CellFlag)33))
        {
            this.options &= 0xfffeffff;
        }
        if (this.style.apcb((CellFlag)34))
        {
            this.options &= 0xfffdffff;
        }
        if (this.style.apcb((CellFlag)35))
        {
            this.options &= 0xfffbffff;
        }
    }

    private void SetProtectionBlock()
    {
        this.options |= 0x40000000;
    }

    private void WriteData()
    {
        // The array size comes from the length accumulated in CalculateSize, so any block written
        // here must also have been counted there, or the copies run past the end.
        this.fyr = new byte[this.fyu()];
        Array.Copy(BitConverter.GetBytes(this.options), 0, this.fyr, 0, 4);
        Array.Copy(BitConverter.GetBytes(this.formatFlags), 0, this.fyr, 4, 2);
        if (this.style == null)
        {
            return;
        }
        if (this.options == 0)
        {
            return;
        }
        this.offset = 6;
        this.style.apcx();
        if (this.style.apcz())
        {
            this.WriteFontBlock();
        }
        this.style.apda();
        if (this.style.apcy())
        {
            this.WriteBorderBlock();
        }
        if (this.style.apdb())
        {
            this.WritePatternBlock();
        }
        this.style.apdc();
    }

    private void WriteNumberFormat(ref int position)
    {
        // For "0.00", this writes 13 (5 + 2*4), then 4, then flag 1 and 8 UTF-16 bytes: 13 bytes
        // in all.
        if (this.style.apdr() != null && this.style.apdr() != "")
        {
            string format = this.style.apdr();
            Array.Copy(BitConverter.GetBytes(5 + format.Length * 2), 0, this.fyr, position, 2);
            position += 2;
            Array.Copy(BitConverter.GetBytes(format.Length), 0, this.fyr, position, 2);
            this.fyr[position + 2] = 1;
            position += 3;
            Array.Copy(Encoding.Unicode.GetBytes(format), 0, this.fyr, position, format.Length * 2);
            position += format.Length * 2;
            return;
        }
        // The built-in format index goes in the second byte of a 2-byte slot; the first stays
        // zero.
        this.fyr[position + 1] = (byte)this.style.apdn();
        position += 2;
    }

    private void WriteFontBlock()
    {
        // The first 64 bytes are left as zeros.
        for (int i = 0; i < 64; i++)
        {
            this.fyr[this.offset + i] = 0;
        }

        if (this.style.apcb((CellFlag)12))
        {
            // The value is scaled by 20, so 11 is stored as 220. When flag 12 is absent,
            // 0xFFFFFFFF is written instead.
            Array.Copy(BitConverter.GetBytes(this.style.apdg().xrg() * 20), 0, this.fyr, this.offset + 64, 4);
        }
        else
        {
            this.fyr[this.offset + 64] = 0xff;
            this.fyr[this.offset + 65] = 0xff;
            this.fyr[this.offset + 66] = 0xff;
            this.fyr[this.offset + 67] = 0xff;
        }

        // Byte 68 gathers two bits, 2 from xqr and 0x80 from xqv; bytes 69 to 71 stay zero from
        // the array allocation.
        this.fyr[this.offset + 68] = (byte)(this.fyr[this.offset + 68] | (this.style.apdg().xqr() ? 2 : 0));

        this.fyr[this.offset + 68] = (byte)(this.fyr[this.offset + 68] | (this.style.apdg().xqv() ? 0x80 : 0));

        if (this.style.apcb((CellFlag)17))
        {
            short weight = 400;
            if (this.style.apdg().xqs())
            {
                weight = 700;
            }
            Array.Copy(BitConverter.GetBytes((short)weight), 0, this.fyr, this.offset + 72, 2);
        }
        else
        {
            this.fyr[this.offset + 72] = 0xff;
            this.fyr[this.offset + 73] = 0xff;
        }

        // Stays -1 (0xFFFF) unless flag 23 is set and xqz or xqy holds. With flag 23 set but
        // neither true, it is still -1.
        short escapement = -1;

        if (this.style.apcb((CellFlag)23))
        {
            if (this.style.apdg().xqz())
            {
                escapement = 2;
            }
            else if (this.style.apdg().xqy())
            {
                escapement = 1;
            }
        }
        Array.Copy(BitConverter.GetBytes(escapement), 0, this.fyr, this.offset + 74, 2);
        byte underline = 0xff;

        // Only ColorKind values 1 to 4 are mapped; any other value keeps 0xff.
        if (this.style.apcb((CellFlag)19))
        {
            switch (this.style.apdg().xrc())
            {
                case (ColorKind)1:
                    underline = 1;
                    break;

                case (ColorKind)2:
                    underline = 2;
                    break;

                case (ColorKind)3:
                    underline = 0x21;
                    break;

                case (ColorKind)4:
                    underline = 0x22;
                    break;
            }
        }

        this.fyr[this.offset + 76] = underline;

        for (int i = 0; i < 3; i++)
        {
            this.fyr[this.offset + 77 + i] = 0;
        }

        int color = -1;

        if (this.style.apcb((CellFlag)16))
        {
            // With flag 16 absent, -1 is written; otherwise apce resolves xpx with 0x7fff as its
            // fallback.
            color = this.style.apce(this.style.apdg().xpx, 0x7fff);
        }
        Array.Copy(BitConverter.GetBytes(color), 0, this.fyr, this.offset + 80, 4);

        for (int i = 0; i < 4; i++)
        {
            this.fyr[this.offset + 84 + i] = 0;
        }

        // Starts at 0x98 and becomes 0x9a only when flags 17 and 18 are both absent; flag 20 then
        // clears 0x80. With all three conditions met the result is 0x1a.
        int styleFlags = 0x98;

        if (this.style.apcb((CellFlag)17) == false)
        {
            if (this.style.apcb((CellFlag)18) == false)
            {
                styleFlags = 0x9a;
            }
        }

        uint modifiedFlags = (uint)styleFlags;

        if (this.style.apcb((CellFlag)20))
        {
            modifiedFlags &= 0xffffff7f;
        }

        Array.Copy(BitConverter.GetBytes(modifiedFlags), 0, this.fyr, this.offset + 88, 4);
        // This word and the next two hold 0 when the matching flag (23, 19, 17) is set and 1 when
        // it is not.
        int escapementUnchanged = 1;
        if (this.style.apcb((CellFlag)23))
        {
            escapementUnchanged = 0;
        }
        Array.Copy(BitConverter.GetBytes(escapementUnchanged), 0, this.fyr, this.offset + 92, 4);
        int underlineUnchanged = 1;
        if (this.style.apcb((CellFlag)19))
        {
            underlineUnchanged = 0;
        }
        Array.Copy(BitConverter.GetBytes(underlineUnchanged), 0, this.fyr, this.offset + 96, 4);

        if (this.style.apcb((CellFlag)17))
        {
            this.fyr[this.offset + 100] = 0;
            this.fyr[this.offset + 101] = 0;
            this.fyr[this.offset + 102] = 0;
            this.fyr[this.offset + 103] = 0;
        }
        else
        {
            this.fyr[this.offset + 100] = 1;
            this.fyr[this.offset + 101] = 0;
            this.fyr[this.offset + 102] = 0;
            this.fyr[this.offset + 103] = 0;
        }

        for (int i = 0; i < 12; i++)
        {
            this.fyr[this.offset + 104 + i] = 0;
        }

        // The trailing short of 1 ends the block at byte 118, matching the 0x76 counted earlier.
        Array.Copy(BitConverter.GetBytes((short)1), 0, this.fyr, this.offset + 116, 2);
        this.offset += 118;
    }

    private void WriteAlignment(ref int position)
    {
        if (this.style.apcb((CellFlag)25))
        {
            this.style.apdk();
        }

        if (this.style.apcb((CellFlag)29))
        {
            if (this.style.apdl())
            {
                this.fyr[position] = (byte)(this.fyr[position] | 8);
            }
        }

        if (this.style.apcb((CellFlag)26))
        {
            this.style.apdj();
        }

        if (this.style.apcb((CellFlag)28))
        {
            // Negative angles are shifted by 270, so -45 is stored as 225.
            int rotation = this.style.apdh();
            if (rotation < 0)
            {
                rotation += 270;
            }
            this.fyr[position + 1] = (byte)rotation;
        }

        // Only the low nibble of this byte holds apde, capped at 15, with 0x10 from apcu. The full
        // value is also written as 4 bytes at offset 4.
        if (this.style.apde() > 15)
        {
            this.fyr[position + 2] = 15;
        }
        else
        {
            this.fyr[position + 2] = (byte)this.style.apde();
        }

        if (this.style.apcu())
        {
            this.fyr[position + 2] = (byte)(this.fyr[position + 2] | 0x10);
        }
        Array.Copy(BitConverter.GetBytes(this.style.apde()), 0, this.fyr, position + 4, 4);
        position += 8;
    }

    private void WriteBorderBlock()
    {
        // Each side gets a 4-bit style field (shifts 0, 4, 8, 12) and a 7-bit color field (shifts
        // 0, 7, 16, 23), with 0x40 as the color fallback. For example, side 2 with style 1 and
        // color 8 gives styles 0x10 and colors 0x400.
        int lineStyles = 0;
        int colors = 0;
        int color = 0x40;

        if (this.style.apcb((CellFlag)2))
        {
            lineStyles |= (int)this.style.apcl().abai((BorderSide)1).bbce();
            color = this.style.apce(this.style.apcl().abai((BorderSide)1).bbca, 0x40);
            colors |= color;
        }

        if (this.style.apcb((CellFlag)3))
        {
            lineStyles |= (int)this.style.apcl().abai((BorderSide)2).bbce() << 4;
            color = this.style.apce(this.style.apcl().abai((BorderSide)2).bbca, 0x40);
            colors |= color << 7;
        }

        if (this.style.apcb((CellFlag)4))
        {
            lineStyles |= (int)this.style.apcl().abai((BorderSide)4).bbce() << 8;
            color = this.style.apce(this.style.apcl().abai((BorderSide)4).bbca, 0x40);
            colors |= color << 0x10;
        }

        if (this.style.apcb((CellFlag)5))
        {
            lineStyles |= (int)this.style.apcl().abai((BorderSide)8).bbce() << 12;
            color = this.style.apce(this.style.apcl().abai((BorderSide)8).bbca, 0x40);
            colors |= color << 0x17;
        }
        Array.Copy(BitConverter.GetBytes((short)lineStyles), 0, this.fyr, this.offset, 2);
        Array.Copy(BitConverter.GetBytes(colors), 0, this.fyr, this.offset + 2, 4);
        this.fyr[this.offset + 6] = 0;
        this.fyr[this.offset + 7] = 0;
        this.offset += 8;
    }

    private void WritePatternBlock()
    {
        int pattern = 0;
        int colors = 0;

        if (this.style.apcb((CellFlag)33))
        {
            // The pattern value sits above bit 10 of a 16-bit field.
            pattern |= (int)this.style.apcj() << 10;
        }
        Array.Copy(BitConverter.GetBytes((short)pattern), 0, this.fyr, this.offset, 2);
        bool foregroundFound = false;
        // The foreground falls back to 0x40 and the background to 0x41. They are packed as two
        // 7-bit fields but stored as a 16-bit value.
        int foreground = this.style.apbk.hah(this.style.apcm(), 0x40, out foregroundFound);
        colors |= foreground;
        bool backgroundFound = false;
        int background = this.style.apbj.hah(this.style.apcm(), 0x41, out backgroundFound);
        colors |= background << 7;
        Array.Copy(BitConverter.GetBytes((short)colors), 0, this.fyr, this.offset + 2, 2);
        this.offset += 4;
    }

    private void WriteProtection(ref int position)
    {
        // These bits go into fyr[0], the low byte of the options word, whatever the position.
        // Position only moves past a 2-byte slot.
        if (this.style.apdo())
        {
            this.fyr[0] = (byte)(this.fyr[0] | 1);
        }
        if (this.style.apcb())
        {
            this.fyr[0] = (byte)(this.fyr[0] | 2);
        }
        position += 2;
    }
}
