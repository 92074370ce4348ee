/*
 * Builds a closed five-point outline inside the shape rectangle, measured from offsetX and
 * offsetY, with element.zoom choosing between an upright layout and an upside-down one.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;

internal class PentagonShape4 : ShapeBase2
{
	internal PentagonShape4(IGraphicsCanvas canvas, float left, float top, DiagramElement element)
		: base(canvas, left, top, element)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[5];
		switch (element.zoom)
		{
		// Flat top spanning 0.19 to 0.81 of the width, side points at 0.62 of the height, and the
		// apex at the bottom centre.
		case 2:
		case 3:
			points[0] = new PointF(offsetX + rect.Width / 2f * 0.38f, offsetY);
			points[1] = new PointF(rect.Width / 2f + rect.Width / 2f * 0.62f + offsetX, offsetY);
			points[2] = new PointF(rect.Width + offsetX, rect.Height / 2f + rect.Height / 2f * 0.24f + offsetY);
			points[3] = new PointF(rect.Width / 2f + offsetX, offsetY + rect.Height);
			points[4] = new PointF(offsetX, rect.Height / 2f + rect.Height / 2f * 0.24f + offsetY);
			break;
		// Apex at the top centre, side points at 0.38 of the height, and bottom corners at 0.19
		// and 0.81 of the width, so a 100 by 100 rectangle gives (50,0), (100,38), (81,100),
		// (19,100) and (0,38). Other zoom values leave every point at (0, 0).
		case 1:
		case 4:
			points[0] = new PointF(rect.Width / 2f + offsetX, offsetY);
			points[1] = new PointF(rect.Width + offsetX, rect.Height / 2f - rect.Height / 2f * 0.24f + offsetY);
			points[2] = new PointF(rect.Width / 2f + rect.Width / 2f * 0.62f + offsetX, rect.Height + offsetY);
			points[3] = new PointF(rect.Width / 2f - rect.Width / 2f * 0.62f + offsetX, rect.Height + offsetY);
			points[4] = new PointF(offsetX, rect.Height / 2f - rect.Height / 2f * 0.24f + offsetY);
			break;
		}
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
