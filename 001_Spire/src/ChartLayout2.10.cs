/*
 * Lays out the bars of a 100% stacked column series and returns one label entry per visible bar.
 * The series' axis group supplies the category and value axes. Each point's rectangle is then
 * derived from its share of the absolute total across all same-type series in that category. On
 * the way it records error bars on the series' error-bar format and feeds each bar into
 * ConnectSeriesLines, which joins consecutive bars by their edges. Bars are clipped to the plot
 * bounds before labels are built.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayout2
{
	/// <summary>
	/// Returns an ArrayList of five-element object arrays: series index, point index, bar
	/// rectangle, category axis and whether the bar sits above the baseline.
	/// </summary>
	internal static ArrayList LayoutStackedColumns(RenderContext3 context, ChartSeries2 series, Rectangle bounds, int categoryTotal)
	{
		ChartModel model = series.GetModel();
		AxisGroup group = series.GetAxisGroup();
		ChartType_Chart chartType = ChartType_Chart.Column100PercentStacked;
		ChartBuilder builder = model.GetChartBuilder();

		AxisScale2 categoryAxis;
		AxisScale2 valueAxis;
		int seriesCount;
		if (group == AxisGroup.Primary)
		{
			categoryAxis = model.GetPrimaryCategoryAxis();
			valueAxis = model.GetPrimaryValueAxis();
			seriesCount = builder.GetSeriesCount(AxisGroup.Primary, chartType);
		}
		else
		{
			categoryAxis = model.GetSecondaryCategoryAxis();
			valueAxis = model.GetSecondaryValueAxis();
			seriesCount = builder.GetSeriesCount(AxisGroup.Secondary, chartType);
		}

		// When the category axis crosses at its maximum, the whole layout is handed to
		// LayoutSeries and its result returned unchanged.
		if (categoryAxis.GetCrosses() == LabelPosition.Maximum)
		{
			return LayoutSeries(context, series, bounds);
		}

		// baseY is the pixel row of the value zero line; e.g. maximum 100, minimum -50 and height
		// 300 put it 200 pixels from the top, or from the bottom when the axis is reversed.
		float baseY;
		if (valueAxis.IsReversed())
		{
			baseY = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
		}
		else
		{
			baseY = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
		}

		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		ArrayList result = new ArrayList();

		// With bars centred on tick marks there is one fewer interval than categories, so 5
		// categories give 4 widths; one category is kept at 1 to avoid dividing by zero.
		int categoryCount;
		if (categoryAxis.IsBetweenCategories() || model.Is3D())
		{
			categoryCount = categoryTotal;
		}
		else
		{
			categoryCount = categoryTotal - 1;
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}

		double categoryWidth = (double)bounds.Width / (double)categoryCount;
		IList seriesList = builder.FindSeries(group, new ChartType_Chart[] { chartType });
		int seriesIndex = builder.FindSeries(series, group, new ChartType_Chart[] { chartType });
		// A series not found among the group's stacked columns produces no bars.
		if (seriesIndex == -1)
		{
			return result;
		}

		int index = series.GetIndex();
		DataPointCollection2 points = series.GetPoints();
		ArrayList previous = new ArrayList();
		// The mean sums only non-empty, visible points but divides by every point, and is used
		// only for standard-deviation error bars.
		double average = 0d;

		for (int p = 0; p < points.Count; p++)
		{
			DataPoint averagePoint = points.GetPoint(p);
			if (averagePoint == null || averagePoint.IsEmpty() || averagePoint.IsHidden())
			{
				continue;
			}
			average += averagePoint.GetValue();
		}
		average /= points.Count;

		for (int i = 0; i < points.Count; i++)
		{
			DataPoint point = points.GetPoint(i);
			// Width splits a category among the series, less overlap, plus one gap; 3 series, 0%
			// overlap, 150% gap and a 90-pixel category give 90/4.5 = 20, a 15-pixel half gap and
			// offset 20 for series 1.
			float barWidth = (float)categoryWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
			float overlapWidth = barWidth * overlap;
			float gapSpace = barWidth * gapWidth;
			float offset = seriesIndex * (barWidth - overlapWidth);
			float left = (float)categoryWidth * i + gapSpace / 2f + offset;

			if (!categoryAxis.IsBetweenCategories() && !model.Is3D())
			{
				// Moves the bar back half a category so the group centres on the tick rather than
				// the interval.
				left -= (float)(categoryWidth / 2d);
			}

			if (!categoryAxis.IsReversed())
			{
				left = bounds.X + left;
			}
			else
			{
				left = bounds.X + bounds.Width - left - barWidth;
			}

			ArrayList current = new ArrayList();
			if (point != null)
			{
				double value = point.GetValue();
				double stacked = value;
				double total = 0d;

				// stacked becomes the distance from zero to this bar's far end: positives add
				// earlier series' positive values, negatives add earlier non-positive ones.
				if (value >= 0d)
				{
					for (int s = 0; s < seriesIndex; s++)
					{
						DataPoint other = ((ChartSeries2)seriesList[s]).GetPoints().GetPoint(i);
						if (other == null)
						{
							continue;
						}
						double otherValue = other.GetValue();
						if (otherValue > 0d)
						{
							stacked += otherValue;
						}
					}
				}
				else
				{
					for (int s = 0; s < seriesIndex; s++)
					{
						DataPoint other = ((ChartSeries2)seriesList[s]).GetPoints().GetPoint(i);
						if (other == null)
						{
							continue;
						}
						double otherValue = other.GetValue();
						if (otherValue <= 0d)
						{
							stacked += otherValue;
						}
					}
				}

				// With values 20, 30 and -10 the total is 60, so the 30 bar is half the height and
				// its stack reaches 50/60 of it.
				for (int s = 0; s < seriesList.Count; s++)
				{
					DataPoint other = ((ChartSeries2)seriesList[s]).GetPoints().GetPoint(i);
					if (other != null)
					{
						total += Math.Abs(other.GetValue());
					}
				}

				if (total == 0d)
				{
					// Categories whose total is zero draw nothing and also skip ConnectSeriesLines
					// for this point.
					continue;
				}

				float barHeight = (float)Math.Abs(value) / (float)total * bounds.Height;
				float stackedHeight = (float)Math.Abs(stacked) / (float)total * bounds.Height;
				bool isFlat = barHeight == 0f;

				SeriesFormat errorBars = series.GetErrorBars();
				PointF errorPoint = new PointF(left + barWidth / 2f, baseY);
				float plus = 0f;
				float minus = 0f;
				if (errorBars != null)
				{
					TabStop valueType = errorBars.GetValueType();
					double size;
					// Error sizes become pixels through the tick spacing: height 300 with 6 ticks
					// gives 60 pixels per major unit, so a fixed value of 10 with major unit 20 is
					// 30 pixels.
					double tickInterval = valueAxis.Ticks.Count > 1 ? (double)bounds.Height / (valueAxis.Ticks.Count - 1) : 0d;
					switch (valueType)
					{
						case TabStop.Custom:
							double customValue = 0d;
							try
							{
								// A custom list shorter than the point index yields a zero-length
								// bar on that side.
								if (errorBars.GetPlusValues().Count <= i)
								{
									customValue = 0d;
								}
								else
								{
									customValue = Convert.ToDouble(errorBars.GetPlusValues()[i]);
								}
							}
							catch (Exception ex)
							{
								ErrorLogger.Log(ex);
							}
							size = tickInterval * (customValue / valueAxis.GetMajorUnit());
							// If the text does not parse back, TryParse leaves the size at zero.
							float.TryParse(size.ToString(), out plus);
							try
							{
								if (errorBars.GetMinusValues().Count <= i)
								{
									customValue = 0d;
								}
								else
								{
									customValue = Convert.ToDouble(errorBars.GetMinusValues()[i]);
								}
							}
							catch (Exception ex)
							{
								ErrorLogger.Log(ex);
							}
							size = tickInterval * (customValue / valueAxis.GetMajorUnit());
							float.TryParse(size.ToString(), out minus);
							break;
						case TabStop.FixedValue:
							size = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
							float.TryParse(size.ToString(), out plus);
							minus = plus;
							break;
						case TabStop.Percentage:
							size = tickInterval * (point.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100d));
							float.TryParse(size.ToString(), out plus);
							minus = plus;
							break;
						case TabStop.StandardDeviation:
							size = tickInterval * errorBars.GetValue();
							float.TryParse(size.ToString(), out plus);
							minus = plus;
							float averageY = baseY - (float)(average / (valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height);
							// Standard deviation bars are anchored at the series mean rather than
							// the bar end, so they are added here and skipped by the steps below.
							errorBars.AddErrorBar(new PointF(errorPoint.X, averageY), plus, minus);
							break;
						case TabStop.StandardError:
							// Standard error uses a fixed length: 1.2 tick spacings on wide or
							// square plots, 0.8 on tall ones.
							if (bounds.Height <= bounds.Width)
							{
								plus = (float)(tickInterval * 1.2);
							}
							else
							{
								plus = (float)(tickInterval * 0.8);
							}
							minus = plus;
							break;
					}

					if (errorBars.GetValueType() != TabStop.StandardDeviation)
					{
						// Other error bars move from the baseline to the far end of the stack, in
						// the direction the value and axis orientation point.
						if (valueAxis.IsReversed())
						{
							if (value < 0d)
							{
								errorPoint.Y -= stackedHeight;
							}
							else
							{
								errorPoint.Y += stackedHeight;
							}
						}
						else
						{
							if (value < 0d)
							{
								errorPoint.Y += stackedHeight;
							}
							else
							{
								errorPoint.Y -= stackedHeight;
							}
						}
					}

					if (errorBars.GetValueType() != TabStop.StandardDeviation)
					{
						errorBars.AddErrorBar(errorPoint, plus, minus);
					}
				}

				// Positive bars on a normal axis start at the stack's far end and grow toward the
				// baseline; negative ones end there.
				float top;
				if (valueAxis.IsReversed())
				{
					top = value < 0d ? baseY - stackedHeight : baseY + stackedHeight - barHeight;
				}
				else
				{
					top = value < 0d ? baseY + stackedHeight - barHeight : baseY - stackedHeight;
				}

				// Bordered bars lose one pixel here, cancelling the extra pixel added to every
				// rectangle below.
				if (point.GetFormat().HasBorder())
				{
					barHeight--;
				}

				RectangleF rect = new RectangleF(left, top, barWidth, barHeight + 1f);
				if (rect.Y < bounds.Y)
				{
					rect.Height -= bounds.Y - rect.Y;
					rect.Y = bounds.Y;
				}
				// The bottom edge is allowed one pixel of overrun before it is trimmed.
				if (rect.Bottom > bounds.Bottom + 1)
				{
					rect.Height -= rect.Bottom - bounds.Bottom;
				}

				if (rect.Right >= bounds.X && rect.Left <= bounds.Right)
				{
					if (rect.X < bounds.X)
					{
						rect.Width -= bounds.X - rect.X;
						rect.X = bounds.X;
					}
					else if (rect.Right > bounds.Right)
					{
						rect.Width -= rect.Right - bounds.Right;
					}

					// Bars clipped sideways to less than about a third of their width are dropped;
					// a 20-pixel bar needs at least 5.33 pixels left.
					if (rect.Width + 1f >= (barWidth - 1f) / 3f)
					{
						if (!isFlat)
						{
							ClipToBounds(context, point, rect, baseY, valueAxis, bounds);
						}

						object[] label = new object[5];
						bool above;
						// Bars centred above the zero line label above; zero-valued bars label
						// above unless the value axis is reversed.
						if (rect.Y + rect.Height / 2f < baseY)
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

						label[0] = index;
						label[1] = i;
						label[2] = rect;
						label[3] = categoryAxis;
						label[4] = above;
						// Empty points get no label but can still take part in series lines.
						if (!point.IsEmpty())
						{
							result.Add(label);
						}

						if (series.HasSeriesLines())
						{
							current.Add(rect);
							current.Add(above);
						}
					}
				}
			}

			ConnectSeriesLines(context, series, ref previous, current);
		}

		return result;
	}

	/// <summary>
	/// Draws a series line from the previous recorded bar to the current one, using the top corner
	/// when a bar is above and the bottom corner otherwise.
	/// </summary>
	private static void ConnectSeriesLines(RenderContext3 context, ChartSeries2 series, ref ArrayList previous, ArrayList current)
	{
		if (previous.Count > 0 && current.Count > 0 && series.HasSeriesLines())
		{
			RectangleF previousRect = (RectangleF)previous[0];
			bool previousAbove = (bool)previous[1];
			RectangleF currentRect = (RectangleF)current[0];
			bool currentAbove = (bool)current[1];
			PointF start;
			PointF end;

			// The line leaves the previous bar from the edge facing the current bar, so reversed
			// category axes connect right to left.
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

			series.GetSeriesLines().AddLine(start, end);
		}

		// previous is replaced only by a non-empty list, so a category that records no bar is
		// bridged by the next line; the ref parameter updates the caller's list.
		if (current.Count > 0)
		{
			previous = current;
		}
	}
}
