/// <summary>
/// Creates one line format and one fill format in the constructor, each set to a solid brush with
/// an empty color. Its getters hand back those same two objects, either as concrete types or
/// through their interfaces.
/// </summary>
internal class CacheHost : IPageSource
{
    private FillFormat2 fill;
    private LineFormat line;

    internal CacheHost(CacheContext context)
    {
        this.line = new LineFormat(context, FormatOption.Option5);
        this.fill = new FillFormat2(context, this, FillOwnerKind.Shape);
        this.fill.Mode(BrushKind.Solid);
        this.fill.EffectiveColor(System.Drawing.Color.Empty);
        this.line.Mode(BrushKind.Solid);
        this.line.EffectiveColor(System.Drawing.Color.Empty);
    }

    internal LineFormat GetSurface()
    {
        return this.line;
    }

    public ILineFormat ResolveView()
    {
        return this.line;
    }

    /// <summary>
    /// The interface call goes through ResolveView, so it returns the same line object as
    /// GetSurface.
    /// </summary>
    ILineFormat IPageSource.GetLineFormat()
    {
        return this.ResolveView();
    }

    internal FillFormat2 GetController()
    {
        return this.fill;
    }

    public IFillBrush ResolveController()
    {
        return this.fill;
    }
}
