/*
 * Measures how far a GraphicsPath's points extend, subtracts the caller's current offset, and
 * converts the result to pixels. Both measuring methods scan every point for the minimum and
 * maximum on each axis, then pass a width and height to ConvertToPixels. That method overwrites
 * the two ref values only when it returns true. An empty path returns false and leaves them
 * unchanged.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathLayoutHelper
{
    public static bool ComputePathOffset(RenderContext context, GraphicsPath path, ref float offsetX, ref float offsetY)
	{
		float maxX;
		float maxY;
		float minX;
		float minY;
		if (path.PathData.Points.Length <= 0)
		{
			return false;
		}
		maxX = path.PathData.Points[0].X;
		maxY = path.PathData.Points[0].Y;
		minX = path.PathData.Points[0].X;
		minY = path.PathData.Points[0].Y;
		int count = path.PathData.Points.Length;
		PointF[] points = path.PathData.Points;
		for (int i = 1; i < count; i++)
		{
			if (points[i].X > maxX)
			{
				maxX = points[i].X;
			}
			if (points[i].X < minX)
			{
				minX = points[i].X;
			}
			if (points[i].Y > maxY)
			{
				maxY = points[i].Y;
			}
			if (points[i].Y < minY)
			{
				minY = points[i].Y;
			}
		}
		// Negating and clamping keeps only how far the path reaches below zero. For example, x
		// from -2 to 5 gives 2 + 5 = 7, while x from 3 to 5 gives 0 + 5 = 5.
		minX = -minX;
		minY = -minY;
		if (minX < 0f)
		{
			minX = 0f;
		}
		if (minY < 0f)
		{
			minY = 0f;
		}
		return ConvertToPixels(context, minX + maxX - offsetX, minY + maxY - offsetY, ref offsetX, ref offsetY);
	}
	public static bool ComputeBoundsOffset(RenderContext context, GraphicsPath path, ref float offsetX, ref float offsetY)
	{
		if (path.PathData.Points.Length <= 0)
		{
			return false;
		}
		float maxX = path.PathData.Points[0].X;
		float maxY = path.PathData.Points[0].Y;
		float minX = path.PathData.Points[0].X;
		float minY = path.PathData.Points[0].Y;
		int count = path.PathData.Points.Length;
		PointF[] points = path.PathData.Points;
		for (int i = 1; i < count; i++)
		{
			if (points[i].X > maxX)
			{
				maxX = points[i].X;
			}
			if (points[i].X < minX)
			{
				minX = points[i].X;
			}
			if (points[i].Y > maxY)
			{
				maxY = points[i].Y;
			}
			if (points[i].Y < minY)
			{
				minY = points[i].Y;
			}
		}
		// Unlike ComputePathOffset, this uses the plain bounding-box size, so x from 3 to 5 gives
		// 2.
		return ConvertToPixels(context, maxX - minX - offsetX, maxY - minY - offsetY, ref offsetX, ref offsetY);
	}
	public static bool ConvertToPixels(RenderContext context, float width, float height, ref float pixelX, ref float pixelY)
	{
		GraphicsUnit graphicsUnit = context.__n4fc82b26aecb47d2868c4efb();
		float dpiX = context.__n7902699be42c8a8e46fbbb45();
		float dpiY = context.__n2c624232cdd221771294dfbb();
		switch (graphicsUnit)
		{
		// Each factor turns the unit into inches (Document 1/300, Millimeter 1/25.4, Point 1/72)
		// and then multiplies by the context's per-axis value.
		case GraphicsUnit.Document:
			pixelX = 0.0033333334f * dpiX * width;
			pixelY = 0.0033333334f * dpiY * height;
			return true;
		case GraphicsUnit.Inch:
			pixelX = dpiX * width;
			pixelY = dpiY * height;
			return true;
		case GraphicsUnit.Millimeter:
			pixelX = 0.03937008f * dpiX * width;
			pixelY = 0.03937008f * dpiY * height;
			return true;
		case GraphicsUnit.Display:
		case GraphicsUnit.Pixel:
			pixelX = width;
			pixelY = height;
			return true;
		case GraphicsUnit.Point:
			pixelX = 0.013888889f * dpiX * width;
			pixelY = 0.013888889f * dpiY * height;
			return true;
		// Other units, such as World, return false and leave the ref values as they were.
		default:
			return false;
		}
	}
}
