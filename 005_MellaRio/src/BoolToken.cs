/*
 * Represents a boolean constant in a formula token stream, holding one flag set at construction
 * and exposing it as a boxed value, a number, a string token or appended text. Because it is a
 * constant, it resolves to itself and is never reported as repeated. Shared TRUE and FALSE
 * instances are provided.
 */
using System;
using System.Text;

using spr7700 = MellaRio.Core.FileLoader.Spreadsheet.Binary.spr7700;

class BoolToken : BasePtg
{
    public BoolToken(bool isTrue)
    {
        this.boolean = isTrue;
    }
    public bool GetBoolValue()
    {
        return boolean;
    }
    public override TokenKind GetTokenClass()
    {
        return TokenKind.boolean;
    }
    public override object GetBoxedValue()
    {
        return boolean;
    }
    public override byte GetPtgType()
    {
        return 0x1D;
    }
    public override bool repeatedPtg(CacheEntry eObj)
    {
        return false;
    }
    public override bool IsConstant()
    {
        return true;
    }
    public override BoolToken Resolve(FormulaContext book)
    {
        return this;
    }
    /// <summary>
    /// Maps true to 1.0 and false to 0.0, but returns null when ErrorCodeTable.CanConvertToNumber
    /// rejects the evaluation context, so callers must handle a missing number.
    /// </summary>
    public override NumberToken getFormulaResult(FormulaContext book, EvalContext address)
    {
        double result = 0.0;

        if (boolean)
        {
            result = 1.0;
        }
        if (ErrorCodeTable.CanConvertToNumber(address))
        {
            return new NumberToken(result);
        }
        return null;
    }
    public override StringToken ToStringToken(FormulaContext book)
    {
        // Text comes from CellsColor.AppDomainCurrent, with spr7700.spr6277 for true and
        // spr7700.spr0324 for false. The branch below passes the same arguments for the true case.
        string token = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.AppDomainCurrent(boolean ? spr7700.spr6277 : spr7700.spr0324, spr2487.spr5571);
        if (boolean)
        {
            token = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.AppDomainCurrent(spr7700.spr6277, spr2487.spr5571);
        }
        return new StringToken(token);
    }
    public override void AppendTo(StringBuilder result, FormulaContext book)
    {
        string value = boolean ? MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.AppDomainCurrent(spr7700.spr6277, spr2487.spr5571) : MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.AppDomainCurrent(spr7700.spr0324, spr2487.spr5571);
        result.Append(value);
    }
    /// <summary>
    /// Only a token whose kind is boolean and whose flag matches counts as the same; the kind check
    /// runs first so the cast cannot fail.
    /// </summary>
    public override bool IsSame(Token ptg)
    {
        if (ptg.GetKind() == TokenKind.boolean)
        {
            return ((BoolToken)(object)ptg).boolean == boolean;
        }
        return false;
    }
    #region Fields
    /// <summary>
    /// Set once in the constructor and read by every conversion method.
    /// </summary>
    protected bool boolean;
    /// <summary>
    /// Special static object representing <code>true</code>
    /// </summary>
    public static BoolToken TRUE = new BoolToken(true);
    /// <summary>
    /// Special static object representing <code>false</code>
    /// </summary>
    public static BoolToken FALSE = new BoolToken(false);

    #endregion
}
