using System;
using System.Drawing;

/// <summary>
/// PathConverter's font loading and text measuring (moved out of PathConverter.cs, whose other
/// helpers need no font metrics).
/// </summary>
internal partial class PathConverter
{
        /// <summary>
        /// Loads the font with the given family name and style.
        /// </summary>
        /// <param name="familyName">Name of the family.</param>
        /// <param name="fontStyle">The font style.</param>
        /// <returns></returns>
        internal static FontMetrics LoadFont(String familyName, FontStyle fontStyle)
        {
            return FontFactory.ResolveEntryPath(familyName, fontStyle, false);
        }

        /// <summary>
        /// Measures the string.
        /// </summary>
        /// <param name="s">The string.</param>
        /// <param name="font">The font.</param>
        /// <param name="dpi">The DPI.</param>
        /// <returns>The measured string width.</returns>
        internal static int MeasureStringWidth(string s, FontMetrics font, int dpi)
        {
            return font.MeasureText(s, dpi);
        }

        /// <summary>
        /// Measures the string.
        /// </summary>
        /// <param name="s">The string.</param>
        /// <param name="fontName">The font name.</param>
        /// <param name="dpi">The DPI.</param>
        /// <param name="fontStyle">The font style.</param>
        /// <returns>The measured string width.</returns>
        internal static int MeasureStringWidthByFontName(string s, string fontName, int dpi, FontStyle fontStyle)
        {
            // The font is resolved again on every call. To measure many strings, load it once with
            // LoadFont and call MeasureStringWidth.
            FontMetrics gdiFont = FontFactory.ResolveEntryPath(fontName, fontStyle, false);
            return gdiFont.MeasureText(s, dpi);
        }

        internal static float MeasureCharWidth(char c, FontMetrics font, int dpi)
        {
            return font.MeasureChar(c, dpi);
        }

        internal static float MeasureCharWidthByFontName(char c, string fontName, int dpi, FontStyle fontStyle)
        {
            // The font is resolved again on every call, the same way as in
            // MeasureStringWidthByFontName.
            FontMetrics gdiFont = FontFactory.ResolveEntryPath(fontName, fontStyle, false);
            return gdiFont.MeasureChar(c, dpi);
        }
}
