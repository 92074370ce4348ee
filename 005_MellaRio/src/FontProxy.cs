/*
 * Wraps an existing cell format in a new format that is linked to it, owns its own copy of the
 * cell's font, and takes the cell's other values.
 */
using System;

internal class FontProxy : ExtendedFormat
{
    private MellaRio.Core.IFont m_Font;

    public FontProxy(ExtendedFormat cell)
        : base((AppContext)cell.AppImplementation, cell.Parent)
    {
        cell.LinkFormat(this);
        m_Font = AppImplementation.CreateFont(cell.Font);
        SetFontIndex(-1);
        InitializeColorOwners();
        SetValue(cell);

    }

    #region Font
    public override MellaRio.Core.IFont Font
    {
        get
        {
            return m_Font;
        }
    }
    #endregion
}
