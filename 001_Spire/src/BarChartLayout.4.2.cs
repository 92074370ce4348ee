/*
 * Computes the rectangles of a stacked horizontal bar series: it reads the axes, category list and
 * series count of the series' grouping, divides the plot height into category slots and places one
 * bar per data point inside its slot. A bar's horizontal extent comes from adding earlier
 * same-sign values in the group to find its outer edge. Its data label is then placed with plus
 * and minus extents set by the label's position kind. Clipped bars that are tall enough and not
 * zero-width are returned as four-element entries, and connector rectangles for each point go to
 * DrawRectangleConnector, which keeps connectorPoints across iterations through ref.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	/// <summary>
	/// Lays out the bars of a stacked horizontal bar series.
	/// </summary>
	private static ArrayList ArrangeChartBars(RenderContext2 context, ChartModel2 chart, ChartSeries3 series, Rectangle bounds, float baseline)
	{
		// The grouping decides whether the primary or the secondary axes, series count and
		// category list are used.
		ChartGrouping grouping = series.GetGrouping();
		Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType = Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.BarStacked;
		ChartBuilder builder = chart.GetBuilder();

		AxisScale categoryAxis;
		AxisScale valueAxis;
		int seriesCount;
		ArrayList categories;
		if (grouping == ChartGrouping.Primary)
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			seriesCount = builder.CountSeries(ChartGrouping.Primary, chartType);
			categories = ChartLayoutHelper2.CollectDescendants(chart.GetBuilder().GetPrimaryCategories(), chart.IsDateAxis());
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			seriesCount = builder.CountSeries(ChartGrouping.Secondary, chartType);
			categories = ChartLayoutHelper2.CollectDescendants(chart.GetBuilder().GetSecondaryCategories(), chart.IsDateAxis());
		}

		double valueMin = valueAxis.GetMinimum();
		double valueMax = valueAxis.GetMaximum();
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		ArrayList result = new ArrayList();
		int categoryCount = categories.Count;
		SeriesRange range = categoryAxis.GetRange();
		int rangeMin = (int)categoryAxis.GetMinimum();
		int rangeMax = (int)categoryAxis.GetMaximum();

		int slotCount;
		// Between-categories axes get one extra slot, so 4 category steps give 5 slots.
		if (categoryAxis.IsBetweenCategories() || chart.IsBetweenCategories())
		{
			slotCount = AxisLabelLayout.CountCategorySteps(range, rangeMax, rangeMin, chart.IsDateAxis()) + 1;
		}
		else
		{
			slotCount = AxisLabelLayout.CountCategorySteps(range, rangeMax, rangeMin, chart.IsDateAxis());
			// Keeps slotHeight finite when the range spans no steps.
			if (slotCount == 0)
				slotCount = 1;
		}

		double slotHeight = (double)bounds.Height / (double)slotCount;
		ArrayList connectorPoints = new ArrayList();
		double average = 0d;
		int averagedCount = 0;
		// The mean of non-empty points is used only by the StandardDeviation label case.
		for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
		{
			DataPoint3 point = series.GetDataPoints().GetAt(pointIndex);
			if (point == null || point.IsEmpty())
				continue;
			average += point.GetValue();
			averagedCount++;
		}
		// Empty points are left out of both the sum and the divisor.
		if (averagedCount > 0)
		{
			average /= averagedCount;
		}

		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint3 current = series.GetDataPoints().GetAt(index);
			// With slotHeight 100, two series, overlap 1.0 and gapWidth 1.5, the divisor is 2 - 1
			// + 1.5 = 2.5, giving bars 40 high.
			float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			int category = int.Parse(categories[index].ToString());
			category = AxisLabelLayout.NormalizeCategory(range, category, chart.IsDateAxis());
			int step = AxisLabelLayout.CountCategorySteps(range, category, rangeMin, chart.IsDateAxis());
			float offset = (float)(slotHeight * step);
			// When bars sit on tick marks, the slot is shifted back half a slot so the bar is
			// centred on the tick.
			if (!categoryAxis.IsBetweenCategories() && !chart.IsBetweenCategories())
				offset -= (float)(slotHeight / 2d);

			float top;
			// A reversed category axis counts from the top edge; otherwise bars are laid out
			// upward from the bottom edge.
			if (categoryAxis.IsReversed())
				top = (float)(bounds.Y + offset + gapHeight / 2f);
			else
				top = bounds.Y + bounds.Height - barHeight - offset - gapHeight / 2f;

			IList groupSeries = builder.GetSeries(grouping, chartType);
			int seriesIndex = builder.IndexOfSeries(series, grouping, chartType);
			// If the series is not in its group, the whole result is discarded, not just this
			// point.
			if (seriesIndex == -1)
				return new ArrayList();

			int seriesOrder = series.GetIndex();
			// Each later series moves by barHeight minus the overlap; at 100% overlap the shift is
			// zero and all stacked series share one row.
			if (categoryAxis.IsReversed())
				top += seriesIndex * (barHeight - overlapHeight);
			else
				top -= seriesIndex * (barHeight - overlapHeight);

			ArrayList connectorRects = new ArrayList();
			if (current != null)
			{
				double value = current.GetValue();
				double stackedValue = value;
				// Positive values stack only on earlier positive values, and negative values only
				// on earlier non-positive ones: with earlier values 3 and -2 and a current 4,
				// stackedValue is 7.
				if (value >= 0d)
				{
					for (int below = 0; below < seriesIndex; below++)
					{
						DataPoint3 belowPoint = ((ChartSeries3)groupSeries[below]).GetDataPoints().GetAt(index);
						if (belowPoint == null)
							continue;
						double belowValue = belowPoint.GetValue();
						if (belowValue > 0d)
							stackedValue += belowValue;
					}
				}
				else
				{
					for (int below = 0; below < seriesIndex; below++)
					{
						DataPoint3 belowPoint = ((ChartSeries3)groupSeries[below]).GetDataPoints().GetAt(index);
						if (belowPoint == null)
							continue;
						double belowValue = belowPoint.GetValue();
						if (belowValue <= 0d)
							stackedValue += belowValue;
					}
				}

				float valueSpan = (float)(valueMax - valueMin);
				// With a span of 10, a width of 200, a value of 4 and a stackedValue of 7,
				// barWidth is 80 and barLeft, the distance to the outer end, is 140.
				float barWidth = (float)Math.Abs(value) / valueSpan * bounds.Width;
				float barLeft = (float)Math.Abs(stackedValue) / valueSpan * bounds.Width;
				bool isZeroWidth = barWidth == 0f;

				DataLabel4 label = series.GetDataLabel();
				PointF anchor = new PointF(baseline, top + barHeight / 2f);
				float plus = 0f;
				float minus = 0f;
				if (label != null)
				{
					LabelPosition2 kind = label.GetPosition();
					float labelY = 0f;
					double size;
					// Falls back to zero when the axis has fewer than two ticks, which makes every
					// scaled size zero.
					double tickInterval = valueAxis.Ticks.Count > 1 ? (double)bounds.Height / (valueAxis.Ticks.Count - 1) : 0d;
					switch (kind)
					{
						case LabelPosition2.Custom:
						{
							double amount = 0d;
							try
							{
								// An index past the list gives 0; a conversion failure is logged
								// and the amount keeps its earlier value.
								amount = label.GetPlusValues().Count <= index ? 0d : Convert.ToDouble(label.GetPlusValues()[index]);
							}
							catch (Exception ex)
							{
								ErrorLogger.Log(ex);
							}
							size = tickInterval * (amount / valueAxis.GetMajorUnit());
							// Going through the string form leaves plus at 0 if the text does not
							// parse.
							float.TryParse(size.ToString(), out plus);
							try
							{
								amount = label.GetMinusValues().Count > index ? Convert.ToDouble(label.GetMinusValues()[index]) : 0d;
							}
							catch (Exception ex)
							{
								ErrorLogger.Log(ex);
							}
							size = tickInterval * (amount / valueAxis.GetMajorUnit());
							float.TryParse(size.ToString(), out minus);
							break;
						}
						case LabelPosition2.Fixed:
							size = tickInterval * (label.GetAmount() / valueAxis.GetMajorUnit());
							float.TryParse(size.ToString(), out plus);
							minus = plus;
							break;
						case LabelPosition2.Percentage:
							size = tickInterval * (current.GetValue() / valueAxis.GetMajorUnit() * (label.GetAmount() / 100d));
							float.TryParse(size.ToString(), out plus);
							minus = plus;
							break;
						case LabelPosition2.StandardDeviation:
							size = tickInterval * (average * label.GetAmount() / valueAxis.GetMajorUnit());
							float.TryParse(size.ToString(), out plus);
							minus = plus;
							// Only this case moves the label's vertical position, tying it to the
							// mean instead of the bar's centre.
							labelY = (float)(average / (valueMax - valueMin) * bounds.Height) - bounds.Y / categoryCount;
							break;
						case LabelPosition2.StandardError:
							// Standard error uses a fixed fraction of the tick interval, larger
							// when the plot is wider than tall.
							if (bounds.Height <= bounds.Width)
								plus = (float)(tickInterval * 1.2);
							else
								plus = (float)(tickInterval * 0.8);
							minus = plus;
							break;
					}

					// Moves the anchor from the baseline to the bar's outer end, toward the side
					// the value and axis direction point to.
					if (valueAxis.IsReversed())
					{
						if (value > 0d)
							anchor.X -= barLeft;
						else
							anchor.X += barLeft;
					}
					else
					{
						if (value > 0d)
							anchor.X += barLeft;
						else
							anchor.X -= barLeft;
					}

					if (kind == LabelPosition2.StandardDeviation)
						label.Place(new PointF(anchor.X, labelY), plus, minus);
					else
						label.Place(anchor, plus, minus);
				}

				float barX;
				// With baseline 50, barLeft 140 and barWidth 80 on a normal axis, a positive bar
				// spans from 110 to 190.
				if (valueAxis.IsReversed())
					barX = value >= 0d ? baseline - barLeft : baseline + barLeft - barWidth;
				else
					barX = value >= 0d ? baseline + barLeft - barWidth : baseline - barLeft;

				RectangleF bar = new RectangleF(barX, top, barWidth, barHeight);
				// Vertical clipping trims the top exactly but tolerates one pixel of overhang at
				// the bottom.
				if (bar.Y < bounds.Y)
				{
					bar.Height -= bounds.Y - bar.Y;
					bar.Y = bounds.Y;
				}
				if (bar.Bottom > bounds.Bottom + 1)
					bar.Height -= bar.Bottom - bounds.Bottom;

				// Bars lying fully outside the horizontal bounds produce no entry and no
				// connector.
				if (bar.Right >= bounds.X && bar.Left <= bounds.Right)
				{
					if (bar.X < bounds.X)
					{
						bar.Width -= bounds.X - bar.X;
						bar.X = bounds.X;
					}
					else if (bar.Right > bounds.Right)
					{
						bar.Width -= bar.Right - bounds.Right;
					}

					// Bars clipped to less than about a third of their height are dropped: for
					// barHeight 40 the clipped height must reach 12.
					if (bar.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isZeroWidth)
							ShrinkLabelBounds(context, current, bar, baseline, valueAxis);

						bool extendsRight;
						// Direction follows the bar centre relative to the baseline; a zero value
						// points right unless the value axis is reversed.
						if (!(bar.X + bar.Width / 2f < baseline))
						{
							if (value == 0d)
								extendsRight = !valueAxis.IsReversed();
							else
								extendsRight = true;
						}
						else
						{
							extendsRight = false;
						}

						object[] entry = new object[4];
						entry[0] = seriesOrder;
						entry[1] = index;
						entry[2] = bar;
						entry[3] = extendsRight;
						// Zero-width bars are not returned but still feed the connector list.
						if (!isZeroWidth)
							result.Add(entry);

						if (series.HasSeriesLines())
						{
							connectorRects.Add(bar);
							connectorRects.Add(extendsRight);
						}
					}
				}
			}

			// Runs for every category, including when no rectangle was added for it.
			DrawRectangleConnector(context, series, ref connectorPoints, connectorRects);
		}

		return result;
	}
}
