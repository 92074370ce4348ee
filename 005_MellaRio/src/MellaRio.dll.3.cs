/*
 * Computes and draws the bars of one bar-chart series and returns the label placement data for its
 * points. BuildBarLayout picks the primary or secondary axes, derives the zero baseline and slot
 * widths from the axis range, and offsets each bar by the series' position within its group. Each
 * bar's far edge is shifted by the same-sign values of earlier series at the same category. Bars
 * are clipped to the plot rectangle before drawing. DrawSeriesLine carries the last drawn bar from
 * one point to the next so series lines can join consecutive bars.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
	/// <summary>
	/// Inserts point into a list kept in ascending X order. Scanning from the start skips null
	/// entries and puts the point before the first entry with an equal or larger X. Scanning from
	/// the end puts it after the last entry with an equal or smaller X.
	/// </summary>
	private static void InsertPointSorted(PointF point, ArrayList points, bool fromStart)
	{
		bool inserted = false;
		if (fromStart)
		{
			for (int index = 0; index <= points.Count - 1; index++)
			{
				if (points[index] == null)
				{
					continue;
				}
				PointF current = (PointF)points[index];
				if (point.X <= current.X)
				{
					points.Insert(index, point);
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
		for (int index = points.Count - 1; index >= 0; index--)
		{
			if (points[index] != null)
			{
				PointF current = (PointF)points[index];
				if (!(point.X >= current.X))
				{
					continue;
				}
			}
			// A null entry also reaches this step, so the backward scan stops there and inserts
			// right after it.
			if (index != points.Count - 1)
			{
				points.Insert(index + 1, point);
			}
			else
			{
				points.Add(point);
			}
			inserted = true;
			break;
		}
		if (!inserted)
		{
			// Every non-null entry has a larger X, so the point becomes the first element.
			points.Insert(0, point);
		}
	}

	/// <summary>
	/// Each returned entry is an object[5] holding the color index, point index, clipped bar
	/// rectangle, category axis and an above-baseline flag. Blank points and bars too narrow to
	/// draw are left out.
	/// </summary>
	internal static ArrayList BuildBarLayout(RenderContext2 context, ChartModel3 series, Rectangle plotRect, int categoryCount)
	{
		ChartModel4 plotArea = series.GetPlotArea();
		TokenKind chartKind = TokenKind.Bar;
		SeriesCollection seriesCollection = plotArea.GetSeriesCollection();
		LegendPosition axisGroup = series.GetAxisGroup();
		ChartSeries2 categoryAxis;
		ChartSeries2 valueAxis;
		int seriesCount;
		if (axisGroup != LegendPosition.Primary)
		{
			categoryAxis = plotArea.GetSecondaryCategoryAxis();
			valueAxis = plotArea.GetSecondaryValueAxis();
			seriesCount = seriesCollection.CountSeries(LegendPosition.Secondary, chartKind);
		}
		else
		{
			categoryAxis = plotArea.GetPrimaryCategoryAxis();
			valueAxis = plotArea.GetPrimaryValueAxis();
			seriesCount = seriesCollection.CountSeries(LegendPosition.Primary, chartKind);
		}
		if (categoryAxis.GetAxisType() == LabelPosition2.Date)
		{
			// A date category axis is laid out by LayoutRows, and none of the steps below run.
			return LayoutRows(context, series, plotRect);
		}
		// The range is taken in log units when the axis is logarithmic, so every pixel scale below
		// is linear in those units.
		double maximum = valueAxis.IsLogarithmic() ? MathHelper.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		double minimum = valueAxis.IsLogarithmic() ? MathHelper.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		float baseline;
		if (valueAxis.IsReversed())
		{
			baseline = plotRect.Bottom - (float)maximum / (float)(maximum - minimum) * plotRect.Height;
		}
		else
		{
			// Baseline is the Y of value zero. With max 100, min -50 and a height of 300, it is
			// 100/150*300 = 200 pixels below the top.
			baseline = plotRect.Y + (float)maximum / (float)(maximum - minimum) * plotRect.Height;
		}
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		ArrayList labels = new ArrayList();
		int slotCount;
		int pointCount = categoryCount;
		if (categoryAxis.HasMaximum)
		{
			pointCount = (int)categoryAxis.GetMaximum();
		}
		// Bars between tick marks get one slot per category. Otherwise categories sit on ticks,
		// giving count-1 slots, with at least 1 slot.
		if (categoryAxis.IsBetweenTickMarks() || plotArea.IsBetweenCategories())
		{
			slotCount = pointCount;
		}
		else
		{
			slotCount = pointCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)plotRect.Width / (double)slotCount;
		float offset = 0f;
		IList groupSeries = seriesCollection.GetSeries(axisGroup, new TokenKind[] { chartKind });
		int seriesIndex = seriesCollection.IndexOf(series, axisGroup, new TokenKind[] { chartKind });
		if (seriesIndex == -1)
		{
			return new ArrayList();
		}
		int colorIndex = series.GetIndex();
		DataPointCollection2 points = series.GetPoints();
		ArrayList previousBar = new ArrayList();
		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			DataPoint3 point = points.GetAt(pointIndex);
			// With a slot of 100, two series, 0 overlap and a gap width of 150%, the bar is
			// 100/3.5 ≈ 28.6 wide, the gap is 42.9 and the second series is offset by 28.6.
			float barWidth = (float)slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
			float overlapWidth = barWidth * overlap;
			float gapSize = barWidth * gapWidth;
			offset = seriesIndex * (barWidth - overlapWidth);
			float barX = (float)slotWidth * pointIndex + gapSize / 2f + offset;
			if (!categoryAxis.IsBetweenTickMarks() && !plotArea.IsBetweenCategories())
			{
				// When categories sit on ticks, the slot is moved back half a width so it is
				// centered on the tick.
				barX -= (float)(slotWidth / 2d);
			}
			if (!categoryAxis.IsReversed())
			{
				barX = plotRect.X + barX;
			}
			else
			{
				// On a reversed category axis, X is mirrored inside the plot, and the bar width is
				// subtracted so the rectangle still starts at its left edge.
				barX = plotRect.X + plotRect.Width - barX - barWidth;
			}
			ArrayList currentBar = new ArrayList();
			double value = point.GetValue();
			double stackedValue = value;
			// Positive values stack only on earlier positive values, and negative values only on
			// earlier zero or negative ones. The result is the distance from the baseline to the
			// far end of this bar.
			if (value >= 0d)
			{
				for (int index = 0; index < seriesIndex; index++)
				{
					DataPoint3 other = ((ChartModel3)groupSeries[index]).GetPoints().GetAt(pointIndex);
					if (other != null)
					{
						double otherValue = other.GetValue();
						if (otherValue > 0d)
						{
							stackedValue += otherValue;
						}
					}
				}
			}
			else
			{
				for (int index = 0; index < seriesIndex; index++)
				{
					DataPoint3 other = ((ChartModel3)groupSeries[index]).GetPoints().GetAt(pointIndex);
					if (other != null)
					{
						double otherValue = other.GetValue();
						if (otherValue <= 0d)
						{
							stackedValue += otherValue;
						}
					}
				}
			}
			float barHeight = (float)Math.Abs(value) / (float)(maximum - minimum) * plotRect.Height;
			float barTop = (float)Math.Abs(stackedValue) / (float)(maximum - minimum) * plotRect.Height;
			bool isZeroHeight = false;
			if (barHeight == 0f)
			{
				isZeroHeight = true;
			}
			BarSeries errorBars = series.GetErrorBars();
			if (errorBars != null && errorBars.GetBarType() != FlagKind.None)
			{
				// Error bars hang from the far end of the stacked bar, which is barTop pixels from
				// the baseline, above or below it depending on sign and axis direction.
				PointF anchor = new PointF(barX + barWidth / 2f, baseline);
				double plus = 0d;
				double minus = 0d;
				switch (errorBars.GetValueType())
				{
				case LabelMode.Custom:
					plus = (errorBars.GetPlusValues().Count > pointIndex) ? errorBars.ConvertValue(errorBars.GetPlusValues()[pointIndex]) : 0d;
					minus = (errorBars.GetMinusValues().Count > pointIndex) ? errorBars.ConvertValue(errorBars.GetMinusValues()[pointIndex]) : 0d;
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
				float plusLength = (float)plus / (float)(maximum - minimum) * plotRect.Height;
				float minusLength = (float)minus / (float)(maximum - minimum) * plotRect.Height;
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
				errorBars.AddBar(anchor, plusLength, minusLength);
			}
			// Turns the stack distance into the bar's top Y. For a bar that grows downward, its
			// own height is subtracted, so the top is its near end at the stack's previous edge.
			if (valueAxis.IsReversed())
			{
				if (value < 0d)
				{
					barTop = baseline - barTop;
				}
				else
				{
					barTop = baseline + barTop - barHeight;
				}
			}
			else if (value < 0d)
			{
				barTop = baseline + barTop - barHeight;
			}
			else
			{
				barTop = baseline - barTop;
			}
			if (point.GetBorder().IsVisible())
			{
				// A visible border takes one pixel off the height, which the +1 below restores for
				// borderless bars.
				barHeight--;
			}
			RectangleF barRect = new RectangleF(barX, barTop, barWidth, barHeight + 1f);
			// The bar is clipped to the plot vertically, with one pixel of slack at the bottom.
			if (barRect.Y < plotRect.Y)
			{
				barRect.Height -= plotRect.Y - barRect.Y;
				barRect.Y = plotRect.Y;
			}
			if (barRect.Bottom > plotRect.Bottom + 1)
			{
				barRect.Height -= barRect.Bottom - plotRect.Bottom;
			}
			if (barRect.Right >= plotRect.X && barRect.Left <= plotRect.Right)
			{
				if (barRect.X < plotRect.X)
				{
					barRect.Width -= plotRect.X - barRect.X;
					barRect.X = plotRect.X;
				}
				else if (barRect.Right > plotRect.Right)
				{
					barRect.Width -= barRect.Right - plotRect.Right;
				}
				// A horizontally clipped bar is kept only if roughly a third or more of its width
				// remains.
				if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
				{
					// A zero-height bar is not drawn but still gets a label entry.
					if (!isZeroHeight)
					{
						DrawBarSegment(context, point, barRect, plotArea.GetPalette(series.GetColorScheme()).GetColor(colorIndex), baseline, valueAxis);
					}
					object[] labelInfo = new object[5];
					bool aboveBaseline;
					// Bars centered above the baseline count as above. A zero value is placed on
					// the side the axis direction points to.
					if (barRect.Y + barRect.Height / 2f < baseline)
					{
						aboveBaseline = true;
					}
					else if (value != 0d)
					{
						aboveBaseline = false;
					}
					else
					{
						aboveBaseline = !valueAxis.IsReversed();
					}
					labelInfo[0] = colorIndex;
					labelInfo[1] = pointIndex;
					labelInfo[2] = barRect;
					labelInfo[3] = categoryAxis;
					labelInfo[4] = aboveBaseline;
					if (!point.IsBlank())
					{
						labels.Add(labelInfo);
					}
					if (series.HasSeriesLines())
					{
						currentBar.Add(barRect);
						currentBar.Add(aboveBaseline);
					}
				}
			}
			// Runs for every point. When currentBar is empty, no line is drawn and the previous
			// bar is kept.
			DrawSeriesLine(context, series, ref previousBar, currentBar);
		}
		return labels;
	}

	/// <summary>
	/// Joins the facing edges of the previous and current bars. It uses the top corners for bars
	/// above the baseline and the bottom corners otherwise, and swaps sides when the current bar
	/// lies to the left.
	/// </summary>
	private static void DrawSeriesLine(RenderContext2 context, ChartModel3 series, ref ArrayList previousBar, ArrayList currentBar)
	{
		if (previousBar.Count > 0 && currentBar.Count > 0 && series.HasSeriesLines())
		{
			RectangleF previousRect = (RectangleF)previousBar[0];
			bool previousAbove = (bool)previousBar[1];
			RectangleF currentRect = (RectangleF)currentBar[0];
			bool currentAbove = (bool)currentBar[1];
			PointF start;
			PointF end;
			if (previousRect.X < currentRect.X)
			{
				start = previousAbove ? new PointF(previousRect.Right, previousRect.Top) : new PointF(previousRect.Right, previousRect.Bottom);
				end = currentAbove ? new PointF(currentRect.Left, currentRect.Top) : new PointF(currentRect.Left, currentRect.Bottom);
			}
			else
			{
				start = previousAbove ? new PointF(previousRect.Left, previousRect.Top) : new PointF(previousRect.Left, previousRect.Bottom);
				end = currentAbove ? new PointF(currentRect.Right, currentRect.Top) : new PointF(currentRect.Right, currentRect.Bottom);
			}
			LineRenderer.DrawLine(context, start, end, series.GetSeriesLineFormat());
		}
		if (currentBar.Count > 0)
		{
			// After a skipped point, the next line starts from the last bar that was drawn.
			previousBar = currentBar;
		}
	}
}
