/*
 * Represents an error constant in a formula, optionally prefixed by a sheet. Shared static
 * instances cover each error kind without a sheet. AppendTo writes the sheet name and '!' when a
 * sheet is set, then the error text. IsSameAs compares error codes only.
 */
using System.Text;

internal class ErrorCodeToken : ParsedToken
{
    /// <summary>
    /// These instances have no sheet, so the same object can be returned wherever a plain error
    /// result is needed.
    /// </summary>
    public static readonly ErrorCodeToken NumberError = new ErrorCodeToken(RefKind.Num);
    public static readonly ErrorCodeToken NotAvailableError = new ErrorCodeToken(RefKind.NA);
    public static readonly ErrorCodeToken NameError = new ErrorCodeToken(RefKind.Name);
    public static readonly ErrorCodeToken DivisionByZeroError = new ErrorCodeToken(RefKind.Div0);
    public static readonly ErrorCodeToken NullError = new ErrorCodeToken(RefKind.Null);
    public static readonly ErrorCodeToken ReferenceError = new ErrorCodeToken(RefKind.Ref);
    public static readonly ErrorCodeToken ValueError = new ErrorCodeToken(RefKind.Value);
    public static readonly ErrorCodeToken GettingDataError = new ErrorCodeToken(RefKind.GettingData);
    public static readonly ErrorCodeToken SpillError = new ErrorCodeToken(RefKind.Spill);

    private RefKind m_errorCode;
    private CellPosition m_sheet;

    public ErrorCodeToken(RefKind errorCode)
    {
        m_errorCode = errorCode;
    }

    public ErrorCodeToken(RefKind errorCode, CellPosition sheet)
    {
        m_errorCode = errorCode;
        m_sheet = sheet;
    }

    public RefKind ErrorCode
    {
        get { return m_errorCode; }
    }

    public override ValueKind3 Kind
    {
        get { return ValueKind3.Error; }
    }

    public override object Value
    {
        get { return m_errorCode; }
    }

    public override byte TypeCode
    {
        get { return 28; }
    }

    /// <summary>
    /// An error constant points to no cell, so it never depends on one.
    /// </summary>
    public override bool References(Cell cell)
    {
        return false;
    }

    public override bool IsConstant
    {
        get { return true; }
    }

    public override void AppendTo(StringBuilder builder, Context context)
    {
        if (m_sheet != null)
        {
            // Without a context the sheet name is written by the overload that needs only the
            // position.
            if (context == null)
            {
                TokenWriter.WriteSheetName(m_sheet, builder);
            }
            else
            {
                TokenWriter.WriteSheetName(context, m_sheet, builder);
            }
            builder.Append('!');
        }

        builder.Append(ByteToChar.ToErrorString(m_errorCode));
    }

    /// <summary>
    /// The cast relies on every operand whose Kind is Error being an ErrorCodeToken. Any other type
    /// reporting Error would make it throw InvalidCastException.
    /// </summary>
    public override bool IsSameAs(Operand item)
    {
        if (item.Kind == ValueKind3.Error)
        {
            return ((ErrorCodeToken)item).m_errorCode == m_errorCode;
        }

        return false;
    }
}
