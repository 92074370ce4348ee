/*
 * Builds a square-cornered frame: the bounds rectangle plus an inner rectangle inset by thickness
 * on every side, both offset by float_4 and float_5. A thickness of zero or less returns the
 * bounds rectangle alone.
 */
using System;

internal class RoundedFrameShape : ShapeBase
{
	internal RoundedFrameShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] points = new System.Drawing.PointF[8];
		float thickness = 0f;
		// The default thickness follows height alone, while entry 0 scales the shorter side; e.g.
		// a height of 60 with no entries gives 7.8.
		thickness = ((class1065_0.hyperlink == null) ? (bounds.Height * 0.13f) : ((class1065_0.hyperlink.arrayList_0.Count <= 0) ? (bounds.Height * 0.13f) : (Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2)));
		if (thickness <= 0f)
		{
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		points[0] = new System.Drawing.PointF(float_4, float_5);
		points[1] = new System.Drawing.PointF(bounds.Width + float_4, float_5);
		points[2] = new System.Drawing.PointF(bounds.Width + float_4, bounds.Height + float_5);
		points[3] = new System.Drawing.PointF(float_4, bounds.Height + float_5);
		points[4] = new System.Drawing.PointF(thickness + float_4, thickness + float_5);
		points[5] = new System.Drawing.PointF(bounds.Width - thickness + float_4, thickness + float_5);
		points[6] = new System.Drawing.PointF(bounds.Width - thickness + float_4, bounds.Height - thickness + float_5);
		points[7] = new System.Drawing.PointF(thickness + float_4, bounds.Height - thickness + float_5);
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[0]);
		graphicsPath.CloseFigure();
		// The inner rectangle is a second closed figure. Under the path's default alternate fill
		// mode it stays unfilled, which makes the frame hollow.
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[7]);
		graphicsPath.AddLine(points[7], points[4]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
