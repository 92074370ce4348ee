/*
 * Builds, through CreatePath, a right triangle spanning the box with its right-angle corner cut
 * off diagonally. Adjustment 0 sets the cut as the same fraction of width and height, and Variant
 * picks which corner holds the right angle. Vertices are placed from the inherited originX and
 * originY, and bounds supplies only the width and height.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class CutCornerShape : ShapeElement
{
	internal CutCornerShape(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[4];
		float cutHeight = 0f;
		float cutWidth = 0f;
		// Adjustment 0 is in hundred-thousandths of each side. For example, 50000 on a 200 by 100
		// box gives cutWidth 100 and cutHeight 50. Without adjustments, the cut is half of each
		// side.
		if (this.element.Adjustments != null && this.element.Adjustments.Values.Count > 0)
		{
			cutHeight = bounds.Height * Convert.ToSingle(this.element.Adjustments.Values[0]) / 100000f;
			cutWidth = bounds.Width * Convert.ToSingle(this.element.Adjustments.Values[0]) / 100000f;
		}
		else
		{
			cutHeight = bounds.Height * 0.5f;
			cutWidth = bounds.Width * 0.5f;
		}
		// A zero or negative cutHeight skips the variants entirely. It returns the uncut triangle
		// with its right angle at the top-left, whatever the Variant.
		if (cutHeight <= 0f)
		{
			points[0] = new PointF(originX, originY);
			points[1] = new PointF(bounds.Width + originX, originY);
			points[2] = new PointF(originX, bounds.Height + originY);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// The cut corner is case 1 top-left, case 2 bottom-left, case 3 bottom-right and case 4
		// top-right. Two points replace that corner, and the opposite box corner is left out. Any
		// other Variant leaves all four points at (0,0), giving a path with no area.
		switch (this.element.Variant)
		{
		case 1:
			points[0] = new PointF(originX, cutHeight + originY);
			points[1] = new PointF(cutWidth + originX, originY);
			points[2] = new PointF(bounds.Width + originX, originY);
			points[3] = new PointF(originX, bounds.Height + originY);
			break;
		case 2:
			points[0] = new PointF(originX, originY);
			points[1] = new PointF(bounds.Width + originX, bounds.Height + originY);
			points[2] = new PointF(cutWidth + originX, bounds.Height + originY);
			points[3] = new PointF(originX, bounds.Height - cutHeight + originY);
			break;
		case 3:
			points[0] = new PointF(bounds.Width + originX, originY);
			points[1] = new PointF(bounds.Width + originX, bounds.Height - cutHeight + originY);
			points[2] = new PointF(bounds.Width - cutWidth + originX, bounds.Height + originY);
			points[3] = new PointF(originX, bounds.Height + originY);
			break;
		case 4:
			points[0] = new PointF(originX, originY);
			points[1] = new PointF(bounds.Width - cutWidth + originX, originY);
			points[2] = new PointF(bounds.Width + originX, cutHeight + originY);
			points[3] = new PointF(bounds.Width + originX, bounds.Height + originY);
			break;
		}
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
