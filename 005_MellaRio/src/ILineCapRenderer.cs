/*
 * Draws lines, curves and paths on an IGraphicsCanvas with a Pen and separate CustomLineCap
 * objects for the start and the end. SetOrigin takes a PointF, and its effect on later drawing
 * lies with the implementation.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal interface ILineCapRenderer
{
    /// <summary>
    /// Takes three coordinate pairs, where DrawCapSegment takes two.
    /// </summary>
    void DrawCustomLine(IGraphicsCanvas canvas, Pen pen, CustomLineCap startCap, CustomLineCap endCap, float x1, float y1, float x2, float y2, float x3, float y3);
    /// <summary>
    /// offset and count pick a slice of points, and tension is passed along with them.
    /// </summary>
    void DrawLinePoints(IGraphicsCanvas canvas, Pen pen, CustomLineCap startCap, CustomLineCap endCap, PointF[] points, int offset, int count, float tension);
    void DrawCapSegment(IGraphicsCanvas canvas, Pen pen, CustomLineCap startCap, CustomLineCap endCap, float x1, float y1, float x2, float y2);
    void DrawPath(IGraphicsCanvas canvas, Pen pen, CustomLineCap startCap, CustomLineCap endCap, GraphicsPath path);
    void SetOrigin(PointF origin);
}
