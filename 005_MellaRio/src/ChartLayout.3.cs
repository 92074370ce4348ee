/*
 * Draws a chart series as lines inside a clipped area. RenderPath splits the series' points into
 * runs, breaking where a position or data point is missing; smoothed series go to RenderPoints,
 * others to StrokePolyline, which also splits runs where the line format changes. StrokePolyline
 * drops near-duplicate points and cuts runs at turns sharper than 30 degrees, drawing pieces as
 * paths via StrokePoints or as single segments via the line's AddLine. Graphics state and
 * smoothing mode are restored at the end so clip and quality settings don't leak.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout
{
	internal static void RenderPath(RenderContext2 context, DataSeries series, ArrayList points, Rectangle bounds)
	{
		// Clip bounds are read before SetClip, so the test below uses the clip in force on entry;
		// points passing it at a tenth of their coordinates become null and act as gaps.
		GraphicsState state = context.Save();
		SmoothingMode smoothingMode = context.GetSmoothingMode();
		context.SetSmoothingMode(SmoothingMode.HighQuality);
		RectangleF clipBounds = context.GetClipBounds();
		context.SetClip(bounds);

		for (int i = 0; i < points.Count; i++)
		{
			if (points[i] == null)
				continue;

			PointF point = (PointF)points[i];
			if (IsInsideBounds(new PointF(point.X / 10f, point.Y / 10f), clipBounds))
				points[i] = null;
		}

		if (series.IsSmoothed())
		{
			if (points.Count > 1)
			{
				ArrayList segment = new ArrayList();
				for (int i = 0; i < points.Count; i++)
				{
					DataPoint2 dataPoint = series.GetPoints().GetPoint(i);
					// For radar kinds the last position takes data point 0, so the closing segment
					// follows the first point's settings.
					if (i == points.Count - 1 && (series.GetKind() == TokenKind.Radar || series.GetKind() == TokenKind.RadarMarkers))
						dataPoint = series.GetPoints().GetPoint(0);

					if (dataPoint == null)
					{
						if (segment.Count > 1)
							RenderPoints(context, series, segment, bounds);
						segment.Clear();
						continue;
					}

					// Hidden, blank or line-less points are skipped without ending the segment.
					if (dataPoint.IsHidden() || dataPoint.IsBlank() || dataPoint.HasNoLine())
						continue;

					if (points[i] == null)
					{
						if (segment.Count > 1)
							RenderPoints(context, series, segment, bounds);
						segment.Clear();
						continue;
					}

					segment.Add((PointF)points[i]);
				}

				if (segment.Count > 1)
					RenderPoints(context, series, segment, bounds);
			}
		}
		else if (points.Count > 1)
		{
			ArrayList line = new ArrayList();
			DataPoint2 lineFormat = null;

			for (int i = 0; i < points.Count; i++)
			{
				// Seeds the run with the first data point that isn't hidden, blank or line-less;
				// its format becomes lineFormat.
				DataPoint2 first = series.GetPoints().GetPoint(i);
				if (first != null && (first.IsHidden() || first.IsBlank() || first.HasNoLine()))
					continue;

				lineFormat = first;
				if (points[i] != null)
					line.Add(points[i]);
				break;
			}

			for (int i = 1; i < points.Count; i++)
			{
				object value = points[i];
				DataPoint2 current = series.GetPoints().GetPoint(i);
				if (i == points.Count - 1 && (series.GetKind() == TokenKind.Radar || series.GetKind() == TokenKind.RadarMarkers))
					current = series.GetPoints().GetPoint(0);

				if (current != null && (current.IsHidden() || current.IsBlank() || current.HasNoLine()))
					continue;

				if (current == null || value == null)
				{
					if (line.Count > 1)
						StrokePolyline(context, ToPointArray(line), lineFormat);
					line.Clear();
					lineFormat = current;
					continue;
				}

				// On a line style change the run is stroked and the next begins with its last
				// point, so the pieces meet; each run uses its last added point's format.
				if (line.Count > 1 && !lineFormat.GetLine().IsSameAs(current.GetLine()))
				{
					StrokePolyline(context, ToPointArray(line), lineFormat);
					lineFormat = current;
					PointF lastPoint = (PointF)line[line.Count - 1];
					line.Clear();
					line.Add(lastPoint);
					line.Add(value);
					continue;
				}

				line.Add(value);
				lineFormat = current;
			}

			if (line.Count > 1)
				StrokePolyline(context, ToPointArray(line), lineFormat);
		}

		context.SetSmoothingMode(smoothingMode);
		context.Restore(state);
	}

	#region Workaround_for_3_points_shape
	/// <summary>
	/// Law of cosines gives the angle at secondPoint in radians. Example: (0,0),(1,0),(2,0) has
	/// edges 1, 1, 2, cosine -1, angle pi; doubling back to (0,0) gives cosine 1, angle 0.
	/// Coincident points yield NaN.
	/// </summary>
	private static double AngleBetween(PointF firstPoint, PointF secondPoint, PointF thirdPoint)
	{
		Double edge1 = Math.Sqrt(Math.Pow(secondPoint.Y - firstPoint.Y, 2) + Math.Pow(secondPoint.X - firstPoint.X, 2));
		Double edge2 = Math.Sqrt(Math.Pow(thirdPoint.Y - secondPoint.Y, 2) + Math.Pow(thirdPoint.X - secondPoint.X, 2));
		Double edge3 = Math.Sqrt(Math.Pow(thirdPoint.Y - firstPoint.Y, 2) + Math.Pow(thirdPoint.X - firstPoint.X, 2));
		Double vallue = (Math.Pow(edge1, 2) + Math.Pow(edge2, 2) - Math.Pow(edge3, 2)) / (2 * edge1 * edge2);

		return Math.Acos(vallue);
	}

	private static void StrokePolyline(RenderContext2 context, PointF[] tempPoints, DataPoint2 dataPoint) 
	{
		// Callers pass at least two points; two become one segment.
		if (tempPoints.Length < 3)
		{
			dataPoint.GetLine().AddLine(tempPoints[0], tempPoints[1]);
			return;
		}

		RemoveEmptyPoints(ref tempPoints);

		ArrayList arrayPoints = new ArrayList();
		PointF startPoint = tempPoints[0];
		PointF secondPoint = tempPoints[1];
		arrayPoints.Add(startPoint);
		arrayPoints.Add(secondPoint);

		for (int i = 2; i < tempPoints.Length ; i++)
		{
			PointF nextPoint = tempPoints[i];

			Double angle = AngleBetween(startPoint, secondPoint, nextPoint);

			angle = angle * 180 / Math.PI;

			// Turns of 30 degrees or more extend the run; NaN also lands here because the test is
			// negated.
			if (!(angle < 30))
			{
				arrayPoints.Add(nextPoint);
				startPoint = secondPoint;
				secondPoint = nextPoint;
				continue;
			}


			// A sharper turn closes the run, draws the sharp segment alone, and restarts from its
			// two endpoints.
			StrokePoints(context, arrayPoints, dataPoint);

			dataPoint.GetLine().AddLine(secondPoint, nextPoint);

			startPoint = secondPoint;
			secondPoint = nextPoint;

			arrayPoints.Clear();
			arrayPoints.Add(startPoint);
			arrayPoints.Add(secondPoint);
		}

		if (arrayPoints.Count > 1)
			StrokePoints(context, arrayPoints, dataPoint);
	}

	private static void StrokePoints(RenderContext2 context, ArrayList arrayPoints, DataPoint2 dataPoint) 
	{
		if (arrayPoints.Count == 2)
		{
			PointF first = (PointF)arrayPoints[0];
			PointF second = (PointF)arrayPoints[1];
			dataPoint.GetLine().AddLine(first, second);
			return;
		}

		// Three or more points form one path drawn with a pen built from the line and path.
		GraphicsPath path = new GraphicsPath();
		PointF[] linePoints = ToPointArray(arrayPoints);
		path.AddLines(linePoints);
		Pen pen = dataPoint.GetLine().CreatePen(path);
		context.DrawPath(pen, path);
		pen.Dispose();
	}

	/// <summary>
	/// Removes in place each point within one unit on both axes of the previous survivor, stopping
	/// once two points remain.
	/// </summary>
	private static void RemoveCollinearPoints(ArrayList points)
	{
		PointF lastPoint = PointF.Empty;
		if (points.Count > 0)
		{
			lastPoint = (PointF)points[0];
		}

		for (int i = 1; i < points.Count; i++)
		{
			PointF point = (PointF)points[i];
			if (points.Count <= 2)
			{
				return;
			}

			if (Math.Abs(lastPoint.X - point.X) < 1f && Math.Abs(lastPoint.Y - point.Y) < 1f)
			{
				points.RemoveAt(i);
				i--;
				continue;
			}

			lastPoint = (PointF)points[i];
		}
	}

	private static void RemoveEmptyPoints(ref PointF[] points)
	{
		PointF lastPoint = PointF.Empty;
		if (points.Length > 0)
		{
			lastPoint = points[0];
		}

		// limit counts marked points; marking stops when two unmarked would remain. Example:
		// (10,10),(10.5,10.4),(20,10) yields (10,10),(20,10).
		int limit = 0;
		for (int i = 1; i < points.Length; i++)
		{
			PointF point = points[i];
			if (points.Length - limit <= 2)
			{
				break;
			}

			if (Math.Abs(lastPoint.X - point.X) < 1f && Math.Abs(lastPoint.Y - point.Y) < 1f)
			{
				points[i] = PointF.Empty;
				limit++;
				continue;
			}

			lastPoint = points[i];
		}

		if (limit <= 0)
		{
			return;
		}

		// Unmarked points are copied in order into a shorter array that replaces the caller's
		// through ref.
		PointF[] buffer = new PointF[points.Length - limit];
		int index = 0;
		for (int i = 0; i < points.Length; i++)
		{
			if (!points[i].IsEmpty)
			{
				buffer[index] = points[i];
				index++;
			}
		}
		points = buffer;
	}
	#endregion

	/// <summary>
	/// Every element must be a PointF; a null can't be unboxed.
	/// </summary>
	internal static PointF[] ToPointArray( IList points) {
		PointF[] tempPoint;

		tempPoint = new PointF[points.Count];
		
		for(int i = 0; i < points.Count; i++)
			tempPoint[i] = (PointF)points[i];

		return tempPoint;
	}
}
