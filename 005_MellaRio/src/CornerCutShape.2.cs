/*
 * Builds the outline of a rectangle with one corner replaced by a quarter-circle arc. The arc
 * radius comes from the first adjustment value in DrawingState and is scaled against the shorter
 * side of the bounds. DrawingState.aqec picks which corner is rounded, and a radius of zero or
 * less falls back to a plain rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CornerCutShape : ShapeBase
{
	internal  CornerCutShape(RenderContext context, float width, float height, ShapeStyle style) : base(context, width, height, style)
	{
	}

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float cornerSize = 0f;
		float diameter = 0f;
		
        GraphicsPath path = new GraphicsPath();
		
        if (DrawingState.aqep != null && DrawingState.aqep.mdr.Count > 0)
		{
            // The adjustment is read as thousandths of a percent of the shorter side: for 200x100
            // bounds and a value of 25000, 100 * 25000 / 100000 gives a radius of 25.
            cornerSize = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000f;
		}
		else
		{
			// With no adjustment, 200x100 bounds get a radius of 100 * 0.16 = 16.
			cornerSize = Math.Min(bounds.Width, bounds.Height) * 0.16f;
		}

		if (cornerSize <= 0f)
		{
			path.AddRectangle(bounds);
			path.CloseFigure();
			return path;
		}

		diameter = cornerSize * 2f;
		SizeF size = new SizeF(diameter, diameter);
		// The arc box is a square with sides of twice the radius. It starts at the top-left corner
		// and is moved for each case.
		RectangleF arcRect = new RectangleF(bounds.Location, size);
		PointF[] points = new PointF[5];

		// 1 rounds the top-right corner, 2 the bottom-right, 3 the bottom-left and 4 the top-left.
		// GraphicsPath joins segments added to one figure, and any other value adds no segments.
		switch (DrawingState.aqec)
		{
			case 1:
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right - cornerSize, bounds.Y);
				points[2] = new PointF(bounds.Right, cornerSize + bounds.Y);
				points[3] = new PointF(bounds.Right, bounds.Bottom);
				points[4] = new PointF(bounds.X, bounds.Bottom);
				arcRect.X = bounds.Right - diameter;
				path.AddArc(arcRect, 270f, 90f);
				path.AddLine(points[3], points[4]);
				path.AddLine(points[4], points[0]);
				break;
			case 2:
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right, bounds.Y);
				points[2] = new PointF(bounds.Right, bounds.Bottom - cornerSize);
				points[3] = new PointF(bounds.Right - cornerSize, bounds.Bottom);
				points[4] = new PointF(bounds.X, bounds.Bottom);
				path.AddLine(points[0], points[1]);
				arcRect.X = bounds.Right - diameter;
				arcRect.Y = bounds.Bottom - diameter;
				path.AddArc(arcRect, 0f, 90f);
				path.AddLine(points[4], points[0]);
				break;
			case 3:
			    points[0] = new PointF(bounds.X, bounds.Y);
			    points[1] = new PointF(bounds.Right, bounds.Y);
			    points[2] = new PointF(bounds.Right, bounds.Bottom);
			    points[3] = new PointF(bounds.Right - cornerSize, bounds.Bottom);
			    points[4] = new PointF(bounds.X, bounds.Bottom - cornerSize);
			    path.AddLine(points[0], points[1]);
			    path.AddLine(points[1], points[2]);
			    arcRect.X = bounds.Right - diameter;
			    arcRect.Y = bounds.Bottom - diameter;
			    arcRect.X = bounds.Left;
			    path.AddArc(arcRect, 90f, 90f);
			    break;
			case 4:
				points[0] = new PointF(cornerSize + bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right, bounds.Y);
				points[2] = new PointF(bounds.Right, bounds.Bottom);
				points[3] = new PointF(bounds.X, bounds.Bottom);
				points[4] = new PointF(bounds.X, cornerSize + bounds.Y);
				path.AddArc(arcRect, 180f, 90f);
				path.AddLine(points[1], points[2]);
				path.AddLine(points[2], points[3]);
				break;
		}

		// Closing the figure draws the last edge back to its first point, completing the side that
		// no segment covers.
		path.CloseFigure();
		return path;
	}
}
