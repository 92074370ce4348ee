/*
 * Builds the outline of a vertical arrow with a head at each end as a GraphicsPath. GetPath first
 * turns the optional shape.hyperlink values into a shaft width and a body length, or uses fixed
 * defaults when the list is absent or empty. It then returns one of two degenerate outlines or the
 * full ten-point outline. Points are shifted by offsetX and offsetY; bounds supplies only the
 * width and height, and bounds.X and bounds.Y are not read.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowCalloutShape : ShapeBase
{
	internal ArrowCalloutShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
	}

	internal override GraphicsPath GetPath(RectangleF bounds)
	{
		// Every branch below replaces both starting values of 1, so they never reach the geometry.
		float shaftWidth = 1f;
		float bodyLength = 1f;
		PointF[] points = new PointF[10];
		GraphicsPath path = new GraphicsPath();
		if (shape.hyperlink != null)
		{
			// The second value is read only when present; otherwise its default of 50000 is used.
			if (shape.hyperlink.values.Count > 0)
			{
				// Shaft width scales with the box width alone, not the shorter side. Example:
				// width 100 and a first value of half adjustScale give 50.
				shaftWidth = bounds.Width * Convert.ToSingle(shape.hyperlink.values[0]) / adjustScale;
				float aspect;
				if (bounds.Height > bounds.Width)
				{
					// Height over width, floored at 1 as in the default branches below, so a wide
					// box uses a ratio of 1. Example: width 200, height 100 gives 100 * (1 - 0.5 / 1) = 50
					// when adjustScale is 100000.
					aspect = bounds.Height / bounds.Width;
				}
				else
				{
					aspect = 1f;
				}
				// H - bodyLength is the length of each head. Because aspect is height over width
				// for tall boxes, that length works out to the shorter side times the value over
				// adjustScale. Example: width 100, height 200 and a value of half adjustScale give
				// aspect 2 and bodyLength 200 * (1 - 0.5 / 2) = 150, so each head is 50 long.
				bodyLength = bounds.Height * (1f - (shape.hyperlink.values.Count > 1 ? Convert.ToSingle(shape.hyperlink.values[1]) : 50000f) / (adjustScale * aspect));
			}
			else
			{
				// An empty list takes the same defaults as a missing list: half the width for the
				// shaft and 50000 over adjustScale of the shorter side for each head.
				shaftWidth = bounds.Width * 0.5f;
				// Floored at 1, as in the branch above.
				float aspect2 = Math.Max(bounds.Height / bounds.Width, 1f);
				bodyLength = bounds.Height * (1f - 50000f / (adjustScale * aspect2));
			}
		}
		else
		{
			shaftWidth = bounds.Width * 0.5f;
			float aspect3 = Math.Max(bounds.Height / bounds.Width, 1f);
			bodyLength = bounds.Height * (1f - 50000f / (adjustScale * aspect3));
		}
		// With no shaft, and a body length equal to the width by exact float equality, the result
		// is three open strokes: a horizontal line through the middle and the full right edge. No
		// figure is closed.
		if (shaftWidth <= 0f && bodyLength == bounds.Width)
		{
			points[0] = new PointF(offsetX, bounds.Height / 2f + offsetY);
			points[1] = new PointF(bounds.Width + offsetX, offsetY);
			points[2] = new PointF(bounds.Width + offsetX, bounds.Height / 2f + offsetY);
			points[3] = new PointF(bounds.Width + offsetX, bounds.Height + offsetY);
			path.AddLine(points[0], points[2]);
			path.AddLine(points[1], points[2]);
			path.AddLine(points[2], points[3]);
			return path;
		}
		// With no shaft and no body, the outline is a triangle from the left corners to the middle
		// of the right edge. Its third line returns to the start.
		if (shaftWidth <= 0f && bodyLength <= 0f)
		{
			points[0] = new PointF(offsetX, offsetY);
			points[1] = new PointF(bounds.Width + offsetX, bounds.Height / 2f + offsetY);
			points[2] = new PointF(offsetX, bounds.Height + offsetY);
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
			path.AddLine(points[2], points[0]);
			return path;
		}
		// Cases 1 to 4 place identical points, so orientation does not change this shape, and any
		// other value leaves all ten points at (0, 0). Points 0 to 2 form the top head, with its
		// tip at top centre and its base at y = H - bodyLength. Points 3 and 4 run down the right
		// shaft edge to y = bodyLength, points 5 to 7 form the bottom head, and points 8 and 9
		// climb the left shaft edge.
		switch (shape.orientation)
		{
		case 1:
			points[0] = new PointF(offsetX, bounds.Height - bodyLength + offsetY);
			points[1] = new PointF(bounds.Width / 2f + offsetX, offsetY);
			points[2] = new PointF(bounds.Width + offsetX, bounds.Height - bodyLength + offsetY);
			// The shaft is centred: width 100 and shaft 50 put its edges at 25 and 75.
			points[3] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + offsetX, bounds.Height - bodyLength + offsetY);
			points[4] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + offsetX, bodyLength + offsetY);
			points[5] = new PointF(bounds.Width + offsetX, bodyLength + offsetY);
			points[6] = new PointF(bounds.Width / 2f + offsetX, bounds.Height + offsetY);
			points[7] = new PointF(offsetX, bodyLength + offsetY);
			points[8] = new PointF((bounds.Width - shaftWidth) / 2f + offsetX, bodyLength + offsetY);
			points[9] = new PointF((bounds.Width - shaftWidth) / 2f + offsetX, bounds.Height - bodyLength + offsetY);
			break;
		case 2:
			points[0] = new PointF(offsetX, bounds.Height - bodyLength + offsetY);
			points[1] = new PointF(bounds.Width / 2f + offsetX, offsetY);
			points[2] = new PointF(bounds.Width + offsetX, bounds.Height - bodyLength + offsetY);
			points[3] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + offsetX, bounds.Height - bodyLength + offsetY);
			points[4] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + offsetX, bodyLength + offsetY);
			points[5] = new PointF(bounds.Width + offsetX, bodyLength + offsetY);
			points[6] = new PointF(bounds.Width / 2f + offsetX, bounds.Height + offsetY);
			points[7] = new PointF(offsetX, bodyLength + offsetY);
			points[8] = new PointF((bounds.Width - shaftWidth) / 2f + offsetX, bodyLength + offsetY);
			points[9] = new PointF((bounds.Width - shaftWidth) / 2f + offsetX, bounds.Height - bodyLength + offsetY);
			break;
		case 3:
			points[0] = new PointF(offsetX, bounds.Height - bodyLength + offsetY);
			points[1] = new PointF(bounds.Width / 2f + offsetX, offsetY);
			points[2] = new PointF(bounds.Width + offsetX, bounds.Height - bodyLength + offsetY);
			points[3] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + offsetX, bounds.Height - bodyLength + offsetY);
			points[4] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + offsetX, bodyLength + offsetY);
			points[5] = new PointF(bounds.Width + offsetX, bodyLength + offsetY);
			points[6] = new PointF(bounds.Width / 2f + offsetX, bounds.Height + offsetY);
			points[7] = new PointF(offsetX, bodyLength + offsetY);
			points[8] = new PointF((bounds.Width - shaftWidth) / 2f + offsetX, bodyLength + offsetY);
			points[9] = new PointF((bounds.Width - shaftWidth) / 2f + offsetX, bounds.Height - bodyLength + offsetY);
			break;
		case 4:
			points[0] = new PointF(offsetX, bounds.Height - bodyLength + offsetY);
			points[1] = new PointF(bounds.Width / 2f + offsetX, offsetY);
			points[2] = new PointF(bounds.Width + offsetX, bounds.Height - bodyLength + offsetY);
			points[3] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + offsetX, bounds.Height - bodyLength + offsetY);
			points[4] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + offsetX, bodyLength + offsetY);
			points[5] = new PointF(bounds.Width + offsetX, bodyLength + offsetY);
			points[6] = new PointF(bounds.Width / 2f + offsetX, bounds.Height + offsetY);
			points[7] = new PointF(offsetX, bodyLength + offsetY);
			points[8] = new PointF((bounds.Width - shaftWidth) / 2f + offsetX, bodyLength + offsetY);
			points[9] = new PointF((bounds.Width - shaftWidth) / 2f + offsetX, bounds.Height - bodyLength + offsetY);
			break;
		}
		// The ten segments join the points in order, and the last one returns to point 0 before
		// CloseFigure closes the figure.
		path.AddLine(points[0], points[1]);
		path.AddLine(points[1], points[2]);
		path.AddLine(points[2], points[3]);
		path.AddLine(points[3], points[4]);
		path.AddLine(points[4], points[5]);
		path.AddLine(points[5], points[6]);
		path.AddLine(points[6], points[7]);
		path.AddLine(points[7], points[8]);
		path.AddLine(points[8], points[9]);
		path.AddLine(points[9], points[0]);
		path.CloseFigure();
		return path;
	}
}
