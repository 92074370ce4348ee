/*
 * Lays out one series of a stacked bar chart whose bars run horizontally from the value axis's
 * zero line, one band per category stacked up the plot height. It picks the primary or secondary
 * axes from the series' axis group and stacks each value onto the same-sign values of the earlier
 * series in that group. Each kept bar becomes an object[4] entry of series index, point index,
 * RectangleF and a direction flag. As it goes, the method also places the series' data label and
 * passes each drawn bar to DrawRectangleConnector, which links consecutive bars with series lines.
 */
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	/// <summary>
	/// Returns an empty list when the series is not among the group's stacked bar series; a
	/// top-positioned category axis is handed entirely to ArrangeChartBars.
	/// </summary>
	internal static ArrayList CalculateDataPointLayout(RenderContext2 context, ChartModel2 chart, ChartSeries3 series, Rectangle bounds, int categoryCount)
	{
		ChartGrouping group = series.GetAxisGroup();
		ChartType_Chart chartType = ChartType_Chart.BarStacked;
		ChartBuilder builder = chart.GetChartBuilder();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		int barSeriesCount;
		if (group == ChartGrouping.Primary)
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			barSeriesCount = builder.CountSeries(ChartGrouping.Primary, chartType);
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			barSeriesCount = builder.CountSeries(ChartGrouping.Secondary, chartType);
		}

		// Pixel X of value zero: with min -50, max 100 and width 300 at X 0, the unreversed case
		// gives 300 - 100/150*300 = 100, and the reversed case gives 200.
		float zeroX;
		if (valueAxis.IsReversed())
		{
			zeroX = bounds.X + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
		}
		else
		{
			zeroX = bounds.Right - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
		}

		if (categoryAxis.GetPosition() == AxisPosition.Top)
		{
			return ArrangeChartBars(context, chart, series, bounds, zeroX);
		}

		double minimum = valueAxis.GetMinimum();
		double maximum = valueAxis.GetMaximum();
		// Overlap and gap width are stored as percentages, so 150 becomes 1.5.
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		ArrayList result = new ArrayList();

		// When bars sit on tick marks rather than between them, n categories span n-1 bands, kept
		// at least 1 so a single category still has a band.
		int bandCount;
		if (categoryAxis.IsBetweenCategories() || chart.IsAxisBetweenCategories())
		{
			bandCount = categoryCount;
		}
		else
		{
			bandCount = categoryCount - 1;
			if (bandCount == 0)
			{
				bandCount = 1;
			}
		}

		double bandHeight = (double)bounds.Height / (double)bandCount;
		IList stackedSeries = builder.GetSeriesList(group, new ChartType_Chart[] { chartType });
		int seriesPosition = builder.GetSeriesIndex(series, group, new ChartType_Chart[] { chartType });
		if (seriesPosition == -1)
		{
			return new ArrayList();
		}

		int seriesIndex = series.GetIndex();
		PointCollection points = series.GetPoints();
		ArrayList previousBar = new ArrayList();

		// Blank and null points add nothing to the sum but still count in the divisor; only the
		// Average label mode reads this value.
		double average = 0d;
		for (int k = 0; k < points.Count; k++)
		{
			DataPoint3 point = points.GetPoint(k);
			if (point != null && !point.IsBlank())
			{
				average += point.GetValue();
			}
		}
		average /= points.Count;

		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			DataPoint3 current = points.GetPoint(pointIndex);
			// Band height 60, two series, overlap 0 and gap 1.5 gives 60 / 3.5 ≈ 17.14 per bar, a
			// gap of 25.7 split across both sides, and series 1 shifted down 17.14.
			float barHeight = (float)bandHeight / (barSeriesCount - overlap * (barSeriesCount - 1) + gapWidth);
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			float offset = seriesPosition * (barHeight - overlapHeight);
			float top = (float)bandHeight * pointIndex + gapHeight / 2f + offset;
			// Centres the band on its tick when bars sit on tick marks.
			if (!categoryAxis.IsBetweenCategories() && !chart.IsAxisBetweenCategories())
			{
				top -= (float)(bandHeight / 2d);
			}
			// Offsets count downward from the top for a reversed category axis, otherwise upward
			// from the bottom, where barHeight is subtracted to reach the bar's top edge.
			if (categoryAxis.IsReversed())
			{
				top = bounds.Y + top;
			}
			else
			{
				top = bounds.Y + bounds.Height - top - barHeight;
			}

			ArrayList currentBar = new ArrayList();
			if (current != null)
			{
				double value = current.GetValue();
				double stackedValue = value;
				// Positive values stack on the earlier series' positive values and negative values
				// on their non-positive ones, so each sign builds its own stack away from zero.
				if (value >= 0d)
				{
					for (int k = 0; k < seriesPosition; k++)
					{
						DataPoint3 other = ((ChartSeries3)stackedSeries[k]).GetPoints().GetPoint(pointIndex);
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
					for (int k = 0; k < seriesPosition; k++)
					{
						DataPoint3 other = ((ChartSeries3)stackedSeries[k]).GetPoints().GetPoint(pointIndex);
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

				// barWidth is this point's own length and barX the distance from zero to the far
				// end of the stack: range 150, width 300, value 30 over an earlier 20 gives 60 and
				// 100.
				float valueRange = (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum());
				float barWidth = (float)Math.Abs(value) / valueRange * bounds.Width;
				float barX = (float)Math.Abs(stackedValue) / valueRange * bounds.Width;
				bool isEmpty = barWidth == 0f;

				DataLabel4 label = series.GetDataLabel();
				PointF labelPoint = new PointF(zeroX, top + barHeight / 2f);
				float labelWidth = 0f;
				float labelHeight = 0f;
				if (label != null)
				{
					float labelY = 0f;
					// Label sizes are measured in tick spacings across the plot height; with fewer
					// than two ticks every scaled size is 0.
					double tickInterval = valueAxis.Ticks.Count > 1 ? (double)bounds.Height / (valueAxis.Ticks.Count - 1) : 0d;
					switch (label.GetPosition())
					{
						// Sizes come from per-point lists; a missing index gives 0, and a failed
						// conversion is logged and leaves size at its previous value.
						case LabelPosition2.Custom:
						{
							double size = 0d;
							try
							{
								size = label.GetWidths().Count <= pointIndex ? 0d : Convert.ToDouble(label.GetWidths()[pointIndex]);
							}
							catch (Exception ex)
							{
								ErrorLogger.Log(ex);
							}
							double scaledWidth = tickInterval * (size / valueAxis.GetMajorUnit());
							// The double is converted through its string form, and a failed parse
							// leaves the size at 0.
							float.TryParse(scaledWidth.ToString(), out labelWidth);
							try
							{
								size = label.GetHeights().Count <= pointIndex ? 0d : Convert.ToDouble(label.GetHeights()[pointIndex]);
							}
							catch (Exception ex)
							{
								ErrorLogger.Log(ex);
							}
							double scaledHeight = tickInterval * (size / valueAxis.GetMajorUnit());
							float.TryParse(scaledHeight.ToString(), out labelHeight);
							break;
						}
						case LabelPosition2.Fixed:
						{
							double size = tickInterval * (label.GetSize() / valueAxis.GetMajorUnit());
							float.TryParse(size.ToString(), out labelWidth);
							labelHeight = labelWidth;
							break;
						}
						case LabelPosition2.Proportional:
						{
							double size = tickInterval * (current.GetValue() / valueAxis.GetMajorUnit() * (label.GetSize() / 100d));
							float.TryParse(size.ToString(), out labelWidth);
							labelHeight = labelWidth;
							break;
						}
						case LabelPosition2.Average:
						{
							double size = tickInterval * (average * label.GetSize() / valueAxis.GetMajorUnit());
							float.TryParse(size.ToString(), out labelWidth);
							labelHeight = labelWidth;
							// Average mode places the label at a Y derived from the series average
							// instead of the bar's middle.
							labelY = (float)(average / (maximum - minimum) * bounds.Height) - bounds.Y / points.Count;
							break;
						}
						// Auto mode uses a wider size for landscape bounds than for portrait ones;
						// label positions not listed here keep both sizes at 0.
						case LabelPosition2.Auto:
						{
							if (bounds.Height <= bounds.Width)
							{
								labelWidth = (float)(tickInterval * 1.2);
							}
							else
							{
								labelWidth = (float)(tickInterval * 0.8);
							}
							labelHeight = labelWidth;
							break;
						}
					}

					// The label anchor moves from zero to the far end of the stack, in the
					// direction set by the value's sign and the axis reversal.
					if (valueAxis.IsReversed())
					{
						if (value < 0d)
						{
							labelPoint.X += barX;
						}
						else
						{
							labelPoint.X -= barX;
						}
					}
					else
					{
						if (value < 0d)
						{
							labelPoint.X -= barX;
						}
						else
						{
							labelPoint.X += barX;
						}
					}

					if (label.GetPosition() == LabelPosition2.Average)
					{
						label.Place(new PointF(labelPoint.X, labelY), labelWidth, labelHeight);
					}
					else
					{
						label.Place(labelPoint, labelWidth, labelHeight);
					}
				}

				// Converts barX into the bar's left edge: unreversed with zeroX 100, the example
				// above spans 140 to 200.
				if (valueAxis.IsReversed())
				{
					barX = value >= 0d ? zeroX - barX : zeroX + barX - barWidth;
				}
				else
				{
					barX = value >= 0d ? zeroX + barX - barWidth : zeroX - barX;
				}

				RectangleF barBounds = new RectangleF(barX, top, barWidth, barHeight);
				// Clips the bar to the plot horizontally; the right edge tolerates one pixel of
				// overshoot.
				if (barBounds.X < bounds.X)
				{
					barBounds.Width -= bounds.X - barBounds.X;
					barBounds.X = (float)bounds.X;
				}
				if (barBounds.Right > bounds.Right + 1)
				{
					barBounds.Width -= barBounds.Right - bounds.Right;
				}

				// Bars lying wholly above or below the plot are dropped, and partly visible ones
				// are trimmed.
				if (barBounds.Bottom >= bounds.Y && barBounds.Y <= bounds.Bottom)
				{
					if (barBounds.Y < bounds.Y)
					{
						barBounds.Height -= bounds.Y - barBounds.Y;
						barBounds.Y = (float)bounds.Y;
					}
					else if (barBounds.Bottom > bounds.Bottom)
					{
						barBounds.Height -= barBounds.Bottom - bounds.Bottom;
					}

					// A trimmed bar is kept only if roughly a third of its height remains: with
					// barHeight 16, a height of 4 or more passes.
					if (barBounds.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isEmpty)
						{
							ShrinkLabelBounds(context, current, barBounds, zeroX, valueAxis);
						}

						object[] entry = new object[4];
						bool pointsRight;
						// The flag records which side of zero the bar lies on; a zero-value bar
						// takes it from the axis direction.
						if (barBounds.X + barBounds.Width / 2f < zeroX)
						{
							pointsRight = false;
						}
						else if (value != 0d)
						{
							pointsRight = true;
						}
						else
						{
							pointsRight = !valueAxis.IsReversed();
						}
						entry[0] = seriesIndex;
						entry[1] = pointIndex;
						entry[2] = barBounds;
						entry[3] = pointsRight;
						// Zero-width bars are left out of the result but can still anchor series
						// lines.
						if (!isEmpty)
						{
							result.Add(entry);
						}
						if (series.HasSeriesLines())
						{
							currentBar.Add(barBounds);
							currentBar.Add(pointsRight);
						}
					}
				}
			}

			// Runs for every point, so a null or dropped point leaves previousBar unchanged and
			// the next line bridges the gap.
			DrawRectangleConnector(context, series, ref previousBar, currentBar);
		}

		return result;
	}

	/// <summary>
	/// Each list holds a bar's bounds then its direction flag; previous is passed by ref so it can
	/// advance to the latest drawn bar.
	/// </summary>
	private static void DrawRectangleConnector(RenderContext2 context, ChartSeries3 series, ref ArrayList previous, ArrayList current)
	{
		if (previous.Count > 0 && current.Count > 0 && series.HasSeriesLines())
		{
			RectangleF previousBounds = (RectangleF)previous[0];
			bool previousRight = (bool)previous[1];
			RectangleF currentBounds = (RectangleF)current[0];
			bool currentRight = (bool)current[1];
			PointF start;
			PointF end;
			// The line joins the facing horizontal edges of the two bars, at the corner on each
			// bar's far side from zero.
			if (previousBounds.Y < currentBounds.Y)
			{
				start = previousRight ? new PointF(previousBounds.Right, previousBounds.Bottom) : new PointF(previousBounds.Left, previousBounds.Bottom);
				end = currentRight ? new PointF(currentBounds.Right, currentBounds.Top) : new PointF(currentBounds.Left, currentBounds.Top);
			}
			else
			{
				start = previousRight ? new PointF(previousBounds.Right, previousBounds.Top) : new PointF(previousBounds.Left, previousBounds.Top);
				end = currentRight ? new PointF(currentBounds.Right, currentBounds.Bottom) : new PointF(currentBounds.Left, currentBounds.Bottom);
			}
			series.GetSeriesLines().AddLine(start, end);
		}

		// Previous advances only to a bar that was actually recorded.
		if (current.Count > 0)
		{
			previous = current;
		}
	}
}
