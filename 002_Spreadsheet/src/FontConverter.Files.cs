using System.Drawing;
using Spire.Spreadsheet.Forms.Utility;

/// <summary>
/// Reading a font from the document library's cell format (moved from FontConverter.cs): it serves
/// workbook load, and stays out of the build until load/save is taken up.
/// </summary>
internal partial class FontConverter
{
    /// <summary>
    /// Returns an empty font with no properties set when the entry has no font flag at all.
    /// </summary>
    internal static Spire.Spreadsheet.Forms.Utility.Font ReadFont(CachedEntry entry)
    {
        Spire.Spreadsheet.Forms.Utility.Font font = new Spire.Spreadsheet.Forms.Utility.Font();
        if (!entry.IsFlagSet(FontFlag2.Font))
        {
            return font;
        }
        if (entry.IsFlagSet(FontFlag2.FontName))
        {
            font.Name = entry.GetFontRecord().GetName();
        }
        if (entry.IsFlagSet(FontFlag2.FontSize))
        {
            font.Size = entry.GetFontRecord().GetSize();
        }
        if (entry.IsFlagSet(FontFlag2.FontColor))
        {
            font.Color = entry.GetFontRecord().GetColor();
        }
        if (entry.IsFlagSet(FontFlag2.FontItalic))
        {
            font.IsItalic = entry.GetFontRecord().IsItalic();
        }
        if (entry.IsFlagSet(FontFlag2.FontBold))
        {
            font.IsBold = entry.GetFontRecord().IsBold();
        }
        if (entry.IsFlagSet(FontFlag2.FontUnderline))
        {
            // Any underline mode other than None counts as underlined, since the drawing font only
            // has an on/off underline.
            if (entry.GetFontRecord().GetUnderline() != ColorMode.None)
            {
                font.IsUnderline = true;
            }
            else
            {
                font.IsUnderline = false;
            }
        }
        entry.IsFlagSet(FontFlag2.FontScript);
        if (entry.IsFlagSet(FontFlag2.FontStrikeout))
        {
            font.IsStrikeout = entry.GetFontRecord().IsStrikeout();
        }
        return font;
    }
}
