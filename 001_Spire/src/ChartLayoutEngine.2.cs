/*
 * Lays out and paints the column bars of one chart series inside a plot rectangle.
 * ComputeBarLayouts takes the axes and categories of the series' axis group and splits the plot
 * width into category slots. It places each bar in its slot by cluster position, overlap and gap,
 * and sizes it against the cross value. It records any error bar, clips the bar to the plot,
 * paints it through DrawBarSegment and collects an entry for it. FillBarBackground paints a
 * style's fill and border with the same brush and border helpers.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutEngine
{
	/// <summary>
	/// Returns a list of object[5] entries: series index, point index, clipped RectangleF, category
	/// axis, and whether the bar lies above the cross line. If the series is not a Column series in
	/// its group, the loop returns on its first pass, so the list comes back empty.
	/// </summary>
	private static ArrayList ComputeBarLayouts(RenderContext3 context, ChartSeries2 series, Rectangle plotRect, float crossY, double crossValue)
	{
		ChartModel2 chart = series.GetChart();
		ChartBuilder seriesCollection = chart.GetSeriesCollection();
		AxisGroup axisGroup = series.GetAxisGroup();
		// Defaults of no overlap and a 150% gap apply when the group has no first series.
		// Otherwise the first series' percentages, divided by 100, set the spacing for every
		// series in the group.
		float overlap = 0f;
		float gapWidth = 1.5f;
		ChartSeries2 firstSeries = chart.GetSeriesCollection().GetFirstSeries(axisGroup);
		if (firstSeries != null)
		{
			overlap = firstSeries.GetOverlap() / 100f;
			gapWidth = firstSeries.GetGapWidth() / 100f;
		}

		ValueAxis categoryAxis;
		ValueAxis valueAxis;
		int seriesCount;
		ArrayList categories;
		if (axisGroup != AxisGroup.Primary)
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			seriesCount = seriesCollection.CountSeries(AxisGroup.Secondary);
			categories = ChartLayoutHelper.BuildNestedList(chart.GetSeriesCollection().GetSecondaryCategories(), series.GetChart().Is1904DateSystem());
		}
		else
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			seriesCount = seriesCollection.CountSeries(AxisGroup.Primary);
			categories = ChartLayoutHelper.BuildNestedList(chart.GetSeriesCollection().GetPrimaryCategories(), series.GetChart().Is1904DateSystem());
		}

		double axisMin = valueAxis.IsLogarithmic() ? MathUtil.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		double axisMax = valueAxis.IsLogarithmic() ? MathUtil.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		if (valueAxis.IsLogarithmic())
		{
			crossValue = MathUtil.Log10(crossValue);
		}

		ArrayList result = new ArrayList();
		int categoryCount = categories.Count;
		PairedIndex baseUnit = categoryAxis.GetBaseUnit();
		int categoryMax = (int)categoryAxis.GetMaximum();
		int categoryMin = (int)categoryAxis.GetMinimum();
		int slotCount;
		if (categoryAxis.IsCrossBetween() || chart.IsCrossBetween())
		{
			slotCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, categoryMin, categoryMax, series.GetChart().Is1904DateSystem()) + 1;
		}
		else
		{
			slotCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, categoryMin, categoryMax, series.GetChart().Is1904DateSystem());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotWidth = (double)plotRect.Width / (double)slotCount;
		double average = 0d;
		int averagedCount = 0;
		// This mean over the non-empty points is used only by the standard-deviation error bars.
		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint2 averagePoint = series.GetDataPoints().GetPoint(index);
			if (averagePoint != null && !averagePoint.IsEmpty())
			{
				average += averagePoint.GetValue();
				averagedCount++;
			}
		}
		if (averagedCount > 0)
		{
			average /= averagedCount;
		}

		for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
		{
			DataPoint2 dataPoint = series.GetDataPoints().GetPoint(pointIndex);
			// Each slot holds seriesCount bars minus the overlapped parts, plus one gap. With
			// slotWidth 100, 3 series, overlap 0 and gap 1.5 this is 100 / 4.5 ≈ 22.2 px. With
			// overlap 0.5 it is 100 / 3.5 ≈ 28.6 px.
			float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapWidth = barWidth * overlap;
			float gapSpace = barWidth * gapWidth;
			// Each category must format as an integer; any other text makes int.Parse throw.
			int categoryValue = int.Parse(categories[pointIndex].ToString());
			categoryValue = ChartLabelLayout3.TruncateDateToUnit(baseUnit, categoryValue, series.GetChart().Is1904DateSystem());
			int slotIndex = ChartLabelLayout3.CalculateDateDifference(baseUnit, categoryMin, categoryValue, series.GetChart().Is1904DateSystem());
			float slotOffset = (float)(slotWidth * slotIndex);
			if (!categoryAxis.IsCrossBetween() && !chart.IsCrossBetween())
			{
				slotOffset -= (float)(slotWidth / 2d);
			}

			float barX;
			// A reversed category axis mirrors the position from the right edge. Both directions
			// keep a 1 px inset and half the gap on the leading side.
			if (!categoryAxis.IsReversed())
			{
				barX = plotRect.X + slotOffset + gapSpace / 2f + 1f;
			}
			else
			{
				barX = plotRect.X + plotRect.Width - slotOffset - gapSpace / 2f - barWidth - 1f;
			}

			// Each later series in the cluster moves one bar width, less the overlapped part, away
			// from the first.
			int clusterPosition = seriesCollection.IndexInGroup(series, axisGroup, new ChartType_Chart[] { ChartType_Chart.Column });
			if (clusterPosition == -1)
			{
				return result;
			}
			int seriesIndex = series.GetIndex();
			if (!categoryAxis.IsReversed())
			{
				barX += clusterPosition * (barWidth - overlapWidth);
			}
			else
			{
				barX -= clusterPosition * (barWidth - overlapWidth);
			}

			// Empty points are skipped only after their position is computed, so they still take
			// up a slot but add no entry.
			if (dataPoint == null || dataPoint.IsEmpty())
			{
				continue;
			}

			double pointValue = dataPoint.GetValue();
			// Signed pixel height. Axis 0..100, cross 0, value 50 and plot height 200 give (50 −
			// 0) / (0 − 100) × 200 = −100.
			float barHeight = (float)(pointValue - crossValue) / (float)(axisMin - axisMax) * plotRect.Height;
			bool isZeroHeight = barHeight == 0f;

			DataLabel2 errorBars = series.GetErrorBars();
			PointF errorBarPoint = new PointF(barX + barWidth / 2f, crossY);
			float plusLength = 0f;
			float minusLength = 0f;
			if (errorBars != null)
			{
				// Pixels per tick step, which assumes evenly spaced ticks. An error amount becomes
				// pixels as amount / major unit × tickInterval. A height of 200 with 5 ticks gives
				// 50 px, so an error of 5 on a major unit of 10 is 25 px.
				double tickInterval = valueAxis.TickValues.Count > 1 ? (double)plotRect.Height / (valueAxis.TickValues.Count - 1) : 0d;
				switch (errorBars.GetValueType())
				{
					case TabStop.Custom:
					{
						double errorValue = 0d;
						try
						{
							errorValue = errorBars.GetPlusValues().Count > pointIndex ? Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]) : 0d;
						}
						catch (Exception ex)
						{
							ErrorLogger.Log(ex);
						}
						double plusDistance = tickInterval * (errorValue / valueAxis.GetMajorUnit());
						// If parsing the formatted double fails, the length stays 0.
						float.TryParse(plusDistance.ToString(), out plusLength);
						try
						{
							errorValue = errorBars.GetMinusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
						}
						catch (Exception ex)
						{
							ErrorLogger.Log(ex);
						}
						double minusDistance = tickInterval * (errorValue / valueAxis.GetMajorUnit());
						float.TryParse(minusDistance.ToString(), out minusLength);
						break;
					}
					case TabStop.FixedValue:
					{
						double fixedDistance = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
						float.TryParse(fixedDistance.ToString(), out plusLength);
						minusLength = plusLength;
						break;
					}
					case TabStop.Percentage:
					{
						// The percentage is taken of this point's own value, so each bar gets its
						// own error length.
						double percentDistance = tickInterval * (dataPoint.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100d));
						float.TryParse(percentDistance.ToString(), out plusLength);
						minusLength = plusLength;
						break;
					}
					case TabStop.StandardDeviation:
					{
						// Sample standard deviation over all categories, with empty points counted
						// as 0 and n − 1 as divisor. The bar is anchored at the series mean rather
						// than at the bar end.
						double sumSquares = 0d;
						for (int i = 0; i < categoryCount; i++)
						{
							DataPoint2 other = series.GetDataPoints().GetPoint(i);
							double otherValue = (other != null && !other.IsEmpty()) ? other.GetValue() : 0d;
							sumSquares += (otherValue - average) * (otherValue - average);
						}
						double deviation = categoryCount > 1 ? Math.Sqrt(sumSquares / (categoryCount - 1)) : 0d;
						double deviationDistance = tickInterval * (deviation * errorBars.GetValue() / valueAxis.GetMajorUnit());
						float.TryParse(deviationDistance.ToString(), out plusLength);
						minusLength = plusLength;
						float deviationY = (float)((average - crossValue) / (axisMin - axisMax) * plotRect.Height) - plotRect.Y / categoryCount;
						if (valueAxis.IsReversed())
						{
							errorBarPoint.Y -= barHeight;
						}
						else
						{
							errorBarPoint.Y += barHeight;
						}
						errorBars.AddErrorBar(new PointF(errorBarPoint.X, deviationY), plusLength, minusLength);
						break;
					}
					// Standard error ignores the data: the length is a fixed 1.2 tick steps on
					// wide plots and 0.8 on tall ones.
					case TabStop.StandardError:
						if (plotRect.Height <= plotRect.Width)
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

				// All other error types anchor at the bar end, found by moving crossY by the
				// signed bar height.
				if (errorBars.GetValueType() != TabStop.StandardDeviation)
				{
					if (valueAxis.IsReversed())
					{
						errorBarPoint.Y -= barHeight;
					}
					else
					{
						errorBarPoint.Y += barHeight;
					}
					errorBars.AddErrorBar(errorBarPoint, plusLength, minusLength);
				}
			}

			// This turns the signed height into a top edge and a positive height. On a normal axis
			// a height of −100 with crossY 300 gives top 200 and height 100.
			float barTop = crossY;
			if (valueAxis.IsReversed())
			{
				if (barHeight < 0f)
				{
					barHeight = -barHeight;
				}
				else
				{
					barTop -= barHeight;
				}
			}
			else if (barHeight < 0f)
			{
				barHeight = -barHeight;
				barTop -= barHeight;
			}

			// One pixel is added to the height. The bar is then clipped to the plot's top and to
			// its bottom, with 1 px of slack at the bottom.
			RectangleF barRect = new RectangleF(barX, barTop, barWidth, barHeight + 1f);
			if (barRect.Y < plotRect.Y)
			{
				barRect.Height -= plotRect.Y - barRect.Y;
				barRect.Y = plotRect.Y;
			}
			if (barRect.Bottom > plotRect.Bottom + 1)
			{
				barRect.Height -= barRect.Bottom - plotRect.Bottom;
			}
			// Bars wholly outside the plot horizontally are dropped, and partly outside ones are
			// trimmed.
			if (!(barRect.Right >= plotRect.X) || !(barRect.Left <= plotRect.Right))
			{
				continue;
			}
			if (barRect.X < plotRect.X)
			{
				barRect.Width -= plotRect.X - barRect.X;
				barRect.X = plotRect.X;
			}
			else if (barRect.Right > plotRect.Right)
			{
				barRect.Width -= barRect.Right - plotRect.Right;
			}
			// A clipped bar is dropped when too little of it is visible. For a 22 px bar the
			// threshold is 7, so at least 6 px must remain.
			if (!(barRect.Width + 1f >= (barWidth - 1f) / 3f))
			{
				continue;
			}

			// Zero-height bars are not painted but still get an entry.
			if (!isZeroHeight)
			{
				DrawBarSegment(context, dataPoint, barRect, chart.GetPalette(series.GetStyleIndex()).GetColor(seriesIndex), crossY, valueAxis);
			}

			object[] entry = new object[5];
			bool isAboveCross;
			if (barRect.Y < crossY)
			{
				isAboveCross = true;
			}
			else if (pointValue == 0d)
			{
				isAboveCross = !valueAxis.IsReversed();
			}
			else
			{
				isAboveCross = false;
			}
			entry[0] = seriesIndex;
			entry[1] = pointIndex;
			entry[2] = barRect;
			entry[3] = categoryAxis;
			entry[4] = isAboveCross;
			result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// Paints one bar: its fill, its border inset by half the line width, and an optional shadow.
	/// The point's own fill setting for invert-if-negative overrides the series setting unless that
	/// fill is inherited.
	/// </summary>
	private static void DrawBarSegment(RenderContext3 context, DataPoint2 dataPoint, RectangleF bounds, Color color, float crossY, ValueAxis valueAxis)
	{
		bounds.X = (int)bounds.X;
		bool invertIfNegative = dataPoint.GetParent().GetSeries().GetFormat().InvertIfNegative();
		if (!dataPoint.GetFill().IsInherited)
		{
			invertIfNegative = dataPoint.GetFill().InvertIfNegative();
		}

		bool useInvertedFill = false;
		// The inverted fill is used when the bar reaches more than 2 px past the cross line on the
		// negative side. That side is below the line on a normal axis and above it on a reversed
		// one.
		if (bounds.Bottom - 2f > crossY && invertIfNegative && !valueAxis.IsReversed())
		{
			useInvertedFill = true;
		}
		else if (bounds.Y + 2f < crossY && invertIfNegative && valueAxis.IsReversed())
		{
			useInvertedFill = true;
		}

		// A fill type of 0 skips the fill, while the border is still drawn.
		if ((int)dataPoint.GetFill().GetFillType() != 0)
		{
			Brush brush = BrushFactory.CreateBrush(dataPoint.GetFill(), bounds, useInvertedFill);
			bounds.Y -= 0.5f;
			context.FillRectangle(brush, bounds);
		}

		if (bounds.Width > dataPoint.GetLine().GetWidth() / 2d)
		{
			bounds.Width -= (float)(dataPoint.GetLine().GetWidth() / 2d);
		}
		if (bounds.Height > dataPoint.GetLine().GetWidth() / 2d)
		{
			bounds.Height -= (float)dataPoint.GetLine().GetWidth() / 2f;
		}
		PenFactory.DrawBorder(context, bounds, dataPoint.GetLine());

		bool endsAboveCross = bounds.Bottom - 2f < crossY;
		// The shadow is drawn only when the point has one and has a visible fill or line. It is a
		// 2 px black line down the right edge, plus the bottom edge when the bar does not end
		// above the cross line.
		if (!dataPoint.HasShadow())
		{
			return;
		}
		if ((int)dataPoint.GetFill().GetFillType() == 0 && (int)dataPoint.GetLine().GetFillType() == 0)
		{
			return;
		}

		Pen shadowPen = new Pen(Color.Black, 2f);
		int shadowOffset = 2;
		int lineOffset = 1;
		GraphicsPath shadowPath = new GraphicsPath();
		shadowPath.AddLine(bounds.Right + lineOffset, bounds.Y + shadowOffset, bounds.Right + lineOffset, bounds.Bottom + lineOffset);
		if (!endsAboveCross)
		{
			shadowPath.AddLine(bounds.X + shadowOffset, bounds.Bottom + lineOffset, bounds.Right + lineOffset, bounds.Bottom + lineOffset);
		}
		context.DrawPath(shadowPen, shadowPath);
	}

	/// <summary>
	/// Fills the style's background when its fill type is not 0. It draws a border only when the
	/// line is visible, with a height of at least 1 px so a flat rectangle still shows its outline.
	/// </summary>
	private static void FillBarBackground(RenderContext3 context, BarStyle style, RectangleF bounds)
	{
		if ((int)style.GetFill().GetFillType() != 0)
		{
			Brush brush = BrushFactory.CreateBrush(style.GetFill(), bounds);
			context.FillRectangle(brush, bounds);
		}
		if (!style.GetLine().IsVisible())
		{
			return;
		}
		if (bounds.Width > style.GetLine().GetWidth() / 2d)
		{
			bounds.Width -= (float)style.GetLine().GetWidth() / 2f;
		}
		if (bounds.Height < 1f)
		{
			bounds.Height = 1f;
		}
		PenFactory.DrawBorder(context, bounds, style.GetLine());
	}
}
