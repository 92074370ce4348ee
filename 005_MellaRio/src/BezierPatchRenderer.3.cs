/*
 * Builds the screen points of a percent-stacked area series, where each point's height is its
 * running stacked sum as a share of the absolute total at that category. The chosen axes, the
 * bounds and the zero-line position turn values into pixels. Two point lists are built, one for
 * the previous series in the same axis group (the lower edge) and one for this series (the upper
 * edge). Error bars are sized for this series only. DrawTreeConnectors then turns both lists into
 * the output collection.
 */
using System;
using System.Collections;

#pragma warning disable 1591

internal partial struct BezierPatchRenderer
{
	// Methods
	internal static ArrayList BuildPlotPoints(RenderContext2 context, ChartModel chart, DataSeries series, System.Drawing.Rectangle bounds, float baseline, int pointCount)
	{
		ArrayList result = new ArrayList();
		// Fewer than two points can't form an area, so the result stays empty.
		if (pointCount < 2)
		{
			return result;
		}

		LegendPosition group = series.agxv();
		TokenKind kind = TokenKind.Area;
		AxisScale categoryAxis;
		AxisScale valueAxis;
		if (group != LegendPosition.Secondary)
		{
			categoryAxis = chart.alex();
			valueAxis = chart.alfe();
		}
		else
		{
			categoryAxis = chart.__n3fdba35f04dc8c462986c992();
			valueAxis = chart.alfd();
		}

		// A vertical category axis goes to BuildSeries, so the horizontal layout below is skipped.
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Vertical)
		{
			return BuildSeries(context, chart, series, bounds, baseline, group);
		}

		// This is the zero-line pixel: with bounds 100 and 0, Y 0 and height 200, the unflagged
		// branch gives 0 + 100/100*200 = 200.
		float origin;
		if (valueAxis.__n73475cb40a568e8da8a045ce())
		{
			origin = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		else
		{
			origin = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}

		SeriesCollection2 allSeries = chart.alfb();
		_ = allSeries.Count;
		valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		bool seriesOption = series.__n9400f1b21cb527d7fa3d3eab();
		ArrowLineStyle lineStyle = series.__nef2d127de37b942baad06145();

		int categoryCount = pointCount;
		if (categoryAxis.arum)
		{
			categoryCount = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		}

		int intervals;
		// Points sit in the middle of categories here, so there are as many intervals as
		// categories. Otherwise points sit on the edges and there is one fewer, kept at least 1 so
		// step isn't divided by zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			intervals = categoryCount;
		}
		else
		{
			intervals = categoryCount - 1;
			if (intervals == 0)
			{
				intervals = 1;
			}
		}

		double step = (double)bounds.Width / (double)intervals;
		ArrayList pointLists = new ArrayList();
		IList stackedSeries = allSeries.own(group, new TokenKind[] { kind });
		ArrayList seriesList = new ArrayList();
		int seriesIndex = allSeries.own(series, group, new TokenKind[] { kind });
		DataSeries previousSeries = null;
		// The series just below this one in the group is listed first, so its points form the
		// lower edge before this series' upper edge.
		if (seriesIndex > 0)
		{
			previousSeries = allSeries.own(seriesIndex - 1, group, new TokenKind[] { kind });
		}
		if (previousSeries != null)
		{
			seriesList.Add((object)previousSeries);
		}
		seriesList.Add((object)series);

		for (int listIndex = 0; listIndex < seriesList.Count; listIndex++)
		{
			DataSeries current = (DataSeries)seriesList[listIndex];
			int currentIndex = allSeries.own(current, group, new TokenKind[] { kind });
			int currentNumber = current.agxx();
			ArrayList points = new ArrayList();
			DataPointCollection dataPoints = allSeries.own(currentNumber).agxm();

			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				DataPoint2 dataPoint = dataPoints.GetPoint(pointIndex);
				// For example, with step 50, point 2 is at 101 px, or 126 px when centred,
				// measured from the left edge or mirrored from the right.
				double x = (float)step * pointIndex + 1f;
				if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
				{
					x += (float)(step / 2d);
				}
				if (!categoryAxis.__n73475cb40a568e8da8a045ce())
				{
					x = bounds.X + x;
				}
				else
				{
					x = bounds.X + bounds.Width - x;
				}

				// A missing value takes the point from the nearest earlier list that has one at
				// this index. On the first list it drops to the baseline instead, because
				// previousList starts at 0 and the search never runs.
				if (dataPoint == null)
				{
					int previousList = listIndex;
					while (previousList > 0 && ((ArrayList)pointLists[previousList - 1])[pointIndex] == null)
					{
						previousList--;
					}
					if (previousList > 0)
					{
						points.Add((object)(System.Drawing.PointF)((ArrayList)pointLists[previousList - 1])[pointIndex]);
					}
					if (listIndex == 0)
					{
						points.Add((object)new System.Drawing.PointF((float)x, baseline));
					}
					continue;
				}

				double value = dataPoint.__n8527a891e224136950ff32ca();
				double stackedSum = value;
				double total = 0d;
				// stackedSum adds only the series ranked below this one, while total sums the
				// absolute values of every stacked series. For example, value 30 with 20 below and
				// a total of 100 gives 50.
				for (int below = 0; below < currentIndex; below++)
				{
					DataPoint2 belowPoint = ((DataSeries)stackedSeries[below]).agxm().GetPoint(pointIndex);
					if (belowPoint != null)
					{
						stackedSum += belowPoint.__n8527a891e224136950ff32ca();
					}
				}
				for (int other = 0; other < stackedSeries.Count; other++)
				{
					DataPoint2 otherPoint = ((DataSeries)stackedSeries[other]).agxm().GetPoint(pointIndex);
					if (otherPoint != null)
					{
						total += Math.Abs(otherPoint.__n8527a891e224136950ff32ca());
					}
				}

				float y = 0f;
				if (total != 0d)
				{
					// That 50 becomes 50%, and over an axis span of 100 on a 200 px height it is
					// 100 px from the origin.
					y = (float)Math.Abs(stackedSum) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				}
				// The sign of the stacked sum and the axis flag decide whether the offset goes
				// above or below the zero line.
				if (valueAxis.__n73475cb40a568e8da8a045ce())
				{
					if (!(stackedSum <= 0d))
					{
						y = origin + y;
					}
					else
					{
						y = origin - y;
					}
				}
				else
				{
					if (!(stackedSum <= 0d))
					{
						y = origin - y;
					}
					else
					{
						y = origin + y;
					}
				}

				System.Drawing.PointF point = new System.Drawing.PointF((float)x, y);
				points.Add((object)point);

				// Only the requested series gets error bars, not the series below it.
				if (!current.Equals((object)series))
				{
					continue;
				}

				SeriesErrorBars errorBars = series.agxg();
				double plusAmount = 0d;
				double minusAmount = 0d;
				float plusHeight = 0f;
				float minusHeight = 0f;
				if (errorBars != null)
				{
					switch (errorBars.__ne7f6c011776e8db7cd330b54())
					{
						case LabelMode.Custom:
						{
							double plusValue = 0d;
							// Custom values past the end of either list count as 0.
							if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex)
							{
								plusValue = errorBars.yct(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex]);
							}
							plusAmount = plusValue;
							double minusValue = 0d;
							if (errorBars.__nef2d127de37b942baad06145().Count > pointIndex)
							{
								minusValue = errorBars.yct(errorBars.__nef2d127de37b942baad06145()[pointIndex]);
							}
							minusAmount = minusValue;
							break;
						}
						case LabelMode.Fixed:
							plusAmount = errorBars.__nd4735e3a265e16eee03f5971();
							minusAmount = plusAmount;
							break;
						case LabelMode.Percentage:
							plusAmount = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
							minusAmount = plusAmount;
							break;
					}
					// Error amounts are rescaled as a percentage of the same total before being
					// turned into pixels, so they match the percent-based heights.
					minusAmount = total != 0d ? minusAmount * 100d / total : 0d;
					plusAmount = total != 0d ? plusAmount * 100d / total : 0d;
					plusHeight = (float)plusAmount / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
					minusHeight = (float)minusAmount / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
					errorBars.yct(point, plusHeight, minusHeight);
				}
			}

			pointLists.Add((object)points);
		}

		DrawTreeConnectors(context, (IList)seriesList, (IList)pointLists, baseline, seriesOption, lineStyle, result, categoryAxis, bounds);
		return result;
	}
}
