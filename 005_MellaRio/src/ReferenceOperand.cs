/// <summary>
/// Describes a volatile operand. It passes the result and parameter resolve modes to the base class
/// and reports its single stored category byte as both its identifier and its category. IsVolatile
/// always returns true, whichever constructor is used.
/// </summary>
internal class ReferenceOperand : FormatBase
{
    private byte category;

    public ReferenceOperand(ResolveMode mode, byte category) : base(mode)
    {
        this.category = category;
    }

    public ReferenceOperand(ResolveMode mode, ResolveMode first, ResolveMode second, byte category) : base(mode, first, second)
    {
        this.category = category;
    }

    public ReferenceOperand(ResolveMode mode, ResolveMode[] first, ResolveMode[] second, byte category) : base(mode, first, second)
    {
        this.category = category;
    }

    public override int Identifier
    {
        get { return category; }
    }

    public override int Category
    {
        get { return category; }
    }

    public override bool IsVolatile
    {
        get { return true; }
    }
}
