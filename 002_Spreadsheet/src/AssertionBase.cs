/*
 * Provides lookahead checks over a TokenBuffer built from a TextParser. Lookup and Fetch peek at
 * the token at a given offset without consuming it. Each Expect method tests the token at offset
 * 1, throws an exception whose message ends with that token if the test fails, and otherwise
 * consumes the token through Finish.
 */
using System;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet;

internal abstract class AssertionBase
{
    private TokenBuffer engine;

    /// <summary>
    /// Protected so derived classes can set it, and GetSession returns it.
    /// </summary>
    protected FormulaNode session;

    public AssertionBase(TextParser source)
    {
        this.engine = new TokenBuffer(source);
    }

    public void Finish()
    {
        this.engine.Advance();
    }

    public int Lookup(int offset)
    {
        return this.engine.PeekType(offset);
    }

    public LabeledValue Fetch(int offset)
    {
        return this.engine.PeekToken(offset);
    }

    public void ExpectEqual(int expected)
    {
        if (this.Lookup(1) != expected)
        {
            throw new Exception(HeaderClickEventHandler.b("", 3) + (object)this.Fetch(1));
        }
        this.Finish();
    }

    /// <summary>
    /// Passes when the validator has the bit for the next token's type set, so one call can accept
    /// several token types.
    /// </summary>
    public void ExpectMatch(BitSet128 validator)
    {
        if (!validator.ContainsBit(this.Lookup(1)))
        {
            throw new Exception(HeaderClickEventHandler.b("", 11) + (object)this.Fetch(1));
        }
        this.Finish();
    }

    public void ExpectNotEqual(int unexpected)
    {
        if (this.Lookup(1) == unexpected)
        {
            throw new Exception(HeaderClickEventHandler.b("", 7) + (object)this.Fetch(1));
        }
        this.Finish();
    }

    public FormulaNode GetSession()
    {
        return this.session;
    }
}
