/*
 * Builds a five-sided outline inside the given rectangle, with its single point at the top or the
 * bottom depending on the shape's direction.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// 五边形，顶点随方向变化
/// </summary>
internal class PentagonShape2 : ShapeRenderer3
{
	internal PentagonShape2(RenderContext2 parCanvas, float parX, float parY, ShapeStyle parShapeBean)
		: base(parCanvas, parX, parY, parShapeBean)
	{
	}

	internal override GraphicsPath getPath(RectangleF parRect)
	{
		float x = parRect.X;
		float y = parRect.Y;
		float width = parRect.Width;
		float height = parRect.Height;
		PointF[] array = new PointF[5];
		int num = Shape.Direction;
		switch (num)
		{
		// Directions 2 and 3 put the point at the top centre and the side corners 20% down, e.g.
		// y+20 for a rect 100 high.
		case 2:
		case 3:
			array[0] = new PointF(x, y + parRect.Height * 0.2f);
			array[1] = new PointF(x + width * 0.5f, y);
			array[2] = new PointF(x + width, y + 0.2f * height);
			array[3] = new PointF(x + width, y + height);
			array[4] = new PointF(x, y + height);
			break;
		// Directions 1 and 4 mirror this: the point is at the bottom centre and the corners are
		// 80% down.
		case 1:
		case 4:
			array[0] = new PointF(x, y);
			array[1] = new PointF(x + width, y);
			array[2] = new PointF(x + width, y + 0.8f * height);
			array[3] = new PointF(x + 0.5f * width, y + height);
			array[4] = new PointF(x, y + 0.8f * height);
			break;
		}
		// Any other direction leaves all five points at (0,0).
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
