/*
 * Builds a closed right-triangle path whose right-angle corner is chosen by FlipMode. The base
 * class supplies OffsetX and OffsetY for placement, and only the rectangle's width and height are
 * used, not its X and Y.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
internal class TriangleShape : ShapeBase2
{
	internal TriangleShape(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF A_0)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[3];
		// The right angle sits at the bottom-left for mode 1, the top-left for 2, the top-right
		// for 3 and the bottom-right for 4. For any other mode the array keeps its default (0,0)
		// points, and the path collapses to a single point.
		switch (ShapeState.FlipMode)
		{
		case 1:
			array[0] = new PointF(OffsetX, OffsetY);
			array[1] = new PointF(A_0.Width + OffsetX, A_0.Height + OffsetY);
			array[2] = new PointF(OffsetX, A_0.Height + OffsetY);
			break;
		case 2:
			array[0] = new PointF(OffsetX, OffsetY);
			array[1] = new PointF(A_0.Width + OffsetX, OffsetY);
			array[2] = new PointF(OffsetX, A_0.Height + OffsetY);
			break;
		case 3:
			array[0] = new PointF(OffsetX, OffsetY);
			array[1] = new PointF(A_0.Width + OffsetX, OffsetY);
			array[2] = new PointF(A_0.Width + OffsetX, A_0.Height + OffsetY);
			break;
		case 4:
			array[0] = new PointF(A_0.Width + OffsetX, OffsetY);
			array[1] = new PointF(A_0.Width + OffsetX, A_0.Height + OffsetY);
			array[2] = new PointF(OffsetX, A_0.Height + OffsetY);
			break;
		}
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
