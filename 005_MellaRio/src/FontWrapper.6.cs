/*
 * Wraps a cell format so GetFont returns a font derived from the source format's font.
 */
using MellaRio.Core;

internal class FontWrapper : CellFormat
{
    public FontWrapper(CellFormat source)
        : base(source.AppImplementation, source.Parent)
    {
        source.h(this);
        ccv = AppImplementation.a(source.GetFont());
        c(-1);
        @as();
        d(source);
    }

    public override IFont GetFont()
    {
        // Set once in the constructor and not re-read from the source later.
        return ccv;
    }
}
