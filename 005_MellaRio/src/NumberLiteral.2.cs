/*
 * Wraps one double held in vtf and answers the formula engine's queries about it: its kind, its
 * boxed value, a small code, conversions to text and boolean, and how it is written into formula
 * text. The static constructor stores a zero instance in vte. Reducing it returns the same
 * instance, and it counts as equal to another cell only when that cell reports the number kind and
 * holds the same value.
 */
using System;
using System.Text;

/// <summary>
/// A numeric constant in a formula.
/// </summary>
internal partial class NumberLiteral : AreaTokenBase
{
    static NumberLiteral()
    {
        vte = new NumberLiteral(0d);
    }

    public NumberLiteral(double value)
    {
        vtf = value;
    }

    public double Value()
    {
        return vtf;
    }

    public override ExpressionKind ValueKind()
    {
        return ExpressionKind.Number;
    }

    public override object __n4e07408562bedb8b60ce05c1()
    {
        return vtf;
    }

    public override byte __n5feceb66ffc86f38d952786c()
    {
        // Returns 30 only for a whole value from 0 to 65535, so 12.0 gives 30, while 12.5, -1 or
        // 70000 give 31.
        int integer = (int)vtf;
        if (vtf != integer || integer < 0 || integer > 65535)
        {
            return 31;
        }
        return 30;
    }

    public override bool __n5feceb66ffc86f38d952786c(Cell2 cell)
    {
        return false;
    }

    public override bool IsConstant()
    {
        return true;
    }

    public override NumberLiteral __n5feceb66ffc86f38d952786c(ParseContext context, ReduceOptions options)
    {
        return this;
    }

    public override TextValue ToStringValue(ParseContext context)
    {
        return new TextValue(vtf.ToString());
    }

    public override BooleanOperand __n4e07408562bedb8b60ce05c1(ParseContext context)
    {
        // Any nonzero value is true, and so is NaN, because NaN != 0 holds.
        return new BooleanOperand(vtf != 0d);
    }

    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, ParseContext context)
    {
        // A value of 1e+21 or more, or one whose magnitude is at most 1e-21 (zero included), is
        // written with default ToString. Every other value, such as 2.5 or -1e+22, goes through
        // FormatDoubleCustom.
        if (vtf >= 1e+21 || Math.Abs(vtf) <= 1e-21)
        {
            builder.Append(vtf.ToString());
            return;
        }
        builder.Append(ValueConverter3.FormatDoubleCustom(vtf));
    }

    public override bool __n5feceb66ffc86f38d952786c(Cell other)
    {
        if (other.__nc2356069e9d1e79ca9243781() == ExpressionKind.Number)
        {
            // Compared with ==, so two NaN values are never equal.
            return ((NumberLiteral)other).vtf == vtf;
        }
        return false;
    }
}
