/*
 * Wraps an existing workbook font: the constructor links the source font to this proxy and copies
 * it, and GetFont returns the master font found through the source's index.
 */
using MellaRio.Core;

internal class FontProxy : WorkbookItem
{
    #region Constructors

    public FontProxy(WorkbookItem font)
        : base((AppImplementationBase)font.AppImplementation, font.Parent)
    {
        font.SetNextFont(this);
        // The source font's index picks the master font, so GetFont hands back that shared font
        // rather than this proxy.
        _masterFont = AppImplementation.GetMasterFont(font.GetFontIndex());
        SetFontIndex( - 1 );
        Init();
        CloneFont(font);
    }
    #endregion

    #region IFont Members


    public override IFont GetFont()
    {

        return _masterFont;
    }

    #endregion
}
