/*
 * Draws one chart series as a line clipped to a rectangle. Points that fail a clip test are first
 * replaced by null in the caller's list. The remaining points are grouped into runs of consecutive
 * points, and a missing point always ends a run. Straight-line runs also break wherever the
 * per-point format changes. Smoothed runs go through DrawPathSegment and DrawCurveSegments. When
 * the series has point formats, drawing goes to DrawFlattenedCurve, which picks a pen per section;
 * the data indices in startIndex, endIndex and skippedIndices exist so those pens match the right
 * data points.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class LabelLayout
{
	internal static void DrawPathCommands(RenderContext5 context, DataSeries series, IList points, Pen pen, Rectangle bounds)
	{
		// The state is saved and the clip is replaced with bounds. Restore at the end undoes both,
		// so the caller's graphics settings are unchanged afterwards.
		GraphicsState graphicsState = context.Save();
		// The previous clip is read before SetClip, so the test below uses it, not bounds.
		RectangleF clip = context.GetClip();
		context.SetClip(bounds);
		// For stacked line kinds, empty, invalid or hidden data points stay in runs instead of
		// being skipped.
		bool keepEmptyPoints = false;
		if (series.GetAxisKind() == AxisKind.StackedLine || series.GetAxisKind() == AxisKind.StackedLineWithMarkers || series.GetAxisKind() == AxisKind.PercentStackedLine || series.GetAxisKind() == AxisKind.PercentStackedLineWithMarkers)
		{
			keepEmptyPoints = true;
		}
		for (int i = 0; i < points.Count; i++)
		{
			if (points[i] == null)
			{
				continue;
			}
			PointF point = (PointF)points[i];
			// Coordinates are divided by 10 before the test, so (5000, 300) is checked as (500,
			// 30). A point that tests outside is nulled in the caller's list and later breaks its
			// run.
			if (Painter.IsOutside(new PointF(point.X / 10f, point.Y / 10f), clip))
			{
				points[i] = null;
			}
		}
		if (series.IsSmooth())
		{
			if (points.Count > 1)
			{
				ArrayList segment = new ArrayList();
				int startIndex = 0;
				ArrayList skippedIndices = new ArrayList();
				for (int index = 0; index < points.Count; index++)
				{
					DataPoint2 dataPoint = series.GetDataPoints().GetPoint(index);
					// For radar charts, the last point takes data point 0's status because it
					// closes the loop.
					if (index == points.Count - 1 && (series.GetAxisKind() == AxisKind.Radar || series.GetAxisKind() == AxisKind.RadarWithMarkers))
					{
						dataPoint = series.GetDataPoints().GetPoint(0);
					}
					// A skipped point does not break the run. Its index is recorded so the
					// per-point pens can step over it.
					if (dataPoint != null && !keepEmptyPoints && (dataPoint.IsEmpty() || dataPoint.IsInvalid() || dataPoint.IsHidden()))
					{
						skippedIndices.Add(index);
						continue;
					}
					// A missing data point or a nulled screen point ends the run. A run of one
					// point is dropped without drawing.
					if (dataPoint == null || points[index] == null)
					{
						if (segment.Count > 1)
						{
							DrawPathSegment(context, pen, segment, bounds, startIndex, index, skippedIndices, series);
						}
						segment.Clear();
						skippedIndices.Clear();
						continue;
					}
					PointF point = (PointF)points[index];
					segment.Add(point);
					if (segment.Count == 1)
					{
						// startIndex is the data index of the run's first point.
						startIndex = index;
					}
				}
				if (segment.Count > 1)
				{
					DrawPathSegment(context, pen, segment, bounds, startIndex, points.Count - 1, skippedIndices, series);
				}
			}
		}
		else if (points.Count > 1)
		{
			ArrayList segment = new ArrayList();
			object first = points[0];
			// format holds the data point whose format styles the run being collected.
			DataPoint2 format = series.GetDataPoints().GetPoint(0);
			if (first != null)
			{
				segment.Add(first);
			}
			for (int index = 1; index < points.Count; index++)
			{
				object current = points[index];
				DataPoint2 dataPoint = series.GetDataPoints().GetPoint(index);
				if (index == points.Count - 1 && (series.GetAxisKind() == AxisKind.Radar || series.GetAxisKind() == AxisKind.RadarWithMarkers))
				{
					dataPoint = series.GetDataPoints().GetPoint(0);
				}
				if (dataPoint != null && !keepEmptyPoints && (dataPoint.IsEmpty() || dataPoint.IsInvalid() || dataPoint.IsHidden()))
				{
					continue;
				}
				if (dataPoint == null || current == null)
				{
					if (segment.Count > 1)
					{
						DrawSegmentsByAngle(context, ToPointArray(segment), format);
					}
					segment.Clear();
					format = dataPoint;
					continue;
				}
				// On a format change, the finished run is drawn in the old format. The new run
				// starts with the old run's last point, so the two lines meet.
				if (segment.Count > 1 && !format.GetFormat().IsEquivalentTo(dataPoint.GetFormat()))
				{
					DrawSegmentsByAngle(context, ToPointArray(segment), format);
					format = dataPoint;
					PointF lastPoint = (PointF)segment[segment.Count - 1];
					segment.Clear();
					segment.Add(lastPoint);
					segment.Add(current);
					continue;
				}
				if (current != null)
				{
					segment.Add(current);
				}
				format = dataPoint;
			}
			if (segment.Count > 1)
			{
				DrawSegmentsByAngle(context, ToPointArray(segment), format);
			}
		}
		context.Restore(graphicsState);
	}

	private static void DrawPathSegment(RenderContext5 context, Pen pen, IList points, Rectangle bounds, int startIndex, int endIndex, ArrayList skippedIndices, DataSeries series)
	{
		float tension = 0.3f;
		float curveTension = 0.5f;
		int minimumCount = 3;
		// Runs of one or two points are drawn directly with tension 0.5 and no splitting.
		if (points.Count < minimumCount)
		{
			PointF[] pathPoints = ToPointArray(points);
			if (series.HasPointFormats())
			{
				DrawFlattenedCurve(context, series.GetDataPoints(), pathPoints, curveTension, startIndex, endIndex, skippedIndices);
				return;
			}
			context.DrawCurve(pen, pathPoints, curveTension);
			return;
		}
		ArrayList segment = new ArrayList();
		bool wasInside = false;
		bool wasOutside = false;
		// endIndex follows the data index of each added point and jumps over skipped indices. With
		// data indices 4, 6, 7 and index 5 skipped, it goes 4, 6, 7.
		endIndex = startIndex;
		for (int index = 0; index < points.Count; index++)
		{
			PointF point = (PointF)points[index];
			segment.Add(point);
			if (segment.Count == 1)
			{
				startIndex = endIndex;
			}
			else
			{
				endIndex++;
				while (skippedIndices.Contains(endIndex))
				{
					endIndex++;
				}
			}
			if (segment.Count >= 3)
			{
				PointF firstPoint = (PointF)segment[segment.Count - 3];
				PointF middlePoint = (PointF)segment[segment.Count - 2];
				float slope = (point.Y - middlePoint.Y) / (point.X - middlePoint.X);
				float previousRise = middlePoint.Y - firstPoint.Y;
				float rise = point.Y - middlePoint.Y;
				// The bounds test is reached only on a steep jump. With (0,0), (10,1), (11,20):
				// slope = 19, previous rise = 1, rise = 19, ratio = 19. Both limits are met, so
				// the point is tested. A gentler point skips the test and leaves the flags
				// unchanged.
				if (Math.Abs(slope) < 2f || rise / previousRise < 8f)
				{
					continue;
				}
			}
			bool inside = Painter.IsOutside(point, bounds);
			if (!inside)
			{
				if (wasInside)
				{
					DrawCurveSegments(context, pen, ToPointArray(segment), tension, startIndex, endIndex, skippedIndices, series);
					segment.Clear();
					segment.Add(point);
					startIndex = endIndex;
					wasInside = false;
					wasOutside = false;
				}
			}
			else if (wasOutside)
			{
				// splitIndex is the position of the point before the current one.
				int splitIndex = segment.Count - 1 - 1;
				index++;
				// Following points that also pass IsOutside are absorbed without advancing
				// endIndex. The index-- below lets the loop's increment land on the first point
				// not absorbed.
				while (index < points.Count)
				{
					PointF nextPoint = (PointF)points[index];
					if (!Painter.IsOutside(nextPoint, bounds))
					{
						break;
					}
					segment.Add(nextPoint);
					index++;
				}
				index--;
				if (segment.Count == 2 || splitIndex == 0)
				{
					DrawCurveSegments(context, pen, ToPointArray(segment), tension, startIndex, endIndex, skippedIndices, series);
					segment.Clear();
					segment.Add(point);
					startIndex = endIndex;
					wasInside = false;
					wasOutside = false;
				}
				else if (segment.Count > 2)
				{
					// The head, up to splitIndex, uses tension 0.5. The tail starts at the same
					// point, so the two curves join.
					PointF[] headPoints = ToPointArrayRange(segment, 0, splitIndex);
					if (series.HasPointFormats())
					{
						DrawFlattenedCurve(context, series.GetDataPoints(), headPoints, curveTension, startIndex, startIndex + splitIndex, skippedIndices);
					}
					else
					{
						context.DrawCurve(pen, headPoints, curveTension);
					}
					DrawCurveSegments(context, pen, ToPointArrayRange(segment, splitIndex, segment.Count - 1), tension, startIndex + splitIndex, endIndex, skippedIndices, series);
					segment.Clear();
					segment.Add(point);
					startIndex = endIndex;
					wasInside = false;
					wasOutside = false;
				}
			}
			if (inside)
			{
				wasInside = true;
			}
			else
			{
				wasOutside = true;
			}
		}
		if (segment.Count <= 1)
		{
			return;
		}
		// A trailing run whose last flag was wasInside gets extent-scaled tension. Any other
		// trailing run gets 0.5.
		if (wasInside)
		{
			DrawCurveSegments(context, pen, ToPointArray(segment), tension, startIndex, endIndex, skippedIndices, series);
			return;
		}
		PointF[] remainingPoints = ToPointArray(segment);
		if (series.HasPointFormats())
		{
			DrawFlattenedCurve(context, series.GetDataPoints(), remainingPoints, curveTension, startIndex, endIndex, skippedIndices);
			return;
		}
		context.DrawCurve(pen, remainingPoints, curveTension);
	}

	private static void DrawCurveSegments(RenderContext5 context, Pen pen, PointF[] points, float tension, int startIndex, int endIndex, ArrayList skippedIndices, DataSeries series)
	{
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
		// The larger of ShapeLayoutHelper.ComputeDigitCount's two results decides the scaling. If
		// it returns 6, tension becomes 0.3 × 10^-2 = 0.003. Results of 4 or less keep 0.3.
		int widthDigits = ShapeLayoutHelper.ComputeDigitCount((double)(maxX - minX));
		int heightDigits = ShapeLayoutHelper.ComputeDigitCount((double)(maxY - minY));
		int digits = (widthDigits > heightDigits) ? widthDigits : heightDigits;
		if (digits > 4)
		{
			tension *= (float)Math.Pow(10.0, (double)(4 - digits));
		}
		if (series.HasPointFormats())
		{
			DrawFlattenedCurve(context, series.GetDataPoints(), points, tension, startIndex, endIndex, skippedIndices);
			return;
		}
		context.DrawCurve(pen, points, tension);
	}

	private static void DrawFlattenedCurve(RenderContext5 context, BeamGroup dataPoints, PointF[] points, float tension, int startIndex, int endIndex, ArrayList skippedIndices)
	{
		int segmentIndex = 0;
		// Section k uses the pen of the k-th data index after startIndex that is not skipped, in
		// range and not null. The whole array is passed with offset k and one section, so each
		// piece keeps its place in the full curve.
		for (int index = startIndex + 1; index <= endIndex; index++)
		{
			if (skippedIndices.Contains(index) || index >= dataPoints.Count)
			{
				continue;
			}
			DataPoint2 dataPoint = dataPoints.GetPoint(index);
			if (dataPoint == null)
			{
				continue;
			}
			Pen pen = Painter.GetPen(dataPoint.GetFormat());
			// Once every section of the array is drawn, later indices only advance the counter.
			if (segmentIndex < points.Length - 1)
			{
				context.DrawCurve(pen, points, segmentIndex, 1, tension);
			}
			segmentIndex++;
		}
	}

	private static PointF[] ToPointArray(IList points)
	{
		PointF[] array = new PointF[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			array[i] = (PointF)points[i];
		}
		return array;
	}

	private static PointF[] ToPointArrayRange(IList points, int startIndex, int endIndex)
	{
		// Both ends are inclusive, so range (0, 2) yields three points.
		PointF[] array = new PointF[endIndex - startIndex + 1];
		for (int i = startIndex; i <= endIndex; i++)
		{
			array[i - startIndex] = (PointF)points[i];
		}
		return array;
	}
}
