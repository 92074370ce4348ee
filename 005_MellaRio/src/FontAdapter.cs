internal class FontAdapter : ParentedElement
{
    /// <summary>
    /// Reuses the source element's application implementation and parent rather than taking its
    /// own.
    /// </summary>
    public FontAdapter(ParentedElement source) : base((ApplicationImplementation)source.AppImplementation, source.Parent)
    {
        source.h(this);
        font = AppImplementation.a(source.a());
        this.c(-1);
        @as();
        this.d(source);
    }

    /// <summary>
    /// Returns the font that the constructor resolved through the application implementation from
    /// the source's font.
    /// </summary>
    public override MellaRio.Core.IFont a()
    {
        return font;
    }
}
