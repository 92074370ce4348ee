/*
 * Lays out one series' bars in a stacked column chart and turns each visible bar into a label
 * entry. The series' axis group picks the category and value axes and the stacked series count.
 * Slot widths, bar widths and the zero baseline come from the plot area, and each point's bar is
 * stacked on the same-sign values of earlier series. Error bars are placed along the way. Each
 * rectangle is then clipped to the plot area and passed to ClipToBounds, and each point's label
 * row goes to ConnectSeriesLines.
 */
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
	/// <summary>
	/// Returns object[5] entries of series number, point index, clipped bounds, category axis and a
	/// label-above flag, one per non-empty point whose bar stays wide enough after clipping.
	/// </summary>
	internal static ArrayList BuildLabelRows(RenderContext3 context, ChartSeries2 series, Rectangle area, int categoryCount)
	{
		ChartModel chart = series.GetChart();
		ChartType_Chart chartType = ChartType_Chart.ColumnStacked;
		ChartBuilder builder = chart.GetBuilder();
		AxisGroup axisGroup = series.GetAxisGroup();
		AxisScale2 categoryAxis;
		AxisScale2 valueAxis;
		int stackCount;
		if (axisGroup != AxisGroup.Primary)
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			stackCount = builder.CountSeries(AxisGroup.Secondary, chartType);
		}
		else
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			stackCount = builder.CountSeries(AxisGroup.Primary, chartType);
		}
		// When the category axis crosses at the maximum, the whole layout is handed to
		// BuildChartLayout instead.
		if (categoryAxis.GetCrosses() == LabelPosition.Maximum)
		{
			return BuildChartLayout(context, series, area);
		}
		float baseline;
		if (valueAxis.IsReversed())
		{
			// The baseline is the pixel row of value zero: with maximum 100, minimum -50 and
			// height 300 it lies 200 pixels from the top edge, or from the bottom edge when the
			// axis is reversed.
			baseline = area.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.Height;
		}
		else
		{
			baseline = area.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.Height;
		}
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		ArrayList result = new ArrayList();
		// Bars between tick marks get one slot per category, while bars on tick marks get one slot
		// fewer, so 4 categories give 3 slots.
		int slotCount = (categoryAxis.IsCrossBetween() || chart.IsBetweenTickMarks()) ? categoryCount : (categoryCount - 1);
		// A single category on tick marks would give zero slots and a division by zero below.
		if (slotCount == 0)
		{
			slotCount = 1;
		}
		double slotWidth = (double)area.Width / (double)slotCount;
		float seriesOffset = 0f;
		IList stackedSeries = builder.GetSeries(axisGroup, new ChartType_Chart[1]
		{
			chartType
		});
		int seriesIndex = builder.GetSeriesIndex(series, axisGroup, new ChartType_Chart[1]
		{
			chartType
		});
		// A series that is not among the stacked-column series of its axis group produces no
		// entries.
		if (seriesIndex == -1)
		{
			return result;
		}
		int seriesNumber = series.GetIndex();
		DataPointCollection2 points = series.GetPoints();
		ArrayList labelRows = new ArrayList();
		double average = 0.0;
		int averagedCount = 0;
		for (int index = 0; index < points.Count; index++)
		{
			DataPoint point = points.GetPoint(index);
			if (point != null && !point.IsEmpty() && !point.IsHidden())
			{
				average += point.GetValue();
				averagedCount++;
			}
		}
		// Divides by the number of points that were summed, skipping empty and hidden points.
		// With no such points the average stays at zero.
		if (averagedCount > 0)
		{
			average /= averagedCount;
		}
		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			DataPoint current = points.GetPoint(pointIndex);
			// A slot holds stackCount bars less their overlaps plus one gap: slot 100, two series,
			// overlap 100 and gap width 150 give 100 / (2 - 1 + 1.5) = 40, leaving a 60-pixel gap
			// split across both sides.
			float barWidth = (float)slotWidth / (stackCount - overlap * (stackCount - 1) + gapWidth);
			float overlapWidth = barWidth * overlap;
			float gapOffset = barWidth * gapWidth;
			// seriesOffset is recomputed for every point from the series position, so the
			// horizontal offset stays the same in each category.
			seriesOffset = seriesIndex * (barWidth - overlapWidth);
			float left = (float)slotWidth * pointIndex + gapOffset / 2f + seriesOffset;
			if (!categoryAxis.IsCrossBetween() && !chart.IsBetweenTickMarks())
			{
				// On tick marks the bar shifts back half a slot so it is centred on its tick.
				left -= (float)(slotWidth / 2.0);
			}
			if (!categoryAxis.IsReversed())
			{
				left = area.X + left;
			}
			else
			{
				// A reversed category axis mirrors the position, and subtracting barWidth keeps
				// the left edge as the reference.
				left = area.X + area.Width - left - barWidth;
			}
			ArrayList labelRow = new ArrayList();
			if (current != null)
			{
				double value = current.GetValue();
				// stackTotal adds earlier series' same-sign values at this point, so a positive
				// bar sits on earlier positives and a negative one under earlier negatives; zeros
				// are grouped with negatives.
				double stackTotal = value;
				if (value >= 0.0)
				{
					for (int below = 0; below < seriesIndex; below++)
					{
						DataPoint other = ((ChartSeries2)stackedSeries[below]).GetPoints().GetPoint(pointIndex);
						if (other != null)
						{
							double otherValue = other.GetValue();
							if (otherValue > 0.0)
							{
								stackTotal += otherValue;
							}
						}
					}
				}
				else
				{
					for (int below = 0; below < seriesIndex; below++)
					{
						DataPoint other = ((ChartSeries2)stackedSeries[below]).GetPoints().GetPoint(pointIndex);
						if (other != null)
						{
							double otherValue = other.GetValue();
							if (otherValue <= 0.0)
							{
								stackTotal += otherValue;
							}
						}
					}
				}
				float barHeight = (float)Math.Abs(value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.Height;
				// top is the pixel distance from the baseline to the far end of the stack: values
				// 20 then 30 over a range of 150 and height 300 give the second bar height 60 and
				// top 100.
				float top = (float)Math.Abs(stackTotal) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.Height;
				bool isFlat = barHeight == 0f;
				SeriesFormat errorBars = series.GetErrorBars();
				PointF anchor = new PointF(left + barWidth / 2f, baseline);
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBars != null)
				{
					// tickInterval is the pixel height of one major unit, taken from the label
					// spacing; with fewer than two labels every error bar length is zero.
					double tickInterval = valueAxis.Labels.Count > 1 ? (double)area.Height / (valueAxis.Labels.Count - 1) : 0.0;
					switch (errorBars.GetValueType())
					{
					case TabStop.Custom:
					{
						double customValue = 0.0;
						try
						{
							customValue = (errorBars.GetPlusValues().Count <= pointIndex) ? 0.0 : Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]);
						}
						catch (Exception ex)
						{
							ErrorLogger.Log(ex);
						}
						// Custom, fixed and percentage amounts are in axis units, so dividing by
						// the major unit and scaling by tickInterval gives pixels.
						double plusHeight = tickInterval * (customValue / valueAxis.GetMajorUnit());
						float.TryParse(plusHeight.ToString(), out plusLength);
						try
						{
							customValue = (errorBars.GetMinusValues().Count <= pointIndex) ? 0.0 : Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
						}
						catch (Exception ex2)
						{
							ErrorLogger.Log(ex2);
						}
						double minusHeight = tickInterval * (customValue / valueAxis.GetMajorUnit());
						float.TryParse(minusHeight.ToString(), out minusLength);
						break;
					}
					case TabStop.FixedValue:
					{
						double fixedHeight = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
						float.TryParse(fixedHeight.ToString(), out plusLength);
						minusLength = plusLength;
						break;
					}
					case TabStop.Percentage:
					{
						double percentHeight = tickInterval * (current.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100.0));
						float.TryParse(percentHeight.ToString(), out plusLength);
						minusLength = plusLength;
						break;
					}
					case TabStop.StandardDeviation:
					{
						double deviationHeight = tickInterval * errorBars.GetValue();
						float.TryParse(deviationHeight.ToString(), out plusLength);
						minusLength = plusLength;
						// Standard deviation bars are centred on the series average rather than on
						// the bar and are set here, which is why the step after the switch skips
						// this type.
						float averageY = baseline - (float)(average / (valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.Height);
						PointF averageAnchor = new PointF(anchor.X, averageY);
						errorBars.SetBar(averageAnchor, plusLength, minusLength);
						break;
					}
					case TabStop.StandardError:
						// Standard error uses a fixed 1.2 tick intervals on wide or square areas
						// and 0.8 on tall ones.
						if (area.Height <= area.Width)
						{
							plusLength = (float)(tickInterval * 1.2);
						}
						else
						{
							plusLength = (float)(tickInterval * 0.8);
						}
						minusLength = plusLength;
						break;
					}
					// Other error bars anchor at the far end of the stack, on the side given by
					// the value's sign and flipped for a reversed value axis. Types the switch
					// does not handle keep both lengths at zero.
					if (errorBars.GetValueType() != TabStop.StandardDeviation)
					{
						if (valueAxis.IsReversed())
						{
							if (value < 0.0)
							{
								anchor.Y -= top;
							}
							else
							{
								anchor.Y += top;
							}
						}
						else if (value < 0.0)
						{
							anchor.Y += top;
						}
						else
						{
							anchor.Y -= top;
						}
						errorBars.SetBar(anchor, plusLength, minusLength);
					}
				}
				if (valueAxis.IsReversed())
				{
					top = (value < 0.0) ? (baseline - top) : (baseline + top - barHeight);
				}
				else
				{
					// top becomes the y of the bar's upper edge: baseline - 100 in the example
					// above, while a negative bar's upper edge is its far end minus its own
					// height.
					top = (value < 0.0) ? (baseline + top - barHeight) : (baseline - top);
				}
				if (current.GetBorder().IsVisible())
				{
					// With the +1 below, bordered bars keep their computed height and unbordered
					// ones gain one pixel.
					barHeight--;
				}
				RectangleF labelBounds = new RectangleF(left, top, barWidth, barHeight + 1f);
				// Parts above or below the plot area are cut off, with one pixel of tolerance at
				// the bottom.
				if (labelBounds.Y < area.Y)
				{
					labelBounds.Height -= area.Y - labelBounds.Y;
					labelBounds.Y = area.Y;
				}
				if (labelBounds.Bottom > area.Bottom + 1)
				{
					labelBounds.Height -= labelBounds.Bottom - area.Bottom;
				}
				// Bars wholly outside the area horizontally yield neither an entry nor a label row
				// item.
				if (labelBounds.Right >= area.X && labelBounds.Left <= area.Right)
				{
					if (labelBounds.X < area.X)
					{
						labelBounds.Width -= area.X - labelBounds.X;
						labelBounds.X = area.X;
					}
					else if (labelBounds.Right > area.Right)
					{
						labelBounds.Width -= labelBounds.Right - area.Right;
					}
					// A bar clipped below about a third of its full width is dropped: with
					// barWidth 40, width + 1 must reach 13.
					if (labelBounds.Width + 1f >= (barWidth - 1f) / 3f)
					{
						if (!isFlat)
						{
							ClipToBounds(context, current, labelBounds, baseline, valueAxis, area);
						}
						object[] entry = new object[5];
						bool labelAbove;
						// A zero value sits on the baseline, so its label goes above unless the
						// value axis is reversed.
						if (labelBounds.Y + labelBounds.Height / 2f < baseline)
						{
							labelAbove = true;
						}
						else if (value == 0.0)
						{
							labelAbove = !valueAxis.IsReversed();
						}
						else
						{
							labelAbove = false;
						}
						entry[0] = seriesNumber;
						entry[1] = pointIndex;
						entry[2] = labelBounds;
						entry[3] = categoryAxis;
						entry[4] = labelAbove;
						// Empty points still add bounds to the label row but get no result entry.
						if (!current.IsEmpty())
						{
							result.Add(entry);
						}
						if (series.HasDataLabels())
						{
							labelRow.Add(labelBounds);
							labelRow.Add(labelAbove);
						}
					}
				}
			}
			// Runs for every point, so null and dropped points pass an empty label row.
			ConnectSeriesLines(context, series, ref labelRows, labelRow);
		}
		return result;
	}
}
