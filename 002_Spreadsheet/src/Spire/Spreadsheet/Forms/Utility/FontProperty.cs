namespace Spire.Spreadsheet.Forms.Utility
{
    enum FontProperty
    {
        /// <summary>
        /// Font name.
        /// </summary>
        Name,
        /// <summary>
        /// Font size
        /// </summary>
        Size,
        /// <summary>
        /// Indicates that the font is displayed in bold.
        /// </summary>
        /// <remarks>
        /// true if the font is displayed in bold; otherwise, false.
        /// </remarks>
        Bold,
        /// <summary>
        /// Indicates that the font is italicized.
        /// </summary>
        /// <remarks>
        /// true if the font is italicized; otherwise, false.
        /// </remarks>
        Italic,
        /// <summary>
        /// Indicates that the font displays with a StrikeOut.
        /// </summary>
        /// <remarks>
        /// true if the strikeout font style is applied to text; otherwise, false.
        /// </remarks>
        Strikeout,
        /// <summary>
        /// Indicates that the font has an underline.
        /// </summary>
        /// <remarks>
        /// true if the font is underlined; otherwise, false.
        /// </remarks>
        Underline,
        /// <summary>
        /// Font color.
        /// </summary>
        Color,
        /// <summary>
        /// Indicates that the font has an subscript.
        /// </summary>
        /// <remarks>
        /// true if the font is subscripted; otherwise, false.
        /// </remarks>
        Subscript,
        /// <summary>
        /// Indicates that the font has an superscript.
        /// </summary>
        /// <remarks>
        /// true if the font is superscripted; otherwise, false.
        /// </remarks>
        Superscript,
        ThemeColor
    }
}
