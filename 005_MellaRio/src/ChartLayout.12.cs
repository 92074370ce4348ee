/*
 * Computes the rectangles and label records for one series of a percent-stacked column chart.
 * LayoutBars picks the primary or secondary axis pair from the series' axis group, derives the
 * zero line and a per-slot width from the axis scales, then walks the categories. For each
 * category it places the bar horizontally by the series' position among series of this type, and
 * vertically by its share of that category's absolute total. It adds error bars, clips the bar to
 * the plot bounds, passes it to RegisterBar and ClipBarsToBounds, and returns label arrays for
 * points whose labels are not hidden.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
	private static ArrayList LayoutBars(RenderContext2 context, DataSeries series, Rectangle bounds)
	{
		ChartModel chart = series.GetChart();
		LegendPosition group = series.GetAxisGroup();
		TokenKind barType = TokenKind.PercentStackedColumn;
		_ = chart.GetSeries().Count;
		SeriesCollection2 allSeries = chart.GetSeries();
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;

		AxisScale categoryAxis;
		AxisScale valueAxis;
		int groupCount;
		ArrayList categories;
		if (group != LegendPosition.Primary)
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			groupCount = allSeries.CountSeries(LegendPosition.Secondary, barType);
			categories = AxisLabelLayout.CollectDescendants(chart.GetSeries().GetSecondaryCategories(), chart.GetIsDate1904());
		}
		else
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			groupCount = allSeries.CountSeries(LegendPosition.Primary, barType);
			categories = AxisLabelLayout.CollectDescendants(chart.GetSeries().GetPrimaryCategories(), chart.GetIsDate1904());
		}

		float zeroLine = 0f;
		if (valueAxis.IsReversed())
		{
			// Distance from the maximum down to zero, as a fraction of the axis range, times the
			// plot height. For example, with axis 0..100, height 200 and Y 10, the unreversed zero
			// line is 10 + 200 = 210. A reversed axis measures the same distance up from the
			// bottom.
			zeroLine = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
		}
		else
		{
			zeroLine = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
		}

		valueAxis.GetMinimum();
		valueAxis.GetMaximum();
		ArrayList labels = new ArrayList();
		int categoryCount = categories.Count;
		AxisScale2 dateScale = categoryAxis.GetDateScale();
		int minimum = (int)categoryAxis.GetMinimum();
		int maximum = (int)categoryAxis.GetMaximum();

		int slotCount;
		if (categoryAxis.GetIsBetweenCategories() || chart.GetHasColumnSeries())
		{
			// Between-category placement, or a chart with column series, gets one slot more than
			// the date difference between the axis maximum and minimum.
			slotCount = LabelLayout2.DateDifference(dateScale, maximum, minimum, chart.GetIsDate1904()) + 1;
		}
		else
		{
			slotCount = LabelLayout2.DateDifference(dateScale, maximum, minimum, chart.GetIsDate1904());
			// On-tick placement can yield zero slots; forcing one keeps slotWidth from dividing by
			// zero.
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotWidth = (double)bounds.Width / (double)slotCount;
		ArrayList clipped = new ArrayList();
		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint2 point = series.GetPoints().GetItem(index);
			// A slot holds groupCount bars, each overlapping the next by the overlap fraction,
			// plus one gap measured in bar widths. With slotWidth 100, two series, overlap 0 and
			// gap 1.5, the bar width is 100 / 3.5 ≈ 28.6.
			float barWidth = (float)(slotWidth / (groupCount - overlap * (groupCount - 1) + gapWidth));
			float overlapWidth = barWidth * overlap;
			float gapSize = barWidth * gapWidth;
			int category = int.Parse(categories[index].ToString());
			category = LabelLayout2.ResolveDatePeriodStart(dateScale, category, chart.GetIsDate1904());
			int offset = LabelLayout2.DateDifference(dateScale, category, minimum, chart.GetIsDate1904());
			float start = (float)(slotWidth * offset);
			if (!categoryAxis.GetIsBetweenCategories() && !chart.GetHasColumnSeries())
			{
				// On-tick placement centres the slot on its tick by moving back half a slot.
				start -= (float)(slotWidth / 2d);
			}

			float left;
			if (!categoryAxis.IsReversed())
			{
				left = bounds.X + start + gapSize / 2f + 1f;
			}
			else
			{
				// The reversed axis mirrors from the right edge and subtracts barWidth, so left is
				// still the bar's left edge.
				left = bounds.X + bounds.Width - start - gapSize / 2f - barWidth - 1f;
			}

			IList stackSeries = allSeries.GetSeriesOfType(group, new TokenKind[] { barType });
			int seriesIndex = allSeries.IndexOfSeries(series, group, new TokenKind[] { barType });
			// A series not found among the series of this type returns the labels gathered so far.
			if (seriesIndex == -1)
			{
				return labels;
			}

			int seriesNumber = series.GetIndex();
			if (!categoryAxis.IsReversed())
			{
				left += seriesIndex * (barWidth - overlapWidth);
			}
			else
			{
				left -= seriesIndex * (barWidth - overlapWidth);
			}

			ArrayList barBounds = new ArrayList();
			if (point == null)
			{
				// A missing point still calls ClipBarsToBounds, passing an empty list.
				ClipBarsToBounds(context, series, ref clipped, barBounds);
				continue;
			}

			double value = point.GetValue();
			double stacked = value;
			double total = 0d;
			// A non-negative value stacks only on earlier positive values, and a negative one only
			// on earlier non-positive values, so the two stacks grow away from zero separately. If
			// the earlier series holds 30 and this one 20, stacked is 50.
			if (value >= 0d)
			{
				for (int i = 0; i < seriesIndex; i++)
				{
					DataPoint2 other = ((DataSeries)stackSeries[i]).GetPoints().GetItem(index);
					if (other != null)
					{
						double otherValue = other.GetValue();
						if (otherValue > 0d)
						{
							stacked += otherValue;
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < seriesIndex; i++)
				{
					DataPoint2 other = ((DataSeries)stackSeries[i]).GetPoints().GetItem(index);
					if (other != null)
					{
						double otherValue = other.GetValue();
						if (otherValue <= 0d)
						{
							stacked += otherValue;
						}
					}
				}
			}

			// The total is the sum of absolute values of every series of this type at this
			// category, this one included.
			for (int i = 0; i < stackSeries.Count; i++)
			{
				DataPoint2 other = ((DataSeries)stackSeries[i]).GetPoints().GetItem(index);
				if (other != null)
				{
					double otherValue = other.GetValue();
					total += Math.Abs(otherValue);
				}
			}

			if (total == 0d)
			{
				// A zero total skips the category, adding no bar or label.
				continue;
			}

			// Each value becomes a percentage of the total, then a fraction of the axis range
			// times the height. For value 20, total 50, axis 0..100 and height 200, height is 40%
			// → 80px, and top, from stacked 50, is 200px.
			float height = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
			float top = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
			bool empty = false;
			if (height == 0f)
			{
				empty = true;
			}

			SeriesErrorBars errorBars = series.GetErrorBars();
			if (errorBars != null && errorBars.GetDirection() != FlagKind.Horizontal)
			{
				PointF anchor = new PointF(left + barWidth / 2f, zeroLine);
				double plus = 0d;
				double minus = 0d;
				switch (errorBars.GetMode())
				{
				case LabelMode.Custom:
					plus = errorBars.GetPlusValues().Count > index ? errorBars.ToDouble(errorBars.GetPlusValues()[index]) : 0d;
					minus = errorBars.GetMinusValues().Count > index ? errorBars.ToDouble(errorBars.GetMinusValues()[index]) : 0d;
					break;
				case LabelMode.FixedValue:
					plus = errorBars.GetAmount();
					minus = plus;
					break;
				case LabelMode.Percentage:
					plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
					minus = plus;
					break;
				}

				// Error amounts are rescaled to percent of the total, the same units as the bar.
				minus = total != 0d ? minus * 100d / total : 0d;
				plus = total != 0d ? plus * 100d / total : 0d;
				float plusLength = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
				float minusLength = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
				if (valueAxis.IsReversed())
				{
					// The error bar anchors at the bar's centre, at the far end of the stacked
					// segment from the zero line.
					if (value < 0d)
					{
						anchor.Y -= top;
					}
					else
					{
						anchor.Y += top;
					}
				}
				else
				{
					if (value < 0d)
					{
						anchor.Y += top;
					}
					else
					{
						anchor.Y -= top;
					}
				}

				errorBars.AddErrorBar(anchor, plusLength, minusLength);
			}

			if (valueAxis.IsReversed())
			{
				// top changes here from a length into the y coordinate of the bar's upper edge.
				top = value < 0d ? zeroLine - top : zeroLine + top - height;
			}
			else
			{
				top = value < 0d ? zeroLine + top - height : zeroLine - top;
			}

			if (point.GetBorder().IsVisible())
			{
				height--;
			}

			RectangleF bar = new RectangleF(left, top, barWidth, height + 1f);
			// The unclipped rectangle is kept for the label record.
			RectangleF original = new RectangleF(bar.X, bar.Y, bar.Width, bar.Height);
			if (bar.Y < bounds.Y)
			{
				bar.Height -= bounds.Y - bar.Y;
				bar.Y = (float)bounds.Y;
			}

			if (bar.Bottom > bounds.Bottom + 1)
			{
				bar.Height -= bar.Bottom - bounds.Bottom;
			}

			// Only bars that overlap the bounds horizontally are trimmed and kept.
			if (bar.Right >= bounds.X && bar.Left <= bounds.Right)
			{
				if (bar.X < bounds.X)
				{
					bar.Width -= bounds.X - bar.X;
					bar.X = (float)bounds.X;
				}
				else if (bar.Right > bounds.Right)
				{
					bar.Width -= bar.Right - bounds.Right;
				}

				// Bars clipped to less than about a third of their width are dropped.
				if (bar.Width + 1f >= (barWidth - 1f) / 3f)
				{
					if (!empty)
					{
						RegisterBar(context, point, bar, zeroLine, valueAxis, bounds);
					}

					object[] label = new object[5];
					bool above;
					// A bar counts as above when its centre lies above the zero line. A zero value
					// follows the axis direction instead.
					if (bar.Y + bar.Height / 2f < zeroLine)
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

					// Label layout: series number, category index, unclipped rectangle, category
					// axis, above flag.
					label[0] = seriesNumber;
					label[1] = index;
					label[2] = original;
					label[3] = categoryAxis;
					label[4] = above;
					if (!point.IsLabelHidden())
					{
						labels.Add(label);
					}

					if (series.IsClipEnabled())
					{
						// Clip data is stored as pairs: the clipped rectangle, then its above
						// flag.
						barBounds.Add(bar);
						barBounds.Add(above);
					}
				}
			}

			ClipBarsToBounds(context, series, ref clipped, barBounds);
		}

		return labels;
	}
}
