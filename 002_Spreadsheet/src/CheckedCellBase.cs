/*
 * Validates a formula token stream through a TokenBuffer built over the given TextParser, always
 * looking one token ahead. Each check either throws with that token's value appended to the
 * message, or advances past the token.
 */
using System;
using System.Diagnostics.CodeAnalysis;

internal abstract class CheckedCellBase
{
    private TokenBuffer _context;
    protected FormulaNode CellFormat;

    public CheckedCellBase(TextParser parser)
    {
        _context = new TokenBuffer(parser);
    }

    public void Reset()
    {
        _context.Advance();
    }

    public int ConvertIndex(int index)
    {
        return _context.PeekType(index);
    }

    public LabeledValue GetValue(int index)
    {
        return _context.PeekToken(index);
    }

    public void VerifyIndex(int rowCol)
    {
        // The next token's type must equal rowCol, otherwise message code 16.
        if (ConvertIndex(1) != rowCol)
        {
            throw new System.Exception(EepGlog.GenerateMessage("", 16) + GetValue(1));
        }

        Reset();
    }

    public void ValidateWith(BitSet128 page)
    {
        // The next token's type must be a bit set in page, otherwise message code 9.
        if (!page.ContainsBit(ConvertIndex(1)))
        {
            throw new System.Exception(EepGlog.GenerateMessage("", 9) + GetValue(1));
        }

        Reset();
    }

    public void RejectIndex(int rowCol)
    {
        // The inverse of VerifyIndex: a matching type throws message code 5.
        if (ConvertIndex(1) == rowCol)
        {
            throw new System.Exception(EepGlog.GenerateMessage("", 5) + GetValue(1));
        }
        Reset();
    }

    public FormulaNode GetCellFormat()
    {
        return CellFormat;
    }

}
