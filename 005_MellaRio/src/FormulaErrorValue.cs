/*
 * An expression node for a formula error constant, optionally prefixed by a sheet address, with
 * shared static instances for each error kind.
 */
using System.Text;

internal partial class FormulaErrorValue : ExpressionNode
{
    public FormulaErrorValue(ErrorValue type)
    {
        errorCode = type;
    }

    public FormulaErrorValue(ErrorValue type, CellAddress refSheet) : this(type)
    {
        errorRange = refSheet;
    }

    public ErrorValue GetErrorCode()
    {
        return errorCode;
    }

    public override ValueKind GetValueKind()
    {
        return ValueKind.Error;
    }

    public override object Root()
    {
        return errorCode;
    }

    public override byte GetTokenCode()
    {
        return 28;
    }

    public override bool ContainsReference(CellValue8 sheet)
    {
        return false;
    }

    public override bool CreateState()
    {
        return true;
    }

    /// <summary>
    /// With an address attached, the text is the address, then '!', then the error name; a context,
    /// when given, is used to render the address.
    /// </summary>
    public override void AppendTo(StringBuilder builder, CellContext2 book)
    {
        if (errorRange != null)
        {
            if (book == null)
            {
                CellAddressFormatter.AppendAddress(errorRange, builder);
            }
            else
            {
                CellAddressFormatter.AppendAddress(book, errorRange, builder);
            }
            builder.Append('!');
        }
        builder.Append(RecordCodeLookup.RecordKindToName(errorCode));
    }

    /// <summary>
    /// Descriptor 0 is taken to mean an error node before the cast; only the error codes are
    /// compared, so two nodes with different addresses still count as equal.
    /// </summary>
    public override bool IsEquivalent(Expression e)
    {
        if ((int)e.Descriptor() == 0)
        {
            FormulaErrorValue sp = (FormulaErrorValue)e;
            return sp.errorCode == errorCode;
        }
        return false;
    }

    /// <summary>
    /// These shared instances carry no address and are returned directly by operators such as the
    /// range intersection.
    /// </summary>
    static FormulaErrorValue()
    {
        Num = new FormulaErrorValue(ErrorValue.Num);
        Value2 = new FormulaErrorValue(ErrorValue.Value);
        Ref = new FormulaErrorValue(ErrorValue.Ref);
        Null = new FormulaErrorValue(ErrorValue.Null);
        Name2 = new FormulaErrorValue(ErrorValue.Name);
        NotAvailable = new FormulaErrorValue(ErrorValue.NotAvailable);
        Spill = new FormulaErrorValue(ErrorValue.Spill);
        Div0 = new FormulaErrorValue(ErrorValue.Div0);
        Circular = new FormulaErrorValue(ErrorValue.Circular);
    }
}
