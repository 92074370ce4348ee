/*
 * Wraps a slice of a byte array as an opaque formula token whose first byte is a code and second a
 * sub-code. Parse and AppendTo act only when the code is 24. For sub-code 7, both read a 16-bit
 * row at offset+2 and a column byte at offset+4: Parse builds a reference area from them, and
 * AppendTo writes that cell's string value. IsSameRecord compares two records byte by byte.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class RawRecord : FormulaToken3
{
    /// <summary>
    /// The array is kept as passed, not copied; offset is the record's first byte and length is its
    /// byte count.
    /// </summary>
    private readonly byte[] data;
    private readonly int offset;
    private readonly int length;

    public RawRecord(byte[] data, int offset, int length)
    {
        this.data = data;
        this.offset = offset;
        this.length = length;
    }

    public byte[] Data
    {
        get { return this.data; }
    }

    public int Offset
    {
        get { return this.offset; }
    }

    public override CellKind TokenKind
    {
        get { return CellKind.Raw; }
    }

    public override object Value
    {
        get { return null; }
    }

    public override byte TokenCode
    {
        get { return this.data[this.offset]; }
    }

    public override Cell Parse(FormulaContext context)
    {
        byte code = this.data[this.offset];
        // Any other code parses to null.
        if (code != 24)
            return null;
        byte subCode = this.data[this.offset + 1];
        if (subCode == 7)
        {
            // The stored row is raised by one, so a stored 0 becomes row 1.
            int row = BitConverter.ToUInt16(this.data, this.offset + 2) + 1;
            int column = this.data[this.offset + 4] & byte.MaxValue;
            // The area runs from that row down to ushort.MaxValue in a single column.
            return new CellReferenceToken(new CellArea2((CellAddress) null, row, column, ushort.MaxValue, column));
        }
        // Any sub-code other than 7 under code 24 yields a Ref error.
        return new CellDefaults(ErrorValue.Ref);
    }

    public override void AppendTo(StringBuilder builder, FormulaContext context)
    {
        int iindex = 3;
        byte code = this.data[this.offset];
        if (code != 24)
            return;
        byte subCode = this.data[this.offset + 1];
        if (subCode == 7)
        {
            EvalContext cell = context.Sheet.GetCells().GetCell(BitConverter.ToUInt16(this.data, this.offset + 2), this.data[this.offset + 4] & byte.MaxValue);
            // Only a string value is written; a missing cell or a non-string value falls through
            // to the final append.
            if (cell != null)
            {
                object value = cell.GetValue();
                if (value is string)
                {
                    builder.Append((string) value);
                    return;
                }
            }
        }
        else if (subCode == 29 && context != null && context.Mode == CalcMode.Pivot)
        {
            int index = BitConverter.ToInt32(this.data, this.offset + 2);
            // Writers of other types fall through to the final append.
            if (context.Writer is FormulaRecordWriter)
            {
                ((FormulaRecordWriter) context.Writer).AppendName(builder, index, context.GetSheetIndex());
                return;
            }
            if (context.Writer is TextRecordWriter)
            {
                ((TextRecordWriter) context.Writer).AppendName(builder, index);
                return;
            }
        }
        builder.Append(RecordTableEnumerator.Decode("", iindex));
    }

    public override bool IsSameRecord(Cell other)
    {
        if (other.GetKind() != CellKind.Raw)
            return false;
        RawRecord record = (RawRecord) other;
        if (this.length != record.length)
            return false;
        // The same array and offset mean the same bytes, so the loop is skipped.
        if (this.data == record.data && this.offset == record.offset)
            return true;
        for (int index = 0; index < this.length; ++index)
        {
            if (this.data[this.offset + index] != record.data[record.offset + index])
                return false;
        }
        return true;
    }
}
