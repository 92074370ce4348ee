/*
 * Holds one double as a formula constant that evaluates to itself, converts to text or boolean,
 * and reports which of two token codes it needs.
 */
using System;

internal partial class NumericValue : ElementBase
{
    public NumericValue(double value)
    {
        number = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Value()
    {
        return number;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override ValueKind Kind()
    {
        return ValueKind.Number;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object BoxedValue()
    {
        return number;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override byte TokenCode()
    {
        // Code 30 for whole numbers from 0 to 65535, 31 otherwise; 42.0 gives 30, while 2.5, -1
        // and 70000 give 31.
        int iTop;
        iTop = (int)number;
        if (number == iTop)
        {
            if (iTop >= 0)
            {
                if (iTop <= 65535)
                    return 30;
            }
        }
        return 31;
    }

    public override bool HasReference(Context context)
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsNumeric()
    {
        return true;
    }

    public override NumericValue Evaluate(EvalContext evalContext, EvalContext2 evalContext2)
    {
        return this;
    }

    public override WildcardExpression ToText(EvalContext evalContext)
    {
        return new WildcardExpression(number.ToString());
    }

    public override BoolResult ToBool(EvalContext evalContext)
    {
        // Any non-zero value, negative ones included, is true.
        return new BoolResult(number != 0);
    }

    public override void AppendTo(System.Text.StringBuilder builder, EvalContext evalContext)
    {
        // Values at or above 1e+21, or within 1e-21 of zero, zero included, use the default
        // ToString; the rest go through DoubleFormatter.
        if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
            builder.Append(number.ToString());
        else builder.Append(DoubleFormatter.Format(number));
    }

    public override bool IsSameAs(FormulaExpression other)
    {
        // The kind check runs first, so the cast applies only to number expressions; with ==, NaN
        // matches nothing.
        return other.ExpressionKind() == ValueKind.Number && ((NumericValue)other).number == number;
    }

    static NumericValue()
    {
        // Zero2 is a shared instance holding 0.
        Zero2 = new NumericValue(0);
    }
}
