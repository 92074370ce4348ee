/*
 * Builds the path this ShapePainter2 override returns: a closed triangle whose base runs along the
 * rectangle's top edge and whose apex sits at the middle of the bottom edge, so it points down.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

#region class TriangleShape

internal class TriangleShape : ShapePainter2
{
	internal TriangleShape(RenderContext2 context, float offsetX, float offsetY, ShapeStyle5 style)
		: base(context, offsetX, offsetY, style)
	{
	}

	#region override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF rect)
	/// <summary>
	/// 构建路径
	/// </summary>
	/// <param name="rect">矩形</param>
	/// <returns>graphics路径</returns>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF rect)
	{
		float baseX = rect.X;
		float baseY = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		PointF[] allPoints = new PointF[3];
		allPoints[0] = new PointF(baseX, baseY);
		allPoints[1] = new PointF(baseX + width, baseY);
		// For a 100 by 60 rectangle at the origin, the apex is (50, 60).
		allPoints[2] = new PointF(baseX + width / 2, baseY + height);
		GraphicsPath triGraphicsPath = new GraphicsPath();
		triGraphicsPath.AddPolygon(allPoints);
		return triGraphicsPath;
	}
	#endregion
}
#endregion
