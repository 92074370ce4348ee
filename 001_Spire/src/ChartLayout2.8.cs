/*
 * Lays out the bars of one series in a stacked column chart and returns their clipped rectangles.
 * BuildChartLayout picks the primary or secondary axis pair from the series' axis group, then
 * derives a zero baseline and a width for each category slot. It then walks the categories: each
 * value is stacked on the same-sign values of earlier series in the group, turned into a
 * rectangle, clipped to bounds and kept if wide enough. When the series has a marker, it is sized
 * and placed through rcv, and batq is called once per category with a shared labelState list.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayout2
{
	/// <summary>
	/// Returns object[5] entries of series id, point index, RectangleF, category axis and an "above
	/// baseline" bool; a series not found by builder.avlr returns an empty or partial list.
	/// </summary>
	private static ArrayList BuildChartLayout(RenderContext3 context, ChartSeries2 series, Rectangle bounds)
	{
		ChartModel chart = series.avkb();
		AxisGroup axisGroup = series.avkr();
		ChartType_Chart chartType = ChartType_Chart.ColumnStacked;
		ChartBuilder builder = chart.aggy();
		// Both settings are read as percentages and scaled, so 150 becomes 1.5.
		float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
		float gap = series.__n4523540f1504cd17100c4835() / 100f;

		AxisScale2 categoryAxis;
		AxisScale2 valueAxis;
		int barCount;
		ArrayList categories;
		// A secondary-group series measures against the secondary axes and counts only the bars in
		// that group.
		if (axisGroup == AxisGroup.Primary)
		{
			categoryAxis = chart.__n6b51d431df5d7f141cbececc();
			valueAxis = chart.agha();
			barCount = builder.avlt(AxisGroup.Primary, chartType);
			categories = AxisLabelLayout.CollectDescendants(chart.aggy().avlq(), chart.__n9f14025af0065b30e47e23eb());
		}
		else
		{
			categoryAxis = chart.aggt();
			valueAxis = chart.aghb();
			barCount = builder.avlt(AxisGroup.Secondary, chartType);
			categories = AxisLabelLayout.CollectDescendants(chart.aggy().avls(), chart.__n9f14025af0065b30e47e23eb());
		}

		float baseline;
		// Worked example: max 100, min -50, Y 0, height 300 gives 100/150*300 = 200, so the
		// baseline is at 200; with the flag set it is Bottom - 200 = 100, mirroring the axis.
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			baseline = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		else
		{
			baseline = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}

		double axisMin = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		double axisMax = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		ArrayList result = new ArrayList();
		int categoryCount = categories.Count;
		PairedIndex categoryIndex = categoryAxis.__n4523540f1504cd17100c4835();
		int firstCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int lastCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

		int slotCount;
		// With either flag set there is one more slot than pac reports; otherwise the count is
		// kept at least 1 so slotWidth never divides by zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
		{
			slotCount = ChartLabelLayout.pac(categoryIndex, lastCategory, firstCategory, chart.__n9f14025af0065b30e47e23eb()) + 1;
		}
		else
		{
			slotCount = ChartLabelLayout.pac(categoryIndex, lastCategory, firstCategory, chart.__n9f14025af0065b30e47e23eb());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotWidth = (double)bounds.Width / (double)slotCount;
		ArrayList labelState = new ArrayList();
		double average = 0d;
		int averagedCount = 0;
		// Only non-null points that pass both flag checks are summed for the Average marker case.
		for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
		{
			DataPoint point = series.avkj().aeoa(pointIndex);
			if (point != null && !point.__n5feceb66ffc86f38d952786c() && !point.__n6b86b273ff34fce19d6b804e())
			{
				average += point.__n3fdba35f04dc8c462986c992();
				averagedCount++;
			}
		}
		// The sum is divided by the number of points summed, so skipped or null points are left
		// out.
		if (averagedCount > 0)
		{
			average /= averagedCount;
		}

		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint dataPoint = series.avkj().aeoa(index);
			// Worked example: slotWidth 90, three bars, overlap 0, gap 1.5 gives 90/(3+1.5) = 20,
			// with gapWidth 30.
			float barWidth = (float)(slotWidth / (barCount - overlap * (barCount - 1) + gap));
			float overlapWidth = barWidth * overlap;
			float gapWidth = barWidth * gap;
			// Each category entry is parsed as an integer, mapped through pad and turned into a
			// slot offset from firstCategory.
			int category = int.Parse(categories[index].ToString());
			category = ChartLabelLayout.pad(categoryIndex, category, chart.__n9f14025af0065b30e47e23eb());
			int slot = ChartLabelLayout.pac(categoryIndex, category, firstCategory, chart.__n9f14025af0065b30e47e23eb());
			float slotOffset = (float)(slotWidth * slot);
			// When neither flag is set, bars are centred on the slot position instead of starting
			// at it.
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__n624b60c58c9d8bfb6ff1886c())
			{
				slotOffset -= (float)(slotWidth / 2d);
			}

			float left;
			// When this flag is set, bars are placed from the right edge leftward, so every later
			// offset is subtracted.
			if (!categoryAxis.__n2c624232cdd221771294dfbb())
			{
				left = bounds.X + slotOffset + gapWidth / 2f + 1f;
			}
			else
			{
				left = bounds.X + bounds.Width - slotOffset - gapWidth / 2f - barWidth - 1f;
			}

			IList stackedSeries = builder.avlr(axisGroup, new ChartType_Chart[] { chartType });
			int seriesIndex = builder.avlr(series, axisGroup, new ChartType_Chart[] { chartType });
			// The series must be found in the stacked list, or the rest of the categories are
			// skipped.
			if (seriesIndex == -1)
			{
				return result;
			}

			int seriesId = series.avkt();
			if (!categoryAxis.__n2c624232cdd221771294dfbb())
			{
				// With barWidth 20 and overlap 0.25, each series index steps 15 pixels.
				left += seriesIndex * (barWidth - overlapWidth);
			}
			else
			{
				left -= seriesIndex * (barWidth - overlapWidth);
			}

			ArrayList labelInfo = new ArrayList();
			if (dataPoint != null)
			{
				double value = dataPoint.__n3fdba35f04dc8c462986c992();
				double stackedValue = value;
				// Positive values add only positive earlier values, and negative ones add earlier
				// values of zero or less. With earlier values 10 and -5, a value of 7 stacks to
				// 17.
				if (value >= 0d)
				{
					for (int k = 0; k < seriesIndex; k++)
					{
						DataPoint previous = ((ChartSeries2)stackedSeries[k]).avkj().aeoa(index);
						if (previous != null)
						{
							double previousValue = previous.__n3fdba35f04dc8c462986c992();
							if (previousValue > 0d)
							{
								stackedValue += previousValue;
							}
						}
					}
				}
				else
				{
					for (int k = 0; k < seriesIndex; k++)
					{
						DataPoint previous = ((ChartSeries2)stackedSeries[k]).avkj().aeoa(index);
						if (previous != null)
						{
							double previousValue = previous.__n3fdba35f04dc8c462986c992();
							if (previousValue <= 0d)
							{
								stackedValue += previousValue;
							}
						}
					}
				}

				// Example: value 7, stacked 17, range 150, height 300 gives barHeight 14 and
				// stackedHeight 34.
				float barHeight = (float)Math.Abs(value) / (float)(axisMax - axisMin) * bounds.Height;
				float stackedHeight = (float)Math.Abs(stackedValue) / (float)(axisMax - axisMin) * bounds.Height;
				bool isEmpty = barHeight == 0f;

				SeriesFormat marker = series.avkd();
				PointF markerPosition = new PointF(left + barWidth / 2f, baseline);
				float markerWidth = 0f;
				float markerHeight = 0f;
				if (marker != null)
				{
					double size;
					double customSize;
					// Every case scales by bounds.Height divided by the ahxb count less one, with
					// the divisor at least 1.
					switch (marker.__n7902699be42c8a8e46fbbb45())
					{
						case TabStop.Custom:
							customSize = 0d;
							try
							{
								customSize = marker.__nef2d127de37b942baad06145().Count <= index ? 0d : Convert.ToDouble(marker.__nef2d127de37b942baad06145()[index]);
							}
							catch (Exception ex)
							{
								ErrorLogger.aepy(ex);
							}
							size = (double)bounds.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (customSize / valueAxis.__n8527a891e224136950ff32ca());
							// The size goes through a string, so a failed parse leaves markerWidth
							// at 0.
							float.TryParse(size.ToString(), out markerWidth);
							try
							{
								customSize = marker.__ne7f6c011776e8db7cd330b54().Count <= index ? 0d : Convert.ToDouble(marker.__ne7f6c011776e8db7cd330b54()[index]);
							}
							catch (Exception ex)
							{
								ErrorLogger.aepy(ex);
							}
							size = (double)bounds.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (customSize / valueAxis.__n8527a891e224136950ff32ca());
							float.TryParse(size.ToString(), out markerHeight);
							break;
						case TabStop.Fixed:
							size = (double)bounds.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (marker.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
							float.TryParse(size.ToString(), out markerWidth);
							markerHeight = markerWidth;
							break;
						case TabStop.Proportional:
							size = (double)bounds.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (dataPoint.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (marker.__n4e07408562bedb8b60ce05c1() / 100d));
							float.TryParse(size.ToString(), out markerWidth);
							markerHeight = markerWidth;
							break;
						// The marker is first placed at the series average, measured from the
						// baseline like a bar top.
						case TabStop.Average:
							size = (double)bounds.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * marker.__n4e07408562bedb8b60ce05c1();
							float.TryParse(size.ToString(), out markerWidth);
							markerHeight = markerWidth;
							float averageY = baseline - (float)(average / (axisMax - axisMin) * bounds.Height);
							marker.rcv(new PointF(markerPosition.X, averageY), markerWidth, markerHeight);
							break;
						case TabStop.Auto:
							if (bounds.Height <= bounds.Width)
							{
								markerWidth = (float)((double)bounds.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * 1.2);
							}
							else
							{
								markerWidth = (float)((double)bounds.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * 0.8);
							}
							markerHeight = markerWidth;
							break;
					}

					// All markers except Auto are moved off the baseline by the stacked height, in
					// the direction set by the value's sign and the axis flag.
					if (marker.__n7902699be42c8a8e46fbbb45() != TabStop.Auto)
					{
						if (valueAxis.__n2c624232cdd221771294dfbb())
						{
							if (value < 0d)
							{
								markerPosition.Y -= stackedHeight;
							}
							else
							{
								markerPosition.Y += stackedHeight;
							}
						}
						else if (value < 0d)
						{
							markerPosition.Y += stackedHeight;
						}
						else
						{
							markerPosition.Y -= stackedHeight;
						}
						marker.rcv(markerPosition, markerWidth, markerHeight);
					}
				}

				float top;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					// The bar's outer end sits at the stacked total and reaches back barHeight
					// toward the baseline. In the normal case with stackedHeight 34 and baseline
					// 200, the top is at 166.
					top = value < 0d ? baseline - stackedHeight : baseline + stackedHeight - barHeight;
				}
				else
				{
					top = value < 0d ? baseline + stackedHeight - barHeight : baseline - stackedHeight;
				}

				if (dataPoint.amhz().tcy())
				{
					// This cancels the extra pixel added to the height below.
					barHeight--;
				}

				RectangleF bar = new RectangleF(left, top, barWidth, barHeight + 1f);
				// The top is clipped to bounds.Y, and the bottom is trimmed only when it passes
				// Bottom by more than one pixel.
				if (bar.Y < bounds.Y)
				{
					bar.Height -= bounds.Y - bar.Y;
					bar.Y = (float)bounds.Y;
				}
				if (bar.Bottom > bounds.Bottom + 1)
				{
					bar.Height -= bar.Bottom - bounds.Bottom;
				}

				// Bars lying wholly outside the horizontal bounds produce no entry and no label
				// data.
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

					// Clipped slivers are dropped. With barWidth 20 the limit is 19/3, so the bar
					// must be at least about 5.33 wide.
					if (bar.Width + 1f >= (barWidth - 1f) / 3f)
					{
						if (!isEmpty)
						{
							// A zero-height bar skips ClipToBounds but can still produce an entry.
							ClipToBounds(context, dataPoint, bar, baseline, valueAxis, bounds);
						}

						object[] entry = new object[5];
						bool above;
						// A bar whose centre lies above the baseline counts as above. A zero value
						// falls back on the value-axis flag.
						if (bar.Y + bar.Height / 2f < baseline)
						{
							above = true;
						}
						else if (value != 0d)
						{
							above = false;
						}
						else
						{
							above = !valueAxis.__n2c624232cdd221771294dfbb();
						}

						entry[0] = seriesId;
						entry[1] = index;
						entry[2] = bar;
						entry[3] = categoryAxis;
						entry[4] = above;
						// With this point flag set, the point gets no entry but can still add
						// label data.
						if (!dataPoint.__n5feceb66ffc86f38d952786c())
						{
							result.Add(entry);
						}
						if (series.__neb1e33e8a81b697b75855af6())
						{
							labelInfo.Add(bar);
							labelInfo.Add(above);
						}
					}
				}
			}

			// Called for every category, including null points, which pass an empty labelInfo.
			batq(context, series, ref labelState, labelInfo);
		}

		return result;
	}
}
