/*
 * Wraps a range of a byte array as an unparsed formula token and interprets only a few byte
 * patterns in it. Decode turns a range whose first byte is 24 into a reference token or a Ref
 * error value, and returns null for any other first byte. AppendTo writes text for the same
 * patterns: a cell's string value, a name or reference from the context's formatter, or a text
 * looked up by key 10. IsEquivalentTo compares ranges byte by byte.
 */
using System.Text;

internal class RawFormulaToken : ArrayTokenBase
{
    /// <summary>
    /// Stored as passed, not copied; only the bytes from start for length belong to this token.
    /// </summary>
    private byte[] bytes;

    private int start;

    private int length;

    public RawFormulaToken(byte[] bytes, int start, int length)
    {
        this.bytes = bytes;
        this.start = start;
        this.length = length;
    }

    public byte[] Bytes
    {
        get { return bytes; }
    }

    public int Start
    {
        get { return start; }
    }

    public override TokenKind Kind
    {
        get { return TokenKind.Raw; }
    }

    public override object Payload
    {
        get { return null; }
    }

    public override byte Code
    {
        // Reads the range's first byte, so the range must hold at least one byte.
        get { return bytes[start]; }
    }

    public override Token Decode(ParseContext context)
    {
        byte code = bytes[start];
        if (code != 24)
        {
            return null;
        }

        byte subCode = bytes[start + 1];
        if (subCode == 7)
        {
            // The row is an unsigned 16-bit value at offset 2, in machine byte order, plus one: a
            // stored 4 gives row 5. The column is the single byte at offset 4.
            int row = System.BitConverter.ToUInt16(bytes, start + 2) + 1;
            int column = bytes[start + 4];
            return new ReferenceToken2(new CellAddress((CellLocator)null, row, column, 65535, column));
        }

        // Any other sub-code after a leading 24 decodes to a Ref error value.
        return new EmptyValue(ErrorCode2.Ref);
    }

    /// <summary>
    /// Copies the expression to the returned string.
    /// </summary>
    /// <param name="builder">The string to copy the expression.</param>
    /// <param name="context">The object, that stores actual parsing context.</param>
    public override void AppendTo(StringBuilder builder, ParseContext context)
    {
        int stringKey = 10;
        byte code = bytes[start];
        if (code != 24)
        {
            // A first byte other than 24 appends nothing at all.
            return;
        }

        byte subCode = bytes[start + 1];
        if (subCode == 7)
        {
            // The stored 16-bit row is passed here without the plus one that Decode adds. Only a
            // string value is appended; any other value, or no cell, falls through to the fallback
            // text.
            Operand operand = context.Sheet.GetCells().Find((int)System.BitConverter.ToUInt16(bytes, start + 2), bytes[start + 4]);
            if (operand != null)
            {
                object text = operand.GetValue();
                if (text is string)
                {
                    builder.Append((string)text);
                    return;
                }
            }
        }
        else if (subCode == 29 && context != null && context.Mode == FlagSet.Native)
        {
            // The 32-bit index at offset 2 goes to whichever formatter is present; any other
            // formatter type falls through to the fallback.
            int nameIndex = System.BitConverter.ToInt32(bytes, start + 2);
            if (context.Formatter is NameFormatter)
            {
                ((NameFormatter)context.Formatter).AppendName(builder, nameIndex, context.GetSheet());
                return;
            }

            if (context.Formatter is ReferenceFormatter)
            {
                ((ReferenceFormatter)context.Formatter).AppendReference(builder, nameIndex);
                return;
            }
        }

        // Reached for sub-code 7 without a string cell, for sub-code 29 without a matching mode or
        // formatter, and for any other sub-code.
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey));
    }

    /// <summary>
    /// Tests this instance to another to determine whether they are structurally the same.
    /// </summary>
    public override bool IsEquivalentTo(Token other)
    {
        if (other.GetKind() != TokenKind.Raw)
        {
            return false;
        }

        // Every token reporting the Raw kind is assumed to be this class; any other type would
        // make the cast throw.
        RawFormulaToken token = (RawFormulaToken)(object)other;
        if (length != token.length)
        {
            return false;
        }

        // The same array and start with equal lengths is the same range, so the byte loop is
        // skipped.
        if (bytes == token.bytes && start == token.start)
        {
            return true;
        }

        for (int index = 0; index < length; index++)
        {
            if (bytes[start + index] != token.bytes[token.start + index])
            {
                return false;
            }
        }

        return true;
    }
}
