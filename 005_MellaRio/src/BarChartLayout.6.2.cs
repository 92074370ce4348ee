/*
 * Lays out stacked column bars for one series by turning each data point into a pixel rectangle
 * stacked on the same-category values of earlier stacked series on the same axis, then clipping,
 * drawing and recording it. BuildLayout also registers error bars and returns one entry per drawn,
 * non-blank bar. Each bar is handed to MergeSegments, which keeps the last drawn bar in a ref list
 * and draws a series line to the next one. Date category axes go to the three-argument BuildLayout
 * overload. InsertSorted keeps an ArrayList of PointF ordered by X.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial struct BarChartLayout
{
	/// <summary>
	/// Null entries are skipped in the ascending scan, and a new point goes before the first entry
	/// whose X is greater than or equal to its own, or at the end if there is none.
	/// </summary>
	private static void InsertSorted(PointF point, System.Collections.ArrayList points, bool ascending)
	{
		bool inserted = false;
		if (ascending)
		{
			for (int i = 0; i <= points.Count - 1; i++)
			{
				if (points[i] == null)
				{
					continue;
				}
				PointF current = (PointF)points[i];
				if (point.X <= current.X)
				{
					points.Insert(i, point);
					inserted = true;
					break;
				}
			}
			if (!inserted)
			{
				points.Add(point);
			}
			return;
		}
		// This branch scans from the end and places the point right after the first entry that is
		// null or has an X not greater than the point's.
		for (int i = points.Count - 1; i >= 0; i--)
		{
			if (points[i] == null || point.X >= ((PointF)points[i]).X)
			{
				if (i != points.Count - 1)
				{
					points.Insert(i + 1, point);
				}
				else
				{
					points.Add(point);
				}
				inserted = true;
				break;
			}
		}
		if (!inserted)
		{
			points.Insert(0, point);
		}
	}

	internal static System.Collections.ArrayList BuildLayout(RenderContext context, DataSeries2 series, System.Drawing.Rectangle bounds, int categoryCount)
	{
		ChartModel chart = series.GetChart();
		// The chart type is fixed, so the series count, the stack list and the position all cover
		// only stacked column series on this series' axis.
		ArgumentKind chartType = ArgumentKind.ColumnStacked;
		DataSeries seriesCollection = chart.GetSeriesCollection();
		AxisKind axisKind = series.GetAxisKind();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		int seriesCount;
		if (axisKind == AxisKind.Primary)
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			seriesCount = seriesCollection.CountSeries(AxisKind.Primary, chartType);
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			seriesCount = seriesCollection.CountSeries(AxisKind.Secondary, chartType);
		}
		if (categoryAxis.GetAlignMode() == AlignMode.Date)
		{
			return BuildLayout(context, series, bounds);
		}
		// For logarithmic axes only the axis limits go through Log10 before being used as the
		// value range.
		double maximum = valueAxis.IsLogarithmic() ? MathUtil2.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		double minimum = valueAxis.IsLogarithmic() ? MathUtil2.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		float baseline;
		// Baseline is the y of value zero. With max 100, min -50 and height 300 it lies 200 pixels
		// below the top, or 200 above the bottom when reversed.
		if (valueAxis.IsReversed())
		{
			baseline = bounds.Bottom - (float)maximum / (float)(maximum - minimum) * bounds.Height;
		}
		else
		{
			baseline = bounds.Y + (float)maximum / (float)(maximum - minimum) * bounds.Height;
		}
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		System.Collections.ArrayList arrayLists = new System.Collections.ArrayList();
		int slotCount;
		int count = categoryCount;
		if (categoryAxis.HasMaximum)
		{
			count = (int)categoryAxis.GetMaximum();
		}
		// On tick marks, 5 categories give 4 slots, and a single category still gets one slot so
		// the width is never divided by zero.
		if (categoryAxis.IsBetweenCategories() || chart.PlotsBetweenTickMarks())
		{
			slotCount = count;
		}
		else
		{
			slotCount = count - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)slotCount;
		System.Collections.IList stackedSeries = seriesCollection.GetSeries(axisKind, chartType);
		int seriesPosition = seriesCollection.IndexOfSeries(series, axisKind, chartType);
		// A series not found among the stacked series yields no bars.
		if (seriesPosition == -1)
		{
			return new System.Collections.ArrayList();
		}
		int seriesIndex = series.GetIndex();
		ItemCollection points = series.GetPoints();
		// Holds the last drawn bar as [RectangleF, bool above] for series lines.
		System.Collections.ArrayList previousSegment = new System.Collections.ArrayList();
		for (int i = 0; i < points.Count; i++)
		{
			DataPoint3 point = points.GetItem(i);
			// With slotWidth 120, two series, 100% overlap and 150% gap the divisor is 2 - 1 + 1.5
			// = 2.5, so barWidth is 48, the gap is 72 and the offset is 0.
			float barWidth = (float)slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
			float overlapWidth = barWidth * overlap;
			float gap = barWidth * gapWidth;
			float offset = seriesPosition * (barWidth - overlapWidth);
			float left = (float)slotWidth * i + gap / 2f + offset;
			// When plotting on tick marks the slot starts half a slot earlier so the bar centres
			// on its tick.
			if (!categoryAxis.IsBetweenCategories() && !chart.PlotsBetweenTickMarks())
			{
				left -= (float)(slotWidth / 2d);
			}
			if (categoryAxis.IsReversed())
			{
				left = bounds.X + bounds.Width - left - barWidth;
			}
			else
			{
				left = bounds.X + left;
			}
			System.Collections.ArrayList segment = new System.Collections.ArrayList();
			double value = point.GetValue();
			double stackedValue = value;
			// Positive values stack on the positive values of earlier series, and negative ones on
			// the non-positive ones, so each sign grows away from the baseline.
			if (value >= 0d)
			{
				for (int j = 0; j < seriesPosition; j++)
				{
					DataPoint3 below = ((DataSeries2)stackedSeries[j]).GetPoints().GetItem(i);
					if (below == null)
					{
						continue;
					}
					double belowValue = below.GetValue();
					if (belowValue > 0d)
					{
						stackedValue += belowValue;
					}
				}
			}
			else
			{
				for (int j = 0; j < seriesPosition; j++)
				{
					DataPoint3 below = ((DataSeries2)stackedSeries[j]).GetPoints().GetItem(i);
					if (below == null)
					{
						continue;
					}
					double belowValue = below.GetValue();
					if (belowValue <= 0d)
					{
						stackedValue += belowValue;
					}
				}
			}
			// Both are pixel distances from the baseline: with 30 below, value 20, range 150 and
			// height 300, height is 40 and barTop is 100.
			float height = (float)Math.Abs(value) / (float)(maximum - minimum) * bounds.Height;
			float barTop = (float)Math.Abs(stackedValue) / (float)(maximum - minimum) * bounds.Height;
			bool isEmpty = false;
			if (height == 0f)
			{
				isEmpty = true;
			}
			AxisScale2 errorBars = series.GetErrorBars();
			if (errorBars != null && errorBars.GetState() != ItemState.Hidden)
			{
				PointF anchor = new PointF(left + barWidth / 2f, baseline);
				double plus = 0d;
				double minus = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				// Custom reads per-point values and uses 0 past the end of either list. Percentage
				// scales the amount by this point's own absolute value.
				switch (errorBars.GetValueMode())
				{
					case LabelMode.Custom:
						plus = errorBars.GetPlusValues().Count > i ? errorBars.ToDouble(errorBars.GetPlusValues()[i]) : 0d;
						minus = errorBars.GetMinusValues().Count > i ? errorBars.ToDouble(errorBars.GetMinusValues()[i]) : 0d;
						break;
					case LabelMode.Fixed:
						plus = errorBars.GetAmount();
						minus = plus;
						break;
					case LabelMode.Percentage:
						plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
						minus = plus;
						break;
				}
				plusLength = (float)plus / (float)(maximum - minimum) * bounds.Height;
				minusLength = (float)minus / (float)(maximum - minimum) * bounds.Height;
				// The anchor moves to the far end of this stacked segment, on the side the value
				// grows toward.
				if (valueAxis.IsReversed())
				{
					if (value < 0d)
					{
						anchor.Y -= barTop;
					}
					else
					{
						anchor.Y += barTop;
					}
				}
				else if (value < 0d)
				{
					anchor.Y += barTop;
				}
				else
				{
					anchor.Y -= barTop;
				}
				errorBars.AddErrorBar(anchor, plusLength, minusLength);
			}
			// Turns the distance into a top y. In the example above a positive bar gets top =
			// baseline - 100, so its bottom sits at baseline - 60.
			if (valueAxis.IsReversed())
			{
				if (value < 0d)
				{
					barTop = baseline - barTop;
				}
				else
				{
					barTop = baseline + barTop - height;
				}
			}
			else if (value < 0d)
			{
				barTop = baseline + barTop - height;
			}
			else
			{
				barTop = baseline - barTop;
			}
			// With a visible border the final height equals the computed height; without one, it
			// is one pixel taller.
			if (point.GetBorder().IsVisible())
			{
				height--;
			}
			System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(left, barTop, barWidth, height + 1f);
			// Vertical clipping allows one pixel past the bottom before trimming.
			if (rectangleF.Y < bounds.Y)
			{
				rectangleF.Height -= bounds.Y - rectangleF.Y;
				rectangleF.Y = bounds.Y;
			}
			if (rectangleF.Bottom > bounds.Bottom + 1)
			{
				rectangleF.Height -= rectangleF.Bottom - bounds.Bottom;
			}
			// Bars fully outside horizontally are neither drawn nor recorded.
			if (rectangleF.Right >= bounds.X && rectangleF.Left <= bounds.Right)
			{
				if (rectangleF.X < bounds.X)
				{
					rectangleF.Width -= bounds.X - rectangleF.X;
					rectangleF.X = bounds.X;
				}
				else if (rectangleF.Right > bounds.Right)
				{
					rectangleF.Width -= rectangleF.Right - bounds.Right;
				}
				// Narrow clipped slivers are skipped: with barWidth 48 the remaining width must be
				// at least about 14.7.
				if (rectangleF.Width + 1f >= (barWidth - 1f) / 3f)
				{
					if (!isEmpty)
					{
						DrawAxisSegment(context, point, rectangleF, chart.GetPalette(series.GetColorScheme()).GetColor(seriesIndex), baseline, valueAxis);
					}
					bool above;
					// A zero-value bar counts as above unless the value axis is reversed.
					if (rectangleF.Y + rectangleF.Height / 2f < baseline)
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
					// Entry layout: series index, point index, rectangle, category axis and the
					// above flag.
					object[] entry = new object[5];
					entry[0] = seriesIndex;
					entry[1] = i;
					entry[2] = rectangleF;
					entry[3] = categoryAxis;
					entry[4] = above;
					// Blank points still feed series lines but are not returned.
					if (!point.IsBlank())
					{
						arrayLists.Add(entry);
					}
					if (series.HasSeriesLines())
					{
						segment.Add(rectangleF);
						segment.Add(above);
					}
				}
			}
			// Called for every point, so skipped bars leave an empty segment.
			MergeSegments(context, series, ref previousSegment, segment);
		}
		return arrayLists;
	}

	private static void MergeSegments(RenderContext context, DataSeries2 series, ref System.Collections.ArrayList previous, System.Collections.ArrayList current)
	{
		// A line needs both a previous and a current bar.
		if (previous.Count > 0 && current.Count > 0 && series.HasSeriesLines())
		{
			System.Drawing.RectangleF rectangleF = (System.Drawing.RectangleF)previous[0];
			bool previousAbove = (bool)previous[1];
			System.Drawing.RectangleF rectangleF1 = (System.Drawing.RectangleF)current[0];
			bool currentAbove = (bool)current[1];
			PointF start;
			PointF end;
			// If the previous bar is to the left, the line runs from its right edge to the current
			// bar's left edge; otherwise, as on a reversed axis, the edges swap. Each end uses the
			// top for bars above the baseline and the bottom otherwise.
			if (rectangleF.X < rectangleF1.X)
			{
				start = previousAbove ? new PointF(rectangleF.Right, rectangleF.Top) : new PointF(rectangleF.Right, rectangleF.Bottom);
				end = currentAbove ? new PointF(rectangleF1.Left, rectangleF1.Top) : new PointF(rectangleF1.Left, rectangleF1.Bottom);
			}
			else
			{
				start = previousAbove ? new PointF(rectangleF.Left, rectangleF.Top) : new PointF(rectangleF.Left, rectangleF.Bottom);
				end = currentAbove ? new PointF(rectangleF1.Right, rectangleF1.Top) : new PointF(rectangleF1.Right, rectangleF1.Bottom);
			}
			GraphicsHelper.DrawLine(context, start, end, series.GetSeriesLinesFormat());
		}
		// An empty current list keeps the earlier bar, so the line bridges over skipped bars.
		if (current.Count > 0)
		{
			previous = current;
		}
	}
}
