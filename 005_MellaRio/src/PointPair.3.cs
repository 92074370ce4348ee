/*
 * Holds a start and an end point, built from two points, from four coordinates, or from a start
 * plus an offset; start (2, 3) with offset (5, -1) gives end (7, 2).
 */
using System.Drawing;

internal partial struct PointPair
{
	public System.Drawing.Point Start;
	public System.Drawing.Point End;

	public PointPair( System.Drawing.Point start, int offsetX, int offsetY )
	{
		Start = start;
		End = new System.Drawing.Point( start.X + offsetX, start.Y + offsetY );
	}
	public PointPair( System.Drawing.Point start, System.Drawing.Point end )
	{
		Start = start;
		End = end;
	}
	public PointPair( int startX, int startY, int endX, int endY )
	{
		Start = new Point( startX, startY );
		End = new Point( endX, endY );
	}
}
