internal abstract class PresetGeometry : TextFormatBase
{
    public abstract PresetKind Kind { get; }
    public abstract PathBuilder CreateTextFormat();
    protected PresetGeometry(ShapeContext A_0) : base(A_0)
    {
    }
}
