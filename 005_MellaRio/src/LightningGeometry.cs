/*
 * Builds an eleven-point closed polygon shaped like a zigzag bolt inside a box the size of rect's
 * width and height. The box's corner comes from OriginX and OriginY, not from rect.X and rect.Y.
 * hex.arme selects one of four orientations, and each is a mirror of the case 1 layout.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class LightningGeometry : ShapePainter2
{
	internal LightningGeometry(RenderContext2 context, float offsetX, float offsetY, ShapeStyle5 style) : base(context, offsetX, offsetY, style)
	{
	}
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[11];
		float x = OriginX;
		float y = OriginY;
		float width = rect.Width;
		float height = rect.Height;
		// Every point is a fixed fraction of the width and height. Case 4 mirrors case 1 left to
		// right (0.4 becomes 0.6, 0.77 becomes 0.23). Case 2 mirrors it top to bottom (0.18
		// becomes 0.82). Case 3 does both, and its points start from a different place in the
		// list. Any other value leaves all eleven points at (0,0).
		switch (hex.arme)
		{
		case 1:
			// The bolt runs from the upper left to array[6] at the bottom-right corner. With width
			// 100 and height 200, array[0] is (x, y + 36) and array[6] is (x + 100, y + 200).
			array[0] = new PointF(x, y + 0.18f * height);
			array[1] = new PointF(x + 0.4f * width, y);
			array[2] = new PointF(x + 0.6f * width, y + 0.28f * height);
			array[3] = new PointF(x + 0.51f * width, y + 0.32f * height);
			array[4] = new PointF(x + 0.77f * width, y + 0.56f * height);
			array[5] = new PointF(x + 0.7f * width, y + 0.6f * height);
			array[6] = new PointF(x + width, y + height);
			array[7] = new PointF(x + 0.47f * width, y + 0.7f * height);
			array[8] = new PointF(x + 0.59f * width, y + 0.65f * height);
			array[9] = new PointF(x + 0.24f * width, y + 0.46f * height);
			array[10] = new PointF(x + 0.35f * width, y + 0.4f * height);
			break;
		case 4:
			array[0] = new PointF(x + width, y + 0.18f * height);
			array[1] = new PointF(x + 0.6f * width, y);
			array[2] = new PointF(x + 0.4f * width, y + 0.28f * height);
			array[3] = new PointF(x + 0.49f * width, y + 0.32f * height);
			array[4] = new PointF(x + 0.23f * width, y + 0.56f * height);
			array[5] = new PointF(x + 0.3f * width, y + 0.6f * height);
			array[6] = new PointF(x, y + height);
			array[7] = new PointF(x + 0.53f * width, y + 0.7f * height);
			array[8] = new PointF(x + 0.41f * width, y + 0.65f * height);
			array[9] = new PointF(x + 0.76f * width, y + 0.46f * height);
			array[10] = new PointF(x + 0.65f * width, y + 0.4f * height);
			break;
		case 2:
			array[0] = new PointF(x + width, y);
			array[1] = new PointF(x + 0.7f * width, y + 0.4f * height);
			array[2] = new PointF(x + 0.77f * width, y + 0.44f * height);
			array[3] = new PointF(x + 0.51f * width, y + 0.68f * height);
			array[4] = new PointF(x + 0.6f * width, y + 0.72f * height);
			array[5] = new PointF(x + 0.4f * width, y + height);
			array[6] = new PointF(x, y + 0.82f * height);
			array[7] = new PointF(x + 0.35f * width, y + 0.6f * height);
			array[8] = new PointF(x + 0.24f * width, y + 0.54f * height);
			array[9] = new PointF(x + 0.59f * width, y + 0.35f * height);
			array[10] = new PointF(x + 0.47f * width, y + 0.3f * height);
			break;
		case 3:
			array[0] = new PointF(x, y);
			array[1] = new PointF(x + 0.3f * width, y + 0.4f * height);
			array[2] = new PointF(x + 0.23f * width, y + 0.44f * height);
			array[3] = new PointF(x + 0.49f * width, y + 0.68f * height);
			array[4] = new PointF(x + 0.4f * width, y + 0.72f * height);
			array[5] = new PointF(x + 0.6f * width, y + height);
			array[6] = new PointF(x + width, y + 0.82f * height);
			array[7] = new PointF(x + 0.65f * width, y + 0.6f * height);
			array[8] = new PointF(x + 0.76f * width, y + 0.54f * height);
			array[9] = new PointF(x + 0.41f * width, y + 0.35f * height);
			array[10] = new PointF(x + 0.53f * width, y + 0.3f * height);
			break;
		}
		graphicsPath.AddPolygon(array);
		graphicsPath.CloseFigure();
		// A new path is built on every call and handed back to the caller.
		return graphicsPath;
	}
}
