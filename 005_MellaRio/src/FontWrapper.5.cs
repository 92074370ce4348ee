/*
 * Gives a cell format its own font object, created from the wrapped format's font and returned by
 * GetFont.
 */
using MellaRio.Core;

internal class FontWrapper : CellFormat3
{
    public FontWrapper(CellFormat3 format) : base((ApplicationImplementation)format.AppImplementation, format.Parent)
    {
        format.AttachWrapper(this);
        // Reads the font from the original format, because this class's GetFont override returns
        // this field, which is being set here.
        font = AppImplementation.CreateFont(format.GetFont());
        this.SetFontIndex(-1);
        Initialize();
        this.CopyFrom(format);
    }

    public override IFont GetFont()
    {
        return font;
    }
}
