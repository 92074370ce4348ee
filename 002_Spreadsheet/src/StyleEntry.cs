/*
 * Pairs a cell style with a reference count; the one-argument constructor starts the count at 1.
 */
using Spire.Spreadsheet.Forms.Utility;

internal class StyleEntry
{
    public int RefCount;

    public CellStyle Style;

    public StyleEntry(CellStyle style)
    {
        Style = style;
        RefCount = 1;
    }

    public StyleEntry(CellStyle style, int refCount)
    {
        Style = style;
        RefCount = refCount;
    }
}
