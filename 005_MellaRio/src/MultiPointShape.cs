/*
 * Builds a closed seven-point arrow outline inside the given bounds. It takes shaft width and head
 * position from the globally active shape's adjustments when there are any. Adjustments are
 * fractions of 100000: the first scales the width into the shaft width. The second is divided by
 * the height-to-width ratio when the bounds are taller than wide, and it sets where the head
 * begins. AppState.FlipMode puts the tip at the bottom for modes 1 and 4 and at the top for modes
 * 2 and 3. A shaft of zero or less can instead give an open T-shape or a triangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MultiPointShape : ShapeBase
{
	internal MultiPointShape(RenderContext3 context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float shaftWidth = 1f;
		float headTop = 1f;
		PointF[] points = new PointF[7];
		GraphicsPath graphicsPath = new GraphicsPath();
		if (AppState.ActiveShape == null || AppState.ActiveShape.Adjustments.Count <= 0)
		{
			shaftWidth = bounds.Width * 0.5f;
			// By default the shaft is half the width. With width 100 and height 200 the ratio is
			// 2, so headTop is 200 × (1 − 50000/200000) = 150, which leaves a head 50 tall.
			float ratio = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1f;
			headTop = bounds.Height * (1f - 50000f / (100000f * ratio));
		}
		else
		{
			// A first adjustment of 25000 on width 80 gives a shaft 20 wide. Without a second
			// adjustment, 50000 is used as in the default case.
			shaftWidth = bounds.Width * Convert.ToSingle(AppState.ActiveShape.Adjustments[0]) / 100000f;
			float ratio = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1f;
			headTop = bounds.Height * (1f - (AppState.ActiveShape.Adjustments.Count > 1 ? Convert.ToSingle(AppState.ActiveShape.Adjustments[1]) : 50000f) / (100000f * ratio));
		}
		if (shaftWidth <= 0f)
		{
			// With no shaft and the head starting at the very bottom, the result is three open
			// lines. Two halves of the top edge meet at its midpoint, and a vertical line runs
			// from that midpoint to the bottom middle.
			if (headTop == bounds.Height)
			{
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, bounds.Y);
				points[3] = new PointF(bounds.Width / 2f + bounds.X, bounds.Height + bounds.Y);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[1], points[3]);
				return graphicsPath;
			}
			// A head that starts at or above the top leaves a triangle with its tip at the top
			// middle and its base along the bottom edge.
			if (headTop <= 0f)
			{
				points[0] = new PointF(bounds.Width / 2f + bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[0]);
				return graphicsPath;
			}
		}
		// A zero shaft whose head starts part way down falls through to here, where the two shaft
		// edges coincide.
		switch (AppState.FlipMode)
		{
		case 1:
		case 4:
			// Tip at the bottom: the points run from the top-left of the shaft to its top-right,
			// then down to headTop. They go out to the right edge, reach the tip at the bottom
			// middle, and come back through the left edge to the shaft.
			points[0] = new PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Y);
			points[1] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Y);
			points[2] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, headTop + bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, headTop + bounds.Y);
			points[4] = new PointF(bounds.Width / 2f + bounds.X, bounds.Height + bounds.Y);
			points[5] = new PointF(bounds.X, headTop + bounds.Y);
			points[6] = new PointF((bounds.Width - shaftWidth) / 2f + bounds.X, headTop + bounds.Y);
			break;
		case 2:
		case 3:
			// Tip at the top: the head base lies at height − headTop, mirroring the other case.
			// With headTop 150 on height 200 the base is at 50.
			points[0] = new PointF(bounds.X, bounds.Height - headTop + bounds.Y);
			points[1] = new PointF(bounds.Width / 2f + bounds.X, bounds.Y);
			points[2] = new PointF(bounds.Width + bounds.X, bounds.Height - headTop + bounds.Y);
			points[3] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Height - headTop + bounds.Y);
			points[4] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Height + bounds.Y);
			points[5] = new PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Height + bounds.Y);
			points[6] = new PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Height - headTop + bounds.Y);
			break;
		}
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[0]);
		// CloseFigure marks the seven joined lines as one closed figure so the outline can be
		// filled.
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
