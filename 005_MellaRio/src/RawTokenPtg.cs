/*
 * Wraps a token stored at an offset inside a shared byte array, where the first byte is the token
 * code and the second a sub-code; only code 24 is handled. Parse turns sub-code 7 into a compiled
 * area reference. AppendTo writes text for sub-code 7 from a looked-up object's string, or for
 * sub-code 29 through the context's formatter. IsEquivalentTo compares tokens by size and bytes.
 */
using System;
using System.Text;

internal class RawTokenPtg : ExpressionNode
{
    private const byte PtgExtended = 24;
    private const byte AttrArea = 7;
    private const byte AttrExternal = 29;

    /// <summary>
    /// The array is stored as given, so every read adds offset to reach this token's bytes.
    /// </summary>
    private byte[] data;
    private int offset;
    private int size;

    public RawTokenPtg(byte[] data, int offset, int size)
    {
        this.data = data;
        this.offset = offset;
        this.size = size;
    }

    public byte[] Bytes
    {
        get { return data; }
    }

    public int StartIndex
    {
        get { return offset; }
    }

    public override TokenKind Kind
    {
        get { return TokenKind.Raw; }
    }

    public override object Value
    {
        get { return null; }
    }

    public override byte PtgCode
    {
        get { return data[offset]; }
    }

    public override FormulaExpression Parse(EvalContext interprtr)
    {
        byte b_type = data[offset];
        // Non-extended tokens return null, whereas unknown extended sub-codes return an
        // Unsupported error below.
        if (b_type != PtgExtended)
            return null;

        byte attr = data[offset + 1];
        if (attr == AttrArea)
        {
            // The two bytes after the sub-code give the index plus one (stored 0 becomes 1); the
            // byte at offset+4 is used as both ends of the area.
            int ixti = System.BitConverter.ToUInt16(data, offset + 2) + 1;
            int area_number = data[offset + 4] & 0xFF;
            return new CompiledToken(new AreaReference(null, ixti, area_number, 0xFFFF, area_number));
        }

        return new ParseError(ParseErrorCode.Unsupported);
    }

    public override void AppendTo(StringBuilder buff, EvalContext interprtr)
    {
        byte b_type = data[offset];
        if (b_type != PtgExtended)
            return;

        byte attr = data[offset + 1];
        if (attr == AttrArea)
        {
            // The index is passed here without the +1 that Parse adds.
            LayoutMetrics ac = interprtr.fio.jpi().adue((int)System.BitConverter.ToUInt16(data, offset + 2), data[offset + 4] & 0xFF);
            if (ac != null)
            {
                object o = ac.rzd();
                if (o is string)
                {
                    buff.Append((string)o);
                    return;
                }
            }
        }
        else if (attr == AttrExternal && interprtr != null && interprtr.fil == OperandType.Reference)
        {
            int addr = System.BitConverter.ToInt32(data, offset + 2);
            ReferenceFormatter refFormatter = interprtr.fip as ReferenceFormatter;
            // ReferenceFormatter is tried before StringFormatter, and the first match returns.
            if (refFormatter != null)
            {
                refFormatter.ahjt(buff, addr, interprtr.fjl());
                return;
            }
            StringFormatter strFormatter = interprtr.fip as StringFormatter;
            if (strFormatter != null)
            {
                strFormatter.ajfo(buff, addr);
                return;
            }
        }

        buff.Append("");
    }

    public override bool IsEquivalentTo(FormulaExpression other)
    {
        if (other.Kind != TokenKind.Raw)
            return false;

        RawTokenPtg that = (RawTokenPtg)other;
        if (size != that.size)
            return false;

        // The same array and start means the same bytes, so the loop is skipped.
        if (data == that.data && offset == that.offset)
            return true;

        for (int i = 0; i < size; i++)
        {
            if (data[offset + i] != that.data[that.offset + i])
                return false;
        }

        return true;
    }
}
