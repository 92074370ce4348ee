/*
 * Builds a closed right triangle whose legs have the width and height of the bounds, offset by hfi
 * and hfj rather than by the bounds' X and Y.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TriangleShape : ShapeBase2
{
	internal TriangleShape(RenderContext context, float x, float y, ShapeStyle2 style)
		: base(context, x, y, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[3];
		// atmb chooses the right-angle corner: 1 bottom-left, 2 top-left, 3 top-right, 4
		// bottom-right; for example, case 1 with offset (10,5) and size 20x30 gives (10,5),
		// (30,35), (10,35).
		switch (GaugeMetrics.atmb)
		{
		case 1:
			array[0] = new PointF(hfi, hfj);
			array[1] = new PointF(bounds.Width + hfi, bounds.Height + hfj);
			array[2] = new PointF(hfi, bounds.Height + hfj);
			break;
		case 3:
			array[0] = new PointF(hfi, hfj);
			array[1] = new PointF(bounds.Width + hfi, hfj);
			array[2] = new PointF(bounds.Width + hfi, bounds.Height + hfj);
			break;
		case 2:
			array[0] = new PointF(hfi, hfj);
			array[1] = new PointF(bounds.Width + hfi, hfj);
			array[2] = new PointF(hfi, bounds.Height + hfj);
			break;
		case 4:
			array[0] = new PointF(bounds.Width + hfi, hfj);
			array[1] = new PointF(bounds.Width + hfi, bounds.Height + hfj);
			array[2] = new PointF(hfi, bounds.Height + hfj);
			break;
		// Any other value leaves all three points at (0,0), so the path collapses to a single
		// point.
		default:
			break;
		}
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
