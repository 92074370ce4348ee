/*
 * Draws chart series lines and markers with System.Drawing. DrawStrokedPath damps the curve
 * tension by how far the points spread, then draws either one curve or per-sample segments through
 * DrawPointLabels. DrawAngleFilteredPath first merges points that lie within a pixel of each
 * other. It then splits the polyline wherever the turn is sharper than 30 degrees, so sharp
 * corners are drawn as separate straight lines rather than one joined path. DrawVisiblePoints
 * draws the marker of each point that falls inside the plot area.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartRenderer2
{
	private static void DrawStrokedPath(RenderContext context, System.Drawing.Pen pen, PointF[] points, float tension, int startIndex, int endIndex, ArrayList excludedIndices, DataSeries series)
	{
		// The bounds stay zero when points is empty, so extent is 0 and tension is left unchanged.
		float minX = 0f;
		float maxX = 0f;
		float minY = 0f;
		float maxY = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			if (i == 0)
			{
				minX = points[i].X;
				maxX = minX;
				minY = points[i].Y;
				maxY = minY;
				continue;
			}
			if (points[i].X < minX)
			{
				minX = points[i].X;
			}
			if (points[i].X > maxX)
			{
				maxX = points[i].X;
			}
			if (points[i].Y < minY)
			{
				minY = points[i].Y;
			}
			if (points[i].Y > maxY)
			{
				maxY = points[i].Y;
			}
		}
		int width = MathHelper2.RoundToInt((double)(maxX - minX));
		int height = MathHelper2.RoundToInt((double)(maxY - minY));
		int extent = 0;
		if (width > height)
		{
			extent = width;
		}
		else
		{
			extent = height;
		}
		// Tension drops tenfold for each unit of extent above 4. An extent of 6 gives tension ×
		// 10^(4−6) = tension × 0.01.
		if (extent > 4)
		{
			tension *= (float)Math.Pow(10.0, (double)(4 - extent));
		}
		if (series.HasPointFormats())
		{
			DrawPointLabels(context, series.GetSamples(), points, tension, startIndex, endIndex, excludedIndices);
			return;
		}
		context.DrawCurve(pen, points, tension);
	}

	/// <summary>
	/// Draws each one-segment curve with the pen from its own sample's line format. The segment
	/// counter advances only for samples that are kept, so skipped, excluded or null samples do not
	/// consume a segment of points.
	/// </summary>
	private static void DrawPointLabels(RenderContext context, SampleCollection samples, PointF[] points, float tension, int startIndex, int endIndex, ArrayList excludedIndices)
	{
		int segment = 0;
		for (int i = startIndex + 1; i <= endIndex; i++)
		{
			if (excludedIndices.Contains(i))
			{
				continue;
			}
			if (i >= samples.Count)
			{
				continue;
			}
			DataPoint3 sample = samples.GetSample(i);
			if (sample == null)
			{
				continue;
			}
			Pen pen = PenFactory.CreatePen(sample.GetLineFormat());
			try
			{
				// Drawing segment n needs points n and n+1, so the last point cannot start a
				// segment.
				if (segment < points.Length - 1)
				{
					context.DrawCurve(pen, points, segment, 1, tension);
				}
				segment++;
			}
			finally
			{
				if (pen != null)
				{
					pen.Dispose();
				}
			}
		}
	}

	private static PointF[] ToPointArray(IList list)
	{
		PointF[] array = new PointF[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			array[i] = (PointF)list[i];
		}
		return array;
	}

	/// <summary>
	/// Both ends are inclusive: a start of 2 and an end of 4 copy three points.
	/// </summary>
	private static PointF[] ToPointRange(IList list, int startIndex, int endIndex)
	{
		PointF[] array = new PointF[endIndex - startIndex + 1];
		for (int i = startIndex; i <= endIndex; i++)
		{
			array[i - startIndex] = (PointF)list[i];
		}
		return array;
	}

	private static void DrawAngleFilteredPath(RenderContext context, PointF[] points, DataPoint3 point)
	{
		// This branch reads points[0] and points[1], so callers must pass at least two points.
		if (points.Length < 3)
		{
			PenFactory.DrawLine(context, points[0], points[1], point.GetLineFormat());
			return;
		}
		CompactPoints(ref points);
		ArrayList run = new ArrayList();
		PointF previous = points[0];
		PointF current = points[1];
		run.Add(previous);
		run.Add(current);
		for (int i = 2; i < points.Length; i++)
		{
			PointF next = points[i];
			double angle = ComputeAngle(previous, current, next);
			angle = angle * 180.0 / 3.141592653589793;
			// A straight continuation measures 180 degrees and a reversal measures near 0. Below
			// 30, the current run is flushed and the sharp segment is drawn on its own, so the
			// next run starts at that corner.
			if (angle < 30.0)
			{
				DrawPathLines(context, run, point);
				PenFactory.DrawLine(context, current, next, point.GetLineFormat());
				previous = current;
				current = next;
				run.Clear();
				run.Add(previous);
				run.Add(current);
			}
			else
			{
				run.Add(next);
				previous = current;
				current = next;
			}
		}
		if (run.Count > 1)
		{
			DrawPathLines(context, run, point);
		}
	}

	/// <summary>
	/// Applies the law of cosines to the triangle formed by the three points and returns the angle
	/// at vertex in radians. A zero-length side, or rounding that pushes the cosine outside [-1,
	/// 1], yields NaN, and the caller's &lt; 30 test is then false.
	/// </summary>
	private static double ComputeAngle(PointF first, PointF vertex, PointF last)
	{
		double sideA = Math.Sqrt(Math.Pow((double)(vertex.Y - first.Y), 2.0) + Math.Pow((double)(vertex.X - first.X), 2.0));
		double sideB = Math.Sqrt(Math.Pow((double)(last.Y - vertex.Y), 2.0) + Math.Pow((double)(last.X - vertex.X), 2.0));
		double sideC = Math.Sqrt(Math.Pow((double)(last.Y - first.Y), 2.0) + Math.Pow((double)(last.X - first.X), 2.0));
		double cosine = (Math.Pow(sideA, 2.0) + Math.Pow(sideB, 2.0) - Math.Pow(sideC, 2.0)) / (2.0 * sideA * sideB);
		return Math.Acos(cosine);
	}

	private static void DrawPathLines(RenderContext context, ArrayList points, DataPoint3 point)
	{
		if (points.Count == 2)
		{
			PenFactory.DrawLine(context, (PointF)points[0], (PointF)points[1], point.GetLineFormat());
			return;
		}
		// Runs of three or more points go into one path, so the pen joins them at the corners.
		GraphicsPath path = new GraphicsPath();
		PointF[] array = ToPointArray((IList)points);
		path.AddLines(array);
		Pen pen = PenFactory.CreatePen(point.GetLineFormat());
		using (pen)
		{
			context.DrawPath(pen, path);
		}
	}

	/// <summary>
	/// Works in place and compares each point with the last kept point, not the previous raw one,
	/// so a slow drift is thinned too. It stops removing points once only two remain.
	/// </summary>
	private static void RemoveDuplicatePoints(ArrayList points)
	{
		PointF last = PointF.Empty;
		if (points.Count > 0)
		{
			last = (PointF)points[0];
		}
		for (int i = 1; i < points.Count; i++)
		{
			PointF current = (PointF)points[i];
			if (points.Count <= 2)
			{
				return;
			}
			if (Math.Abs(last.X - current.X) < 1f && Math.Abs(last.Y - current.Y) < 1f)
			{
				points.RemoveAt(i);
				i--;
			}
			else
			{
				last = (PointF)points[i];
			}
		}
	}

	private static void CompactPoints(ref PointF[] points)
	{
		PointF last = PointF.Empty;
		if (points.Length > 0)
		{
			last = points[0];
		}
		int removed = 0;
		for (int i = 1; i < points.Length; i++)
		{
			PointF current = points[i];
			// Leaves at least two points so the caller can still draw a segment.
			if (points.Length - removed <= 2)
			{
				break;
			}
			if (Math.Abs(last.X - current.X) < 1f && Math.Abs(last.Y - current.Y) < 1f)
			{
				// The point is marked with PointF.Empty here and filtered out in the copy below.
				points[i] = PointF.Empty;
				removed++;
			}
			else
			{
				last = points[i];
			}
		}
		if (removed <= 0)
		{
			return;
		}
		PointF[] compacted = new PointF[points.Length - removed];
		int index = 0;
		for (int i = 0; i < points.Length; i++)
		{
			if (!points[i].IsEmpty)
			{
				compacted[index] = points[i];
				index++;
			}
		}
		points = compacted;
	}

	internal static void DrawVisiblePoints(RenderContext context, DataSeries series, IList points, Rectangle bounds)
	{
		// Inflating by one pixel keeps points that sit exactly on the border.
		bounds.Inflate(1, 1);
		for (int i = 0; i < points.Count; i++)
		{
			object item = points[i];
			if (item == null)
			{
				continue;
			}
			// Sample i is assumed to line up with point i in the list.
			DataPoint3 sample = series.GetSamples().GetSample(i);
			PointF location = (PointF)item;
			if (location.X < bounds.X || location.Y < bounds.Y || location.X > bounds.Right || location.Y > bounds.Bottom)
			{
				continue;
			}
			if (!sample.GetMarker().IsVisible())
			{
				continue;
			}
			CellDrawer.DrawMarker(context, location.X, location.Y, sample.GetMarker(), (float)sample.GetMarker().GetSize(), false);
		}
	}
}
