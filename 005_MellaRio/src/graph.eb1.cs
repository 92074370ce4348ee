/*
 * Wraps a slice of a shared byte array as a formula token. ParseToken and AppendText both act only
 * when the first byte is 24, and then branch on the next byte, the subtype. For subtype 7 they
 * read a two-byte row at offset+2 and a one-byte column at offset+4. For subtype 29 under the
 * pivot reference style they read a four-byte index at offset+2. ParseToken yields a cell range or
 * a not-available error, and AppendText writes cell text, a pivot name or a fixed fallback string.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class ByteRangeRef : Expression
{
    #region Constructors

    /// <summary>
    /// The array is stored by reference, not copied; offset marks the token's first byte and count
    /// is how many bytes SameAs compares.
    /// </summary>
    public ByteRangeRef(byte[] data, int offset, int count)
    {
        this.data = data;
        this.offset = offset;
        this.count = count;
    }

    #endregion Constructors

    #region Properties

    public byte[] Data
    {
        get { return data; }
    }

    public int Offset
    {
        get { return offset; }
    }

    public override TokenKind Kind
    {
        get { return TokenKind.ByteRange; }
    }

    public override object Value
    {
        get { return null; }
    }

    public override byte FirstByte
    {
        get { return data[offset]; }
    }

    #endregion Properties

    #region Methods

    public override ExpressionNode ParseToken(ParseContext context)
    {
        byte tokenId = data[offset];
        if (tokenId != 24)
            return null;

        byte subType = data[offset + 1];
        if (subType == 7)
        {
            // One is added to the stored row, so bytes 0x04 0x00 at offset+2 give row 5 on a
            // little-endian machine; the mask keeps the column within 0..255.
            int row = BitConverter.ToUInt16(data, offset + 2) + 1;
            int column = data[offset + 4] & 255;
            // The range runs from that row down to row 65535 in the same column, with a null
            // position.
            return new CellRangeFormulaEntry(new CellInfo2((CellPosition)null, row, column, 65535, column));
        }

        if (subType == 29 && context != null && context.Style == ReferenceStyle.Pivot)
        {
            BitConverter.ToInt32(data, offset + 2);
            context.GetPivotContext().GetCache();
        }

        return new ErrorValue(ErrorKind.NotAvailable);
    }

    public override void AppendText(StringBuilder builder, ParseContext context)
    {
        byte tokenId = data[offset];
        if (tokenId != 24)
            return;

        byte subType = data[offset + 1];
        if (subType == 7)
        {
            // The row is passed as stored, without the one that ParseToken adds; only a string
            // cell value is appended, and anything else falls through to the fallback text.
            CellTarget target = context.Workbook.GetSheet().GetCell(BitConverter.ToUInt16(data, offset + 2), data[offset + 4] & 255);
            if (target != null)
            {
                object text = target.GetValue();
                if (text is string)
                {
                    builder.Append((string)text);
                    return;
                }
            }
        }
        else if (subType == 29 && context != null && context.Style == ReferenceStyle.Pivot)
        {
            int nameIndex = BitConverter.ToInt32(data, offset + 2);

            // A field writer also receives the context culture, while a name writer receives only
            // the index.
            if (context.PivotSource is PivotFieldWriter)
            {
                ((PivotFieldWriter)context.PivotSource).WriteName(builder, nameIndex, context.GetCulture());
                return;
            }

            if (context.PivotSource is PivotNameWriter)
            {
                ((PivotNameWriter)context.PivotSource).WriteName(builder, nameIndex);
                return;
            }
        }

        builder.Append(RecordTableEnumerator.b("", 4));
    }

    public override bool SameAs(ExpressionNode node)
    {
        if (node.Kind != TokenKind.ByteRange)
            return false;

        ByteRangeRef val2 = (ByteRangeRef)node;

        if (this.count != val2.count)
            return false;

        // The same array at the same offset holds the same bytes, so the byte loop is skipped.
        if (this.data == val2.data && this.offset == val2.offset)
            return true;

        for (int i = 0; i < this.count; i++)
        {
            if (this.data[this.offset + i] != val2.data[val2.offset + i])
                return false;
        }

        return true;
    }

    #endregion Methods

    #region Fields

    private byte[] data;
    private int offset;
    private int count;

    #endregion Fields
}
