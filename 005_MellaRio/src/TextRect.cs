/*
 * Holds a rectangle as start and end points; the constructors take a size, two points or four
 * coordinates.
 */
using System.Drawing;

internal partial struct TextRect
{
	public Point Start;

	public Point End;

	public TextRect(Point start, int width, int height)
	{
		Start = start;
		// For example, a start of (10,5) with size 20x8 gives an end of (30,13).
		End = new Point(start.X + width, start.Y + height);
	}

	public TextRect(Point start, Point end)
	{
		Start = start;
		End = end;
	}

	public TextRect(int startX, int startY, int endX, int endY)
	{
		Start = new Point(startX, startY);
		End = new Point(endX, endY);
	}
}
