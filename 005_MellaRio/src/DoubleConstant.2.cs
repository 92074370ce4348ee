internal partial class DoubleConstant : ArrayBase
{
    static DoubleConstant()
    {
        // uco is built once, when the type is first used, and holds the value 0.
        uco = new DoubleConstant(0);
    }

    public DoubleConstant(double value)
    {
        ucp = value;
    }

    public double GetValue()
    {
        return ucp;
    }

    public override TokenKind GetValueKind()
    {
        return (TokenKind)3;
    }

    public override object __n4e07408562bedb8b60ce05c1()
    {
        return ucp;
    }

    public override byte __n5feceb66ffc86f38d952786c()
    {
        // The cast truncates, so only whole values from 0 to 65535 give 30: 3.0 gives 30, while
        // 3.5, -1 and 70000 give 31.
        var integer = (int)ucp;
        if (ucp == integer && integer >= 0 && integer <= 65535)
            return 30;
        return 31;
    }

    public override bool __n5feceb66ffc86f38d952786c(CellValueHolder holder)
    {
        return false;
    }

    public override bool IsConstant()
    {
        return true;
    }

    public override DoubleConstant __n5feceb66ffc86f38d952786c(EvalContext context, Environment environment)
    {
        return this;
    }

    public override StringValue ToStringValue(EvalContext context)
    {
        return new StringValue(ucp.ToString());
    }

    public override BoolValue __n4e07408562bedb8b60ce05c1(EvalContext context)
    {
        // Any nonzero value, NaN included, gives true.
        return new BoolValue(ucp != 0);
    }

    public override void __n5feceb66ffc86f38d952786c(System.Text.StringBuilder builder, EvalContext context)
    {
        // Zero, values of magnitude at most 1e-21, and positive values of 1e21 or more use
        // double.ToString; a negative value such as -1e22 fails both tests and goes to
        // NumberFormat.arbo.
        if (ucp >= 1e21 || System.Math.Abs(ucp) <= 1e-21)
        {
            builder.Append(ucp.ToString());
            return;
        }
        builder.Append(NumberFormat.arbo(ucp));
    }

    public override bool __n5feceb66ffc86f38d952786c(Element other)
    {
        // Only an element reporting kind 3 is cast and compared, and because the test is ==, a NaN
        // constant never equals another.
        if (other.__nf5ca38f748a1d6eaf726b8a4() == (TokenKind)3)
            return ((DoubleConstant)other).ucp == ucp;
        return false;
    }
}
