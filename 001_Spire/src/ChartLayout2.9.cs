/*
 * Lays out one line series from a stacked-line group as screen points and draws its lines, drop
 * lines and error bars. It also draws the high-low lines and up/down bars shared by the whole
 * stacked group. BuildLayout first maps the value axis onto the bounds and splits the width into
 * category slots. It then walks every stacked series in the group, adding the values below each
 * point, so the target series lands at its stacked height. A second pass over the stored points of
 * every series finds the extremes for each category. Category axes set to Between are passed to
 * LayoutSeries.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayout2
{
	/// <summary>
	/// Returns one object[] of { seriesOrder, pointIndex, location, categoryAxis } for each
	/// non-null point of series. Other series in the group are only measured, so that stacking and
	/// per-category extremes can be found.
	/// </summary>
	internal static ArrayList BuildLayout(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseline, int pointCount)
	{
		ChartModel model = series.avkb();
		ChartType_Chart[] stackedTypes = new ChartType_Chart[] { ChartType_Chart.LineStacked, ChartType_Chart.LineStackedWithDataMarkers };
		AxisGroup group = series.avkr();
		AxisScale2 categoryAxis;
		AxisScale2 valueAxis;
		if (group != AxisGroup.Secondary)
		{
			categoryAxis = model.aggt();
			valueAxis = model.aghb();
		}
		else
		{
			categoryAxis = model.__n6b51d431df5d7f141cbececc();
			valueAxis = model.agha();
		}

		// Between placement uses LayoutSeries, and none of the stacking below runs.
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Between)
		{
			return LayoutSeries(context, series, bounds, baseline);
		}

		// zeroY is the pixel row of value zero. With axisMin -10, axisMax 30, Height 100, Y 100
		// and Bottom 200, the flagged branch gives 200 - 0.75*100 = 125 and the other gives 100 +
		// 75 = 175.
		float zeroY;
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			zeroY = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		else
		{
			zeroY = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}

		ChartBuilder builder = model.aggy();
		float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;
		double axisMin = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		double axisMax = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		bool drawDropLines = series.__n9400f1b21cb527d7fa3d3eab();
		AxisOwner dropLine = series.avkm();
		AxisOwner highLowLine = series.avkn();
		LabelBounds upBars = series.__n4e07408562bedb8b60ce05c1();
		LabelBounds downBars = series.avkp();
		ArrayList result = new ArrayList();

		// When either flag is set, each point sits in the middle of its own slot, giving
		// pointCount slots. Otherwise points sit on slot edges, giving pointCount - 1 gaps. A
		// single point still gets one slot so slotWidth never divides by zero.
		int slotCount;
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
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
		ArrayList allSeriesPoints = new ArrayList();
		// Only series of the two stacked line types in the same axis group take part.
		// previousCount is how many entries at the front of that list lie below current.
		IList stackedSeries = builder.avlr(group, stackedTypes);
		for (int seriesIndex = 0; seriesIndex < stackedSeries.Count; seriesIndex++)
		{
			ChartSeries2 current = (ChartSeries2)stackedSeries[seriesIndex];
			int previousCount = builder.avlr(current, group, stackedTypes, stackedSeries);
			int seriesOrder = current.avkt();
			ArrayList points = new ArrayList();
			DataPointCollection2 dataPoints = current.avkj();

			// The group average skips null samples and both flagged kinds. Only the
			// StandardDeviation case below uses it.
			double average = 0d;
			int averagedCount = 0;
			for (int k = 0; k < pointCount; k++)
			{
				DataPoint sample = dataPoints.aeoa(k);
				if (sample == null || sample.__n5feceb66ffc86f38d952786c() || sample.__n6b86b273ff34fce19d6b804e())
				{
					continue;
				}
				average += sample.__n3fdba35f04dc8c462986c992();
				averagedCount++;
			}
			// Divides by the number of samples summed, so blanks are left out of the average.
			if (averagedCount > 0)
			{
				average /= averagedCount;
			}

			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				DataPoint point = dataPoints.aeoa(pointIndex);
				// A null entry is still added so that each list index matches pointIndex, which
				// the per-category pass depends on.
				if (point == null || point.__n5feceb66ffc86f38d952786c())
				{
					points.Add(null);
					continue;
				}

				// With slotWidth 80, pointIndex 2 gives 161. Centred slots add 40 for 201, and the
				// flagged category axis measures that distance from the right edge instead of the
				// left.
				double positionX = (float)slotWidth * pointIndex + 1f;
				if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
				{
					positionX += (float)(slotWidth / 2d);
				}
				if (!categoryAxis.__n2c624232cdd221771294dfbb())
				{
					positionX = bounds.X + positionX;
				}
				else
				{
					positionX = bounds.X + bounds.Width - positionX;
				}

				double value = point.__n3fdba35f04dc8c462986c992();
				double stackedValue = value;
				// Positive values stack only on positive values below, and negative values only on
				// zero or negative ones. With 3 and -2 below, a value of 4 becomes 7 and a value
				// of -1 becomes -3.
				if (value >= 0d)
				{
					for (int k = 0; k < previousCount; k++)
					{
						DataPoint below = ((ChartSeries2)stackedSeries[k]).avkj().aeoa(pointIndex);
						if (below == null)
						{
							continue;
						}
						double belowValue = below.__n3fdba35f04dc8c462986c992();
						if (belowValue > 0d)
						{
							stackedValue += belowValue;
						}
					}
				}
				else
				{
					for (int k = 0; k < previousCount; k++)
					{
						DataPoint below = ((ChartSeries2)stackedSeries[k]).avkj().aeoa(pointIndex);
						if (below == null)
						{
							continue;
						}
						double belowValue = below.__n3fdba35f04dc8c462986c992();
						if (belowValue <= 0d)
						{
							stackedValue += belowValue;
						}
					}
				}

				// offset is the stacked magnitude in pixels. 7 on a range of 40 with Height 100
				// gives 17.5.
				float offset = (float)Math.Abs(stackedValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				SeriesFormat format = series.avkd();
				PointF anchor = new PointF((float)positionX, zeroY);
				float upperHeight = 0f;
				float lowerHeight = 0f;
				if (format != null)
				{
					double levelValue;
					double scaled;
					// tickInterval is the pixel gap between consecutive ahxb entries, or zero when
					// there are fewer than two.
					double tickInterval = valueAxis.ahxb.Count > 1 ? (double)bounds.Height / (valueAxis.ahxb.Count - 1) : 0d;
					switch (format.__n7902699be42c8a8e46fbbb45())
					{
						// Custom takes the upper and lower amounts for each point from two
						// separate lists. An index past a list's end yields zero.
						case TabStop.Custom:
							levelValue = 0d;
							try
							{
								levelValue = format.__nef2d127de37b942baad06145().Count > pointIndex ? Convert.ToDouble(format.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
							}
							catch (Exception ex)
							{
								ErrorLogger.aepy(ex);
							}
							// Dividing by that value axis member and multiplying by tickInterval
							// turns an amount in value units into pixels.
							scaled = tickInterval * (levelValue / valueAxis.__n8527a891e224136950ff32ca());
							float.TryParse(scaled.ToString(), out upperHeight);
							try
							{
								levelValue = format.__ne7f6c011776e8db7cd330b54().Count <= pointIndex ? 0d : Convert.ToDouble(format.__ne7f6c011776e8db7cd330b54()[pointIndex]);
							}
							catch (Exception ex)
							{
								ErrorLogger.aepy(ex);
							}
							scaled = tickInterval * (levelValue / valueAxis.__n8527a891e224136950ff32ca());
							float.TryParse(scaled.ToString(), out lowerHeight);
							break;
						case TabStop.Fixed:
							scaled = tickInterval * (format.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
							float.TryParse(scaled.ToString(), out upperHeight);
							lowerHeight = upperHeight;
							break;
						// The bar amount is the given percentage of this point's own value, not of
						// the stacked total.
						case TabStop.Percentage:
							scaled = tickInterval * (point.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (format.__n4e07408562bedb8b60ce05c1() / 100d));
							float.TryParse(scaled.ToString(), out upperHeight);
							lowerHeight = upperHeight;
							break;
						// These bars are drawn once per point at the group average's height,
						// measured from baseline. The anchor is not moved, and the later rcv call
						// skips this case.
						case TabStop.StandardDeviation:
							scaled = tickInterval * format.__n4e07408562bedb8b60ce05c1();
							float.TryParse(scaled.ToString(), out upperHeight);
							lowerHeight = upperHeight;
							float averageY = baseline - (float)(average / (axisMax - axisMin) * bounds.Height);
							if (current.Equals(series))
							{
								format.rcv(new PointF(anchor.X, averageY), upperHeight, lowerHeight);
							}
							break;
						// The height is a fixed share of the tick spacing: 1.2 ticks when the plot
						// is wider than tall or square, 0.8 ticks when taller.
						case TabStop.StandardError:
							if (bounds.Height <= bounds.Width)
							{
								upperHeight = (float)(tickInterval * 1.2);
							}
							else
							{
								upperHeight = (float)(tickInterval * 0.8);
							}
							lowerHeight = upperHeight;
							break;
					}

					// The anchor moves from zeroY to the stacked point. The direction flips with
					// the sign of the value and with the value axis flag, matching positionY
					// below.
					if (format.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
					{
						if (valueAxis.__n2c624232cdd221771294dfbb())
						{
							if (value < 0d)
							{
								anchor.Y -= offset;
							}
							else
							{
								anchor.Y += offset;
							}
						}
						else
						{
							if (value < 0d)
							{
								anchor.Y += offset;
							}
							else
							{
								anchor.Y -= offset;
							}
						}
					}
				}

				// Only the requested series gets error bars. StandardDeviation has already called
				// rcv above.
				if (current.Equals(series) && format != null && format.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
				{
					format.rcv(anchor, upperHeight, lowerHeight);
				}

				float positionY;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					positionY = value < 0d ? zeroY - offset : zeroY + offset;
				}
				else
				{
					positionY = value < 0d ? zeroY + offset : zeroY - offset;
				}

				PointF location = new PointF((float)positionX, positionY);
				points.Add(location);
				// Drop lines, point coordinates and result entries are produced only for the
				// requested series.
				if (current.Equals(series))
				{
					if (drawDropLines)
					{
						dropLine.__n5feceb66ffc86f38d952786c((float)positionX, positionY, (float)positionX, baseline);
					}
					point.amhx().atgu((float)positionX, positionY);
					result.Add(new object[] { seriesOrder, pointIndex, location, categoryAxis });
				}
			}

			// The count includes null entries, so a series with one real point and one blank still
			// reaches DrawSeriesLines.
			if (current.Equals(series) && points.Count > 1)
			{
				DrawSeriesLines(context, series, points, bounds);
			}
			allSeriesPoints.Add(points);
		}

		// Each category is scanned across every stacked series' stored points to find its extremes
		// and its first and last values.
		for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
		{
			bool hasMax = false;
			bool hasMin = false;
			float maxY = 0f;
			float minY = 0f;
			float centerX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			for (int seriesIndex = 0; seriesIndex < allSeriesPoints.Count; seriesIndex++)
			{
				ArrayList points = (ArrayList)allSeriesPoints[seriesIndex];
				if (points.Count <= pointIndex || points[pointIndex] == null)
				{
					continue;
				}

				PointF location = (PointF)points[pointIndex];
				centerX = location.X;
				// The first point only sets maxY and the second sets minY. A category with a
				// single non-null point therefore never gets a high-low line.
				if (!hasMax)
				{
					maxY = location.Y;
					hasMax = true;
				}
				else if (!hasMin)
				{
					if (maxY < location.Y)
					{
						minY = maxY;
						maxY = location.Y;
					}
					else
					{
						minY = location.Y;
					}
					hasMin = true;
				}
				else
				{
					if (maxY < location.Y)
					{
						maxY = location.Y;
					}
					if (minY > location.Y)
					{
						minY = location.Y;
					}
				}

				// firstY must come from series index 0 and lastY from the last index. A null at
				// either end, or a group with only one series, leaves no up/down bar for that
				// category.
				if (seriesIndex == 0)
				{
					firstY = location.Y;
					hasFirst = true;
				}
				else if (seriesIndex == allSeriesPoints.Count - 1)
				{
					lastY = location.Y;
					hasLast = true;
				}
			}

			if (series.__nf5ca38f748a1d6eaf726b8a4() && hasMax && hasMin)
			{
				highLowLine.__n5feceb66ffc86f38d952786c(centerX, maxY, centerX, minY);
			}

			if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
			{
				// With slotWidth 100 and a stored gap of 150, gapRatio is 1.5 and the bar is 40
				// wide.
				int barWidth = (int)(slotWidth / (1f + gapRatio));
				RectangleF bar = default(RectangleF);
				// A first value drawn at or above the last on screen uses downBars. Otherwise the
				// bar spans up from the last value and uses upBars.
				if (firstY <= lastY)
				{
					bar.Width = (float)barWidth;
					bar.Height = lastY - firstY;
					bar.X = centerX - bar.Width / 2f;
					bar.Y = firstY;
					FitLabelRect(context, downBars, bar);
				}
				else
				{
					bar.Width = (float)barWidth;
					bar.Height = firstY - lastY;
					bar.X = centerX - bar.Width / 2f;
					bar.Y = lastY;
					FitLabelRect(context, upBars, bar);
				}
			}
		}

		return result;
	}
}
