/*
 * Draws box-and-whisker series onto a canvas and places their data labels. GroupValuesByCategory
 * turns each series' data points into lists of values keyed by formatted category text, and
 * ComputeBoxStatistics reduces each list to maximum, third quartile, median, first quartile and
 * minimum. UpdateAxisBounds rebuilds the category axis list and widens the value-axis bounds from
 * those statistics. RenderSeries uses the count of that category list to lay out boxes, draws them
 * through DrawBoxAndWhisker, and returns label anchor entries that PositionDataLabels later turns
 * into positioned, formatted labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChartSeriesRenderer
{
	/// <summary>
	/// Returns one object[] per series and category, in drawing order, whose non-null slots hold
	/// {value, start point, end point, series, category} label anchors. A null list gives an empty
	/// result. The chart area and both axes come from the first series only.
	/// </summary>
	internal static ArrayList RenderSeries(IGraphicsCanvas canvas, IList seriesList, Rectangle plotArea, float bottomY)
	{
		if (seriesList == null)
		{
			return new ArrayList();
		}
		ArrayList results = new ArrayList();
		ChartSeries series = seriesList[0] as ChartSeries;
		ChartArea chartArea = series.method_2();
		ChartAxis categoryAxis = chartArea.method_1();
		ChartAxis valueAxis = chartArea.method_9();
		// When __n18dc4d5e261718c95125c1b2 is true, both bounds are passed through method_11
		// before they are used in the pixel mapping.
		double axisMax = (!valueAxis.__n18dc4d5e261718c95125c1b2()) ? valueAxis.__nd3d27c4a5258b3c1648283f7() : valueAxis.method_11(valueAxis.__nd3d27c4a5258b3c1648283f7());
		double axisMin = (!valueAxis.__n18dc4d5e261718c95125c1b2()) ? valueAxis.__n56e1a10eef361a7de3ba7295() : valueAxis.method_11(valueAxis.__n56e1a10eef361a7de3ba7295());
		int categoryCount = categoryAxis.arrayList_1.Count;
		// Example: width 600, 3 categories, gap setting 100 gives 200 * 100/200 = 100 px of gap
		// and a group width of 100. The width divided by the category count is integer division.
		float gapWidth = plotArea.Width / categoryCount * (chartArea.__n64b46ac44c4e9af752c1600f() / (100f + chartArea.__n64b46ac44c4e9af752c1600f()));
		float groupWidth = plotArea.Width / categoryCount - gapWidth;
		// Each gap between the boxes of one category is 10% of a series' share. With 2 series and
		// a group width of 100, boxGap is 5 and boxWidth is (100 - 5) / 2 = 47.5.
		float boxGap = groupWidth / (float)seriesList.Count * 0.1f;
		float boxWidth = (groupWidth - boxGap * (float)(seriesList.Count - 1)) / (float)seriesList.Count;
		// groups[i] belongs to seriesList[i], and the series index is recovered below with
		// Array.IndexOf.
		Dictionary<string, ArrayList>[] groups = GroupValuesByCategory(seriesList);
		foreach (Dictionary<string, ArrayList> group in groups)
		{
			series = (seriesList[Array.IndexOf(groups, group)] as ChartSeries);
			int categoryIndex = -1;
			PointF[] meanPoints = new PointF[group.Count];
			int pointCount = 0;
			// categoryIndex counts the keys of this series' own group, so it sets the horizontal
			// slot of each box.
			foreach (string category in group.Keys)
			{
				categoryIndex++;
				ArrayList valueList = group[category];
				double[] values = new double[valueList.Count];
				for (int j = 0; j < values.Length; j++)
				{
					values[j] = (double)valueList[j];
				}
				// ComputeBoxStatistics sorts values in place, so DrawBoxAndWhisker gets the sorted
				// array and its per-value label slots are positions in sorted order.
				double[] statistics = ComputeBoxStatistics(values, series);
				// Example: X 0, group 100, gap 100, second category, second series: 0 + 200*1 + 50
				// + 52.5*1 = 302.5.
				float boxX = (float)plotArea.X + (groupWidth + gapWidth) * (float)categoryIndex + gapWidth / 2f + (boxWidth + boxGap) * (float)Array.IndexOf(groups, group);
				// Slots below the __nfb4dfc57b530d9a4e9287bcc count are for individual values. The
				// next three hold lower quartile, median and upper quartile, and the one after
				// holds the mean.
				object[] labelInfo = new object[series.__nfb4dfc57b530d9a4e9287bcc().Count + series.__n90e47def254da372c37dc0ec().Length];
				PointF meanPoint = DrawBoxAndWhisker(canvas, series, bottomY, boxX, boxWidth, plotArea, axisMax, axisMin, statistics, values, labelInfo, category);
				results.Add(labelInfo);
				meanPoints[categoryIndex] = meanPoint;
				// An empty point means the category had no values, so it is left out of the mean
				// line, and pointCount sizes that line's array.
				if (!meanPoint.IsEmpty)
				{
					pointCount++;
				}
			}
			// The mean line is drawn only when __nbfadc1619783acef14839b13 is true.
			if (!series.__nbfadc1619783acef14839b13())
			{
				continue;
			}
			PointF[] linePoints = new PointF[pointCount];
			int lineIndex = 0;
			foreach (PointF point in meanPoints)
			{
				if (!point.IsEmpty)
				{
					linePoints[lineIndex] = point;
					lineIndex++;
				}
			}
			Color color;
			if (series.method_8().method_22())
			{
				color = series.method_8().__n80af430740f799fc61e239b0();
			}
			else
			{
				color = series.method_8().__n2a764e046afddfa751c43058();
			}
			Pen pen;
			if (series.method_7().__naf291807f6a8612b86c5e49d())
			{
				// The outline colour is the fill colour darkened by 50 per channel and clamped at
				// 0, so (30,120,200) becomes (0,70,150).
				pen = new Pen(Color.FromArgb(255, (color.R - 50 < 0) ? 0 : (color.R - 50), (color.G - 50 < 0) ? 0 : (color.G - 50), (color.B - 50 < 0) ? 0 : (color.B - 50)), series.method_7().method_4());
			}
			else
			{
				pen = new Pen(series.method_7().__n461421593bcd574b5c5f1cc4(), series.method_7().method_4());
			}
			// The line joins mean points in category order and skips empty ones.
			GraphicsPath path = new GraphicsPath();
			path.AddLines(linePoints);
			canvas.DrawPathSimple(pen, path);
		}
		return results;
	}

	/// <summary>
	/// Draws one box with its median line, whiskers, mean marker and points, and fills labelInfo.
	/// It returns the mean's pixel position, or PointF.Empty when there are no values or no
	/// statistics.
	/// </summary>
	private static PointF DrawBoxAndWhisker(IGraphicsCanvas canvas, ChartSeries series, float bottomY, float boxX, float boxWidth, Rectangle plotArea, double axisMax, double axisMin, double[] statistics, double[] values, object[] labelInfo, string category)
	{
		if (values == null || values.Length == 0)
		{
			return PointF.Empty;
		}
		if (statistics == null)
		{
			return PointF.Empty;
		}
		// The statistics order is [0] max, [1] third quartile, [2] median, [3] first quartile, [4]
		// min.
		double lowerQuartile = statistics[3];
		// Values map linearly upward from bottomY. With min 0, max 100, height 200 and bottomY
		// 300, a value of 25 maps to 300 - 0.25*200 = 250.
		float lowerQuartileY = bottomY - (float)(lowerQuartile - axisMin) / (float)(axisMax - axisMin) * (float)plotArea.Height;
		double upperQuartile = statistics[1];
		float upperQuartileY = bottomY - (float)(upperQuartile - axisMin) / (float)(axisMax - axisMin) * (float)plotArea.Height;
		double median = statistics[2];
		float medianY = bottomY - (float)(median - axisMin) / (float)(axisMax - axisMin) * (float)plotArea.Height;
		// The top edge is the upper quartile, because a larger value gives a smaller Y.
		RectangleF boxRect = new RectangleF(boxX, upperQuartileY, boxWidth, lowerQuartileY - upperQuartileY);
		series.method_8().method_10(boxRect);
		PointF bottomLeft = new PointF(boxX, lowerQuartileY);
		PointF bottomRight = new PointF(boxX + boxWidth, lowerQuartileY);
		PointF topLeft = new PointF(boxX, upperQuartileY);
		PointF topRight = new PointF(boxX + boxWidth, upperQuartileY);
		PointF medianLeft = new PointF(boxX, medianY);
		PointF medianRight = new PointF(boxX + boxWidth, medianY);
		Color color;
		if (series.method_8().method_22())
		{
			color = series.method_8().__n80af430740f799fc61e239b0();
		}
		else
		{
			color = series.method_8().__n2a764e046afddfa751c43058();
		}
		Brush brush = new SolidBrush(color);
		Pen pen;
		if (series.method_7().__naf291807f6a8612b86c5e49d())
		{
			pen = new Pen(Color.FromArgb(255, (color.R - 50 < 0) ? 0 : (color.R - 50), (color.G - 50 < 0) ? 0 : (color.G - 50), (color.B - 50 < 0) ? 0 : (color.B - 50)), series.method_7().method_4());
		}
		else
		{
			pen = new Pen(series.method_7().__n461421593bcd574b5c5f1cc4(), series.method_7().method_4());
		}
		GraphicsPath path = new GraphicsPath();
		// Five points, with the first repeated at the end, close the box outline.
		PointF[] points = new PointF[5];
		points[0] = bottomLeft;
		points[1] = bottomRight;
		points[2] = topRight;
		points[3] = topLeft;
		points[4] = bottomLeft;
		path.AddLines(points);
		canvas.DrawPathSimple(pen, path);
		canvas.DrawLineF(pen, medianLeft, medianRight, -1, -1);
		labelInfo[series.__nfb4dfc57b530d9a4e9287bcc().Count] = new object[5]
		{
			lowerQuartile,
			bottomLeft,
			bottomRight,
			series,
			category
		};
		labelInfo[series.__nfb4dfc57b530d9a4e9287bcc().Count + 1] = new object[5]
		{
			median,
			medianLeft,
			medianRight,
			series,
			category
		};
		labelInfo[series.__nfb4dfc57b530d9a4e9287bcc().Count + 2] = new object[5]
		{
			upperQuartile,
			topLeft,
			topRight,
			series,
			category
		};
		float capWidth = boxWidth / 3f;
		float centerX = boxX + boxWidth / 2f;
		// Fences lie 1.5 interquartile ranges outside the box. With Q1 = 2 and Q3 = 4 they are 1
		// and 7.
		double interquartileRange = statistics[1] - statistics[3];
		double upperFence = statistics[1] + interquartileRange * 1.5;
		double lowerFence = statistics[3] - interquartileRange * 1.5;
		double upperWhisker = double.MinValue;
		double lowerWhisker = double.MaxValue;
		double sum = 0.0;
		foreach (double value in values)
		{
			sum += value;
			// The upper whisker is the largest value strictly above Q3 and strictly below the
			// upper fence. If it stays at double.MinValue, no such value exists.
			if (value < upperFence && value > upperQuartile && upperWhisker < value)
			{
				upperWhisker = value;
			}
		}
		foreach (double value in values)
		{
			if (value > lowerFence && value < lowerQuartile && lowerWhisker > value)
			{
				lowerWhisker = value;
			}
		}
		// A whisker gets a cap one third of the box width, a label at the first index of that
		// value in values, and a vertical line back to the box.
		if (upperWhisker != double.MinValue)
		{
			float upperWhiskerY = bottomY - (float)(upperWhisker - axisMin) / (float)(axisMax - axisMin) * (float)plotArea.Height;
			path = new GraphicsPath();
			points = new PointF[2]
			{
				new PointF(centerX - capWidth / 2f, upperWhiskerY),
				new PointF(centerX + capWidth / 2f, upperWhiskerY)
			};
			path.AddLines(points);
			canvas.DrawPathSimple(pen, path);
			labelInfo[Array.IndexOf(values, upperWhisker)] = new object[5]
			{
				upperWhisker,
				points[0],
				points[1],
				series,
				category
			};
			path = new GraphicsPath();
			points = new PointF[2]
			{
				new PointF(centerX, upperWhiskerY),
				new PointF(centerX, upperQuartileY)
			};
			path.AddLines(points);
			canvas.DrawPathSimple(pen, path);
		}
		else if (Array.IndexOf(values, upperQuartile) >= 0)
		{
			labelInfo[Array.IndexOf(values, upperQuartile)] = new object[5]
			{
				upperQuartile,
				new PointF(centerX - capWidth / 2f, upperQuartileY),
				new PointF(centerX + capWidth / 2f, upperQuartileY),
				series,
				category
			};
		}
		// The lower side follows the same rules, with double.MaxValue marking that no lower
		// whisker value exists.
		if (lowerWhisker != double.MaxValue)
		{
			float lowerWhiskerY = bottomY - (float)(lowerWhisker - axisMin) / (float)(axisMax - axisMin) * (float)plotArea.Height;
			path = new GraphicsPath();
			points = new PointF[2]
			{
				new PointF(centerX - capWidth / 2f, lowerWhiskerY),
				new PointF(centerX + capWidth / 2f, lowerWhiskerY)
			};
			path.AddLines(points);
			canvas.DrawPathSimple(pen, path);
			labelInfo[Array.IndexOf(values, lowerWhisker)] = new object[5]
			{
				lowerWhisker,
				points[0],
				points[1],
				series,
				category
			};
			path = new GraphicsPath();
			points = new PointF[2]
			{
				new PointF(centerX, lowerWhiskerY),
				new PointF(centerX, lowerQuartileY)
			};
			path.AddLines(points);
			canvas.DrawPathSimple(pen, path);
		}
		else if (Array.IndexOf(values, lowerQuartile) >= 0)
		{
			labelInfo[Array.IndexOf(values, lowerQuartile)] = new object[5]
			{
				lowerQuartile,
				new PointF(centerX - capWidth / 2f, lowerQuartileY),
				new PointF(centerX + capWidth / 2f, lowerQuartileY),
				series,
				category
			};
		}
		float markerSize = 8f;
		// The mean includes outliers, because sum is taken over every value.
		double mean = sum / (double)values.Length;
		float meanY = bottomY - (float)(mean - axisMin) / (float)(axisMax - axisMin) * (float)plotArea.Height;
		// The mean marker is an 8 px X made of two diagonal strokes.
		if (series.__n3e3fec29c40513567466b588())
		{
			path = new GraphicsPath();
			points = new PointF[2]
			{
				new PointF(centerX - markerSize / 2f, meanY - markerSize / 2f),
				new PointF(centerX + markerSize / 2f, meanY + markerSize / 2f)
			};
			path.AddLines(points);
			canvas.DrawPathSimple(pen, path);
			path = new GraphicsPath();
			points = new PointF[2]
			{
				new PointF(centerX + markerSize / 2f, meanY - markerSize / 2f),
				new PointF(centerX - markerSize / 2f, meanY + markerSize / 2f)
			};
			path.AddLines(points);
			canvas.DrawPathSimple(pen, path);
			labelInfo[series.__nfb4dfc57b530d9a4e9287bcc().Count + 3] = new object[5]
			{
				mean,
				new PointF(centerX, meanY),
				new PointF(centerX, meanY),
				series,
				category
			};
		}
		float pointSize = 3f;
		// The sentinels are replaced by the quartiles, so the inner-point test below always has
		// finite bounds.
		upperWhisker = ((upperWhisker != double.MinValue) ? upperWhisker : upperQuartile);
		lowerWhisker = ((lowerWhisker != double.MaxValue) ? lowerWhisker : lowerQuartile);
		foreach (double value in values)
		{
			float valueY = bottomY - (float)(value - axisMin) / (float)(axisMax - axisMin) * (float)plotArea.Height;
			RectangleF outerRect = new RectangleF(centerX - (pointSize + (float)series.method_7().method_4()) / 2f, valueY - (pointSize + (float)series.method_7().method_4()) / 2f, pointSize + (float)series.method_7().method_4(), pointSize + (float)series.method_7().method_4());
			RectangleF innerRect = new RectangleF(centerX - pointSize / 2f, valueY - pointSize / 2f, pointSize, pointSize);
			// Outliers are drawn when __nb398d1e50b1016a87ad09953 is true. Otherwise points
			// strictly between the whisker ends are drawn when __n2d73b173b7018e7e7604c3db is
			// true. The outer square grows with pen width.
			if (series.__nb398d1e50b1016a87ad09953() && (value > upperFence || value < lowerFence))
			{
				canvas.DrawRectangleOutlineF(pen, outerRect);
				canvas.FillRectF(brush, innerRect);
				// Equal values share their first index, so duplicates write the same slot.
				labelInfo[Array.IndexOf(values, value)] = new object[5]
				{
					value,
					new PointF(centerX, valueY),
					new PointF(centerX, valueY),
					series,
					category
				};
			}
			else if (series.__n2d73b173b7018e7e7604c3db() && value < upperWhisker && value > lowerWhisker)
			{
				canvas.DrawRectangleOutlineF(pen, outerRect);
				canvas.FillRectF(brush, innerRect);
				labelInfo[Array.IndexOf(values, value)] = new object[5]
				{
					value,
					new PointF(centerX, valueY),
					new PointF(centerX, valueY),
					series,
					category
				};
			}
		}
		return new PointF(centerX, meanY);
	}

	/// <summary>
	/// Rebuilds the category axis list and collects the value range to apply to the value axis.
	/// </summary>
	internal static void UpdateAxisBounds(IList seriesList)
	{
		if (seriesList == null)
		{
			return;
		}
		ChartSeries series = seriesList[0] as ChartSeries;
		ChartArea chartArea = series.method_2();
		ChartAxis categoryAxis = chartArea.method_1();
		ChartAxis valueAxis = chartArea.method_9();
		Dictionary<string, ArrayList>[] groups = GroupValuesByCategory(seriesList);
		// Categories are added once each, in order of first appearance across all series.
		categoryAxis.arrayList_1.Clear();
		ArrayList categories = new ArrayList();
		double maxValue = double.MinValue;
		double minValue = double.MaxValue;
		foreach (Dictionary<string, ArrayList> group in groups)
		{
			series = (seriesList[Array.IndexOf(groups, group)] as ChartSeries);
			foreach (string category in group.Keys)
			{
				if (!categories.Contains(category))
				{
					categoryAxis.arrayList_1.Add(category);
					categories.Add(category);
				}
				ArrayList valueList = group[category];
				double[] values = new double[valueList.Count];
				for (int j = 0; j < values.Length; j++)
				{
					values[j] = (double)valueList[j];
				}
				double[] statistics = ComputeBoxStatistics(values, series);
				if (statistics == null)
				{
					// A category with no values adds nothing to the range.
					continue;
				}
				// When __nb398d1e50b1016a87ad09953 is false, the range covers only values inside
				// the fences, widened to at least the quartiles. Otherwise it covers the full
				// minimum and maximum.
				if (!series.__nb398d1e50b1016a87ad09953())
				{
					double range = statistics[1] - statistics[3];
					double upperFence = statistics[1] + range * 1.5;
					double lowerFence = statistics[3] - range * 1.5;
					foreach (double value in values)
					{
						if (maxValue < value && value <= upperFence)
						{
							maxValue = value;
						}
						if (minValue > value && value >= lowerFence)
						{
							minValue = value;
						}
					}
					// Example: for values 1,2,3,4,100 with fences at 1 and 7, the value 100 is
					// left out and maxValue becomes 4.
					maxValue = ((!(maxValue < statistics[1])) ? maxValue : statistics[1]);
					minValue = ((!(minValue > statistics[3])) ? minValue : statistics[3]);
				}
				else
				{
					if (maxValue < statistics[0])
					{
						maxValue = statistics[0];
					}
					if (minValue > statistics[4])
					{
						minValue = statistics[4];
					}
				}
			}
		}
		// Each bound is written only when its axis flag allows it. If no category had values, the
		// sentinels double.MinValue and double.MaxValue are what is written.
		if (valueAxis.__n84f3696aeae4810d73853386())
		{
			valueAxis.__nccd0d9e4384b3c831c66fd5d(maxValue);
			valueAxis.__nb8595e731ebc80ce845abd0c(true);
		}
		if (valueAxis.__nae603161b5be1729ac2d4f58())
		{
			valueAxis.__n678c8b05dddf7d31fe0ad0e7(minValue);
			valueAxis.__n1e153e1b058fbdfc188f398b(true);
		}
	}

	/// <summary>
	/// Returns one dictionary per series, in list order, mapping category text to that series'
	/// values.
	/// </summary>
	private static Dictionary<string, ArrayList>[] GroupValuesByCategory(IList seriesList)
	{
		ChartSeries firstSeries = seriesList[0] as ChartSeries;
		ChartArea chartArea = firstSeries.method_2();
		ChartAxis categoryAxis = chartArea.method_1();
		// The category item list is chosen by whether categoryAxis.method_9() is non-zero.
		ArrayList categoryItems = (((int)categoryAxis.method_9() != 0) ? chartArea.method_7().method_2() : chartArea.method_7().method_0());
		AxisDataSource dataSource = categoryAxis.method_15();
		bool useCategoryFormat = dataSource.__n40b752322dea1c24b7271078();
		string numberFormat = "";
		bool formatLinked = false;
		// Keys are formatted with the data source's format, or with the first category item's
		// format and linked flag.
		if (!useCategoryFormat)
		{
			numberFormat = dataSource.__n7d4ff611abf58f6160919a4a();
		}
		else
		{
			numberFormat = ((categoryItems.Count > 0) ? ((CategoryItem)categoryItems[0]).imethod_4() : "");
			formatLinked = ((categoryItems.Count > 0) ? ((CategoryItem)categoryItems[0]).imethod_2() : false);
		}
		Dictionary<string, ArrayList>[] result = new Dictionary<string, ArrayList>[seriesList.Count];
		for (int i = 0; i < seriesList.Count; i++)
		{
			DataPointCollection points = (seriesList[i] as ChartSeries).method_11();
			Dictionary<string, ArrayList> group = new Dictionary<string, ArrayList>();
			int pointCount = points.Count;
			for (int j = 0; j < pointCount; j++)
			{
				string key;
				// Without category items, every point goes under the single key "1".
				if (categoryItems.Count == 0)
				{
					key = "1";
				}
				else
				{
					// The j-th point uses the j-th category item, so there must be at least as
					// many items as points.
					CategoryItem categoryItem = categoryItems[j] as CategoryItem;
					if (!useCategoryFormat)
					{
						key = AxisIntervalMath.smethod_31(categoryAxis, categoryItem.imethod_0());
					}
					else
					{
						key = LabelFormatter.smethod_6(chartArea.__ne5a335c614c1c91ed88ba0e0(), categoryItem.imethod_0(), numberFormat, formatLinked);
					}
				}
				// The key is created before the skip test, so a category whose points are all
				// skipped still appears with an empty list.
				if (!group.ContainsKey(key))
				{
					group.Add(key, new ArrayList());
				}
				// Points whose imethod_28() equals InputMethod.Value3 add no value.
				if (points.imethod_0(j).imethod_28() != InputMethod.Value3)
				{
					double value = points.imethod_0(j).imethod_26();
					group[key].Add(value);
				}
			}
			result[i] = group;
		}
		return result;
	}

	/// <summary>
	/// Returns {max, Q3, median, Q1, min}, or null for no values. A single value fills all five
	/// slots.
	/// </summary>
	private static double[] ComputeBoxStatistics(double[] values, ChartSeries series)
	{
		double[] result = new double[5];
		int count = values.Length;
		if (count == 0)
		{
			return null;
		}
		if (count == 1)
		{
			result[0] = values[0];
			result[1] = values[0];
			result[2] = values[0];
			result[3] = values[0];
			result[4] = values[0];
			return result;
		}
		// This pairwise exchange sorts ascending in place and changes the caller's array.
		for (int i = 0; i < count; i++)
		{
			for (int j = i + 1; j < count; j++)
			{
				if (values[j] < values[i])
				{
					double temp = values[i];
					values[i] = values[j];
					values[j] = temp;
				}
			}
		}
		double median;
		// For an even count the median is the average of the two middle values, so 1,2,3,4 gives
		// 2.5.
		if (count % 2 == 0)
		{
			median = (values[count / 2 - 1] + values[count / 2]) / 2.0;
		}
		else
		{
			median = values[count / 2];
		}
		double firstQuartile;
		double thirdQuartile;
		// When __nfa037c37d1aed288e06ff449 is true, quartiles are taken inclusively. Otherwise
		// they are interpolated at (n+1)/4 and 3(n+1)/4.
		if (series.__nfa037c37d1aed288e06ff449())
		{
			if (count % 2 == 0)
			{
				// Example with 1,2,3,4: position 7/4 = 1.75 gives Q1 = 1*0.25 + 2*0.75 = 1.75.
				// Position 5.25 with index 5 reads values[2] and values[3], giving Q3 = 3*0.75 +
				// 4*0.25 = 3.25.
				int positionBase = count + 3;
				float lowerPosition = (float)positionBase / 4f;
				int lowerIndex = (int)lowerPosition;
				firstQuartile = values[lowerIndex - 1] * (double)((float)(lowerIndex + 1) - lowerPosition) + values[lowerIndex] * (double)(lowerPosition - (float)lowerIndex);
				float upperPosition = (float)positionBase / 4f * 3f;
				int upperIndex = (int)upperPosition;
				thirdQuartile = values[upperIndex - 3] * (double)((float)(upperIndex + 1) - upperPosition) + values[upperIndex - 2] * (double)(upperPosition - (float)upperIndex);
			}
			else
			{
				// For an odd count each half includes the median. With 1..5, halfCount 3 gives Q1
				// = values[1] = 2 and Q3 = values[3] = 4.
				int halfCount = count / 2 + 1;
				if (halfCount % 2 == 0)
				{
					firstQuartile = (values[halfCount / 2 - 1] + values[halfCount / 2]) / 2.0;
					thirdQuartile = (values[halfCount / 2 - 1 + halfCount - 1] + values[halfCount / 2 + halfCount - 1]) / 2.0;
				}
				else
				{
					firstQuartile = values[halfCount / 2];
					thirdQuartile = values[halfCount / 2 + halfCount - 1];
				}
			}
		}
		else
		{
			// Example with 1..5: positions 1.5 and 4.5 give Q1 = 1.5 and Q3 = 4.5. The clamps keep
			// small counts in range, so with 2 values Q1 is the first value and Q3 the second.
			int positionBase = count + 1;
			float lowerPosition = Math.Max(1f, (float)positionBase / 4f);
			int lowerIndex = Math.Min((int)lowerPosition, count - 1);
			firstQuartile = values[lowerIndex - 1] * (double)((float)(lowerIndex + 1) - lowerPosition) + values[lowerIndex] * (double)(lowerPosition - (float)lowerIndex);
			float upperPosition = Math.Min((float)count, (float)positionBase / 4f * 3f);
			int upperIndex = Math.Min((int)upperPosition, count - 1);
			thirdQuartile = values[upperIndex - 1] * (double)((float)(upperIndex + 1) - upperPosition) + values[upperIndex] * (double)(upperPosition - (float)upperIndex);
		}
		// After sorting, the last element is the maximum and the first is the minimum.
		result[0] = values[values.Length - 1];
		result[1] = thirdQuartile;
		result[2] = median;
		result[3] = firstQuartile;
		result[4] = values[0];
		return result;
	}

	/// <summary>
	/// Formats and draws each label anchor that RenderSeries recorded, skipping empty slots.
	/// </summary>
	internal static void PositionDataLabels(IGraphicsCanvas canvas, ChartArea chartArea, Rectangle plotArea, ArrayList labelInfos)
	{
		for (int i = 0; i < labelInfos.Count; i++)
		{
			object[] entries = (object[])labelInfos[i];
			for (int j = 0; j < entries.Length; j++)
			{
				if (entries[j] == null)
				{
					continue;
				}
				object[] info = (object[])entries[j];
				double value = (double)info[0];
				PointF start = (PointF)info[1];
				PointF end = (PointF)info[2];
				ChartSeries series = (ChartSeries)info[3];
				string category = (string)info[4];
				// Slots below the __nfb4dfc57b530d9a4e9287bcc count map to the series' data point
				// at that index. Higher slots map into __n90e47def254da372c37dc0ec, offset by that
				// count.
				DataPoint dataPoint = ((j < series.__nfb4dfc57b530d9a4e9287bcc().Count) ? series.method_11().method_1(j) : ((DataPoint)series.__n90e47def254da372c37dc0ec()[j - series.__nfb4dfc57b530d9a4e9287bcc().Count]));
				if (dataPoint == null)
				{
					continue;
				}
				DataLabel dataLabel = dataPoint.method_7();
				string numberFormat = dataLabel.__nd10bf05c0ccd864bb1e079cd();
				bool formatLinked = dataLabel.__nc3a29c5a9d0d723c759d85a3();
				bool usePointFormat = dataLabel.__na91fb38ba5fbf775d2248c69();
				// The point's own number format replaces the label's format when
				// __na91fb38ba5fbf775d2248c69 is true.
				string valueText = LabelFormatter.smethod_6(chartArea.__ne5a335c614c1c91ed88ba0e0(), value, numberFormat, formatLinked);
				if (usePointFormat)
				{
					valueText = LabelFormatter.smethod_6(chartArea.__ne5a335c614c1c91ed88ba0e0(), value, dataPoint.__n401920c8c822fae55bc260e2(), dataPoint.__n9e4d320ebf9272a22e175eda());
				}
				LabelFormatter.smethod_4(dataLabel.__n8231050b6c3af2f251b05529());
				string labelText = "";
				// Series name, category and value are joined with commas, each only when its flag
				// is set, so a label can be empty.
				if (dataLabel.__n2d30296b3c4906c8434e9783())
				{
					labelText += series.__n0009b288f2f9d148c5230d5a();
				}
				if (dataLabel.__n9c43cc4480a92cffdb8d30a6())
				{
					labelText = ((!(labelText != "")) ? (labelText + category) : (labelText + "," + category));
				}
				if (dataLabel.__n810a10aea774d29792efdd0f())
				{
					labelText = ((!(labelText != "")) ? (labelText + valueText) : (labelText + "," + valueText));
				}
				TextAlignmentMode horizontalAlignment = dataLabel.__n7d76a9963e702c8617390c74();
				TextAlignmentMode verticalAlignment = dataLabel.__nfe203472e71c4440231b0bbf();
				Font font = dataLabel.method_0().__n97a2ccfeb16caa06dc319504();
				Color fontColor = dataLabel.method_0().__n7b0c988c1f0347b8acaddab4();
				int textRotation = dataLabel.__na5b471c18f03fc4333a82dab();
				// Text is measured within a box as wide as __n978b63399f0c1b0421ab4d4b times
				// DefaultLineSpacing and half the method_34() height.
				int maxWidth = (int)((float)chartArea.__n978b63399f0c1b0421ab4d4b() * DrawingUtilities.DefaultLineSpacing);
				SizeF layoutSize = new SizeF(maxWidth, (float)chartArea.method_34().Height * 0.5f);
				Size size = TextMeasurer.smethod_3(canvas, labelText, textRotation, font, layoutSize, horizontalAlignment, verticalAlignment);
				float x = 0f;
				float y = 0f;
				LabelAlignment alignment = dataLabel.__na0b0105825508a37d8af78d0();
				// const_5 centres the label above the anchor and const_6 centres it below. const_7
				// places it left of start and const_8 right of end, both clamped into the plot
				// area. Any other alignment leaves x and y at 0.
				switch (alignment)
				{
				case LabelAlignment.const_5:
					x = (start.X + end.X) / 2f - (float)size.Width / 2f;
					y = start.Y - (float)size.Height;
					break;
				case LabelAlignment.const_6:
					x = (start.X + end.X) / 2f - (float)size.Width / 2f;
					y = start.Y;
					break;
				case LabelAlignment.const_7:
					x = start.X - (float)size.Width + 1f;
					if (x < (float)plotArea.X)
					{
						x = plotArea.X;
					}
					y = start.Y - (float)size.Height / 2f;
					break;
				case LabelAlignment.const_8:
					x = end.X;
					if (x + (float)size.Width > (float)plotArea.Right)
					{
						x = (float)plotArea.Right - (float)size.Width;
					}
					y = start.Y - (float)size.Height / 2f;
					break;
				}
				// The rounded box is stored in rectangle_1. The box that is drawn is read from
				// rectangle_0 after method_10, then adjusted by method_35 and truncated to
				// integers.
				dataLabel.method_0().rectangle_1 = new Rectangle(DrawingUtilities.RoundHalfUpToInt(x), DrawingUtilities.RoundHalfUpToInt(y), DrawingUtilities.CeilingToInt(size.Width), DrawingUtilities.CeilingToInt(size.Height));
				dataLabel.method_0().method_10();
				RectangleF labelRect = new RectangleF(dataLabel.method_0().rectangle_0.X, dataLabel.method_0().rectangle_0.Y, dataLabel.method_0().rectangle_0.Width, dataLabel.method_0().rectangle_0.Height);
				chartArea.method_35(ref labelRect);
				Rectangle drawRect = new Rectangle((int)labelRect.X, (int)labelRect.Y, (int)labelRect.Width, (int)labelRect.Height);
				LabelFormatter.smethod_13(canvas, dataLabel, drawRect, labelText, textRotation, font, fontColor, horizontalAlignment, verticalAlignment);
			}
		}
	}
}
