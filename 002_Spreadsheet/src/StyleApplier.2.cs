/*
 * Holds a location together with a style and font. It writes both onto that location, using either
 * the stored pair or a pair passed in.
 */
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal class StyleApplier
{
    private CellLocation location;
    private CellStyle style;
    private CellFont font;

    internal StyleApplier(CellLocation location, CellStyle style, CellFont font)
    {
        this.location = location;
        this.style = style;
        this.font = font;
    }

    private void ApplyStyle(CellStyle style, CellFont font)
    {
        this.location.ᜀ(style);
        this.location.ᜀ(font);
    }

    /// <summary>
    /// Uses the arguments, not the stored pair, and leaves the stored fields unchanged.
    /// </summary>
    internal void SetStyle(CellStyle style, CellFont font)
    {
        ApplyStyle(style, font);
    }

    internal void Apply()
    {
        ApplyStyle(this.style, this.font);
    }
}
