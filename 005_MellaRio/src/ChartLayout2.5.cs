/*
 * Lays out per-point labels for a chart in three entry points: ArrangeRadialLabels,
 * ArrangeRadialPercentLabels and ArrangeLinearLabels. Each hands off to a ...ByValue variant when
 * the method_1() axis reports SelectionMode2.Value2, and that variant places categories by parsed
 * integer serials instead of by index. Each variant walks categories and the series in
 * charts.method_21(), skipping null points and points whose imethod_2() is true. It turns the
 * point value into a pixel height: the value's share of the method_9() axis span times
 * method_13().method_11(). The radial variants gather one category's entries, run UpdateLabelScale
 * over them with one shared scale, then pass that category's anchors to ApplyLabelBounds. The
 * linear variants call DrawSeriesByType and ApplyLabelBounds once per point.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
	// Methods
	internal static void ArrangeRadialLabels(IGraphicsCanvas canvas, ChartModel chart, double crossValue, int categoryCount)
	{
		SeriesCollection2 charts = chart.method_7();
		Axis maxValueAxis = chart.method_9();
		Axis minValueAxis = chart.method_1();
		float baseline = 0f;
		// The baseline sits above method_13().method_5() by the share of the method_9() axis span
		// that one bound takes up, scaled by method_11(). The __n7031245003a5041e8b66955c() flag
		// picks which bound. Example: bounds 100 and -50 give a span of 150. With the flag clear
		// the second bound is used, so |-50/150| × a method_11() of 300 = 100, and baseline =
		// method_5() − 100. Abs makes the offset the same for either sign of the bound. A zero
		// span gives a non-finite float, not an exception.
		if (chart.method_9().__n7031245003a5041e8b66955c())
		{
			baseline = chart.method_13().method_5() - System.Math.Abs((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())))) * chart.method_13().method_11();
		}
		else
		{
			baseline = chart.method_13().method_5() - System.Math.Abs((float) (maxValueAxis.__n56e1a10eef361a7de3ba7295() / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())))) * chart.method_13().method_11();
		}
		// Under SelectionMode2.Value2, x comes from serial slots rather than from the category
		// index, so the whole job goes to the ByValue variant, which receives the baseline already
		// computed.
		if (minValueAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
		{
			ChartLayout2.ArrangeRadialLabelsByValue(canvas, chart, baseline, crossValue);
		}
		else
		{
			// pointers is reused for every category. It collects [group index, point index,
			// anchor] triples for one category and is cleared once ApplyLabelBounds has consumed
			// them.
			ArrayList pointers = new ArrayList();
			// Each category gets an equal share of method_7(), and x is that slot's start plus
			// half the gap. Example: method_7() 400 with 4 categories gives slotWidth 100. With
			// barWidth 60 and __n64b46ac44c4e9af752c1600f() 50, gapWidth is 30, so category 2 sits
			// at method_3() + 200 + 15.
			float slotWidth = chart.method_13().method_7() / categoryCount;
			float barWidth = chart.method_13().method_14(false, categoryCount, 1);
			float depth = chart.method_13().method_15();
			float gapWidth = (barWidth * chart.__n64b46ac44c4e9af752c1600f()) / 100f;
			for (int i = 0; i < categoryCount; i++)
			{
				int category = i;
				// Above 180 the categories are visited from last to first: with 4 categories, i =
				// 0 maps to category 3.
				if (chart.__n9ddb966ab2d989ea7044e527() > 180)
				{
					category = (categoryCount - 1) - i;
				}
				float x = (chart.method_13().method_3() + (slotWidth * category)) + (gapWidth / 2f);
				ArrayList values = new ArrayList();
				// The position of a series in this list is the seriesIndex later handed to
				// ClampAndDistribute, so the order of this list affects the stacked values.
				System.Collections.IList list = charts.method_21();
				for (int j = 0; j < list.Count; j++)
				{
					ChartSeries2 series = (ChartSeries2) list[j];
					int index = series.GetGroupIndex();
					PointCollection points = series.GetPoints();
					int pointIndex = category;
					// The point index is mirrored apart from the visiting order. When both the
					// >180 reversal and this flag apply they cancel out, and pointIndex equals i.
					if (minValueAxis.__n7031245003a5041e8b66955c())
					{
						pointIndex = (categoryCount - 1) - pointIndex;
					}
					DataPoint2 point = points.method_1(pointIndex);
					int seriesIndex = j;
					// Null points, and points for which imethod_2() or method_13() returns true,
					// produce neither a sorted entry nor an anchor.
					if ((point != null) && (!point.imethod_2() && !point.method_13()))
					{
						double maximumValue = point.__na85700f27edee9e1be1fc1c1();
						// ClampAndDistribute may rewrite maximumValue and fills stackedValue from
						// list, seriesIndex and pointIndex against the two axis bounds. When it
						// returns false the point gets no label.
						if (ChartHelpers.ClampAndDistribute(ref maximumValue, out double stackedValue, list, seriesIndex, pointIndex, maxValueAxis.__nd3d27c4a5258b3c1648283f7(), maxValueAxis.__n56e1a10eef361a7de3ba7295()))
						{
							// Both values become pixels as a share of the axis span. Example: span
							// 150 and method_11() 300 turn a value of 30 into a height of 60. A
							// stackedValue of 45 gives an offset of 90, so with the flag set top =
							// baseline + 30.
							float height = ((float) maximumValue) / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())) * chart.method_13().method_11();
							float stackedOffset = ((float) stackedValue) / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())) * chart.method_13().method_11();
							float top;
							if (maxValueAxis.__n7031245003a5041e8b66955c())
							{
								top = baseline + (stackedOffset - height);
							}
							else
							{
								// With the flag clear the offset is subtracted and height is
								// negated. In the same example top = baseline − 30 and height =
								// −60.
								top = baseline - (stackedOffset - height);
								height = -height;
							}
							// The entry layout is fixed: point, x (float), top (float), height
							// (float), stackedValue (double). The scaling loop unboxes by these
							// exact types, so changing any of them here throws
							// InvalidCastException there.
							ChartLayout2.InsertSortedLabel(maximumValue, new object[] { point, x, top, height, stackedValue }, values, maxValueAxis);
							// The anchor is built from the same geometry as the sorted entry.
							// pointers records the series' GetGroupIndex() value, not its position
							// j in the list.
							PointF anchor = ChartLayout2.ComputeLabelAnchor(chart, x, barWidth, depth, top, height);
							pointers.Add(new object[] { index, pointIndex, anchor });
						}
					}
				}
				// scale restarts at 1.0 for every category. It is passed by ref through
				// UpdateLabelScale in the order InsertSortedLabel left the entries, so each call
				// sees what the earlier calls left.
				double scale = 1.0;
				for (int k = 0; k < values.Count; k++)
				{
					object[] entry = (object[]) values[k];
					DataPoint2 itemLabel = (DataPoint2) entry[0];
					ChartLayout2.UpdateLabelScale(canvas, itemLabel, chart, (float) entry[1], barWidth, depth, (float) entry[2], (float) entry[3], (double) entry[4], ref scale);
				}
				// Clearing values and pointers here means ApplyLabelBounds runs once per category
				// and sees only that category's anchors.
				values.Clear();
				ChartLayout2.ApplyLabelBounds(canvas, chart, pointers);
				pointers.Clear();
			}
		}
	}

	// Methods
	private static void ArrangeRadialLabelsByValue(IGraphicsCanvas canvas, ChartModel chart, float baseline, double crossValue)
	{
		SeriesCollection2 charts = chart.method_7();
		Axis maxValueAxis = chart.method_9();
		Axis minValueAxis = chart.method_1();
		ArrayList pointers = new ArrayList();
		// The method_1() axis bounds are cast to int and treated as serials. smethod_30 with the
		// axis RankTier gives the number of steps between them, and the +1 counts both ends.
		// Example: if smethod_30 returns 6, there are 7 slots and slotWidth is method_7()/7.
		int maxDate = (int) minValueAxis.__nd3d27c4a5258b3c1648283f7();
		int minDate = (int) minValueAxis.__n56e1a10eef361a7de3ba7295();
		RankTier type = minValueAxis.__n02c48cb5daf7fcc504965c5f();
		int slotCount = AxisCalculator.smethod_30(type, maxDate, minDate, chart.__nc9921ec50396ad7d9aecf10f()) + 1;
		float slotWidth = chart.method_13().method_7() / slotCount;
		float barWidth = chart.method_13().method_14(false, slotCount, 1);
		float depth = chart.method_13().method_15();
		float gapWidth = (barWidth * chart.__n64b46ac44c4e9af752c1600f()) / 100f;
		// The visited categories come from smethod_77, and every entry must parse as an int, or
		// int.Parse throws FormatException. Only these entries are visited, so a slot with no
		// entry gets no label.
		ArrayList strings = ChartUtils.smethod_77(chart.method_7().method_0(), chart.__nc9921ec50396ad7d9aecf10f());
		int count = strings.Count;
		for (int i = 0; i < count; i++)
		{
			int category = i;
			if (chart.__n9ddb966ab2d989ea7044e527() > 180)
			{
				category = (count - 1) - i;
			}
			// Each serial passes through smethod_33 and is then measured from the axis's second
			// bound by smethod_30. That slot index, not the loop position, sets x. Example:
			// slotIndex 3 with slotWidth 50 puts x 150 past method_3() plus the half gap.
			int serial = int.Parse(strings[category].ToString());
			serial = AxisCalculator.smethod_33(type, serial, chart.__nc9921ec50396ad7d9aecf10f());
			int slotIndex = AxisCalculator.smethod_30(type, serial, (int) minValueAxis.__n56e1a10eef361a7de3ba7295(), chart.__nc9921ec50396ad7d9aecf10f());
			float offset = (float) (slotWidth * slotIndex);
			float x = (chart.method_13().method_3() + (gapWidth / 2f)) + offset;
			ArrayList values = new ArrayList();
			System.Collections.IList list = charts.method_21();
			for (int j = 0; j < list.Count; j++)
			{
				ChartSeries2 series = (ChartSeries2) list[j];
				int index = series.GetGroupIndex();
				PointCollection points = series.GetPoints();
				int pointIndex = category;
				if (minValueAxis.__n7031245003a5041e8b66955c())
				{
					// The mirror uses count from smethod_77, so point indexes follow the entry
					// list rather than the slot count.
					pointIndex = (count - 1) - category;
				}
				DataPoint2 point = points.method_1(pointIndex);
				int seriesIndex = j;
				// Point filtering, clamping, height, top, sorting and anchoring match
				// ArrangeRadialLabels; only x is found differently.
				if ((point != null) && (!point.imethod_2() && !point.method_13()))
				{
					double maximumValue = point.__na85700f27edee9e1be1fc1c1();
					if (ChartHelpers.ClampAndDistribute(ref maximumValue, out double stackedValue, list, seriesIndex, pointIndex, maxValueAxis.__nd3d27c4a5258b3c1648283f7(), maxValueAxis.__n56e1a10eef361a7de3ba7295()))
					{
						float height = ((float) maximumValue) / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())) * chart.method_13().method_11();
						float stackedOffset = ((float) stackedValue) / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())) * chart.method_13().method_11();
						float top;
						if (maxValueAxis.__n7031245003a5041e8b66955c())
						{
							top = baseline + (stackedOffset - height);
						}
						else
						{
							top = baseline - (stackedOffset - height);
							height = -height;
						}
						ChartLayout2.InsertSortedLabel(maximumValue, new object[] { point, x, top, height, stackedValue }, values, maxValueAxis);
						PointF anchor = ChartLayout2.ComputeLabelAnchor(chart, x, barWidth, depth, top, height);
						pointers.Add(new object[] { index, pointIndex, anchor });
					}
				}
			}
			// As in the index-based version, scale is shared only among the labels of one entry,
			// and ApplyLabelBounds gets one entry's anchors at a time.
			double scale = 1.0;
			for (int k = 0; k < values.Count; k++)
			{
				object[] entry = (object[]) values[k];
				DataPoint2 itemLabel = (DataPoint2) entry[0];
				ChartLayout2.UpdateLabelScale(canvas, itemLabel, chart, (float) entry[1], barWidth, depth, (float) entry[2], (float) entry[3], (double) entry[4], ref scale);
			}
			values.Clear();
			ChartLayout2.ApplyLabelBounds(canvas, chart, pointers);
			pointers.Clear();
		}
	}

	/// <summary>
	/// Same flow as ArrangeRadialLabels, except that each height is a percentage of the summed
	/// absolute values at its point index before it is scaled by the axis span.
	/// </summary>
	internal static void ArrangeRadialPercentLabels(IGraphicsCanvas canvas, ChartModel chart, double crossValue, int categoryCount)
	{
		SeriesCollection2 charts = chart.method_7();
		Axis maxValueAxis = chart.method_9();
		Axis minValueAxis = chart.method_1();
		float baseline = 0f;
		if (chart.method_9().__n7031245003a5041e8b66955c())
		{
			baseline = chart.method_13().method_5() - System.Math.Abs((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())))) * chart.method_13().method_11();
		}
		else
		{
			baseline = chart.method_13().method_5() - System.Math.Abs((float) (maxValueAxis.__n56e1a10eef361a7de3ba7295() / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())))) * chart.method_13().method_11();
		}
		// Value2 axes go to the percent ByValue variant, which receives the baseline worked out
		// above.
		if (minValueAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
		{
			ChartLayout2.ArrangeRadialPercentLabelsByValue(canvas, chart, baseline, crossValue);
		}
		else
		{
			ArrayList pointers = new ArrayList();
			float slotWidth = chart.method_13().method_7() / categoryCount;
			float barWidth = chart.method_13().method_14(false, categoryCount, 1);
			float depth = chart.method_13().method_15();
			float gapWidth = (barWidth * chart.__n64b46ac44c4e9af752c1600f()) / 100f;
			for (int i = 0; i < categoryCount; i++)
			{
				int category = i;
				if (chart.__n9ddb966ab2d989ea7044e527() > 180)
				{
					category = (categoryCount - 1) - i;
				}
				float x = (chart.method_13().method_3() + (slotWidth * category)) + (gapWidth / 2f);
				ArrayList values = new ArrayList();
				System.Collections.IList list = charts.method_21();
				for (int j = 0; j < list.Count; j++)
				{
					ChartSeries2 series = (ChartSeries2) list[j];
					int index = series.GetGroupIndex();
					PointCollection points = series.GetPoints();
					int pointIndex = category;
					if (minValueAxis.__n7031245003a5041e8b66955c())
					{
						pointIndex = (categoryCount - 1) - category;
					}
					DataPoint2 point = points.method_1(pointIndex);
					int seriesIndex = j;
					if ((point != null) && (!point.imethod_2() && !point.method_13()))
					{
						// total is recomputed for each series at the same point index. A zero
						// total skips the point, which keeps the percentage divisions below
						// finite.
						double total = ChartHelpers.SumAbsoluteValues(list, pointIndex);
						if (total != 0.0)
						{
							double maximumValue = point.__na85700f27edee9e1be1fc1c1();
							double stackedValue = maximumValue;
							// The percent helper receives the whole method_9() axis and the total
							// instead of the two bounds. A false result drops the point, as in the
							// plain version.
							if (ChartHelpers.ClampAndDistributePercent(ref maximumValue, out stackedValue, list, seriesIndex, pointIndex, maxValueAxis, total))
							{
								// The value first becomes a percentage of total, then a share of
								// the span. Example: value 25 with total 200 gives 12.5. With span
								// 100 and method_11() 300 that is 37.5 px.
								float height = ((((float) maximumValue) * 100f) / ((float) total)) / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())) * chart.method_13().method_11();
								float stackedOffset = ((((float) stackedValue) * 100f) / ((float) total)) / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())) * chart.method_13().method_11();
								float top;
								if (maxValueAxis.__n7031245003a5041e8b66955c())
								{
									top = baseline + (stackedOffset - height);
								}
								else
								{
									top = baseline - (stackedOffset - height);
									height = -height;
								}
								// The entry types match the plain radial layout, so the same
								// unboxing in the scaling loop applies.
								ChartLayout2.InsertSortedLabel(maximumValue, new object[] { point, x, top, height, stackedValue }, values, maxValueAxis);
								PointF anchor = ChartLayout2.ComputeLabelAnchor(chart, x, barWidth, depth, top, height);
								pointers.Add(new object[] { index, pointIndex, anchor });
							}
						}
					}
				}
				double scale = 1.0;
				for (int k = 0; k < values.Count; k++)
				{
					object[] entry = (object[]) values[k];
					DataPoint2 itemLabel = (DataPoint2) entry[0];
					ChartLayout2.UpdateLabelScale(canvas, itemLabel, chart, (float) entry[1], barWidth, depth, (float) entry[2], (float) entry[3], (double) entry[4], ref scale);
				}
				values.Clear();
				ChartLayout2.ApplyLabelBounds(canvas, chart, pointers);
				pointers.Clear();
			}
		}
	}

	// Methods
	private static void ArrangeRadialPercentLabelsByValue(IGraphicsCanvas canvas, ChartModel chart, float baseline, double crossValue)
	{
		// Combines the serial-slot placement of ArrangeRadialLabelsByValue with the percentage
		// heights of ArrangeRadialPercentLabels. The baseline comes in from the caller.
		SeriesCollection2 charts = chart.method_7();
		Axis maxValueAxis = chart.method_9();
		Axis minValueAxis = chart.method_1();
		ArrayList pointers = new ArrayList();
		int maxDate = (int) minValueAxis.__nd3d27c4a5258b3c1648283f7();
		int minDate = (int) minValueAxis.__n56e1a10eef361a7de3ba7295();
		RankTier type = minValueAxis.__n02c48cb5daf7fcc504965c5f();
		// The slot count and width are worked out as in ArrangeRadialLabelsByValue. Example:
		// smethod_30 returning 9 gives 10 slots.
		int slotCount = AxisCalculator.smethod_30(type, maxDate, minDate, chart.__nc9921ec50396ad7d9aecf10f()) + 1;
		float slotWidth = chart.method_13().method_7() / slotCount;
		float barWidth = chart.method_13().method_14(false, slotCount, 1);
		float depth = chart.method_13().method_15();
		float gapWidth = (barWidth * chart.__n64b46ac44c4e9af752c1600f()) / 100f;
		ArrayList strings = ChartUtils.smethod_77(chart.method_7().method_0(), chart.__nc9921ec50396ad7d9aecf10f());
		int count = strings.Count;
		for (int i = 0; i < count; i++)
		{
			int category = i;
			if (chart.__n9ddb966ab2d989ea7044e527() > 180)
			{
				category = (count - 1) - i;
			}
			// Entries that do not parse as int throw FormatException, which stops the layout for
			// every later entry.
			int serial = int.Parse(strings[category].ToString());
			serial = AxisCalculator.smethod_33(type, serial, chart.__nc9921ec50396ad7d9aecf10f());
			int slotIndex = AxisCalculator.smethod_30(type, serial, (int) minValueAxis.__n56e1a10eef361a7de3ba7295(), chart.__nc9921ec50396ad7d9aecf10f());
			float offset = (float) (slotWidth * slotIndex);
			float x = (chart.method_13().method_3() + (gapWidth / 2f)) + offset;
			ArrayList values = new ArrayList();
			System.Collections.IList list = charts.method_21();
			for (int j = 0; j < list.Count; j++)
			{
				ChartSeries2 series = (ChartSeries2) list[j];
				int index = series.GetGroupIndex();
				PointCollection points = series.GetPoints();
				int pointIndex = category;
				if (minValueAxis.__n7031245003a5041e8b66955c())
				{
					pointIndex = (count - 1) - category;
				}
				DataPoint2 point = points.method_1(pointIndex);
				int seriesIndex = j;
				if ((point != null) && (!point.imethod_2() && !point.method_13()))
				{
					// A zero total skips the point, which keeps the percentage divisions finite.
					double total = ChartHelpers.SumAbsoluteValues(list, pointIndex);
					if (total != 0.0)
					{
						double maximumValue = point.__na85700f27edee9e1be1fc1c1();
						double stackedValue = maximumValue;
						if (ChartHelpers.ClampAndDistributePercent(ref maximumValue, out stackedValue, list, seriesIndex, pointIndex, maxValueAxis, total))
						{
							// The same percentage-then-span conversion as the index-based percent
							// layout, with the same sign handling below.
							float height = ((((float) maximumValue) * 100f) / ((float) total)) / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())) * chart.method_13().method_11();
							float stackedOffset = ((((float) stackedValue) * 100f) / ((float) total)) / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())) * chart.method_13().method_11();
							float top;
							if (maxValueAxis.__n7031245003a5041e8b66955c())
							{
								top = baseline + (stackedOffset - height);
							}
							else
							{
								top = baseline - (stackedOffset - height);
								height = -height;
							}
							ChartLayout2.InsertSortedLabel(maximumValue, new object[] { point, x, top, height, stackedValue }, values, maxValueAxis);
							PointF anchor = ChartLayout2.ComputeLabelAnchor(chart, x, barWidth, depth, top, height);
							pointers.Add(new object[] { index, pointIndex, anchor });
						}
					}
				}
			}
			double scale = 1.0;
			for (int k = 0; k < values.Count; k++)
			{
				object[] entry = (object[]) values[k];
				DataPoint2 itemLabel = (DataPoint2) entry[0];
				ChartLayout2.UpdateLabelScale(canvas, itemLabel, chart, (float) entry[1], barWidth, depth, (float) entry[2], (float) entry[3], (double) entry[4], ref scale);
			}
			values.Clear();
			ChartLayout2.ApplyLabelBounds(canvas, chart, pointers);
			pointers.Clear();
		}
	}

	// Methods
	internal static void ArrangeLinearLabels(IGraphicsCanvas canvas, ChartModel chart, float baseline, double crossValue, int categoryCount)
	{
		// Unlike the radial methods, the caller supplies the baseline. Each point is drawn through
		// DrawSeriesByType and its anchor goes to ApplyLabelBounds on its own.
		SeriesCollection2 charts = chart.method_7();
		Axis maxValueAxis = chart.method_9();
		Axis minValueAxis = chart.method_1();
		// Value2 axes hand off to ArrangeLinearLabelsByValue. crossValue and baseline pass through
		// unchanged.
		if (minValueAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
		{
			ChartLayout2.ArrangeLinearLabelsByValue(canvas, chart, baseline, crossValue);
		}
		else
		{
			// Three chart percentages become ratios: width, overlap and gap, in that order of the
			// calls.
			float widthRatio = chart.__n74f1204fa429e55c305749d9() / 100f;
			float overlapRatio = chart.__nd8c56203ee83804a082cb51e() / 100f;
			float gapRatio = chart.__n64b46ac44c4e9af752c1600f() / 100f;
			ArrayList pointers = new ArrayList();
			float slotWidth = chart.method_13().method_7() / categoryCount;
			// barWidth plus gapWidth equals slotWidth. Example: slotWidth 90 with gapRatio 0.5
			// gives barWidth 60 and gapWidth 30, so x starts 15 into the slot. With widthRatio 1
			// and overlapRatio 0.5, seriesWidth is 90/1.5 = 60.
			float barWidth = slotWidth / (1f + gapRatio);
			float gapWidth = barWidth * gapRatio;
			float seriesWidth = (slotWidth * widthRatio) / (1f + overlapRatio);
			System.Collections.IList list = charts.method_21();
			// For values of __n9ddb966ab2d989ea7044e527() in [0,90) or [180,270), series are the
			// outer loop and categories the inner. For [90,180) or [270,360), categories are
			// outer. Any value outside 0 to 360 matches neither branch, and nothing is drawn.
			if (((chart.__n9ddb966ab2d989ea7044e527() >= 0) && (chart.__n9ddb966ab2d989ea7044e527() < 90)) || ((chart.__n9ddb966ab2d989ea7044e527() >= 180) && (chart.__n9ddb966ab2d989ea7044e527() < 270)))
			{
				for (int i = 0; i < list.Count; i++)
				{
					// Series start from the last one. The [180,270) range mirrors that back to
					// first-to-last, and the method_11() flag mirrors the result again. Example: 3
					// series in [0,90) with the flag clear makes i = 0 read list[2].
					int seriesPosition = (list.Count - 1) - i;
					if ((chart.__n9ddb966ab2d989ea7044e527() >= 180) && (chart.__n9ddb966ab2d989ea7044e527() < 270))
					{
						seriesPosition = (list.Count - 1) - seriesPosition;
					}
					if (chart.method_11().__n7031245003a5041e8b66955c())
					{
						seriesPosition = (list.Count - 1) - seriesPosition;
					}
					ChartSeries2 series = (ChartSeries2) list[seriesPosition];
					int index = series.GetGroupIndex();
					PointCollection points = series.GetPoints();
					for (int j = 0; j < categoryCount; j++)
					{
						int category = j;
						// Only the [180,270) range reverses categories in this branch.
						if ((chart.__n9ddb966ab2d989ea7044e527() >= 180) && (chart.__n9ddb966ab2d989ea7044e527() < 270))
						{
							category = (categoryCount - 1) - j;
						}
						float x = (slotWidth * category) + (gapWidth / 2f);
						x = chart.method_13().method_3() + x;
						int pointIndex = category;
						// The point index is mirrored on the method_1() flag independently of the
						// category reversal above.
						if (minValueAxis.__n7031245003a5041e8b66955c())
						{
							pointIndex = (categoryCount - 1) - category;
						}
						DataPoint2 itemLabel = points.method_1(pointIndex);
						if ((itemLabel != null) && (!itemLabel.imethod_2() && !itemLabel.method_13()))
						{
							// The value goes through method_22 on the method_9() axis before
							// scaling. Height is crossValue minus that value, so crossValue 0,
							// value 30, span 150 and method_11() 300 give −60 before the flag
							// check.
							double value = maxValueAxis.method_22(itemLabel.__na85700f27edee9e1be1fc1c1());
							float height = ((float) (crossValue - value)) / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())) * chart.method_13().method_11();
							if (maxValueAxis.__n7031245003a5041e8b66955c())
							{
								height = -height;
							}
							// Group indexes are passed one-based, together with list.Count.
							// GetLabelAnchorPoint gets identical arguments, so the anchor matches
							// what was drawn.
							ChartLayout2.DrawSeriesByType(canvas, itemLabel, chart, baseline, height, x, barWidth, seriesWidth, index + 1, list.Count);
							PointF pos = ChartLayout2.GetLabelAnchorPoint(chart, baseline, height, x, barWidth, seriesWidth, index + 1, list.Count);
							// pointers is emptied before each Add, so here ApplyLabelBounds sees
							// exactly one anchor per point, unlike the per-category batches in the
							// radial methods.
							pointers.Clear();
							pointers.Add(new object[] { index, pointIndex, pos });
							ChartLayout2.ApplyLabelBounds(canvas, chart, pointers);
						}
					}
				}
			}
			else if (((chart.__n9ddb966ab2d989ea7044e527() >= 90) && (chart.__n9ddb966ab2d989ea7044e527() < 180)) || ((chart.__n9ddb966ab2d989ea7044e527() >= 270) && (chart.__n9ddb966ab2d989ea7044e527() < 360)))
			{
				for (int k = 0; k < categoryCount; k++)
				{
					int category = k;
					// In this branch only the [270,360) range reverses categories.
					if ((chart.__n9ddb966ab2d989ea7044e527() >= 270) && (chart.__n9ddb966ab2d989ea7044e527() < 360))
					{
						category = (categoryCount - 1) - k;
					}
					for (int n = 0; n < list.Count; n++)
					{
						int seriesPosition = n;
						// Series run first to last, are mirrored in [270,360), and are mirrored
						// again when the method_11() flag is set. Both together restore the
						// original order.
						if ((chart.__n9ddb966ab2d989ea7044e527() >= 270) && (chart.__n9ddb966ab2d989ea7044e527() < 360))
						{
							seriesPosition = (list.Count - 1) - seriesPosition;
						}
						if (chart.method_11().__n7031245003a5041e8b66955c())
						{
							seriesPosition = (list.Count - 1) - seriesPosition;
						}
						ChartSeries2 series = (ChartSeries2) list[seriesPosition];
						int groupIndex = series.GetGroupIndex();
						float x = (slotWidth * category) + (gapWidth / 2f);
						x = chart.method_13().method_3() + x;
						PointCollection points = series.GetPoints();
						int pointIndex = category;
						if (minValueAxis.__n7031245003a5041e8b66955c())
						{
							pointIndex = (categoryCount - 1) - category;
						}
						DataPoint2 point = points.method_1(pointIndex);
						// This branch draws any non-null point whose imethod_2() is false.
						if ((point != null) && (!point.imethod_2()))
						{
							double value = maxValueAxis.method_22(point.__na85700f27edee9e1be1fc1c1());
							float height = ((float) (crossValue - value)) / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())) * chart.method_13().method_11();
							if (maxValueAxis.__n7031245003a5041e8b66955c())
							{
								height = -height;
							}
							ChartLayout2.DrawSeriesByType(canvas, point, chart, baseline, height, x, barWidth, seriesWidth, groupIndex + 1, list.Count);
							PointF anchor = ChartLayout2.GetLabelAnchorPoint(chart, baseline, height, x, barWidth, seriesWidth, groupIndex + 1, list.Count);
							pointers.Clear();
							pointers.Add(new object[] { groupIndex, pointIndex, anchor });
							ChartLayout2.ApplyLabelBounds(canvas, chart, pointers);
						}
					}
				}
			}
		}
	}

	// Methods
	private static void ArrangeLinearLabelsByValue(IGraphicsCanvas canvas, ChartModel chart, float baseline, double crossValue)
	{
		// Serial-slot version of ArrangeLinearLabels. Slot geometry comes from the method_1() axis
		// bounds and smethod_30, and the visited categories come from smethod_77.
		SeriesCollection2 charts = chart.method_7();
		Axis maxValueAxis = chart.method_9();
		Axis minValueAxis = chart.method_1();
		// The method_11() axis supplies only the flag that mirrors the series order.
		Axis categoryAxis = chart.method_11();
		float widthRatio = chart.__n74f1204fa429e55c305749d9() / 100f;
		float overlapRatio = chart.__nd8c56203ee83804a082cb51e() / 100f;
		float gapRatio = chart.__n64b46ac44c4e9af752c1600f() / 100f;
		ArrayList pointers = new ArrayList();
		int maxDate = (int) minValueAxis.__nd3d27c4a5258b3c1648283f7();
		int minDate = (int) minValueAxis.__n56e1a10eef361a7de3ba7295();
		RankTier type = minValueAxis.__n02c48cb5daf7fcc504965c5f();
		// Example: smethod_30 returning 4 gives 5 slots, so slotWidth is method_7()/5, and
		// barWidth and gapWidth split each slot as in ArrangeLinearLabels.
		int slotCount = AxisCalculator.smethod_30(type, maxDate, minDate, chart.__nc9921ec50396ad7d9aecf10f()) + 1;
		float slotWidth = chart.method_13().method_7() / slotCount;
		float barWidth = slotWidth / (1f + gapRatio);
		float gapWidth = barWidth * gapRatio;
		float seriesWidth = (slotWidth * widthRatio) / (1f + overlapRatio);
		System.Collections.IList list = charts.method_21();
		ArrayList strings = ChartUtils.smethod_77(chart.method_7().method_0(), chart.__nc9921ec50396ad7d9aecf10f());
		// categoryCount is the number of parsed entries, not the number of slots, and it drives
		// every category reversal and point-index mirror below.
		int categoryCount = strings.Count;
		if (((chart.__n9ddb966ab2d989ea7044e527() >= 0) && (chart.__n9ddb966ab2d989ea7044e527() < 90)) || ((chart.__n9ddb966ab2d989ea7044e527() >= 180) && (chart.__n9ddb966ab2d989ea7044e527() < 270)))
		{
			for (int i = 0; i < list.Count; i++)
			{
				int seriesPosition = (list.Count - 1) - i;
				if ((chart.__n9ddb966ab2d989ea7044e527() >= 180) && (chart.__n9ddb966ab2d989ea7044e527() < 270))
				{
					seriesPosition = (list.Count - 1) - seriesPosition;
				}
				if (categoryAxis.__n7031245003a5041e8b66955c())
				{
					seriesPosition = (list.Count - 1) - seriesPosition;
				}
				ChartSeries2 series = (ChartSeries2) list[seriesPosition];
				int index = series.GetGroupIndex();
				PointCollection points = series.GetPoints();
				for (int j = 0; j < categoryCount; j++)
				{
					int category = j;
					if ((chart.__n9ddb966ab2d989ea7044e527() >= 180) && (chart.__n9ddb966ab2d989ea7044e527() < 270))
					{
						category = (categoryCount - 1) - j;
					}
					// The slot index comes from the serial, not from j, so reversing the visiting
					// order changes the drawing order but not each point's x.
					int serial = int.Parse(strings[category].ToString());
					serial = AxisCalculator.smethod_33(type, serial, chart.__nc9921ec50396ad7d9aecf10f());
					int slotIndex = AxisCalculator.smethod_30(type, serial, (int) minValueAxis.__n56e1a10eef361a7de3ba7295(), chart.__nc9921ec50396ad7d9aecf10f());
					float offset = (float) (slotWidth * slotIndex);
					float x = (chart.method_13().method_3() + offset) + (gapWidth / 2f);
					int pointIndex = category;
					if (minValueAxis.__n7031245003a5041e8b66955c())
					{
						pointIndex = (categoryCount - 1) - category;
					}
					DataPoint2 itemLabel = points.method_1(pointIndex);
					// Same height, sign, draw and single-anchor handling as ArrangeLinearLabels.
					if ((itemLabel != null) && (!itemLabel.imethod_2()))
					{
						double value = maxValueAxis.method_22(itemLabel.__na85700f27edee9e1be1fc1c1());
						float height = ((float) (crossValue - value)) / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())) * chart.method_13().method_11();
						if (maxValueAxis.__n7031245003a5041e8b66955c())
						{
							height = -height;
						}
						ChartLayout2.DrawSeriesByType(canvas, itemLabel, chart, baseline, height, x, barWidth, seriesWidth, index + 1, list.Count);
						PointF anchor = ChartLayout2.GetLabelAnchorPoint(chart, baseline, height, x, barWidth, seriesWidth, index + 1, list.Count);
						pointers.Clear();
						pointers.Add(new object[] { index, pointIndex, anchor });
						ChartLayout2.ApplyLabelBounds(canvas, chart, pointers);
					}
				}
			}
		}
		else if (((chart.__n9ddb966ab2d989ea7044e527() >= 90) && (chart.__n9ddb966ab2d989ea7044e527() < 180)) || ((chart.__n9ddb966ab2d989ea7044e527() >= 270) && (chart.__n9ddb966ab2d989ea7044e527() < 360)))
		{
			for (int k = 0; k < categoryCount; k++)
			{
				int category = k;
				if ((chart.__n9ddb966ab2d989ea7044e527() >= 270) && (chart.__n9ddb966ab2d989ea7044e527() < 360))
				{
					category = (categoryCount - 1) - category;
				}
				// x depends only on the entry, so it is computed once per entry, before the series
				// loop.
				int serial = int.Parse(strings[category].ToString());
				serial = AxisCalculator.smethod_33(type, serial, chart.__nc9921ec50396ad7d9aecf10f());
				int slotIndex = AxisCalculator.smethod_30(type, serial, (int) minValueAxis.__n56e1a10eef361a7de3ba7295(), chart.__nc9921ec50396ad7d9aecf10f());
				float offset = (float) (slotWidth * slotIndex);
				float x = (chart.method_13().method_3() + offset) + (gapWidth / 2f);
				for (int n = 0; n < list.Count; n++)
				{
					int seriesPosition = n;
					// Same series mirroring as in the [270,360) branch of ArrangeLinearLabels,
					// with categoryAxis standing in for chart.method_11().
					if ((chart.__n9ddb966ab2d989ea7044e527() >= 270) && (chart.__n9ddb966ab2d989ea7044e527() < 360))
					{
						seriesPosition = (list.Count - 1) - seriesPosition;
					}
					if (categoryAxis.__n7031245003a5041e8b66955c())
					{
						seriesPosition = (list.Count - 1) - seriesPosition;
					}
					ChartSeries2 series = (ChartSeries2) list[seriesPosition];
					int groupIndex = series.GetGroupIndex();
					PointCollection points = series.GetPoints();
					int pointIndex = category;
					if (minValueAxis.__n7031245003a5041e8b66955c())
					{
						pointIndex = (categoryCount - 1) - category;
					}
					DataPoint2 itemLabel = points.method_1(pointIndex);
					if ((itemLabel != null) && (!itemLabel.imethod_2()))
					{
						double value = maxValueAxis.method_22(itemLabel.__na85700f27edee9e1be1fc1c1());
						float height = ((float) (crossValue - value)) / ((float) (maxValueAxis.__nd3d27c4a5258b3c1648283f7() - maxValueAxis.__n56e1a10eef361a7de3ba7295())) * chart.method_13().method_11();
						if (maxValueAxis.__n7031245003a5041e8b66955c())
						{
							height = -height;
						}
						ChartLayout2.DrawSeriesByType(canvas, itemLabel, chart, baseline, height, x, barWidth, seriesWidth, groupIndex + 1, list.Count);
						PointF anchor = ChartLayout2.GetLabelAnchorPoint(chart, baseline, height, x, barWidth, seriesWidth, groupIndex + 1, list.Count);
						// One anchor per ApplyLabelBounds call, as in the other linear paths.
						pointers.Clear();
						pointers.Add(new object[] { groupIndex, pointIndex, anchor });
						ChartLayout2.ApplyLabelBounds(canvas, chart, pointers);
					}
				}
			}
		}
	}
}
