/*
 * Lays out one series of a 100%-stacked line chart. Time-based category axes go to DrawLevels;
 * otherwise each category gets an x from its slot, and a y from the series' running stack sum as a
 * share of the absolute total across the stacked series. Other stacked series in the axis group
 * are visited only to give high-low lines and up/down bars their positions. Only the given series
 * gets RenderPath, drop lines, error bars and label entries. In 2D it then draws per-category
 * lines and bars and clips this series' points.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
	internal static ArrayList LayoutSeries(RenderContext2 context, DataSeries series, Rectangle bounds, float axisPosition, int categoryCount)
	{
		ChartModel chart = series.GetChart();
		TokenKind[] kinds = new TokenKind[] { TokenKind.LineStacked100, TokenKind.LineMarkersStacked100 };
		LegendPosition group = series.GetAxisGroup();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		// Secondary-group series measure against the secondary pair of axes; every other group
		// uses the primary pair.
		if (group != LegendPosition.Secondary)
		{
			categoryAxis = chart.GetCategoryAxis();
			valueAxis = chart.GetValueAxis();
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
		}
		if (categoryAxis.GetAxisType() == LabelPosition2.Time)
		{
			return DrawLevels(context, series, bounds, axisPosition);
		}
		float baseline = 0f;
		if (valueAxis.IsReversed())
		{
			// The baseline is where zero falls on the value axis: with max 100, min -100 and
			// height 200, it sits 100 pixels into the plot.
			baseline = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
		}
		else
		{
			baseline = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
		}
		SeriesCollection2 allSeries = chart.GetSeries();
		float gapWidth = series.GetGapWidth() / 100f;
		bool hasDropLines = series.HasDropLines();
		ArrowLineStyle dropLines = series.GetDropLines();
		ArrowLineStyle highLowLines = series.GetHighLowLines();
		Segment upBars = series.GetUpBars();
		Segment downBars = series.GetDownBars();
		ArrayList labels = new ArrayList();
		int slotCount = 0;
		int pointCount = categoryCount;
		// An axis maximum, when set, replaces the category count for spacing only; the point loop
		// still runs over categoryCount.
		if (categoryAxis.UseMaximum)
		{
			pointCount = (int)categoryAxis.GetMaximum();
		}
		// Between-category plotting gives each category a full slot; otherwise points sit on slot
		// edges, so n categories need n-1 slots. A single category is held at one slot so the
		// division below never uses zero.
		if (categoryAxis.IsCrossBetween() || chart.PlotsBetweenCategories())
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
		double slotWidth = (double)bounds.Width / (double)slotCount;
		ArrayList seriesPoints = new ArrayList();
		ArrayList clipPoints = new ArrayList();
		IList stackedSeries = allSeries.Filter(group, kinds);
		for (int s = 0; s < stackedSeries.Count; s++)
		{
			DataSeries current = (DataSeries)stackedSeries[s];
			// In 3D only this series is laid out. In 2D, other series are walked only when
			// high-low lines or up/down bars need their positions.
			if (chart.Is3D() && !current.Equals(series))
			{
				continue;
			}
			if (!series.HasUpDownBars() && !series.HasHighLowLines() && !current.Equals(series))
			{
				continue;
			}
			int stackIndex = allSeries.IndexOf(current, group, kinds);
			int seriesIndex = current.GetIndex();
			ArrayList points = new ArrayList();
			DataPointCollection dataPoints = current.GetPoints();
			for (int index = 0; index < categoryCount; index++)
			{
				DataPoint2 point = dataPoints.GetPoint(index);
				// A null entry keeps list positions aligned with category indexes for the high-low
				// and bar pass.
				if (point == null || point.IsBlank())
				{
					points.Add(null);
					if (current.Equals(series))
					{
						clipPoints.Add(null);
					}
					continue;
				}
				// With a slot width of 100 and index 2, x is 201 from the plot edge, or 251 when
				// centred in the slot.
				double x = (float)slotWidth * index + 1f;
				if (categoryAxis.IsCrossBetween() || chart.PlotsBetweenCategories())
				{
					x += (float)(slotWidth / 2d);
				}
				if (categoryAxis.IsReversed())
				{
					x = bounds.X + bounds.Width - x;
				}
				else
				{
					x = bounds.X + x;
				}
				double value = point.GetValue();
				double stackSum = value;
				double total = 0d;
				// Positive values stack on earlier positive values and negative ones on earlier
				// non-positive values, so each sign builds its own stack.
				if (value >= 0d)
				{
					for (int k = 0; k < stackIndex; k++)
					{
						DataPoint2 other = ((DataSeries)stackedSeries[k]).GetPoints().GetPoint(index);
						if (other != null)
						{
							double otherValue = other.GetValue();
							if (otherValue > 0d)
							{
								stackSum += otherValue;
							}
						}
					}
				}
				else
				{
					for (int k = 0; k < stackIndex; k++)
					{
						DataPoint2 other = ((DataSeries)stackedSeries[k]).GetPoints().GetPoint(index);
						if (other != null)
						{
							double otherValue = other.GetValue();
							if (otherValue <= 0d)
							{
								stackSum += otherValue;
							}
						}
					}
				}
				// The total spans every stacked series, including later ones, so shares add up to
				// 100 percent.
				for (int k = 0; k < stackedSeries.Count; k++)
				{
					DataPoint2 other = ((DataSeries)stackedSeries[k]).GetPoints().GetPoint(index);
					if (other != null)
					{
						total += Math.Abs(other.GetValue());
					}
				}
				float offset = 0f;
				if (total != 0d)
				{
					// With stackSum 30 and total 60 the share is 50 percent; on a range of 100 and
					// height 200 that gives an offset of 100 pixels. A zero total leaves the point
					// on the baseline.
					offset = (float)Math.Abs(stackSum) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
				}
				SeriesErrorBars errorBars = series.GetErrorBars();
				if (errorBars != null && errorBars.GetDirection() != FlagKind.Horizontal && current.Equals(series))
				{
					PointF origin = new PointF((float)x, baseline);
					double plus = 0d;
					double minus = 0d;
					switch (errorBars.GetValueType())
					{
						case LabelMode.Custom:
							plus = errorBars.GetPlusValues().Count > index ? errorBars.Evaluate(errorBars.GetPlusValues()[index]) : 0d;
							minus = errorBars.GetMinusValues().Count > index ? errorBars.Evaluate(errorBars.GetMinusValues()[index]) : 0d;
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
					// Error amounts are turned into percentages of the same total so they match
					// the scaled point.
					if (total != 0d)
					{
						minus = minus * 100d / total;
						plus = plus * 100d / total;
					}
					float plusLength = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
					float minusLength = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
					if (valueAxis.IsReversed())
					{
						if (value < 0d)
						{
							origin.Y -= offset;
						}
						else
						{
							origin.Y += offset;
						}
					}
					else if (value < 0d)
					{
						origin.Y += offset;
					}
					else
					{
						origin.Y -= offset;
					}
					errorBars.Draw(origin, plusLength, minusLength);
				}
				// Positive values move up from the baseline and negative ones down, reversed when
				// the value axis is reversed.
				float y;
				if (valueAxis.IsReversed())
				{
					y = value < 0d ? baseline - offset : baseline + offset;
				}
				else
				{
					y = value < 0d ? baseline + offset : baseline - offset;
				}
				PointF location = new PointF((float)x, y);
				points.Add(location);
				if (current.Equals(series))
				{
					if (hasDropLines)
					{
						dropLines.DrawLine((float)x, y, (float)x, axisPosition);
					}
					clipPoints.Add(location);
					labels.Add(new object[] { seriesIndex, index, location, categoryAxis });
				}
			}
			if (current.Equals(series))
			{
				RenderPath(context, current, points, bounds);
			}
			seriesPoints.Add(points);
		}
		if (!chart.Is3D())
		{
			for (int index = 0; index < categoryCount; index++)
			{
				bool hasHigh = false;
				bool hasLow = false;
				float high = 0f;
				float low = 0f;
				float x = 0f;
				bool hasFirst = false;
				bool hasLast = false;
				float first = 0f;
				float last = 0f;
				// high holds the largest pixel Y and low the smallest, so low is set only after a
				// second point exists. first comes from series 0 and last from the final series.
				// With a single series, hasLast stays false and no bar is drawn.
				for (int k = 0; k < seriesPoints.Count; k++)
				{
					ArrayList points = (ArrayList)seriesPoints[k];
					if (points.Count <= index || points[index] == null)
					{
						continue;
					}
					PointF location = (PointF)points[index];
					x = location.X;
					if (!hasHigh)
					{
						high = location.Y;
						hasHigh = true;
					}
					else if (!hasLow)
					{
						if (high < location.Y)
						{
							low = high;
							high = location.Y;
						}
						else
						{
							low = location.Y;
						}
						hasLow = true;
					}
					else
					{
						if (high < location.Y)
						{
							high = location.Y;
						}
						if (low > location.Y)
						{
							low = location.Y;
						}
					}
					if (k == 0)
					{
						first = location.Y;
						hasFirst = true;
					}
					else if (k == seriesPoints.Count - 1)
					{
						last = location.Y;
						hasLast = true;
					}
				}
				if (series.HasHighLowLines() && hasHigh && hasLow)
				{
					highLowLines.DrawLine(x, high, x, low);
				}
				if (series.HasUpDownBars() && hasFirst && hasLast)
				{
					// A gap width of 150 turns a slot of 100 into a bar of 100 / 2.5 = 40 pixels.
					int barWidth = (int)(slotWidth / (1f + gapWidth));
					RectangleF rect = default(RectangleF);
					// When the first series' pixel Y is not below the last one's, the bar spans
					// first to last and is drawn with downBars; otherwise it spans last to first
					// with upBars.
					if (first <= last)
					{
						rect.Width = barWidth;
						rect.Height = last - first;
						rect.X = x - rect.Width / 2f;
						rect.Y = first;
						ClipLabelRect(context, downBars, rect);
					}
					else
					{
						rect.Width = barWidth;
						rect.Height = first - last;
						rect.X = x - rect.Width / 2f;
						rect.Y = last;
						ClipLabelRect(context, upBars, rect);
					}
				}
			}
			// Clipping uses only this series' points, nulls included for blank categories.
			PointLayoutBuilder.ClipPoints(context, series, clipPoints, bounds);
		}
		return labels;
	}
}
