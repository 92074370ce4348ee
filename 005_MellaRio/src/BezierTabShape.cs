/*
 * Builds a box outline with one curved edge by overriding CreatePath from ShapeElement. Variant
 * picks the edge: 1 and 4 bend the bottom, and 2 and 3 bend the top, with each pair being
 * horizontal mirrors of each other. Every vertex and control point is a fixed fraction of the
 * bounds, so the curve scales with the shape.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class BezierTabShape : ShapeElement
{
	internal BezierTabShape(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[4];
		// Points run clockwise from the top-left. A Variant outside 1 to 4 adds nothing, so the
		// method returns an empty path.
		switch (this.element.Variant)
		{
		// On a box 100 high at Y 0, the curve runs from the right side at 80 to the left side at
		// 93, with controls at mid width at 80 and 113. Its midpoint lands at 94, below both ends.
		case 1:
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
			points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + 0.8f * bounds.Height);
			points[3] = new PointF(bounds.X, bounds.Y + bounds.Height * 0.93f);
			{
				PointF outerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
				PointF innerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddBezier(points[2], innerControl, outerControl, points[3]);
				graphicsPath.AddLine(points[3], points[0]);
				break;
			}
		// The top edge runs from 7% down on the left to 20% down on the right. The outer control
		// sits 13% above the box, yet the curve's midpoint stays inside at 6%.
		case 2:
			points[0] = new PointF(bounds.X, bounds.Y + bounds.Height * 0.07f);
			points[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.2f);
			points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			points[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
			{
				PointF outerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
				PointF innerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
				graphicsPath.AddBezier(points[0], outerControl, innerControl, points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[3]);
				graphicsPath.AddLine(points[3], points[0]);
				break;
			}
		// Mirror of case 2: the ends swap to 20% on the left and 7% on the right, and the controls
		// are taken in reverse order.
		case 3:
			points[0] = new PointF(bounds.X, bounds.Y + bounds.Height * 0.2f);
			points[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.07f);
			points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			points[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
			{
				PointF outerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
				PointF innerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
				graphicsPath.AddBezier(points[0], innerControl, outerControl, points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[3]);
				graphicsPath.AddLine(points[3], points[0]);
				break;
			}
		// Mirror of case 1: the right end is at 93%, the left end at 80%, and the outer control
		// comes first, so the midpoint is again at 94%.
		case 4:
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
			points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + 0.93f * bounds.Height);
			points[3] = new PointF(bounds.X, bounds.Y + 0.8f * bounds.Height);
			{
				PointF outerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
				PointF innerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddBezier(points[2], outerControl, innerControl, points[3]);
				graphicsPath.AddLine(points[3], points[0]);
				break;
			}
		}
		// Each case already ends with a line back to points[0], so this call only marks the figure
		// as closed.
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
