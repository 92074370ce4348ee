/*
 * Wraps an existing handle, sharing its application implementation and parent, and serves the font
 * derived from that source's font.
 */
using MellaRio.Core;

internal class FontProxy : HandleBase
{
    // Constructors
    public FontProxy(HandleBase source)
        : base(source.AppImplementation, source.Parent)
    {
        source.h(this);
        cib = AppImplementation.a(source.GetFont());
        c(-1);
        @as();
        d(source);
    }
    
    public override IFont GetFont()
    {
        // Returns the font stored at construction instead of asking the source handle again.
        return cib;
    }
}
