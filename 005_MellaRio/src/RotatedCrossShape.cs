/*
 * Builds the outline of an X-shaped cross whose arms follow the diagonals of the bounds, placed at
 * the inherited left and top offsets. Thickness uses the upright cross's rule: the first hyperlink
 * value scaled by adjustScale, or else 0.24153 times the shorter side. Zero or less gives two
 * plain diagonal strokes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RotatedCrossShape : ShapeBase
{
	internal RotatedCrossShape(IGraphicsCanvas graphics, float offsetX, float offsetY, DrawingShape drawingShape)
		: base(graphics, offsetX, offsetY, drawingShape)
	{
	}

	internal override GraphicsPath CreateRotatedCrossPath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// The angle is the diagonal's slope, atan(height / width), and the round trip through
		// degrees returns the same value. A 100 by 100 box gives 45 degrees.
		float angle = (float)AngleConverter.DegreesToRadians(AngleConverter.RadiansToDegrees(Math.Atan(bounds.Height / bounds.Width)));
		PointF[] points = new PointF[12];
		float thickness = 0f;
		thickness = ((shape.hyperlink == null) ? (Math.Min(bounds.Width, bounds.Height) * 0.24153f) : ((shape.hyperlink.values.Count <= 0) ? (Math.Min(bounds.Width, bounds.Height) * 0.24153f) : (Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(shape.hyperlink.values[0]) / adjustScale)));
		if (thickness <= 0f)
		{
			points[0] = new PointF(0.24f * bounds.Width + left, 0.24f * bounds.Height + top);
			points[1] = new PointF(bounds.Width * 0.76f + left, bounds.Height * 0.24f + top);
			points[2] = new PointF(0.76f * bounds.Width + left, bounds.Height * 0.76f + top);
			points[3] = new PointF(0.24f * bounds.Width + left, bounds.Height * 0.76f + top);
			graphicsPath.AddLine(points[0], points[2]);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(points[1], points[3]);
			graphicsPath.StartFigure();
			return graphicsPath;
		}
		// sinOffset and cosOffset move an arm tip half the thickness across its diagonal.
		// verticalReach and horizontalReach are where the arm edges cross the centre lines. For
		// 100 by 100 with thickness 24.153: half 12.08, offsets 8.54, reaches 17.08, insets 24, so
		// points[0] is (32.54, 15.46) before left and top.
		float sinOffset = 0f;
		float cosOffset = 0f;
		float halfThickness = thickness / 2f;
		sinOffset = (float)((double)halfThickness * Math.Sin(angle));
		cosOffset = (float)((double)halfThickness * Math.Cos(angle));
		float insetX = 0.24f * bounds.Width;
		float insetY = 0.24f * bounds.Height;
		float verticalReach = halfThickness / (float)Math.Cos(angle);
		float horizontalReach = halfThickness / (float)Math.Sin(angle);
		// Points go clockwise. Each arm tip, inset 24% from the bounds, adds two corners, and each
		// notch between arms adds one.
		points[0] = new PointF(left + sinOffset + insetX, top + insetY - cosOffset);
		points[1] = new PointF(left + bounds.Width / 2f, top + bounds.Height / 2f - verticalReach);
		points[2] = new PointF(left + bounds.Width - insetX - sinOffset, top + insetY - cosOffset);
		points[3] = new PointF(left + bounds.Width - insetX + sinOffset, top + insetY + cosOffset);
		points[4] = new PointF(left + bounds.Width / 2f + horizontalReach, top + bounds.Height / 2f);
		points[5] = new PointF(left + bounds.Width - insetX + sinOffset, top + bounds.Height - (insetY + cosOffset));
		points[6] = new PointF(left + bounds.Width - insetX - sinOffset, top + bounds.Height - (insetY - cosOffset));
		points[7] = new PointF(left + bounds.Width / 2f, top + bounds.Height / 2f + verticalReach);
		points[8] = new PointF(left + insetX + sinOffset, top + bounds.Height - (insetY - cosOffset));
		points[9] = new PointF(left + insetX - sinOffset, top + bounds.Height - (insetY + cosOffset));
		points[10] = new PointF(left + bounds.Width / 2f - horizontalReach, top + bounds.Height / 2f);
		points[11] = new PointF(left + insetX - sinOffset, top + insetY + cosOffset);
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[7]);
		graphicsPath.AddLine(points[7], points[8]);
		graphicsPath.AddLine(points[8], points[9]);
		graphicsPath.AddLine(points[9], points[10]);
		graphicsPath.AddLine(points[10], points[11]);
		graphicsPath.AddLine(points[11], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
