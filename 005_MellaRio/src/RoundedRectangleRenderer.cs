/*
 * Builds the outline path for a rounded rectangle whose corner radius is a fraction of the shorter
 * side. That fraction is adjustment/21600, or 0.2 by default. A radius of zero or less falls back
 * to a plain rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedRectangleRenderer : ShapeRenderer3
{
	internal RoundedRectangleRenderer(RenderContext2 A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF A_0)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float radius;
		if (Shape.Geometry.Adjustments.Count <= 0)
		{
			radius = Math.Min(A_0.Width, A_0.Height) * 0.2f;
		}
		else
		{
			radius = Math.Min(A_0.Width, A_0.Height) * Convert.ToSingle(((ShapeAdjustment)Shape.Geometry.Adjustments[0]).GetValue()) / 21600f;
		}
		if (radius <= 0f)
		{
			graphicsPath.AddRectangle(A_0);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// The arc box is moved corner by corner, clockwise from top-left. For example, 100x50 with
		// the default gives radius 10, so each box is 20x20.
		float diameter = radius * 2f;
		SizeF size = new SizeF(diameter, diameter);
		RectangleF rect = new RectangleF(A_0.Location, size);
		graphicsPath.AddArc(rect, 180f, 90f);
		rect.X = A_0.Right - diameter;
		graphicsPath.AddArc(rect, 270f, 90f);
		rect.Y = A_0.Bottom - diameter;
		graphicsPath.AddArc(rect, 0f, 90f);
		rect.X = A_0.Left;
		graphicsPath.AddArc(rect, 90f, 90f);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
