/*
 * Lays out the bars of one data series inside a plot rectangle and returns one label record per
 * visible bar. ComputeBarLayout picks the primary or secondary axes from the series kind and
 * scales each value against the value-axis span. Each bar is stacked on the same-sign values of
 * the series listed before it, then clipped to the bounds. Along the way it records error-bar
 * positions and draws leader frames. ResolveEdges carries the last kept bar between loop
 * iterations through a by-ref list, so series lines join consecutive kept bars in point order.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout
{
	/// <summary>
	/// Each returned entry is an object[5] of colour index, point index, clipped RectangleF,
	/// category axis and an above-baseline flag. A custom axis crossing hands the work to
	/// LayoutPoints, and a series the scaler cannot find yields an empty list.
	/// </summary>
	internal static ArrayList ComputeBarLayout(RenderContext5 context, DataSeries series, Rectangle bounds, int categoryCount)
	{
		ChartData chartData = series.GetChartData();
		AxisKind axisKind = AxisKind.Value;
		AxisScaler scaler = chartData.GetScaler();
		_ = scaler.Count;
		SeriesKind seriesKind = series.GetSeriesKind();
		AxisRange categoryAxis;
		AxisRange valueAxis;
		int seriesCount;
		if (seriesKind == SeriesKind.Primary)
		{
			categoryAxis = chartData.GetPrimaryCategoryAxis();
			valueAxis = chartData.GetPrimaryValueAxis();
			seriesCount = scaler.CountSeries(SeriesKind.Primary, axisKind);
		}
		else
		{
			categoryAxis = chartData.GetSecondaryCategoryAxis();
			valueAxis = chartData.GetSecondaryValueAxis();
			seriesCount = scaler.CountSeries(SeriesKind.Unspecified2, axisKind);
		}
		if (categoryAxis.GetCrossMode() == AxisCrossMode.Custom)
		{
			return LayoutPoints(context, series, bounds);
		}
		// On a log axis only the limits pass through ToLog10 before the span is taken.
		double maximum = valueAxis.IsLogScale() ? ShapeLayoutHelper.ToLog10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		double minimum = valueAxis.IsLogScale() ? ShapeLayoutHelper.ToLog10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		float valueSpan = (float)(maximum - minimum);
		float baseline;
		if (valueAxis.IsReversed())
		{
			// The baseline is the Y of value zero: with max 100, min -50 and height 300, it sits
			// 200 pixels from the edge the maximum is drawn at.
			baseline = bounds.Bottom - (float)maximum / valueSpan * bounds.Height;
		}
		else
		{
			baseline = bounds.Y + (float)maximum / valueSpan * bounds.Height;
		}
		// Percent settings become fractions, so 50 becomes 0.5.
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		ArrayList labels = new ArrayList();
		int slotCount;
		if (categoryAxis.IsBetweenCategories() || chartData.HasCategorySlots())
		{
			slotCount = categoryCount;
		}
		else
		{
			// When categories sit on tick marks there is one slot fewer than categories, clamped
			// to 1 so a single category does not divide by zero.
			slotCount = categoryCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)slotCount;
		float stackOffset = 0f;
		IList stackedSeries = scaler.GetSeries(seriesKind, new AxisKind[] { axisKind });
		int stackIndex = scaler.IndexOfSeries(series, seriesKind, new AxisKind[] { axisKind });
		if (stackIndex == -1)
		{
			return new ArrayList();
		}
		int colorIndex = series.GetColorIndex();
		BeamGroup points = series.GetPoints();
		ArrayList previousEdges = new ArrayList();
		for (int index = 0; index < points.Count; index++)
		{
			DataPoint2 point = points.GetPoint(index);
			// With a slot width of 120, 3 series, no overlap and a gap of 1.5, the bar width is
			// 120/4.5 ≈ 26.7 and the gap space is 40, so the first bar starts 20 pixels into its
			// slot.
			float barWidth = (float)slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
			float overlapWidth = barWidth * overlap;
			float gapSpace = barWidth * gapWidth;
			// stackOffset is recomputed for every point from this series' stack index.
			stackOffset = stackIndex * (barWidth - overlapWidth);
			float left = (float)slotWidth * index + gapSpace / 2f + stackOffset;
			if (!categoryAxis.IsBetweenCategories() && !chartData.HasCategorySlots())
			{
				// Shifts the bar back half a slot so it centres on the tick mark instead of
				// between marks.
				left -= (float)(slotWidth / 2d);
			}
			if (categoryAxis.IsReversed())
			{
				// A reversed category axis mirrors the bar about the plot, and barWidth is
				// subtracted so its left edge stays the left.
				left = bounds.X + bounds.Width - left - barWidth;
			}
			else
			{
				left = bounds.X + left;
			}
			ArrayList edges = new ArrayList();
			double value = point.GetValue();
			double stackedValue = value;
			// Positive values stack only on earlier positive values, and others only on earlier
			// zero-or-negative ones. With earlier values 3, -2 and 5 and this value 4,
			// stackedValue is 12.
			if (value >= 0d)
			{
				for (int row = 0; row < stackIndex; row++)
				{
					DataPoint2 below = ((DataSeries)stackedSeries[row]).GetPoints().GetPoint(index);
					if (below != null)
					{
						double belowValue = below.GetValue();
						if (belowValue > 0d)
						{
							stackedValue += belowValue;
						}
					}
				}
			}
			else
			{
				for (int row = 0; row < stackIndex; row++)
				{
					DataPoint2 below = ((DataSeries)stackedSeries[row]).GetPoints().GetPoint(index);
					if (below != null)
					{
						double belowValue = below.GetValue();
						if (belowValue <= 0d)
						{
							stackedValue += belowValue;
						}
					}
				}
			}
			// barHeight is this point's own extent, while top is the distance from the baseline to
			// the far end of the whole stack.
			float barHeight = (float)Math.Abs(value) / valueSpan * bounds.Height;
			float top = (float)Math.Abs(stackedValue) / valueSpan * bounds.Height;
			bool isZero = false;
			if (barHeight == 0f)
			{
				isZero = true;
			}
			ValueSeries errorBars = series.GetErrorBars();
			PointF errorOrigin = new PointF(left + barWidth / 2f, baseline);
			if (errorBars != null)
			{
				double plusValue = 0d;
				double minusValue = 0d;
				// Custom lists supply per-point values, with 0 past the end and conversion errors
				// logged instead of thrown. Fixed values apply as given, and percentages scale by
				// the point's absolute value.
				switch (errorBars.GetValueType())
				{
				case Layout.Option0:
				{
					double custom = 0d;
					try
					{
						custom = errorBars.GetPlusValues().Count <= index ? 0d : Convert.ToDouble(errorBars.GetPlusValues()[index]);
					}
					catch (Exception ex)
					{
						ErrorLogger.Log(ex);
					}
					plusValue = custom;
					try
					{
						custom = errorBars.GetMinusValues().Count <= index ? 0d : Convert.ToDouble(errorBars.GetMinusValues()[index]);
					}
					catch (Exception ex)
					{
						ErrorLogger.Log(ex);
					}
					minusValue = custom;
					break;
				}
				case Layout.Option1:
					plusValue = errorBars.GetValue();
					minusValue = plusValue;
					break;
				case Layout.Option2:
					plusValue = errorBars.GetValue() * Math.Abs(value) / 100d;
					minusValue = plusValue;
					break;
				}
				float plusLength = (float)plusValue / valueSpan * bounds.Height;
				float minusLength = (float)minusValue / valueSpan * bounds.Height;
				// Moves the error-bar origin from the baseline to the stack's far end, in the
				// direction set by sign and axis reversal.
				if (valueAxis.IsReversed())
				{
					if (value < 0d)
					{
						errorOrigin.Y -= top;
					}
					else
					{
						errorOrigin.Y += top;
					}
				}
				else
				{
					if (value < 0d)
					{
						errorOrigin.Y += top;
					}
					else
					{
						errorOrigin.Y -= top;
					}
				}
				errorBars.AddPosition(errorOrigin, plusLength, minusLength);
			}
			if (valueAxis.IsReversed())
			{
				// Converts top from a distance into the rectangle's top Y coordinate.
				top = value < 0d ? baseline - top : baseline + top - barHeight;
			}
			else
			{
				top = value < 0d ? baseline + top - barHeight : baseline - top;
			}
			if (point.GetFormat().HasBorder())
			{
				// A bordered bar loses one pixel here, and the +1 below restores the unbordered
				// height.
				barHeight--;
			}
			RectangleF barBounds = new RectangleF(left, top, barWidth, barHeight + 1f);
			if (barBounds.Y < bounds.Y)
			{
				barBounds.Height -= bounds.Y - barBounds.Y;
				barBounds.Y = bounds.Y;
			}
			if (barBounds.Bottom > bounds.Bottom + 1)
			{
				barBounds.Height -= barBounds.Bottom - bounds.Bottom;
			}
			// A bar wholly outside the plot horizontally is skipped, yet ResolveEdges still runs
			// with an empty list, so the previous edge is kept.
			if (barBounds.Right >= bounds.X && barBounds.Left <= bounds.Right)
			{
				if (barBounds.X < bounds.X)
				{
					barBounds.Width -= bounds.X - barBounds.X;
					barBounds.X = bounds.X;
				}
				else if (barBounds.Right > bounds.Right)
				{
					barBounds.Width -= barBounds.Right - bounds.Right;
				}
				// Bars clipped below about a third of their width are dropped: a 31-pixel bar
				// needs a clipped width of at least 9.
				if (barBounds.Width + 1f >= (barWidth - 1f) / 3f)
				{
					if (!isZero)
					{
						DrawLeaderFrame(context, point, barBounds, chartData.GetColorScheme(series.GetOverlap()).GetColor(colorIndex), baseline, valueAxis);
					}
					object[] label = new object[5];
					bool above;
					// The label goes above when the bar's centre lies above the baseline; a zero
					// value follows the axis direction.
					if (barBounds.Y + barBounds.Height / 2f < baseline)
					{
						above = true;
					}
					else if (value == 0d)
					{
						above = !valueAxis.IsReversed();
					}
					else
					{
						above = false;
					}
					label[0] = colorIndex;
					label[1] = index;
					label[2] = barBounds;
					label[3] = categoryAxis;
					label[4] = above;
					if (!point.IsHidden())
					{
						labels.Add(label);
					}
					if (series.HasSeriesLines())
					{
						// Edges are stored as a bounds/above pair, the layout ResolveEdges reads.
						edges.Add(barBounds);
						edges.Add(above);
					}
				}
			}
			ResolveEdges(context, series, ref previousEdges, edges);
		}
		return labels;
	}

	/// <summary>
	/// Draws a series line between the facing edges of the previous and current bars, at the top
	/// for bars marked above and otherwise at the bottom.
	/// </summary>
	private static void ResolveEdges(RenderContext5 context, DataSeries series, ref ArrayList previous, ArrayList current)
	{
		if (previous.Count > 0 && current.Count > 0 && series.HasSeriesLines())
		{
			RectangleF previousBounds = (RectangleF)previous[0];
			bool previousAbove = (bool)previous[1];
			RectangleF currentBounds = (RectangleF)current[0];
			bool currentAbove = (bool)current[1];
			PointF start;
			PointF end;
			// The X comparison makes the line join the right edge of the earlier bar to the left
			// edge of the later one, or the mirror of that when the order is reversed.
			if (previousBounds.X < currentBounds.X)
			{
				start = previousAbove ? new PointF(previousBounds.Right, previousBounds.Top) : new PointF(previousBounds.Right, previousBounds.Bottom);
				end = currentAbove ? new PointF(currentBounds.Left, currentBounds.Top) : new PointF(currentBounds.Left, currentBounds.Bottom);
			}
			else
			{
				start = previousAbove ? new PointF(previousBounds.Left, previousBounds.Top) : new PointF(previousBounds.Left, previousBounds.Bottom);
				end = currentAbove ? new PointF(currentBounds.Right, currentBounds.Top) : new PointF(currentBounds.Right, currentBounds.Bottom);
			}
			Painter.DrawLine(context, start, end, series.GetSeriesLineFormat());
		}
		// Replacing only on non-empty input lets a line bridge over skipped bars.
		if (current.Count > 0)
		{
			previous = current;
		}
	}
}
