/*
 * Wraps a double as a constant expression that can report itself as an object, as text, as a
 * boolean and as formatted output. A shared Zero instance is created in the static constructor.
 */
using System;
using System.Text;
internal class DoubleLiteral : Constant
{
    internal static DoubleLiteral Zero;
    private double number;

    public DoubleLiteral(double value)
    {
        number = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double Value()
    {
        return number;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override ErrorValue Kind()
    {
        return ErrorValue.Number;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override object __n4e07408562bedb8b60ce05c1()
    {
        return number;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override byte __n5feceb66ffc86f38d952786c()
    {
        // Returns 30 only when the value is a whole number from 0 to 65535, and 31 otherwise. For
        // example, 3.0 gives 30, while 3.5, -1.0 and 70000.0 each give 31.
        int num = (int)number;
        if (this.number != num)
        {
            return 31;
        }
        if (num < 0)
        {
            return 31;
        }
        if (num > 65535)
        {
            return 31;
        }
        return 30;
    }
    public override bool __n5feceb66ffc86f38d952786c(Expression expression)
    {
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsConstant()
    {
        return true;
    }
    public override DoubleLiteral __n5feceb66ffc86f38d952786c(EvalContext context, BindScope scope)
    {
        return this;
    }
    public override TextValue ToStringValue(EvalContext context)
    {
        return new TextValue(this.number.ToString());
    }
    public override BoolValue __n4e07408562bedb8b60ce05c1(EvalContext context)
    {
        // Any nonzero value gives true, and NaN also gives true because NaN != 0.0 holds.
        return new BoolValue(this.number != 0.0);
    }
    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, EvalContext context)
    {
        // Values of 1E+21 or more, and values whose magnitude is at most 1E-21 (zero included),
        // use double.ToString. All others, including large negatives and NaN, go through
        // DoubleFormatter2.arbv.
        if (!(this.number >= 1E+21) && !(Math.Abs(this.number) <= 1E-21))
        {
            builder.Append(DoubleFormatter2.arbv(this.number));
            return;
        }
        builder.Append(this.number.ToString());
    }
    public override bool __n5feceb66ffc86f38d952786c(EvalResult2 other)
    {
        // Only results that report the Number kind can match, and the cast relies on those being
        // DoubleLiteral. NaN never equals anything here, not even another NaN.
        if (other.__nf5ca38f748a1d6eaf726b8a4() == ErrorValue.Number)
        {
            return ((DoubleLiteral)(object)other).number == this.number;
        }
        return false;
    }
    static DoubleLiteral()
    {
        DoubleLiteral.Zero = new DoubleLiteral(0.0);
    }
}
