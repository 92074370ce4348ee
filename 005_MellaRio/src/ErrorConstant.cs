/*
 * Represents an error value that appears as a constant in a formula, optionally qualified by a
 * sheet reference. The static constructor creates one shared instance per common error code, and
 * the area operators return these instances directly. When written out, the optional sheet part
 * comes first, then '!', then the text that ErrorFactory supplies for the code.
 */
using System.Text;

/// <summary>
/// Error value used as a constant in formulas.
/// </summary>
internal class ErrorConstant : ExpressionNode
{
    public static readonly ErrorConstant NumError;
    public static readonly ErrorConstant NAError;
    public static readonly ErrorConstant NameError;
    public static readonly ErrorConstant Div0Error;
    public static readonly ErrorConstant NullError;
    public static readonly ErrorConstant RefError;
    public static readonly ErrorConstant ValueError;
    public static readonly ErrorConstant GettingDataError;
    public static readonly ErrorConstant SpillError;

    private CalcError errorCode;
    /// <summary>
    /// Null unless the two-argument constructor is used. When set, AppendTo writes a sheet prefix
    /// before the error text.
    /// </summary>
    private CellAddress sheetReference;

    public ErrorConstant(CalcError errorCode)
    {
        this.errorCode = errorCode;
    }

    public ErrorConstant(CalcError errorCode, CellAddress sheetReference)
    {
        this.errorCode = errorCode;
        this.sheetReference = sheetReference;
    }

    public CalcError ErrorCode
    {
        get { return errorCode; }
    }

    public override ValueKind2 ElementType
    {
        get { return ValueKind2.Error; }
    }

    public override object Value
    {
        get { return errorCode; }
    }

    public override byte TokenCode
    {
        get { return 28; }
    }

    /// <summary>
    /// An error constant never depends on a cell, so it never needs recalculating when cells
    /// change.
    /// </summary>
    public override bool References(CellRecord3 cell)
    {
        return false;
    }

    public override bool IsConstant
    {
        get { return true; }
    }

    public override void AppendTo(StringBuilder builder, FormulaContext context)
    {
        if (sheetReference != null)
        {
            // Without a formula context the reference is written as a plain range. With one, the
            // context is used to resolve the record reference.
            if (context == null)
                FormulaWriter.AppendRange(sheetReference, builder);
            else
                FormulaWriter.AppendRecordReference(context, sheetReference, builder);
            builder.Append('!');
        }
        builder.Append(ErrorFactory.GetErrorText(errorCode));
    }

    public override bool IsSameAs(Cell other)
    {
        // Only the error codes are compared, so two instances with different sheet references
        // still count as the same.
        if (other.Kind == ValueKind2.Error)
            return ((ErrorConstant)other).errorCode == errorCode;
        return false;
    }

    /// <summary>
    /// Built once per application domain, so each static field always holds the same instance and
    /// callers can share it.
    /// </summary>
    static ErrorConstant()
    {
        NumError = new ErrorConstant(CalcError.Num);
        NAError = new ErrorConstant(CalcError.NA);
        NameError = new ErrorConstant(CalcError.Name);
        Div0Error = new ErrorConstant(CalcError.Div0);
        NullError = new ErrorConstant(CalcError.Null);
        RefError = new ErrorConstant(CalcError.Ref);
        ValueError = new ErrorConstant(CalcError.Value);
        GettingDataError = new ErrorConstant(CalcError.GettingData);
        SpillError = new ErrorConstant(CalcError.Spill);
    }
}
