/*
 * Strokes a chart series' projected points as one or more polylines within a clip rectangle,
 * splitting the line wherever a data point or its position is missing. DrawSmoothedPath picks one
 * of two paths based on series.BreaksAtGaps. In the first, it groups consecutive points that share
 * a line format and hands each run to StrokePoints; in the second, it gathers runs between gaps
 * and passes them to DrawSegments. StrokePoints drops points within one unit of the last kept
 * point, then cuts each run at turns sharper than 30 degrees; StrokeSegment draws each piece as a
 * single path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal partial struct BarChartLayout
{
	internal static void DrawSmoothedPath(RenderContext context, DataSeries2 series, ArrayList points, Rectangle bounds)
	{
		// Smoothing mode and graphics state are put back at the end in reverse order, so callers
		// see the context unchanged.
		GraphicsState state = context.Save();
		SmoothingMode smoothingMode = context.GetSmoothingMode();
		context.SetSmoothingMode(SmoothingMode.HighQuality);
		RectangleF clipBounds = context.GetClipBounds();
		context.SetClip(bounds);
		for (int i = 0; i < points.Count; i++)
		{
			if (points[i] == null)
			{
				continue;
			}
			PointF point = (PointF)points[i];
			// Positions for which IsInBounds returns true, tested at one tenth of their
			// coordinates against the clip bounds in effect before SetClip, become null and act as
			// gaps below.
			if (IsInBounds(new PointF(point.X / 10f, point.Y / 10f), clipBounds))
			{
				points[i] = null;
			}
		}
		if (!series.BreaksAtGaps())
		{
			if (points.Count > 1)
			{
				ArrayList line = new ArrayList();
				DataPoint2 lineStyle = null;
				for (int i = 0; i < points.Count; i++)
				{
					// Finds the first point that is not blank, hidden or invalid to seed the run
					// and its line style.
					DataPoint2 firstPoint = series.GetDataPoints().GetPoint(i);
					if (firstPoint != null && (firstPoint.IsBlank() || firstPoint.IsHidden() || firstPoint.IsInvalid()))
					{
						continue;
					}
					object start = points[i];
					lineStyle = firstPoint;
					if (start != null)
					{
						line.Add(start);
					}
					break;
				}
				for (int i = 1; i < points.Count; i++)
				{
					object current = points[i];
					DataPoint2 dataPoint = series.GetDataPoints().GetPoint(i);
					// For radar charts the last position takes point 0's style, so the closing
					// edge matches the start.
					if (i == points.Count - 1 && (series.GetChartType() == ElementKind2.Radar || series.GetChartType() == ElementKind2.RadarMarkers))
					{
						dataPoint = series.GetDataPoints().GetPoint(0);
					}
					if (dataPoint != null && (dataPoint.IsBlank() || dataPoint.IsHidden() || dataPoint.IsInvalid()))
					{
						continue;
					}
					// A missing data point or a nulled position ends the current run, which is
					// drawn only if it has at least two points.
					if (dataPoint == null || current == null)
					{
						if (line.Count > 1)
						{
							PointF[] linePoints = ToPointArray((IList)line);
							StrokePoints(context, linePoints, lineStyle);
						}
						line.Clear();
						lineStyle = dataPoint;
						continue;
					}
					// On a line-format change the run is drawn, then restarted from its last point
					// plus the current one, so the two styles meet without a visible break.
					if (line.Count > 1 && !lineStyle.GetLineFormat().IsSameAs(dataPoint.GetLineFormat()))
					{
						PointF[] linePoints = ToPointArray((IList)line);
						StrokePoints(context, linePoints, lineStyle);
						lineStyle = dataPoint;
						PointF lastPoint = (PointF)line[line.Count - 1];
						line.Clear();
						line.Add(lastPoint);
						line.Add(current);
						continue;
					}
					line.Add(current);
					lineStyle = dataPoint;
				}
				if (line.Count > 1)
				{
					PointF[] linePoints = ToPointArray((IList)line);
					StrokePoints(context, linePoints, lineStyle);
				}
			}
		}
		else if (points.Count > 1)
		{
			ArrayList segment = new ArrayList();
			for (int i = 0; i < points.Count; i++)
			{
				DataPoint2 dataPoint = series.GetDataPoints().GetPoint(i);
				if (i == points.Count - 1 && (series.GetChartType() == ElementKind2.Radar || series.GetChartType() == ElementKind2.RadarMarkers))
				{
					dataPoint = series.GetDataPoints().GetPoint(0);
				}
				if (dataPoint == null)
				{
					if (segment.Count > 1)
					{
						DrawSegments(context, series, segment, bounds);
					}
					segment.Clear();
				}
				else if (!dataPoint.IsBlank() && !dataPoint.IsHidden() && !dataPoint.IsInvalid())
				{
					if (points[i] == null)
					{
						if (segment.Count > 1)
						{
							DrawSegments(context, series, segment, bounds);
						}
						segment.Clear();
					}
					else
					{
						PointF point = (PointF)points[i];
						segment.Add(point);
					}
				}
			}
			if (segment.Count > 1)
			{
				DrawSegments(context, series, segment, bounds);
			}
		}
		context.SetSmoothingMode(smoothingMode);
		context.Restore(state);
	}

	/// <summary>
	/// Law of cosines gives the angle at vertex in radians. For (0,0),(1,0),(2,0): a=1, b=1, c=2,
	/// cos=(1+1-4)/2=-1, so the result is π. A zero-length side gives NaN.
	/// </summary>
	private static double AngleBetween(PointF first, PointF vertex, PointF last)
	{
		double sideA = Math.Sqrt(Math.Pow(vertex.Y - first.Y, 2.0) + Math.Pow(vertex.X - first.X, 2.0));
		double sideB = Math.Sqrt(Math.Pow(last.Y - vertex.Y, 2.0) + Math.Pow(last.X - vertex.X, 2.0));
		double sideC = Math.Sqrt(Math.Pow(last.Y - first.Y, 2.0) + Math.Pow(last.X - first.X, 2.0));
		double cosine = (Math.Pow(sideA, 2.0) + Math.Pow(sideB, 2.0) - Math.Pow(sideC, 2.0)) / (2.0 * sideA * sideB);
		return Math.Acos(cosine);
	}

	private static void StrokePoints(RenderContext context, PointF[] points, DataPoint2 dataPoint)
	{
		// Callers pass at least two points, so a two-point input is drawn as one straight line.
		if (points.Length < 3)
		{
			dataPoint.GetLineFormat().DrawLine(points[0], points[1]);
			return;
		}
		RemoveEmptyPoints(ref points);
		ArrayList segment = new ArrayList();
		PointF previous = points[0];
		PointF current = points[1];
		segment.Add(previous);
		segment.Add(current);
		for (int i = 2; i < points.Length; i++)
		{
			PointF next = points[i];
			double angle = AngleBetween(previous, current, next);
			angle = angle * 180.0 / Math.PI;
			// NaN from a zero-length side fails this test, so such a point stays in the run. For
			// (0,0),(10,0),(0,1), cos=200/201, about 5.7°, so the run is cut at (10,0).
			if (!(angle < 30.0))
			{
				segment.Add(next);
				previous = current;
				current = next;
				continue;
			}
			StrokeSegment(context, segment, dataPoint);
			// The edge into a sharp vertex is drawn on its own, and the next run starts at that
			// edge.
			dataPoint.GetLineFormat().DrawLine(current, next);
			previous = current;
			current = next;
			segment.Clear();
			segment.Add(previous);
			segment.Add(current);
		}
		if (segment.Count > 1)
		{
			StrokeSegment(context, segment, dataPoint);
		}
	}

	private static void StrokeSegment(RenderContext context, ArrayList points, DataPoint2 dataPoint)
	{
		if (points.Count == 2)
		{
			dataPoint.GetLineFormat().DrawLine((PointF)points[0], (PointF)points[1]);
			return;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] linePoints = ToPointArray((IList)points);
		graphicsPath.AddLines(linePoints);
		// The pen is built from the path itself and is disposed once the path is drawn.
		Pen pen = dataPoint.GetLineFormat().CreatePen(graphicsPath);
		context.DrawPath(pen, graphicsPath);
		pen.Dispose();
	}

	private static void RemoveCollinearPoints(ArrayList points)
	{
		PointF previous = PointF.Empty;
		if (points.Count > 0)
		{
			previous = (PointF)points[0];
		}
		for (int i = 1; i < points.Count; i++)
		{
			PointF current = (PointF)points[i];
			if (points.Count <= 2)
			{
				return;
			}
			// Drops points within one unit on both axes of the last kept point, stopping once only
			// two remain.
			if (Math.Abs(previous.X - current.X) < 1f && Math.Abs(previous.Y - current.Y) < 1f)
			{
				points.RemoveAt(i);
				i--;
			}
			else
			{
				previous = (PointF)points[i];
			}
		}
	}

	private static void RemoveEmptyPoints(ref PointF[] points)
	{
		PointF previous = PointF.Empty;
		if (points.Length > 0)
		{
			previous = points[0];
		}
		int removed = 0;
		for (int i = 1; i < points.Length; i++)
		{
			PointF current = points[i];
			// Stops early so at least two points survive. For (5,5),(5.4,5.3),(9,9), the middle
			// point is marked; the check then breaks, giving (5,5),(9,9).
			if (points.Length - removed <= 2)
			{
				break;
			}
			if (Math.Abs(previous.X - current.X) < 1f && Math.Abs(previous.Y - current.Y) < 1f)
			{
				// Marked points are set to PointF.Empty and then left out when the array is
				// compacted below.
				points[i] = PointF.Empty;
				removed++;
			}
			else
			{
				previous = points[i];
			}
		}
		if (removed > 0)
		{
			PointF[] result = new PointF[points.Length - removed];
			int count = 0;
			for (int i = 0; i < points.Length; i++)
			{
				if (!points[i].IsEmpty)
				{
					result[count] = points[i];
					count++;
				}
			}
			points = result;
		}
	}

	internal static PointF[] ToPointArray(IList points)
	{
		PointF[] array = new PointF[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			// Each element is unboxed, so every entry must be a non-null PointF.
			array[i] = (PointF)points[i];
		}
		return array;
	}
}
