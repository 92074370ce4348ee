/*
 * Forwards Bezier, curve, line and path drawing to the given IPainter with only the pen and
 * geometry, so both custom line caps are ignored.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class LineCapPainter : CapDrawerBase
{
	public void DrawBezier(IPainter painter, Pen pen, CustomLineCap startCap, CustomLineCap endCap, float x1, float y1, float x2, float y2, float x3, float y3)
	{
		// Neither cap reaches the painter; only the pen and three points are passed on.
		painter.ᜀ(pen, x1, y1, x2, y2, x3, y3);
	}

	public void DrawCurve(IPainter painter, Pen pen, CustomLineCap startCap, CustomLineCap endCap, PointF[] points, int offset, int segments, float tension)
	{
		painter.ᜀ(pen, points, offset, segments, tension);
	}

	public void DrawLine(IPainter painter, Pen pen, CustomLineCap startCap, CustomLineCap endCap, float x1, float y1, float x2, float y2)
	{
		painter.ᜁ(pen, x1, y1, x2, y2);
	}

	public void DrawPath(IPainter painter, Pen pen, CustomLineCap startCap, CustomLineCap endCap, GraphicsPath path)
	{
		painter.ᜀ(pen, path);
	}

	/// <summary>
	/// Has an empty body, so marking a point has no effect.
	/// </summary>
	public void MarkPoint(PointF point)
	{
	}
}
