/*
 * Builds a fixed-layout byte record in the inherited buffer elw, filling it from cell formats,
 * image metadata or frame parameters. The constructor seeds the buffer with default bytes, and
 * ApplyDefaultHeader can overwrite a block of them with another preset. WriteFormatFields,
 * WriteBoundsFields and WriteFrameFields each reset byte 24, map alignment enums to codes in bytes
 * 0 and 1, write a rotation to byte 30 and rebuild bytes 28 and 29. Each of them calls
 * GetHeaderValues, which runs WriteColorFields and ApplyOutputMode on the same buffer.
 * WriteStateHeader runs WriteFormatFields first and then ORs and masks style flags into bytes 24,
 * 25 and 28, so the order of these writes decides the final bits.
 */
using System;

internal class ImageHeaderWriter : RecordBase
{
    internal ImageHeaderWriter(ExcelVersion2 version)
    {
        eme((short)4133);
        elv = version;
        // ema(32) runs before elz() is read, so the buffer is sized only after that call. A new
        // byte array starts zeroed, so any byte not assigned below stays 0. Later methods write up
        // to index 30, so the buffer must be at least 31 bytes long.
        ema(32);
        elw = new byte[(int)elz()];
        this.elw[0] = 2;
        this.elw[1] = 2;
        this.elw[2] = 1;
        this.elw[8] = 214;
        this.elw[9] = byte.MaxValue;
        this.elw[10] = byte.MaxValue;
        this.elw[11] = byte.MaxValue;
        this.elw[12] = 186;
        this.elw[13] = byte.MaxValue;
        this.elw[14] = byte.MaxValue;
        this.elw[15] = byte.MaxValue;
        this.elw[24] = 177;
        this.elw[26] = 77;
        this.elw[28] = 80;
        this.elw[29] = 26;
    }

    /// <summary>
    /// Overwrites bytes 8–17, 20–21, 24–25 and 28–29 with a fixed preset. Bytes 0–2, 26 and 30 keep
    /// whatever the constructor or earlier calls left there.
    /// </summary>
    internal void ApplyDefaultHeader()
    {
        this.elw[8] = 22;
        this.elw[9] = 6;
        this.elw[10] = 0;
        this.elw[11] = 0;
        this.elw[12] = 175;
        this.elw[13] = 1;
        this.elw[14] = 0;
        this.elw[15] = 0;
        this.elw[16] =70;
        this.elw[17] =3;
        this.elw[20] =216;
        this.elw[21] =1;
        this.elw[24] =145;
        this.elw[25] =64;
        this.elw[28] =48;
        this.elw[29] = 178;
    }

    internal void WriteStateHeader(CellFormat3 format)
    {
        this.elw[28] |= 128;
        this.elw[29] |= 58;
        this.WriteFormatFields(format);
        // An ExpressionNode owner gets byte 25 set outright and returns at once, so the italic,
        // bold, hidden and line-style steps below never run for it.
        object owner = format.Owner();
        if (owner is ExpressionNode)
        {
            this.elw[25] = 0x40;
            return;
        }
        if (owner is RowInfo)
        {
            this.elw[24] |= 0x10;
        }
        // Keeps only the low three bits of byte 25, clearing bits 3–7 so that the flags below
        // start from a known state.
        this.elw[25] &= 7;
        if (format.ResolveItalic())
        {
            this.elw[25] |= 0x10;
        }
        if (format.ResolveBold())
        {
            this.elw[24] |= 4;
        }
        // The ajsq check decides which condition sets bit 0x40 of byte 25: the locked state when
        // it is true, shrink-to-fit otherwise.
        if (FeatureChecks.ajsq(format.ply().pra()))
        {
            if (format.ResolveLocked())
            {
                this.elw[25] |= 64;
            }
        }
        else if (format.ResolveShrinkToFit())
        {
            this.elw[25] |= 64;
        }
        if (format.ResolveStrikethrough())
        {
            this.elw[25] |= 32;
        }
        if (format.ResolveItalic() && format.ResolveShrinkToFit())
        {
            this.elw[25] |= 8;
        }
        // With several layers, some of the flags set above are masked out again. For example,
        // italic keeps only bits 0, 1 and 4 of byte 25 (0x13), so the italic bit 0x10 survives
        // while 0x40, 0x20 and 0x08 are dropped, and bold bit 4 of byte 24 is cleared.
        if (format.HasMultipleLayers())
        {
            if (format.ResolveItalic())
            {
                this.elw[25] &= 0x13;
                this.elw[24] &= 0xfb;
            }
            else if (format.ResolveStrikethrough())
            {
                if (format.ResolveBold())
                {
                    this.elw[25] &= 15;
                }
                else if (format.ResolveShrinkToFit())
                {
                    this.elw[25] &= 0x4f;
                }
                else
                {
                    this.elw[25] &= 0x2f;
                }
            }
            else if (format.ResolveBold())
            {
                this.elw[25] &= 15;
            }
        }
        if (format.IsHidden())
        {
            this.elw[24] |= 2;
        }
        if (format.isLineStyleDefault)
        {
            return;
        }
        // Byte 28 was set to 0x30 by WriteFormatFields, so each case ORs a code from 1 to 10 into
        // its low nibble. For example, style 4 gives 0x35. Styles not listed here leave byte 28 at
        // 0x30.
        switch (format.EffectiveLineStyle())
        {
            case (BorderLineStyle)0:
                this.elw[28] |= 3;
                break;
            case (BorderLineStyle)1:
                this.elw[28] |= 4;
                break;
            case (BorderLineStyle)2:
                this.elw[28] |= 2;
                break;
            case (BorderLineStyle)3:
                this.elw[28] |= 1;
                break;
            case (BorderLineStyle)4:
                this.elw[28] |= 5;
                break;
            case (BorderLineStyle)5:
                this.elw[28] |= 6;
                break;
            case (BorderLineStyle)6:
                this.elw[28] |= 7;
                break;
            case (BorderLineStyle)7:
                this.elw[28] |= 8;
                break;
            case (BorderLineStyle)8:
                this.elw[28] |= 9;
                break;
            case (BorderLineStyle)9:
                this.elw[28] |= 10;
                break;
        }
    }

    internal void WriteColorFields(CellStyle style)
    {
        // Returns without touching the buffer for a null style, a color rejected by adhy, or a
        // length that is negative, 0x7fff or 0x7ff7.
        if (style == null)
        {
            return;
        }
        if (RangeValidator.adhy(style.GetColor()))
        {
            return;
        }
        if (style.MeasureLength() < 0)
        {
            return;
        }
        if (style.MeasureLength() == 0x7fff)
        {
            return;
        }
        if (style.MeasureLength() == 0x7ff7)
        {
            return;
        }
        this.elw[24] &= 0xfe;
        // Packs the color as B·65536 + G·256 + R. For example, R=0x12, G=0x34, B=0x56 gives
        // 0x563412, which BitConverter writes in host byte order. On little-endian hosts, bytes
        // 4–7 then hold R, G, B, 0.
        int colorValue = ((style.GetColor().B * 0x10000) + (style.GetColor().G * 0x100)) + style.GetColor().R;
        Array.Copy(BitConverter.GetBytes(colorValue), 0, this.elw, 4, 4);
        // The length is cast to ushort and occupies bytes 26 and 27.
        Array.Copy(BitConverter.GetBytes((ushort) style.MeasureLength()), 0, this.elw, 0x1a, 2);
    }

    internal void WriteFormatFields(CellFormat3 format)
    {
        // Every Write*Fields method resets byte 24 to 0x91 first, so the bit changes below and in
        // GetHeaderValues always apply to that base.
        this.elw[24] = 0x91;
        // Horizontal values outside 1, 3, 6, 7 and 8 leave byte 0 unchanged, which is 2 from the
        // constructor unless something earlier rewrote it.
        switch (format.HorizontalAlignment())
        {
            case (AlignMode2)1:
                this.elw[0] = 2;
                break;
            case (AlignMode2)3:
                this.elw[0] = 7;
                break;
            case (AlignMode2)6:
                this.elw[0] = 4;
                break;
            case (AlignMode2)7:
                this.elw[0] = 1;
                break;
            case (AlignMode2)8:
                this.elw[0] = 3;
                break;
        }
        // Vertical values outside 0, 1, 3, 6 and 9 likewise leave byte 1 as it was.
        switch (format.VerticalAlignment())
        {
            case (AlignMode2)0:
                this.elw[1] = 3;
                break;
            case (AlignMode2)1:
                this.elw[1] = 2;
                break;
            case (AlignMode2)3:
                this.elw[1] = 7;
                break;
            case (AlignMode2)6:
                this.elw[1] = 4;
                break;
            case (AlignMode2)9:
                this.elw[1] = 1;
                break;
        }
        // Only the first matching branch applies. Non-empty text clears bit 0x10 of byte 24 (0x91
        // becomes 0x81), and the dirty state sets 0x40 (0x91 becomes 0xD1).
        if (format.CachedText() != null && format.CachedText() != "")
        {
            this.elw[24] &= 0xef;
        }
        else if (format.IsDirty())
        {
            this.elw[24] |= 0x40;
        }
        else if (format.UsesDefaultValue())
        {
            this.elw[24] |= 0x10;
        }
        this.GetHeaderValues(format);
        // A negative rotation is stored as 90 minus it. For example, -45 gives 135 and 30 stays
        // 30. The result is cast to a byte.
        if (format.CurrentRotation() < 0)
        {
            this.elw[30] = (byte) (90 - format.CurrentRotation());
        }
        else
        {
            this.elw[30] = (byte) format.CurrentRotation();
        }
        // Bytes 28 and 29 are rebuilt from fixed bases here. The alignment-mode switch can then
        // add bit 0x40 or 0x80 to byte 29.
        this.elw[28] = 0x30;
        this.elw[29] = 0x10;
        switch (format.Style())
        {
            case (AlignmentMode2)1:
                this.elw[29] |= 0x40;
                break;
            case (AlignmentMode2)2:
                this.elw[29] |= 0x80;
                break;
        }
    }

    internal void WriteBoundsFields(ImageMetadata metadata)
    {
        this.elw[24] = 0x91;
        // Copies four bytes of each bounds value into bytes 8–23. It takes them from the
        // PixelBounds returned by pne() when that is present, and from the four metadata accessors
        // otherwise.
        if (metadata.pne() == null)
        {
            Array.Copy(BitConverter.GetBytes(metadata.__n19581e27de7ced00ff1ce50b()), 0, this.elw, 8, 4);
            Array.Copy(BitConverter.GetBytes(metadata.__n2c624232cdd221771294dfbb()), 0, this.elw, 12, 4);
            Array.Copy(BitConverter.GetBytes(metadata.pmx()), 0, this.elw, 0x10, 4);
            Array.Copy(BitConverter.GetBytes(metadata.pmu()), 0, this.elw, 20, 4);
        }
        else
        {
            PixelBounds bounds = metadata.pne();
            Array.Copy(BitConverter.GetBytes(bounds.armb), 0, this.elw, 8, 4);
            Array.Copy(BitConverter.GetBytes(bounds.armc), 0, this.elw, 12, 4);
            Array.Copy(BitConverter.GetBytes(bounds.armd), 0, this.elw, 0x10, 4);
            Array.Copy(BitConverter.GetBytes(bounds.arme), 0, this.elw, 20, 4);
        }
        switch (metadata.abfl())
        {
            case (AlignMode2)1:
                this.elw[0] = 2;
                break;
            case (AlignMode2)3:
                this.elw[0] = 7;
                break;
            case (AlignMode2)6:
                this.elw[0] = 4;
                break;
            case (AlignMode2)7:
                this.elw[0] = 1;
                break;
            case (AlignMode2)8:
                this.elw[0] = 3;
                break;
        }
        switch (metadata.abfn())
        {
            case (AlignMode2)0:
                this.elw[1] = 3;
                break;
            case (AlignMode2)1:
                this.elw[1] = 2;
                break;
            case (AlignMode2)3:
                this.elw[1] = 7;
                break;
            case (AlignMode2)6:
                this.elw[1] = 4;
                break;
            case (AlignMode2)9:
                this.elw[1] = 1;
                break;
        }
        // Here GetHeaderValues runs before the text checks, so its clearing of bit 0 of byte 24
        // happens before the text branch adjusts bit 0x10 or 0x40.
        this.GetHeaderValues(metadata);
        if (metadata.abfu() != null && metadata.abfu() != "")
        {
            this.elw[24] &= 0xef;
        }
        else if (metadata.abfy())
        {
            this.elw[24] |= 0x40;
        }
        else if (metadata.abfx())
        {
            this.elw[24] |= 0x10;
        }
        if (metadata.abfp() < 0)
        {
            this.elw[30] = (byte) (90 - metadata.abfp());
        }
        else
        {
            this.elw[30] = (byte) metadata.abfp();
        }
        this.elw[28] = 0x30;
        // When either pmj() or pmo() is false, byte 28 becomes 0x30 | 10 = 0x3A.
        if (!metadata.pmj() || !metadata.pmo())
        {
            this.elw[28] |= 10;
        }
        this.elw[29] = 0x10;
        switch (metadata.abfz())
        {
            case (AlignmentMode2)1:
                this.elw[29] |= 0x40;
                break;
            case (AlignmentMode2)2:
                this.elw[29] |= 0x80;
                break;
        }
    }

    internal void WriteFrameFields(FrameDescriptor frame, FrameParameters parameters)
    {
        this.elw[24] =0x91;
        switch (parameters.amlj())
        {
            case (AlignMode2)1:
                this.elw[0] = 2;
                break;
            case (AlignMode2)3:
                this.elw[0] = 7;
                break;
            case (AlignMode2)6:
                this.elw[0] = 4;
                break;
            case (AlignMode2)7:
                this.elw[0] = 1;
                break;
            case (AlignMode2)8:
                this.elw[0] = 3;
                break;
        }
        switch (parameters.amll())
        {
            case (AlignMode2)0:
                this.elw[1] = 3;
                break;
            case (AlignMode2)1:
                this.elw[1] = 2;
                break;
            case (AlignMode2)3:
                this.elw[1] = 7;
                break;
            case (AlignMode2)6:
                this.elw[1] = 4;
                break;
            case (AlignMode2)9:
                this.elw[1] = 1;
                break;
        }
        // When rzc() is false, bit 0x40 is set whatever the text holds. The text check only runs
        // when rzc() is true.
        if (!frame.rzc())
        {
            this.elw[24] |= 0x40;
        }
        else if (parameters.amlq() != null && parameters.amlq() != "")
        {
            this.elw[24] &= 0xef;
        }
        this.GetHeaderValues(parameters);
        if (parameters.amln() < 0)
        {
            this.elw[30] = (byte) (90 - parameters.amln());
        }
        else
        {
            this.elw[30] = (byte) parameters.amln();
        }
        this.elw[28] = 0x30;
        if (!parameters.pmj() || !parameters.pmo())
        {
            this.elw[28] |= 10;
        }
        this.elw[29] = 0x10;
        switch (parameters.amlr())
        {
            case (AlignmentMode2)1:
                this.elw[29] |= 0x40;
                break;
            case (AlignmentMode2)2:
                this.elw[29] |= 0x80;
                break;
        }
    }

    /// <summary>
    /// Runs the color and output-mode writers and then reads back five values from the buffer as it
    /// stands at that moment.
    /// </summary>
    internal int[] GetHeaderValues(BorderRenderer renderer)
    {
        this.WriteColorFields(renderer.pmf());
        this.ApplyOutputMode(renderer.plp());
        int[] values = new int[5];
        // Byte 2 is 1 from the constructor, which gives 525. ApplyOutputMode with mode 1 sets byte
        // 2 to 2, which yields 269.
        if (this.elw[2] != 1)
        {
            values[0] = 269;
        }
        else
        {
            values[0] = 525;
        }
        values[1] = this.elw[30];
        values[2] = this.elw[0];
        values[3] = this.elw[1];
        // Takes the high nibble of byte 29. For example, 0x50 yields 5.
        values[4] = (byte) ((this.elw[0x1d] & 240) >> 4);
        return values;
    }

    internal void ApplyOutputMode(FormatContainer mode)
    {
        // Mode 1 clears bit 7 of byte 24 and sets byte 2 to 2. Mode 2 only clears that bit. Any
        // other mode leaves the buffer unchanged.
        switch (mode)
        {
            case (FormatContainer)1:
                this.elw[0x18] &= 0x7f;
                this.elw[2] = 2;
                break;

            case (FormatContainer)2:
                this.elw[0x18] &= 0x7f;
                break;
        }
    }
}
