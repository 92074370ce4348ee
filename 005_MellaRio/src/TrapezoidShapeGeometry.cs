/*
 * Builds a trapezoid whose slanted sides are pulled in by an inset, a 0–21600 fraction of the
 * width from the first adjustment or a fixed default. Shape.ausl puts the wide edge at top or
 * bottom.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrapezoidShapeGeometry : ShapeRenderer3
{
	internal TrapezoidShapeGeometry(RenderContext2 context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] points = new PointF[4];
		float inset;
		if (Shape.ausx.agtn.Count > 0)
		{
			// An adjustment of 5400 on width 200 gives 200 * 5400 / 21600 = 50.
			inset = bounds.Width * (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f);
		}
		else
		{
			inset = bounds.Width * 0.2549537f;
		}
		switch (Shape.ausl)
		{
		// Full width on top, bottom narrowed by inset at each end; cases 2 and 3 reverse this.
		case 1:
		case 4:
			points[0] = new PointF(left, top);
			points[1] = new PointF(left + width, top);
			points[2] = new PointF(left + width - inset, top + height);
			points[3] = new PointF(left + inset, top + height);
			break;
		case 2:
		case 3:
			points[0] = new PointF(left + inset, top);
			points[1] = new PointF(left + width - inset, top);
			points[2] = new PointF(left + width, top + height);
			points[3] = new PointF(left, top + height);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
