/*
 * Builds a single-headed vertical arrow as a GraphicsPath, pointing up for orientations 1 and 4
 * and down for 2 and 3. GetPath takes the shaft width from the box width and the body length from
 * the height and aspect, then tries two degenerate outlines before placing seven points. Points
 * are shifted by offsetX and offsetY; bounds.X and bounds.Y are not read.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class UpArrowShape : ShapeBase
{
	internal UpArrowShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
	}

	internal override GraphicsPath GetPath(RectangleF bounds)
	{
		float shaftWidth = 1f;
		float bodyLength = 1f;
		PointF[] points = new PointF[7];
		GraphicsPath path = new GraphicsPath();
		if (shape.hyperlink != null)
		{
			// At least two values are needed; with fewer, both fall back to defaults and values[0]
			// is ignored.
			if (shape.hyperlink.values.Count > 1)
			{
				shaftWidth = bounds.Width * Convert.ToSingle(shape.hyperlink.values[0]) / adjustScale;
				float aspect;
				// Height over width for tall boxes, else 1, so the head length H - bodyLength
				// works out to the shorter side times the value over adjustScale. Example: width
				// 100, height 300 and a second value of half adjustScale give aspect 3 and
				// bodyLength 300 * (1 - 0.5 / 3) = 250, a head 50 long.
				if (bounds.Height > bounds.Width)
				{
					aspect = bounds.Height / bounds.Width;
				}
				else
				{
					aspect = 1f;
				}
				if (shape.hyperlink.values.Count > 1)
				{
					bodyLength = bounds.Height * (1f - Convert.ToSingle(shape.hyperlink.values[1]) / (adjustScale * aspect));
				}
				else
				{
					bodyLength = bounds.Height * (1f - 50000f / (adjustScale * aspect));
				}
			}
			else
			{
				// The defaults match the no-list branch: a shaft half the width and a head of
				// 50000 over adjustScale of the shorter side.
				shaftWidth = bounds.Width * 0.5f;
				float aspect2;
				if (bounds.Height > bounds.Width)
				{
					aspect2 = bounds.Height / bounds.Width;
				}
				else
				{
					aspect2 = 1f;
				}
				bodyLength = bounds.Height * (1f - 50000f / (adjustScale * aspect2));
			}
		}
		else
		{
			shaftWidth = bounds.Width * 0.5f;
			float aspect3;
			if (bounds.Height > bounds.Width)
			{
				aspect3 = bounds.Height / bounds.Width;
			}
			else
			{
				aspect3 = 1f;
			}
			bodyLength = bounds.Height * (1f - 50000f / (adjustScale * aspect3));
		}
		// With no shaft and a head of zero length, the result is open strokes along the top edge
		// plus a centre line from top to bottom.
		if (shaftWidth <= 0f && bodyLength == bounds.Height)
		{
			points[0] = new PointF(offsetX, offsetY);
			points[1] = new PointF(offsetX + bounds.Width / 2f, offsetY);
			points[2] = new PointF(offsetX + bounds.Width, offsetY);
			points[3] = new PointF(offsetX + bounds.Width / 2f, bounds.Height + offsetY);
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
			path.AddLine(points[1], points[3]);
			return path;
		}
		// With no shaft and a head filling the height, the outline is a triangle with its apex at
		// top centre and its base on the bottom edge.
		if (shaftWidth <= 0f && bodyLength <= 0f)
		{
			points[0] = new PointF(offsetX + bounds.Width / 2f, offsetY);
			points[1] = new PointF(offsetX + bounds.Width, bounds.Height + offsetY);
			points[2] = new PointF(offsetX, bounds.Height + offsetY);
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
			path.AddLine(points[2], points[0]);
			return path;
		}
		switch (shape.orientation)
		{
		case 1:
			// Pointing up: points 0 to 2 form the head, from its base at y H - bodyLength up to
			// the tip, and points 3 to 6 form the centred shaft down to the bottom edge.
			points[0] = new PointF(offsetX, bounds.Height - bodyLength + offsetY);
			points[1] = new PointF(bounds.Width / 2f + offsetX, offsetY);
			points[2] = new PointF(bounds.Width + offsetX, bounds.Height - bodyLength + offsetY);
			points[3] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + offsetX, bounds.Height - bodyLength + offsetY);
			points[4] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + offsetX, bounds.Height + offsetY);
			points[5] = new PointF((bounds.Width - shaftWidth) / 2f + offsetX, bounds.Height + offsetY);
			points[6] = new PointF((bounds.Width - shaftWidth) / 2f + offsetX, bounds.Height - bodyLength + offsetY);
			break;
		case 2:
			// Pointing down: the shaft runs from the top edge to y bodyLength, then the head runs
			// to the tip at bottom centre, with the same head length.
			points[0] = new PointF(offsetX + (bounds.Width - shaftWidth) / 2f, offsetY);
			points[1] = new PointF(offsetX + (bounds.Width - shaftWidth) / 2f + shaftWidth, offsetY);
			points[2] = new PointF(offsetX + (bounds.Width - shaftWidth) / 2f + shaftWidth, bodyLength + offsetY);
			points[3] = new PointF(offsetX + bounds.Width, bodyLength + offsetY);
			points[4] = new PointF(offsetX + bounds.Width / 2f, bounds.Height + offsetY);
			points[5] = new PointF(offsetX, bodyLength + offsetY);
			points[6] = new PointF(offsetX + (bounds.Width - shaftWidth) / 2f, bodyLength + offsetY);
			break;
		case 3:
			points[0] = new PointF(offsetX + (bounds.Width - shaftWidth) / 2f, offsetY);
			points[1] = new PointF(offsetX + (bounds.Width - shaftWidth) / 2f + shaftWidth, offsetY);
			points[2] = new PointF(offsetX + (bounds.Width - shaftWidth) / 2f + shaftWidth, bodyLength + offsetY);
			points[3] = new PointF(offsetX + bounds.Width, bodyLength + offsetY);
			points[4] = new PointF(offsetX + bounds.Width / 2f, bounds.Height + offsetY);
			points[5] = new PointF(offsetX, bodyLength + offsetY);
			points[6] = new PointF(offsetX + (bounds.Width - shaftWidth) / 2f, bodyLength + offsetY);
			break;
		case 4:
			points[0] = new PointF(offsetX, bounds.Height - bodyLength + offsetY);
			points[1] = new PointF(offsetX + bounds.Width / 2f, offsetY);
			points[2] = new PointF(offsetX + bounds.Width, bounds.Height - bodyLength + offsetY);
			points[3] = new PointF(offsetX + (bounds.Width - shaftWidth) / 2f + shaftWidth, bounds.Height - bodyLength + offsetY);
			points[4] = new PointF(offsetX + (bounds.Width - shaftWidth) / 2f + shaftWidth, bounds.Height + offsetY);
			points[5] = new PointF(offsetX + (bounds.Width - shaftWidth) / 2f, bounds.Height + offsetY);
			points[6] = new PointF(offsetX + (bounds.Width - shaftWidth) / 2f, bounds.Height - bodyLength + offsetY);
			break;
		}
		// Orientations outside 1 to 4 leave all seven points at (0, 0) when these lines are added.
		path.AddLine(points[0], points[1]);
		path.AddLine(points[1], points[2]);
		path.AddLine(points[2], points[3]);
		path.AddLine(points[3], points[4]);
		path.AddLine(points[4], points[5]);
		path.AddLine(points[5], points[6]);
		path.AddLine(points[6], points[0]);
		path.CloseFigure();
		path.CloseFigure();
		return path;
	}
}
