/*
 * Merges partial font settings, where a property counts only if the source font reports it as set
 * through IsPropertySet. CopyProperties layers those set properties onto another Font object.
 * ApplyFont builds a new TextStyle whose name, size and color come from the font when set and from
 * the existing style otherwise. Colors copied by CopyProperties pass through StripAlpha first.
 */
using System.Drawing;
using Spire.Spreadsheet.Forms.Utility;

internal partial class FontConverter
{
    /// <summary>
    /// Properties the source has not set leave the target's value untouched, so calling this with
    /// several sources in turn lets a later source override an earlier one only where it sets
    /// something.
    /// </summary>
    internal static void CopyProperties(Spire.Spreadsheet.Forms.Utility.Font target, Spire.Spreadsheet.Forms.Utility.Font source)
    {
        if (source.IsPropertySet(FontProperty.Bold))
        {
            target.IsBold = source.IsBold;
        }
        if (source.IsPropertySet(FontProperty.Italic))
        {
            target.IsItalic = source.IsItalic;
        }
        if (source.IsPropertySet(FontProperty.Underline))
        {
            target.IsUnderline = source.IsUnderline;
        }
        if (source.IsPropertySet(FontProperty.Strikeout))
        {
            target.IsStrikeout = source.IsStrikeout;
        }
        if (source.IsPropertySet(FontProperty.Color))
        {
            // The copied color loses its alpha channel, so a translucent source color reaches the
            // target fully opaque.
            target.Color = StripAlpha(source.Color);
        }
        if (source.IsPropertySet(FontProperty.Name))
        {
            target.Name = source.Name;
        }
        if (source.IsPropertySet(FontProperty.Subscript))
        {
            target.IsSubscript = source.IsSubscript;
        }
        if (source.IsPropertySet(FontProperty.Size))
        {
            target.Size = source.Size;
        }
        if (source.IsPropertySet(FontProperty.Superscript))
        {
            target.IsSuperscript = source.IsSuperscript;
        }
        if (source.IsPropertySet(FontProperty.ThemeColor))
        {
            target.ThemeColor = source.ThemeColor;
        }
    }

    internal static TextStyle ApplyFont(TextStyle style, Spire.Spreadsheet.Forms.Utility.Font font)
    {
        // fontStyle starts from Regular rather than from the style's current font, so the result
        // carries only the flags this font sets on; bold or italic on the incoming style is not
        // kept.
        FontStyle fontStyle = FontStyle.Regular;
        string fontName = string.Empty;
        float size;
        Color color;
        if (font.IsPropertySet(FontProperty.Name))
        {
            fontName = font.Name;
        }
        else
        {
            fontName = style.GetFont().Name;
        }
        if (font.IsPropertySet(FontProperty.Size))
        {
            size = font.Size;
        }
        else
        {
            size = style.GetFont().Size;
        }
        if (font.IsPropertySet(FontProperty.Color))
        {
            color = font.Color;
        }
        else
        {
            color = style.GetColor();
        }
        if (font.IsPropertySet(FontProperty.Bold))
        {
            if (font.IsBold)
            {
                fontStyle |= FontStyle.Bold;
            }
            else
            {
                fontStyle &= ~FontStyle.Bold;
            }
        }
        if (font.IsPropertySet(FontProperty.Italic))
        {
            if (font.IsItalic)
            {
                fontStyle |= FontStyle.Italic;
            }
            else
            {
                fontStyle &= ~FontStyle.Italic;
            }
        }
        if (font.IsPropertySet(FontProperty.Strikeout))
        {
            if (font.IsStrikeout)
            {
                fontStyle |= FontStyle.Strikeout;
            }
            else
            {
                fontStyle &= ~FontStyle.Strikeout;
            }
        }
        if (font.IsPropertySet(FontProperty.Underline))
        {
            if (font.IsUnderline)
            {
                fontStyle |= FontStyle.Underline;
            }
            else
            {
                fontStyle &= ~FontStyle.Underline;
            }
        }
        font.IsPropertySet(FontProperty.Subscript);
        font.IsPropertySet(FontProperty.Superscript);
        font.IsPropertySet(FontProperty.ThemeColor);
        // The drawing font handed to the returned TextStyle is newly built here rather than taken
        // from the input style.
        return new TextStyle(new System.Drawing.Font(fontName, size, fontStyle), color);
    }


    /// <summary>
    /// Rebuilds the color with FromArgb(R, G, B), which sets alpha to 255: for example ARGB (128,
    /// 10, 20, 30) becomes (255, 10, 20, 30). An empty color is returned as is, so it still reads
    /// as empty instead of turning into opaque black.
    /// </summary>
    private static Color StripAlpha(Color color)
    {
        if (color.IsEmpty)
        {
            return color;
        }
        return Color.FromArgb(color.R, color.G, color.B);
    }
}
