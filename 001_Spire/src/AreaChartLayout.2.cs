/*
 * Builds the screen points for one series of a stacked area chart and hands them to
 * DrawStackedBands, which fills the returned list. Axis orientation decides the path: one case is
 * delegated to BuildSeriesPoints, and otherwise the points are computed here. Each point is placed
 * as the running total of the series below it in the stack, measured from the zero line of the
 * value axis. Error-bar extents for the requested series are computed along the way. The series
 * just below it is laid out first, because gaps in the requested series fall back to its points.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AreaChartLayout
{
	internal static ArrayList LayoutDataPoints(RenderContext2 context, ChartModel2 dataSource, ChartSeries2 series, Rectangle bounds, float baseline, int pointCount)
	{
		ArrayList result = new ArrayList();
		// Fewer than two points cannot form an area, so the result stays empty.
		if (pointCount < 2)
		{
			return result;
		}
		ChartGrouping axisGroup = series.axvi();
		ChartType_Chart chartType = ChartType_Chart.AreaStacked;
		ValueAxis categoryAxis;
		ValueAxis valueAxis;
		if (axisGroup == ChartGrouping.Primary)
		{
			categoryAxis = dataSource.cxj();
			valueAxis = dataSource.cxr();
		}
		else
		{
			categoryAxis = dataSource.cxk();
			valueAxis = dataSource.cxs();
		}
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Left)
		{
			return BuildSeriesPoints(context, dataSource, series, bounds, baseline, axisGroup);
		}
		float zeroLine;
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			// Places value zero at max/(max-min) of the height. With min -10, max 30 and height
			// 200 this is 150 px: up from Bottom under the axis flag, otherwise down from Y.
			zeroLine = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		else
		{
			zeroLine = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		ChartSeriesCollection seriesCollection = dataSource.cxp();
		double axisMinimum = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		double axisMaximum = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		bool seriesFlag = series.__n9400f1b21cb527d7fa3d3eab();
		ChartDataLabels dataLabels = series.axvd();
		int slotCount;
		// With 4 points and width 300, the non-flag case makes 3 slots of 100 px with points on
		// the slot edges. Under either flag it makes 4 slots of 75 px, and each point is later
		// shifted half a slot.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || dataSource.__n624b60c58c9d8bfb6ff1886c())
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
		ArrayList stackedPoints = new ArrayList();
		IList groupSeries = seriesCollection.GetSeriesByAxisAndTypes(axisGroup, new ChartType_Chart[] { chartType });
		// Holds at most two series: the one just below in stacking order, if any, and then the
		// requested series. Their point lists in stackedPoints follow this order.
		ArrayList bandSeries = new ArrayList();
		int seriesIndex = seriesCollection.IndexOfSeries(series, axisGroup, new ChartType_Chart[] { chartType });
		ChartSeries2 previousSeries = null;
		if (seriesIndex > 0)
		{
			previousSeries = seriesCollection.FindSeriesAtIndex(seriesIndex - 1, axisGroup, new ChartType_Chart[] { chartType });
		}
		if (previousSeries != null)
		{
			bandSeries.Add(previousSeries);
		}
		bandSeries.Add(series);
		for (int i = 0; i < bandSeries.Count; i++)
		{
			ChartSeries2 current = (ChartSeries2)bandSeries[i];
			int currentIndex = seriesCollection.IndexOfSeries(current, axisGroup, new ChartType_Chart[] { chartType });
			int dataIndex = current.axvk();
			ArrayList points = new ArrayList();
			DataPointList dataPoints = seriesCollection.SeriesAt(dataIndex).axva();
			// Missing or flagged points are left out of the sum but still counted in pointCount,
			// so they act as zero for both the mean and the population deviation below.
			double average = 0.0;
			for (int j = 0; j < pointCount; j++)
			{
				DataPoint2 dataPoint = dataPoints.ahyq(j);
				if (dataPoint != null && !dataPoint.__n5feceb66ffc86f38d952786c())
				{
					average += dataPoint.__n3fdba35f04dc8c462986c992();
				}
			}
			average /= pointCount;
			double deviation = 0.0;
			for (int j = 0; j < pointCount; j++)
			{
				DataPoint2 devPoint = dataPoints.ahyq(j);
				double devValue = (devPoint != null && !devPoint.__n5feceb66ffc86f38d952786c()) ? devPoint.__n3fdba35f04dc8c462986c992() : 0.0;
				deviation += (devValue - average) * (devValue - average);
			}
			deviation = Math.Sqrt(deviation / pointCount);
			for (int j = 0; j < pointCount; j++)
			{
				DataPoint2 dataPoint = dataPoints.ahyq(j);
				double position = (float)slotWidth * j + 1f;
				if (categoryAxis.__n5feceb66ffc86f38d952786c() || dataSource.__n624b60c58c9d8bfb6ff1886c())
				{
					position += (float)(slotWidth / 2.0);
				}
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					position = bounds.X + bounds.Width - position;
				}
				else
				{
					position = bounds.X + position;
				}
				// Every j adds exactly one point to the list, so each stacked list has pointCount
				// entries and lowerIndex is always in range.
				if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c())
				{
					PointF basePoint = new PointF((float)position, baseline);
					// A gap takes the point already built at this slot for the earlier band,
					// mirrored when the category axis is reversed. The bottom band (i == 0) always
					// drops to the baseline.
					int lowerIndex = categoryAxis.__n2c624232cdd221771294dfbb() ? pointCount - 1 - j : j;
					for (int k = i; k > 0; k--)
					{
						if (((ArrayList)stackedPoints[k - 1])[lowerIndex] != null)
						{
							basePoint = (PointF)((ArrayList)stackedPoints[k - 1])[lowerIndex];
							break;
						}
					}
					if (i == 0)
					{
						basePoint = new PointF((float)position, baseline);
					}
					InsertPointSorted(basePoint, points);
					continue;
				}
				double total = dataPoint.__n3fdba35f04dc8c462986c992();
				// Adds the values at slot j of every series ahead of this one in the group, giving
				// the cumulative stacked height.
				for (int k = 0; k < currentIndex; k++)
				{
					DataPoint2 belowPoint = ((ChartSeries2)groupSeries[k]).axva().ahyq(j);
					if (belowPoint != null)
					{
						total += belowPoint.__n3fdba35f04dc8c462986c992();
					}
				}
				// Totals of 20 on a 40-unit range at height 200 give 100 px. The point goes above
				// the zero line for positive totals and below it for negative ones, and both
				// directions swap under the axis flag.
				float offset = (float)Math.Abs(total) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					offset = total <= 0.0 ? zeroLine - offset : zeroLine + offset;
				}
				else
				{
					offset = total <= 0.0 ? zeroLine + offset : zeroLine - offset;
				}
				PointF location = new PointF((float)position, offset);
				InsertPointSorted(location, points);
				if (!current.Equals(series))
				{
					continue;
				}
				// Error bars are computed only for the requested series, never for the band below
				// it.
				DataLabel3 errorBars = series.axuu();
				if (errorBars == null)
				{
					continue;
				}
				float plusAmount = 0f;
				float minusAmount = 0f;
				// The pixel spacing between consecutive entries of valueAxis.pcl. It is 0 when
				// there are fewer than two entries, which makes every bar length 0.
				double tickInterval = valueAxis.pcl.Count > 1 ? (double)bounds.Height / (valueAxis.pcl.Count - 1) : 0.0;
				switch (errorBars.__n7902699be42c8a8e46fbbb45())
				{
					case LabelPosition2.Custom:
						double customValue = 0.0;
						try
						{
							customValue = errorBars.__nef2d127de37b942baad06145().Count <= j ? 0.0 : Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[j]);
						}
						catch (Exception ex)
						{
							ErrorLogger.aeqe(ex);
						}
						// If a conversion throws, customValue keeps its earlier value: 0 for the
						// plus amount, and the plus value for the minus amount.
						double plusSize = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
						// A parse failure leaves the amount at 0.
						float.TryParse(plusSize.ToString(), out plusAmount);
						try
						{
							customValue = errorBars.__ne7f6c011776e8db7cd330b54().Count <= j ? 0.0 : Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[j]);
						}
						catch (Exception ex)
						{
							ErrorLogger.aeqe(ex);
						}
						double minusSize = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
						float.TryParse(minusSize.ToString(), out minusAmount);
						break;
					case LabelPosition2.FixedValue:
						double fixedSize = tickInterval * (errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
						float.TryParse(fixedSize.ToString(), out plusAmount);
						minusAmount = plusAmount;
						break;
					case LabelPosition2.Percentage:
						// The percentage applies to the point's own value, not to the stacked
						// total.
						double percentSize = tickInterval * (dataPoint.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBars.__n4e07408562bedb8b60ce05c1() / 100.0));
						float.TryParse(percentSize.ToString(), out plusAmount);
						minusAmount = plusAmount;
						break;
					case LabelPosition2.StandardDeviation:
						double deviationSize = tickInterval * (deviation * errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
						float.TryParse(deviationSize.ToString(), out plusAmount);
						minusAmount = plusAmount;
						// The deviation bar is centred on the series mean rather than on the
						// point, so it is emitted here and skipped by the general call below.
						float averageOffset = (float)(average / (axisMaximum - axisMinimum) * bounds.Height);
						float averageY = valueAxis.__n2c624232cdd221771294dfbb() ? zeroLine + averageOffset : zeroLine - averageOffset;
						errorBars.aepb(new PointF(location.X, averageY), plusAmount, minusAmount);
						break;
					case LabelPosition2.StandardError:
						// These lengths are fixed multiples of the tick spacing and do not depend
						// on the data.
						if (bounds.Height <= bounds.Width)
						{
							plusAmount = (float)(tickInterval * 1.2);
						}
						else
						{
							plusAmount = (float)(tickInterval * 0.8);
						}
						minusAmount = plusAmount;
						break;
				}
				// Values not handled by the switch still reach this call, with both amounts 0.
				if (errorBars.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
				{
					errorBars.aepb(location, plusAmount, minusAmount);
				}
			}
			stackedPoints.Add(points);
		}
		DrawStackedBands(context, bandSeries, stackedPoints, baseline, seriesFlag, dataLabels, result, categoryAxis);
		return result;
	}
}
