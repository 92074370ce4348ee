/*
 * Declares drawing operations on a canvas: fills and outlines with gradients of two or three
 * colors at an integer angle, versions that take a Brush, bitmap and single-pixel output, switches
 * for antialiasing and smoothing, Flush, and text drawing. The four text methods have the same
 * parameter lists as ITextPainter's methods, with a WithFont suffix added to the name.
 */
using System.Drawing;

internal interface IDrawingCanvas
{
    void SetAntiAlias(bool enabled);
    void FillGradient(Color startColor, Color endColor, int angle);
    void FillBrushGradient(Brush brush, Color color, int angle);
    void DrawGradient(Color startColor, Color endColor, int angle);
    void DrawBrushGradient(Brush brush, Color color, int angle);
    void FillThreeColorGradient(Color firstColor, Color secondColor, Color thirdColor, int angle, int mode);
    void FillBrushTwoColorGradient(Brush brush, Color firstColor, Color secondColor, int angle, int mode);
    void DrawBitmap(Bitmap bitmap);
    void FillPixel(Color color, int x, int y);
    void Flush();
    void SetSmoothing(bool enabled);
    void DrawColorAtPoint(Color color, int size, Point point);
    /// <summary>
    /// The text methods take a separate IGraphicsCanvas to draw on, and each reports its outcome as
    /// a bool.
    /// </summary>
    bool DrawTextAtPointWithFont(IGraphicsCanvas canvas, FontFamily family, FontStyle style, int emSize, string text, Point origin, StringFormat format);
    bool DrawTextInRectWithFont(IGraphicsCanvas canvas, FontFamily family, FontStyle style, int emSize, string text, Rectangle bounds, StringFormat format);
    /// <summary>
    /// The measured versions take width and height by ref, so the method can write sizes into the
    /// caller's floats, and the caller must assign them before the call.
    /// </summary>
    bool DrawTextAtPointMeasuredWithFont(IGraphicsCanvas canvas, FontFamily family, FontStyle style, int emSize, string text, Point origin, StringFormat format, ref float width, ref float height);
    bool DrawTextInRectMeasuredWithFont(IGraphicsCanvas canvas, FontFamily family, FontStyle style, int emSize, string text, Rectangle bounds, StringFormat format, ref float width, ref float height);
}
