/*
 * Wraps a slice of a shared byte record as a formula node of kind Data, whose first byte is the
 * token code. Only code 24 is handled, and the next byte selects a sub-type. Parse turns sub-type
 * 7 into a range reference and any other sub-type into a not-available error. AppendTo writes text
 * for sub-types 7 and 29 and otherwise writes a fixed fallback string. IsSameAs compares two
 * segments byte by byte over their stored length.
 */
using System;
using System.Text;

internal class DataSegment : CellBase
{
    /// <summary>
    /// The whole record array is held, not a copy; offset and length mark this node's part.
    /// </summary>
    private byte[] data;
    private int offset;
    private int length;

    public DataSegment(
        byte[] record,
        int offset,
        int length)
    {
        this.data = record;
        this.offset = offset;
        this.length = length;
    }

    public byte[] Bytes
    {
        get { return data; }
    }

    public int Offset
    {
        get { return offset; }
    }

    public override NodeKind Kind
    {
        get { return NodeKind.Data; }
    }

    public override object Payload
    {
        get { return null; }
    }

    public override byte TokenCode
    {
        get { return data[offset]; }
    }

    public override Operand Parse(Scope scope)
    {
        if (data[offset] != 24)
        {
            return null;
        }

        byte subType = data[offset + 1];
        if (subType == 7)
        {
            // The row is a 16-bit value at offset+2 and the column is a byte at offset+4. The
            // stored row is zero-based, so stored row 9 with column 3 gives a range from row 10 to
            // 65535 in column 3.
            int row = BitConverter.ToUInt16(data, offset + 2) + 1;
            int column = data[offset + 4] & 255;
            return new RangeReferenceToken(new CellRange2((CellRef)null, row, column, 65535, column));
        }

        return new ParseError(ErrorCode.NotAvailable);
    }

    public override void AppendTo(
        StringBuilder sb,
        Scope scope)
    {
        if (data[offset] != 24)
        {
            return;
        }

        byte subType = data[offset + 1];
        if (subType == 7)
        {
            // The raw stored row is passed here, without the +1 used in Parse.
            CellRangeSet range = scope.fmp.jtn().aeak((int)BitConverter.ToUInt16(data, offset + 2), data[offset + 4] & 255);
            if (range != null)
            {
                object value = range.sej();
                if (value is string)
                {
                    sb.Append((string)value);
                    return;
                }
            }
        }
        else if (subType == 29 && scope != null && scope.fmm == CellType.Formula)
        {
            // A 32-bit index at offset+2 goes to whichever writer the scope holds; if it is
            // neither type, the fallback text is written.
            int index = BitConverter.ToInt32(data, offset + 2);
            if (scope.fmq is ExpressionWriter)
            {
                ((ExpressionWriter)scope.fmq).ahqa(sb, index, scope.fnm());
                return;
            }

            if (scope.fmq is IntegerWriter)
            {
                ((IntegerWriter)scope.fmq).ajlz(sb, index);
                return;
            }
        }

        sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
    }

    public override bool IsSameAs(
        Operand other)
    {
        if (other.OperandKind != NodeKind.Data)
        {
            return false;
        }

        DataSegment segment = (DataSegment)other;
        if (length != segment.length)
        {
            return false;
        }

        // The same array and offset with equal length hold the same bytes, so the loop is skipped.
        if (data == segment.data && offset == segment.offset)
        {
            return true;
        }

        for (int i = 0; i < length; i++)
        {
            if (data[offset + i] != segment.data[segment.offset + i])
            {
                return false;
            }
        }

        return true;
    }
}
