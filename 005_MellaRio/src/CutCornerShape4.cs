/*
 * Builds the outline of a rectangle with one corner cut off diagonally, as a five-point polygon
 * path fitted to the given bounds. Shape.Corner picks the corner, and the cut runs 20% of the
 * width along one edge and 20% of the height along the other.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CutCornerShape4 : ShapeRenderer3
{
	internal CutCornerShape4(RenderContext2 worksheet, float top, float left, ShapeStyle parent)
		: base(worksheet, top, left, parent)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] array = new PointF[5];
		// Corner 1 cuts the top-left, 2 the bottom-left, 3 the bottom-right and 4 the top-right
		// corner, with the points listed clockwise.
		switch (Shape.Corner)
		{
		case 1:
			// Example: bounds at (0,0) sized 100 by 50 give (20,0), (100,0), (100,50), (0,50),
			// (0,10).
			array[0] = new PointF(x + 0.2f * width, y);
			array[1] = new PointF(x + width, y);
			array[2] = new PointF(x + width, y + height);
			array[3] = new PointF(x, y + height);
			array[4] = new PointF(x, y + 0.2f * height);
			break;
		case 2:
			array[0] = new PointF(x, y);
			array[1] = new PointF(x + width, y);
			array[2] = new PointF(x + width, y + height);
			array[3] = new PointF(x + 0.2f * width, y + height);
			array[4] = new PointF(x, y + 0.8f * height);
			break;
		case 3:
			array[0] = new PointF(x, y);
			array[1] = new PointF(x + width, y);
			array[2] = new PointF(x + width, y + 0.8f * height);
			array[3] = new PointF(x + 0.8f * width, y + height);
			array[4] = new PointF(x, y + height);
			break;
		case 4:
			array[0] = new PointF(x, y);
			array[1] = new PointF(x + 0.8f * width, y);
			array[2] = new PointF(x + width, y + 0.2f * height);
			array[3] = new PointF(x + width, y + height);
			array[4] = new PointF(x, y + height);
			break;
		}
		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(array);
		return path;
	}
}
