/*
 * Converts validation rules to and from a byte payload: TryEncode sizes and fills the inherited
 * Data buffer from a CellRecord6, and Decode rebuilds a CellRecord6 from a byte array. Both use
 * one layout: four option bytes of packed flags, four length-prefixed strings, two formula blocks,
 * then a two-byte range count followed by eight-byte range entries. WriteString/ReadString,
 * WriteFormula and ReadRange mirror each other, and GetStringSize must agree with WriteString so
 * the precomputed size fits exactly. Both directions also update pageLimit and pageSpan, which
 * keep a row and column taken from the ranges between calls.
 */
using System;
using System.Text;

internal class MessageCodec : PacketBase
{
    /// <summary>
    /// Supplies the owner for new records and the formula parser; only Decode uses it.
    /// </summary>
    private SheetContext3 context;
    /// <summary>
    /// Starts at 1048575 and 16383; TryEncode only lowers pageLimit, carrying that range's
    /// FirstColumn into pageSpan, and the values persist across calls, while Decode overwrites both
    /// with the first decoded range.
    /// </summary>
    private int pageLimit = 1048575;
    private int pageSpan = 16383;

    internal MessageCodec(SheetContext3 context)
    {
        SetRecordCode((short)446);
        this.context = context;
    }

    internal int PageLimit
    {
        get { return pageLimit; }
    }

    internal int PageSpan
    {
        get { return pageSpan; }
    }

    /// <summary>
    /// Returns false and leaves Data untouched when the record is empty or holds no CellRange
    /// items; otherwise computes the exact size first, then fills Data.
    /// </summary>
    internal bool TryEncode(CellRecord6 record)
    {
        if (record.IsEmpty())
        {
            return false;
        }

        // Non-CellRange items are skipped here and in the writing loop, so the count matches the
        // entries written.
        int rangeCount = 0;
        for (int index = 0; index < record.GetRanges().Count; index++)
        {
            object item = record.GetRanges()[index];
            if (!(item is CellRange))
            {
                continue;
            }
            CellRange range = (CellRange)item;
            // The strict comparison keeps the first of several ranges sharing the lowest row;
            // ranges at rows 5 then 2 leave pageLimit at 2 with that range's column.
            if (range.FirstRow < pageLimit)
            {
                pageLimit = range.FirstRow;
                pageSpan = range.FirstColumn;
            }
            rangeCount++;
        }
        if (rangeCount == 0)
        {
            return false;
        }

        // The fixed 14 bytes are the four option bytes, two four-byte formula headers and the
        // two-byte range count; each range adds 8. One range, four null strings and no formulas
        // gives 14 + 8 + 4*4 = 38.
        int size = 14 + rangeCount * 8;
        byte[] promptTitle = NameValidator.GetStringBytes(record.GetPromptTitle());
        size += GetStringSize(promptTitle);
        byte[] promptText = NameValidator.GetStringBytes(record.GetPromptText());
        size += GetStringSize(promptText);
        byte[] errorTitle = NameValidator.GetStringBytes(record.GetErrorTitle());
        size += GetStringSize(errorTitle);
        byte[] errorText = NameValidator.GetStringBytes(record.GetErrorText());
        size += GetStringSize(errorText);

        byte[] formula1 = null;
        // Formula1 is left out for ViewKind.Any and otherwise kept only when text or bytes exist;
        // only the byte form is written.
        if (record.GetValidationType() != ViewKind.Any)
        {
            if (!string.IsNullOrEmpty(record.GetFormula1Text()) || record.GetFormula1Bytes() != null)
            {
                formula1 = record.GetFormula1Bytes();
            }
        }
        if (formula1 != null)
        {
            size += formula1.Length;
        }

        byte[] formula2 = null;
        // A second formula is written only for Between and NotBetween, and only for types other
        // than List, Custom and Any.
        if (record.GetOperator() == CellKind.Between || record.GetOperator() == CellKind.NotBetween)
        {
            if (record.GetValidationType() != ViewKind.List
                && record.GetValidationType() != ViewKind.Custom
                && record.GetValidationType() != ViewKind.Any)
            {
                formula2 = record.GetFormula2Bytes();
            }
        }
        if (formula2 != null)
        {
            size += formula2.Length;
        }

        // The new array is zeroed, so unset flags and reserved bytes stay 0 and the flags below
        // can be OR-ed in.
        SetRecordLength((short)size);
        Data = new byte[size];

        // The low nibble of byte 0 holds the type; Any leaves it 0, which Decode maps back to Any.
        switch (record.GetValidationType())
        {
            case ViewKind.Any:
                break;
            case ViewKind.Integer:
                Data[0] = 1;
                break;
            case ViewKind.Decimal:
                Data[0] = 2;
                break;
            case ViewKind.List:
                Data[0] = 3;
                // Bit 2 of byte 1 is set when the drop-down is hidden, the inverse of the setting,
                // and Decode reads it the same way.
                if (!record.GetShowDropDown())
                {
                    Data[1] = 2;
                }
                // Sets bit 128 when formula1 is a single string token and nothing else: byte 1 is
                // its character count and byte 2 its width flag, so five one-byte characters need
                // length 5 + 3 = 8, or 2*5 + 3 = 13 when wide.
                if (formula1 != null && formula1.Length > 0 && formula1[0] == 23)
                {
                    if (formula1[2] == 0)
                    {
                        if (formula1.Length == formula1[1] + 3)
                        {
                            Data[0] |= 128;
                        }
                    }
                    else if (formula1[2] == 1 && formula1.Length == 2 * formula1[1] + 3)
                    {
                        Data[0] |= 128;
                    }
                }
                break;
            case ViewKind.Date:
                Data[0] = 4;
                break;
            case ViewKind.Time:
                Data[0] = 5;
                break;
            case ViewKind.TextLength:
                Data[0] = 6;
                break;
            case ViewKind.Custom:
                Data[0] = 7;
                break;
        }

        // The error style shares byte 0 with the type, in bits 16 and 32; Stop is the zero value.
        switch (record.GetErrorStyle())
        {
            case AlertStyle.Information:
                Data[0] |= 32;
                break;
            case AlertStyle.Stop:
                break;
            case AlertStyle.Warning:
                Data[0] |= 16;
                break;
        }

        if (record.GetAllowBlank())
        {
            Data[1] |= 1;
        }
        if (record.GetShowInput())
        {
            // Plain assignment works because byte 2 is still zero here; the later flags and the
            // operator are OR-ed onto it.
            Data[2] = 4;
        }
        if (record.GetShowError())
        {
            Data[2] |= 8;
        }

        // The operator fills the high nibble of byte 2; Between has no case and stays 0, which
        // Decode reads as Between.
        switch (record.GetOperator())
        {
            case CellKind.Equal:
                Data[2] |= 32;
                break;
            case CellKind.Greater:
                Data[2] |= 64;
                break;
            case CellKind.GreaterOrEqual:
                Data[2] |= 96;
                break;
            case CellKind.Less:
                Data[2] |= 80;
                break;
            case CellKind.LessOrEqual:
                Data[2] |= 112;
                break;
            case CellKind.None:
                break;
            case CellKind.NotBetween:
                Data[2] |= 16;
                break;
            case CellKind.NotEqual:
                Data[2] |= 48;
                break;
        }

        // Strings go after the option bytes as prompt title, error title, prompt text, error text,
        // the order Decode reads them in.
        int offset = 4;
        WriteString(promptTitle, record.GetPromptTitle(), ref offset);
        WriteString(errorTitle, record.GetErrorTitle(), ref offset);
        WriteString(promptText, record.GetPromptText(), ref offset);
        WriteString(errorText, record.GetErrorText(), ref offset);
        WriteFormula(formula1, ref offset);
        WriteFormula(formula2, ref offset);

        // Only the low two bytes of the count are copied, in the machine's byte order, as
        // BitConverter reads them back in Decode.
        Array.Copy(BitConverter.GetBytes(rangeCount), 0, Data, offset, 2);
        offset += 2;
        for (int index = 0; index < record.GetRanges().Count; index++)
        {
            object item = record.GetRanges()[index];
            if (!(item is CellRange))
            {
                continue;
            }
            CellRange range = (CellRange)item;
            // Each entry is eight bytes: rows as 16-bit values, then each column as one byte
            // followed by an untouched padding byte; the casts truncate larger values.
            Array.Copy(BitConverter.GetBytes((ushort)range.FirstRow), 0, Data, offset, 2);
            offset += 2;
            Array.Copy(BitConverter.GetBytes((ushort)range.LastRow), 0, Data, offset, 2);
            offset += 2;
            Data[offset] = (byte)range.FirstColumn;
            offset += 2;
            Data[offset] = (byte)range.LastColumn;
            offset += 2;
        }
        return true;
    }

    /// <summary>
    /// Writes a two-byte character count, a flag byte set to 1 when the byte count differs from the
    /// character count, then the bytes. The null case writes count 1, flag 0 and a zero character,
    /// which ReadString turns back into null; either way it consumes GetStringSize(bytes).
    /// </summary>
    private void WriteString(byte[] bytes, string text, ref int offset)
    {
        if (bytes != null)
        {
            Array.Copy(BitConverter.GetBytes(text.Length), 0, Data, offset, 2);
            if (text.Length != bytes.Length)
            {
                Data[offset + 2] = 1;
            }
            offset += 3;
            Array.Copy(bytes, 0, Data, offset, bytes.Length);
            offset += bytes.Length;
        }
        else
        {
            Data[offset] = 1;
            offset += 4;
        }
    }

    /// <summary>
    /// Writes a two-byte length, leaves two zero bytes, then the formula; an absent formula becomes
    /// four zero bytes, which Decode reads as length 0.
    /// </summary>
    private void WriteFormula(byte[] formula, ref int offset)
    {
        if (formula != null)
        {
            Array.Copy(BitConverter.GetBytes((ushort)formula.Length), 0, Data, offset, 2);
            offset += 4;
            Array.Copy(formula, 0, Data, offset, formula.Length);
            offset += formula.Length;
        }
        else
        {
            offset += 4;
        }
    }

    /// <summary>
    /// Must match WriteString: three header bytes plus the data, or four bytes for the null
    /// placeholder.
    /// </summary>
    private int GetStringSize(byte[] bytes)
    {
        if (bytes == null)
        {
            return 4;
        }
        return bytes.Length + 3;
    }

    /// <summary>
    /// Returns null when the payload lacks the four option bytes, a string or formula block
    /// overruns the buffer, the range count is zero, or the ranges overrun; each bound is checked
    /// before reading.
    /// </summary>
    internal CellRecord6 Decode(byte[] data)
    {
        if (data.Length < 4)
        {
            return null;
        }

        CellRecord6 record = new CellRecord6(context.GetOwner());

        // Values 8 to 15 match no case and leave the type as the new record set it.
        switch (data[0] & 15)
        {
            case 0:
                record.SetValidationType(ViewKind.Any);
                break;
            case 1:
                record.SetValidationType(ViewKind.Integer);
                break;
            case 2:
                record.SetValidationType(ViewKind.Decimal);
                break;
            case 3:
                record.SetValidationType(ViewKind.List);
                break;
            case 4:
                record.SetValidationType(ViewKind.Date);
                break;
            case 5:
                record.SetValidationType(ViewKind.Time);
                break;
            case 6:
                record.SetValidationType(ViewKind.TextLength);
                break;
            case 7:
                record.SetValidationType(ViewKind.Custom);
                break;
        }

        // Masked values 48 and above match no case and leave the error style unchanged.
        switch (data[0] & 112)
        {
            case 0:
                record.SetErrorStyle(AlertStyle.Stop);
                break;
            case 16:
                record.SetErrorStyle(AlertStyle.Warning);
                break;
            case 32:
                record.SetErrorStyle(AlertStyle.Information);
                break;
        }

        record.SetAllowBlank((data[1] & 1) != 0);
        record.SetShowDropDown((data[1] & 2) == 0);

        // The IME mode spans two bytes: the top six bits of byte 1 form the low part, the bottom
        // two bits of byte 2 the high part. Byte 1 = 8 and byte 2 = 0 give (8 & 252) >> 2 = 2,
        // Off; anything above 10 falls back to NoControl.
        switch (((data[2] & 3) << 6) + ((data[1] & 252) >> 2))
        {
            case 0:
                record.SetImeMode(RecordTypeD.NoControl);
                break;
            case 1:
                record.SetImeMode(RecordTypeD.On);
                break;
            case 2:
                record.SetImeMode(RecordTypeD.Off);
                break;
            case 3:
                record.SetImeMode(RecordTypeD.Disable);
                break;
            case 4:
                record.SetImeMode(RecordTypeD.Hiragana);
                break;
            case 5:
                record.SetImeMode(RecordTypeD.FullKatakana);
                break;
            case 6:
                record.SetImeMode(RecordTypeD.HalfKatakana);
                break;
            case 7:
                record.SetImeMode(RecordTypeD.FullAlpha);
                break;
            case 8:
                record.SetImeMode(RecordTypeD.HalfAlpha);
                break;
            case 9:
                record.SetImeMode(RecordTypeD.FullHangul);
                break;
            case 10:
                record.SetImeMode(RecordTypeD.HalfHangul);
                break;
            default:
                record.SetImeMode(RecordTypeD.NoControl);
                break;
        }

        record.SetShowInput((data[2] & 4) != 0);
        record.SetShowError((data[2] & 8) != 0);

        switch (data[2] & 240)
        {
            case 0:
                record.SetOperator(CellKind.Between);
                break;
            case 16:
                record.SetOperator(CellKind.NotBetween);
                break;
            case 32:
                record.SetOperator(CellKind.Equal);
                break;
            case 48:
                record.SetOperator(CellKind.NotEqual);
                break;
            case 64:
                record.SetOperator(CellKind.Greater);
                break;
            case 80:
                record.SetOperator(CellKind.Less);
                break;
            case 96:
                record.SetOperator(CellKind.GreaterOrEqual);
                break;
            case 112:
                record.SetOperator(CellKind.LessOrEqual);
                break;
        }

        // Each HasString check guarantees the following ReadString stays inside the buffer.
        int offset = 4;
        if (!HasString(data, offset))
        {
            return null;
        }
        record.SetPromptTitle(ReadString(data, ref offset));
        if (!HasString(data, offset))
        {
            return null;
        }
        record.SetErrorTitle(ReadString(data, ref offset));
        if (!HasString(data, offset))
        {
            return null;
        }
        record.SetPromptText(ReadString(data, ref offset));
        if (!HasString(data, offset))
        {
            return null;
        }
        record.SetErrorText(ReadString(data, ref offset));

        int firstRow = 0;
        int firstColumn = 0;

        if (offset + 4 > data.Length)
        {
            return null;
        }
        // Two-byte length, two skipped bytes, then the formula; a zero length leaves Formula1Bytes
        // unset, so it is not parsed below.
        int length = BitConverter.ToUInt16(data, offset);
        offset += 4;
        if (offset + length > data.Length)
        {
            return null;
        }
        if (length != 0)
        {
            record.SetFormula1Bytes(new byte[length]);
            Array.Copy(data, offset, record.GetFormula1Bytes(), 0, length);
            offset += length;
        }

        if (offset + 4 > data.Length)
        {
            return null;
        }
        length = BitConverter.ToUInt16(data, offset);
        offset += 4;
        if (offset + length > data.Length)
        {
            return null;
        }
        if (length != 0)
        {
            record.SetFormula2Bytes(new byte[length]);
            Array.Copy(data, offset, record.GetFormula2Bytes(), 0, length);
            offset += length;
        }

        if (offset + 2 > data.Length)
        {
            return null;
        }
        ushort count = BitConverter.ToUInt16(data, offset);
        if (count == 0)
        {
            return null;
        }
        if (offset + 2 + count * 8 > data.Length)
        {
            return null;
        }

        // The first entry starts two bytes past the count, with its row at offset + 2 and first
        // column at offset + 6.
        ushort row = BitConverter.ToUInt16(data, offset + 2);
        firstRow = row;
        pageLimit = row;
        byte column = data[offset + 6];
        firstColumn = column;
        pageSpan = column;

        // Each formula is parsed only if its bytes were read, using the validation type and the
        // first range's top-left row and column.
        if (record.GetFormula1Bytes() != null)
        {
            record.SetFormula1(CellRecord6.ParseFormula(context.GetFormulaParser(), record.GetFormula1Bytes(), 0, record.GetValidationType(), firstRow, firstColumn));
        }
        if (record.GetFormula2Bytes() != null)
        {
            record.SetFormula2(CellRecord6.ParseFormula(context.GetFormulaParser(), record.GetFormula2Bytes(), 0, record.GetValidationType(), firstRow, firstColumn));
        }

        offset += 2;
        for (int index = 0; index < count; index++)
        {
            CellRange range = ReadRange(data, offset);
            offset += 8;
            record.GetRanges().Add((object)range);
        }
        return record;
    }

    /// <summary>
    /// Matches TryEncode's entry: columns sit at bytes 4 and 6 of the entry and their padding bytes
    /// are ignored. The caller advances its own offset by 8.
    /// </summary>
    private CellRange ReadRange(byte[] data, int offset)
    {
        CellRange range = default(CellRange);
        range.FirstRow = BitConverter.ToUInt16(data, offset);
        offset += 2;
        range.LastRow = BitConverter.ToUInt16(data, offset);
        range.FirstColumn = data[offset + 2];
        range.LastColumn = data[offset + 4];
        offset += 6;
        return range;
    }

    /// <summary>
    /// A block needs three header bytes plus the count, doubled when the flag is nonzero; a zero
    /// count needs only the header. Count 4 with flag 1 at offset 4 needs 4 + 3 + 8 = 15 bytes.
    /// </summary>
    private bool HasString(byte[] data, int offset)
    {
        if (offset + 3 > data.Length)
        {
            return false;
        }
        int length = BitConverter.ToUInt16(data, offset);
        if (length == 0)
        {
            return true;
        }
        int size = data[offset + 2] != 0 ? 2 * length : length;
        return offset + 3 + size <= data.Length;
    }

    /// <summary>
    /// Returns null for a zero count, consuming three bytes, and for the one-zero-character
    /// placeholder, consuming four.
    /// </summary>
    private string ReadString(byte[] data, ref int offset)
    {
        ushort length = BitConverter.ToUInt16(data, offset);
        if (length == 0)
        {
            offset += 3;
            return null;
        }
        if (length == 1 && data[offset + 2] == 0 && data[offset + 3] == 0)
        {
            offset += 4;
            return null;
        }

        offset += 2;
        if (data[offset] != 0)
        {
            // With the flag set, reads 2*length bytes after the flag as UTF-16.
            string text = Encoding.Unicode.GetString(data, offset + 1, 2 * length);
            offset += 2 * length + 1;
            return text;
        }

        // With the flag clear, each byte becomes the low byte of a UTF-16 unit with a zero high
        // byte, so byte 65 becomes "A".
        byte[] buffer = new byte[2 * length];
        for (int index = 0; index < length; index++)
        {
            buffer[2 * index] = data[offset + index + 1];
        }
        offset += length + 1;
        return Encoding.Unicode.GetString(buffer);
    }
}
