/*
 * Holds an origin point and an extent point, built from two points, from four coordinates, or from
 * an origin plus a width and height.
 */
using System.Drawing;

internal partial struct PointPair
{
	public Point Origin;

	public Point Extent;

	public PointPair(Point origin, int width, int height)
	{
		Origin = origin;
		// The extent is the opposite corner, so origin (10, 20) with width 5 and height 3 gives
		// extent (15, 23).
		Extent = new Point(origin.X + width, origin.Y + height);
	}

	public PointPair(Point origin, Point extent)
	{
		Origin = origin;
		Extent = extent;
	}

	public PointPair(int x1, int y1, int x2, int y2)
	{
		Origin = new Point(x1, y1);
		Extent = new Point(x2, y2);
	}
}
