/*
 * Wraps an extended format so that its Font property returns a separate font object built from the
 * source format's font, with the font index reset to -1.
 */
using MellaRio.Core;

internal class FontProxy : XlsExtendedFormat
{
    private FontWrapper font;

    public FontProxy(XlsExtendedFormat format)
      : base((AppBase) format.AppImplementation, format.Parent)
    {
        format.CopyFrom(this);
        this.font = this.AppImplementation.CreateFont(format.Font);
        this.SetFontIndex(-1);
        this.CreateColorObjects();
        this.CopyOColors(format);
    }

    public override IFont Font
    {
        get
        {
            return this.font;
        }
    }
}
