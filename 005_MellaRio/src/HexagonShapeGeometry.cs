/*
 * Builds a six-sided outline with pointed left and right ends. Both ends are inset by an amount
 * scaled from the shape's first adjustment or a default. When that inset is not positive, a plain
 * rectangle is returned instead.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class HexagonShapeGeometry : ShapeRenderer6
{
	internal HexagonShapeGeometry(RenderContext2 context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float num = 0f;
		// The inset is based on the smaller side. For 200 by 100 bounds and an adjustment of 5400,
		// it is 100 * 5400 / 21600 = 25. Without an adjustment it is 0.24 of the smaller side.
		if (Shape.Adjustments.Items.Count > 0)
		{
			num = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(((PathCommand2)Shape.Adjustments.Items[0]).GetValue()) / 21600f;
		}
		else
		{
			num = Math.Min(bounds.Width, bounds.Height) * 0.24f;
		}
		// A zero or negative inset would give a degenerate hexagon, so the bounds rectangle is
		// used as is.
		if (num <= 0f)
		{
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		PointF[] array = new PointF[6];
		// Vertices are offset from OriginX and OriginY, and bounds supplies only the size. Going
		// clockwise from the top-left inset, the middle-height points sit on the left and right
		// edges.
		array[0] = new PointF(num + OriginX, OriginY);
		array[1] = new PointF(bounds.Width - num + OriginX, OriginY);
		array[2] = new PointF(bounds.Width + OriginX, bounds.Height / 2f + OriginY);
		array[3] = new PointF(bounds.Width - num + OriginX, bounds.Height + OriginY);
		array[4] = new PointF(num + OriginX, bounds.Height + OriginY);
		array[5] = new PointF(OriginX, bounds.Height / 2f + OriginY);
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
