/*
 * Wraps a double as a constant expression token of kind Number, with one shared Zero instance
 * created in the static constructor. Evaluating it returns the instance itself, it uses no column,
 * and its truth value is true for any nonzero number. Its text comes either from the default
 * ToString or from TextValueConverter, depending on the size of the number.
 */
using System;
using System.Text;

internal class NumericConstant : ConstantBase

{
    internal static NumericConstant Zero;
    private double number;

    static NumericConstant()
    {
        Zero = new NumericConstant(0);
    }

    public NumericConstant(double value)
    {
        number = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetValue()
    {
        return number;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override TokenKind GetKind()
    {
        return TokenKind.Number;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object GetBoxedValue()
    {
        return number;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override byte GetTokenCode()
    {
        // Gives 30 only for whole numbers from 0 to 65535 and 31 for everything else. For example,
        // 5 gives 30, while 2.5, -1 and 70000 each give 31.
        int truncated = (int)number;
        if (number != truncated || truncated < 0)
        {
            return (byte)31;
        }
        else if (truncated > 65535)
        {
            return (byte)31;
        }

        return (byte)30;
    }

    public override bool UsesColumn(ColumnInfo column)
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsConstant()
    {
        return true;
    }

    public override NumericConstant Evaluate(EvalContext context, EvaluationContext evaluation)
    {
        return this;
    }

    public override StringToken ToSyntax(EvalContext context)
    {
        return new StringToken(number.ToString());
    }

    public override BoolValue ToBoolean(EvalContext context)
    {
        return new BoolValue(!(number == 0));
    }

    public override void AppendTo(StringBuilder builder, EvalContext context)
    {
        // Values of at least 1E+21, and values of magnitude at most 1E-21 (zero included), use the
        // default ToString; the rest go through FormatDoubleWithPatternC.
        if (number >= 1E+21)
        {
            builder.Append(number.ToString());
        }
        else if (Math.Abs(number) <= 1E-21)
        {
            builder.Append(number.ToString());
        }
        else
        {
            builder.Append(TextValueConverter.FormatDoubleWithPatternC(number));
        }
    }

    public override bool IsEqualTo(CellValue3 other)
    {
        // Only another Number token can match, and the doubles must be exactly equal.
        if (other.__n6b51d431df5d7f141cbececc() == TokenKind.Number)
        {
            return ((NumericConstant)other).number == number;
        }

        return false;
    }
}
