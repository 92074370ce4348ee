/*
 * Measures text and regions for layout and exposes accessors for PageUnit and Transform. The seven
 * MeasureString methods have the same parameter lists as the System.Drawing.Graphics.MeasureString
 * overloads. Font height, ascent and descent, and region bounds and visibility, are also available
 * here.
 */
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial interface ITextMeasurer
{
    [SpecialName]
    GraphicsUnit get_PageUnit();
    [SpecialName]
    void set_PageUnit(GraphicsUnit unit);
    /// <summary>
    /// The Transform accessors take and return a Matrix object.
    /// </summary>
    [SpecialName]
    Matrix get_Transform();
    [SpecialName]
    void set_Transform(Matrix matrix);
    RectangleF GetRegionBounds(Region region);
    bool IsRegionVisible(Region region);
    float GetFontHeight(Font font);
    Region[] MeasureCharacterRegions(string text, Font font, RectangleF layoutRect, StringFormat format);
    SizeF MeasureString(string text, Font font);
    SizeF MeasureStringInSize(string text, Font font, SizeF layoutArea);
    SizeF MeasureStringWithWidth(string text, Font font, int width);
    SizeF MeasureStringAtPoint(string text, Font font, PointF origin, StringFormat format);
    SizeF MeasureStringInSizeWithFormat(string text, Font font, SizeF layoutArea, StringFormat format);
    SizeF MeasureStringWithWidthAndFormat(string text, Font font, int width, StringFormat format);
    /// <summary>
    /// charactersFitted and linesFilled are out parameters, so an implementation must assign both
    /// before it returns.
    /// </summary>
    SizeF MeasureStringLines(string text, Font font, SizeF layoutArea, StringFormat format, out int charactersFitted, out int linesFilled);
    void ResetState();
    float GetFontAscent(Font font);
    float GetFontDescent(Font font);
}
