/*
 * Converts between a BoolValue and a byte layout held in the base's fyr buffer. Encode builds the
 * buffer from the value's flags, four strings, up to two formula byte arrays and its CellBounds
 * items, and Decode reads the same layout back into a new BoolValue built from the worksheet. The
 * layout is a 4-byte flag header, four length-prefixed strings, two formulas each behind a 4-byte
 * length field, then a 2-byte range count and 8 bytes per range. The maxCount and maxLength fields
 * are shared between the two directions: Encode lowers them to the smallest Left it sees, Decode
 * overwrites them with the first range's values, and MaxCount and MaxLength return whichever ran
 * last.
 */
using System;
using System.Text;

internal class ObjectCodec : PacketBase
{
    private Worksheet2 worksheet;
    /// <summary>
    /// Starts at 0xfffff so the first CellBounds with a smaller Left replaces it. Encode never
    /// resets it, so it holds the minimum over every Encode since construction or the last Decode.
    /// </summary>
    private int maxCount = 0xfffff;
    private int maxLength = 0x3fff;

    internal ObjectCodec(Worksheet2 worksheet)
    {
        base.fyz(0x1be);
        this.worksheet = worksheet;
    }

    internal int MaxCount()
    {
        return this.maxCount;
    }

    internal int MaxLength()
    {
        return this.maxLength;
    }

    /// <summary>
    /// Returns false and writes nothing when kes() is true or kfn() holds no CellBounds. Otherwise
    /// it sizes fyr exactly, fills it and returns true. Both loops skip items that are not
    /// CellBounds, so the count written always matches the ranges written.
    /// </summary>
    internal bool Encode(BoolValue value)
    {
        if (value.kes())
        {
            return false;
        }
        int rangeCount = 0;
        for (int index = 0; index < value.kfn().Count; index++)
        {
            object item = value.kfn()[index];
            if (item is CellBounds)
            {
                CellBounds bounds = (CellBounds) item;
                // Strict less-than keeps the first of several ranges that share the lowest Left,
                // and maxLength always comes from the range that set maxCount.
                if (bounds.Left < this.maxCount)
                {
                    this.maxCount = bounds.Left;
                    this.maxLength = bounds.aees;
                }
                rangeCount++;
            }
        }
        if (rangeCount == 0)
        {
            return false;
        }
        // The 14 fixed bytes are the 4-byte header, two 4-byte formula length fields and the
        // 2-byte range count, and each range adds 8. For example, two ranges, four null strings
        // and no formulas give 14 + 16 + 4*4 = 46.
        int size = 14 + (rangeCount * 8);
        byte[] promptTitle = NameValidator.bbkb(value.kez());
        size += this.GetStringSize(promptTitle);
        byte[] promptText = NameValidator.bbkb(value.keu());
        size += this.GetStringSize(promptText);
        byte[] errorTitle = NameValidator.bbkb(value.kfc());
        size += this.GetStringSize(errorTitle);
        byte[] errorText = NameValidator.bbkb(value.kex());
        size += this.GetStringSize(errorText);
        byte[] formula1 = null;
        // Formula1 is taken only for a type other than Any, and only when kfg() is non-empty or
        // kfp() is set. If kfg() is non-empty but kfp() is null, formula1 stays null and only its
        // empty 4-byte field is written.
        if ((value.kew() != CellKind3.Any) && (((value.kfg() != null) && (value.kfg() != "")) || (value.kfp() != null)))
        {
            formula1 = value.kfp();
        }
        if (formula1 != null)
        {
            size += formula1.Length;
        }
        byte[] formula2 = null;
        // A second formula is written only for Between or NotBetween, and even then not for the
        // List, Custom or Any types.
        if ((value.ket() == ValueKind.Between) || (value.ket() == ValueKind.NotBetween))
        {
            if ((value.kew() != CellKind3.List) && (value.kew() != CellKind3.Custom) && (value.kew() != CellKind3.Any))
            {
                formula2 = value.kfh();
            }
        }
        if (formula2 != null)
        {
            size += formula2.Length;
        }
        base.fyv((short) size);
        base.fyr = new byte[size];
        // The low nibble of byte 0 holds type codes 1 to 7. Any leaves it 0, which Decode maps
        // back to Any.
        switch (value.kew())
        {
            case CellKind3.Any:
                break;

            case CellKind3.Integer:
                base.fyr[0] = 1;
                break;

            case CellKind3.Decimal:
                base.fyr[0] = 2;
                break;

            case CellKind3.List:
                base.fyr[0] = 3;
                // Byte 1 becomes 2 when kfl() is false. Decode turns a clear bit 1 into kfh(true).
                if (!value.kfl())
                {
                    base.fyr[1] = 2;
                }
                // Bit 0x80 is added only when formula1 starts with 0x17 and its length is exactly
                // 3 plus the count in byte 1 (byte 2 is 0) or 3 plus twice that count (byte 2 is
                // 1). For example, 0x17, 2, 0 followed by two bytes has length 5 = 2 + 3 and gets
                // the bit.
                if ((formula1 != null) && (formula1.Length > 0) && (formula1[0] == 0x17))
                {
                    if (formula1[2] == 0)
                    {
                        if (formula1.Length == (formula1[1] + 3))
                        {
                            base.fyr[0] = (byte) (base.fyr[0] | 0x80);
                        }
                    }
                    else if ((formula1[2] == 1) && (formula1.Length == ((2 * formula1[1]) + 3)))
                    {
                        base.fyr[0] = (byte) (base.fyr[0] | 0x80);
                    }
                }
                break;

            case CellKind3.Date:
                base.fyr[0] = 4;
                break;

            case CellKind3.Time:
                base.fyr[0] = 5;
                break;

            case CellKind3.TextLength:
                base.fyr[0] = 6;
                break;

            case CellKind3.Custom:
                base.fyr[0] = 7;
                break;
        }
        // The alert kind sits in bits 4 to 6 of byte 0. Any kind other than Information or Warning
        // leaves them 0, which Decode reads as Stop.
        switch (value.kev())
        {
            case AlignKind.Information:
                base.fyr[0] = (byte) (base.fyr[0] | 0x20);
                break;

            case AlignKind.Warning:
                base.fyr[0] = (byte) (base.fyr[0] | 0x10);
                break;
        }
        if (value.kfd())
        {
            base.fyr[1] = (byte) (base.fyr[1] | 1);
        }
        if (value.kfe())
        {
            // Plain assignment is fine here because byte 2 is still zero at this point, and the
            // later steps only OR into it.
            base.fyr[2] = 4;
        }
        if (value.kff())
        {
            base.fyr[2] = (byte) (base.fyr[2] | 8);
        }
        // The operator goes in the high nibble of byte 2. Between has no case and stays 0, which
        // matches Decode. The Less value 80 is decimal (0x50), and Decode tests the same 80.
        switch (value.ket())
        {
            case ValueKind.Equal:
                base.fyr[2] = (byte) (base.fyr[2] | 0x20);
                break;

            case ValueKind.Greater:
                base.fyr[2] = (byte) (base.fyr[2] | 0x40);
                break;

            case ValueKind.GreaterOrEqual:
                base.fyr[2] = (byte) (base.fyr[2] | 0x60);
                break;

            case ValueKind.Less:
                base.fyr[2] = (byte) (base.fyr[2] | 80);
                break;

            case ValueKind.LessOrEqual:
                base.fyr[2] = (byte) (base.fyr[2] | 0x70);
                break;

            case ValueKind.NotBetween:
                base.fyr[2] = (byte) (base.fyr[2] | 0x10);
                break;

            case ValueKind.NotEqual:
                base.fyr[2] = (byte) (base.fyr[2] | 0x30);
                break;
        }
        // Strings start at offset 4 in the order prompt title, error title, prompt text, error
        // text. Sizing used a different order, but the total is the same. Bits 2 to 7 of byte 1
        // and bits 0 and 1 of byte 2 are never set, so Decode reads ColorScheme.NoControl from any
        // buffer built here.
        int offset = 4;
        if (promptTitle != null)
        {
            // A present string gets its character count as 2 bytes, then a flag byte, then the
            // bytes from bbkb. The flag is 1 when the byte length differs from the character
            // count, and ReadString uses it to choose two bytes per character or one. An empty
            // string writes count 0 with no bytes, and Decode reads that back as null.
            Array.Copy(BitConverter.GetBytes(value.kez().Length), 0, base.fyr, offset, 2);
            if (value.kez().Length != promptTitle.Length)
            {
                base.fyr[offset + 2] = 1;
            }
            offset += 3;
            Array.Copy(promptTitle, 0, base.fyr, offset, promptTitle.Length);
            offset += promptTitle.Length;
        }
        else
        {
            // A null string is written as count 1, flag 0 and one zero byte, 4 bytes in all. This
            // matches GetStringSize's 4 and the null check in ReadString.
            base.fyr[offset] = 1;
            offset += 4;
        }
        if (errorTitle != null)
        {
            Array.Copy(BitConverter.GetBytes(value.kfc().Length), 0, base.fyr, offset, 2);
            if (value.kfc().Length != errorTitle.Length)
            {
                base.fyr[offset + 2] = 1;
            }
            offset += 3;
            Array.Copy(errorTitle, 0, base.fyr, offset, errorTitle.Length);
            offset += errorTitle.Length;
        }
        else
        {
            base.fyr[offset] = 1;
            offset += 4;
        }
        if (promptText != null)
        {
            Array.Copy(BitConverter.GetBytes(value.keu().Length), 0, base.fyr, offset, 2);
            if (value.keu().Length != promptText.Length)
            {
                base.fyr[offset + 2] = 1;
            }
            offset += 3;
            Array.Copy(promptText, 0, base.fyr, offset, promptText.Length);
            offset += promptText.Length;
        }
        else
        {
            base.fyr[offset] = 1;
            offset += 4;
        }
        if (errorText != null)
        {
            Array.Copy(BitConverter.GetBytes(value.kex().Length), 0, base.fyr, offset, 2);
            if (value.kex().Length != errorText.Length)
            {
                base.fyr[offset + 2] = 1;
            }
            offset += 3;
            Array.Copy(errorText, 0, base.fyr, offset, errorText.Length);
            offset += errorText.Length;
        }
        else
        {
            base.fyr[offset] = 1;
            offset += 4;
        }
        if (formula1 != null)
        {
            // The formula length fills the first 2 bytes of a 4-byte field, and the other 2 stay
            // zero. A missing formula leaves the whole field zero, which Decode treats as no
            // formula.
            Array.Copy(BitConverter.GetBytes((ushort) formula1.Length), 0, base.fyr, offset, 2);
            offset += 4;
            Array.Copy(formula1, 0, base.fyr, offset, formula1.Length);
            offset += formula1.Length;
        }
        else
        {
            offset += 4;
        }
        if (formula2 != null)
        {
            Array.Copy(BitConverter.GetBytes((ushort) formula2.Length), 0, base.fyr, offset, 2);
            offset += 4;
            Array.Copy(formula2, 0, base.fyr, offset, formula2.Length);
            offset += formula2.Length;
        }
        else
        {
            offset += 4;
        }
        Array.Copy(BitConverter.GetBytes(rangeCount), 0, base.fyr, offset, 2);
        offset += 2;
        // Each range takes 8 bytes: Left and aeer as 2-byte values, then aees and Bottom as single
        // bytes, each followed by a zero pad byte. This is the layout ReadBounds expects.
        for (int index = 0; index < value.kfn().Count; index++)
        {
            object item = value.kfn()[index];
            if (item is CellBounds)
            {
                CellBounds bounds = (CellBounds) item;
                Array.Copy(BitConverter.GetBytes((ushort) bounds.Left), 0, base.fyr, offset, 2);
                offset += 2;
                Array.Copy(BitConverter.GetBytes((ushort) bounds.aeer), 0, base.fyr, offset, 2);
                offset += 2;
                base.fyr[offset] = (byte) bounds.aees;
                offset += 2;
                base.fyr[offset] = (byte) bounds.Bottom;
                offset += 2;
            }
        }
        return true;
    }

    /// <summary>
    /// Gives 2 count bytes plus 1 flag byte plus the string bytes, or 4 for the null form that
    /// Encode writes.
    /// </summary>
    private int GetStringSize(byte[] bytes)
    {
        if (bytes == null)
        {
            return 4;
        }
        return (bytes.Length + 3);
    }

    /// <summary>
    /// Parses the layout Encode writes. Every field is read before the range count is checked, so a
    /// buffer with zero ranges fills the value's fields but still returns null. There are no length
    /// checks, so a short buffer throws from BitConverter or Array.Copy.
    /// </summary>
    internal BoolValue Decode(byte[] data)
    {
        BoolValue value = new BoolValue(this.worksheet.lqu());
        // Type codes above 7 match no case, and the new value keeps whatever type it was
        // constructed with.
        switch (data[0] & 15)
        {
            case 0:
                value.keu(CellKind3.Any);
                break;

            case 1:
                value.keu(CellKind3.Integer);
                break;

            case 2:
                value.keu(CellKind3.Decimal);
                break;

            case 3:
                value.keu(CellKind3.List);
                break;

            case 4:
                value.keu(CellKind3.Date);
                break;

            case 5:
                value.keu(CellKind3.Time);
                break;

            case 6:
                value.keu(CellKind3.TextLength);
                break;

            case 7:
                value.keu(CellKind3.Custom);
                break;
        }
        switch (data[0] & 0x70)
        {
            case 0:
                value.keu(AlignKind.Stop);
                break;

            case 0x10:
                value.keu(AlignKind.Warning);
                break;

            case 0x20:
                value.keu(AlignKind.Information);
                break;
        }
        value.keu((data[1] & 1) != 0);
        value.kfh((data[1] & 2) == 0);
        // Builds an 8-bit code from bits 2 to 7 of byte 1 as the low six bits and bits 0 and 1 of
        // byte 2 as the top two. For example, byte 1 = 0x14 and byte 2 = 0 give 0x14 >> 2 = 5,
        // FullKatakana. Codes above 10 fall back to NoControl.
        switch (((data[2] & 3) << 6) + ((data[1] & 252) >> 2))
        {
            case 0:
                value.keu(ColorScheme.NoControl);
                break;

            case 1:
                value.keu(ColorScheme.On);
                break;

            case 2:
                value.keu(ColorScheme.Off);
                break;

            case 3:
                value.keu(ColorScheme.Disabled);
                break;

            case 4:
                value.keu(ColorScheme.Hiragana);
                break;

            case 5:
                value.keu(ColorScheme.FullKatakana);
                break;

            case 6:
                value.keu(ColorScheme.HalfKatakana);
                break;

            case 7:
                value.keu(ColorScheme.FullAlpha);
                break;

            case 8:
                value.keu(ColorScheme.HalfAlpha);
                break;

            case 9:
                value.keu(ColorScheme.FullHangul);
                break;

            case 10:
                value.keu(ColorScheme.HalfHangul);
                break;

            default:
                value.keu(ColorScheme.NoControl);
                break;
        }
        value.kfb((data[2] & 4) != 0);
        value.kfa((data[2] & 8) != 0);
        switch (data[2] & 240)
        {
            case 0:
                value.keu(ValueKind.Between);
                break;

            case 0x10:
                value.keu(ValueKind.NotBetween);
                break;

            case 0x20:
                value.keu(ValueKind.Equal);
                break;

            case 0x30:
                value.keu(ValueKind.NotEqual);
                break;

            case 0x40:
                value.keu(ValueKind.Greater);
                break;

            case 80:
                value.keu(ValueKind.Less);
                break;

            case 0x60:
                value.keu(ValueKind.GreaterOrEqual);
                break;

            case 0x70:
                value.keu(ValueKind.LessOrEqual);
                break;
        }
        int offset = 4;
        value.kfa(this.ReadString(data, ref offset));
        value.kfd(this.ReadString(data, ref offset));
        value.kex(this.ReadString(data, ref offset));
        value.kfb(this.ReadString(data, ref offset));
        // Only the first 2 bytes of each 4-byte formula field are read as the size, and a zero
        // size leaves that formula unset.
        int length = BitConverter.ToUInt16(data, offset);
        offset += 4;
        if (length != 0)
        {
            value.kfb(new byte[length]);
            Array.Copy(data, offset, value.kfp(), 0, length);
            offset += length;
        }
        length = BitConverter.ToUInt16(data, offset);
        offset += 4;
        if (length != 0)
        {
            value.keu(new byte[length]);
            Array.Copy(data, offset, value.kfh(), 0, length);
            offset += length;
        }
        ushort rangeCount = BitConverter.ToUInt16(data, offset);
        if (rangeCount == 0)
        {
            return null;
        }
        // The first range's Left and its aees byte (count at offset, range at offset + 2, aees 4
        // bytes into the range) are stored in maxCount and maxLength. They are also passed with
        // the formula bytes to BoolValue.keu, so formulas are converted against the first range
        // listed, not the smallest Left that Encode tracks.
        int firstRow = BitConverter.ToUInt16(data, offset + 2);
        this.maxCount = firstRow;
        int firstColumn = data[offset + 6];
        this.maxLength = firstColumn;
        if (value.kfp() != null)
        {
            value.kfg(BoolValue.keu(this.worksheet.loe(), value.kfp(), 0, value.kew(), firstRow, firstColumn));
        }
        if (value.kfh() != null)
        {
            value.keu(BoolValue.keu(this.worksheet.loe(), value.kfh(), 0, value.kew(), firstRow, firstColumn));
        }
        // Skips the 2-byte count. ReadBounds does not move offset, so the loop adds 8 per range
        // itself.
        offset += 2;
        for (int index = 0; index < rangeCount; index++)
        {
            CellBounds bounds = this.ReadBounds(data, offset);
            offset += 8;
            value.kfn().Add(bounds);
        }
        return value;
    }

    /// <summary>
    /// Reads one 8-byte range entry: a 2-byte Left and a 2-byte aeer, then aees and Bottom from
    /// single bytes, skipping their pad bytes.
    /// </summary>
    private CellBounds ReadBounds(byte[] data, int offset)
    {
        CellBounds bounds = default(CellBounds);
        bounds.Left = BitConverter.ToUInt16(data, offset);
        offset += 2;
        bounds.aeer = BitConverter.ToUInt16(data, offset);
        bounds.aees = data[offset + 2];
        bounds.Bottom = data[offset + 4];
        return bounds;
    }

    /// <summary>
    /// Moves offset past the string it reads. Count 0 is the empty form (3 bytes), and count 1
    /// followed by two zero bytes is Encode's null form (4 bytes); both return null. Otherwise a
    /// nonzero flag means 2*count bytes of UTF-16 follow. A zero flag means count single bytes,
    /// each placed in the low byte of a UTF-16 unit, so it decodes to code point 0 to 255.
    /// </summary>
    private string ReadString(byte[] data, ref int offset)
    {
        ushort length = BitConverter.ToUInt16(data, offset);
        if (length == 0)
        {
            offset += 3;
            return null;
        }
        if ((length == 1) && (data[offset + 2] == 0) && (data[offset + 3] == 0))
        {
            offset += 4;
            return null;
        }
        offset += 2;
        if (data[offset] != 0)
        {
            string text = Encoding.Unicode.GetString(data, offset + 1, 2 * length);
            offset += (2 * length) + 1;
            return text;
        }
        byte[] destination = new byte[2 * length];
        for (int index = 0; index < length; index++)
        {
            destination[2 * index] = data[offset + index + 1];
        }
        offset += length + 1;
        return Encoding.Unicode.GetString(destination);
    }
}
