/*
 * Builds a seven-point polygon from the bounds: a horizontal bar centred vertically, with a
 * triangular head spanning the full height at one end. The adjustments set how long the bar is and
 * how far it is inset from the top and bottom edges. Two degenerate sizes short-circuit into
 * simpler paths, and otherwise ShapeHost.Direction picks which end the head sits on.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapePathGeometry : ShapeBase2
{
	internal ShapePathGeometry(RenderContext context, float left, float top, ShapeStyle2 style) : base(context, left, top, style)
	{
	}

	internal override GraphicsPath GetPath(RectangleF bounds)
	{
		float shaftLength = 1f;
		float shaftHeight = 1f;
		PointF[] points = new PointF[7];
		GraphicsPath graphicsPath = new GraphicsPath();
		int count = ShapeHost.Definition.Adjustments.Count;
		if (count == 1)
		{
			if (((AdjustValue2)ShapeHost.Definition.Adjustments[0]).GetId() == 327)
			{
				// The id 327 value scales the width and the inset falls back to a fixed fraction.
				// For example, on 100×50 bounds a value of 16200 gives shaftLength 75 and
				// shaftHeight 50 − 2×11.68287 ≈ 26.63.
				shaftLength = Convert.ToSingle(((AdjustValue2)ShapeHost.Definition.Adjustments[0]).GetValue()) / 21600f * bounds.Width;
				shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
			}
			else
			{
				// Any id other than 327 is read as the inset, so the bar is H − 2·v/21600·H tall
				// and reaches zero once v ≥ 10800.
				shaftLength = bounds.Width * 0.74703705f;
				shaftHeight = bounds.Height - 2f * (Convert.ToSingle(((AdjustValue2)ShapeHost.Definition.Adjustments[0]).GetValue()) / 21600f * bounds.Height);
			}
		}
		else if (count == 2)
		{
			// Two adjustments are read by position only, with their ids unchecked: index 0 is the
			// length and index 1 is the inset.
			shaftLength = Convert.ToSingle(((AdjustValue2)ShapeHost.Definition.Adjustments[0]).GetValue()) / 21600f * bounds.Width;
			shaftHeight = bounds.Height - 2f * (Convert.ToSingle(((AdjustValue2)ShapeHost.Definition.Adjustments[1]).GetValue()) / 21600f * bounds.Height);
		}
		else
		{
			// Zero or three or more adjustments use only the fixed fractions.
			shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
			shaftLength = bounds.Width * 0.74703705f;
		}
		// The equality is exact. For example, two adjustments of 21600 and 10800 give shaftLength
		// = Width and shaftHeight = 0. This branch is tested before the triangle branch and
		// returns three open lines without calling CloseFigure.
		if (shaftHeight <= 0f && shaftLength == bounds.Width)
		{
			points[0] = new PointF(bounds.X, bounds.Height / 2f + bounds.Y);
			points[1] = new PointF(bounds.Width + bounds.X, bounds.Y);
			points[2] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
			graphicsPath.AddLine(points[0], points[2]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[3]);
			return graphicsPath;
		}
		// Here the shape becomes a right-pointing triangle whatever the Direction, and its third
		// line returns to points[0].
		if (shaftHeight <= 0f && shaftLength <= 0f)
		{
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
			points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[0]);
			return graphicsPath;
		}
		// Any Direction other than 1–4 leaves all seven points at (0,0).
		switch (ShapeHost.Direction)
		{
		case 1:
		case 2:
			// The bar's top edge sits (H − shaftHeight)/2 below the top, and points 1–5 form a
			// head whose base lies shaftLength from the left.
			points[0] = new PointF(bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[1] = new PointF(shaftLength + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[2] = new PointF(shaftLength + bounds.X, bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
			points[4] = new PointF(shaftLength + bounds.X, bounds.Height + bounds.Y);
			points[5] = new PointF(shaftLength + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[6] = new PointF(bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
			break;
		case 3:
		case 4:
			// In this mirrored case the head points left and its base sits shaftLength in from the
			// right edge.
			points[0] = new PointF(bounds.X, bounds.Height / 2f + bounds.Y);
			points[1] = new PointF(bounds.Width - shaftLength + bounds.X, bounds.Y);
			points[2] = new PointF(bounds.Width - shaftLength + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[4] = new PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + shaftHeight + bounds.Y);
			points[5] = new PointF(bounds.Width - shaftLength + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
			points[6] = new PointF(bounds.Width - shaftLength + bounds.X, bounds.Height + bounds.Y);
			break;
		}
		// The seven segments run around the outline in point order, and CloseFigure marks it as
		// closed.
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
