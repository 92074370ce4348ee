/*
 * Builds a closed five-sided GraphicsPath from the rectangle's width and height, with
 * DrawingState.Direction choosing the orientation. The rectangle's X and Y are not read, so the
 * shape's position comes from the inherited OffsetX and OffsetY. Directions 1 and 4 put one vertex
 * at top centre. Directions 2 and 3 put a flat edge along the top and a vertex at bottom centre.
 * Any other value leaves all five points at the origin.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PentagonShape : ShapeBase
{
	internal PentagonShape(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF A_0)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[5];
		// With width 100, height 80 and zero offsets, direction 1 gives (50,0), (100,30.4),
		// (81,80), (19,80) and (0,30.4); direction 2 gives (19,0), (81,0), (100,49.6), (50,80) and
		// (0,49.6).
		switch (DrawingState.Direction)
		{
		case 1:
			array[0] = new PointF(A_0.Width / 2f + OffsetX, OffsetY);
			array[1] = new PointF(A_0.Width + OffsetX, A_0.Height / 2f - A_0.Height / 2f * 0.24f + OffsetY);
			array[2] = new PointF(A_0.Width / 2f + A_0.Width / 2f * 0.62f + OffsetX, A_0.Height + OffsetY);
			array[3] = new PointF(A_0.Width / 2f - A_0.Width / 2f * 0.62f + OffsetX, A_0.Height + OffsetY);
			array[4] = new PointF(OffsetX, A_0.Height / 2f - A_0.Height / 2f * 0.24f + OffsetY);
			break;
		case 2:
		case 3:
			array[0] = new PointF(OffsetX + A_0.Width / 2f * 0.38f, OffsetY);
			array[1] = new PointF(A_0.Width / 2f + A_0.Width / 2f * 0.62f + OffsetX, OffsetY);
			array[2] = new PointF(A_0.Width + OffsetX, A_0.Height / 2f + A_0.Height / 2f * 0.24f + OffsetY);
			array[3] = new PointF(A_0.Width / 2f + OffsetX, OffsetY + A_0.Height);
			array[4] = new PointF(OffsetX, A_0.Height / 2f + A_0.Height / 2f * 0.24f + OffsetY);
			break;
		case 4:
			array[0] = new PointF(A_0.Width / 2f + OffsetX, OffsetY);
			array[1] = new PointF(A_0.Width + OffsetX, A_0.Height / 2f - A_0.Height / 2f * 0.24f + OffsetY);
			array[2] = new PointF(A_0.Width / 2f + A_0.Width / 2f * 0.62f + OffsetX, A_0.Height + OffsetY);
			array[3] = new PointF(A_0.Width / 2f - A_0.Width / 2f * 0.62f + OffsetX, A_0.Height + OffsetY);
			array[4] = new PointF(OffsetX, A_0.Height / 2f - A_0.Height / 2f * 0.24f + OffsetY);
			break;
		}
		// Points are joined in array order and the last line returns to the first, so the array
		// must list vertices in perimeter order.
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
