/*
 * Lays out and labels column charts whose categories are either intervals of sorted numeric values
 * or grouped category names. BuildHistogramBins rebuilds the category axis label list
 * (arrayList_1), derives the bin width or count, sets value-axis limits and, for
 * ChartKind.const_77, fills the given series with cumulative shares. ComputeBinValues sizes its
 * result by that label list, so the labels must exist before ComputeBarLayout runs.
 * ComputeBarLayout turns the per-bin values into bar rectangles and, for const_77, a cumulative
 * line path, and returns one object[] per bar. DrawBarLabels consumes that list to format, measure
 * and place each bar's label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;


/// <summary>
/// Holds no state: every member is static, and all data lives in the chart objects passed in.
/// </summary>
internal struct ColumnChartHelper
{
	// Methods
	internal static ArrayList ComputeBarLayout(IGraphicsCanvas canvas, ChartSeries series, Rectangle plotArea, float baseline)
	{
		// A series for which method_22 returns AccessLevel.Value1 gets no bars, and the const_77
		// line is not built for it either.
		if (series.method_22() == AccessLevel.Value1)
		{
			return new ArrayList();
		}
		ArrayList bars = new ArrayList();
		ChartArea chartArea = series.method_2();
		DataPointCollection points = series.method_11();
		ChartAxis categoryAxis = chartArea.method_1();
		ChartAxis valueAxis = chartArea.method_9();
		int count = points.Count;
		ArrayList skipped = new ArrayList();
		// Values are copied in point order. Points whose imethod_28 is InputMethod.Value3 are only
		// recorded by index here and are dropped later in numeric mode.
		double[] values = new double[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = points.imethod_0(i).imethod_26();
			if (points.imethod_0(i).imethod_28() == InputMethod.Value3)
			{
				skipped.Add(i);
			}
		}
		// In numeric mode the recorded points are removed and the rest are sorted ascending,
		// because ComputeBinValues reads the first and last entries as minimum and maximum.
		// Category mode keeps every value in point order, so indexes line up with the category
		// items.
		if (!categoryAxis.__n24899bf29754efbcff0a57af())
		{
			double[] kept = new double[count - skipped.Count];
			int keptIndex = 0;
			for (int i = 0; i < count; i++)
			{
				if (!skipped.Contains(i))
				{
					kept[keptIndex] = values[i];
					keptIndex++;
				}
			}
			count = kept.Length;
			values = kept;
			// Exchange sort, quadratic in the number of points.
			for (int j = 0; j < count; j++)
			{
				for (int k = j + 1; k < count; k++)
				{
					if (values[k] < values[j])
					{
						double swap = values[j];
						values[j] = values[k];
						values[k] = swap;
					}
				}
			}
		}
		double[] binValues = ComputeBinValues(values, categoryAxis);
		int binCount = categoryAxis.arrayList_1.Count;
		float gap = 1f;
		int gapPercent = chartArea.__n64b46ac44c4e9af752c1600f();
		if (gapPercent != 0)
		{
			// The gap is a percentage of each bin's share of the width, and plotArea.Width /
			// binCount is integer division. Example: width 400, 4 bins and 50 percent give a gap
			// of 50. With a percentage of 0 the gap stays at 1 pixel.
			gap = (plotArea.Width / binCount) * (gapPercent / 100f);
		}
		// Bars fill the width left after binCount - 1 gaps. With the numbers above, (400 - 150) /
		// 4 = 62.5. A single bin gets the whole width.
		float barWidth = (plotArea.Width - (gap * ((binCount > 1) ? (binCount - 1) : 0))) / ((float) binCount);
		// When __n18dc4d5e261718c95125c1b2 is true, both axis limits pass through method_11 before
		// they are used for scaling.
		double axisMax = (valueAxis.__n18dc4d5e261718c95125c1b2()) ? valueAxis.method_11(valueAxis.__nd3d27c4a5258b3c1648283f7()) : valueAxis.__nd3d27c4a5258b3c1648283f7();
		double axisMin = (valueAxis.__n18dc4d5e261718c95125c1b2()) ? valueAxis.method_11(valueAxis.__n56e1a10eef361a7de3ba7295()) : valueAxis.__n56e1a10eef361a7de3ba7295();
		float x = plotArea.X;
		double total = 0.0;
		int index = 0;
		while (index < binValues.Length)
		{
			double value = binValues[index];
			total += value;
			// Height is the value's position between axisMin and axisMax, as a fraction of the
			// plot height, clamped to [0, Height]. Example: value 30 on a 0 to 60 axis in an area
			// 200 high gives 100.
			float height = (float) (value - axisMin) / (float) (axisMax - axisMin) * plotArea.Height;
			if (height < 0f)
			{
				height = 0f;
			}
			if (height > plotArea.Height)
			{
				height = plotArea.Height;
			}
			float bottom = baseline;
			// Bars grow upward from the baseline, so the top edge is baseline - height.
			RectangleF rect = new RectangleF(x, bottom - height, barWidth, height);
			// The bin index is reused as the data point index, which pairs bin i with point i of
			// the series.
			DataPoint point = points.method_1(index);
			point.method_4().method_10(rect);
			// method_4 of the point receives the full rectangle. The rectangle given to method_5
			// and stored in the result is shrunk by half of method_5().method_4() in both width
			// and height.
			rect.Width -= point.method_5().method_4() / 2f;
			rect.Height -= point.method_5().method_4() / 2f;
			point.method_5().method_16(rect);
			x += barWidth + gap;
			// The tuple layout {value, rect, category axis, series} is read by position in
			// DrawBarLabels.
			bars.Add(new object[] { value, rect, categoryAxis, series });
			index++;
		}
		// For ChartKind.const_77, a cumulative-share line is drawn over the bars on the last
		// series of method_28, scaled to the secondary axis range.
		if (chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_77)
		{
			ChartSeries lineSeries = (ChartSeries) series.method_28().imethod_2(series.method_28().Count - 1);
			ChartAxis secondaryAxis = chartArea.method_10();
			ArrayList linePoints = new ArrayList();
			// Line vertices sit at bar centers and step by one bar width plus gap.
			x = plotArea.X + (barWidth / 2f);
			double lineMax = (secondaryAxis.__n18dc4d5e261718c95125c1b2()) ? secondaryAxis.method_11(secondaryAxis.__nd3d27c4a5258b3c1648283f7()) : secondaryAxis.__nd3d27c4a5258b3c1648283f7();
			double lineMin = (secondaryAxis.__n18dc4d5e261718c95125c1b2()) ? secondaryAxis.method_11(secondaryAxis.__n56e1a10eef361a7de3ba7295()) : secondaryAxis.__n56e1a10eef361a7de3ba7295();
			double runningTotal = 0.0;
			// Each pass handles the segment from the cumulative share before bin i to the share
			// that includes it. Example: bins {6,3,1} give shares 0.6, 0.9 and 1.0. Segments
			// wholly below lineMin are skipped, and segments wholly above lineMax end the line.
			// With fewer than two bins no vertex is produced.
			for (int i = 1; i < binValues.Length; i++)
			{
				double previous = binValues[i - 1];
				runningTotal += previous;
				double startShare = runningTotal / total;
				double current = binValues[i];
				double endShare = (runningTotal + current) / total;
				if ((startShare < lineMin) && (endShare < lineMin))
				{
					x += barWidth + gap;
					continue;
				}
				if ((startShare < lineMin) && (endShare >= lineMin))
				{
					float startHeight = (float) (((startShare - lineMin) / (lineMax - lineMin)) * plotArea.Height);
					float endHeight = (float) (((endShare - lineMin) / (lineMax - lineMin)) * plotArea.Height);
					// Linear interpolation: startHeight is negative and endHeight is non-negative,
					// so the fraction -start / (end - start) places the vertex where the line
					// meets the baseline within this bar pitch.
					float crossX = x + (startHeight * (barWidth + gap)) / (startHeight - endHeight);
					linePoints.Add(new PointF(crossX, baseline));
				}
				else if ((startShare > lineMax) && (endShare > lineMax))
				{
					break;
				}
				else
				{
					float startHeight = (float) (((startShare - lineMin) / (lineMax - lineMin)) * plotArea.Height);
					linePoints.Add(new PointF(x, baseline - startHeight));
				}
				if (endShare > lineMax)
				{
					float startHeight = (float) (((startShare - lineMin) / (lineMax - lineMin)) * plotArea.Height);
					float endHeight = (float) (((endShare - lineMin) / (lineMax - lineMin)) * plotArea.Height);
					// The same interpolation toward the top edge; the line stops after this
					// vertex.
					float topX = x + ((plotArea.Height - startHeight) * (barWidth + gap)) / (endHeight - startHeight);
					linePoints.Add(new PointF(topX, baseline - plotArea.Height));
					break;
				}
				// The last segment also adds its end vertex at the next bar center, which is why x
				// advances twice on this pass.
				if (i == (binValues.Length - 1))
				{
					x += barWidth + gap;
					float endHeight = (float) (((endShare - lineMin) / (lineMax - lineMin)) * plotArea.Height);
					linePoints.Add(new PointF(x, baseline - endHeight));
				}
				x += barWidth + gap;
			}
			if (linePoints.Count > 0)
			{
				GraphicsPath path = new GraphicsPath();
				PointF[] pathPoints = new PointF[linePoints.Count];
				for (int j = 0; j < linePoints.Count; j++)
				{
					pathPoints[j] = (PointF) linePoints[j];
				}
				path.AddLines(pathPoints);

				// The path goes to method_7().method_17 of the line series only when at least one
				// vertex exists.
				lineSeries.method_7().method_17(path);
			}
		}
		return bars;
	}

	/// <summary>
	/// Draws one label per entry of the list from ComputeBarLayout and uses data point i of the
	/// owning series as the label source, so list order must match point order.
	/// </summary>
	internal static void DrawBarLabels(IGraphicsCanvas canvas, ChartArea chartArea, ArrayList bars)
	{
		for (int i = 0; i < bars.Count; i++)
		{
			object[] bar = (object[])bars[i];
			double value = (double)bar[0];
			RectangleF barRect = (RectangleF)bar[1];
			_ = (ChartAxis)bar[2];
			ChartSeries owner = (ChartSeries)bar[3];
			DataPoint point = owner.method_11().method_1(i);
			DataLabel dataLabel = point.method_7();
			string numberFormat = dataLabel.__nd10bf05c0ccd864bb1e079cd();
			bool formatLinked = dataLabel.__nc3a29c5a9d0d723c759d85a3();
			bool usePointFormat = dataLabel.__na91fb38ba5fbf775d2248c69();
			// The value text uses the data label's format unless __na91fb38ba5fbf775d2248c69 is
			// set, in which case the point's own format and link flag replace it.
			string valueText = LabelFormatter.smethod_6(chartArea.__ne5a335c614c1c91ed88ba0e0(), value, numberFormat, formatLinked);
			if (usePointFormat)
			{
				valueText = LabelFormatter.smethod_6(chartArea.__ne5a335c614c1c91ed88ba0e0(), value, point.__n401920c8c822fae55bc260e2(), point.__n9e4d320ebf9272a22e175eda());
			}
			LabelFormatter.smethod_4(dataLabel.__n8231050b6c3af2f251b05529());
			// The label holds the series name, the value, or both joined by a comma. With neither
			// enabled, an empty string is still measured and drawn.
			string label = "";
			if (dataLabel.__n2d30296b3c4906c8434e9783())
			{
				label = label + owner.__n0009b288f2f9d148c5230d5a();
			}
			if (dataLabel.__n810a10aea774d29792efdd0f())
			{
				if (label != "")
				{
					label = label + "," + valueText;
				}
				else
				{
					label = label + valueText;
				}
			}
			TextAlignmentMode primaryMode = dataLabel.__n7d76a9963e702c8617390c74();
			TextAlignmentMode secondaryMode = dataLabel.__nfe203472e71c4440231b0bbf();
			Font font = dataLabel.method_0().__n97a2ccfeb16caa06dc319504();
			Color color = dataLabel.method_0().__n7b0c988c1f0347b8acaddab4();
			int labelOption = dataLabel.__na5b471c18f03fc4333a82dab();
			// Text is measured within a box whose width is __n978b63399f0c1b0421ab4d4b scaled by
			// DrawingUtilities.DefaultLineSpacing and whose height is half the height of
			// method_34.
			int maxWidth = (int)(chartArea.__n978b63399f0c1b0421ab4d4b() * DrawingUtilities.DefaultLineSpacing);
			SizeF layoutSize = new SizeF(maxWidth, (float) chartArea.method_34().Height * 0.5f);
			Size size = TextMeasurer.smethod_3(canvas, label, labelOption, font, layoutSize, primaryMode, secondaryMode);
			// The label is centered horizontally on the bar.
			float x = barRect.X + (barRect.Width / 2f) - (size.Width / 2);
			float y = 0f;
			LabelAlignment alignment = dataLabel.__na0b0105825508a37d8af78d0();
			// const_1 centers the label vertically in the bar, const_2 puts it 5 pixels below the
			// bar's top, and const_3 puts it 1 pixel above the bar's bottom. Any other value
			// places it 1 pixel above the bar.
			switch (alignment)
			{
				case LabelAlignment.const_1:
					y = (barRect.Y + (barRect.Height / 2f)) - (size.Height / 2);
					break;

				case LabelAlignment.const_2:
					y = barRect.Y + 5f;
					break;

				case LabelAlignment.const_3:
					y = (barRect.Y + barRect.Height) - size.Height - 1f;
					break;

				default:
					y = (barRect.Y - size.Height) - 1f;
					break;
			}
			// Position is rounded half up and size is rounded up before being stored in
			// rectangle_1. The bounds actually drawn are read back from rectangle_0 after
			// method_10, adjusted by method_35 and truncated to integers.
			dataLabel.method_0().rectangle_1 = new Rectangle(DrawingUtilities.RoundHalfUpToInt(x), DrawingUtilities.RoundHalfUpToInt(y), DrawingUtilities.CeilingToInt(size.Width), DrawingUtilities.CeilingToInt(size.Height));
			dataLabel.method_0().method_10();
			RectangleF rect = new RectangleF((float) dataLabel.method_0().rectangle_0.X, (float) dataLabel.method_0().rectangle_0.Y, (float) dataLabel.method_0().rectangle_0.Width, (float) dataLabel.method_0().rectangle_0.Height);
			chartArea.method_35(ref rect);
			Rectangle bounds = new Rectangle((int) rect.X, (int) rect.Y, (int) rect.Width, (int) rect.Height);
			LabelFormatter.smethod_13(canvas, dataLabel, bounds, label, labelOption, font, color, primaryMode, secondaryMode);
		}
	}

	/// <summary>
	/// Rebuilds the category labels and value-axis limits from the first series in seriesList. The
	/// series parameter is used only as the target of the const_77 cumulative shares.
	/// </summary>
	internal static void BuildHistogramBins(IList seriesList, ChartSeries series)
	{
		ChartSeries firstSeries = seriesList[0] as ChartSeries;
		ChartArea chartArea = firstSeries.method_2();
		ChartAxis categoryAxis = chartArea.method_1();
		ChartAxis valueAxis = chartArea.method_9();
		ChartAxis secondaryAxis = chartArea.method_10();
		DataPointCollection points = firstSeries.method_11();
		int valueCount = points.Count;
		ArrayList skipped = new ArrayList();
		double[] values = new double[valueCount];
		for (int j = 0; j < valueCount; j++)
		{
			values[j] = points.imethod_0(j).imethod_26();
			if (points.imethod_0(j).imethod_28() == InputMethod.Value3)
			{
				skipped.Add(j);
			}
		}
		// Labels are cleared first, so every call rebuilds them from scratch.
		categoryAxis.arrayList_1.Clear();
		if (categoryAxis.__n24899bf29754efbcff0a57af())
		{
			IObjectList2 categories;
			// method_9 of the axis selects imethod_0 or imethod_1 of method_7 as the category
			// source; ComputeBinValues makes the same choice.
			if (categoryAxis.method_9() == 0)
			{
				categories = chartArea.method_7().imethod_0();
			}
			else
			{
				categories = chartArea.method_7().imethod_1();
			}
			// const_76 keeps each distinct formatted category name once, in first-seen order.
			if (chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_76)
			{
				for (int i = 0; i < categories.Count; i++)
				{
					CategoryItem item = (CategoryItem)categories.imethod_0(i);
					string name = LabelFormatter.smethod_6(chartArea.__ne5a335c614c1c91ed88ba0e0(), item.imethod_0(), item.imethod_4(), item.imethod_2());
					if (!categoryAxis.arrayList_1.Contains(name))
					{
						categoryAxis.arrayList_1.Add(name);
					}
				}
			}
			else if (chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_77)
			{
				// const_77 orders names by descending total. For each rank, the first name not yet
				// added whose total matches is taken, so tied totals still yield distinct names.
				// Names with negative totals stay in totalsByName but never match, because the
				// totals array holds only non-negative totals.
				Dictionary<string, double> totalsByName = new Dictionary<string, double>();
				double[] totals = AggregateCategoryTotals(categories, chartArea, values, totalsByName);
				for (int rank = 0; rank < totals.Length; rank++)
				{
					foreach (string name in totalsByName.Keys)
					{
						if ((totalsByName[name] == totals[rank]) && !categoryAxis.arrayList_1.Contains(name))
						{
							categoryAxis.arrayList_1.Add(name);
							break;
						}
					}
				}
			}
		}
		else
		{
			// Numeric mode drops the recorded points and sorts the rest ascending. At least one
			// value must remain, since the first and last entries are read as smallest and
			// largest.
			double[] kept = new double[valueCount - skipped.Count];
			int index = 0;
			for (int i = 0; i < valueCount; i++)
			{
				if (!skipped.Contains(i))
				{
					kept[index] = values[i];
					index++;
				}
			}
			valueCount = kept.Length;
			values = kept;
			for (int k = 0; k < valueCount; k++)
			{
				for (int m = k + 1; m < valueCount; m++)
				{
					if (values[m] < values[k])
					{
						double swap = values[k];
						values[k] = values[m];
						values[m] = swap;
					}
				}
			}
			double largest = values[valueCount - 1];
			double smallest = values[0];
			double minimumValue = smallest;
			bool isMinimumValue = false;
			// A lower cut-off applies only when it is set (not double.MinValue), lies above the
			// smallest value and is at or below the largest. The first bin then collects every
			// value at or below it.
			if (((categoryAxis.__nd8fd26255c70d3aef5325425() != double.MinValue) && (categoryAxis.__nd8fd26255c70d3aef5325425() > smallest)) && (categoryAxis.__nd8fd26255c70d3aef5325425() <= largest))
			{
				isMinimumValue = true;
				minimumValue = categoryAxis.__nd8fd26255c70d3aef5325425();
			}
			double maximumValue = largest;
			bool isMaximumValue = false;
			// An upper cut-off applies when it is set, at or above the smallest value and below
			// the largest. The last bin then collects every value above it.
			if (((categoryAxis.__nf48eae02372416876ee72ee8() != double.MaxValue) && (categoryAxis.__nf48eae02372416876ee72ee8() >= smallest)) && (categoryAxis.__nf48eae02372416876ee72ee8() < largest))
			{
				isMaximumValue = true;
				maximumValue = categoryAxis.__nf48eae02372416876ee72ee8();
			}
			// A positive configured bin count takes precedence: each cut-off bin takes one slot
			// and the rest split the range. Example: 5 bins with cut-offs 10 and 50 leave 3 bins
			// of width 40 / 3.
			if (categoryAxis.__ncaefa0a8cacc58aea52c3aa5() > 0)
			{
				int binCount = categoryAxis.__ncaefa0a8cacc58aea52c3aa5();
				if (isMinimumValue)
				{
					binCount--;
				}
				if (isMaximumValue)
				{
					binCount--;
				}
				if (binCount > 0)
				{
					categoryAxis.__n8a9070e17e2ff2a7198dbaae((maximumValue - minimumValue) / ((double)binCount));
				}
			}
			else if (categoryAxis.__nbc5c2afdd2d22ea27e003732() != 0.0)
			{
				// With a nonzero width instead, the count is one per step from the minimum while
				// within the maximum, plus one per cut-off. Example: minimum 0, maximum 25 and
				// width 10 step at 0, 10 and 20, giving 3 bins.
				int binCount = 0;
				if (isMinimumValue)
				{
					binCount++;
				}
				if (isMaximumValue)
				{
					binCount++;
				}
				double number = minimumValue;
				while (number <= maximumValue)
				{
					binCount++;
					number += categoryAxis.__nbc5c2afdd2d22ea27e003732();
				}
				categoryAxis.__n375baa6770030846e309385f(binCount);
			}
			else
			{
				// With neither setting, ComputeBinWidth supplies the width, which is passed to
				// __n8a9070e17e2ff2a7198dbaae before the count is derived by stepping.
				double binWidth = ComputeBinWidth(values);
				categoryAxis.__n8a9070e17e2ff2a7198dbaae(binWidth);
				int binCount = 0;
				if (isMinimumValue)
				{
					binCount++;
				}
				if (isMaximumValue)
				{
					binCount++;
				}
				double number = minimumValue;
				while (number <= maximumValue)
				{
					binCount++;
					number += categoryAxis.__nbc5c2afdd2d22ea27e003732();
				}
				categoryAxis.__n375baa6770030846e309385f(binCount);
			}
			ArrayList categoryItems;
			if (categoryAxis.method_9() == 0)
			{
				categoryItems = chartArea.method_7().method_0();
			}
			else
			{
				categoryItems = chartArea.method_7().method_2();
			}
			AxisDataSource dataSource = categoryAxis.method_15();
			// When __n40b752322dea1c24b7271078 is set, bin bounds use the first category item's
			// format and link flag; otherwise they go through AxisIntervalMath.smethod_31.
			bool useItemFormat = dataSource.__n40b752322dea1c24b7271078();
			string numberFormat = "";
			bool formatLinked = false;
			if (!useItemFormat)
			{
				numberFormat = dataSource.__n7d4ff611abf58f6160919a4a();
			}
			else
			{
				numberFormat = (0 < categoryItems.Count) ? ((CategoryItem) categoryItems[0]).imethod_4() : "";
				formatLinked = (0 < categoryItems.Count) ? ((CategoryItem) categoryItems[0]).imethod_2() : false;
			}
			double lower = minimumValue;
			double upper = lower + categoryAxis.__nbc5c2afdd2d22ea27e003732();
			// The first regular bin is closed at both ends and later ones are open on the left,
			// matching how ComputeBinValues counts. Example: minimum 0 and width 10 give [0,10],
			// (10,20], (20,30]. Cut-off bins read <=lower and >upper and do not advance the
			// bounds. An upper bound past the upper cut-off is clipped to it.
			for (int i = 0; i < categoryAxis.__ncaefa0a8cacc58aea52c3aa5(); i++)
			{
				string lowerText;
				string upperText;
				if (!useItemFormat)
				{
					lowerText = AxisIntervalMath.smethod_31(categoryAxis, lower);
					upperText = AxisIntervalMath.smethod_31(categoryAxis, upper);
				}
				else
				{
					lowerText = LabelFormatter.smethod_6(chartArea.__ne5a335c614c1c91ed88ba0e0(), lower, numberFormat, formatLinked);
					upperText = LabelFormatter.smethod_6(chartArea.__ne5a335c614c1c91ed88ba0e0(), upper, numberFormat, formatLinked);
				}
				string binLabel;
				if ((i == 0) && isMinimumValue)
				{
					if (!useItemFormat)
					{
						lowerText = AxisIntervalMath.smethod_31(categoryAxis, categoryAxis.__nd8fd26255c70d3aef5325425());
					}
					else
					{
						lowerText = LabelFormatter.smethod_6(chartArea.__ne5a335c614c1c91ed88ba0e0(), categoryAxis.__nd8fd26255c70d3aef5325425(), numberFormat, formatLinked);
					}
					binLabel = "<=" + lowerText;
				}
				else if ((i == (categoryAxis.__ncaefa0a8cacc58aea52c3aa5() - 1)) && isMaximumValue)
				{
					if (!useItemFormat)
					{
						upperText = AxisIntervalMath.smethod_31(categoryAxis, categoryAxis.__nf48eae02372416876ee72ee8());
					}
					else
					{
						upperText = LabelFormatter.smethod_6(chartArea.__ne5a335c614c1c91ed88ba0e0(), categoryAxis.__nf48eae02372416876ee72ee8(), numberFormat, formatLinked);
					}
					binLabel = ">" + upperText;
				}
				else if ((i == 0) && !isMinimumValue)
				{
					binLabel = "[" + lowerText + "," + upperText + "]";
					lower += categoryAxis.__nbc5c2afdd2d22ea27e003732();
					upper = lower + categoryAxis.__nbc5c2afdd2d22ea27e003732();
					if ((upper > maximumValue) && isMaximumValue)
					{
						upper = maximumValue;
					}
				}
				else
				{
					binLabel = "(" + lowerText + "," + upperText + "]";
					lower += categoryAxis.__nbc5c2afdd2d22ea27e003732();
					upper = lower + categoryAxis.__nbc5c2afdd2d22ea27e003732();
					if ((upper > maximumValue) && isMaximumValue)
					{
						upper = maximumValue;
					}
				}
				categoryAxis.arrayList_1.Add(binLabel);
			}
		}
		// maxBin starts at int.MinValue as a double, so any bin value replaces it. positiveTotal
		// sums only non-negative bins.
		double maxBin = -2.147483648E+09;
		double[] binValues = ComputeBinValues(values, categoryAxis);
		double positiveTotal = 0.0;
		for (int i = 0; i < binValues.Length; i++)
		{
			if (maxBin < binValues[i])
			{
				maxBin = binValues[i];
			}
			if (binValues[i] >= 0.0)
			{
				positiveTotal += binValues[i];
			}
		}
		// When __n84f3696aeae4810d73853386 is true, the value-axis maximum is set to the tallest
		// bin. When __nae603161b5be1729ac2d4f58 is true, its minimum is set to 0.
		if (valueAxis.__n84f3696aeae4810d73853386())
		{
			valueAxis.__nccd0d9e4384b3c831c66fd5d(maxBin);
			valueAxis.__nb8595e731ebc80ce845abd0c(true);
		}
		if (valueAxis.__nae603161b5be1729ac2d4f58())
		{
			valueAxis.__n678c8b05dddf7d31fe0ad0e7(0.0);
			valueAxis.__n1e153e1b058fbdfc188f398b(true);
		}
		// For const_77 with __n2862fb3fb6b653ee25353f44 on the secondary axis, the series' points
		// are replaced by running totals divided by positiveTotal; for example, bins {6,3,1} give
		// {0.6, 0.9, 1.0}. The values 1.0 and 0.0 go to imethod_30 and imethod_38.
		if ((chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_77) && secondaryAxis.__n2862fb3fb6b653ee25353f44())
		{
			if (secondaryAxis.__n84f3696aeae4810d73853386())
			{
				chartArea.__n23e184140e72cee6d90f5ca8().imethod_30(1.0);
			}
			if (secondaryAxis.__nae603161b5be1729ac2d4f58())
			{
				chartArea.__n23e184140e72cee6d90f5ca8().imethod_38(0.0);
			}
			series.method_11().Clear();
			double[] shares = new double[binValues.Length];
			double runningTotal = 0.0;
			for (int i = 0; i < binValues.Length; i++)
			{
				runningTotal += binValues[i];
				shares[i] = runningTotal / positiveTotal;
			}
			series.imethod_64(shares);
		}
	}

	/// <summary>
	/// Returns one value per label in axis.arrayList_1. Category mode sums values per formatted
	/// category name, and numeric mode counts values per interval using the same bounds and
	/// cut-offs as the labels.
	/// </summary>
	private static double[] ComputeBinValues(double[] values, ChartAxis axis)
	{
		double[] binValues = new double[axis.arrayList_1.Count];
		if (axis.__n24899bf29754efbcff0a57af())
		{
			IObjectList2 categories;
			if (axis.method_9() == 0)
			{
				categories = axis.method_8().method_7().imethod_0();
			}
			else
			{
				categories = axis.method_8().method_7().imethod_1();
			}
			if (axis.method_8().__n991d20d00bd0d38a1b51956d() == ChartKind.const_76)
			{
				int positiveCount = 0;
				double sum = 0.0;
				for (int i = 0; i < axis.arrayList_1.Count; i++)
				{
					for (int j = 0; j < categories.Count; j++)
					{
						CategoryItem item = (CategoryItem)categories.imethod_0(j);
						string name = LabelFormatter.smethod_6(axis.method_8().__ne5a335c614c1c91ed88ba0e0(), item.imethod_0(), item.imethod_4(), item.imethod_2());
						// A null label matches a null name. values[j] is paired with category j,
						// so values must be in category order.
						if (((name == null) && (axis.arrayList_1[i] == null)) || ((string)axis.arrayList_1[i] == name))
						{
							sum += values[j];
						}
					}
					if (sum >= 0.0)
					{
						positiveCount++;
					}
					binValues[i] = sum;
					sum = 0.0;
				}
				// Categories with a negative sum are removed from both the labels and the values;
				// index stays put so the next label is checked at the same position.
				if (binValues.Length > positiveCount)
				{
					int index = 0;
					double[] kept = new double[positiveCount];
					for (int j = 0; j < binValues.Length; j++)
					{
						if (binValues[j] < 0.0)
						{
							axis.arrayList_1.RemoveAt(index);
						}
						else
						{
							kept[index] = binValues[j];
							index++;
						}
					}
					binValues = kept;
				}
				return binValues;
			}
			// const_77 replaces the array with the descending non-negative totals, matching the
			// label order built by BuildHistogramBins. Any other kind in category mode returns
			// zeros.
			if (axis.method_8().__n991d20d00bd0d38a1b51956d() == ChartKind.const_77)
			{
				binValues = AggregateCategoryTotals(categories, axis.method_8(), values, null);
			}
			return binValues;
		}
		// Numeric mode expects values that are sorted ascending and non-empty.
		double largest = values[values.Length - 1];
		double smallest = values[0];
		double underflowLimit = smallest;
		bool hasUnderflow = false;
		if (((axis.__nd8fd26255c70d3aef5325425() != double.MinValue) && (axis.__nd8fd26255c70d3aef5325425() > smallest)) && (axis.__nd8fd26255c70d3aef5325425() <= largest))
		{
			hasUnderflow = true;
			underflowLimit = axis.__nd8fd26255c70d3aef5325425();
		}
		double overflowLimit = largest;
		bool hasOverflow = false;
		if (((axis.__nf48eae02372416876ee72ee8() != double.MaxValue) && (axis.__nf48eae02372416876ee72ee8() >= smallest)) && (axis.__nf48eae02372416876ee72ee8() < largest))
		{
			hasOverflow = true;
			overflowLimit = axis.__nf48eae02372416876ee72ee8();
		}
		double lower = underflowLimit;
		double upper = lower + axis.__nbc5c2afdd2d22ea27e003732();
		for (int i = 0; i < axis.__ncaefa0a8cacc58aea52c3aa5(); i++)
		{
			int hits = 0;
			// Cut-off bins count values at or below the lower cut-off, or above the upper one. The
			// first regular bin includes its lower bound and later bins exclude theirs, so a value
			// on a shared bound counts in the lower bin; for example, 10 falls in 0 to 10, not 10
			// to 20.
			if ((i == 0) && hasUnderflow)
			{
				for (int j = 0; j < values.Length; j++)
				{
					if (values[j] <= underflowLimit)
					{
						hits++;
					}
				}
				binValues[i] = hits;
			}
			else if ((i == (axis.__ncaefa0a8cacc58aea52c3aa5() - 1)) && hasOverflow)
			{
				for (int j = 0; j < values.Length; j++)
				{
					if (values[j] > overflowLimit)
					{
						hits++;
					}
				}
				binValues[i] = hits;
			}
			else if ((i == 0) && !hasUnderflow)
			{
				for (int j = 0; j < values.Length; j++)
				{
					if ((values[j] >= lower) && (values[j] <= upper))
					{
						hits++;
					}
				}
				binValues[i] = hits;
				lower += axis.__nbc5c2afdd2d22ea27e003732();
				upper += axis.__nbc5c2afdd2d22ea27e003732();
				if ((upper > overflowLimit) && hasOverflow)
				{
					upper = overflowLimit;
				}
			}
			else
			{
				for (int j = 0; j < values.Length; j++)
				{
					if ((values[j] > lower) && (values[j] <= upper))
					{
						hits++;
					}
				}
				binValues[i] = hits;
				lower += axis.__nbc5c2afdd2d22ea27e003732();
				upper += axis.__nbc5c2afdd2d22ea27e003732();
				if ((upper > overflowLimit) && hasOverflow)
				{
					upper = overflowLimit;
				}
			}
		}
		return binValues;
	}

	/// <summary>
	/// Takes 3.5 times the population standard deviation divided by the cube root of the count,
	/// then rounds using a precision taken from (largest - smallest) / count. Example: {1,2,3,4}
	/// gives a raw width of about 2.466 and a step of 0.75. digits ends at 1, so the result is
	/// Round(2.466 + 0.05, 1) = 2.5. A step of zero or less returns 1.
	/// </summary>
	private static double ComputeBinWidth(double[] sortedValues)
	{
		double width = 1.0;
		double sum = 0.0;
		foreach (double value in sortedValues)
		{
			sum += value;
		}
		double mean = sum / ((double) sortedValues.Length);
		double squares = 0.0;
		foreach (double value in sortedValues)
		{
			squares += (value - mean) * (value - mean);
		}
		double deviation = Math.Pow((squares / ((double)sortedValues.Length)), 0.5);
		width = (3.5 * deviation) / Math.Pow((double)sortedValues.Length, (double)(1f / 3f));
		double largest = sortedValues[sortedValues.Length - 1];
		double smallest = sortedValues[0];
		double step = (largest - smallest) / ((double)sortedValues.Length);
		if (step <= 0.0)
		{
			return 1.0;
		}
		// Walks powers of ten up from 1e-15 until scale, equal to 10 to the power -digits, is at
		// least step.
		int digits = 15;
		double scale = Math.Pow(0.1, 15f);
		while ((step / scale) > 1.0)
		{
			digits--;
			if (digits > 0)
			{
				scale = Math.Pow(0.1, digits);
			}
			else
			{
				scale = Math.Round(Math.Pow(0.1, digits), 0);
			}
		}
		digits++;
		// Non-negative digits round to that many decimals after adding half a unit of the next
		// place. Negative digits round to a multiple of 10 to the power -digits instead.
		if (digits >= 0)
		{
			width = Math.Round(width + (5.0 * Math.Pow(0.1, digits + 1)), digits);
		}
		else
		{
			scale = Math.Round(Math.Pow(0.1, digits), 0);
			width = Math.Round(Math.Round((width + (5.0 * Math.Pow(0.1, digits + 1))) / scale, 0) * scale, 0);
		}
		return width;
	}

	/// <summary>
	/// Sums values by formatted category name, pairing values[i] with category i, and returns the
	/// non-negative totals sorted descending. A dictionary passed in is filled in place with every
	/// total, negative ones included, because the filtered dictionary replaces only the local
	/// reference.
	/// </summary>
	private static double[] AggregateCategoryTotals(IObjectList2 categories, ChartArea chartArea, double[] values, Dictionary<string, double> totalsByName)
	{
		if (totalsByName == null)
		{
			totalsByName = new Dictionary<string, double>();
		}
		for (int i = 0; i < categories.Count; i++)
		{
			CategoryItem item = (CategoryItem)categories.imethod_0(i);
			string key = LabelFormatter.smethod_6(chartArea.__ne5a335c614c1c91ed88ba0e0(), item.imethod_0(), item.imethod_4(), item.imethod_2());
			if (totalsByName.ContainsKey(key))
			{
				totalsByName[key] = totalsByName[key] + values[i];
			}
			else
			{
				totalsByName.Add(key, values[i]);
			}
		}
		Dictionary<string, double> positiveTotals = new Dictionary<string, double>();
		foreach (string key in totalsByName.Keys)
		{
			if (totalsByName[key] >= 0.0)
			{
				positiveTotals.Add(key, totalsByName[key]);
			}
		}
		totalsByName = positiveTotals;
		double[] totals = new double[totalsByName.Count];
		totalsByName.Values.CopyTo(totals, 0);
		for (int i = 0; i < totals.Length; i++)
		{
			for (int j = i + 1; j < totals.Length; j++)
			{
				if (totals[j] > totals[i])
				{
					double swap = totals[i];
					totals[i] = totals[j];
					totals[j] = swap;
				}
			}
		}
		return totals;
	}
}
