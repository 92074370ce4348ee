using System.Drawing;
using System.Drawing.Drawing2D;

// Draws lines, rectangles and paths with a pen.
internal class LinePainter : RendererBase
{

    // <summary>
    //
    // Draw a line. 
    // 
    // pen
    // <see cref="System.Drawing.Pen">pen</see> that determines the color, width, and style of the line.
    // cap1
    // <see cref="System.Drawing.Drawing2D.CustomLineCap">cap1</see>, not used.
    // cap2
    // <see cref="System.Drawing.Drawing2D.CustomLineCap">cap2</see>, not used.
    // startX, startY
    // point at the start of the line.
    // endX, endY
    // point at the end of the line.
    // otherX
    // otherY
    // </summary>
    public void Draw(ShapeContext pim, Pen pen, CustomLineCap cap1, CustomLineCap cap2, float startX,
        float startY, float endX, float endY, float otherX, float otherY)
    {
        // Both caps are ignored here, so line ends follow whatever the pen itself defines. The two
        // extra coordinates are passed through unchanged after the end point.
        pim.ᜀ(pen, startX, startY, endX, endY, otherX, otherY);
    }

    // <summary>
    //
    // Draw some lines. 
    // 
    // pen
    // <see cref="System.Drawing.Pen">pen</see> that determines the color, width, and style of the line.
    // cap1
    // <see cref="System.Drawing.Drawing2D.CustomLineCap">cap1</see>, not used.
    // cap2
    // <see cref="System.Drawing.Drawing2D.CustomLineCap">cap2</see>, not used.
    // points
    // The Points.
    // excludeStart
    // excludeEnd
    // offsetY
    // </summary>
    public void Draw(ShapeContext pim, Pen pen, CustomLineCap cap1, CustomLineCap cap2, PointF[] points, int excludeStart, int excludeEnd,
        float offsetY)
    {
        // The caps are ignored. The two indices and the vertical offset go straight to the
        // context, so any range check on them happens there, not here.
        pim.ᜀ(pen, points, excludeStart, excludeEnd, offsetY);
    }

    // <summary>
    //
    // Draw a rectangle. 
    // 
    // pen
    // <see cref="System.Drawing.Pen">pen</see> that determines the color, width, and style of the rectangle.
    // cap1
    // <see cref="System.Drawing.Drawing2D.CustomLineCap">cap1</see>, not used.
    // cap2
    // <see cref="System.Drawing.Drawing2D.CustomLineCap">cap2</see>, not used.
    // x
    // X-coordinate of the upper-left corner of the rectangle to draw.
    // y
    // Y-coordinate of the upper-left corner of the rectangle to draw.
    // width
    // Width of the rectangle to draw.
    // height
    // Height of the rectangle to draw.
    // </summary>
    public void Draw(ShapeContext pim, Pen pen, CustomLineCap cap1, CustomLineCap cap2, float x, float y, float width,
        float height)
    {
        // Only the rectangle's corner and size reach the context, and the caps are dropped. A zero
        // or negative width or height is passed on as given.
        pim.ᜁ(pen, x, y, width, height);
    }

    // <summary>
    //
    // Draw a path. 
    // 
    // pen
    // <see cref="System.Drawing.Pen">pen</see> that determines the color, width, and style of the path.
    // cap1
    // <see cref="System.Drawing.Drawing2D.CustomLineCap">cap1</see>, not used.
    // cap2
    // <see cref="System.Drawing.Drawing2D.CustomLineCap">cap2</see>, not used.
    // path
    // <see cref="System.Drawing.Drawing2D.GraphicsPath">path</see>
    // </summary>
    public void Draw(ShapeContext pim, Pen pen, CustomLineCap cap1, CustomLineCap cap2, GraphicsPath path)
    {
        // The path is drawn with the pen alone. Any caps set on the pen still apply, but the two
        // cap arguments never do.
        pim.ᜀ(pen, path);
    }

    /// <summary>
    /// This is intentionally empty, so point notifications have no effect on this painter.
    /// </summary>
    public void ProcessPoint(PointF point)
    {
    }
}
