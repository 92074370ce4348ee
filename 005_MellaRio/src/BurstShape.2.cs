/*
 * Builds a closed, irregular burst outline from 28 fixed points. Each point is given as fractions
 * of the bounding rectangle's width and height, so the figure stretches with the box instead of
 * keeping its proportions. Only the path is defined here.
 */
using Spire.License;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class BurstShape : ShapeRenderer3
{
	internal BurstShape(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		// Even-indexed points are the outer tips and odd-indexed points the inner notches. Points
		// 6, 10, 22 and 26 lie on the top, right, bottom and left edges, so the polygon touches
		// all four sides. With bounds (10, 20, 100, 50), the first point is (10 + 5.57, 20 +
		// 19.16) = (15.57, 39.16).
		PointF[] points = new PointF[28]
		{
			new PointF(x + 0.0557f * width, y + 0.3832f * height),
			new PointF(x + 0.2516f * width, y + 0.3641f * height),
			new PointF(x + 0.2103f * width, y + 0.1712f * height),
			new PointF(x + 0.3979f * width, y + 0.2962f * height),
			new PointF(x + 0.4516f * width, y + 0.0898f * height),
			new PointF(x + 0.532f * width, y + 0.2038f * height),
			new PointF(x + 0.6866f * width, y + 0f * height),
			new PointF(x + 0.6742f * width, y + 0.269f * height),
			new PointF(x + 0.8351f * width, y + 0.1495f * height),
			new PointF(x + 0.7588f * width, y + 0.3044f * height),
			new PointF(x + 1f * width, y + 0.3098f * height),
			new PointF(x + 0.7876f * width, y + 0.4375f * height),
			new PointF(x + 0.8474f * width, y + 0.5245f * height),
			new PointF(x + 0.7588f * width, y + 0.5734f * height),
			new PointF(x + 0.8742f * width, y + 0.7228f * height),
			new PointF(x + 0.6784f * width, y + 0.6658f * height),
			new PointF(x + 0.6928f * width, y + 0.8043f * height),
			new PointF(x + 0.5649f * width, y + 0.7391f * height),
			new PointF(x + 0.5402f * width, y + 0.875f * height),
			new PointF(x + 0.4598f * width, y + 0.8043f * height),
			new PointF(x + 0.4062f * width, y + 0.913f * height),
			new PointF(x + 0.3505f * width, y + 0.8397f * height),
			new PointF(x + 0.2287f * width, y + 1f * height),
			new PointF(x + 0.2247f * width, y + 0.8451f * height),
			new PointF(x + 0.0619f * width, y + 0.8261f * height),
			new PointF(x + 0.1567f * width, y + 0.712f * height),
			new PointF(x + 0f * width, y + 0.5978f * height),
			new PointF(x + 0.1835f * width, y + 0.538f * height)
		};
		GraphicsPath graphicsPath = new GraphicsPath();
		// AddPolygon closes the figure itself, joining the last notch back to the first tip, so no
		// CloseFigure call is needed.
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
