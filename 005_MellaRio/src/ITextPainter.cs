/*
 * Draws text with a FontFamily, a FontStyle and an integer emSize onto a given IGraphicsCanvas,
 * either from a Point origin or inside a Rectangle; each method returns a bool.
 */
using System.Drawing;

internal interface ITextPainter
{
    bool DrawTextAtPoint(IGraphicsCanvas canvas, FontFamily family, FontStyle style, int emSize, string text, Point origin, StringFormat format);
    bool DrawTextInRectangle(IGraphicsCanvas canvas, FontFamily family, FontStyle style, int emSize, string text, Rectangle bounds, StringFormat format);
    /// <summary>
    /// width and height are passed by ref, so the callee can write into the caller's floats, and
    /// the caller must assign them before the call.
    /// </summary>
    bool DrawTextAtPointMeasured(IGraphicsCanvas canvas, FontFamily family, FontStyle style, int emSize, string text, Point origin, StringFormat format, ref float width, ref float height);
    bool DrawTextInRectangleMeasured(IGraphicsCanvas canvas, FontFamily family, FontStyle style, int emSize, string text, Rectangle bounds, StringFormat format, ref float width, ref float height);
}
