/*
 * Computes the on-screen rectangles of one series' stacked columns, drawing any error bars along
 * the way, and returns one entry for each visible, non-empty point. A chart whose category axis
 * sits on the left is handed to CollectChartRows instead. The value axis range fixes the pixel
 * baseline for zero. The category count, gap and overlap fix each bar's horizontal slot. Earlier
 * series in the same group are summed to place this series' segment on the stack, and each point's
 * clipped bounds also go to AddLabelBounds, which gathers label positions in labelBounds.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout2
{
	/// <summary>
	/// Each returned entry is an object[5]: series index, point index, clipped RectangleF, category
	/// axis, and whether the bar counts as above the baseline. The categories argument sets how
	/// many horizontal slots the plot width is divided into.
	/// </summary>
	internal static ArrayList BuildLayout(RenderContext2 context, ChartSeries3 series, Rectangle plotArea, int categories)
	{
		ChartModel2 chart = series.GetChart();
		// Only series of the stacked column type are counted, located and stacked here.
		ChartType_Chart chartType = ChartType_Chart.ColumnStacked;
		ChartBuilder builder = chart.GetBuilder();
		ChartGrouping group = series.GetGrouping();

		AxisScale categoryAxis;
		AxisScale valueAxis;
		int seriesCount;
		// Any grouping other than Primary takes the secondary axes and counts secondary series.
		if (group == ChartGrouping.Primary)
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			seriesCount = builder.CountSeries(ChartGrouping.Primary, chartType);
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			seriesCount = builder.CountSeries(ChartGrouping.Secondary, chartType);
		}

		if (categoryAxis.GetPosition() == AxisPosition.Left)
		{
			return CollectChartRows(context, series, plotArea);
		}

		// The baseline is the y of value zero. With a minimum of -10, a maximum of 30 and a height
		// of 400, zero sits 30/40 of the way down, 300 pixels below the top. A reversed axis
		// measures the same distance up from the bottom.
		float baseline;
		if (valueAxis.IsReversed())
		{
			baseline = plotArea.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
		}
		else
		{
			baseline = plotArea.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
		}

		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		ArrayList result = new ArrayList();

		// When values are plotted on tick marks, n categories span n-1 intervals, and a single
		// category is kept at one slot so the width division never divides by zero.
		int slotCount;
		if (categoryAxis.IsBetweenCategories() || chart.IsPlotBetweenCategories())
		{
			slotCount = categories;
		}
		else
		{
			slotCount = categories - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double categoryWidth = (double)plotArea.Width / (double)slotCount;
		float offset = 0f;
		IList stackedSeries = builder.GetSeries(group, new ChartType_Chart[] { chartType });
		int seriesIndex = builder.GetSeriesIndex(series, group, new ChartType_Chart[] { chartType });
		// A series not found among the stacked series of its group yields an empty list.
		if (seriesIndex == -1)
		{
			return result;
		}

		int seriesNumber = series.GetIndex();
		PointCollection points = series.GetPoints();
		ArrayList labelBounds = new ArrayList();
		// The mean is used only by standard-deviation error bars, which are drawn around it.
		double average = 0d;
		int averagedCount = 0;
		for (int i = 0; i < points.Count; i++)
		{
			DataPoint3 point = points.GetPoint(i);
			if (point != null && !point.IsEmpty() && !point.IsExcluded())
			{
				average += point.GetValue();
				averagedCount++;
			}
		}
		// Divides by the number of points that were summed, skipping empty and excluded points.
		// With no such points the average stays at zero.
		if (averagedCount > 0)
		{
			average /= averagedCount;
		}

		for (int index = 0; index < points.Count; index++)
		{
			DataPoint3 dataPoint = points.GetPoint(index);
			// For a 100-pixel category, two series, 100% overlap and 150% gap, the width is 100 /
			// (2 - 1 + 1.5) = 40 and the gap is 60. Every series then gets offset 0, so the
			// segments share one column starting 30 pixels into the category.
			float barWidth = (float)categoryWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
			float overlapWidth = barWidth * overlap;
			float gapSize = barWidth * gapWidth;
			// The offset moves the bar right by seriesIndex times the step within its category.
			offset = seriesIndex * (barWidth - overlapWidth);
			float left = (float)categoryWidth * index + gapSize / 2f + offset;
			// On-tick plotting centres each bar on its tick, so the slot start moves back by half
			// a category.
			if (!categoryAxis.IsBetweenCategories() && !chart.IsPlotBetweenCategories())
			{
				left -= (float)(categoryWidth / 2d);
			}
			// A reversed category axis mirrors the bar within the plot width.
			if (categoryAxis.IsReversed())
			{
				left = plotArea.X + plotArea.Width - left - barWidth;
			}
			else
			{
				left = plotArea.X + left;
			}

			ArrayList labelInfo = new ArrayList();
			if (dataPoint != null)
			{
				double value = dataPoint.GetValue();
				double stackedValue = value;
				// Positive values stack on the positive values of earlier series, and negative
				// ones on zero-or-negative values, so each sign grows its own stack away from the
				// baseline.
				if (value >= 0d)
				{
					for (int k = 0; k < seriesIndex; k++)
					{
						DataPoint3 other = ((ChartSeries3)stackedSeries[k]).GetPoints().GetPoint(index);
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
					for (int k = 0; k < seriesIndex; k++)
					{
						DataPoint3 other = ((ChartSeries3)stackedSeries[k]).GetPoints().GetPoint(index);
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

				// barHeight is this segment's own pixel length, while top starts as the distance
				// from the baseline to the far end of the stack up to and including this series.
				float barHeight = (float)Math.Abs(value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
				float top = (float)Math.Abs(stackedValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
				bool isFlat = barHeight == 0f;

				DataLabel4 errorBars = series.GetErrorBars();
				PointF anchor = new PointF(left + barWidth / 2f, baseline);
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBars != null)
				{
					// tickInterval is the pixel spacing between ticks, so a value divided by the
					// major unit and multiplied by it becomes pixels. With fewer than two ticks
					// every error bar length comes out zero.
					double tickInterval = valueAxis.TickValues.Count > 1 ? (double)plotArea.Height / (valueAxis.TickValues.Count - 1) : 0d;
					switch (errorBars.GetValueType())
					{
						case LabelPosition2.Custom:
						{
							double customValue = 0d;
							// A missing entry at this index gives zero, while a value that fails
							// to convert is logged and customValue keeps what it held before.
							try
							{
								if (errorBars.GetPlusValues().Count <= index)
								{
									customValue = 0d;
								}
								else
								{
									customValue = Convert.ToDouble(errorBars.GetPlusValues()[index]);
								}
							}
							catch (Exception ex)
							{
								ErrorLogger.Log(ex);
							}
							double plusSize = tickInterval * (customValue / valueAxis.GetMajorUnit());
							// The pixel length passes through text, and if that text fails to
							// parse, TryParse leaves the length at zero.
							float.TryParse(plusSize.ToString(), out plusLength);
							try
							{
								if (errorBars.GetMinusValues().Count <= index)
								{
									customValue = 0d;
								}
								else
								{
									customValue = Convert.ToDouble(errorBars.GetMinusValues()[index]);
								}
							}
							catch (Exception ex)
							{
								ErrorLogger.Log(ex);
							}
							double minusSize = tickInterval * (customValue / valueAxis.GetMajorUnit());
							float.TryParse(minusSize.ToString(), out minusLength);
							break;
						}
						case LabelPosition2.FixedValue:
						{
							double fixedSize = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
							float.TryParse(fixedSize.ToString(), out plusLength);
							minusLength = plusLength;
							break;
						}
						case LabelPosition2.Percentage:
						{
							double percentSize = tickInterval * (dataPoint.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100d));
							float.TryParse(percentSize.ToString(), out plusLength);
							minusLength = plusLength;
							break;
						}
						case LabelPosition2.StandardDeviation:
						{
							double deviationSize = tickInterval * errorBars.GetValue();
							float.TryParse(deviationSize.ToString(), out plusLength);
							minusLength = plusLength;
							// Standard-deviation bars are drawn at the series mean instead of at
							// the bar end, which is why they are excluded from the draw below.
							float averageY = baseline - (float)(average / (valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height);
							PointF averagePoint = new PointF(anchor.X, averageY);
							errorBars.Draw(averagePoint, plusLength, minusLength);
							break;
						}
						case LabelPosition2.StandardError:
						{
							if (plotArea.Height <= plotArea.Width)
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
					}

					// The anchor starts on the baseline and moves by the stack distance to the
					// outer end of the bar, upward for positive values on a non-reversed axis.
					if (errorBars.GetValueType() != LabelPosition2.StandardDeviation)
					{
						if (valueAxis.IsReversed())
						{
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
						errorBars.Draw(anchor, plusLength, minusLength);
					}
				}

				// top now becomes the rectangle's upper y. With the baseline of 300 from above, a
				// value of 10 stacked on 5 gives a distance of 150 and a height of 100, so the bar
				// spans y 150 to 250.
				if (valueAxis.IsReversed())
				{
					if (value < 0d)
					{
						top = baseline - top;
					}
					else
					{
						top = baseline + top - barHeight;
					}
				}
				else
				{
					if (value < 0d)
					{
						top = baseline + top - barHeight;
					}
					else
					{
						top = baseline - top;
					}
				}

				if (dataPoint.GetFormat().HasBorder())
				{
					barHeight--;
				}

				// Height gets one extra pixel, one fewer when the point has a border. Anything
				// above the plot is cut off, and the bottom is trimmed only when it overruns by
				// more than a pixel.
				RectangleF bounds = new RectangleF(left, top, barWidth, barHeight + 1f);
				if (bounds.Y < plotArea.Y)
				{
					bounds.Height -= plotArea.Y - bounds.Y;
					bounds.Y = plotArea.Y;
				}
				if (bounds.Bottom > plotArea.Bottom + 1)
				{
					bounds.Height -= bounds.Bottom - plotArea.Bottom;
				}

				if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right)
				{
					if (bounds.X < plotArea.X)
					{
						bounds.Width -= plotArea.X - bounds.X;
						bounds.X = plotArea.X;
					}
					else if (bounds.Right > plotArea.Right)
					{
						bounds.Width -= bounds.Right - plotArea.Right;
					}

					// A bar whose visible width is under about a third of its full width is
					// dropped with no entry and no label.
					if (bounds.Width + 1f >= (barWidth - 1f) / 3f)
					{
						// Zero-height bars skip ClipToPlotArea but still get an entry.
						if (!isFlat)
						{
							ClipToPlotArea(context, dataPoint, bounds, baseline, valueAxis, plotArea);
						}

						object[] entry = new object[5];
						bool isAbove;
						if (bounds.Y + bounds.Height / 2f < baseline)
						{
							isAbove = true;
						}
						else if (value != 0d)
						{
							isAbove = false;
						}
						else
						{
							isAbove = !valueAxis.IsReversed();
						}

						entry[0] = seriesNumber;
						entry[1] = index;
						entry[2] = bounds;
						entry[3] = categoryAxis;
						entry[4] = isAbove;
						// Empty points are left out of the result but can still supply label
						// bounds.
						if (!dataPoint.IsEmpty())
						{
							result.Add(entry);
						}
						if (series.ShowDataLabels())
						{
							labelInfo.Add(bounds);
							labelInfo.Add(isAbove);
						}
					}
				}
			}
			// AddLabelBounds runs for every point, with an empty labelInfo when the point is null,
			// the bar is dropped, or labels are off.
			AddLabelBounds(context, series, ref labelBounds, labelInfo);
		}
		return result;
	}
}
