/*
 * Lays out one series of a 100% stacked line chart by turning each category value into its stacked
 * share of the category total and placing it in plot coordinates. From those positions it feeds
 * error bars, drop lines, series lines, high-low lines and up/down bars. Every series in the same
 * axis group with one of the two stacked line types is walked in builder order, because a point's
 * height depends on the series before it and on the total over all of them. Only the series passed
 * in is drawn and reported. The positions of the other series are kept so the per-category passes
 * at the end can compare all series. Time-scale category axes are handed to LayoutPoints instead.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayout2
{
	/// <summary>
	/// Returns one object[4] per placed point of series, holding its order, category index,
	/// location and the category axis; missing points and zero-total categories add no entry.
	/// </summary>
	internal static ArrayList BuildLayout(RenderContext3 context, ChartSeries2 series, Rectangle plotArea, float bottom, int pointCount)
	{
		ChartModel chart = series.avkb();
		ChartType_Chart[] stackedTypes = new ChartType_Chart[2];
		stackedTypes[0] = ChartType_Chart.Line100PercentStacked;
		stackedTypes[1] = ChartType_Chart.Line100PercentStackedWithDataMarkers;
		AxisGroup axisGroup = series.avkr();
		AxisScale2 categoryAxis;
		AxisScale2 valueAxis;
		// The primary group reads the primary category and value axes, and any other group reads
		// the secondary pair.
		if (axisGroup == AxisGroup.Primary)
		{
			categoryAxis = chart.__n6b51d431df5d7f141cbececc();
			valueAxis = chart.agha();
		}
		else
		{
			categoryAxis = chart.aggt();
			valueAxis = chart.aghb();
		}
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.TimeScale)
		{
			return LayoutPoints(context, series, plotArea, bottom);
		}
		float zeroY;
		// Puts the zero line at its share of the axis range. For example, with plotArea.Y 100,
		// height 200, maximum 100 and minimum -100, the non-reversed branch gives 100 + 0.5 * 200
		// = 200, the middle of the plot.
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			zeroY = plotArea.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
		}
		else
		{
			zeroY = plotArea.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
		}
		ChartBuilder builder = chart.aggy();
		_ = builder.Count;
		float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
		double minimum = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		double maximum = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		bool hasDropLines = series.__n9400f1b21cb527d7fa3d3eab();
		AxisOwner dropLines = series.avkm();
		AxisOwner highLowLines = series.avkn();
		LabelBounds upBars = series.__n4e07408562bedb8b60ce05c1();
		LabelBounds downBars = series.avkp();
		ArrayList result = new ArrayList();
		int slotCount = 0;
		// When either flag is set, each point sits centred in its own slot: 5 points give 5 slots.
		// Otherwise points sit on slot edges, so 5 points give 4 slots, and a single point is kept
		// at 1 slot to avoid dividing by zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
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
		double slotWidth = (double)plotArea.Width / (double)slotCount;
		ArrayList seriesPoints = new ArrayList();
		// stackIndex is used as the count of leading seriesList entries stacked beneath current.
		IList seriesList = builder.avlr(axisGroup, stackedTypes);
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			ChartSeries2 current = (ChartSeries2)seriesList[seriesIndex];
			int stackIndex = builder.avlr(current, axisGroup, stackedTypes);
			int seriesOrder = current.avkt();
			ArrayList points = new ArrayList();
			DataPointCollection2 dataPoints = current.avkj();
			double average = 0.0;
			int averagedCount = 0;
			// The mean of the valid values is only used by standard-deviation error bars.
			for (int i = 0; i < pointCount; i++)
			{
				DataPoint dataPoint = dataPoints.aeoa(i);
				if (dataPoint != null && !dataPoint.__n5feceb66ffc86f38d952786c() && !dataPoint.__n6b86b273ff34fce19d6b804e())
				{
					average += dataPoint.__n3fdba35f04dc8c462986c992();
					averagedCount++;
				}
			}
			// Missing, blank and excluded points are left out of the sum and the division.
			if (averagedCount > 0)
			{
				average /= averagedCount;
			}
			for (int index = 0; index < pointCount; index++)
			{
				DataPoint point = dataPoints.aeoa(index);
				if (point == null || point.__n5feceb66ffc86f38d952786c())
				{
					points.Add(null);
					continue;
				}
				// The 1 pixel nudge and the half-slot centring are measured from the left edge. A
				// reversed category axis then mirrors the result across the plot width.
				double pointX = (float)slotWidth * index + 1f;
				if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
				{
					pointX += (float)(slotWidth / 2.0);
				}
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					pointX = plotArea.X + plotArea.Width - pointX;
				}
				else
				{
					pointX = plotArea.X + pointX;
				}
				double value = point.__n3fdba35f04dc8c462986c992();
				double stacked = value;
				double total = 0.0;
				// Positive values stack only on earlier positive values, and negative values stack
				// only on earlier non-positive ones, so the two signs grow away from zero
				// separately.
				if (value >= 0.0)
				{
					for (int k = 0; k < stackIndex; k++)
					{
						DataPoint other = ((ChartSeries2)seriesList[k]).avkj().aeoa(index);
						if (other != null)
						{
							double otherValue = other.__n3fdba35f04dc8c462986c992();
							if (otherValue > 0.0)
							{
								stacked += otherValue;
							}
						}
					}
				}
				else
				{
					for (int k = 0; k < stackIndex; k++)
					{
						DataPoint other = ((ChartSeries2)seriesList[k]).avkj().aeoa(index);
						if (other != null)
						{
							double otherValue = other.__n3fdba35f04dc8c462986c992();
							if (otherValue <= 0.0)
							{
								stacked += otherValue;
							}
						}
					}
				}
				// The total sums absolute values of every series in this category, including
				// series after current, so the top series reaches 100%.
				for (int k = 0; k < seriesList.Count; k++)
				{
					DataPoint other = ((ChartSeries2)seriesList[k]).avkj().aeoa(index);
					if (other != null)
					{
						double otherValue = other.__n3fdba35f04dc8c462986c992();
						total += Math.Abs(otherValue);
					}
				}
				// When every series is zero or missing here, an empty placeholder is added to the
				// list, so the later positions in this series keep their own index and the high-low
				// and up/down passes pair them with the right category.
				if (total == 0.0)
				{
					points.Add(null);
					continue;
				}
				// Converts the stacked percent into pixels over the axis range. For example, with
				// earlier value 20, current value 30 and total 50, the stacked value is 50, which
				// gives 100 percent; with an axis range of 100 and a height of 200, the offset is
				// 200.
				float offset = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
				SeriesFormat errorBars = series.avkd();
				PointF barPoint = new PointF((float)pointX, zeroY);
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBars != null)
				{
					double length;
					// This is the pixel height of one gap between axis ticks, or 0 when the axis
					// has fewer than two ticks.
					double tickInterval = valueAxis.ahxb.Count > 1 ? (double)plotArea.Height / (valueAxis.ahxb.Count - 1) : 0d;
					switch (errorBars.__n7902699be42c8a8e46fbbb45())
					{
					case TabStop.Custom:
					{
						double custom = 0.0;
						// If conversion throws, the error is logged and custom keeps its previous
						// value, which for the minus side is the plus amount.
						try
						{
							custom = (errorBars.__nef2d127de37b942baad06145().Count <= index) ? 0.0 : Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[index]);
						}
						catch (Exception ex)
						{
							ErrorLogger.aepy(ex);
						}
						length = tickInterval * (custom / valueAxis.__n8527a891e224136950ff32ca());
						// The double goes through a string into a float, and a failed parse leaves
						// the length at 0.
						float.TryParse(length.ToString(), out plusLength);
						try
						{
							custom = (errorBars.__ne7f6c011776e8db7cd330b54().Count <= index) ? 0.0 : Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[index]);
						}
						catch (Exception ex)
						{
							ErrorLogger.aepy(ex);
						}
						length = tickInterval * (custom / valueAxis.__n8527a891e224136950ff32ca());
						float.TryParse(length.ToString(), out minusLength);
						break;
					}
					case TabStop.Fixed:
						length = tickInterval * (errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
						float.TryParse(length.ToString(), out plusLength);
						minusLength = plusLength;
						break;
					case TabStop.Percentage:
						// Percentage bars scale with the point's own raw value, not its stacked
						// share.
						length = tickInterval * (point.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBars.__n4e07408562bedb8b60ce05c1() / 100.0));
						float.TryParse(length.ToString(), out plusLength);
						minusLength = plusLength;
						break;
					case TabStop.StandardDeviation:
					{
						length = tickInterval * errorBars.__n4e07408562bedb8b60ce05c1();
						float.TryParse(length.ToString(), out plusLength);
						minusLength = plusLength;
						// Standard-deviation bars are anchored at the series average measured up
						// from bottom, not at the stacked point, and only for the target series.
						float averageY = bottom - (float)(average / (maximum - minimum) * plotArea.Height);
						PointF averagePoint = new PointF(barPoint.X, averageY);
						if (current.Equals(series))
						{
							errorBars.rcv(averagePoint, plusLength, minusLength);
						}
						break;
					}
					case TabStop.StandardError:
						// Standard error uses a fixed 1.2 tick intervals in wide or square plots
						// and 0.8 in tall ones.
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
					// The bar anchor follows the same direction rules as pointY below, so it ends
					// on the plotted point.
					if (errorBars.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
					{
						if (valueAxis.__n2c624232cdd221771294dfbb())
						{
							if (value < 0.0)
							{
								barPoint.Y -= offset;
							}
							else
							{
								barPoint.Y += offset;
							}
						}
						else if (value < 0.0)
						{
							barPoint.Y += offset;
						}
						else
						{
							barPoint.Y -= offset;
						}
					}
				}
				if (current.Equals(series) && errorBars != null && errorBars.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
				{
					errorBars.rcv(barPoint, plusLength, minusLength);
				}
				float pointY;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					// On a reversed value axis, positive shares move down from zeroY; otherwise
					// they move up.
					pointY = (value < 0.0) ? (zeroY - offset) : (zeroY + offset);
				}
				else
				{
					pointY = (value < 0.0) ? (zeroY + offset) : (zeroY - offset);
				}
				PointF location = new PointF((float)pointX, pointY);
				points.Add(location);
				// Only the requested series gets drop lines down to bottom, a stored point
				// position and a result entry.
				if (current.Equals(series))
				{
					if (hasDropLines)
					{
						dropLines.__n5feceb66ffc86f38d952786c((float)pointX, pointY, (float)pointX, bottom);
					}
					point.amhx().atgu((float)pointX, pointY);
					object[] entry = new object[4];
					entry[0] = seriesOrder;
					entry[1] = index;
					entry[2] = location;
					entry[3] = categoryAxis;
					result.Add(entry);
				}
			}
			if (current.Equals(series))
			{
				// Lines are drawn once the whole series is placed, and the null placeholders stay
				// in the list.
				DrawSeriesLines(context, current, points, plotArea);
			}
			seriesPoints.Add(points);
		}
		// For each category, the plotted positions of all series are compared to place the
		// high-low line and the up/down bar.
		for (int index = 0; index < pointCount; index++)
		{
			bool hasMax = false;
			bool hasMin = false;
			float maxY = 0f;
			float minY = 0f;
			float x = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			for (int s = 0; s < seriesPoints.Count; s++)
			{
				ArrayList points = (ArrayList)seriesPoints[s];
				if (points.Count <= index || points[index] == null)
				{
					continue;
				}
				PointF location = (PointF)points[index];
				x = location.X;
				// The first valid point seeds maxY and the second sets the pair in order. After
				// that, maxY tracks the largest Y coordinate and minY the smallest, so a line
				// needs at least two points.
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
				// First means seriesList index 0 and last means the final index, so with a single
				// series hasLast stays false and no bar is drawn.
				if (s == 0)
				{
					firstY = location.Y;
					hasFirst = true;
				}
				else if (s == seriesPoints.Count - 1)
				{
					lastY = location.Y;
					hasLast = true;
				}
			}
			if (series.__nf5ca38f748a1d6eaf726b8a4() && hasMax && hasMin)
			{
				highLowLines.__n5feceb66ffc86f38d952786c(x, maxY, x, minY);
			}
			if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
			{
				// The bar width shrinks the slot by the gap setting. For example, a slot of 60
				// pixels with a gap of 150 gives 60 / 2.5 = 24.
				int barWidth = (int)(slotWidth / (1f + gapWidth));
				RectangleF bar = default(RectangleF);
				// When the first series lies at or above the last on screen, the span uses the
				// down-bar format; otherwise it uses the up-bar format.
				if (firstY <= lastY)
				{
					bar.Width = (float)barWidth;
					bar.Height = lastY - firstY;
					bar.X = x - bar.Width / 2f;
					bar.Y = firstY;
					FitLabelRect(context, downBars, bar);
				}
				else
				{
					bar.Width = (float)barWidth;
					bar.Height = firstY - lastY;
					bar.X = x - bar.Width / 2f;
					bar.Y = lastY;
					FitLabelRect(context, upBars, bar);
				}
			}
		}
		return result;
	}
}
