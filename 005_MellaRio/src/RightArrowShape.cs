/*
 * Builds a horizontal arrow outline as a GraphicsPath, using bounds.X and bounds.Y as its origin.
 * GetPath turns the adjustment values into a shaft height and the x where the head begins, or uses
 * defaults. It returns a degenerate line set, a triangle, or a seven-point arrow pointing right
 * for orientations 1 and 2 and left for 3 and 4.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RightArrowShape : ShapeBase
{
	internal RightArrowShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
	}

	internal override GraphicsPath GetPath(RectangleF bounds)
	{
		float shaftHeight = 1f;
		float headStart = 1f;
		PointF[] points = new PointF[7];
		GraphicsPath path = new GraphicsPath();
		// Width over height, reset to 1 below for tall boxes, so the head length W - headStart
		// works out to the shorter side times the value over adjustScale. Example: width 200,
		// height 100 and a second value of half adjustScale give aspect 2 and headStart 200 * (1 -
		// 0.5 / 2) = 150, a head 50 long.
		float aspect = bounds.Width / bounds.Height;
		if (shape.hyperlink != null)
		{
			// Both values are required. A list with zero or one values takes the defaults and
			// ignores values[0].
			if (shape.hyperlink.values.Count > 1)
			{
				// Shaft height scales with the full box height, not the shorter side.
				shaftHeight = bounds.Height * Convert.ToSingle(shape.hyperlink.values[0]) / adjustScale;
				if (bounds.Width < bounds.Height)
				{
					aspect = 1f;
				}
				headStart = bounds.Width * (1f - Convert.ToSingle(shape.hyperlink.values[1]) / (adjustScale * aspect));
			}
			else
			{
				shaftHeight = bounds.Height * 0.5f;
				if (bounds.Width < bounds.Height)
				{
					aspect = 1f;
				}
				headStart = bounds.Width * (1f - 50000f / (adjustScale * aspect));
			}
		}
		else
		{
			shaftHeight = bounds.Height * 0.5f;
			if (bounds.Width < bounds.Height)
			{
				aspect = 1f;
			}
			headStart = bounds.Width * (1f - 50000f / (adjustScale * aspect));
		}
		// With no shaft and a head of zero length, the result is three open strokes: the
		// horizontal midline and the full right edge.
		if (shaftHeight <= 0f && headStart == bounds.Width)
		{
			points[0] = new PointF(bounds.X, bounds.Height / 2f + bounds.Y);
			points[1] = new PointF(bounds.Width + bounds.X, bounds.Y);
			points[2] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
			path.AddLine(points[0], points[2]);
			path.AddLine(points[1], points[2]);
			path.AddLine(points[2], points[3]);
			return path;
		}
		// With no shaft and a head filling the width, the outline is a triangle from the left
		// corners to the middle of the right edge.
		if (shaftHeight <= 0f && headStart <= 0f)
		{
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
			points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
			path.AddLine(points[2], points[0]);
			return path;
		}
		switch (shape.orientation)
		{
		case 1:
			// The shaft is centred vertically: height 100 and shaft 50 put its edges at y 25 and
			// 75.
			points[0] = new PointF(bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[1] = new PointF(headStart + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[2] = new PointF(headStart + bounds.X, bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
			points[4] = new PointF(headStart + bounds.X, bounds.Height + bounds.Y);
			points[5] = new PointF(headStart + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[6] = new PointF(bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
			break;
		case 2:
			points[0] = new PointF(bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[1] = new PointF(headStart + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[2] = new PointF(headStart + bounds.X, bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
			points[4] = new PointF(headStart + bounds.X, bounds.Height + bounds.Y);
			points[5] = new PointF(headStart + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[6] = new PointF(bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
			break;
		case 3:
			// This is the mirror image, with its tip at the middle of the left edge and the head
			// base at x W - headStart. The head keeps the same length as in cases 1 and 2, and the
			// shaft runs to the right edge.
			points[0] = new PointF(bounds.X, bounds.Height / 2f + bounds.Y);
			points[1] = new PointF(bounds.Width - headStart + bounds.X, bounds.Y);
			points[2] = new PointF(bounds.Width - headStart + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[4] = new PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + shaftHeight + bounds.Y);
			points[5] = new PointF(bounds.Width - headStart + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[6] = new PointF(bounds.Width - headStart + bounds.X, bounds.Height + bounds.Y);
			break;
		case 4:
			points[0] = new PointF(bounds.X, bounds.Height / 2f + bounds.Y);
			points[1] = new PointF(bounds.Width - headStart + bounds.X, bounds.Y);
			points[2] = new PointF(bounds.Width - headStart + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[4] = new PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + shaftHeight + bounds.Y);
			points[5] = new PointF(bounds.Width - headStart + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[6] = new PointF(bounds.Width - headStart + bounds.X, bounds.Height + bounds.Y);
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
		return path;
	}
}
