/*
 * Builds a seven-point horizontal block arrow in a box of rect's size placed at offsetX/offsetY.
 * Shaft height and shaft length come from up to two controller parameters or fixed default
 * fractions. Two degenerate shapes return early, as open lines or as a triangle. Otherwise
 * Parent.zoom sets the direction: 1 and 2 put the tip on the left, and 3 and 4 on the right.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SideNotchShape : ShapeBase2
{
	internal SideNotchShape(IGraphicsCanvas canvas, float x, float y, DiagramElement parent)
		: base(canvas, x, y, parent)
	{
	}

	/// <summary>
	/// Only rect.Width and rect.Height are read; the position comes from offsetX and offsetY.
	/// </summary>
	internal override GraphicsPath BuildPath(RectangleF rect)
	{
		float shaftHeight = 1f;
		float shaftLength = 1f;
		PointF[] points = new PointF[7];
		GraphicsPath graphicsPath = new GraphicsPath();
		switch (Parent.Controller.Parameters.Count)
		{
		case 1:
			if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 327)
			{
				// Id 327 is measured from the other end, so the shaft length is its complement: a
				// quarter of geometryScale on width 120 gives 120 - 30 = 90.
				shaftLength = rect.Width - System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale * rect.Width;
				shaftHeight = rect.Height - 2f * (rect.Height * 0.2336574f);
			}
			else
			{
				// Any other id is the inset per edge: a quarter of geometryScale on height 60
				// trims 15 from the top and the bottom, giving shaftHeight 30.
				shaftHeight = rect.Height - 2f * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale * rect.Height);
				shaftLength = rect.Width * 0.74703705f;
			}
			break;
		case 2:
			// With two parameters the ids are ignored and position decides: index 0 gives the
			// length complement and index 1 the inset.
			shaftLength = rect.Width - System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale * rect.Width;
			shaftHeight = rect.Height - 2f * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[1]).GetValue()) / geometryScale * rect.Height);
			break;
		default:
			shaftHeight = rect.Height - 2f * (rect.Height * 0.2336574f);
			shaftLength = rect.Width * 0.74703705f;
			break;
		}
		// shaftLength equals rect.Width exactly when the id 327 value is 0. The shape then reduces
		// to a line from the left middle to the right middle plus the right edge, with no
		// CloseFigure.
		if (shaftHeight <= 0f && shaftLength == rect.Width)
		{
			points[0] = new PointF(offsetX, rect.Height / 2f + offsetY);
			points[1] = new PointF(rect.Width + offsetX, offsetY);
			points[2] = new PointF(rect.Width + offsetX, rect.Height / 2f + offsetY);
			points[3] = new PointF(rect.Width + offsetX, rect.Height + offsetY);
			graphicsPath.AddLine(points[0], points[2]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[3]);
			return graphicsPath;
		}
		// Zero height and zero length leave only a right-pointing triangle spanning the full box.
		if (shaftHeight <= 0f && shaftLength <= 0f)
		{
			points[0] = new PointF(offsetX, offsetY);
			points[1] = new PointF(rect.Width + offsetX, rect.Height / 2f + offsetY);
			points[2] = new PointF(offsetX, rect.Height + offsetY);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[0]);
			return graphicsPath;
		}
		// Zoom 1 and 2 place the tip at the left middle and the head base at x = rect.Width -
		// shaftLength, with the shaft running to the right edge. Zoom 3 and 4 run the shaft from
		// the left edge to x = shaftLength and put the tip at the right middle.
		switch (Parent.zoom)
		{
		case 1:
			points[0] = new PointF(offsetX, rect.Height / 2f + offsetY);
			points[1] = new PointF(rect.Width - shaftLength + offsetX, offsetY);
			points[2] = new PointF(rect.Width - shaftLength + offsetX, (rect.Height - shaftHeight) / 2f + offsetY);
			points[3] = new PointF(rect.Width + offsetX, (rect.Height - shaftHeight) / 2f + offsetY);
			points[4] = new PointF(rect.Width + offsetX, (rect.Height - shaftHeight) / 2f + shaftHeight + offsetY);
			// rect.Height - (rect.Height - shaftHeight) / 2 is the shaft's lower edge, the same y
			// as points[4]: with height 60 and shaftHeight 30 both are 45.
			points[5] = new PointF(rect.Width - shaftLength + offsetX, rect.Height - (rect.Height - shaftHeight) / 2f + offsetY);
			points[6] = new PointF(rect.Width - shaftLength + offsetX, rect.Height + offsetY);
			break;
		case 2:
			points[0] = new PointF(offsetX, rect.Height / 2f + offsetY);
			points[1] = new PointF(rect.Width - shaftLength + offsetX, offsetY);
			points[2] = new PointF(rect.Width - shaftLength + offsetX, (rect.Height - shaftHeight) / 2f + offsetY);
			points[3] = new PointF(rect.Width + offsetX, (rect.Height - shaftHeight) / 2f + offsetY);
			points[4] = new PointF(rect.Width + offsetX, (rect.Height - shaftHeight) / 2f + shaftHeight + offsetY);
			points[5] = new PointF(rect.Width - shaftLength + offsetX, rect.Height - (rect.Height - shaftHeight) / 2f + offsetY);
			points[6] = new PointF(rect.Width - shaftLength + offsetX, rect.Height + offsetY);
			break;
		case 3:
			points[0] = new PointF(offsetX, (rect.Height - shaftHeight) / 2f + offsetY);
			points[1] = new PointF(shaftLength + offsetX, (rect.Height - shaftHeight) / 2f + offsetY);
			points[2] = new PointF(shaftLength + offsetX, offsetY);
			points[3] = new PointF(rect.Width + offsetX, rect.Height / 2f + offsetY);
			points[4] = new PointF(shaftLength + offsetX, rect.Height + offsetY);
			points[5] = new PointF(shaftLength + offsetX, rect.Height - (rect.Height - shaftHeight) / 2f + offsetY);
			points[6] = new PointF(offsetX, rect.Height - (rect.Height - shaftHeight) / 2f + offsetY);
			break;
		case 4:
			points[0] = new PointF(offsetX, (rect.Height - shaftHeight) / 2f + offsetY);
			points[1] = new PointF(shaftLength + offsetX, (rect.Height - shaftHeight) / 2f + offsetY);
			points[2] = new PointF(shaftLength + offsetX, offsetY);
			points[3] = new PointF(rect.Width + offsetX, rect.Height / 2f + offsetY);
			points[4] = new PointF(shaftLength + offsetX, rect.Height + offsetY);
			points[5] = new PointF(shaftLength + offsetX, rect.Height - (rect.Height - shaftHeight) / 2f + offsetY);
			points[6] = new PointF(offsetX, rect.Height - (rect.Height - shaftHeight) / 2f + offsetY);
			break;
		}
		// Any zoom other than 1 to 4 leaves all seven points at (0, 0).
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
