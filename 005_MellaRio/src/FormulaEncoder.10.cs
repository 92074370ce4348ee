using System;
using System.Text;

internal partial class FormulaEncoder
{
    private ArrayToken token;
    internal SheetModel sheetSource;
    /// <summary>
    /// When set, this picks the token layout: a non-null lot() selects the 82 token written by
    /// WriteSheetToken, and otherwise the 81 token written by WriteRangeToken.
    /// </summary>
    internal Observer range;
    internal Observer SecondRange;
    internal string FallbackName;
    internal bool IsCompressed;
    internal string Label;

    internal FormulaEncoder(ArrayToken token, SheetModel sheetSource, string fallbackName)
    {
        this.token = token;
        this.sheetSource = sheetSource;
        this.FallbackName = fallbackName;
    }

    internal FormulaEncoder(ArrayToken token)
    {
        this.token = token;
    }

    internal string GetFormulaText()
    {
        // The formatted text needs a range without lot() and a sheet source; in every other case
        // FallbackName is returned as it stands, which can be null.
        if (this.range != null && this.range.lot() == null && this.sheetSource != null)
        {
            return RecordUtil.fyx(this.range.lop(), this.sheetSource.lhy());
        }
        return this.FallbackName;
    }

    /// <summary>
    /// Adds up a byte count in three parts: a name part, a sheet-name part (or 2 bytes), and a tail
    /// of 6 plus baby(lot()) or a flat 10.
    /// </summary>
    internal int ComputeSize()
    {
        string text = null;
        int num = 0;
        if (this.range == null)
        {
            if (this.FallbackName == null)
            {
                // There is neither a range nor a name, so the size is 0, just as WriteFormula
                // writes nothing in this case.
                return 0;
            }
            bool isNarrow = RangeHelper.babm(this.FallbackName);
            // A string takes 4 bytes plus one byte per character and 1 more when babm reports it
            // narrow, or two bytes per character and 2 more otherwise; for example, a narrow
            // "Sheet1" gives 4 + 7 = 11.
            num += 4 + (isNarrow ? (this.FallbackName.Length + 1) : (this.FallbackName.Length * 2 + 2));
        }
        if (this.sheetSource != null && this.range != null)
        {
            text = this.sheetSource.lhy();
            text = FormulaContext.anff(text, default(NormalizeMode));
            bool isNarrowText = RangeHelper.babm(text);
            num += 4 + (isNarrowText ? (text.Length + 1) : (text.Length * 2 + 2));
        }
        else if (this.FallbackName == null || (this.range != null && this.range.lot() != null))
        {
            // The 2 bytes cover an empty name.
            num += 2;
        }
        if (this.range != null && this.range.lot() != null)
        {
            num += 6 + RangeHelper.baby(this.range.lot());
        }
        else
        {
            num += 10;
        }
        return num;
    }

    /// <summary>
    /// Returns the number of bytes written from offset, which is 0 when there is neither a range
    /// nor a FallbackName.
    /// </summary>
    internal int WriteFormula(byte[] buffer, int offset)
    {
        int num = offset;
        if (this.range != null)
        {
            if (this.range.lot() != null)
            {
                offset += this.WriteSheetToken(buffer, offset);
            }
            else
            {
                offset += this.WriteRangeToken(buffer, offset);
            }
        }
        else
        {
            if (this.FallbackName == null)
            {
                return 0;
            }
            offset += this.WriteRangeToken(buffer, offset);
        }
        return offset - num;
    }

    internal int WriteRangeToken(byte[] buffer, int offset)
    {
        int num = offset;
        buffer[offset] = 81;
        buffer[offset + 1] = 0;
        // Skips the 2-byte opcode and a 2-byte length field, which is filled in once the body is
        // written.
        offset += 4;
        if (this.range != null)
        {
            Array.Copy(BitConverter.GetBytes((ushort)this.range.lov()), 0, buffer, offset, 2);
            // The last row is first + count - 1, so lov() 3 with lor() 2 gives rows 3 to 4; when
            // range is null these six bytes are skipped without being written.
            Array.Copy(BitConverter.GetBytes((ushort)(this.range.lov() + this.range.lor() - 1)), 0, buffer, offset + 2, 2);
            buffer[offset + 4] = (byte)this.range.low();
            // Column bounds are cast to one byte each, so values above 255 wrap.
            buffer[offset + 5] = (byte)(this.range.low() + this.range.los() - 1);
        }
        offset += 6;
        if (this.sheetSource != null)
        {
            offset += BlobCodec.akeu(buffer, offset, this.sheetSource.lhy(), 2, 2);
        }
        else
        {
            string text = this.FallbackName;
            text = FormulaContext.anff(text, default(NormalizeMode));
            // Normalizes the name, then drops its first character before encoding.
            text = text.Substring(1);
            offset += BlobCodec.akeu(buffer, offset, text, 2, 2);
        }
        // The length field counts the bytes after the 4-byte header.
        Array.Copy(BitConverter.GetBytes((short)(offset - num - 4)), 0, buffer, num + 2, 2);
        return offset - num;
    }

    internal int WriteSheetToken(byte[] buffer, int offset)
    {
        int num = offset;
        buffer[offset] = 82;
        buffer[offset + 1] = 0;
        offset += 4;
        buffer[offset++] = (byte)this.range.lot().Length;
        // The byte after the lot() length is skipped and left as it was.
        offset++;
        byte[] array = RangeHelper.babp(this.range.lot());
        if (array == null)
        {
            buffer[offset++] = 0;
        }
        else
        {
            // The flag is 1 only when babp returns a byte count that differs from the character
            // count of lot().
            if (array.Length != this.range.lot().Length)
            {
                buffer[offset++] = 1;
            }
            else
            {
                buffer[offset++] = 0;
            }
            Array.Copy(array, 0, buffer, offset, array.Length);
            offset += array.Length;
        }
        if (this.sheetSource != null)
        {
            offset += BlobCodec.akeu(buffer, offset, this.sheetSource.lhy(), 2, 2);
        }
        else
        {
            // With no sheet source, two zero bytes stand for the sheet name.
            buffer[offset++] = 0;
            buffer[offset++] = 0;
        }
        Array.Copy(BitConverter.GetBytes((short)(offset - num - 4)), 0, buffer, num + 2, 2);
        return offset - num;
    }
}
