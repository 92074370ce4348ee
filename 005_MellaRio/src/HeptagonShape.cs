/*
 * Builds a closed seven-sided outline inside bounds, offset by hce and hcf, from fixed fractions
 * of the width and height, with the orientation picked by DrawingState.aqec.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal class HeptagonShape : ShapeBase
{
	internal HeptagonShape(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float x = hce;
		float y = hcf;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] array = new PointF[7];
		int num = DrawingState.aqec;
		switch (num)
		{
		// Values 1 and 4 put a single vertex at the top centre and a flat edge along the bottom.
		// For example, with 100x100 bounds the widest vertices sit at (0,64) and (100,64).
		case 1:
		case 4:
			array[0] = new PointF(x + 0.5f * width, y);
			array[1] = new PointF(x + 0.9f * width, y + 0.2f * height);
			array[2] = new PointF(x + width, y + 0.64f * height);
			array[3] = new PointF(x + 0.72f * width, y + height);
			array[4] = new PointF(x + 0.28f * width, y + height);
			array[5] = new PointF(x, y + 0.64f * height);
			array[6] = new PointF(x + 0.1f * width, y + 0.2f * height);
			break;
		// Values 2 and 3 mirror that shape vertically, giving a flat edge on top, a vertex at the
		// bottom centre and the widest vertices at 36% of the height.
		case 2:
		case 3:
			array[0] = new PointF(x + 0.28f * width, y);
			array[1] = new PointF(x + 0.72f * width, y);
			array[2] = new PointF(x + width, y + 0.36f * height);
			array[3] = new PointF(x + 0.9f * width, y + 0.8f * height);
			array[4] = new PointF(x + 0.5f * width, y + height);
			array[5] = new PointF(x + 0.1f * width, y + 0.8f * height);
			array[6] = new PointF(x, y + 0.36f * height);
			break;
		}
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[6]);
		graphicsPath.AddLine(array[6], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
