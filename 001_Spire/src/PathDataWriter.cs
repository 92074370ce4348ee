/*
 * Converts GDI+ path geometry into compact path-data text made of move, line, quadratic, cubic and
 * close commands, and parses a four-number rectangle string. A public entry point sets a rounding
 * precision from the path's bounds, then WriteFigures splits the path into figures. It optionally
 * trims the start and end of open figures by an inset distance, and hands each resulting point run
 * to BuildPathData. BuildPathData formats each segment both absolutely and relatively and keeps
 * the shorter text. The precision and lastCommand fields are per-instance state, so each write
 * uses a fresh writer.
 */
using Spire.Presentation.Collections;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;

/// <summary>
/// Holds the rounding precision and the last emitted command letter for one write; instances are
/// created only by the static entry points.
/// </summary>
internal class PathDataWriter
{
	/// <summary>
	/// Multiplier used by RoundCoordinate: 1 rounds to whole units, 1000 keeps three decimals.
	/// </summary>
	private int precision;

	/// <summary>
	/// Letter of the segment most recently appended; it decides whether the next segment of the
	/// same kind uses the shorter FormatNext-only form.
	/// </summary>
	private char lastCommand;

	/// <summary>
	/// Invariant number format, so decimals are written with '.' whatever the thread culture is.
	/// </summary>
	private IFormatProvider numberFormat = CultureInfo.InvariantCulture.NumberFormat;

	/// <summary>
	/// Reads up to four numbers (left, top, width, height), each separated by optional whitespace
	/// and one optional comma. Anything at or below ' ' counts as whitespace. Only digits and '.'
	/// are taken, after an optional sign, so an exponent or other character ends the number.
	/// Missing numbers stay 0. For example, "10,,5" gives left 10, top 0 (the second comma is
	/// reached with no digits), width 5 and height 0.
	/// </summary>
	internal static RectangleF ParseBounds(string text)
	{
		int start;
		float left = 0f;
		float top = 0f;
		float width = 0f;
		float height = 0f;
		int pos = 0;

		// Skips leading whitespace before the first number.
		while (pos < text.Length && text[pos] <= ' ')
			pos++;
		start = pos;
		// The sign is kept in the substring passed to float.Parse, together with any whitespace
		// that follows it.
		if (pos < text.Length && (text[pos] == '-' || text[pos] == '+'))
		{
			pos++;
			while (pos < text.Length && text[pos] <= ' ')
				pos++;
		}
		while (pos < text.Length && ((text[pos] >= '0' && text[pos] <= '9') || text[pos] == '.'))
			pos++;
		// The value is parsed only when at least one character was consumed, so an empty field
		// leaves left at 0.
		if (start != pos)
			left = float.Parse(text.Substring(start, pos - start), CultureInfo.InvariantCulture);
		while (pos < text.Length && text[pos] <= ' ')
			pos++;
		// At most one comma is consumed between numbers; a second comma makes the next field
		// empty.
		if (pos < text.Length && text[pos] == ',')
			pos++;
		while (pos < text.Length && text[pos] <= ' ')
			pos++;

		start = pos;
		if (pos < text.Length && (text[pos] == '-' || text[pos] == '+'))
		{
			pos++;
			while (pos < text.Length && text[pos] <= ' ')
				pos++;
		}
		while (pos < text.Length && ((text[pos] >= '0' && text[pos] <= '9') || text[pos] == '.'))
			pos++;
		if (start != pos)
			top = float.Parse(text.Substring(start, pos - start), CultureInfo.InvariantCulture);
		while (pos < text.Length && text[pos] <= ' ')
			pos++;
		if (pos < text.Length && text[pos] == ',')
			pos++;
		while (pos < text.Length && text[pos] <= ' ')
			pos++;

		start = pos;
		if (pos < text.Length && (text[pos] == '-' || text[pos] == '+'))
		{
			pos++;
			while (pos < text.Length && text[pos] <= ' ')
				pos++;
		}
		while (pos < text.Length && ((text[pos] >= '0' && text[pos] <= '9') || text[pos] == '.'))
			pos++;
		if (start != pos)
			width = float.Parse(text.Substring(start, pos - start), CultureInfo.InvariantCulture);
		while (pos < text.Length && text[pos] <= ' ')
			pos++;
		if (pos < text.Length && text[pos] == ',')
			pos++;
		while (pos < text.Length && text[pos] <= ' ')
			pos++;

		start = pos;
		if (pos < text.Length && (text[pos] == '-' || text[pos] == '+'))
		{
			pos++;
			while (pos < text.Length && text[pos] <= ' ')
				pos++;
		}
		while (pos < text.Length && ((text[pos] >= '0' && text[pos] <= '9') || text[pos] == '.'))
			pos++;
		if (start != pos)
			height = float.Parse(text.Substring(start, pos - start), CultureInfo.InvariantCulture);

		// Values are used as given; a negative width or height is not normalized.
		return new RectangleF(left, top, width, height);
	}

	/// <summary>
	/// Writes every figure untrimmed: with zero insets, WriteFigures sees noInsets as true and
	/// never runs the trimming search.
	/// </summary>
	internal static void WritePath(GraphicsPath path, StringBuilder closedData, StringBuilder openData)
	{
		PathDataWriter.WritePathTransformed(path, closedData, openData, 0f, 0f, 0f);
	}

	/// <summary>
	/// With wholeUnits set, precision stays 1 and every coordinate is rounded to an integer;
	/// otherwise the precision is chosen exactly as in WritePathTransformed.
	/// </summary>
	internal static void WritePathScaled(GraphicsPath path, StringBuilder closedData, StringBuilder openData, bool wholeUnits)
	{
		PathDataWriter writer = new PathDataWriter();
		RectangleF bounds = path.GetBounds();
		float extent = Math.Max(Math.Abs(bounds.Width), Math.Abs(bounds.Height));
		int scale = 1;
		if (!wholeUnits)
		{
			// Multiplies by 10 until the largest bounds dimension times the scale reaches 1000.
			// For example, an extent of 3.5 gives 1000, while an extent of 250 gives 10.
			while (1000.0 / (double)scale > (double)extent)
				scale *= 10;
		}
		writer.precision = scale;
		writer.WriteFigures(path, closedData, openData, 0f, 0f, 0f);
	}

	/// <summary>
	/// Entry point for trimmed output. startInset and endInset are distances cut off the start and
	/// end of each open figure, and lineWidth sets how far the added lead-in and lead-out points
	/// reach.
	/// </summary>
	internal static void WritePathTransformed(GraphicsPath path, StringBuilder closedData, StringBuilder openData, float startInset, float endInset, float lineWidth)
	{
		PathDataWriter writer = new PathDataWriter();
		RectangleF bounds = path.GetBounds();
		float extent = Math.Max(Math.Abs(bounds.Width), Math.Abs(bounds.Height));
		int scale = 1;
		// The same scale search as WritePathScaled, so small shapes keep more decimals. A 0.5-wide
		// shape gets a precision of 10000.
		while (1000.0 / (double)scale > (double)extent)
			scale *= 10;
		writer.precision = scale;
		writer.WriteFigures(path, closedData, openData, startInset, endInset, lineWidth);
	}

	/// <summary>
	/// Walks the path figure by figure. A figure that ends with the close flag goes to closedData;
	/// any other goes to openData. A null builder silently drops that kind of figure. Open figures
	/// are trimmed only when at least one inset is present.
	/// </summary>
	private void WriteFigures(GraphicsPath path, StringBuilder closedData, StringBuilder openData, float startInset, float endInset, float lineWidth)
	{
		byte[] types = path.PathTypes;
		PointF[] points = path.PathPoints;
		int index = 0;
		// Insets totalling under 0.01 are treated as none, so no figure is trimmed.
		bool noInsets = Math.Abs(startInset) + Math.Abs(endInset) < 0.01;
		float startRadius = 0f;
		float endRadius = 0f;
		// The offset is half the line width, or a quarter from width 16 upward, and is added to
		// each inset. For example, inset 6 with width 4 gives a radius of 8, stored squared as 64.
		// The squared form is compared directly with DistanceSquared.
		float offset = lineWidth < 16f ? lineWidth / 2f : lineWidth / 4f;
		if (startInset > 0f)
		{
			startRadius = startInset + offset;
			startRadius *= startRadius;
		}
		if (endInset > 0f)
		{
			endRadius = endInset + offset;
			endRadius *= endRadius;
		}
		int pointCount = path.PointCount;

		// Each pass of this loop consumes one figure. The range figureStart..index covers the
		// figure's points, and closed records whether its last point carries the 0x80 close flag.
		while (index < types.Length)
		{
			bool closed = false;
			int figureStart = index;
			while (index < pointCount && !closed)
			{
				// A start-type point (type 0) other than the figure's first one begins the next
				// figure, so the scan stops before it.
				if ((types[index] & 0x1F) == 0 && index > figureStart)
					break;
				// Type 2 is treated as a two-point segment and type 3 as a three-point segment;
				// any other type consumes a single point.
				switch (types[index] & 0x1F)
				{
					case 2:
						index += 2;
						break;
					case 3:
						index += 3;
						break;
					default:
						index++;
						break;
				}
				if ((types[index - 1] & 0x80) != 0)
					closed = true;
			}
			// Clamps index when a multi-point step ran past the point count.
			if (index > pointCount)
				index = pointCount;

			StringBuilder data;
			// Closed figures, untrimmed paths and single-point figures are written as they are;
			// only open figures with insets take the trimming branch.
			if (closed || noInsets || index - figureStart == 1)
			{
				data = this.BuildPathData(types, points, figureStart, index);
			}
			else
			{
				// startCursor walks forward from the second point and endCursor walks backward
				// from the last point. Each stops at the first segment that leaves the circle of
				// its radius around the figure's start or end point.
				int startCursor = figureStart + 1;
				int lastIndex = index - 1;
				int endCursor = lastIndex;
				// A value of -1 marks "no crossing parameter found". Values from 0 to 1 are the
				// curve parameter where the figure crosses the circle.
				double startT = -1.0;
				double endT = -1.0;
				double startX = points[figureStart].X;
				double startY = points[figureStart].Y;
				double endX = points[lastIndex].X;
				double endY = points[lastIndex].Y;

				// A zero start inset marks the search as already done, so startT stays -1.
				bool found = startInset < 0.0001;
				while (startCursor < index && !found)
				{
					switch (types[startCursor] & 0x1F)
					{
						case 2:
							// A curve is examined only if one of its points lies outside the start
							// circle; otherwise the whole curve is inside and the cursor skips it.
							if (DistanceSquared(points[figureStart], points[startCursor]) > startRadius
								|| DistanceSquared(points[figureStart], points[startCursor + 1]) > startRadius)
							{
								// Coordinates are taken relative to the figure's start, so the
								// circle is centred on the origin.
								double x0 = points[startCursor - 1].X - startX;
								double y0 = points[startCursor - 1].Y - startY;
								double x1 = points[startCursor].X - startX;
								double y1 = points[startCursor].Y - startY;
								double x2 = points[startCursor + 1].X - startX;
								double y2 = points[startCursor + 1].Y - startY;
								// Writes the quadratic as ax t² + bx t + cx. Its squared distance
								// from the origin is a quartic in t, whose coefficients are stored
								// lowest power first, with the squared radius subtracted from the
								// constant term.
								double ax = x0 - 2.0 * x1 + x2;
								double bx = 2.0 * (x1 - x0);
								double cx = x0;
								double ay = y0 - 2.0 * y1 + y2;
								double by = 2.0 * (y1 - y0);
								double cy = y0;
								double[] coefficients = new double[5];
								coefficients[0] = cx * cx + cy * cy - (double)startRadius;
								coefficients[1] = 2.0 * (cx * bx + cy * by);
								coefficients[2] = bx * bx + 2.0 * (cx * ax + cy * ay) + by * by;
								coefficients[3] = 2.0 * (ax * bx + ay * by);
								coefficients[4] = ax * ax + ay * ay;
								// The first returned root in [0,1] is used as the start cut. With
								// no root, the search moves to the next segment.
								double[] roots = RootFinder.FindRoots(coefficients, 0.0, 1.0);
								if (roots.Length > 0)
								{
									startT = roots[0];
									found = true;
								}
								else
								{
									startCursor += 2;
								}
							}
							else
							{
								startCursor += 2;
							}
							break;
						case 3:
							if (DistanceSquared(points[figureStart], points[startCursor]) > startRadius
								|| DistanceSquared(points[figureStart], points[startCursor + 1]) > startRadius
								|| DistanceSquared(points[figureStart], points[startCursor + 2]) > startRadius)
							{
								double x0 = points[startCursor - 1].X - startX;
								double y0 = points[startCursor - 1].Y - startY;
								double x1 = points[startCursor].X - startX;
								double y1 = points[startCursor].Y - startY;
								double x2 = points[startCursor + 1].X - startX;
								double y2 = points[startCursor + 1].Y - startY;
								double x3 = points[startCursor + 2].X - startX;
								double y3 = points[startCursor + 2].Y - startY;
								// Writes the cubic in power form a t³ + b t² + c t + d. Its
								// squared distance minus the squared radius is a degree-six
								// polynomial with seven coefficients.
								double ax = x3 - 3.0 * x2 + 3.0 * x1 - x0;
								double bx = 3.0 * (x2 - 2.0 * x1 + x0);
								double cx = 3.0 * (x1 - x0);
								double dx = x0;
								double ay = y3 - 3.0 * y2 + 3.0 * y1 - y0;
								double by = 3.0 * (y2 - 2.0 * y1 + y0);
								double cy = 3.0 * (y1 - y0);
								double dy = y0;
								double[] coefficients = new double[7];
								coefficients[0] = dx * dx + dy * dy - (double)startRadius;
								coefficients[1] = 2.0 * (dx * cx + dy * cy);
								coefficients[2] = cx * cx + 2.0 * (dx * bx + dy * by) + cy * cy;
								coefficients[3] = 2.0 * (ax * dx + cx * bx + ay * dy + cy * by);
								coefficients[4] = bx * bx + 2.0 * (ax * cx + ay * cy) + by * by;
								coefficients[5] = 2.0 * (ax * bx + ay * by);
								coefficients[6] = ax * ax + ay * ay;
								double[] roots = RootFinder.FindRoots(coefficients, 0.0, 1.0);
								if (roots.Length > 0)
								{
									startT = roots[0];
									found = true;
								}
								else
								{
									startCursor += 3;
								}
							}
							else
							{
								startCursor += 3;
							}
							break;
						default:
							// For a straight segment, it solves |P0 + t·D|² = r², a quadratic in
							// t. The smaller root is used when it lies in [0,1], otherwise the
							// larger one.
							if (DistanceSquared(points[figureStart], points[startCursor]) > startRadius)
							{
								double x0 = points[startCursor - 1].X - startX;
								double y0 = points[startCursor - 1].Y - startY;
								double dx = points[startCursor].X - startX - x0;
								double dy = points[startCursor].Y - startY - y0;
								double b = 2.0 * (x0 * dx + y0 * dy);
								double a = dx * dx + dy * dy;
								double root = Math.Sqrt(b * b - 4.0 * a * (x0 * x0 + y0 * y0 - (double)startRadius));
								double t1 = (-b - root) / 2.0 / a;
								double t2 = (-b + root) / 2.0 / a;
								startT = (t1 >= 0.0 && t1 <= 1.0) ? t1 : t2;
								found = true;
							}
							else
							{
								startCursor++;
							}
							break;
					}
				}

				// The end search mirrors the start search, with points taken relative to the last
				// point. Each segment is parameterized from its end backward, so endT is measured
				// from the figure's end.
				found = endInset < 0.0001;
				// It stops at the figure's first point, so the backward walk never reads before
				// the figure.
				while (figureStart < endCursor && !found)
				{
					switch (types[endCursor] & 0x1F)
					{
						case 2:
							// For a segment ending at endCursor, the control points sit at
							// endCursor-1 and endCursor-2, which are tested against the end
							// circle.
							if (DistanceSquared(points[lastIndex], points[endCursor - 1]) > endRadius
								|| DistanceSquared(points[lastIndex], points[endCursor - 2]) > endRadius)
							{
								double x0 = points[endCursor].X - endX;
								double y0 = points[endCursor].Y - endY;
								double x1 = points[endCursor - 1].X - endX;
								double y1 = points[endCursor - 1].Y - endY;
								double x2 = points[endCursor - 2].X - endX;
								double y2 = points[endCursor - 2].Y - endY;
								double ax = x0 - 2.0 * x1 + x2;
								double bx = 2.0 * (x1 - x0);
								double cx = x0;
								double ay = y0 - 2.0 * y1 + y2;
								double by = 2.0 * (y1 - y0);
								double cy = y0;
								double[] coefficients = new double[5];
								coefficients[0] = cx * cx + cy * cy - (double)endRadius;
								coefficients[1] = 2.0 * (cx * bx + cy * by);
								coefficients[2] = bx * bx + 2.0 * (cx * ax + cy * ay) + by * by;
								coefficients[3] = 2.0 * (ax * bx + ay * by);
								coefficients[4] = ax * ax + ay * ay;
								double[] roots = RootFinder.FindRoots(coefficients, 0.0, 1.0);
								if (roots.Length > 0)
								{
									endT = roots[0];
									found = true;
								}
								else
								{
									endCursor -= 2;
								}
							}
							else
							{
								endCursor -= 2;
							}
							break;
						case 3:
							if (DistanceSquared(points[lastIndex], points[endCursor - 1]) > endRadius
								|| DistanceSquared(points[lastIndex], points[endCursor - 2]) > endRadius
								|| DistanceSquared(points[lastIndex], points[endCursor - 3]) > endRadius)
							{
								double x0 = points[endCursor].X - endX;
								double y0 = points[endCursor].Y - endY;
								double x1 = points[endCursor - 1].X - endX;
								double y1 = points[endCursor - 1].Y - endY;
								double x2 = points[endCursor - 2].X - endX;
								double y2 = points[endCursor - 2].Y - endY;
								double x3 = points[endCursor - 3].X - endX;
								double y3 = points[endCursor - 3].Y - endY;
								double ax = x3 - 3.0 * x2 + 3.0 * x1 - x0;
								double bx = 3.0 * (x2 - 2.0 * x1 + x0);
								double cx = 3.0 * (x1 - x0);
								double dx = x0;
								double ay = y3 - 3.0 * y2 + 3.0 * y1 - y0;
								double by = 3.0 * (y2 - 2.0 * y1 + y0);
								double cy = 3.0 * (y1 - y0);
								double dy = y0;
								double[] coefficients = new double[7];
								coefficients[0] = dx * dx + dy * dy - (double)endRadius;
								coefficients[1] = 2.0 * (dx * cx + dy * cy);
								coefficients[2] = cx * cx + 2.0 * (dx * bx + dy * by) + cy * cy;
								coefficients[3] = 2.0 * (ax * dx + cx * bx + ay * dy + cy * by);
								coefficients[4] = bx * bx + 2.0 * (ax * cx + ay * cy) + by * by;
								coefficients[5] = 2.0 * (ax * bx + ay * by);
								coefficients[6] = ax * ax + ay * ay;
								double[] roots = RootFinder.FindRoots(coefficients, 0.0, 1.0);
								if (roots.Length > 0)
								{
									endT = roots[0];
									found = true;
								}
								else
								{
									endCursor -= 3;
								}
							}
							else
							{
								endCursor -= 3;
							}
							break;
						default:
							if (DistanceSquared(points[lastIndex], points[endCursor - 1]) > endRadius)
							{
								double x0 = points[endCursor].X - endX;
								double y0 = points[endCursor].Y - endY;
								double dx = points[endCursor - 1].X - endX - x0;
								double dy = points[endCursor - 1].Y - endY - y0;
								double b = 2.0 * (x0 * dx + y0 * dy);
								double a = dx * dx + dy * dy;
								double root = Math.Sqrt(b * b - 4.0 * a * (x0 * x0 + y0 * y0 - (double)endRadius));
								double t1 = (-b - root) / 2.0 / a;
								double t2 = (-b + root) / 2.0 / a;
								endT = (t1 >= 0.0 && t1 <= 1.0) ? t1 : t2;
								found = true;
							}
							else
							{
								endCursor--;
							}
							break;
					}
				}

				// The cursors crossed, meaning the start and end circles overlap the remaining
				// figure. The figure is replaced by a four-point polyline: a lead-in point, the
				// start cut, the end cut and a lead-out point.
				if (endCursor < startCursor)
				{
					// The types are one move followed by three line segments.
					byte[] segmentTypes = new byte[] { 0, 1, 1, 1 };
					PointF[] segmentPoints = new PointF[4];
					if (startT >= 0.0)
					{
						double s = 1.0 - startT;
						// The evaluation form is chosen from the two low type bits of the figure's
						// last point, and the segment at startCursor is evaluated at startT.
						switch (types[lastIndex] & 3)
						{
							case 2:
							{
								double tt = startT * startT;
								double ss = s * s;
								double ts = startT * s;
								segmentPoints[1] = new PointF(
									(float)(ss * points[startCursor - 1].X + 2.0 * ts * points[startCursor].X + tt * points[startCursor + 1].X),
									(float)(ss * points[startCursor - 1].Y + 2.0 * ts * points[startCursor].Y + tt * points[startCursor + 1].Y));
								break;
							}
							case 3:
							{
								double tt = startT * startT;
								double ss = s * s;
								double ttt = tt * startT;
								double sss = ss * s;
								segmentPoints[1] = new PointF(
									(float)(sss * points[startCursor - 1].X + 3.0 * startT * ss * points[startCursor].X + 3.0 * tt * s * points[startCursor + 1].X + ttt * points[startCursor + 2].X),
									(float)(sss * points[startCursor - 1].Y + 3.0 * startT * ss * points[startCursor].Y + 3.0 * tt * s * points[startCursor + 1].Y + ttt * points[startCursor + 2].Y));
								break;
							}
							default:
								segmentPoints[1] = new PointF(
									(float)(s * points[startCursor - 1].X + startT * points[startCursor].X),
									(float)(s * points[startCursor - 1].Y + startT * points[startCursor].Y));
								break;
						}
					}
					else
					{
						// Without a start crossing, the start cut is placed on the straight line
						// from the first point toward the last point, at the radius distance.
						double towardX = points[lastIndex].X - points[figureStart].X;
						double towardY = points[lastIndex].Y - points[figureStart].Y;
						double length = Math.Sqrt(towardX * towardX + towardY * towardY);
						double reach = Math.Sqrt((double)startRadius);
						segmentPoints[1] = new PointF(
							(float)(points[figureStart].X + towardX / length * reach),
							(float)(points[figureStart].Y + towardY / length * reach));
					}

					// Evaluates the end segment backward from endCursor at endT. The point order
					// mirrors the start case because endT runs from the figure's end.
					if (endT >= 0.0)
					{
						double s = 1.0 - endT;
						switch (types[lastIndex] & 3)
						{
							case 2:
							{
								double tt = endT * endT;
								double ss = s * s;
								double ts = endT * s;
								segmentPoints[2] = new PointF(
									(float)(ss * points[endCursor].X + 2.0 * ts * points[endCursor - 1].X + tt * points[endCursor - 2].X),
									(float)(ss * points[endCursor].Y + 2.0 * ts * points[endCursor - 1].Y + tt * points[endCursor - 2].Y));
								break;
							}
							case 3:
							{
								double tt = endT * endT;
								double ss = s * s;
								double ttt = tt * endT;
								double sss = ss * s;
								segmentPoints[2] = new PointF(
									(float)(sss * points[endCursor].X + 3.0 * endT * ss * points[endCursor - 1].X + 3.0 * tt * s * points[endCursor - 2].X + ttt * points[endCursor - 3].X),
									(float)(sss * points[endCursor].Y + 3.0 * endT * ss * points[endCursor - 1].Y + 3.0 * tt * s * points[endCursor - 2].Y + ttt * points[endCursor - 3].Y));
								break;
							}
							default:
								segmentPoints[2] = new PointF(
									(float)(s * points[endCursor].X + endT * points[endCursor - 1].X),
									(float)(s * points[endCursor].Y + endT * points[endCursor - 1].Y));
								break;
						}
					}
					else
					{
						double towardX = points[figureStart].X - points[lastIndex].X;
						double towardY = points[figureStart].Y - points[lastIndex].Y;
						double length = Math.Sqrt(towardX * towardX + towardY * towardY);
						double reach = Math.Sqrt((double)endRadius);
						segmentPoints[2] = new PointF(
							(float)(points[lastIndex].X + towardX / length * reach),
							(float)(points[lastIndex].Y + towardY / length * reach));
					}

					// Places the lead-in point offset units from the start cut, back toward the
					// original first point. It is mirrored for the lead-out at the end.
					double offsetX = points[figureStart].X - segmentPoints[1].X;
					double offsetY = points[figureStart].Y - segmentPoints[1].Y;
					double offsetLength = Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
					segmentPoints[0] = new PointF(
						(float)(segmentPoints[1].X + offsetX / offsetLength * offset),
						(float)(segmentPoints[1].Y + offsetY / offsetLength * offset));
					offsetX = points[lastIndex].X - segmentPoints[2].X;
					offsetY = points[lastIndex].Y - segmentPoints[2].Y;
					offsetLength = Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
					segmentPoints[3] = new PointF(
						(float)(segmentPoints[2].X + offsetX / offsetLength * offset),
						(float)(segmentPoints[2].Y + offsetY / offsetLength * offset));
					data = this.BuildPathData(segmentTypes, segmentPoints, 0, segmentTypes.Length);
				}
				else
				{
					// Keeps points startCursor-1 through endCursor and adds one slot for each
					// positive inset. For example, with five line points, startCursor 2 and
					// endCursor 3, points 1..3 are copied into slots 1..3. Slot 0 is then the
					// lead-in and slot 4 the lead-out.
					int count = endCursor - startCursor + 2;
					if (startInset > 0f)
						count++;
					if (endInset > 0f)
						count++;
					PointF[] trimmedPoints = new PointF[count];
					byte[] trimmedTypes = new byte[count];
					// The copy starts at slot 1 when a start cut exists, leaving slot 0 for the
					// lead-in point.
					int target = startT >= 0.0 ? 1 : 0;
					for (int source = startCursor - 1; source <= endCursor; source++)
					{
						trimmedTypes[target] = types[source];
						trimmedPoints[target] = points[source];
						target++;
					}
					// The first kept point becomes a move, because the figure now begins here.
					trimmedTypes[0] = 0;

					if (startT >= 0.0)
					{
						double s = 1.0 - startT;
						// Slot 2 holds the type of the segment that starts at the cut point, so
						// its bits select the curve kind.
						switch (trimmedTypes[2] & 3)
						{
							case 2:
							{
								double tt = startT * startT;
								double ss = s * s;
								double ts = startT * s;
								// A de Casteljau split at startT keeps the right part of the
								// quadratic. Slot 1 becomes the point on the curve, and slot 2
								// becomes the new control point between it and the segment end.
								PointF first = new PointF(
									(float)(ss * trimmedPoints[1].X + 2.0 * ts * trimmedPoints[2].X + tt * trimmedPoints[3].X),
									(float)(ss * trimmedPoints[1].Y + 2.0 * ts * trimmedPoints[2].Y + tt * trimmedPoints[3].Y));
								PointF second = new PointF(
									(float)(s * trimmedPoints[2].X + startT * trimmedPoints[3].X),
									(float)(s * trimmedPoints[2].Y + startT * trimmedPoints[3].Y));
								trimmedPoints[1] = first;
								trimmedPoints[2] = second;
								break;
							}
							case 3:
							{
								double tt = startT * startT;
								double ttt = tt * startT;
								double ts = startT * s;
								double ss = s * s;
								double tts = tt * s;
								double tss = startT * ss;
								double sss = ss * s;
								// The same split for a cubic: slot 1 is the curve point at startT,
								// slots 2 and 3 are the right part's control points, and slot 4 is
								// unchanged.
								PointF first = new PointF(
									(float)(sss * trimmedPoints[1].X + 3.0 * tss * trimmedPoints[2].X + 3.0 * tts * trimmedPoints[3].X + ttt * trimmedPoints[4].X),
									(float)(sss * trimmedPoints[1].Y + 3.0 * tss * trimmedPoints[2].Y + 3.0 * tts * trimmedPoints[3].Y + ttt * trimmedPoints[4].Y));
								PointF second = new PointF(
									(float)(ss * trimmedPoints[2].X + 2.0 * ts * trimmedPoints[3].X + tt * trimmedPoints[4].X),
									(float)(ss * trimmedPoints[2].Y + 2.0 * ts * trimmedPoints[3].Y + tt * trimmedPoints[4].Y));
								PointF third = new PointF(
									(float)(s * trimmedPoints[3].X + startT * trimmedPoints[4].X),
									(float)(s * trimmedPoints[3].Y + startT * trimmedPoints[4].Y));
								trimmedPoints[1] = first;
								trimmedPoints[2] = second;
								trimmedPoints[3] = third;
								break;
							}
							default:
								// For a line, only the first point moves, to the interpolated cut.
								trimmedPoints[1] = new PointF(
									(float)(s * trimmedPoints[1].X + startT * trimmedPoints[2].X),
									(float)(s * trimmedPoints[1].Y + startT * trimmedPoints[2].Y));
								break;
						}
						double towardX = points[figureStart].X - trimmedPoints[1].X;
						double towardY = points[figureStart].Y - trimmedPoints[1].Y;
						double length = Math.Sqrt(towardX * towardX + towardY * towardY);
						// The lead-in point lies offset units from the cut toward the original
						// start. Slot 1 becomes a line target so the output draws from the lead-in
						// to the cut.
						trimmedPoints[0] = new PointF(
							(float)(trimmedPoints[1].X + towardX / length * offset),
							(float)(trimmedPoints[1].Y + towardY / length * offset));
						trimmedTypes[1] = 1;
					}

					if (endT >= 0.0)
					{
						// When both cuts fall in one segment that was already split at startT,
						// endT is rescaled to the shorter remaining curve by dividing by 1 -
						// startT. A 0.001 nudge is then added.
						if (endCursor - startCursor < (types[endCursor] & 3) && startT >= 0.0)
							endT = endT / (1.0 - startT) + 0.001;
						// The last slot is reserved for the lead-out point, so the final kept
						// point sits one slot before it.
						int last = trimmedTypes.Length - 2;
						double s = 1.0 - endT;
						switch (trimmedTypes[last] & 0x1F)
						{
							case 2:
							{
								double tt = endT * endT;
								double ss = s * s;
								double ts = endT * s;
								// Mirrors the start split from the end side. It moves the last
								// point to the curve point at endT and pulls the adjacent control
								// point toward it.
								PointF first = new PointF(
									(float)(ss * trimmedPoints[last].X + 2.0 * ts * trimmedPoints[last - 1].X + tt * trimmedPoints[last - 2].X),
									(float)(ss * trimmedPoints[last].Y + 2.0 * ts * trimmedPoints[last - 1].Y + tt * trimmedPoints[last - 2].Y));
								PointF second = new PointF(
									(float)(s * trimmedPoints[last - 1].X + endT * trimmedPoints[last - 2].X),
									(float)(s * trimmedPoints[last - 1].Y + endT * trimmedPoints[last - 2].Y));
								trimmedPoints[last] = first;
								trimmedPoints[last - 1] = second;
								break;
							}
							case 3:
							{
								double tt = endT * endT;
								double ttt = tt * endT;
								double ts = endT * s;
								double ss = s * s;
								double tts = tt * s;
								double tss = endT * ss;
								double sss = ss * s;
								PointF first = new PointF(
									(float)(sss * trimmedPoints[last].X + 3.0 * tss * trimmedPoints[last - 1].X + 3.0 * tts * trimmedPoints[last - 2].X + ttt * trimmedPoints[last - 3].X),
									(float)(sss * trimmedPoints[last].Y + 3.0 * tss * trimmedPoints[last - 1].Y + 3.0 * tts * trimmedPoints[last - 2].Y + ttt * trimmedPoints[last - 3].Y));
								PointF second = new PointF(
									(float)(ss * trimmedPoints[last - 1].X + 2.0 * ts * trimmedPoints[last - 2].X + tt * trimmedPoints[last - 3].X),
									(float)(ss * trimmedPoints[last - 1].Y + 2.0 * ts * trimmedPoints[last - 2].Y + tt * trimmedPoints[last - 3].Y));
								PointF third = new PointF(
									(float)(s * trimmedPoints[last - 2].X + endT * trimmedPoints[last - 3].X),
									(float)(s * trimmedPoints[last - 2].Y + endT * trimmedPoints[last - 3].Y));
								trimmedPoints[last] = first;
								trimmedPoints[last - 1] = second;
								trimmedPoints[last - 2] = third;
								break;
							}
							default:
								trimmedPoints[last] = new PointF(
									(float)(s * trimmedPoints[last].X + endT * trimmedPoints[last - 1].X),
									(float)(s * trimmedPoints[last].Y + endT * trimmedPoints[last - 1].Y));
								break;
						}
						double towardX = points[lastIndex].X - trimmedPoints[last].X;
						double towardY = points[lastIndex].Y - trimmedPoints[last].Y;
						double length = Math.Sqrt(towardX * towardX + towardY * towardY);
						// The lead-out point lies offset units beyond the end cut toward the
						// original last point, and is drawn as a line.
						trimmedPoints[last + 1] = new PointF(
							(float)(trimmedPoints[last].X + towardX / length * offset),
							(float)(trimmedPoints[last].Y + towardY / length * offset));
						trimmedTypes[last + 1] = 1;
					}
					data = this.BuildPathData(trimmedTypes, trimmedPoints, 0, trimmedTypes.Length);
				}
			}

			if (closed)
			{
				if (closedData != null)
					closedData.Append(data);
			}
			else if (openData != null)
			{
				openData.Append(data);
			}
		}
	}

	/// <summary>
	/// Formats points start..end-1 as path text. For each segment it builds an absolute and a
	/// relative candidate, keeps the shorter one (ties go to the absolute one), and records the
	/// chosen letter in lastCommand. The format strings come from TextLineFormatCollection.b.
	/// </summary>
	private StringBuilder BuildPathData(byte[] types, PointF[] points, int start, int end)
	{
		StringBuilder stringBuilder = new StringBuilder();
		int index = start;
		// lastX and lastY begin at the origin. The first move's relative candidate therefore has
		// the same numbers and the same format as its absolute one, so the absolute 'M' wins the
		// tie.
		double lastX = 0.0;
		double lastY = 0.0;
		double x1, y1, x2, y2, x3, y3;
		string absolute;
		string relative;
		// '*' matches no command letter, so the first segment of each call always uses the
		// FormatFirst form.
		lastCommand = '*';
		while (index < end)
		{
			switch (types[index] & 0x1F)
			{
				case 0:
					// Every coordinate is rounded with the current precision before formatting, so
					// both candidates compare rounded text.
					x1 = this.RoundCoordinate(points[index].X);
					y1 = this.RoundCoordinate(points[index].Y);
					index++;
					absolute = string.Format(TextLineFormatCollection.b("", 1), this.FormatFirst(x1), this.FormatNext(y1));
					relative = string.Format(TextLineFormatCollection.b("", 1), this.FormatFirst(x1 - lastX), this.FormatNext(y1 - lastY));
					lastX = x1;
					lastY = y1;
					if (absolute.Length > relative.Length)
					{
						stringBuilder.Append(relative);
						lastCommand = 'm';
					}
					else
					{
						stringBuilder.Append(absolute);
						lastCommand = 'M';
					}
					break;
				case 1:
					x1 = this.RoundCoordinate(points[index].X);
					y1 = this.RoundCoordinate(points[index].Y);
					index++;
					// After a line of the same kind, the continuation form made only of FormatNext
					// pieces is used.
					if (lastCommand == 'L')
						absolute = this.FormatNext(x1) + this.FormatNext(y1);
					else
						absolute = string.Format(TextLineFormatCollection.b("", 1), this.FormatFirst(x1), this.FormatNext(y1));
					if (lastCommand == 'l')
						relative = this.FormatNext(x1) + this.FormatNext(y1);
					else
						relative = string.Format(TextLineFormatCollection.b("", 1), this.FormatFirst(x1), this.FormatNext(y1));
					lastX = x1;
					lastY = y1;
					if (absolute.Length > relative.Length)
					{
						stringBuilder.Append(relative);
						lastCommand = 'l';
					}
					else
					{
						stringBuilder.Append(absolute);
						lastCommand = 'L';
					}
					break;
				case 2:
					x1 = this.RoundCoordinate(points[index].X);
					y1 = this.RoundCoordinate(points[index].Y);
					index++;
					x2 = this.RoundCoordinate(points[index].X);
					y2 = this.RoundCoordinate(points[index].Y);
					index++;
					// The quadratic consumes two points (control and end) and chooses its
					// candidate forms the same way as lines.
					if (lastCommand == 'Q')
						absolute = string.Format(TextLineFormatCollection.b("", 1), new object[4] { this.FormatNext(x1), this.FormatNext(y1), this.FormatNext(x2), this.FormatNext(y2) });
					else
						absolute = string.Format(TextLineFormatCollection.b("", 1), new object[4] { this.FormatFirst(x1), this.FormatNext(y1), this.FormatNext(x2), this.FormatNext(y2) });
					if (lastCommand == 'q')
						relative = string.Format(TextLineFormatCollection.b("", 1), new object[4] { this.FormatNext(x1), this.FormatNext(y1), this.FormatNext(x2), this.FormatNext(y2) });
					else
						relative = string.Format(TextLineFormatCollection.b("", 1), new object[4] { this.FormatFirst(x1), this.FormatNext(y1), this.FormatNext(x2), this.FormatNext(y2) });
					lastX = x2;
					lastY = y2;
					if (absolute.Length > relative.Length)
					{
						stringBuilder.Append(relative);
						lastCommand = 'q';
					}
					else
					{
						stringBuilder.Append(absolute);
						lastCommand = 'Q';
					}
					index += 2;
					break;
				case 3:
					// The cubic consumes three points: two controls and the end point.
					x1 = this.RoundCoordinate(points[index].X);
					y1 = this.RoundCoordinate(points[index].Y);
					index++;
					x2 = this.RoundCoordinate(points[index].X);
					y2 = this.RoundCoordinate(points[index].Y);
					index++;
					x3 = this.RoundCoordinate(points[index].X);
					y3 = this.RoundCoordinate(points[index].Y);
					index++;
					if (lastCommand == 'C')
						absolute = string.Format(TextLineFormatCollection.b("", 1), new object[6] { this.FormatNext(x1), this.FormatNext(y1), this.FormatNext(x2), this.FormatNext(y2), this.FormatNext(x3), this.FormatNext(y3) });
					else
						absolute = string.Format(TextLineFormatCollection.b("", 1), new object[6] { this.FormatFirst(x1), this.FormatNext(y1), this.FormatNext(x2), this.FormatNext(y2), this.FormatNext(x3), this.FormatNext(y3) });
					if (lastCommand == 'c')
						relative = string.Format(TextLineFormatCollection.b("", 1), new object[6] { this.FormatNext(x1), this.FormatNext(y1), this.FormatNext(x2), this.FormatNext(y2), this.FormatNext(x3), this.FormatNext(y3) });
					else
						relative = string.Format(TextLineFormatCollection.b("", 1), new object[6] { this.FormatFirst(x1), this.FormatNext(y1), this.FormatNext(x2), this.FormatNext(y2), this.FormatNext(x3), this.FormatNext(y3) });
					lastX = x3;
					lastY = y3;
					if (absolute.Length > relative.Length)
					{
						stringBuilder.Append(relative);
						lastCommand = 'c';
					}
					else
					{
						stringBuilder.Append(absolute);
						lastCommand = 'C';
					}
					break;
				default:
					break;
			}
			// The close flag is read from the last point consumed by this segment. It appends "z"
			// and resets lastCommand, so the next segment gets the full form.
			if ((types[index - 1] & 0x80) != 0)
			{
				stringBuilder.Append("z");
				lastCommand = 'z';
			}
		}
		return stringBuilder;
	}

	/// <summary>
	/// Rounds to steps of 1/precision. For example, with precision 100, 12.3456 becomes 1235 / 100
	/// = 12.35.
	/// </summary>
	private double RoundCoordinate(double value)
	{
		return Math.Round(value * (double)precision) / (double)precision;
	}

	/// <summary>
	/// Formats without any prefix, for the first number after a command.
	/// </summary>
	private string FormatFirst(double value)
	{
		return value.ToString(numberFormat);
	}

	/// <summary>
	/// Nonnegative values get the prefix returned by TextLineFormatCollection.b for code 18;
	/// negative values are written with no prefix.
	/// </summary>
	private string FormatNext(double value)
	{
		int num = 18;
		if (value >= 0.0)
		{
			return TextLineFormatCollection.b("", num) + value.ToString(numberFormat);
		}
		return value.ToString(numberFormat);
	}

	/// <summary>
	/// Returns the squared distance so it can be compared with the squared radii without a square
	/// root.
	/// </summary>
	private static float DistanceSquared(PointF first, PointF second)
	{
		float num = first.X - second.X;
		float num2 = first.Y - second.Y;
		return num * num + num2 * num2;
	}
}
