/*
 * Turns chart series data into screen geometry and draws it: plain and stacked area shapes on a
 * plot rectangle, and clustered or stacked ribbon shapes built from BarLayout edge pairs. Each
 * entry point picks its axes, from series.method_22 or always chartArea.method_1 and method_9. It
 * then hands off to a variant that places categories by AxisIntervalMath units when the category
 * axis reports SelectionMode2.Value2, and otherwise places them by index. Values become y
 * positions through the value axis span. Area builders end in DrawAreaSegments or DrawStackedAreas
 * and return label records; ribbon routines end in DrawRibbon or DrawStackedRibbonFaces and pass
 * labels to BarLayout.smethod_47. The struct keeps no state, so everything flows through
 * parameters and return values.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct ChartSeriesRenderer2
{
	/// <summary>
	/// Builds the outline of one plain area series, draws it through DrawAreaSegments and returns
	/// one label record per labelled point. X comes from the point index spread across
	/// plotRect.Width. Y is the baseline moved by (value - baseValue) scaled by the value axis
	/// span. Points that are null, or for which imethod_2 returns true, sit on the baseline and go
	/// into missingIndexes so the drawing step can break the fill there.
	/// </summary>
	internal static ArrayList BuildSeriesPoints(IGraphicsCanvas canvas, ChartArea chartArea, ChartSeries series, Rectangle plotRect, float baseline, double baseValue, int pointCount)
	{
		ArrayList labelInfos = new ArrayList();
		// Fewer than two points returns the empty list and draws nothing, before any axis is read.
		if (pointCount < 2)
		{
			return labelInfos;
		}
		ChartAxis valueAxis;
		ChartAxis categoryAxis;
		// Axis pair rule shared by every builder here: AccessLevel.Value0 from series.method_22
		// selects chartArea.method_1 and method_9, and any other value selects method_2 and
		// method_10.
		if (series.method_22() == AccessLevel.Value0)
		{
			categoryAxis = chartArea.method_1();
			valueAxis = chartArea.method_9();
		}
		else
		{
			categoryAxis = chartArea.method_2();
			valueAxis = chartArea.method_10();
		}
		// With SelectionMode2.Value2 on the category axis, positions come from parsed category
		// values instead of indexes. The by-date variant does all of that work, and pointCount is
		// not passed on to it.
		if (categoryAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
		{
			return ChartSeriesRenderer2.BuildSeriesPointsByDate(canvas, chartArea, series, plotRect, baseline, (float)baseValue);
		}
		// The axis max (__nd3d27c4a5258b3c1648283f7) and min (__n56e1a10eef361a7de3ba7295) are
		// read as floats and widened to double. When __n18dc4d5e261718c95125c1b2 is true, both
		// values and baseValue first pass through valueAxis.method_11, so the three stay on one
		// scale for the offset formula.
		double axisMax = valueAxis.__n18dc4d5e261718c95125c1b2() ? valueAxis.method_11((double)valueAxis.__nd3d27c4a5258b3c1648283f7()) : (double)valueAxis.__nd3d27c4a5258b3c1648283f7();
		double axisMin = valueAxis.__n18dc4d5e261718c95125c1b2() ? valueAxis.method_11((double)valueAxis.__n56e1a10eef361a7de3ba7295()) : (double)valueAxis.__n56e1a10eef361a7de3ba7295();
		baseValue = valueAxis.__n18dc4d5e261718c95125c1b2() ? valueAxis.method_11(baseValue) : baseValue;
		// Drop line switch and settings are read once from the series and passed unchanged to
		// DrawAreaSegments.
		bool drawDropLines = series.__n1c9be2ad2374a9c64c0c951e();
		ChartGridLines dropLines = series.method_14();
		int intervalCount = 0;
		// categoryCount sets only the spacing. With bool_12 set it is the axis max cast to int,
		// while the loop below still visits pointCount points, so points can spread over more or
		// fewer slots than there are points.
		int categoryCount = pointCount;
		if (categoryAxis.bool_12)
		{
			categoryCount = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
		}
		// Spacing rule: when neither __n3f0903e7038c3d6a89ebfffa on the axis nor
		// __n0af72d3f56f39a01b652fd81 on the area is set, points sit on slot edges, so n
		// categories need n-1 intervals, at least 1. Otherwise each category gets a whole interval
		// and points move half a step to its centre. For width 400 and 5 categories, step is 100
		// in the first case and 80 in the second.
		if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81())
		{
			intervalCount = categoryCount - 1;
			if (intervalCount == 0)
			{
				intervalCount = 1;
			}
		}
		else
		{
			intervalCount = categoryCount;
		}
		// Width is an int, so the cast to double keeps the fractional step; 400 over 3 gives
		// 133.33.
		double step = (double)plotRect.Width / (double)intervalCount;
		ArrayList points = new ArrayList();
		// missingIndexes holds boxed ints that ContainsIndex unboxes later, so only ints may go
		// into it.
		ArrayList missingIndexes = new ArrayList();
		DataPointCollection dataPoints = series.method_11();
		for (int i = 0; i < pointCount; i++)
		{
			DataPoint dataPoint = dataPoints.method_1(i);
			// x = step*i + 1 from the plot's left edge, computed in float. Step 100 and i 2 give
			// 201; step 80 with the half step of 40 also gives 201.
			double x = (double)((float)step * (float)i + 1f);
			if (categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81())
			{
				x += (double)((float)(step / 2.0));
			}
			// When the category axis's __n7031245003a5041e8b66955c is true, the offset is measured
			// from the right edge, so the category order is mirrored while the spacing stays the
			// same.
			x = ((!categoryAxis.__n7031245003a5041e8b66955c()) ? ((double)plotRect.X + x) : ((double)plotRect.X + plotRect.Width - x));
			if (dataPoint != null && !dataPoint.imethod_2())
			{
				double y = baseline;
				double value = dataPoint.__na85700f27edee9e1be1fc1c1();
				// The offset is the value's share of the axis span in pixels: value 30, baseValue
				// 0, axis 0 to 100 and height 200 give 60. Screen y grows downward, so the offset
				// is subtracted from the baseline unless the value axis's
				// __n7031245003a5041e8b66955c is true, in which case it is added.
				double offset = (value - baseValue) / (axisMax - axisMin) * plotRect.Height;
				y = ((!valueAxis.__n7031245003a5041e8b66955c()) ? (y - offset) : (y + offset));
				PointF point = new PointF((float)x, (float)y);
				points.Add(point);
				DataLabel2 dataLabel = series.method_5();
				double firstValue = 0.0;
				double secondValue = 0.0;
				float firstHeight = 0f;
				float secondHeight = 0f;
				// For a present point, the series' DataLabel2, if any, receives two figures.
				// NodeKind3.Value0 reads the i-th entry of two per-point lists and uses 0 when a
				// list holds i or fewer entries. Value1 uses one fixed amount for both. Value2
				// takes that amount as a percentage of the absolute value, so 5 with value -40
				// gives 2. Any other kind leaves both figures at 0.
				if (dataLabel != null)
				{
					switch (dataLabel.__n15afb8c282ceb822a70985bd())
					{
					case NodeKind3.Value0:
					{
						ArrayList amounts = dataLabel.__n2766e60a59bd7d5e6080c40e();
						firstValue = ((amounts.Count <= i) ? 0.0 : ((double)dataLabel.method_3(amounts[i])));
						amounts = dataLabel.__nb5eaf72f420fd39c5074ef2c();
						secondValue = ((amounts.Count <= i) ? 0.0 : ((double)dataLabel.method_3(amounts[i])));
						break;
					}
					case NodeKind3.Value1:
						secondValue = (firstValue = (double)dataLabel.__nfe1efa6701e9c6ed86da6152());
						break;
					case NodeKind3.Value2:
						secondValue = (firstValue = ((double)dataLabel.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value)) / 100.0);
						break;
					}
					// The figures become pixel heights with the same span scaling as the point: 10
					// on a 0 to 100 axis with height 200 becomes 20. method_0 then receives the
					// point and both heights.
					firstHeight = (float)firstValue / (float)(axisMax - axisMin) * plotRect.Height;
					secondHeight = (float)secondValue / (float)(axisMax - axisMin) * plotRect.Height;
					dataLabel.method_0(point, firstHeight, secondHeight);
				}
			}
			else
			{
				// A gap keeps its x so later indexes stay aligned but lies on the baseline. Its
				// index in missingIndexes is what makes DrawAreaSegments split the fill and skip
				// its label and drop line there.
				points.Add(new PointF((float)x, baseline));
				missingIndexes.Add(i);
			}
		}
		// DrawAreaSegments appends the label records to labelInfos, and this same list is then
		// returned.
		ChartSeriesRenderer2.DrawAreaSegments(canvas, series, points, missingIndexes, baseline, drawDropLines, dropLines, labelInfos, categoryAxis, plotRect);
		return labelInfos;
	}

	/// <summary>
	/// Variant of BuildSeriesPoints for a category axis in SelectionMode2.Value2. Categories come
	/// from SeriesValueHelper.smethod_84, are parsed as integers, pass through
	/// AxisIntervalMath.smethod_35, and are placed by their smethod_32 distance from the axis
	/// start. There is no two-point minimum here, the axis values do not pass through method_11,
	/// and present points are inserted in x order rather than appended.
	/// </summary>
	private static ArrayList BuildSeriesPointsByDate(IGraphicsCanvas canvas, ChartArea chartArea, ChartSeries series, Rectangle plotRect, float baseline, float baseValue)
	{
		ArrayList labelInfos = new ArrayList();
		AccessLevel axisGroup = series.method_22();
		ChartAxis valueAxis;
		ChartAxis categoryAxis;
		ArrayList categories;
		if (axisGroup == AccessLevel.Value0)
		{
			categoryAxis = chartArea.method_1();
			valueAxis = chartArea.method_9();
			// The category list source follows the axis group: the series collection's method_0
			// for Value0 and method_2 otherwise, each passed with
			// chartArea.__nc9921ec50396ad7d9aecf10f.
			categories = SeriesValueHelper.smethod_84(chartArea.method_7().method_0(), chartArea.__nc9921ec50396ad7d9aecf10f());
		}
		else
		{
			categoryAxis = chartArea.method_2();
			valueAxis = chartArea.method_10();
			categories = SeriesValueHelper.smethod_84(chartArea.method_7().method_2(), chartArea.__nc9921ec50396ad7d9aecf10f());
		}
		double axisMin = (double)valueAxis.__n56e1a10eef361a7de3ba7295();
		double axisMax = (double)valueAxis.__nd3d27c4a5258b3c1648283f7();
		bool drawDropLines = series.__n1c9be2ad2374a9c64c0c951e();
		ChartGridLines dropLines = series.method_14();
		int categoryCount = categories.Count;
		// baseUnit, axisStart and axisEnd feed every smethod_32 and smethod_35 call below; the
		// axis bounds are cast to int, which drops any fraction.
		RankTier baseUnit = categoryAxis.__n02c48cb5daf7fcc504965c5f();
		int axisStart = (int)categoryAxis.__n56e1a10eef361a7de3ba7295();
		int axisEnd = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
		int intervalCount = 0;
		// The interval count is the smethod_32 span from axisStart to axisEnd, raised to 1 if it
		// is 0, or that span plus one when points are centred. This mirrors the n-1 versus n rule
		// of the index variant.
		if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81())
		{
			intervalCount = AxisIntervalMath.smethod_32(baseUnit, axisEnd, axisStart, chartArea.__nc9921ec50396ad7d9aecf10f());
			if (intervalCount == 0)
			{
				intervalCount = 1;
			}
		}
		else
		{
			intervalCount = AxisIntervalMath.smethod_32(baseUnit, axisEnd, axisStart, chartArea.__nc9921ec50396ad7d9aecf10f()) + 1;
		}
		double step = (double)plotRect.Width / (double)intervalCount;
		ArrayList points = new ArrayList();
		ArrayList missingIndexes = new ArrayList();
		// The loop runs over the category list, not over the series' point count, and reads the
		// series point with the same index i.
		for (int i = 0; i < categoryCount; i++)
		{
			DataPoint dataPoint = series.method_11().method_1(i);
			// int.Parse throws FormatException when a category's text is not an integer, and that
			// ends the whole build.
			int date = int.Parse(categories[i].ToString());
			date = AxisIntervalMath.smethod_35(baseUnit, date, chartArea.__nc9921ec50396ad7d9aecf10f());
			// offsetUnits is the smethod_32 distance of this category from axisStart. With step 50
			// and 3 units the point lies 150 pixels in, or 175 when centred; there is no +1 here
			// as in the index variant.
			int offsetUnits = AxisIntervalMath.smethod_32(baseUnit, date, axisStart, chartArea.__nc9921ec50396ad7d9aecf10f());
			float offsetX = (float)(step * (double)offsetUnits);
			if (categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81())
			{
				offsetX += (float)(step / 2.0);
			}
			float x = ((!categoryAxis.__n7031245003a5041e8b66955c()) ? (plotRect.X + offsetX) : (plotRect.X + plotRect.Width - offsetX));
			if (dataPoint != null && !dataPoint.imethod_2())
			{
				float y = baseline;
				float value = (float)dataPoint.__na85700f27edee9e1be1fc1c1();
				float offsetY = (value - baseValue) / (float)(axisMax - axisMin) * plotRect.Height;
				y = ((!valueAxis.__n7031245003a5041e8b66955c()) ? (y - offsetY) : (y + offsetY));
				PointF point = new PointF(x, y);
				// Present points stay sorted by x. The scan stops at the first stored point with a
				// larger X, so equal X values go after the ones already stored. The second test
				// runs after a possible insert, which has raised Count above index, so each point
				// is added exactly once.
				if (points.Count == 0)
				{
					points.Add(point);
				}
				else
				{
					int index = 0;
					while (index < points.Count && (points[index] == null || point.X >= ((PointF)points[index]).X))
					{
						index++;
					}
					if (index != points.Count)
					{
						points.Insert(index, point);
					}
					if (index == points.Count)
					{
						points.Add(point);
					}
				}
				DataLabel2 dataLabel = series.method_5();
				double firstValue = 0.0;
				double secondValue = 0.0;
				float firstHeight = 0f;
				float secondHeight = 0f;
				if (dataLabel != null)
				{
					switch (dataLabel.__n15afb8c282ceb822a70985bd())
					{
					case NodeKind3.Value0:
					{
						ArrayList amounts = dataLabel.__n2766e60a59bd7d5e6080c40e();
						firstValue = ((amounts.Count <= i) ? 0.0 : ((double)dataLabel.method_3(amounts[i])));
						amounts = dataLabel.__nb5eaf72f420fd39c5074ef2c();
						secondValue = ((amounts.Count <= i) ? 0.0 : ((double)dataLabel.method_3(amounts[i])));
						break;
					}
					case NodeKind3.Value1:
						secondValue = (firstValue = (double)dataLabel.__nfe1efa6701e9c6ed86da6152());
						break;
					case NodeKind3.Value2:
						secondValue = (firstValue = ((double)dataLabel.__nfe1efa6701e9c6ed86da6152() * Math.Abs((double)value)) / 100.0);
						break;
					}
					// Label heights read the axis bounds again directly, without method_11, as the
					// point height above does.
					firstHeight = (float)firstValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height;
					secondHeight = (float)secondValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height;
					dataLabel.method_0(point, firstHeight, secondHeight);
				}
			}
			else
			{
				// Gap points are appended at the end without the ordered insert, and
				// missingIndexes receives the category index i rather than the list position.
				points.Add(new PointF(x, baseline));
				missingIndexes.Add(i);
			}
		}
		ChartSeriesRenderer2.DrawAreaSegments(canvas, series, points, missingIndexes, baseline, drawDropLines, dropLines, labelInfos, categoryAxis, plotRect);
		return labelInfos;
	}

	/// <summary>
	/// Builds one layer of a stacked area for a ChartKind.const_1 series. Two point lists are made:
	/// one for the series stacked directly below it in seriesCollection.method_21's list, if any,
	/// and one for the series itself. Each point is placed at the running total of its own value
	/// and every earlier series' value at that index. DrawStackedAreas then fills only the top list
	/// and uses the lower one as its floor. Fewer than two points returns an empty list.
	/// </summary>
	internal static ArrayList BuildStackedAreaPoints(IGraphicsCanvas canvas, ChartArea chartArea, ChartSeries series, Rectangle plotRect, float baseline, int pointCount)
	{
		ArrayList labelInfos = new ArrayList();
		if (pointCount < 2)
		{
			return labelInfos;
		}
		AccessLevel axisGroup = series.method_22();
		// const_1 is the kind passed to every series-collection lookup below, so position,
		// neighbour and stack list all count only series of this kind in the same axis group.
		ChartKind chartKind = ChartKind.const_1;
		ChartAxis valueAxis;
		ChartAxis categoryAxis;
		if (axisGroup == AccessLevel.Value0)
		{
			categoryAxis = chartArea.method_1();
			valueAxis = chartArea.method_9();
		}
		else
		{
			categoryAxis = chartArea.method_2();
			valueAxis = chartArea.method_10();
		}
		if (categoryAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
		{
			return ChartSeriesRenderer2.BuildStackedAreaPointsByDate(canvas, chartArea, series, plotRect, baseline, axisGroup);
		}
		// zeroY is the pixel row of value 0: the plot top plus max/(max-min) of the height. An
		// axis from -50 to 150 with height 200 gives Y+150. When the value axis's
		// __n7031245003a5041e8b66955c is true, the same fraction is measured up from the bottom
		// instead.
		float zeroY = ((!valueAxis.__n7031245003a5041e8b66955c()) ? (plotRect.Y + (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height) : (plotRect.Bottom - (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height));
		SeriesCollection seriesCollection = chartArea.method_7();
		bool drawDropLines = series.__n1c9be2ad2374a9c64c0c951e();
		ChartGridLines dropLines = series.method_14();
		int intervalCount = 0;
		int categoryCount = pointCount;
		if (categoryAxis.bool_12)
		{
			categoryCount = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
		}
		if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81())
		{
			intervalCount = categoryCount - 1;
			if (intervalCount == 0)
			{
				intervalCount = 1;
			}
		}
		else
		{
			intervalCount = categoryCount;
		}
		double step = (double)plotRect.Width / (double)intervalCount;
		ArrayList layers = new ArrayList();
		// stackedSeries is the ordered stack that both the running total and the neighbour lookup
		// index into, so its order defines which series lie below.
		IList stackedSeries = seriesCollection.method_21(axisGroup, new ChartKind[] { chartKind });
		ArrayList layerSeries = new ArrayList();
		// seriesPosition is this series' place in that stack. When it is above 0, the series one
		// place below is added first, so layers[0] is the lower boundary and the last layer
		// belongs to this series.
		int seriesPosition = seriesCollection.method_23(series, axisGroup, new ChartKind[] { chartKind });
		ChartSeries previousSeries = null;
		if (seriesPosition > 0)
		{
			previousSeries = seriesCollection.method_22(seriesPosition - 1, axisGroup, new ChartKind[] { chartKind });
		}
		if (previousSeries != null)
		{
			layerSeries.Add(previousSeries);
		}
		layerSeries.Add(series);
		for (int i = 0; i < layerSeries.Count; i++)
		{
			ChartSeries currentSeries = (ChartSeries)layerSeries[i];
			// position is the stack depth of currentSeries. The k loop below adds the values of
			// every series before it at the same index and skips null points, which counts them as
			// 0.
			int position = seriesCollection.method_23(currentSeries, axisGroup, new ChartKind[] { chartKind });
			int seriesIndex = currentSeries.method_30();
			ArrayList layerPoints = new ArrayList();
			DataPointCollection dataPoints = seriesCollection.method_9(seriesIndex).method_11();
			// Points are read from the series found by method_30 in the collection, and x is
			// computed exactly as in BuildSeriesPoints.
			for (int j = 0; j < pointCount; j++)
			{
				DataPoint dataPoint = dataPoints.method_1(j);
				double x = (double)((float)step * (float)j + 1f);
				if (categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81())
				{
					x += (double)((float)(step / 2.0));
				}
				x = ((!categoryAxis.__n7031245003a5041e8b66955c()) ? ((double)plotRect.X + x) : ((double)plotRect.X + plotRect.Width - x));
				if (dataPoint != null)
				{
					double value = (double)dataPoint.__na85700f27edee9e1be1fc1c1();
					double total = value;
					for (int k = 0; k < position; k++)
					{
						DataPoint lowerPoint = ((ChartSeries)stackedSeries[k]).method_11().method_1(j);
						if (lowerPoint != null)
						{
							double lowerValue = (double)lowerPoint.__na85700f27edee9e1be1fc1c1();
							total += lowerValue;
						}
					}
					// The height comes from the absolute total and the side of zeroY from its
					// sign. A previous series at 20 and this one at 15 give a total of 35; on a 0
					// to 100 axis with height 200 that is 70 pixels above zeroY. A total of
					// exactly 0 takes the below branch with height 0 and lands on zeroY.
					float y = (float)Math.Abs(total) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height;
					if (!valueAxis.__n7031245003a5041e8b66955c())
					{
						y = ((total <= 0.0) ? (zeroY + y) : (zeroY - y));
					}
					else
					{
						y = ((total <= 0.0) ? (zeroY - y) : (zeroY + y));
					}
					PointF point = new PointF((float)x, y);
					layerPoints.Add(point);
					// Only the requested series feeds its DataLabel2; the layer below is computed
					// only for geometry. The Value2 percentage uses this point's own value, not
					// the stacked total.
					if (currentSeries.Equals(series))
					{
						DataLabel2 dataLabel = series.method_5();
						double firstValue = 0.0;
						double secondValue = 0.0;
						float firstHeight = 0f;
						float secondHeight = 0f;
						if (dataLabel != null)
						{
							switch (dataLabel.__n15afb8c282ceb822a70985bd())
							{
							case NodeKind3.Value0:
							{
								ArrayList amounts = dataLabel.__n2766e60a59bd7d5e6080c40e();
								firstValue = ((amounts.Count <= j) ? 0.0 : ((double)dataLabel.method_3(amounts[j])));
								amounts = dataLabel.__nb5eaf72f420fd39c5074ef2c();
								secondValue = ((amounts.Count <= j) ? 0.0 : ((double)dataLabel.method_3(amounts[j])));
								break;
							}
							case NodeKind3.Value1:
								secondValue = (firstValue = (double)dataLabel.__nfe1efa6701e9c6ed86da6152());
								break;
							case NodeKind3.Value2:
								secondValue = (firstValue = ((double)dataLabel.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value)) / 100.0);
								break;
							}
							firstHeight = (float)firstValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height;
							secondHeight = (float)secondValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height;
							dataLabel.method_0(point, firstHeight, secondHeight);
						}
					}
				}
				else
				{
					// A null point falls to the baseline. Unlike the plain builder, there is no
					// imethod_2 check and no gap list, so the layer stays one continuous polygon.
					layerPoints.Add(new PointF((float)x, baseline));
				}
			}
			layers.Add(layerPoints);
		}
		// layerSeries and layers run in parallel with the lower layer first, and DrawStackedAreas
		// pairs them by index.
		ChartSeriesRenderer2.DrawStackedAreas(canvas, layerSeries, layers, baseline, drawDropLines, dropLines, labelInfos, categoryAxis, plotRect);
		return labelInfos;
	}

	/// <summary>
	/// Category-value form of BuildStackedAreaPoints. It returns an empty list when
	/// seriesCollection.method_15 finds no const_1 series in the group, and it reads drop line
	/// settings from that found series instead of the one passed in. Layer points are placed by
	/// smethod_32 units and kept in x order as in BuildSeriesPointsByDate; there is no two-point
	/// minimum.
	/// </summary>
	private static ArrayList BuildStackedAreaPointsByDate(IGraphicsCanvas canvas, ChartArea chartArea, ChartSeries series, Rectangle plotRect, float baseline, AccessLevel axisGroup)
	{
		ArrayList labelInfos = new ArrayList();
		ChartKind chartKind = ChartKind.const_1;
		SeriesCollection seriesCollection = chartArea.method_7();
		ChartSeries firstSeries = chartArea.method_7().method_15(axisGroup, ChartKind.const_1);
		if (firstSeries == null)
		{
			return labelInfos;
		}
		ChartAxis valueAxis;
		ChartAxis categoryAxis;
		ArrayList categories;
		if (axisGroup == AccessLevel.Value0)
		{
			categoryAxis = chartArea.method_1();
			valueAxis = chartArea.method_9();
			categories = SeriesValueHelper.smethod_84(chartArea.method_7().method_0(), chartArea.__nc9921ec50396ad7d9aecf10f());
		}
		else
		{
			categoryAxis = chartArea.method_2();
			valueAxis = chartArea.method_10();
			categories = SeriesValueHelper.smethod_84(chartArea.method_7().method_2(), chartArea.__nc9921ec50396ad7d9aecf10f());
		}
		// zeroY uses the same formula as BuildStackedAreaPoints.
		float zeroY = ((!valueAxis.__n7031245003a5041e8b66955c()) ? (plotRect.Y + (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height) : (plotRect.Bottom - (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height));
		bool drawDropLines = firstSeries.__n1c9be2ad2374a9c64c0c951e();
		ChartGridLines dropLines = firstSeries.method_14();
		int categoryCount = categories.Count;
		RankTier baseUnit = categoryAxis.__n02c48cb5daf7fcc504965c5f();
		int axisStart = (int)categoryAxis.__n56e1a10eef361a7de3ba7295();
		int axisEnd = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
		int intervalCount = 0;
		if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81())
		{
			intervalCount = AxisIntervalMath.smethod_32(baseUnit, axisEnd, axisStart, chartArea.__nc9921ec50396ad7d9aecf10f());
			if (intervalCount == 0)
			{
				intervalCount = 1;
			}
		}
		else
		{
			intervalCount = AxisIntervalMath.smethod_32(baseUnit, axisEnd, axisStart, chartArea.__nc9921ec50396ad7d9aecf10f()) + 1;
		}
		double step = (double)plotRect.Width / (double)intervalCount;
		ArrayList layers = new ArrayList();
		IList stackedSeries = seriesCollection.method_21(axisGroup, new ChartKind[] { chartKind });
		ArrayList layerSeries = new ArrayList();
		int seriesPosition = seriesCollection.method_23(series, axisGroup, new ChartKind[] { chartKind });
		ChartSeries previousSeries = null;
		if (seriesPosition > 0)
		{
			previousSeries = seriesCollection.method_22(seriesPosition - 1, axisGroup, new ChartKind[] { chartKind });
		}
		if (previousSeries != null)
		{
			layerSeries.Add(previousSeries);
		}
		layerSeries.Add(series);
		for (int i = 0; i < layerSeries.Count; i++)
		{
			ChartSeries currentSeries = (ChartSeries)layerSeries[i];
			int position = seriesCollection.method_23(currentSeries, axisGroup, new ChartKind[] { chartKind });
			int seriesIndex = currentSeries.method_30();
			ArrayList layerPoints = new ArrayList();
			// The inner loop visits every category in the parsed list and fetches the current
			// series' point at index j through method_9 and method_30 on each pass.
			for (int j = 0; j < categoryCount; j++)
			{
				DataPoint dataPoint = seriesCollection.method_9(seriesIndex).method_11().method_1(j);
				int date = int.Parse(categories[j].ToString());
				date = AxisIntervalMath.smethod_35(baseUnit, date, chartArea.__nc9921ec50396ad7d9aecf10f());
				int offsetUnits = AxisIntervalMath.smethod_32(baseUnit, date, axisStart, chartArea.__nc9921ec50396ad7d9aecf10f());
				float offsetX = (float)(step * (double)offsetUnits);
				if (categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81())
				{
					offsetX += (float)(step / 2.0);
				}
				float x = ((!categoryAxis.__n7031245003a5041e8b66955c()) ? (plotRect.X + offsetX) : (plotRect.X + plotRect.Width - offsetX));
				if (dataPoint != null)
				{
					double value = (double)dataPoint.__na85700f27edee9e1be1fc1c1();
					double total = value;
					// The running total adds every lower series in the stack at category index j,
					// as in the index variant.
					for (int k = 0; k < position; k++)
					{
						DataPoint lowerPoint = ((ChartSeries)stackedSeries[k]).method_11().method_1(j);
						if (lowerPoint != null)
						{
							double lowerValue = (double)lowerPoint.__na85700f27edee9e1be1fc1c1();
							total += lowerValue;
						}
					}
					float y = (float)Math.Abs(total) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height;
					if (!valueAxis.__n7031245003a5041e8b66955c())
					{
						y = ((total <= 0.0) ? (zeroY + y) : (zeroY - y));
					}
					else
					{
						y = ((total <= 0.0) ? (zeroY - y) : (zeroY + y));
					}
					PointF point = new PointF(x, y);
					// Ordered insert as in BuildSeriesPointsByDate: the first point is added
					// directly, and later ones go before the first stored point with a larger X.
					if (layerPoints.Count == 0)
					{
						layerPoints.Add(point);
					}
					else
					{
						int index = 0;
						while (index < layerPoints.Count && (layerPoints[index] == null || point.X >= ((PointF)layerPoints[index]).X))
						{
							index++;
						}
						if (index != layerPoints.Count)
						{
							layerPoints.Insert(index, point);
						}
						if (index == layerPoints.Count)
						{
							layerPoints.Add(point);
						}
					}
					if (currentSeries.Equals(series))
					{
						DataLabel2 dataLabel = series.method_5();
						double firstValue = 0.0;
						double secondValue = 0.0;
						float firstHeight = 0f;
						float secondHeight = 0f;
						if (dataLabel != null)
						{
							switch (dataLabel.__n15afb8c282ceb822a70985bd())
							{
							case NodeKind3.Value0:
							{
								ArrayList amounts = dataLabel.__n2766e60a59bd7d5e6080c40e();
								firstValue = ((amounts.Count <= j) ? 0.0 : ((double)dataLabel.method_3(amounts[j])));
								amounts = dataLabel.__nb5eaf72f420fd39c5074ef2c();
								secondValue = ((amounts.Count <= j) ? 0.0 : ((double)dataLabel.method_3(amounts[j])));
								break;
							}
							case NodeKind3.Value1:
								secondValue = (firstValue = (double)dataLabel.__nfe1efa6701e9c6ed86da6152());
								break;
							case NodeKind3.Value2:
								secondValue = (firstValue = ((double)dataLabel.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value)) / 100.0);
								break;
							}
							firstHeight = (float)firstValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height;
							secondHeight = (float)secondValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height;
							dataLabel.method_0(point, firstHeight, secondHeight);
						}
					}
				}
				else
				{
					// A null point is appended on the baseline at its own x without the ordered
					// insert.
					layerPoints.Add(new PointF(x, baseline));
				}
			}
			layers.Add(layerPoints);
		}
		ChartSeriesRenderer2.DrawStackedAreas(canvas, layerSeries, layers, baseline, drawDropLines, dropLines, labelInfos, categoryAxis, plotRect);
		return labelInfos;
	}

	/// <summary>
	/// Percent variant for ChartKind.const_2. Each running total is divided by the sum of absolute
	/// values of every series in the stack at that index and scaled to 100 before span scaling.
	/// With values 10, 30 and 60 and this series second, the total of 40 over 100 gives 40. On a 0
	/// to 100 axis with height 200, the point lies 80 pixels from zeroY.
	/// </summary>
	internal static ArrayList BuildPercentStackedAreaPoints(IGraphicsCanvas canvas, ChartArea chartArea, ChartSeries series, Rectangle plotRect, float baseline, int pointCount)
	{
		ArrayList labelInfos = new ArrayList();
		if (pointCount < 2)
		{
			return labelInfos;
		}
		AccessLevel axisGroup = series.method_22();
		ChartKind chartKind = ChartKind.const_2;
		ChartAxis valueAxis;
		ChartAxis categoryAxis;
		if (axisGroup == AccessLevel.Value0)
		{
			categoryAxis = chartArea.method_1();
			valueAxis = chartArea.method_9();
		}
		else
		{
			categoryAxis = chartArea.method_2();
			valueAxis = chartArea.method_10();
		}
		if (categoryAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
		{
			return ChartSeriesRenderer2.BuildPercentStackedAreaPointsByDate(canvas, chartArea, series, plotRect, baseline, axisGroup);
		}
		float zeroY = ((!valueAxis.__n7031245003a5041e8b66955c()) ? (plotRect.Y + (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height) : (plotRect.Bottom - (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height));
		SeriesCollection seriesCollection = chartArea.method_7();
		bool drawDropLines = series.__n1c9be2ad2374a9c64c0c951e();
		ChartGridLines dropLines = series.method_14();
		int intervalCount = 0;
		int categoryCount = pointCount;
		if (categoryAxis.bool_12)
		{
			categoryCount = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
		}
		if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81())
		{
			intervalCount = categoryCount - 1;
			if (intervalCount == 0)
			{
				intervalCount = 1;
			}
		}
		else
		{
			intervalCount = categoryCount;
		}
		double step = (double)plotRect.Width / (double)intervalCount;
		ArrayList layers = new ArrayList();
		IList stackedSeries = seriesCollection.method_21(axisGroup, new ChartKind[] { chartKind });
		ArrayList layerSeries = new ArrayList();
		int seriesPosition = seriesCollection.method_23(series, axisGroup, new ChartKind[] { chartKind });
		ChartSeries previousSeries = null;
		if (seriesPosition > 0)
		{
			previousSeries = seriesCollection.method_22(seriesPosition - 1, axisGroup, new ChartKind[] { chartKind });
		}
		if (previousSeries != null)
		{
			layerSeries.Add(previousSeries);
		}
		layerSeries.Add(series);
		for (int i = 0; i < layerSeries.Count; i++)
		{
			ChartSeries currentSeries = (ChartSeries)layerSeries[i];
			int position = seriesCollection.method_23(currentSeries, axisGroup, new ChartKind[] { chartKind });
			int seriesIndex = currentSeries.method_30();
			ArrayList layerPoints = new ArrayList();
			DataPointCollection dataPoints = seriesCollection.method_9(seriesIndex).method_11();
			for (int j = 0; j < pointCount; j++)
			{
				DataPoint dataPoint = dataPoints.method_1(j);
				double x = (double)((float)step * (float)j + 1f);
				if (categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81())
				{
					x += (double)((float)(step / 2.0));
				}
				x = ((!categoryAxis.__n7031245003a5041e8b66955c()) ? ((double)plotRect.X + x) : ((double)plotRect.X + plotRect.Width - x));
				if (dataPoint != null)
				{
					double value = (double)dataPoint.__na85700f27edee9e1be1fc1c1();
					double total = value;
					// absoluteSum covers every series in the stack, not only those below, so the
					// topmost layer reaches 100 when all values are positive.
					double absoluteSum = 0.0;
					for (int k = 0; k < position; k++)
					{
						DataPoint lowerPoint = ((ChartSeries)stackedSeries[k]).method_11().method_1(j);
						if (lowerPoint != null)
						{
							double lowerValue = (double)lowerPoint.__na85700f27edee9e1be1fc1c1();
							total += lowerValue;
						}
					}
					// Null points are left out of absoluteSum, so the percent is taken over the
					// series that have a point at this index.
					for (int l = 0; l < stackedSeries.Count; l++)
					{
						DataPoint stackPoint = ((ChartSeries)stackedSeries[l]).method_11().method_1(j);
						if (stackPoint != null)
						{
							double stackValue = (double)stackPoint.__na85700f27edee9e1be1fc1c1();
							absoluteSum += Math.Abs(stackValue);
						}
					}
					float y = 0f;
					// When every value at this index is 0 or null, absoluteSum stays 0 and y keeps
					// 0, so the point sits on zeroY and no division by zero happens.
					if (absoluteSum != 0.0)
					{
						y = (float)Math.Abs(total) * 100f / (float)absoluteSum / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height;
					}
					if (!valueAxis.__n7031245003a5041e8b66955c())
					{
						y = ((total <= 0.0) ? (zeroY + y) : (zeroY - y));
					}
					else
					{
						y = ((total <= 0.0) ? (zeroY - y) : (zeroY + y));
					}
					PointF point = new PointF((float)x, y);
					layerPoints.Add(point);
					if (currentSeries.Equals(series))
					{
						DataLabel2 dataLabel = series.method_5();
						double firstValue = 0.0;
						double secondValue = 0.0;
						float firstHeight = 0f;
						float secondHeight = 0f;
						if (dataLabel != null)
						{
							switch (dataLabel.__n15afb8c282ceb822a70985bd())
							{
							case NodeKind3.Value0:
							{
								ArrayList amounts = dataLabel.__n2766e60a59bd7d5e6080c40e();
								firstValue = ((amounts.Count <= j) ? 0.0 : ((double)dataLabel.method_3(amounts[j])));
								amounts = dataLabel.__nb5eaf72f420fd39c5074ef2c();
								secondValue = ((amounts.Count <= j) ? 0.0 : ((double)dataLabel.method_3(amounts[j])));
								break;
							}
							case NodeKind3.Value1:
								secondValue = (firstValue = (double)dataLabel.__nfe1efa6701e9c6ed86da6152());
								break;
							case NodeKind3.Value2:
								secondValue = (firstValue = ((double)dataLabel.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value)) / 100.0);
								break;
							}
							// Label figures are converted to percent of the same absoluteSum
							// before span scaling, so they share the point's scale: 5 out of a sum
							// of 50 becomes 10.
							secondValue = secondValue * 100.0 / absoluteSum;
							firstValue = firstValue * 100.0 / absoluteSum;
							firstHeight = (float)firstValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height;
							secondHeight = (float)secondValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height;
							dataLabel.method_0(point, firstHeight, secondHeight);
						}
					}
				}
				else
				{
					// For a null point, the layer reuses the point at index j from the layer below
					// and so collapses onto it; the while loop steps further down past layers
					// whose entry is null. The first layer gets a baseline point instead. No
					// imethod_2 check is made in this variant.
					int previousLayer = i;
					while (previousLayer > 0 && ((ArrayList)layers[previousLayer - 1])[j] == null)
					{
						previousLayer--;
					}
					if (previousLayer != 0)
					{
						layerPoints.Add((PointF)((ArrayList)layers[previousLayer - 1])[j]);
					}
					if (i == 0)
					{
						layerPoints.Add(new PointF((float)x, baseline));
					}
				}
			}
			layers.Add(layerPoints);
		}
		ChartSeriesRenderer2.DrawStackedAreas(canvas, layerSeries, layers, baseline, drawDropLines, dropLines, labelInfos, categoryAxis, plotRect);
		return labelInfos;
	}

	/// <summary>
	/// Percent form of BuildStackedAreaPointsByDate. It uses that method's placement, empty-group
	/// return and drop line source together with the percent scaling of
	/// BuildPercentStackedAreaPoints. A null point here falls to the baseline rather than copying
	/// the layer below.
	/// </summary>
	private static ArrayList BuildPercentStackedAreaPointsByDate(IGraphicsCanvas canvas, ChartArea chartArea, ChartSeries series, Rectangle plotRect, float baseline, AccessLevel axisGroup)
	{
		ArrayList labelInfos = new ArrayList();
		ChartKind chartKind = ChartKind.const_2;
		SeriesCollection seriesCollection = chartArea.method_7();
		ChartSeries firstSeries = chartArea.method_7().method_15(axisGroup, ChartKind.const_2);
		if (firstSeries == null)
		{
			return labelInfos;
		}
		ChartAxis valueAxis;
		ChartAxis categoryAxis;
		ArrayList categories;
		if (axisGroup == AccessLevel.Value0)
		{
			categoryAxis = chartArea.method_1();
			valueAxis = chartArea.method_9();
			categories = SeriesValueHelper.smethod_84(chartArea.method_7().method_0(), chartArea.__nc9921ec50396ad7d9aecf10f());
		}
		else
		{
			categoryAxis = chartArea.method_2();
			valueAxis = chartArea.method_10();
			categories = SeriesValueHelper.smethod_84(chartArea.method_7().method_2(), chartArea.__nc9921ec50396ad7d9aecf10f());
		}
		// The zero row and the intervals are computed exactly as in BuildStackedAreaPointsByDate.
		float zeroY = ((!valueAxis.__n7031245003a5041e8b66955c()) ? (plotRect.Y + (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height) : (plotRect.Bottom - (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height));
		bool drawDropLines = firstSeries.__n1c9be2ad2374a9c64c0c951e();
		ChartGridLines dropLines = firstSeries.method_14();
		int categoryCount = categories.Count;
		RankTier baseUnit = categoryAxis.__n02c48cb5daf7fcc504965c5f();
		int axisStart = (int)categoryAxis.__n56e1a10eef361a7de3ba7295();
		int axisEnd = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
		int intervalCount = 0;
		if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81())
		{
			intervalCount = AxisIntervalMath.smethod_32(baseUnit, axisEnd, axisStart, chartArea.__nc9921ec50396ad7d9aecf10f());
			if (intervalCount == 0)
			{
				intervalCount = 1;
			}
		}
		else
		{
			intervalCount = AxisIntervalMath.smethod_32(baseUnit, axisEnd, axisStart, chartArea.__nc9921ec50396ad7d9aecf10f()) + 1;
		}
		double step = (double)plotRect.Width / (double)intervalCount;
		ArrayList layers = new ArrayList();
		IList stackedSeries = seriesCollection.method_21(axisGroup, new ChartKind[] { chartKind });
		ArrayList layerSeries = new ArrayList();
		int seriesPosition = seriesCollection.method_23(series, axisGroup, new ChartKind[] { chartKind });
		ChartSeries previousSeries = null;
		if (seriesPosition > 0)
		{
			previousSeries = seriesCollection.method_22(seriesPosition - 1, axisGroup, new ChartKind[] { chartKind });
		}
		if (previousSeries != null)
		{
			layerSeries.Add(previousSeries);
		}
		layerSeries.Add(series);
		for (int i = 0; i < layerSeries.Count; i++)
		{
			ChartSeries currentSeries = (ChartSeries)layerSeries[i];
			int position = seriesCollection.method_23(currentSeries, axisGroup, new ChartKind[] { chartKind });
			int seriesIndex = currentSeries.method_30();
			ArrayList layerPoints = new ArrayList();
			for (int j = 0; j < categoryCount; j++)
			{
				DataPoint dataPoint = seriesCollection.method_9(seriesIndex).method_11().method_1(j);
				int date = int.Parse(categories[j].ToString());
				date = AxisIntervalMath.smethod_35(baseUnit, date, chartArea.__nc9921ec50396ad7d9aecf10f());
				int offsetUnits = AxisIntervalMath.smethod_32(baseUnit, date, axisStart, chartArea.__nc9921ec50396ad7d9aecf10f());
				float offsetX = (float)(step * (double)offsetUnits);
				if (categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81())
				{
					offsetX += (float)(step / 2.0);
				}
				float x = ((!categoryAxis.__n7031245003a5041e8b66955c()) ? (plotRect.X + offsetX) : (plotRect.X + plotRect.Width - offsetX));
				if (dataPoint != null)
				{
					double value = (double)dataPoint.__na85700f27edee9e1be1fc1c1();
					double total = value;
					double absoluteSum = 0.0;
					for (int k = 0; k < position; k++)
					{
						DataPoint lowerPoint = ((ChartSeries)stackedSeries[k]).method_11().method_1(j);
						if (lowerPoint != null)
						{
							double lowerValue = (double)lowerPoint.__na85700f27edee9e1be1fc1c1();
							total += lowerValue;
						}
					}
					for (int l = 0; l < stackedSeries.Count; l++)
					{
						DataPoint stackPoint = ((ChartSeries)stackedSeries[l]).method_11().method_1(j);
						if (stackPoint != null)
						{
							double stackValue = (double)stackPoint.__na85700f27edee9e1be1fc1c1();
							absoluteSum += Math.Abs(stackValue);
						}
					}
					float y = 0f;
					// The zero-sum guard matches the index variant: with nothing to divide by, the
					// point stays on zeroY.
					if (absoluteSum != 0.0)
					{
						y = (float)Math.Abs(total) * 100f / (float)absoluteSum / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height;
					}
					if (!valueAxis.__n7031245003a5041e8b66955c())
					{
						y = ((total <= 0.0) ? (zeroY + y) : (zeroY - y));
					}
					else
					{
						y = ((total <= 0.0) ? (zeroY - y) : (zeroY + y));
					}
					PointF point = new PointF(x, y);
					if (layerPoints.Count == 0)
					{
						layerPoints.Add(point);
					}
					else
					{
						int index = 0;
						while (index < layerPoints.Count && (layerPoints[index] == null || point.X >= ((PointF)layerPoints[index]).X))
						{
							index++;
						}
						if (index != layerPoints.Count)
						{
							layerPoints.Insert(index, point);
						}
						if (index == layerPoints.Count)
						{
							layerPoints.Add(point);
						}
					}
					if (currentSeries.Equals(series))
					{
						DataLabel2 dataLabel = series.method_5();
						double firstValue = 0.0;
						double secondValue = 0.0;
						float firstHeight = 0f;
						float secondHeight = 0f;
						if (dataLabel != null)
						{
							switch (dataLabel.__n15afb8c282ceb822a70985bd())
							{
							case NodeKind3.Value0:
							{
								ArrayList amounts = dataLabel.__n2766e60a59bd7d5e6080c40e();
								firstValue = ((amounts.Count <= j) ? 0.0 : ((double)dataLabel.method_3(amounts[j])));
								amounts = dataLabel.__nb5eaf72f420fd39c5074ef2c();
								secondValue = ((amounts.Count <= j) ? 0.0 : ((double)dataLabel.method_3(amounts[j])));
								break;
							}
							case NodeKind3.Value1:
								secondValue = (firstValue = (double)dataLabel.__nfe1efa6701e9c6ed86da6152());
								break;
							case NodeKind3.Value2:
								secondValue = (firstValue = ((double)dataLabel.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value)) / 100.0);
								break;
							}
							// As in the index variant, label figures become percentages of
							// absoluteSum before pixel scaling.
							secondValue = secondValue * 100.0 / absoluteSum;
							firstValue = firstValue * 100.0 / absoluteSum;
							firstHeight = (float)firstValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height;
							secondHeight = (float)secondValue / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Height;
							dataLabel.method_0(point, firstHeight, secondHeight);
						}
					}
				}
				else
				{
					layerPoints.Add(new PointF(x, baseline));
				}
			}
			layers.Add(layerPoints);
		}
		ChartSeriesRenderer2.DrawStackedAreas(canvas, layerSeries, layers, baseline, drawDropLines, dropLines, labelInfos, categoryAxis, plotRect);
		return labelInfos;
	}

	/// <summary>
	/// Returns the smallest whole-pixel box around the points. The min corner is cast to int, which
	/// truncates toward zero, so -2.7 becomes -2. Width and height are rounded up from that corner
	/// and raised to at least 1. Points (2.7, 3.2) and (10.1, 8.9) give (2, 3, 9, 6), and an empty
	/// array gives (0, 0, 1, 1).
	/// </summary>
	internal static RectangleF GetPointsBounds(PointF[] points)
	{
		float minX = 0f;
		float maxX = 0f;
		float minY = 0f;
		float maxY = 0f;
		if (points.Length != 0)
		{
			minX = points[0].X;
			maxX = points[0].X;
			minY = points[0].Y;
			maxY = points[0].Y;
		}
		for (int i = 1; i < points.Length; i++)
		{
			PointF point = points[i];
			if (point.X < minX)
			{
				minX = point.X;
			}
			if (point.X > maxX)
			{
				maxX = point.X;
			}
			if (point.Y < minY)
			{
				minY = point.Y;
			}
			if (point.Y > maxY)
			{
				maxY = point.Y;
			}
		}
		// The int casts truncate rather than round, so the box's left and top never pass the
		// smallest coordinates for positive values.
		float left = (float)((int)minX);
		float top = (float)((int)minY);
		float width = (float)((int)Math.Ceiling((double)(maxX - left)));
		if (width == 0f)
		{
			width = 1f;
		}
		float height = (float)((int)Math.Ceiling((double)(maxY - top)));
		if (height == 0f)
		{
			height = 1f;
		}
		return new RectangleF(left, top, width, height);
	}

	/// <summary>
	/// Fills a plain area series: it records labels, fills each run of present points down to the
	/// baseline and draws drop lines at interior present points. Fewer than two points draws
	/// nothing and adds no labels. All drawing sits between SaveState and Restore, so the
	/// ExcludeRect on a rectangle one pixel lower and one pixel taller than the plot does not
	/// outlast this call.
	/// </summary>
	private static void DrawAreaSegments(IGraphicsCanvas canvas, ChartSeries series, IList points, ArrayList missingIndexes, float baseline, bool drawDropLines, ChartGridLines dropLines, ArrayList labelInfos, ChartAxis categoryAxis, Rectangle plotRect)
	{
		if (points.Count < 2)
		{
			return;
		}
		Rectangle clipRect = new Rectangle(plotRect.X, plotRect.Y + 1, plotRect.Width, plotRect.Height + 1);
		GraphicsState state = canvas.SaveState();
		canvas.GetClipBounds();
		canvas.ExcludeRect(clipRect);
		// Without method_43, each present point whose __nfb4dfc57b530d9a4e9287bcc entry answers
		// imethod_0(i) with non-null gets a record of series index, point index, the spot halfway
		// between point and baseline, and the category axis. With method_43, a single record at
		// index 0 marks the middle of the series: between points 1 and 2 for 4 points, at point 2
		// for 5.
		if (!series.method_43())
		{
			for (int i = 0; i < points.Count; i++)
			{
				PointF point = (PointF)points[i];
				if (!ChartSeriesRenderer2.ContainsIndex(i, missingIndexes) && series.__nfb4dfc57b530d9a4e9287bcc().imethod_0(i) != null)
				{
					object[] labelInfo = new object[]
					{
						series.method_30(),
						i,
						new PointF(point.X, (point.Y + baseline) / 2f),
						categoryAxis
					};
					labelInfos.Add(labelInfo);
				}
			}
		}
		else
		{
			PointF labelPosition = PointF.Empty;
			if (points.Count % 2 == 0)
			{
				PointF upperMiddle = (PointF)points[points.Count / 2];
				PointF lowerMiddle = (PointF)points[points.Count / 2 - 1];
				labelPosition.X = (upperMiddle.X + lowerMiddle.X) / 2f;
				labelPosition.Y = ((upperMiddle.Y + baseline) / 2f + (lowerMiddle.Y + baseline) / 2f) / 2f;
			}
			else
			{
				PointF middle = (PointF)points[points.Count / 2];
				labelPosition = new PointF(middle.X, (middle.Y + baseline) / 2f);
			}
			if (series.__nfb4dfc57b530d9a4e9287bcc().imethod_0(0) != null)
			{
				object[] labelInfo = new object[]
				{
					series.method_30(),
					0,
					labelPosition,
					categoryAxis
				};
				labelInfos.Add(labelInfo);
			}
		}
		// Splits the points into runs of consecutive present points. Each present point except the
		// last is queued, and a run ends at a gap or at the final point. With indexes 0 to 5 and
		// index 2 missing, the runs are 0–1 and 3–5. A run needs at least two points to be filled.
		ArrayList segment = new ArrayList();
		for (int j = 0; j < points.Count; j++)
		{
			PointF point = (PointF)points[j];
			if (!ChartSeriesRenderer2.ContainsIndex(j, missingIndexes))
			{
				if (j != points.Count - 1)
				{
					segment.Add(point);
					continue;
				}
			}
			if (!ChartSeriesRenderer2.ContainsIndex(j, missingIndexes) && j == points.Count - 1)
			{
				segment.Add(point);
			}
			if (segment.Count > 1)
			{
				// The polygon walks forward along the run and back along its baseline feet: a run
				// p0, p1, p2 gives p0, p1, p2, (x2, baseline), (x1, baseline), (x0, baseline). The
				// path goes to method_8().method_11 and then method_7().method_17, and afterwards
				// method_7().method_12 draws a vertical line from the run's first point to the
				// baseline.
				PointF[] polygon = new PointF[2 * segment.Count];
				for (int k = 0; k < segment.Count; k++)
				{
					PointF segmentPoint = (PointF)segment[k];
					polygon[k] = segmentPoint;
					polygon[polygon.Length - 1 - k] = new PointF(segmentPoint.X, baseline);
				}
				GraphicsPath path = new GraphicsPath();
				path.AddPolygon(polygon);
				series.method_8().method_11(path);
				series.method_7().method_17(path);
				PointF firstPoint = polygon[0];
				series.method_7().method_12(firstPoint.X, firstPoint.Y, firstPoint.X, baseline);
			}
			// A new list is made after every flush, including at a gap with no queued points, so
			// each run starts empty.
			segment = new ArrayList();
		}
		if (drawDropLines)
		{
			// Drop lines skip the first and last point and every gap index.
			for (int l = 1; l < points.Count - 1; l++)
			{
				PointF point = (PointF)points[l];
				if (!ChartSeriesRenderer2.ContainsIndex(l, missingIndexes))
				{
					dropLines.method_12(point.X, point.Y, point.X, baseline);
				}
			}
		}
		canvas.Restore(state);
	}

	/// <summary>
	/// Linear search over the boxed int list; every entry must be an int, or the unboxing cast
	/// throws.
	/// </summary>
	private static bool ContainsIndex(int index, ArrayList indexes)
	{
		int i = 0;
		while (i < indexes.Count)
		{
			if ((int)indexes[i] == index)
			{
				return true;
			}
			i++;
		}
		return false;
	}

	/// <summary>
	/// Draws the top layer of a stacked area between its own points and the layer below, or the
	/// baseline when there is only one layer, then adds its labels and draws drop lines for every
	/// layer. The loop starts at layers.Count - 1, so only the last layer is filled and the lower
	/// layer serves only as its floor. The lower list must hold at least as many entries as the top
	/// one, since it is indexed by the top layer's positions.
	/// </summary>
	private static void DrawStackedAreas(IGraphicsCanvas canvas, IList layerSeries, IList layers, float baseline, bool drawDropLines, ChartGridLines dropLines, ArrayList labelInfos, ChartAxis categoryAxis, Rectangle plotRect)
	{
		// The clip handling and state restore are the same as in DrawAreaSegments.
		Rectangle clipRect = new Rectangle(plotRect.X, plotRect.Y + 1, plotRect.Width, plotRect.Height + 1);
		GraphicsState state = canvas.SaveState();
		canvas.GetClipBounds();
		canvas.ExcludeRect(clipRect);
		for (int i = layers.Count - 1; i < layers.Count; i++)
		{
			ArrayList layerPoints = (ArrayList)layers[i];
			ChartSeries currentSeries = (ChartSeries)layerSeries[i];
			ArrayList lowerPoints = null;
			if (i > 0)
			{
				lowerPoints = (ArrayList)layers[i - 1];
			}
			if (layerPoints.Count >= 2)
			{
				PointF firstPoint = (PointF)layerPoints[0];
				// The vertical line from the first point to the baseline is drawn before the fill
				// path is built.
				currentSeries.method_7().method_12(firstPoint.X, firstPoint.Y, firstPoint.X, baseline);
				PointF[] polygon = new PointF[2 * layerPoints.Count];
				for (int j = 0; j < layerPoints.Count; j++)
				{
					PointF point = (PointF)layerPoints[j];
					polygon[j] = point;
					if (lowerPoints == null)
					{
						// The floor side is filled from the end of the array, so
						// polygon[Length-1-j] always holds the floor point under top point j; the
						// label code below reads it back that way.
						polygon[polygon.Length - 1 - j] = new PointF(point.X, baseline);
					}
					else
					{
						polygon[polygon.Length - 1 - j] = (PointF)lowerPoints[j];
					}
				}
				if (!currentSeries.method_43())
				{
					// Each label sits halfway between a top point and its floor point at the same
					// index.
					for (int k = 0; k < layerPoints.Count; k++)
					{
						if (currentSeries.__nfb4dfc57b530d9a4e9287bcc().imethod_0(k) != null)
						{
							PointF point = (PointF)layerPoints[k];
							object[] labelInfo = new object[]
							{
								currentSeries.method_30(),
								k,
								new PointF(point.X, (point.Y + polygon[polygon.Length - 1 - k].Y) / 2f),
								categoryAxis
							};
							labelInfos.Add(labelInfo);
						}
					}
				}
				else
				{
					// The single-label position follows DrawAreaSegments, but it averages against
					// the lower layer's middle points when a lower layer exists.
					PointF labelPosition = PointF.Empty;
					if (layerPoints.Count % 2 == 0)
					{
						PointF upperMiddle = (PointF)layerPoints[layerPoints.Count / 2];
						PointF lowerMiddle = (PointF)layerPoints[layerPoints.Count / 2 - 1];
						if (lowerPoints == null)
						{
							labelPosition.X = (upperMiddle.X + lowerMiddle.X) / 2f;
							labelPosition.Y = ((upperMiddle.Y + baseline) / 2f + (lowerMiddle.Y + baseline) / 2f) / 2f;
						}
						else
						{
							PointF belowUpperMiddle = (PointF)lowerPoints[layerPoints.Count / 2];
							PointF belowLowerMiddle = (PointF)lowerPoints[layerPoints.Count / 2 - 1];
							labelPosition.X = (upperMiddle.X + lowerMiddle.X) / 2f;
							labelPosition.Y = ((upperMiddle.Y + belowUpperMiddle.Y) / 2f + (lowerMiddle.Y + belowLowerMiddle.Y) / 2f) / 2f;
						}
					}
					else
					{
						PointF middle = (PointF)layerPoints[layerPoints.Count / 2];
						if (lowerPoints == null)
						{
							labelPosition = new PointF(middle.X, (middle.Y + baseline) / 2f);
						}
						else
						{
							PointF belowMiddle = (PointF)lowerPoints[layerPoints.Count / 2];
							labelPosition = new PointF(middle.X, (middle.Y + belowMiddle.Y) / 2f);
						}
					}
					if (currentSeries.__nfb4dfc57b530d9a4e9287bcc().imethod_0(0) != null)
					{
						object[] labelInfo = new object[]
						{
							currentSeries.method_30(),
							0,
							labelPosition,
							categoryAxis
						};
						labelInfos.Add(labelInfo);
					}
				}
				GraphicsPath path = new GraphicsPath();
				path.AddPolygon(polygon);
				currentSeries.method_8().method_11(path);
				currentSeries.method_7().method_17(path);
			}
		}
		if (drawDropLines)
		{
			// Drop lines are drawn for interior points of every layer, including the lower one,
			// and each reaches down to the baseline rather than to the layer below.
			for (int l = 0; l < layers.Count; l++)
			{
				ArrayList layerPoints = (ArrayList)layers[l];
				for (int m = 1; m < layerPoints.Count - 1; m++)
				{
					PointF point = (PointF)layerPoints[m];
					dropLines.method_12(point.X, point.Y, point.X, baseline);
				}
			}
		}
		canvas.Restore(state);
	}

	/// <summary>
	/// Draws one ribbon per series across the categories, using chartArea.method_9 and method_1 for
	/// every series. For each category, BarLayout.smethod_50 gives a bottom edge at height 0 and a
	/// top edge at the value's height, placed in slot seriesIndex + 1 of seriesList.Count, and
	/// DrawRibbon receives these pairs. The chartArea value __n9ddb966ab2d989ea7044e527 decides the
	/// order in which series and categories are visited. Fewer than two points draws nothing.
	/// </summary>
	internal static void DrawClusteredBars(IGraphicsCanvas canvas, ChartArea chartArea, float baseline, double baseValue, int pointCount)
	{
		if (pointCount < 2)
		{
			return;
		}
		SeriesCollection seriesCollection = chartArea.method_7();
		ChartAxis valueAxis = chartArea.method_9();
		ChartAxis categoryAxis = chartArea.method_1();
		if (categoryAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
		{
			ChartSeriesRenderer2.DrawClusteredBarsByDate(canvas, chartArea, baseline, baseValue);
			return;
		}
		// Both chartArea figures are read as percentages, and depth = step × gapWidth / (1 +
		// gapDepth). With step 80 and both figures at 150, depth is 80 × 1.5 / 2.5 = 48.
		float gapWidth = chartArea.__n74f1204fa429e55c305749d9() / 100f;
		float gapDepth = chartArea.__nd8c56203ee83804a082cb51e() / 100f;
		ArrayList ribbonEdges = new ArrayList();
		int intervalCount = 0;
		// betweenTicks uses the same two flags as the area builders and decides both the interval
		// count and the half-step shift.
		bool betweenTicks = categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81();
		if (betweenTicks)
		{
			intervalCount = pointCount;
		}
		else
		{
			intervalCount = pointCount - 1;
			if (intervalCount == 0)
			{
				intervalCount = 1;
			}
		}
		// step divides method_13().method_7() into the same n or n-1 intervals as the area
		// builders.
		float step = chartArea.method_13().method_7() / (float)intervalCount;
		float depth = step * gapWidth / (1f + gapDepth);
		ArrayList labelInfos = new ArrayList();
		IList seriesList = seriesCollection.method_20();
		// __n9ddb966ab2d989ea7044e527 picks the visiting order. In [0, 90) series run from last to
		// first. In [180, 270) that flip is undone and categories run in reverse. In [90, 180)
		// series run first to last, and in [270, 360) both series and categories are reversed. A
		// true method_11().__n7031245003a5041e8b66955c reverses the series order once more in
		// every range. Values below 0, or 360 and above, match neither block, so nothing is drawn.
		if (chartArea.__n9ddb966ab2d989ea7044e527() >= 0 && chartArea.__n9ddb966ab2d989ea7044e527() < 90 || (chartArea.__n9ddb966ab2d989ea7044e527() >= 180 && chartArea.__n9ddb966ab2d989ea7044e527() < 270))
		{
			for (int i = 0; i < seriesList.Count; i++)
			{
				int seriesSlot = seriesList.Count - 1 - i;
				if (chartArea.__n9ddb966ab2d989ea7044e527() >= 180 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
				{
					seriesSlot = seriesList.Count - 1 - seriesSlot;
				}
				if (chartArea.method_11().__n7031245003a5041e8b66955c())
				{
					seriesSlot = seriesList.Count - 1 - seriesSlot;
				}
				ChartSeries currentSeries = (ChartSeries)seriesList[seriesSlot];
				int seriesIndex = currentSeries.method_30();
				DataPointCollection dataPoints = currentSeries.method_11();
				// lastPoint ends as the last present point visited. DrawRibbon draws with its
				// brush and skips the series when it is null.
				DataPoint lastPoint = null;
				for (int j = 0; j < pointCount; j++)
				{
					int category = j;
					if (chartArea.__n9ddb966ab2d989ea7044e527() >= 180 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
					{
						category = pointCount - 1 - category;
					}
					// x comes from the visiting position plus method_13().method_3(), with a half
					// step added when centred. pointIndex may be mirrored by the category axis's
					// __n7031245003a5041e8b66955c, which reverses the data order without moving
					// the slots.
					float x = step * (float)category;
					x = chartArea.method_13().method_3() + x;
					if (betweenTicks)
					{
						x += step / 2f;
					}
					int pointIndex = category;
					if (categoryAxis.__n7031245003a5041e8b66955c())
					{
						pointIndex = pointCount - 1 - category;
					}
					DataPoint dataPoint = dataPoints.method_1(pointIndex);
					double value = 0.0;
					if (dataPoint != null && !dataPoint.imethod_2())
					{
						value = dataPoint.__na85700f27edee9e1be1fc1c1();
						lastPoint = dataPoint;
					}
					// Height is (baseValue - value) over the span, times method_13().method_11(),
					// so values above baseValue give a negative height: baseValue 0, value 25,
					// axis 0 to 100 and method_11 of 200 give -50. Gap points use value 0. The
					// sign flips when the value axis's __n7031245003a5041e8b66955c is true.
					float height = (float)(baseValue - value) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
					if (valueAxis.__n7031245003a5041e8b66955c())
					{
						height = -height;
					}
					// Both edges are added before the gap test, and a gap adds an extra null after
					// them. DrawRibbon drops the nulls, so the list still pairs bottom and top
					// edges in order, and a gap point takes part with its value-0 pair.
					PointF[] bottomEdge = BarLayout.smethod_50(canvas, chartArea, baseline, 0f, x, depth, seriesIndex + 1, seriesList.Count);
					ribbonEdges.Add(bottomEdge);
					PointF[] topEdge = BarLayout.smethod_50(canvas, chartArea, baseline, height, x, depth, seriesIndex + 1, seriesList.Count);
					ribbonEdges.Add(topEdge);
					if (dataPoint != null && !dataPoint.imethod_2())
					{
						if (!currentSeries.method_43())
						{
							PointF labelPosition = new PointF(0f, 0f);
							// Labels sit halfway between the bottom and top edge, using the second
							// edge entry when __n9ddb966ab2d989ea7044e527 is in [90, 270) and the
							// first entry otherwise.
							if (chartArea.__n9ddb966ab2d989ea7044e527() >= 90 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
							{
								labelPosition.X = (bottomEdge[1].X + topEdge[1].X) / 2f;
								labelPosition.Y = (bottomEdge[1].Y + topEdge[1].Y) / 2f;
							}
							else
							{
								labelPosition.X = (bottomEdge[0].X + topEdge[0].X) / 2f;
								labelPosition.Y = (bottomEdge[0].Y + topEdge[0].Y) / 2f;
							}
							object[] labelInfo = new object[]
							{
								seriesIndex,
								pointIndex,
								labelPosition
							};
							labelInfos.Add(labelInfo);
						}
						else if (pointIndex == 0)
						{
							// With method_43 set, one label per series is made when pointIndex 0
							// is visited. It sits at the middle of method_13's width, at the
							// height of the middle value: the mean of points 1 and 2 for 4 points,
							// or point 2 for 5. Null middle points count as 0.
							float centerX = chartArea.method_13().method_7() / 2f;
							centerX = chartArea.method_13().method_3() + centerX;
							double middleValue = 0.0;
							if (pointCount % 2 == 0)
							{
								DataPoint upperMiddle = dataPoints.method_1(pointCount / 2);
								DataPoint lowerMiddle = dataPoints.method_1(pointCount / 2 - 1);
								middleValue = ((upperMiddle != null ? upperMiddle.__na85700f27edee9e1be1fc1c1() : 0.0) + (lowerMiddle != null ? lowerMiddle.__na85700f27edee9e1be1fc1c1() : 0.0)) / 2.0;
							}
							else
							{
								DataPoint middlePoint = dataPoints.method_1(pointCount / 2);
								middleValue = middlePoint != null ? middlePoint.__na85700f27edee9e1be1fc1c1() : 0.0;
							}
							float middleHeight = (float)(baseValue - middleValue) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
							if (valueAxis.__n7031245003a5041e8b66955c())
							{
								middleHeight = -middleHeight;
							}
							PointF[] middleBottom = BarLayout.smethod_50(canvas, chartArea, baseline, 0f, centerX, depth, seriesIndex + 1, seriesList.Count);
							PointF[] middleTop = BarLayout.smethod_50(canvas, chartArea, baseline, middleHeight, centerX, depth, seriesIndex + 1, seriesList.Count);
							PointF labelPosition = new PointF(0f, 0f);
							if (chartArea.__n9ddb966ab2d989ea7044e527() >= 90 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
							{
								labelPosition.X = (middleBottom[1].X + middleTop[1].X) / 2f;
								labelPosition.Y = (middleBottom[1].Y + middleTop[1].Y) / 2f;
							}
							else
							{
								labelPosition.X = (middleBottom[0].X + middleTop[0].X) / 2f;
								labelPosition.Y = (middleBottom[0].Y + middleTop[0].Y) / 2f;
							}
							object[] labelInfo = new object[]
							{
								seriesIndex,
								pointIndex,
								labelPosition
							};
							labelInfos.Add(labelInfo);
						}
					}
					else
					{
						ribbonEdges.Add(null);
					}
				}
				// The ribbon is drawn, then its labels go to BarLayout.smethod_47. Both lists are
				// cleared so each series starts empty and smethod_47 only sees that series'
				// labels.
				ChartSeriesRenderer2.DrawRibbon(canvas, chartArea, lastPoint, ribbonEdges);
				ribbonEdges.Clear();
				BarLayout.smethod_47(canvas, chartArea, labelInfos);
				labelInfos.Clear();
			}
			return;
		}
		// Same per-series work as the block above for the two remaining ranges; only the series
		// and category ordering differs.
		if ((chartArea.__n9ddb966ab2d989ea7044e527() >= 90 && chartArea.__n9ddb966ab2d989ea7044e527() < 180) || (chartArea.__n9ddb966ab2d989ea7044e527() >= 270 && chartArea.__n9ddb966ab2d989ea7044e527() < 360))
		{
			for (int k = 0; k < seriesList.Count; k++)
			{
				int seriesSlot = k;
				if (chartArea.__n9ddb966ab2d989ea7044e527() >= 270 && chartArea.__n9ddb966ab2d989ea7044e527() < 360)
				{
					seriesSlot = seriesList.Count - 1 - seriesSlot;
				}
				if (chartArea.method_11().__n7031245003a5041e8b66955c())
				{
					seriesSlot = seriesList.Count - 1 - seriesSlot;
				}
				ChartSeries currentSeries = (ChartSeries)seriesList[seriesSlot];
				int seriesIndex = currentSeries.method_30();
				DataPointCollection dataPoints = currentSeries.method_11();
				DataPoint lastPoint = null;
				for (int l = 0; l < pointCount; l++)
				{
					int category = l;
					if (chartArea.__n9ddb966ab2d989ea7044e527() >= 270 && chartArea.__n9ddb966ab2d989ea7044e527() < 360)
					{
						category = pointCount - 1 - category;
					}
					float x = step * (float)category;
					x = chartArea.method_13().method_3() + x;
					if (betweenTicks)
					{
						x += step / 2f;
					}
					int pointIndex = category;
					if (categoryAxis.__n7031245003a5041e8b66955c())
					{
						pointIndex = pointCount - 1 - category;
					}
					DataPoint dataPoint = dataPoints.method_1(pointIndex);
					double value = 0.0;
					if (dataPoint != null && !dataPoint.imethod_2())
					{
						value = dataPoint.__na85700f27edee9e1be1fc1c1();
						lastPoint = dataPoint;
					}
					float height = (float)(baseValue - value) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
					if (valueAxis.__n7031245003a5041e8b66955c())
					{
						height = -height;
					}
					PointF[] bottomEdge = BarLayout.smethod_50(canvas, chartArea, baseline, 0f, x, depth, seriesIndex + 1, seriesList.Count);
					ribbonEdges.Add(bottomEdge);
					PointF[] topEdge = BarLayout.smethod_50(canvas, chartArea, baseline, height, x, depth, seriesIndex + 1, seriesList.Count);
					ribbonEdges.Add(topEdge);
					if (dataPoint != null && !dataPoint.imethod_2())
					{
						if (!currentSeries.method_43())
						{
							PointF labelPosition = new PointF(0f, 0f);
							if (chartArea.__n9ddb966ab2d989ea7044e527() >= 90 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
							{
								labelPosition.X = (bottomEdge[1].X + topEdge[1].X) / 2f;
								labelPosition.Y = (bottomEdge[1].Y + topEdge[1].Y) / 2f;
							}
							else
							{
								labelPosition.X = (bottomEdge[0].X + topEdge[0].X) / 2f;
								labelPosition.Y = (bottomEdge[0].Y + topEdge[0].Y) / 2f;
							}
							object[] labelInfo = new object[]
							{
								seriesIndex,
								pointIndex,
								labelPosition
							};
							labelInfos.Add(labelInfo);
						}
						else if (pointIndex == 0)
						{
							float centerX = chartArea.method_13().method_7() / 2f;
							centerX = chartArea.method_13().method_3() + centerX;
							double middleValue = 0.0;
							if (pointCount % 2 == 0)
							{
								DataPoint upperMiddle = dataPoints.method_1(pointCount / 2);
								DataPoint lowerMiddle = dataPoints.method_1(pointCount / 2 - 1);
								middleValue = ((upperMiddle != null ? upperMiddle.__na85700f27edee9e1be1fc1c1() : 0.0) + (lowerMiddle != null ? lowerMiddle.__na85700f27edee9e1be1fc1c1() : 0.0)) / 2.0;
							}
							else
							{
								DataPoint middlePoint = dataPoints.method_1(pointCount / 2);
								middleValue = middlePoint != null ? middlePoint.__na85700f27edee9e1be1fc1c1() : 0.0;
							}
							float middleHeight = (float)(baseValue - middleValue) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
							if (valueAxis.__n7031245003a5041e8b66955c())
							{
								middleHeight = -middleHeight;
							}
							PointF[] middleBottom = BarLayout.smethod_50(canvas, chartArea, baseline, 0f, centerX, depth, seriesIndex + 1, seriesList.Count);
							PointF[] middleTop = BarLayout.smethod_50(canvas, chartArea, baseline, middleHeight, centerX, depth, seriesIndex + 1, seriesList.Count);
							PointF labelPosition = new PointF(0f, 0f);
							if (chartArea.__n9ddb966ab2d989ea7044e527() >= 90 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
							{
								labelPosition.X = (middleBottom[1].X + middleTop[1].X) / 2f;
								labelPosition.Y = (middleBottom[1].Y + middleTop[1].Y) / 2f;
							}
							else
							{
								labelPosition.X = (middleBottom[0].X + middleTop[0].X) / 2f;
								labelPosition.Y = (middleBottom[0].Y + middleTop[0].Y) / 2f;
							}
							object[] labelInfo = new object[]
							{
								seriesIndex,
								pointIndex,
								labelPosition
							};
							labelInfos.Add(labelInfo);
						}
					}
					else
					{
						ribbonEdges.Add(null);
					}
				}
				ChartSeriesRenderer2.DrawRibbon(canvas, chartArea, lastPoint, ribbonEdges);
				ribbonEdges.Clear();
				BarLayout.smethod_47(canvas, chartArea, labelInfos);
				labelInfos.Clear();
			}
		}
	}

	/// <summary>
	/// Category-value form of DrawClusteredBars, reached without the two-point check. Categories
	/// come from smethod_84 over the series collection's method_0 and are placed by smethod_32
	/// units from the axis minimum. The interval count is that span, plus one when centred. The
	/// loops run over categoryCount, and the middle-label and point-mirroring rules use it in place
	/// of pointCount.
	/// </summary>
	private static void DrawClusteredBarsByDate(IGraphicsCanvas canvas, ChartArea chartArea, float baseline, double baseValue)
	{
		SeriesCollection seriesCollection = chartArea.method_7();
		ChartAxis valueAxis = chartArea.method_9();
		ChartAxis categoryAxis = chartArea.method_1();
		float gapWidth = chartArea.__n74f1204fa429e55c305749d9() / 100f;
		float gapDepth = chartArea.__nd8c56203ee83804a082cb51e() / 100f;
		ArrayList ribbonEdges = new ArrayList();
		RankTier baseUnit = categoryAxis.__n02c48cb5daf7fcc504965c5f();
		int axisStart = (int)categoryAxis.__n56e1a10eef361a7de3ba7295();
		int axisEnd = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
		int intervalCount = 0;
		bool betweenTicks = categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81();
		if (betweenTicks)
		{
			intervalCount = AxisIntervalMath.smethod_32(baseUnit, axisEnd, axisStart, chartArea.__nc9921ec50396ad7d9aecf10f()) + 1;
		}
		else
		{
			intervalCount = AxisIntervalMath.smethod_32(baseUnit, axisEnd, axisStart, chartArea.__nc9921ec50396ad7d9aecf10f());
			if (intervalCount == 0)
			{
				intervalCount = 1;
			}
		}
		float step = chartArea.method_13().method_7() / (float)intervalCount;
		float depth = step * gapWidth / (1f + gapDepth);
		ArrayList labelInfos = new ArrayList();
		IList seriesList = seriesCollection.method_20();
		// The category list always comes from method_0 here, matching the fixed method_1 and
		// method_9 axis pair.
		ArrayList categories = SeriesValueHelper.smethod_84(chartArea.method_7().method_0(), chartArea.__nc9921ec50396ad7d9aecf10f());
		int categoryCount = categories.Count;
		if (chartArea.__n9ddb966ab2d989ea7044e527() >= 0 && chartArea.__n9ddb966ab2d989ea7044e527() < 90 || (chartArea.__n9ddb966ab2d989ea7044e527() >= 180 && chartArea.__n9ddb966ab2d989ea7044e527() < 270))
		{
			for (int i = 0; i < seriesList.Count; i++)
			{
				int seriesSlot = seriesList.Count - 1 - i;
				if (chartArea.__n9ddb966ab2d989ea7044e527() >= 180 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
				{
					seriesSlot = seriesList.Count - 1 - seriesSlot;
				}
				if (chartArea.method_11().__n7031245003a5041e8b66955c())
				{
					seriesSlot = seriesList.Count - 1 - seriesSlot;
				}
				ChartSeries currentSeries = (ChartSeries)seriesList[seriesSlot];
				int seriesIndex = currentSeries.method_30();
				DataPointCollection dataPoints = currentSeries.method_11();
				DataPoint lastPoint = null;
				for (int j = 0; j < categoryCount; j++)
				{
					int category = j;
					if (chartArea.__n9ddb966ab2d989ea7044e527() >= 180 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
					{
						category = categoryCount - 1 - category;
					}
					// The category parsed is the one at the visiting position, so in reversed
					// ranges x follows the reversed list. int.Parse throws on text that is not an
					// integer.
					int date = int.Parse(categories[category].ToString());
					date = AxisIntervalMath.smethod_35(baseUnit, date, chartArea.__nc9921ec50396ad7d9aecf10f());
					int offsetUnits = AxisIntervalMath.smethod_32(baseUnit, date, (int)categoryAxis.__n56e1a10eef361a7de3ba7295(), chartArea.__nc9921ec50396ad7d9aecf10f());
					float offsetX = step * (float)offsetUnits;
					float x = chartArea.method_13().method_3() + offsetX;
					if (betweenTicks)
					{
						x += step / 2f;
					}
					int pointIndex = category;
					if (categoryAxis.__n7031245003a5041e8b66955c())
					{
						pointIndex = categoryCount - 1 - category;
					}
					DataPoint dataPoint = dataPoints.method_1(pointIndex);
					double value = 0.0;
					if (dataPoint != null && !dataPoint.imethod_2())
					{
						value = dataPoint.__na85700f27edee9e1be1fc1c1();
						lastPoint = dataPoint;
					}
					float height = (float)(baseValue - value) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
					if (valueAxis.__n7031245003a5041e8b66955c())
					{
						height = -height;
					}
					PointF[] bottomEdge = BarLayout.smethod_50(canvas, chartArea, baseline, 0f, x, depth, seriesIndex + 1, seriesList.Count);
					ribbonEdges.Add(bottomEdge);
					PointF[] topEdge = BarLayout.smethod_50(canvas, chartArea, baseline, height, x, depth, seriesIndex + 1, seriesList.Count);
					ribbonEdges.Add(topEdge);
					if (dataPoint != null && !dataPoint.imethod_2())
					{
						if (!currentSeries.method_43())
						{
							PointF labelPosition = new PointF(0f, 0f);
							if (chartArea.__n9ddb966ab2d989ea7044e527() >= 90 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
							{
								labelPosition.X = (bottomEdge[1].X + topEdge[1].X) / 2f;
								labelPosition.Y = (bottomEdge[1].Y + topEdge[1].Y) / 2f;
							}
							else
							{
								labelPosition.X = (bottomEdge[0].X + topEdge[0].X) / 2f;
								labelPosition.Y = (bottomEdge[0].Y + topEdge[0].Y) / 2f;
							}
							object[] labelInfo = new object[]
							{
								seriesIndex,
								pointIndex,
								labelPosition
							};
							labelInfos.Add(labelInfo);
						}
						else if (pointIndex == 0)
						{
							float centerX = chartArea.method_13().method_7() / 2f;
							centerX = chartArea.method_13().method_3() + centerX;
							double middleValue = 0.0;
							if (categoryCount % 2 == 0)
							{
								DataPoint upperMiddle = dataPoints.method_1(categoryCount / 2);
								DataPoint lowerMiddle = dataPoints.method_1(categoryCount / 2 - 1);
								middleValue = ((upperMiddle != null ? upperMiddle.__na85700f27edee9e1be1fc1c1() : 0.0) + (lowerMiddle != null ? lowerMiddle.__na85700f27edee9e1be1fc1c1() : 0.0)) / 2.0;
							}
							else
							{
								DataPoint middlePoint = dataPoints.method_1(categoryCount / 2);
								middleValue = middlePoint != null ? middlePoint.__na85700f27edee9e1be1fc1c1() : 0.0;
							}
							float middleHeight = (float)(baseValue - middleValue) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
							if (valueAxis.__n7031245003a5041e8b66955c())
							{
								middleHeight = -middleHeight;
							}
							PointF[] middleBottom = BarLayout.smethod_50(canvas, chartArea, baseline, 0f, centerX, depth, seriesIndex + 1, seriesList.Count);
							PointF[] middleTop = BarLayout.smethod_50(canvas, chartArea, baseline, middleHeight, centerX, depth, seriesIndex + 1, seriesList.Count);
							PointF labelPosition = new PointF(0f, 0f);
							if (chartArea.__n9ddb966ab2d989ea7044e527() >= 90 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
							{
								labelPosition.X = (middleBottom[1].X + middleTop[1].X) / 2f;
								labelPosition.Y = (middleBottom[1].Y + middleTop[1].Y) / 2f;
							}
							else
							{
								labelPosition.X = (middleBottom[0].X + middleTop[0].X) / 2f;
								labelPosition.Y = (middleBottom[0].Y + middleTop[0].Y) / 2f;
							}
							object[] labelInfo = new object[]
							{
								seriesIndex,
								pointIndex,
								labelPosition
							};
							labelInfos.Add(labelInfo);
						}
					}
					else
					{
						ribbonEdges.Add(null);
					}
				}
				ChartSeriesRenderer2.DrawRibbon(canvas, chartArea, lastPoint, ribbonEdges);
				ribbonEdges.Clear();
				BarLayout.smethod_47(canvas, chartArea, labelInfos);
				labelInfos.Clear();
			}
			return;
		}
		if ((chartArea.__n9ddb966ab2d989ea7044e527() >= 90 && chartArea.__n9ddb966ab2d989ea7044e527() < 180) || (chartArea.__n9ddb966ab2d989ea7044e527() >= 270 && chartArea.__n9ddb966ab2d989ea7044e527() < 360))
		{
			for (int k = 0; k < seriesList.Count; k++)
			{
				int seriesSlot = k;
				if (chartArea.__n9ddb966ab2d989ea7044e527() >= 270 && chartArea.__n9ddb966ab2d989ea7044e527() < 360)
				{
					seriesSlot = seriesList.Count - 1 - seriesSlot;
				}
				if (chartArea.method_11().__n7031245003a5041e8b66955c())
				{
					seriesSlot = seriesList.Count - 1 - seriesSlot;
				}
				ChartSeries currentSeries = (ChartSeries)seriesList[seriesSlot];
				int seriesIndex = currentSeries.method_30();
				DataPointCollection dataPoints = currentSeries.method_11();
				DataPoint lastPoint = null;
				for (int l = 0; l < categoryCount; l++)
				{
					int category = l;
					if (chartArea.__n9ddb966ab2d989ea7044e527() >= 270 && chartArea.__n9ddb966ab2d989ea7044e527() < 360)
					{
						category = categoryCount - 1 - category;
					}
					int date = int.Parse(categories[category].ToString());
					date = AxisIntervalMath.smethod_35(baseUnit, date, chartArea.__nc9921ec50396ad7d9aecf10f());
					int offsetUnits = AxisIntervalMath.smethod_32(baseUnit, date, (int)categoryAxis.__n56e1a10eef361a7de3ba7295(), chartArea.__nc9921ec50396ad7d9aecf10f());
					float offsetX = step * (float)offsetUnits;
					float x = chartArea.method_13().method_3() + offsetX;
					if (betweenTicks)
					{
						x += step / 2f;
					}
					int pointIndex = category;
					if (categoryAxis.__n7031245003a5041e8b66955c())
					{
						pointIndex = categoryCount - 1 - category;
					}
					DataPoint dataPoint = dataPoints.method_1(pointIndex);
					double value = 0.0;
					if (dataPoint != null && !dataPoint.imethod_2())
					{
						value = dataPoint.__na85700f27edee9e1be1fc1c1();
						lastPoint = dataPoint;
					}
					float height = (float)(baseValue - value) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
					if (valueAxis.__n7031245003a5041e8b66955c())
					{
						height = -height;
					}
					PointF[] bottomEdge = BarLayout.smethod_50(canvas, chartArea, baseline, 0f, x, depth, seriesIndex + 1, seriesList.Count);
					ribbonEdges.Add(bottomEdge);
					PointF[] topEdge = BarLayout.smethod_50(canvas, chartArea, baseline, height, x, depth, seriesIndex + 1, seriesList.Count);
					ribbonEdges.Add(topEdge);
					if (dataPoint != null && !dataPoint.imethod_2())
					{
						if (!currentSeries.method_43())
						{
							PointF labelPosition = new PointF(0f, 0f);
							if (chartArea.__n9ddb966ab2d989ea7044e527() >= 90 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
							{
								labelPosition.X = (bottomEdge[1].X + topEdge[1].X) / 2f;
								labelPosition.Y = (bottomEdge[1].Y + topEdge[1].Y) / 2f;
							}
							else
							{
								labelPosition.X = (bottomEdge[0].X + topEdge[0].X) / 2f;
								labelPosition.Y = (bottomEdge[0].Y + topEdge[0].Y) / 2f;
							}
							object[] labelInfo = new object[]
							{
								seriesIndex,
								pointIndex,
								labelPosition
							};
							labelInfos.Add(labelInfo);
						}
						else if (pointIndex == 0)
						{
							float centerX = chartArea.method_13().method_7() / 2f;
							centerX = chartArea.method_13().method_3() + centerX;
							double middleValue = 0.0;
							if (categoryCount % 2 == 0)
							{
								DataPoint upperMiddle = dataPoints.method_1(categoryCount / 2);
								DataPoint lowerMiddle = dataPoints.method_1(categoryCount / 2 - 1);
								middleValue = ((upperMiddle != null ? upperMiddle.__na85700f27edee9e1be1fc1c1() : 0.0) + (lowerMiddle != null ? lowerMiddle.__na85700f27edee9e1be1fc1c1() : 0.0)) / 2.0;
							}
							else
							{
								DataPoint middlePoint = dataPoints.method_1(categoryCount / 2);
								middleValue = middlePoint != null ? middlePoint.__na85700f27edee9e1be1fc1c1() : 0.0;
							}
							float middleHeight = (float)(baseValue - middleValue) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
							if (valueAxis.__n7031245003a5041e8b66955c())
							{
								middleHeight = -middleHeight;
							}
							PointF[] middleBottom = BarLayout.smethod_50(canvas, chartArea, baseline, 0f, centerX, depth, seriesIndex + 1, seriesList.Count);
							PointF[] middleTop = BarLayout.smethod_50(canvas, chartArea, baseline, middleHeight, centerX, depth, seriesIndex + 1, seriesList.Count);
							PointF labelPosition = new PointF(0f, 0f);
							if (chartArea.__n9ddb966ab2d989ea7044e527() >= 90 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
							{
								labelPosition.X = (middleBottom[1].X + middleTop[1].X) / 2f;
								labelPosition.Y = (middleBottom[1].Y + middleTop[1].Y) / 2f;
							}
							else
							{
								labelPosition.X = (middleBottom[0].X + middleTop[0].X) / 2f;
								labelPosition.Y = (middleBottom[0].Y + middleTop[0].Y) / 2f;
							}
							object[] labelInfo = new object[]
							{
								seriesIndex,
								pointIndex,
								labelPosition
							};
							labelInfos.Add(labelInfo);
						}
					}
					else
					{
						ribbonEdges.Add(null);
					}
				}
				ChartSeriesRenderer2.DrawRibbon(canvas, chartArea, lastPoint, ribbonEdges);
				ribbonEdges.Clear();
				BarLayout.smethod_47(canvas, chartArea, labelInfos);
				labelInfos.Clear();
			}
		}
	}

	/// <summary>
	/// Draws stacked ribbons for every series in seriesCollection.method_20. A base layer of edges
	/// lies on the baseline, then one layer per series sits at the running total of its value and
	/// every earlier series' value at the same point index, optionally as a percent of the absolute
	/// sum. DrawStackedRibbonFaces fills between adjacent layers, and BarLayout.smethod_47 receives
	/// all labels at the end. Fewer than two points draws nothing.
	/// </summary>
	internal static void DrawStackedRibbons(IGraphicsCanvas canvas, ChartArea chartArea, float baseline, double baseValue, int pointCount, bool percent)
	{
		if (pointCount < 2)
		{
			return;
		}
		SeriesCollection seriesCollection = chartArea.method_7();
		ChartAxis valueAxis = chartArea.method_9();
		ChartAxis categoryAxis = chartArea.method_1();
		if (categoryAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
		{
			ChartSeriesRenderer2.DrawStackedRibbonsByCategory(canvas, chartArea, baseline, baseValue, percent);
			return;
		}
		float gapWidth = chartArea.__n74f1204fa429e55c305749d9() / 100f;
		float gapDepth = chartArea.__nd8c56203ee83804a082cb51e() / 100f;
		// zeroY is the row of value 0 inside method_13's band: the band top (method_5 minus
		// method_11) plus max/(max-min) of the band height. When the value axis's
		// __n7031245003a5041e8b66955c is true, the fraction is measured up from method_5 instead.
		// A band top of 50, height 200 and axis -50 to 150 give 200.
		float zeroY = ((!valueAxis.__n7031245003a5041e8b66955c()) ? ((float)(chartArea.method_13().method_5() - chartArea.method_13().method_11()) + (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11()) : ((float)chartArea.method_13().method_5() - (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11()));
		ArrayList labelInfos = new ArrayList();
		int intervalCount = 0;
		bool betweenTicks = categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81();
		if (betweenTicks)
		{
			intervalCount = pointCount;
		}
		else
		{
			intervalCount = pointCount - 1;
			if (intervalCount == 0)
			{
				intervalCount = 1;
			}
		}
		float step = chartArea.method_13().method_7() / (float)intervalCount;
		float depth = step * gapWidth / (1f + gapDepth);
		ArrayList layers = new ArrayList();
		ArrayList baseEdges = new ArrayList();
		// The base layer holds one edge pair per category on the baseline, from GetRibbonEdge;
		// layers[0] is this list and layers[j+1] belongs to series j.
		for (int i = 0; i < pointCount; i++)
		{
			float x = chartArea.method_13().method_3() + step * (float)i;
			if (betweenTicks)
			{
				x += step / 2f;
			}
			PointF[] edge = ChartSeriesRenderer2.GetRibbonEdge(chartArea, x, depth, baseline, canvas);
			baseEdges.Add(edge);
		}
		layers.Add(baseEdges);
		IList seriesList = seriesCollection.method_20();
		// lastPoints[j] keeps the last present point of series j, and DrawStackedRibbonFaces draws
		// each band with that point's brush.
		DataPoint[] lastPoints = new DataPoint[seriesList.Count];
		ArrayList previousEdges = null;
		// Series are stacked in list order, and unlike the clustered ribbons no
		// __n9ddb966ab2d989ea7044e527 reordering is applied.
		for (int j = 0; j < seriesList.Count; j++)
		{
			ChartSeries currentSeries = (ChartSeries)seriesList[j];
			int seriesIndex = currentSeries.method_30();
			int position = j;
			DataPointCollection dataPoints = currentSeries.method_11();
			ArrayList edges = new ArrayList();
			if (j == 0)
			{
				previousEdges = baseEdges;
			}
			for (int k = 0; k < pointCount; k++)
			{
				int category = k;
				float x = step * (float)category;
				x = chartArea.method_13().method_3() + x;
				if (betweenTicks)
				{
					x += step / 2f;
				}
				int pointIndex = category;
				if (categoryAxis.__n7031245003a5041e8b66955c())
				{
					pointIndex = pointCount - 1 - category;
				}
				DataPoint dataPoint = dataPoints.method_1(pointIndex);
				// A gap leaves total at 0, so its edge lands on zeroY. The running total adds each
				// lower series' point at the same pointIndex and treats null points as 0, so 20
				// and 15 give 35.
				double total = 0.0;
				double absoluteSum = 0.0;
				if (dataPoint != null && !dataPoint.imethod_2())
				{
					lastPoints[j] = dataPoint;
					total = dataPoint.__na85700f27edee9e1be1fc1c1();
					for (int l = 0; l < position; l++)
					{
						DataPoint lowerPoint = ((ChartSeries)seriesList[l]).method_11().method_1(pointIndex);
						if (lowerPoint != null)
						{
							double lowerValue = lowerPoint.__na85700f27edee9e1be1fc1c1();
							total += lowerValue;
						}
					}
				}
				// absoluteSum includes every series, this one and those above it, so in percent
				// mode the top layer reaches 100.
				for (int m = 0; m < seriesList.Count; m++)
				{
					DataPoint stackPoint = ((ChartSeries)seriesList[m]).method_11().method_1(pointIndex);
					if (stackPoint != null)
					{
						double stackValue = stackPoint.__na85700f27edee9e1be1fc1c1();
						absoluteSum += Math.Abs(stackValue);
					}
				}
				float height = 0f;
				if (!percent)
				{
					// Non-percent height: 35 on a 0 to 100 axis with band height 200 gives 70.
					// Percent height first takes total × 100 / absoluteSum, so 35 out of 70
					// becomes 50 and then 100 pixels.
					height = (float)Math.Abs(total) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
				}
				else
				{
					// A zero total means a zero stacked value; a unit divisor keeps the shape
					// on the zero line and the row aligned by index.
					if (absoluteSum == 0.0)
					{
						absoluteSum = 1.0;
					}
					height = (float)Math.Abs(total) * 100f / (float)absoluteSum / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
				}
				float y;
				// A total of 0 or less goes to the negative side of zeroY, and the value axis's
				// __n7031245003a5041e8b66955c swaps which screen direction that is.
				if (!valueAxis.__n7031245003a5041e8b66955c())
				{
					if (total <= 0.0)
					{
						y = zeroY + height;
					}
					else
					{
						y = zeroY - height;
					}
				}
				else if (total <= 0.0)
				{
					y = zeroY - height;
				}
				else
				{
					y = zeroY + height;
				}
				PointF[] edge = ChartSeriesRenderer2.GetRibbonEdge(chartArea, x, depth, y, canvas);
				edges.Add(edge);
				if (dataPoint != null && !dataPoint.imethod_2())
				{
					if (!currentSeries.method_43())
					{
						PointF labelPosition = new PointF(0f, 0f);
						// previousEdges is indexed by visiting position, the same as this layer's
						// list, so the label sits halfway between this edge and the one below it
						// in the same slot.
						PointF[] previousEdge = (PointF[])previousEdges[category];
						if (chartArea.__n9ddb966ab2d989ea7044e527() >= 90 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
						{
							labelPosition.X = edge[1].X;
							labelPosition.Y = (previousEdge[1].Y + edge[1].Y) / 2f;
						}
						else
						{
							labelPosition.X = edge[0].X;
							labelPosition.Y = (previousEdge[0].Y + edge[0].Y) / 2f;
						}
						object[] labelInfo = new object[]
						{
							seriesIndex,
							pointIndex,
							labelPosition
						};
						labelInfos.Add(labelInfo);
					}
					else if (category == pointCount - 1)
					{
						// With method_43 set, one label per series is made at the last category,
						// once the whole layer exists, and only if that category's point is
						// present. It is the mean of four corners taken from the two middle slots
						// of this layer and the layer below: slots 1 and 2 for 4 points, while for
						// 5 the right slot moves to 3 so the pair brackets slot 2. Its point index
						// is 0.
						PointF[] leftEdge = (PointF[])edges[Math.Max(pointCount / 2 - 1, 0)];
						PointF[] rightEdge = (PointF[])edges[pointCount / 2];
						PointF[] previousLeftEdge = (PointF[])previousEdges[Math.Max(pointCount / 2 - 1, 0)];
						PointF[] previousRightEdge = (PointF[])previousEdges[pointCount / 2];
						if (pointCount % 2 != 0 && pointCount > 1)
						{
							rightEdge = (PointF[])edges[pointCount / 2 + 1];
							previousRightEdge = (PointF[])previousEdges[pointCount / 2 + 1];
						}
						PointF labelPosition = new PointF(0f, 0f);
						if (chartArea.__n9ddb966ab2d989ea7044e527() >= 90 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
						{
							labelPosition.X = (leftEdge[1].X + previousLeftEdge[1].X + rightEdge[1].X + previousRightEdge[1].X) / 4f;
							labelPosition.Y = (leftEdge[1].Y + previousLeftEdge[1].Y + rightEdge[1].Y + previousRightEdge[1].Y) / 4f;
						}
						else
						{
							labelPosition.X = (leftEdge[0].X + previousLeftEdge[0].X + rightEdge[0].X + previousRightEdge[0].X) / 4f;
							labelPosition.Y = (leftEdge[0].Y + previousLeftEdge[0].Y + rightEdge[0].Y + previousRightEdge[0].Y) / 4f;
						}
						object[] labelInfo = new object[]
						{
							seriesIndex,
							0,
							labelPosition
						};
						labelInfos.Add(labelInfo);
					}
				}
			}
			// This layer becomes the floor for the next series' label positions.
			previousEdges = edges;
			layers.Add(edges);
		}
		ChartSeriesRenderer2.DrawStackedRibbonFaces(canvas, chartArea, lastPoints, layers);
		BarLayout.smethod_47(canvas, chartArea, labelInfos);
	}

	/// <summary>
	/// Category-value form of DrawStackedRibbons, reached when the category axis reports
	/// SelectionMode2.Value2. Placement follows DrawClusteredBarsByDate and stacking follows
	/// DrawStackedRibbons, without a two-point check.
	/// </summary>
	internal static void DrawStackedRibbonsByCategory(IGraphicsCanvas canvas, ChartArea chartArea, float baseline, double baseValue, bool percent)
	{
		SeriesCollection seriesCollection = chartArea.method_7();
		ChartAxis valueAxis = chartArea.method_9();
		ChartAxis categoryAxis = chartArea.method_1();
		float gapWidth = chartArea.__n74f1204fa429e55c305749d9() / 100f;
		float gapDepth = chartArea.__nd8c56203ee83804a082cb51e() / 100f;
		float zeroY = ((!valueAxis.__n7031245003a5041e8b66955c()) ? ((float)(chartArea.method_13().method_5() - chartArea.method_13().method_11()) + (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11()) : ((float)chartArea.method_13().method_5() - (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11()));
		ArrayList labelInfos = new ArrayList();
		RankTier baseUnit = categoryAxis.__n02c48cb5daf7fcc504965c5f();
		int axisStart = (int)categoryAxis.__n56e1a10eef361a7de3ba7295();
		int axisEnd = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
		int intervalCount = 0;
		bool betweenTicks = categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81();
		if (betweenTicks)
		{
			intervalCount = AxisIntervalMath.smethod_32(baseUnit, axisEnd, axisStart, chartArea.__nc9921ec50396ad7d9aecf10f()) + 1;
		}
		else
		{
			intervalCount = AxisIntervalMath.smethod_32(baseUnit, axisEnd, axisStart, chartArea.__nc9921ec50396ad7d9aecf10f());
			if (intervalCount == 0)
			{
				intervalCount = 1;
			}
		}
		float step = chartArea.method_13().method_7() / (float)intervalCount;
		float depth = step * gapWidth / (1f + gapDepth);
		ArrayList categories = SeriesValueHelper.smethod_84(chartArea.method_7().method_0(), chartArea.__nc9921ec50396ad7d9aecf10f());
		int categoryCount = categories.Count;
		ArrayList layers = new ArrayList();
		ArrayList baseEdges = new ArrayList();
		// Base edges are placed by smethod_32 units so they line up with the series edges computed
		// the same way below.
		for (int i = 0; i < categoryCount; i++)
		{
			int date = int.Parse(categories[i].ToString());
			date = AxisIntervalMath.smethod_35(baseUnit, date, chartArea.__nc9921ec50396ad7d9aecf10f());
			int offsetUnits = AxisIntervalMath.smethod_32(baseUnit, date, (int)categoryAxis.__n56e1a10eef361a7de3ba7295(), chartArea.__nc9921ec50396ad7d9aecf10f());
			float offsetX = step * (float)offsetUnits;
			float x = chartArea.method_13().method_3() + offsetX;
			if (betweenTicks)
			{
				x += step / 2f;
			}
			PointF[] edge = ChartSeriesRenderer2.GetRibbonEdge(chartArea, x, depth, baseline, canvas);
			baseEdges.Add(edge);
		}
		layers.Add(baseEdges);
		IList seriesList = seriesCollection.method_20();
		DataPoint[] lastPoints = new DataPoint[seriesList.Count];
		ArrayList previousEdges = null;
		for (int j = 0; j < seriesList.Count; j++)
		{
			ChartSeries currentSeries = (ChartSeries)seriesList[j];
			int seriesIndex = currentSeries.method_30();
			int position = j;
			DataPointCollection dataPoints = currentSeries.method_11();
			ArrayList edges = new ArrayList();
			if (j == 0)
			{
				previousEdges = baseEdges;
			}
			for (int k = 0; k < categoryCount; k++)
			{
				int category = k;
				int date = int.Parse(categories[category].ToString());
				date = AxisIntervalMath.smethod_35(baseUnit, date, chartArea.__nc9921ec50396ad7d9aecf10f());
				int offsetUnits = AxisIntervalMath.smethod_32(baseUnit, date, (int)categoryAxis.__n56e1a10eef361a7de3ba7295(), chartArea.__nc9921ec50396ad7d9aecf10f());
				float offsetX = step * (float)offsetUnits;
				float x = chartArea.method_13().method_3() + offsetX;
				if (betweenTicks)
				{
					x += step / 2f;
				}
				int pointIndex = category;
				if (categoryAxis.__n7031245003a5041e8b66955c())
				{
					pointIndex = categoryCount - 1 - category;
				}
				DataPoint dataPoint = dataPoints.method_1(pointIndex);
				double total = 0.0;
				double absoluteSum = 0.0;
				if (dataPoint != null && !dataPoint.imethod_2())
				{
					lastPoints[j] = dataPoint;
					total = dataPoint.__na85700f27edee9e1be1fc1c1();
					for (int l = 0; l < position; l++)
					{
						DataPoint lowerPoint = ((ChartSeries)seriesList[l]).method_11().method_1(pointIndex);
						if (lowerPoint != null)
						{
							double lowerValue = lowerPoint.__na85700f27edee9e1be1fc1c1();
							total += lowerValue;
						}
					}
				}
				for (int m = 0; m < seriesList.Count; m++)
				{
					DataPoint stackPoint = ((ChartSeries)seriesList[m]).method_11().method_1(pointIndex);
					// Unlike the index-based loop, points for which imethod_2 returns true are
					// left out of absoluteSum here.
					if (stackPoint != null && !stackPoint.imethod_2())
					{
						double stackValue = stackPoint.__na85700f27edee9e1be1fc1c1();
						absoluteSum += Math.Abs(stackValue);
					}
				}
				float height = 0f;
				if (!percent)
				{
					height = (float)Math.Abs(total) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
				}
				else
				{
					// A zero total means a zero stacked value; a unit divisor keeps the shape
					// on the zero line and the row aligned by index.
					if (absoluteSum == 0.0)
					{
						absoluteSum = 1.0;
					}
					height = (float)Math.Abs(total) * 100f / (float)absoluteSum / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chartArea.method_13().method_11();
				}
				float y;
				if (!valueAxis.__n7031245003a5041e8b66955c())
				{
					if (total <= 0.0)
					{
						y = zeroY + height;
					}
					else
					{
						y = zeroY - height;
					}
				}
				else if (total <= 0.0)
				{
					y = zeroY - height;
				}
				else
				{
					y = zeroY + height;
				}
				PointF[] edge = ChartSeriesRenderer2.GetRibbonEdge(chartArea, x, depth, y, canvas);
				edges.Add(edge);
				if (dataPoint != null && !dataPoint.imethod_2())
				{
					if (!currentSeries.method_43())
					{
						PointF labelPosition = new PointF(0f, 0f);
						PointF[] previousEdge = (PointF[])previousEdges[category];
						if (chartArea.__n9ddb966ab2d989ea7044e527() >= 90 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
						{
							labelPosition.X = edge[1].X;
							labelPosition.Y = (previousEdge[1].Y + edge[1].Y) / 2f;
						}
						else
						{
							labelPosition.X = edge[0].X;
							labelPosition.Y = (previousEdge[0].Y + edge[0].Y) / 2f;
						}
						object[] labelInfo = new object[]
						{
							seriesIndex,
							pointIndex,
							labelPosition
						};
						labelInfos.Add(labelInfo);
					}
					else if (k == categoryCount - 1)
					{
						PointF[] leftEdge = (PointF[])edges[Math.Max(categoryCount / 2 - 1, 0)];
						PointF[] rightEdge = (PointF[])edges[categoryCount / 2];
						PointF[] previousLeftEdge = (PointF[])previousEdges[Math.Max(categoryCount / 2 - 1, 0)];
						PointF[] previousRightEdge = (PointF[])previousEdges[categoryCount / 2];
						if (categoryCount % 2 != 0 && categoryCount > 1)
						{
							rightEdge = (PointF[])edges[categoryCount / 2 + 1];
							previousRightEdge = (PointF[])previousEdges[categoryCount / 2 + 1];
						}
						PointF labelPosition = new PointF(0f, 0f);
						if (chartArea.__n9ddb966ab2d989ea7044e527() >= 90 && chartArea.__n9ddb966ab2d989ea7044e527() < 270)
						{
							labelPosition.X = (leftEdge[1].X + previousLeftEdge[1].X + rightEdge[1].X + previousRightEdge[1].X) / 4f;
							labelPosition.Y = (leftEdge[1].Y + previousLeftEdge[1].Y + rightEdge[1].Y + previousRightEdge[1].Y) / 4f;
						}
						else
						{
							labelPosition.X = (leftEdge[0].X + previousLeftEdge[0].X + rightEdge[0].X + previousRightEdge[0].X) / 4f;
							labelPosition.Y = (leftEdge[0].Y + previousLeftEdge[0].Y + rightEdge[0].Y + previousRightEdge[0].Y) / 4f;
						}
						object[] labelInfo = new object[]
						{
							seriesIndex,
							0,
							labelPosition
						};
						labelInfos.Add(labelInfo);
					}
				}
			}
			previousEdges = edges;
			layers.Add(edges);
		}
		ChartSeriesRenderer2.DrawStackedRibbonFaces(canvas, chartArea, lastPoints, layers);
		BarLayout.smethod_47(canvas, chartArea, labelInfos);
	}

	/// <summary>
	/// Draws one series' ribbon from the bottom and top edge pairs built by DrawClusteredBars.
	/// Nulls are removed first. Fewer than two pairs (four edges), or no present point, draws
	/// nothing. The edges are unpacked into four point rows. Each neighbouring pair of categories
	/// then becomes one segment, or two when the bottom and top rows cross between them.
	/// DrawRibbonTop draws the front or back face last.
	/// </summary>
	private static void DrawRibbon(IGraphicsCanvas canvas, ChartArea chartArea, DataPoint dataPoint, IList edges)
	{
		ArrayList pairedEdges = new ArrayList();
		foreach (object edge in edges)
		{
			if (edge != null)
			{
				pairedEdges.Add(edge);
			}
		}
		edges = pairedEdges;
		if (edges.Count < 4 || dataPoint == null)
		{
			return;
		}
		// Edges alternate bottom then top, so six edges give three categories; entry 0 of each
		// edge feeds the first-entry rows and entry 1 the second-entry rows.
		int count = edges.Count / 2;
		PointF[] bottomNear = new PointF[count];
		PointF[] bottomFar = new PointF[count];
		PointF[] topNear = new PointF[count];
		PointF[] topFar = new PointF[count];
		for (int i = 0; i < edges.Count; i += 2)
		{
			PointF[] bottomEdge = (PointF[])edges[i];
			PointF[] topEdge = (PointF[])edges[i + 1];
			bottomNear[i / 2] = bottomEdge[0];
			bottomFar[i / 2] = bottomEdge[1];
			topNear[i / 2] = topEdge[0];
			topFar[i / 2] = topEdge[1];
		}
		// When both the first-entry rows and the second-entry rows of bottom and top cross inside
		// the interval, the segment is split at the crossings into two halves. If only the
		// first-entry rows cross, this interval is not drawn. corners[0..3] form the bottom quad
		// and corners[4..7] the top quad, each ordered previous-first, current-first,
		// current-second, previous-second.
		for (int j = 1; j < count; j++)
		{
			PointF[] corners = new PointF[8];
			PointF nearCrossing;
			if (ChartSeriesRenderer2.TryGetIntersection(bottomNear[j - 1], bottomNear[j], topNear[j - 1], topNear[j], out nearCrossing))
			{
				PointF farCrossing;
				if (ChartSeriesRenderer2.TryGetIntersection(bottomFar[j - 1], bottomFar[j], topFar[j - 1], topFar[j], out farCrossing))
				{
					corners[0] = bottomNear[j - 1];
					corners[1] = nearCrossing;
					corners[2] = farCrossing;
					corners[3] = bottomFar[j - 1];
					corners[4] = topNear[j - 1];
					corners[5] = nearCrossing;
					corners[6] = farCrossing;
					corners[7] = topFar[j - 1];
					ChartSeriesRenderer2.DrawRibbonSegment(canvas, chartArea, dataPoint, corners);
					corners[0] = nearCrossing;
					corners[1] = bottomNear[j];
					corners[2] = bottomFar[j];
					corners[3] = farCrossing;
					corners[4] = nearCrossing;
					corners[5] = topNear[j];
					corners[6] = topFar[j];
					corners[7] = farCrossing;
					ChartSeriesRenderer2.DrawRibbonSegment(canvas, chartArea, dataPoint, corners);
				}
			}
			else
			{
				corners[0] = bottomNear[j - 1];
				corners[1] = bottomNear[j];
				corners[2] = bottomFar[j];
				corners[3] = bottomFar[j - 1];
				corners[4] = topNear[j - 1];
				corners[5] = topNear[j];
				corners[6] = topFar[j];
				corners[7] = topFar[j - 1];
				ChartSeriesRenderer2.DrawRibbonSegment(canvas, chartArea, dataPoint, corners);
			}
		}
		// The face is drawn after every segment, so it covers the segment quads where they
		// overlap.
		ChartSeriesRenderer2.DrawRibbonTop(canvas, chartArea, dataPoint, bottomNear, bottomFar, topNear, topFar);
	}

	/// <summary>
	/// Intersects the two lines through the given segments in slope-intercept form and returns true
	/// only when the crossing's x lies strictly between the start and end x of both segments, with
	/// both running in the same direction. Vertical or parallel lines return false with (0, 0). On
	/// a false result after the range test, intersection still holds the computed point.
	/// </summary>
	private static bool TryGetIntersection(PointF firstStart, PointF firstEnd, PointF secondStart, PointF secondEnd, out PointF intersection)
	{
		intersection = new PointF(0f, 0f);
		if (firstStart.X == firstEnd.X || secondStart.X == secondEnd.X)
		{
			return false;
		}
		float firstSlope = (firstStart.Y - firstEnd.Y) / (firstStart.X - firstEnd.X);
		float firstOffset = firstStart.Y - firstSlope * firstStart.X;
		float secondSlope = (secondStart.Y - secondEnd.Y) / (secondStart.X - secondEnd.X);
		float secondOffset = secondStart.Y - secondSlope * secondStart.X;
		if (firstSlope == secondSlope)
		{
			return false;
		}
		// Example: (0,0)-(10,10) and (0,10)-(10,0) have slopes 1 and -1 and offsets 0 and 10, so x
		// = 10/2 = 5 and y = 5, inside both ranges, and the result is true.
		intersection.X = (secondOffset - firstOffset) / (firstSlope - secondSlope);
		intersection.Y = firstSlope * intersection.X + firstOffset;
		return (firstStart.X < intersection.X && firstEnd.X > intersection.X && secondStart.X < intersection.X && secondEnd.X > intersection.X) || (firstStart.X > intersection.X && firstEnd.X < intersection.X && secondStart.X > intersection.X && secondEnd.X < intersection.X);
	}

	private static void DrawRibbonSegment(IGraphicsCanvas canvas, ChartArea chartArea, DataPoint dataPoint, PointF[] corners)
	{
		BrushFactory brush = dataPoint.method_4();
		// Screen y grows downward, so a larger corner-y sum means the first quad lies lower on
		// screen. The order of the two quads comes from this and
		// chartArea.__n5668df047f31638b7bcb1bb2: a positive value draws the lower quad first, zero
		// or negative draws the upper one first. The quad drawn later covers the earlier one where
		// they overlap.
		bool firstIsLower = corners[0].Y + corners[1].Y + corners[2].Y + corners[3].Y > corners[4].Y + corners[5].Y + corners[6].Y + corners[7].Y;
		if (chartArea.__n5668df047f31638b7bcb1bb2() > 0)
		{
			if (firstIsLower)
			{
				GraphicsPath firstPath = new GraphicsPath();
				firstPath.AddPolygon(new PointF[]
				{
					corners[0],
					corners[1],
					corners[2],
					corners[3]
				});
				brush.method_12(firstPath, 0.6666667f);
				dataPoint.method_5().method_17(firstPath);
				GraphicsPath secondPath = new GraphicsPath();
				secondPath.AddPolygon(new PointF[]
				{
					corners[4],
					corners[5],
					corners[6],
					corners[7]
				});
				brush.method_12(secondPath, 0.6666667f);
				dataPoint.method_5().method_17(secondPath);
			}
			else
			{
				GraphicsPath secondPath = new GraphicsPath();
				secondPath.AddPolygon(new PointF[]
				{
					corners[4],
					corners[5],
					corners[6],
					corners[7]
				});
				brush.method_12(secondPath, 0.6666667f);
				dataPoint.method_5().method_17(secondPath);
				GraphicsPath firstPath = new GraphicsPath();
				firstPath.AddPolygon(new PointF[]
				{
					corners[0],
					corners[1],
					corners[2],
					corners[3]
				});
				brush.method_12(firstPath, 0.6666667f);
				dataPoint.method_5().method_17(firstPath);
			}
		}
		else if (!firstIsLower)
		{
			GraphicsPath firstPath = new GraphicsPath();
			firstPath.AddPolygon(new PointF[]
			{
				corners[0],
				corners[1],
				corners[2],
				corners[3]
			});
			brush.method_12(firstPath, 0.6666667f);
			dataPoint.method_5().method_17(firstPath);
			GraphicsPath secondPath = new GraphicsPath();
			secondPath.AddPolygon(new PointF[]
			{
				corners[4],
				corners[5],
				corners[6],
				corners[7]
			});
			brush.method_12(secondPath, 0.6666667f);
			dataPoint.method_5().method_17(secondPath);
		}
		else
		{
			GraphicsPath secondPath = new GraphicsPath();
			secondPath.AddPolygon(new PointF[]
			{
				corners[4],
				corners[5],
				corners[6],
				corners[7]
			});
			brush.method_12(secondPath, 0.6666667f);
			dataPoint.method_5().method_17(secondPath);
			GraphicsPath firstPath = new GraphicsPath();
			firstPath.AddPolygon(new PointF[]
			{
				corners[0],
				corners[1],
				corners[2],
				corners[3]
			});
			brush.method_12(firstPath, 0.6666667f);
			dataPoint.method_5().method_17(firstPath);
		}
		// This condition holds for every value up to 360 and fails only above it. The side quad
		// joins corners 1, 2, 6 and 5, the current-category edge of both quads, and goes to
		// method_12 with 0.5 instead of 0.6666667.
		if (chartArea.__n9ddb966ab2d989ea7044e527() <= 90 || chartArea.__n9ddb966ab2d989ea7044e527() == 360 || (chartArea.__n9ddb966ab2d989ea7044e527() > 90 && chartArea.__n9ddb966ab2d989ea7044e527() <= 180) || (chartArea.__n9ddb966ab2d989ea7044e527() > 180 && chartArea.__n9ddb966ab2d989ea7044e527() <= 270) || (chartArea.__n9ddb966ab2d989ea7044e527() > 270 && chartArea.__n9ddb966ab2d989ea7044e527() < 360))
		{
			GraphicsPath sidePath = new GraphicsPath();
			sidePath.AddPolygon(new PointF[]
			{
				corners[1],
				corners[2],
				corners[6],
				corners[5]
			});
			brush.method_12(sidePath, 0.5f);
			dataPoint.method_5().method_17(sidePath);
		}
	}

	/// <summary>
	/// Fills the ribbon's face across all categories with method_11. It uses the second-entry rows
	/// when __n9ddb966ab2d989ea7044e527 is in (90, 270], and the first-entry rows for values up to
	/// 90, in (270, 360) or exactly 360. Values above 360 draw nothing. Each polygon runs forward
	/// along the bottom row and back along the top row.
	/// </summary>
	private static void DrawRibbonTop(IGraphicsCanvas canvas, ChartArea chartArea, DataPoint dataPoint, PointF[] bottomNear, PointF[] bottomFar, PointF[] topNear, PointF[] topFar)
	{
		BrushFactory brush = dataPoint.method_4();
		if (chartArea.__n9ddb966ab2d989ea7044e527() > 90 && chartArea.__n9ddb966ab2d989ea7044e527() != 360 && (chartArea.__n9ddb966ab2d989ea7044e527() <= 270 || chartArea.__n9ddb966ab2d989ea7044e527() >= 360))
		{
			if ((chartArea.__n9ddb966ab2d989ea7044e527() > 90 && chartArea.__n9ddb966ab2d989ea7044e527() <= 180) || (chartArea.__n9ddb966ab2d989ea7044e527() > 180 && chartArea.__n9ddb966ab2d989ea7044e527() <= 270))
			{
				PointF[] farPolygon = new PointF[bottomFar.Length * 2];
				for (int i = 0; i < bottomFar.Length; i++)
				{
					farPolygon[i] = bottomFar[i];
					farPolygon[farPolygon.Length - 1 - i] = topFar[i];
				}
				GraphicsPath farPath = new GraphicsPath();
				farPath.AddPolygon(farPolygon);
				brush.method_11(farPath);
				dataPoint.method_5().method_17(farPath);
			}
			return;
		}
		PointF[] nearPolygon = new PointF[bottomNear.Length * 2];
		for (int j = 0; j < bottomNear.Length; j++)
		{
			nearPolygon[j] = bottomNear[j];
			nearPolygon[nearPolygon.Length - 1 - j] = topNear[j];
		}
		GraphicsPath nearPath = new GraphicsPath();
		nearPath.AddPolygon(nearPolygon);
		brush.method_11(nearPath);
		dataPoint.method_5().method_17(nearPath);
	}

	/// <summary>
	/// Returns two corner points for an edge at x and height y. BarLayout.smethod_49 is asked for a
	/// box of width twice the distance from x to method_13().method_13(), using corners 0 and 3
	/// when x is at or left of that centre, and 1 and 2 when it is right of it. A centre of 300 and
	/// x of 250 give width 100 and corners 0 and 3. depth is passed on unchanged.
	/// </summary>
	private static PointF[] GetRibbonEdge(ChartArea chartArea, float x, float depth, float y, IGraphicsCanvas canvas)
	{
		PointF[] edge = new PointF[2];
		float width;
		float center = chartArea.method_13().method_13();
		if (x <= center)
		{
			width = 2f * (center - x);
			edge[0] = BarLayout.smethod_49(chartArea, y, width, depth, 0);
			edge[1] = BarLayout.smethod_49(chartArea, y, width, depth, 3);
		}
		else
		{
			width = 2f * (x - center);
			edge[0] = BarLayout.smethod_49(chartArea, y, width, depth, 1);
			edge[1] = BarLayout.smethod_49(chartArea, y, width, depth, 2);
		}
		return edge;
	}

	/// <summary>
	/// Fills a stacked ribbon from layers of edge pairs, where layers[0] is the base and each later
	/// layer belongs to the series whose last present point is lastPoints[index - 1]. Three passes
	/// run in order: top-against-base faces per interval, one end side per band, then the main face
	/// of each band. Later passes cover earlier ones. Fewer than two layers draws nothing.
	/// </summary>
	private static void DrawStackedRibbonFaces(IGraphicsCanvas canvas, ChartArea chartArea, DataPoint[] lastPoints, IList layers)
	{
		if (layers.Count < 2)
		{
			return;
		}
		IList baseLayer = (IList)layers[0];
		IList topLayer = (IList)layers[layers.Count - 1];
		for (int i = 1; i < baseLayer.Count; i++)
		{
			// This pass compares only the top layer with the base, and only when
			// chartArea.__n5668df047f31638b7bcb1bb2 is 0 or more. With the value axis's
			// __n7031245003a5041e8b66955c false, an interval where the top lies above the base at
			// both ends gets a quad spanning both edge entries of the top layer. With it true, an
			// interval whose first-entry rows cross is drawn as two quads meeting at the crossing.
			if (chartArea.__n5668df047f31638b7bcb1bb2() >= 0)
			{
				int topIndex = layers.Count - 1;
				DataPoint dataPoint = lastPoints[topIndex - 1];
				BrushFactory brush = dataPoint.method_4();
				PointF[] crossing;
				bool crosses = ChartSeriesRenderer2.TryGetCrossing(topLayer, baseLayer, i, out crossing);
				if (!chartArea.method_9().__n7031245003a5041e8b66955c())
				{
					if (ChartSeriesRenderer2.IsAbove(topLayer, baseLayer, i))
					{
						IList topEdges = (IList)layers[topIndex];
						PointF[] polygon = new PointF[4];
						PointF[] edge = (PointF[])topEdges[i - 1];
						polygon[0] = edge[0];
						polygon[1] = edge[1];
						edge = (PointF[])topEdges[i];
						polygon[2] = edge[1];
						polygon[3] = edge[0];
						GraphicsPath path = new GraphicsPath();
						path.AddPolygon(polygon);
						brush.method_12(path, 0.6666667f);
						dataPoint.method_5().method_17(path);
					}
				}
				else if (crosses)
				{
					IList topEdges = (IList)layers[topIndex];
					PointF[] polygon = new PointF[4];
					PointF[] topEdge = (PointF[])topEdges[i - 1];
					// Each half uses the base edge when the crossing is at or below the top edge
					// on screen, and the top edge otherwise.
					if (crossing[0].Y >= topEdge[0].Y)
					{
						PointF[] baseEdge = (PointF[])baseLayer[i - 1];
						polygon[0] = baseEdge[0];
						polygon[1] = baseEdge[1];
						polygon[2] = crossing[1];
						polygon[3] = crossing[0];
						GraphicsPath path = new GraphicsPath();
						path.AddPolygon(polygon);
						brush.method_12(path, 0.6666667f);
						dataPoint.method_5().method_17(path);
					}
					else
					{
						polygon[0] = topEdge[0];
						polygon[1] = topEdge[1];
						polygon[2] = crossing[1];
						polygon[3] = crossing[0];
						GraphicsPath path = new GraphicsPath();
						path.AddPolygon(polygon);
						brush.method_12(path, 0.6666667f);
						dataPoint.method_5().method_17(path);
					}
					topEdge = (PointF[])topEdges[i];
					if (crossing[0].Y >= topEdge[0].Y)
					{
						PointF[] baseEdge = (PointF[])baseLayer[i];
						polygon[0] = baseEdge[0];
						polygon[1] = baseEdge[1];
						polygon[2] = crossing[1];
						polygon[3] = crossing[0];
						GraphicsPath path = new GraphicsPath();
						path.AddPolygon(polygon);
						brush.method_12(path, 0.6666667f);
						dataPoint.method_5().method_17(path);
					}
					else
					{
						polygon[0] = topEdge[0];
						polygon[1] = topEdge[1];
						polygon[2] = crossing[1];
						polygon[3] = crossing[0];
						GraphicsPath path = new GraphicsPath();
						path.AddPolygon(polygon);
						brush.method_12(path, 0.6666667f);
						dataPoint.method_5().method_17(path);
					}
				}
			}
		}
		// Side faces: each band between layers j-1 and j gets one quad at its end, coloured by
		// that band's series.
		for (int j = 1; j < layers.Count; j++)
		{
			DataPoint dataPoint = lastPoints[j - 1];
			BrushFactory brush = dataPoint.method_4();
			IList lowerLayer = (IList)layers[j - 1];
			IList upperLayer = (IList)layers[j];
			PointF[] lowerEdge;
			PointF[] upperEdge;
			// Side faces use the last category's edges when __n9ddb966ab2d989ea7044e527 is 180 or
			// less, and the first category's otherwise, joining the lower and upper edges into a
			// quad passed with 0.5.
			if (chartArea.__n9ddb966ab2d989ea7044e527() <= 180)
			{
				lowerEdge = (PointF[])lowerLayer[lowerLayer.Count - 1];
				upperEdge = (PointF[])upperLayer[upperLayer.Count - 1];
			}
			else
			{
				lowerEdge = (PointF[])lowerLayer[0];
				upperEdge = (PointF[])upperLayer[0];
			}
			GraphicsPath sidePath = new GraphicsPath();
			sidePath.AddPolygon(new PointF[]
			{
				lowerEdge[0],
				lowerEdge[1],
				upperEdge[1],
				upperEdge[0]
			});
			brush.method_12(sidePath, 0.5f);
			dataPoint.method_5().method_17(sidePath);
		}
		for (int k = 1; k < layers.Count; k++)
		{
			DataPoint dataPoint = lastPoints[k - 1];
			BrushFactory brush = dataPoint.method_4();
			IList lowerLayer = (IList)layers[k - 1];
			IList upperLayer = (IList)layers[k];
			// The polygon length is twice the upper layer's count, and both layers are read by the
			// lower layer's count, so every layer must hold the same number of edges.
			int length = upperLayer.Count * 2;
			PointF[] polygon = new PointF[length];
			for (int l = 0; l < lowerLayer.Count; l++)
			{
				PointF[] lowerEdge = (PointF[])lowerLayer[l];
				PointF[] upperEdge = (PointF[])upperLayer[l];
				// Face points come from the second edge entry for (90, 270] and above 360, and
				// from the first otherwise, matching DrawRibbonTop. The lower layer runs forward
				// and the upper layer backward.
				if (chartArea.__n9ddb966ab2d989ea7044e527() > 90 && chartArea.__n9ddb966ab2d989ea7044e527() != 360 && (chartArea.__n9ddb966ab2d989ea7044e527() <= 270 || chartArea.__n9ddb966ab2d989ea7044e527() >= 360))
				{
					polygon[l] = lowerEdge[1];
					polygon[length - l - 1] = upperEdge[1];
				}
				else
				{
					polygon[l] = lowerEdge[0];
					polygon[length - l - 1] = upperEdge[0];
				}
			}
			GraphicsPath facePath = new GraphicsPath();
			facePath.AddPolygon(polygon);
			brush.method_11(facePath);
			dataPoint.method_5().method_17(facePath);
		}
	}

	/// <summary>
	/// True when the upper layer's first-entry point has the smaller y, so it sits higher on
	/// screen, at both ends of the interval ending at index; index must be at least 1.
	/// </summary>
	private static bool IsAbove(IList upperLayer, IList lowerLayer, int index)
	{
		PointF upperPrevious = ((PointF[])upperLayer[index - 1])[0];
		PointF upperCurrent = ((PointF[])upperLayer[index])[0];
		PointF lowerPrevious = ((PointF[])lowerLayer[index - 1])[0];
		PointF lowerCurrent = ((PointF[])lowerLayer[index])[0];
		return upperPrevious.Y < lowerPrevious.Y && upperCurrent.Y < lowerCurrent.Y;
	}

	/// <summary>
	/// Intersects the interval from index-1 to index of both layers twice, once on the first edge
	/// entries and once on the second, and returns both points. Only the first test decides the
	/// result; the second point is stored whatever its own test said.
	/// </summary>
	private static bool TryGetCrossing(IList upperLayer, IList lowerLayer, int index, out PointF[] crossing)
	{
		PointF upperPrevious = ((PointF[])upperLayer[index - 1])[0];
		PointF upperCurrent = ((PointF[])upperLayer[index])[0];
		PointF lowerPrevious = ((PointF[])lowerLayer[index - 1])[0];
		PointF lowerCurrent = ((PointF[])lowerLayer[index])[0];
		PointF nearCrossing;
		bool result = ChartSeriesRenderer2.TryGetIntersection(upperPrevious, upperCurrent, lowerPrevious, lowerCurrent, out nearCrossing);
		PointF farUpperPrevious = ((PointF[])upperLayer[index - 1])[1];
		upperCurrent = ((PointF[])upperLayer[index])[1];
		lowerPrevious = ((PointF[])lowerLayer[index - 1])[1];
		lowerCurrent = ((PointF[])lowerLayer[index])[1];
		PointF farCrossing;
		ChartSeriesRenderer2.TryGetIntersection(farUpperPrevious, upperCurrent, lowerPrevious, lowerCurrent, out farCrossing);
		crossing = new PointF[2];
		crossing[0] = nearCrossing;
		crossing[1] = farCrossing;
		return result;
	}
}
