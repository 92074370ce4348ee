using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Draws the faces of 3-D surface curves
/// </summary>
internal partial struct Curve_Open
{
	/// <summary>
	/// Draws a curve segment given by its 8 corner points
	/// </summary>
	/// <param name="area">Chart area the curve belongs to</param>
	/// <param name="effect">3-D effect of curve</param>
	/// <param name="graphics">Graphics in which the curve is drawn</param>
	/// <param name="points">Corner points of the segment</param>
	private static void Draw(ChartArea area, Effect3D effect, Graphics3D graphics, PointF[] points)
	{
		bool up = false;
		CurveBrush brush = graphics.GetBrush();

		// Screen Y grows downward, so a larger sum of the first four corners means the first face
		// lies lower on screen.
		if ((points[0].Y + points[1].Y + points[2].Y + points[3].Y) >
			(points[4].Y + points[5].Y + points[6].Y + points[7].Y))
			up = true;

		PointF[] firstFace = new PointF[] { points[0], points[1], points[2], points[3] };
		PointF[] secondFace = new PointF[] { points[4], points[5], points[6], points[7] };

		// The face nearer to the viewer is drawn last
		if (up == (effect.GetElevation() > 0))
		{
			FillPolygon(graphics, brush, firstFace, 2 / 3F);
			FillPolygon(graphics, brush, secondFace, 2 / 3F);
		}
		else
		{
			FillPolygon(graphics, brush, secondFace, 2 / 3F);
			FillPolygon(graphics, brush, firstFace, 2 / 3F);
		}

		// The top face is drawn last so it covers the two end faces. For a rotation above 360 it
		// is skipped.
		if (effect.GetRotation() <= 360)
			FillPolygon(graphics, brush, new PointF[] { points[1], points[2], points[6], points[5] }, 0.5F);
	}

	/// <summary>
	/// Draws the visible band between top and bottom points
	/// </summary>
	/// <param name="area">Chart area the curve belongs to</param>
	/// <param name="effect">3-D effect of curve</param>
	/// <param name="graphics">Graphics in which the curve is drawn</param>
	/// <param name="firstTop">Top points of the first band</param>
	/// <param name="secondTop">Top points of the second band</param>
	/// <param name="firstBottom">Bottom points of the first band</param>
	/// <param name="secondBottom">Bottom points of the second band</param>
	private static void Draw(ChartArea area, Effect3D effect, Graphics3D graphics,
		PointF[] firstTop, PointF[] secondTop, PointF[] firstBottom, PointF[] secondBottom)
	{
		CurveBrush brush = graphics.GetBrush();

		// A rotation over 360 matches neither branch, so no band is drawn.
		if (effect.GetRotation() <= 90 || (effect.GetRotation() > 270 && effect.GetRotation() <= 360))
			FillBand(graphics, brush, firstTop, firstBottom);
		else if (effect.GetRotation() <= 270)
			FillBand(graphics, brush, secondTop, secondBottom);
	}

	/// <summary>
	/// Retrieves the end points of the center line at the given height
	/// </summary>
	/// <param name="effect">3-D effect of curve</param>
	/// <param name="y">Y value of the line</param>
	/// <param name="x">X value of the line</param>
	/// <param name="depth">Depth of the curve</param>
	/// <param name="area">Chart area the curve belongs to</param>
	/// <returns>Center points of the line</returns>
	private static PointF[] GetCenterLine(Effect3D effect, float y, float x, float depth, ChartArea area)
	{
		PointF[] result = new PointF[2];
		float bottom = effect.GetPlotArea().GetBottom();

		// The slope is twice the distance from the plot bottom. For example, with bottom 100 and y
		// 70 the slope is 60. Points at or above the bottom use end points 0 and 3; points below
		// it use 1 and 2.
		if (y <= bottom)
		{
			float slope = 2F * (bottom - y);
			result[0] = CurveHelper.GetEndPoint(effect, depth, slope, x, 0);
			result[1] = CurveHelper.GetEndPoint(effect, depth, slope, x, 3);
		}
		else
		{
			float slope = 2F * (y - bottom);
			result[0] = CurveHelper.GetEndPoint(effect, depth, slope, x, 1);
			result[1] = CurveHelper.GetEndPoint(effect, depth, slope, x, 2);
		}
		return result;
	}

	/// <summary>
	/// Draws the surface between a collection of curve lines
	/// </summary>
	/// <param name="area">Chart area the curve belongs to</param>
	/// <param name="effect">3-D effect of curve</param>
	/// <param name="graphics">Graphics of each band</param>
	/// <param name="lines">Collection of lines, each a list of point pairs</param>
	private static void Draw(ChartArea area, Effect3D effect, Graphics3D[] graphics, IList lines)
	{
		// At least two lines are needed to enclose a band.
		if (lines.Count < 2)
			return;

		IList first = (IList)lines[0];
		IList last = (IList)lines[lines.Count - 1];

		// Parts of the last band that lie in front of the first line
		for (int i = 1; i < first.Count; i++)
		{
			// When elevation is below zero nothing in this loop is drawn. The check runs on every
			// pass, so the loop only does work when elevation is zero or above.
			if (effect.GetElevation() < 0)
				continue;

			// The last band is drawn with graphics[lines.Count - 2] because graphics holds one
			// entry per band, one fewer than there are lines.
			int lastIndex = lines.Count - 1;
			Graphics3D lastGraphics = graphics[lastIndex - 1];
			CurveBrush brush = lastGraphics.GetBrush();
			PointF[] crossing;
			bool crossed = TryGetCrossing(last, first, i, out crossing);

			// With crossings on, only segments where the lines actually cross are split at the
			// crossing point. Without them, a whole segment is painted only when the last line
			// lies above the first at both of its ends.
			if (effect.GetSurfaceOptions().HasCrossings())
			{
				if (!crossed)
					continue;

				PointF[] lastStart = (PointF[])last[i - 1];
				// When the front crossing lies at or below the last line's start, the piece is cut
				// from the first line instead, so only the part in front gets painted. This works
				// because screen Y grows downward.
				PointF[] before = crossing[0].Y >= lastStart[0].Y ? (PointF[])first[i - 1] : lastStart;
				FillPolygon(lastGraphics, brush, new PointF[] { before[0], before[1], crossing[1], crossing[0] }, 2 / 3F);

				PointF[] lastEnd = (PointF[])last[i];
				PointF[] after = crossing[0].Y >= lastEnd[0].Y ? (PointF[])first[i] : lastEnd;
				FillPolygon(lastGraphics, brush, new PointF[] { after[0], after[1], crossing[1], crossing[0] }, 2 / 3F);
			}
			else if (IsAbove(last, first, i))
			{
				PointF[] start = (PointF[])last[i - 1];
				PointF[] end = (PointF[])last[i];
				FillPolygon(lastGraphics, brush, new PointF[] { start[0], start[1], end[1], end[0] }, 2 / 3F);
			}
		}

		// Side faces between neighbouring lines
		for (int i = 1; i < lines.Count; i++)
		{
			Graphics3D sideGraphics = graphics[i - 1];
			CurveBrush brush = sideGraphics.GetBrush();
			IList previous = (IList)lines[i - 1];
			IList current = (IList)lines[i];
			PointF[] start, end;
			// For rotations over 180 the side face sits at the first point pair; otherwise it sits
			// at the last pair.
			if (effect.GetRotation() > 180)
			{
				start = (PointF[])previous[0];
				end = (PointF[])current[0];
			}
			else
			{
				start = (PointF[])previous[previous.Count - 1];
				end = (PointF[])current[current.Count - 1];
			}
			FillPolygon(sideGraphics, brush, new PointF[] { start[0], start[1], end[1], end[0] }, 0.5F);
		}

		// Faces between neighbouring lines
		for (int i = 1; i < lines.Count; i++)
		{
			Graphics3D bandGraphics = graphics[i - 1];
			CurveBrush brush = bandGraphics.GetBrush();
			IList previous = (IList)lines[i - 1];
			IList current = (IList)lines[i];
			// This outline has room for current.Count pairs, but the loop walks previous.Count.
			// Both lines need the same number of entries, or the index goes out of range or slots
			// are left at the default point.
			int length = current.Count * 2;
			PointF[] points = new PointF[length];
			for (int j = 0; j < previous.Count; j++)
			{
				PointF[] top = (PointF[])previous[j];
				PointF[] bottom = (PointF[])current[j];
				// Side 0 is the front point of each pair for rotations in (-inf,90] or (270,360];
				// otherwise side 1 is used. This matches the band choice made by the band-drawing
				// overload.
				int side = (effect.GetRotation() <= 90
					|| (effect.GetRotation() > 270 && effect.GetRotation() <= 360)) ? 0 : 1;
				points[j] = top[side];
				points[length - j - 1] = bottom[side];
			}
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(points);
			brush.ApplyTo(path);
			bandGraphics.GetCanvas().FillPath(path);
		}
	}

	/// <summary>
	/// Checks whether the first line lies above the second one at the given segment
	/// </summary>
	/// <param name="first">Points of the first line</param>
	/// <param name="second">Points of the second line</param>
	/// <param name="index">Index of the end of the segment</param>
	/// <returns>True if the first line is above the second one</returns>
	private static bool IsAbove(IList first, IList second, int index)
	{
		PointF firstStart = ((PointF[])first[index - 1])[0];
		PointF firstEnd = ((PointF[])first[index])[0];
		PointF secondStart = ((PointF[])second[index - 1])[0];
		PointF secondEnd = ((PointF[])second[index])[0];
		// The check is strict at both ends, so lines that touch or swap places within the segment
		// do not count as above.
		return firstStart.Y < secondStart.Y && firstEnd.Y < secondEnd.Y;
	}

	/// <summary>
	/// Calculates where two lines cross at the given segment
	/// </summary>
	/// <param name="first">Points of the first line</param>
	/// <param name="second">Points of the second line</param>
	/// <param name="index">Index of the end of the segment</param>
	/// <param name="crossing">Crossing points at the front and at the back</param>
	/// <returns>True if the lines cross</returns>
	private static bool TryGetCrossing(IList first, IList second, int index, out PointF[] crossing)
	{
		PointF front, back;
		// Only the front intersection decides the result. The back intersection is always stored,
		// even when the lines do not meet there.
		bool crossed = GetIntersection(((PointF[])first[index - 1])[0], ((PointF[])first[index])[0],
			((PointF[])second[index - 1])[0], ((PointF[])second[index])[0], out front);
		GetIntersection(((PointF[])first[index - 1])[1], ((PointF[])first[index])[1],
			((PointF[])second[index - 1])[1], ((PointF[])second[index])[1], out back);
		crossing = new PointF[2];
		crossing[0] = front;
		crossing[1] = back;
		return crossed;
	}

	/// <summary>
	/// Fills a polygon with the scaled curve brush
	/// </summary>
	private static void FillPolygon(Graphics3D graphics, CurveBrush brush, PointF[] points, float scale)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(points);
		brush.ApplyTo(path, scale);
		graphics.GetCanvas().FillPath(path);
	}

	/// <summary>
	/// Fills the band enclosed by top points and reversed bottom points
	/// </summary>
	private static void FillBand(Graphics3D graphics, CurveBrush brush, PointF[] top, PointF[] bottom)
	{
		// Top points run forward and bottom points are written backward from the end, so the
		// outline goes across the top and back along the bottom without crossing itself. For
		// example, with top A,B,C and bottom D,E,F the polygon is A,B,C,F,E,D. The bottom array
		// needs at least top.Length points.
		PointF[] points = new PointF[top.Length * 2];
		for (int i = 0; i < top.Length; i++)
		{
			points[i] = top[i];
			points[points.Length - 1 - i] = bottom[i];
		}
		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(points);
		brush.ApplyTo(path);
		graphics.GetCanvas().FillPath(path);
	}
}
