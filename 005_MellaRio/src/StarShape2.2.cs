/*
 * Builds an eight-pointed star outline inside the given bounds. Outer points lie on the bounding
 * ellipse every 45 degrees, and inner points lie halfway between them on a smaller ellipse.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class StarShape2 : ShapeElement
{
	internal StarShape2(RenderContext context, float originX, float originY, ShapeStyle3 style) : base(context, originX, originY, style)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;

		// Both branches give the height: the minimum when width exceeds height, otherwise the
		// maximum.
		float size = width > height ? Math.Min(width, height) : Math.Max(width, height);
		float ratio = 38542f;
		if (element.Geometry != null && element.Geometry.AdjustValues.Count > 0)
		{
			ratio = Convert.ToSingle(element.Geometry.AdjustValues[0]);
		}
		// The inner ellipse's half-height equals innerOffset, since innerHeight reduces to 2 *
		// innerOffset. For example, height 100 with the default 38542 gives 38.542, so innerHeight
		// is 77.084.
		float innerOffset = size * ratio / 100000f;

		float margin = bounds.Height / 2f - innerOffset;
		float innerHeight = height - 2f * margin;
		float innerWidth = innerHeight * width / height;

		float centerX = x + width / 2f;
		float centerY = y + height / 2f;

		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[3];
		// Each pass adds two segments, outer to inner to the next outer, so eight passes go around
		// the full circle. Y is subtracted because screen y grows downward, and coordinates are
		// truncated to whole pixels.
		for (int i = 0; i < 8; i++)
		{
			points[0] = new PointF(
				(int)(centerX + Math.Cos(AngleMath.ToRadians(i * 45)) * width / 2d),
				(int)(centerY - Math.Sin(AngleMath.ToRadians(i * 45)) * height / 2d));
			points[2] = new PointF(
				(int)(centerX + Math.Cos(AngleMath.ToRadians((i + 1) * 45)) * width / 2d),
				(int)(centerY - Math.Sin(AngleMath.ToRadians((i + 1) * 45)) * height / 2d));
			points[1] = new PointF(
				(int)(centerX + Math.Cos(AngleMath.ToRadians(22.5 + i * 45)) * innerWidth / 2d),
				(int)(centerY - Math.Sin(AngleMath.ToRadians(22.5 + i * 45)) * innerHeight / 2d));
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}
		return path;
	}
}
