using System;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet;
using Spire.Spreadsheet.Data;
using Spire.Spreadsheet.DataFormat;
using Spire.Spreadsheet.Exceptions;
using Spire.Spreadsheet.Math;
using Spire.Spreadsheet.Core.Specification;
using Spire.Spreadsheet.CalculationEngine.FormulaParsing;

internal abstract class AssertionBase
{
    private Engine engine;

    protected FormulaNode session;

    public AssertionBase(DataSource source)
    {
        this.engine = new Engine(source);
    }

    public void Finish()
    {
        this.engine.ᜃ();
    }

    public int Lookup(int offset)
    {
        return this.engine.ᜀ(offset);
    }

    public Result Fetch(int offset)
    {
        return this.engine.ᜁ(offset);
    }

    public void ExpectEqual(int expected)
    {
        if (this.Lookup(1) != expected)
        {
            throw new Exception(HeaderClickEventHandler.b("", 3) + (object)this.Fetch(1));
        }
        this.Finish();
    }

    public void ExpectMatch(Validator validator)
    {
        if (!validator.ᜀ(this.Lookup(1)))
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
