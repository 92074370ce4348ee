internal partial struct ChartLayout2
{
	/// <summary>
	/// Positions the points of one series in a percent-stacked layout inside bounds. Along the way
	/// it draws that series' line and drop lines, vertical lines between the highest and lowest
	/// series at each category, and rectangles between the first and last series. It returns label
	/// entries, each an object[4] of group index, point index, location and category axis. When the
	/// category axis reports SelectionMode2.Value2, the work goes to ComputeDateSeriesPoints.
	/// </summary>
	internal static System.Collections.ArrayList ComputeSeriesPoints(IGraphicsCanvas canvas, ChartSeries2 series, System.Drawing.Rectangle bounds, float baseline, int pointCount)
	{
		ChartModel chart = series.GetChart();
		// The same two kinds are passed to method_22 and method_24, so the stack list and each
		// series' stack index are computed over the same set of series.
		ChartKind[] kinds = new ChartKind[2]
		{
			ChartKind.const_39,
			ChartKind.const_42
		};
		// The visibility state picks the axis pair: Value0 uses method_9 and method_1, and every
		// other state uses method_10 and method_2.
		AccessLevel state = series.GetVisibilityState();
		Axis valueAxis;
		Axis categoryAxis;
		if (state == AccessLevel.Value0)
		{
			valueAxis = chart.method_9();
			categoryAxis = chart.method_1();
		}
		else
		{
			valueAxis = chart.method_10();
			categoryAxis = chart.method_2();
		}
		if (categoryAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
		{
			return ChartLayout2.ComputeDateSeriesPoints(canvas, series, bounds, baseline);
		}
		// zeroY lies the fraction A/(A-B) of the height below the top, or above the bottom when
		// the value axis flag __n7031245003a5041e8b66955c is set. Here A is
		// __nd3d27c4a5258b3c1648283f7 and B is __n56e1a10eef361a7de3ba7295. Example: A 100 and B
		// -100 give 0.5, the middle; A 100 and B 0 give 1, the bottom (the top with the flag).
		// Every point and error bar is placed relative to zeroY.
		float zeroY = 0f;
		if (!valueAxis.__n7031245003a5041e8b66955c())
		{
			zeroY = bounds.Y + (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * bounds.Height;
		}
		else
		{
			zeroY = bounds.Bottom - (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * bounds.Height;
		}
		SeriesCollection2 seriesCollection = chart.method_7();
		int seriesCount = seriesCollection.Count;
		// The series' gap percentage as a fraction: 150 gives 1.5, which later makes the
		// rectangles step / 2.5 wide.
		float gapRatio = (float)series.__n3881cb4abec8244bb9f1f261() / 100f;
		bool showDropLines = series.__n1c9be2ad2374a9c64c0c951e();
		LegendFontSource dropLineFormat = series.GetCategoryAxis();
		LegendFontSource highLowLineFormat = series.GetValueAxis();
		BackgroundInfo frameBackground = series.GetFrame();
		BackgroundInfo plotAreaBackground = series.GetPlotArea();
		System.Collections.ArrayList labelPoints = new System.Collections.ArrayList();
		int intervals = 0;
		// With bool_14 set on the category axis, the category count comes from that axis' own
		// __nd3d27c4a5258b3c1648283f7 value instead of pointCount.
		int categoryCount = pointCount;
		if (categoryAxis.bool_14)
		{
			categoryCount = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
		}
		// Without either flag, n categories span n-1 intervals, at least 1 so a single category
		// does not divide by zero. With either flag, each category gets a whole interval and its
		// point is shifted half a step to the middle. Example: width 400 and 5 categories give
		// step 100 in the first case and 80 in the second.
		if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
		{
			intervals = categoryCount - 1;
			if (intervals == 0)
			{
				intervals = 1;
			}
		}
		else
		{
			intervals = categoryCount;
		}
		double step = (double)bounds.Width / (double)intervals;
		System.Collections.ArrayList seriesPoints = new System.Collections.ArrayList();
		System.Collections.ArrayList ownPoints = new System.Collections.ArrayList();
		// Only series from this filtered list are stacked and summed. The loop skips all but the
		// target series when chart.method_34() is true, and also unless the target enables
		// __n23babd11e932617e38103663 or __ndb2a47a4184e4a96613dc187. Those are the flags that
		// turn on the rectangles and vertical lines drawn after the loop.
		System.Collections.IList stackedSeries = seriesCollection.method_22(state, kinds);
		for (int i = 0; i < stackedSeries.Count; i++)
		{
			ChartSeries2 current = (ChartSeries2)stackedSeries[i];
			if ((!chart.method_34() || current.Equals(series)) && (series.__n23babd11e932617e38103663() || series.__ndb2a47a4184e4a96613dc187() || current.Equals(series)))
			{
				int stackIndex = seriesCollection.method_24(current, state, kinds);
				int groupIndex = current.GetGroupIndex();
				// Each non-null point disposes the previous pen and makes a new one from its
				// method_5. The pen left after the loop therefore comes from the last non-null
				// point and is the one that draws the line.
				System.Drawing.Pen pen = null;
				System.Collections.ArrayList points = new System.Collections.ArrayList();
				PointCollection dataPoints = current.GetPoints();
				// Every index adds exactly one entry to points, a PointF or null, so index n of
				// each list in seriesPoints refers to the same category.
				for (int j = 0; j < pointCount; j++)
				{
					DataPoint2 dataPoint = dataPoints.method_1(j);
					if (dataPoint != null)
					{
						if (pen != null)
						{
							pen.Dispose();
						}
						pen = LineRenderer.smethod_5(dataPoint.method_5());
						// The offset adds one pixel: step 100 and j 2 give 201, before the
						// half-step shift and the mirroring below.
						double x = (float)step * j + 1f;
						if (categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chart.__n0af72d3f56f39a01b652fd81())
						{
							x += (float)(step / 2.0);
						}
						// With the category axis flag set, the offset is measured from the right
						// edge, mirroring the order of categories.
						if (categoryAxis.__n7031245003a5041e8b66955c())
						{
							x = bounds.X + bounds.Width - x;
						}
						else
						{
							x = bounds.X + x;
						}
						double value = dataPoint.__na85700f27edee9e1be1fc1c1();
						double stackedValue = value;
						double absoluteTotal = 0.0;
						// Positive values stack only on positive values among the first stackIndex
						// series of stackedSeries, and negative values only on non-positive ones,
						// so each sign grows away from zeroY separately. Example: values 10, -5
						// and 20 below and value 30 give 60; value -8 gives -13.
						if (value >= 0.0)
						{
							for (int k = 0; k < stackIndex; k++)
							{
								DataPoint2 below = ((ChartSeries2)stackedSeries[k]).GetPoints().method_1(j);
								if (below != null)
								{
									double belowValue = below.__na85700f27edee9e1be1fc1c1();
									if (belowValue > 0.0)
									{
										stackedValue += belowValue;
									}
								}
							}
						}
						else
						{
							for (int l = 0; l < stackIndex; l++)
							{
								DataPoint2 below = ((ChartSeries2)stackedSeries[l]).GetPoints().method_1(j);
								if (below != null)
								{
									double belowValue = below.__na85700f27edee9e1be1fc1c1();
									if (belowValue <= 0.0)
									{
										stackedValue += belowValue;
									}
								}
							}
						}
						// The total of absolute values covers every series in stackedSeries at
						// this index, including ones the filter above does not draw.
						for (int m = 0; m < stackedSeries.Count; m++)
						{
							DataPoint2 other = ((ChartSeries2)stackedSeries[m]).GetPoints().method_1(j);
							if (other != null)
							{
								double otherValue = other.__na85700f27edee9e1be1fc1c1();
								absoluteTotal += System.Math.Abs(otherValue);
							}
						}
						// y is the stacked value's percentage of the total, scaled by the axis
						// span to pixels. Example: values 30, 50 and 20 give 100 for a series with
						// stackIndex 2; with a span of 100 and height 300, y is 300. A zero total
						// leaves y at 0, so the point sits on zeroY.
						float y = 0f;
						if (absoluteTotal != 0.0)
						{
							y = (float)System.Math.Abs(stackedValue) * 100f / (float)absoluteTotal / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * bounds.Height;
						}
						// Error bars come from the target series even while another series is
						// processed; method_0 is called only for the target series and for points
						// where imethod_2 is false.
						ErrorBar errorBar = series.GetErrorBarsPrimary();
						if (errorBar != null && errorBar.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2)
						{
							System.Drawing.PointF anchor = new System.Drawing.PointF((float)x, zeroY);
							double firstAmount = 0.0;
							double secondAmount = 0.0;
							float firstHeight = 0f;
							float secondHeight = 0f;
							if (errorBar != null && !dataPoint.imethod_2())
							{
								// Value0 reads per-point amounts from two lists at index j, using
								// 0 past their end. Value1 uses one fixed amount for both sides,
								// and Value2 takes that amount as a percentage of the point's
								// absolute value.
								switch (errorBar.__n15afb8c282ceb822a70985bd())
								{
								case NodeKind3.Value0:
									firstAmount = ((errorBar.__n2766e60a59bd7d5e6080c40e().Count <= j) ? 0.0 : errorBar.method_3(errorBar.__n2766e60a59bd7d5e6080c40e()[j]));
									secondAmount = ((errorBar.__nb5eaf72f420fd39c5074ef2c().Count <= j) ? 0.0 : errorBar.method_3(errorBar.__nb5eaf72f420fd39c5074ef2c()[j]));
									break;
								case NodeKind3.Value1:
									firstAmount = errorBar.__nfe1efa6701e9c6ed86da6152();
									secondAmount = firstAmount;
									break;
								case NodeKind3.Value2:
									firstAmount = errorBar.__nfe1efa6701e9c6ed86da6152() * System.Math.Abs(value) / 100.0;
									secondAmount = firstAmount;
									break;
								}
								// The amounts get the same percent-of-total and axis-span scaling
								// as y, so the bar heights match the point's scale; a zero total
								// makes them 0.
								secondAmount = (absoluteTotal != 0.0) ? secondAmount * 100.0 / absoluteTotal : 0.0;
								firstAmount = (absoluteTotal != 0.0) ? firstAmount * 100.0 / absoluteTotal : 0.0;
								firstHeight = (float)firstAmount / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * bounds.Height;
								secondHeight = (float)secondAmount / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * bounds.Height;
								// The anchor moves from zeroY by y in the same direction the point
								// itself moves below.
								if (!valueAxis.__n7031245003a5041e8b66955c())
								{
									if (value < 0.0)
									{
										anchor.Y += y;
									}
									else
									{
										anchor.Y -= y;
									}
								}
								else if (value < 0.0)
								{
									anchor.Y -= y;
								}
								else
								{
									anchor.Y += y;
								}
							}
							if (current.Equals(series) && !dataPoint.imethod_2())
							{
								errorBar.method_0(anchor, firstHeight, secondHeight);
							}
						}
						// Without the value axis flag, negative values go below zeroY and others
						// above it, since System.Drawing Y grows downward; the flag swaps both
						// directions.
						if (!valueAxis.__n7031245003a5041e8b66955c())
						{
							if (value < 0.0)
							{
								y = zeroY + y;
							}
							else
							{
								y = zeroY - y;
							}
						}
						else if (value < 0.0)
						{
							y = zeroY - y;
						}
						else
						{
							y = zeroY + y;
						}
						System.Drawing.PointF location = new System.Drawing.PointF((float)x, y);
						points.Add(location);
						// Only the target series draws drop lines, fills ownPoints and yields
						// label entries; points where imethod_2 is true still get a position but
						// no label.
						if (current.Equals(series))
						{
							if (showDropLines)
							{
								// The drop line runs vertically from the point to the caller's
								// baseline, using the format from GetCategoryAxis.
								LineRenderer.smethod_0(canvas, (float)x, y, (float)x, baseline, dropLineFormat);
							}
							ownPoints.Add(location);
							if (!dataPoint.imethod_2())
							{
								labelPoints.Add(new object[4]
								{
									groupIndex,
									j,
									location,
									categoryAxis
								});
							}
						}
					}
					else
					{
						points.Add(null);
						if (current.Equals(series))
						{
							ownPoints.Add(null);
						}
					}
				}
				// If the series had no non-null points, the line pen comes from GetPrimaryAxis
				// instead.
				if (current.Equals(series))
				{
					if (pen == null)
					{
						pen = LineRenderer.smethod_5(current.GetPrimaryAxis());
					}
					ChartLayout2.DrawSeriesLine(canvas, current, points, pen, bounds);
				}
				if (pen != null)
				{
					pen.Dispose();
				}
				// Lists are kept in stackedSeries order, so index 0 is the first processed series
				// and the last index the last one.
				seriesPoints.Add(points);
			}
		}
		// A second pass per category over all collected lists finds the largest and smallest Y for
		// the vertical line, and the Y of the first and last list for the rectangle.
		for (int n = 0; n < pointCount; n++)
		{
			bool hasFirst = false;
			bool hasSecond = false;
			// maxY becomes the largest screen Y and minY the smallest once a second point is seen;
			// hasSecond matters because a single point gives minY no value.
			float maxY = 0f;
			float minY = 0f;
			float lineX = 0f;
			bool hasStart = false;
			bool hasEnd = false;
			float startY = 0f;
			float endY = 0f;
			for (int index = 0; index < seriesPoints.Count; index++)
			{
				System.Collections.ArrayList points = (System.Collections.ArrayList)seriesPoints[index];
				if (points.Count > n && points[n] != null)
				{
					System.Drawing.PointF point = (System.Drawing.PointF)points[n];
					lineX = point.X;
					if (!hasFirst)
					{
						maxY = point.Y;
						hasFirst = true;
					}
					else if (!hasSecond)
					{
						if (maxY < point.Y)
						{
							minY = maxY;
							maxY = point.Y;
							hasSecond = true;
						}
						else
						{
							minY = point.Y;
							hasSecond = true;
						}
					}
					else
					{
						if (maxY < point.Y)
						{
							maxY = point.Y;
						}
						if (minY > point.Y)
						{
							minY = point.Y;
						}
					}
					// Because of the else-if, a single list sets only startY. The rectangle
					// therefore needs at least two processed lists, with both the first and the
					// last having a point at this index.
					if (index == 0)
					{
						startY = point.Y;
						hasStart = true;
					}
					else if (index == seriesPoints.Count - 1)
					{
						endY = point.Y;
						hasEnd = true;
					}
				}
			}
			// smethod_19 receives the coordinates by ref and may change them before drawing; its
			// result decides whether the line is drawn at all.
			if (series.__ndb2a47a4184e4a96613dc187() && hasFirst && hasSecond && ChartLayout2.smethod_19(valueAxis.method_23(), bounds, ref lineX, ref maxY, ref lineX, ref minY))
			{
				LineRenderer.smethod_0(canvas, lineX, maxY, lineX, minY, highLowLineFormat);
			}
			if (series.__n23babd11e932617e38103663() && hasStart && hasEnd)
			{
				// The width is step / (1 + gapRatio), truncated to int and centred on the X of the
				// last point found. Example: step 100 and gap 150 give 40.
				int width = (int)(step / (1f + gapRatio));
				var rect = default(System.Drawing.RectangleF);
				// When the first list's Y is at or above the last one's on screen, the rectangle
				// uses the GetPlotArea fill, otherwise the GetFrame fill; either way it spans
				// between the two Y values.
				if (startY <= endY)
				{
					rect.Width = width;
					rect.Height = endY - startY;
					rect.X = lineX - rect.Width / 2f;
					rect.Y = startY;
					ChartLayout2.DrawFrameBackground(canvas, plotAreaBackground, rect);
				}
				else
				{
					rect.Width = width;
					rect.Height = startY - endY;
					rect.X = lineX - rect.Width / 2f;
					rect.Y = endY;
					ChartLayout2.DrawFrameBackground(canvas, frameBackground, rect);
				}
			}
		}
		// smethod_17 runs after all drawing and gets only the target series' points, with nulls at
		// missing indices.
		ChartLayout2.smethod_17(canvas, series, ownPoints, bounds);
		return labelPoints;
	}

	/// <summary>
	/// Date variant: categories are integers parsed from strings. Each point's X is step times
	/// AxisCalculator.smethod_30 of its date against the axis minimum, in the axis base unit,
	/// rather than its list position.
	/// </summary>
	private static System.Collections.ArrayList ComputeDateSeriesPoints(IGraphicsCanvas canvas, ChartSeries2 series, System.Drawing.Rectangle bounds, float baseline)
	{
		ChartModel chart = series.GetChart();
		ChartKind[] kinds = new ChartKind[2]
		{
			ChartKind.const_39,
			ChartKind.const_42
		};
		AccessLevel state = series.GetVisibilityState();
		SeriesCollection2 seriesCollection = chart.method_7();
		int seriesCount = seriesCollection.Count;
		float gapRatio = (float)series.__n3881cb4abec8244bb9f1f261() / 100f;
		Axis valueAxis;
		Axis categoryAxis;
		System.Collections.ArrayList categories;
		if (state == AccessLevel.Value0)
		{
			valueAxis = chart.method_9();
			categoryAxis = chart.method_1();
			// The category list comes from method_0 or method_2 of the series collection, matching
			// the axis pair the state picked.
			categories = ChartUtils.smethod_77(chart.method_7().method_0(), series.GetChart().__nc9921ec50396ad7d9aecf10f());
		}
		else
		{
			valueAxis = chart.method_10();
			categoryAxis = chart.method_2();
			categories = ChartUtils.smethod_77(chart.method_7().method_2(), series.GetChart().__nc9921ec50396ad7d9aecf10f());
		}
		float zeroY = 0f;
		if (!valueAxis.__n7031245003a5041e8b66955c())
		{
			zeroY = bounds.Y + (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * bounds.Height;
		}
		else
		{
			zeroY = bounds.Bottom - (float)valueAxis.__nd3d27c4a5258b3c1648283f7() / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * bounds.Height;
		}
		bool showDropLines = series.__n1c9be2ad2374a9c64c0c951e();
		LegendFontSource dropLineFormat = series.GetCategoryAxis();
		LegendFontSource highLowLineFormat = series.GetValueAxis();
		BackgroundInfo frameBackground = series.GetFrame();
		BackgroundInfo plotAreaBackground = series.GetPlotArea();
		int categoryCount = categories.Count;
		RankTier baseUnit = categoryAxis.__n02c48cb5daf7fcc504965c5f();
		int minDate = (int)categoryAxis.__n56e1a10eef361a7de3ba7295();
		int maxDate = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
		// The interval count is smethod_30 over the axis maximum and minimum, at least 1. When a
		// category flag centres points, it is that count plus one.
		int intervals = 0;
		if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
		{
			intervals = AxisCalculator.smethod_30(baseUnit, maxDate, minDate, series.GetChart().__nc9921ec50396ad7d9aecf10f());
			if (intervals == 0)
			{
				intervals = 1;
			}
		}
		else
		{
			intervals = AxisCalculator.smethod_30(baseUnit, maxDate, minDate, series.GetChart().__nc9921ec50396ad7d9aecf10f()) + 1;
		}
		double step = (double)bounds.Width / (double)intervals;
		float barWidth = 0f;
		System.Collections.ArrayList labelPoints = new System.Collections.ArrayList();
		System.Collections.ArrayList seriesPoints = new System.Collections.ArrayList();
		System.Collections.ArrayList ownPoints = new System.Collections.ArrayList();
		System.Collections.IList stackedSeries = seriesCollection.method_22(state, kinds);
		for (int i = 0; i < stackedSeries.Count; i++)
		{
			ChartSeries2 current = (ChartSeries2)stackedSeries[i];
			if (!chart.method_34() || current.Equals(series))
			{
				if (series.__n23babd11e932617e38103663() || series.__ndb2a47a4184e4a96613dc187() || current.Equals(series))
				{
					int stackIndex = seriesCollection.method_24(current, state, kinds);
					int groupIndex = current.GetGroupIndex();
					System.Drawing.Pen pen = null;
					System.Collections.ArrayList points = new System.Collections.ArrayList();
					for (int j = 0; j < categoryCount; j++)
					{
						DataPoint2 dataPoint = current.GetPoints().method_1(j);
						if (dataPoint != null)
						{
							if (pen != null)
							{
								pen.Dispose();
							}
							pen = LineRenderer.smethod_5(dataPoint.method_5());
							// int.Parse needs each category string to be an integer and throws
							// FormatException otherwise; smethod_33 then normalizes the date to
							// the base unit before its index is taken.
							int date = int.Parse(categories[j].ToString());
							date = AxisCalculator.smethod_33(baseUnit, date, series.GetChart().__nc9921ec50396ad7d9aecf10f());
							int dateIndex = AxisCalculator.smethod_30(baseUnit, date, minDate, series.GetChart().__nc9921ec50396ad7d9aecf10f());
							float offsetX = (float)(step * dateIndex);
							// barWidth is step times smethod_30 between the date and the value
							// smethod_32 derives from it. It is overwritten for each point, so the
							// rectangles after the loop all use the value of the last point
							// processed.
							barWidth = (float)(step * AxisCalculator.smethod_30(baseUnit, AxisCalculator.smethod_32(categoryAxis.__n02c48cb5daf7fcc504965c5f(), categoryAxis.__n6d79f1fd468e9230b0b429e7(), (int)categoryAxis.__nfa75e3257135c036ce5b58f8(), date, series.GetChart().__nc9921ec50396ad7d9aecf10f()), date, series.GetChart().__nc9921ec50396ad7d9aecf10f()));
							if (categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chart.__n0af72d3f56f39a01b652fd81())
							{
								offsetX += (float)(step / 2.0);
							}
							float x = 0f;
							if (categoryAxis.__n7031245003a5041e8b66955c())
							{
								x = bounds.X + bounds.Width - offsetX;
							}
							else
							{
								x = bounds.X + offsetX;
							}
							double value = dataPoint.__na85700f27edee9e1be1fc1c1();
							double stackedValue = value;
							double absoluteTotal = 0.0;
							if (value >= 0.0)
							{
								for (int k = 0; k < stackIndex; k++)
								{
									DataPoint2 below = ((ChartSeries2)stackedSeries[k]).GetPoints().method_1(j);
									if (below != null)
									{
										double belowValue = below.__na85700f27edee9e1be1fc1c1();
										if (belowValue > 0.0)
										{
											stackedValue += belowValue;
										}
									}
								}
							}
							else
							{
								for (int l = 0; l < stackIndex; l++)
								{
									DataPoint2 below = ((ChartSeries2)stackedSeries[l]).GetPoints().method_1(j);
									if (below != null)
									{
										double belowValue = below.__na85700f27edee9e1be1fc1c1();
										if (belowValue <= 0.0)
										{
											stackedValue += belowValue;
										}
									}
								}
							}
							for (int m = 0; m < stackedSeries.Count; m++)
							{
								DataPoint2 other = ((ChartSeries2)stackedSeries[m]).GetPoints().method_1(j);
								if (other != null)
								{
									double otherValue = other.__na85700f27edee9e1be1fc1c1();
									absoluteTotal += System.Math.Abs(otherValue);
								}
							}
							float y = 0f;
							// Here a zero total skips the index entirely: nothing is added to
							// points or ownPoints and no label entry is made.
							if (absoluteTotal != 0.0)
							{
								y = (float)System.Math.Abs(stackedValue) * 100f / (float)absoluteTotal / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * bounds.Height;
								ErrorBar errorBar = series.GetErrorBarsPrimary();
								// Error bars are computed only when the current series is the
								// target series.
								if (errorBar != null && errorBar.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2 && current.Equals(series))
								{
									System.Drawing.PointF anchor = new System.Drawing.PointF(x, zeroY);
									double firstAmount = 0.0;
									double secondAmount = 0.0;
									float firstHeight = 0f;
									float secondHeight = 0f;
									if (errorBar != null && !dataPoint.imethod_2())
									{
										switch (errorBar.__n15afb8c282ceb822a70985bd())
										{
										case NodeKind3.Value0:
											firstAmount = ((errorBar.__n2766e60a59bd7d5e6080c40e().Count <= j) ? 0.0 : errorBar.method_3(errorBar.__n2766e60a59bd7d5e6080c40e()[j]));
											secondAmount = ((errorBar.__nb5eaf72f420fd39c5074ef2c().Count <= j) ? 0.0 : errorBar.method_3(errorBar.__nb5eaf72f420fd39c5074ef2c()[j]));
											break;
										case NodeKind3.Value1:
											firstAmount = errorBar.__nfe1efa6701e9c6ed86da6152();
											secondAmount = firstAmount;
											break;
										case NodeKind3.Value2:
											firstAmount = errorBar.__nfe1efa6701e9c6ed86da6152() * System.Math.Abs(value) / 100.0;
											secondAmount = firstAmount;
											break;
										}
										// No zero check is needed because this block only runs for
										// a non-zero total.
										secondAmount = secondAmount * 100.0 / absoluteTotal;
										firstAmount = firstAmount * 100.0 / absoluteTotal;
										firstHeight = (float)firstAmount / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * bounds.Height;
										secondHeight = (float)secondAmount / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * bounds.Height;
										if (!valueAxis.__n7031245003a5041e8b66955c())
										{
											if (value < 0.0)
											{
												anchor.Y += y;
											}
											else
											{
												anchor.Y -= y;
											}
										}
										else if (value < 0.0)
										{
											anchor.Y -= y;
										}
										else
										{
											anchor.Y += y;
										}
									}
									if (current.Equals(series) && !dataPoint.imethod_2())
									{
										errorBar.method_0(anchor, firstHeight, secondHeight);
									}
								}
								if (!valueAxis.__n7031245003a5041e8b66955c())
								{
									if (value < 0.0)
									{
										y = zeroY + y;
									}
									else
									{
										y = zeroY - y;
									}
								}
								else if (value < 0.0)
								{
									y = zeroY - y;
								}
								else
								{
									y = zeroY + y;
								}
								System.Drawing.PointF location = new System.Drawing.PointF(x, y);
								// Non-null points are placed by InsertSortedPoint, given the
								// category axis flag, instead of being appended; nulls for missing
								// points are still appended.
								if (points.Count == 0)
								{
									points.Add(location);
								}
								else
								{
									ChartLayout2.InsertSortedPoint(location, points, categoryAxis.__n7031245003a5041e8b66955c());
								}
								if (current.Equals(series))
								{
									if (showDropLines)
									{
										LineRenderer.smethod_0(canvas, x, y, x, baseline, dropLineFormat);
									}
									ownPoints.Add(location);
									if (!dataPoint.imethod_2())
									{
										labelPoints.Add(new object[4]
										{
											groupIndex,
											j,
											location,
											categoryAxis
										});
									}
								}
							}
						}
						else
						{
							points.Add(null);
							if (current.Equals(series))
							{
								ownPoints.Add(null);
							}
						}
					}
					if (current.Equals(series))
					{
						if (pen == null)
						{
							pen = LineRenderer.smethod_5(current.GetPrimaryAxis());
						}
						ChartLayout2.DrawSeriesLine(canvas, current, points, pen, bounds);
					}
					if (pen != null)
					{
						pen.Dispose();
					}
					seriesPoints.Add(points);
				}
			}
		}
		for (int n = 0; n < categoryCount; n++)
		{
			bool hasFirst = false;
			bool hasSecond = false;
			float maxY = 0f;
			float minY = 0f;
			float lineX = 0f;
			bool hasStart = false;
			bool hasEnd = false;
			float startY = 0f;
			float endY = 0f;
			for (int index = 0; index < seriesPoints.Count; index++)
			{
				System.Collections.ArrayList points = (System.Collections.ArrayList)seriesPoints[index];
				if (points.Count > n && points[n] != null)
				{
					System.Drawing.PointF point = (System.Drawing.PointF)points[n];
					lineX = point.X;
					if (!hasFirst)
					{
						maxY = point.Y;
						hasFirst = true;
					}
					else if (!hasSecond)
					{
						if (maxY < point.Y)
						{
							minY = maxY;
							maxY = point.Y;
							hasSecond = true;
						}
						else
						{
							minY = point.Y;
							hasSecond = true;
						}
					}
					else
					{
						if (maxY < point.Y)
						{
							maxY = point.Y;
						}
						if (minY > point.Y)
						{
							minY = point.Y;
						}
					}
					if (index == 0)
					{
						startY = point.Y;
						hasStart = true;
					}
					else if (index == seriesPoints.Count - 1)
					{
						endY = point.Y;
						hasEnd = true;
					}
				}
			}
			if (series.__ndb2a47a4184e4a96613dc187() && hasFirst && hasSecond && ChartLayout2.smethod_19(valueAxis.method_23(), bounds, ref lineX, ref maxY, ref lineX, ref minY))
			{
				LineRenderer.smethod_0(canvas, lineX, maxY, lineX, minY, highLowLineFormat);
			}
			if (series.__n23babd11e932617e38103663() && hasStart && hasEnd)
			{
				// The rectangles use the barWidth of the last processed point instead of step.
				int width = (int)(barWidth / (1f + gapRatio));
				var rect = default(System.Drawing.RectangleF);
				if (startY <= endY)
				{
					rect.Width = width;
					rect.Height = endY - startY;
					rect.X = lineX - rect.Width / 2f;
					rect.Y = startY;
					ChartLayout2.DrawFrameBackground(canvas, plotAreaBackground, rect);
				}
				else
				{
					rect.Width = width;
					rect.Height = startY - endY;
					rect.X = lineX - rect.Width / 2f;
					rect.Y = endY;
					ChartLayout2.DrawFrameBackground(canvas, frameBackground, rect);
				}
			}
		}
		ChartLayout2.smethod_17(canvas, series, ownPoints, bounds);
		return labelPoints;
	}

	/// <summary>
	/// Computes label anchors for every series of the chart on the primary axes. Each category and
	/// series gets an x from the category width, half the gap and the series' slot, and a height
	/// from the value's distance to crossValue. All entries then go to ApplyLabelBounds together.
	/// </summary>
	internal static void PlaceSeriesValues(IGraphicsCanvas canvas, ChartModel chart, float baseline, double crossValue, int pointCount)
	{
		SeriesCollection2 seriesCollection = chart.method_7();
		int seriesCount = seriesCollection.Count;
		Axis valueAxis = chart.method_9();
		Axis categoryAxis = chart.method_1();
		if (categoryAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
		{
			ChartLayout2.PlaceDateSeriesValues(canvas, chart, baseline, crossValue);
			return;
		}
		System.Collections.ArrayList labels = new System.Collections.ArrayList();
		// If method_7 of method_13 is 600 and there are 4 points, each category is 150 wide. The
		// gap is the chart's percentage of one bar width, and half of it leads each category.
		float categoryWidth = chart.method_13().method_7() / pointCount;
		float barWidth = chart.method_13().method_14(false, pointCount, seriesCount);
		float depth = chart.method_13().method_15();
		float gap = barWidth * (float)chart.__n64b46ac44c4e9af752c1600f() / 100f;
		// scale is declared once, so UpdateLabelScale carries it across all categories and series.
		double scale = 1.0;
		for (int i = 0; i < pointCount; i++)
		{
			int category = i;
			// A chart value above 180 reverses the visiting order of both categories and series.
			// Each pair still gets the same x and data point, so only the order of labels and
			// scale updates changes.
			if (chart.__n9ddb966ab2d989ea7044e527() > 180)
			{
				category = pointCount - 1 - i;
			}
			System.Collections.IList list = seriesCollection.method_21();
			for (int j = 0; j < list.Count; j++)
			{
				int seriesIndex = j;
				if (chart.__n9ddb966ab2d989ea7044e527() > 180)
				{
					seriesIndex = list.Count - 1 - j;
				}
				ChartSeries2 current = (ChartSeries2)list[seriesIndex];
				int groupIndex = current.GetGroupIndex();
				float seriesOffset = (float)seriesIndex * barWidth;
				float x = categoryWidth * (float)category + gap / 2f + seriesOffset;
				x = chart.method_13().method_3() + x;
				PointCollection points = current.GetPoints();
				int pointIndex = category;
				// With the category axis flag, the data index is mirrored while x keeps the slot,
				// so the last point's label lands in the first slot.
				if (categoryAxis.__n7031245003a5041e8b66955c())
				{
					pointIndex = pointCount - 1 - category;
				}
				DataPoint2 dataPoint = points.method_1(pointIndex);
				// Null points and points where imethod_2 or method_13 is true get no label.
				if (dataPoint != null && !dataPoint.imethod_2() && !dataPoint.method_13())
				{
					double value = valueAxis.method_22(dataPoint.__na85700f27edee9e1be1fc1c1());
					// height scales crossValue minus the method_22 value by the axis span and
					// method_11 of method_13. Example: crossValue 0, value 50, span 100 and 200
					// give -100. The value axis flag negates it.
					float height = (float)(crossValue - value) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chart.method_13().method_11();
					if (valueAxis.__n7031245003a5041e8b66955c())
					{
						height = -height;
					}
					ChartLayout2.UpdateLabelScale(canvas, dataPoint, chart, x, barWidth, depth, baseline, height, double.NaN, ref scale);
					System.Drawing.PointF item = ChartLayout2.ComputeLeaderAnchor(chart, x, barWidth, baseline, height);
					labels.Add(new object[3]
					{
						groupIndex,
						pointIndex,
						item
					});
				}
			}
		}
		ChartLayout2.ApplyLabelBounds(canvas, chart, labels);
	}

	/// <summary>
	/// Date variant: the period count is smethod_30 over the axis range plus one, categories come
	/// from method_0, and each category's x comes from its date's index on the axis.
	/// </summary>
	private static void PlaceDateSeriesValues(IGraphicsCanvas canvas, ChartModel chart, float baseline, double crossValue)
	{
		SeriesCollection2 seriesCollection = chart.method_7();
		int seriesCount = seriesCollection.Count;
		Axis valueAxis = chart.method_9();
		Axis categoryAxis = chart.method_1();
		System.Collections.ArrayList labels = new System.Collections.ArrayList();
		int maxDate = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
		int minDate = (int)categoryAxis.__n56e1a10eef361a7de3ba7295();
		RankTier baseUnit = categoryAxis.__n02c48cb5daf7fcc504965c5f();
		int periodCount = AxisCalculator.smethod_30(baseUnit, maxDate, minDate, chart.__nc9921ec50396ad7d9aecf10f()) + 1;
		float categoryWidth = chart.method_13().method_7() / periodCount;
		float barWidth = chart.method_13().method_14(false, periodCount, seriesCount);
		float depth = chart.method_13().method_15();
		float gap = barWidth * (float)chart.__n64b46ac44c4e9af752c1600f() / 100f;
		System.Collections.ArrayList categories = ChartUtils.smethod_77(chart.method_7().method_0(), chart.__nc9921ec50396ad7d9aecf10f());
		int categoryCount = categories.Count;
		for (int i = 0; i < categoryCount; i++)
		{
			int category = i;
			if (chart.__n9ddb966ab2d989ea7044e527() > 180)
			{
				category = categoryCount - 1 - i;
			}
			int date = int.Parse(categories[category].ToString());
			date = AxisCalculator.smethod_33(baseUnit, date, chart.__nc9921ec50396ad7d9aecf10f());
			int dateIndex = AxisCalculator.smethod_30(baseUnit, date, (int)categoryAxis.__n56e1a10eef361a7de3ba7295(), chart.__nc9921ec50396ad7d9aecf10f());
			float categoryX = (float)(categoryWidth * dateIndex);
			categoryX += chart.method_13().method_3() + gap / 2f;
			System.Collections.IList list = seriesCollection.method_21();
			// Here scale is reset per category, so UpdateLabelScale carries it only across the
			// series of one category.
			double scale = 1.0;
			for (int j = 0; j < list.Count; j++)
			{
				int seriesIndex = j;
				if (chart.__n9ddb966ab2d989ea7044e527() > 180)
				{
					seriesIndex = list.Count - 1 - j;
				}
				ChartSeries2 current = (ChartSeries2)list[seriesIndex];
				int groupIndex = current.GetGroupIndex();
				float seriesOffset = (float)seriesIndex * barWidth;
				float x = categoryX + seriesOffset;
				PointCollection points = current.GetPoints();
				int pointIndex = category;
				if (categoryAxis.__n7031245003a5041e8b66955c())
				{
					// Mirroring uses the length of the category list.
					pointIndex = categoryCount - 1 - category;
				}
				DataPoint2 dataPoint = points.method_1(pointIndex);
				if (dataPoint != null && !dataPoint.imethod_2() && !dataPoint.method_13())
				{
					double value = valueAxis.method_22(dataPoint.__na85700f27edee9e1be1fc1c1());
					float height = (float)(crossValue - value) / (float)(valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295()) * chart.method_13().method_11();
					if (valueAxis.__n7031245003a5041e8b66955c())
					{
						height = -height;
					}
					ChartLayout2.UpdateLabelScale(canvas, dataPoint, chart, x, barWidth, depth, baseline, height, double.NaN, ref scale);
					System.Drawing.PointF item = ChartLayout2.ComputeLeaderAnchor(chart, x, barWidth, baseline, height);
					labels.Add(new object[3]
					{
						groupIndex,
						pointIndex,
						item
					});
				}
			}
		}
		ChartLayout2.ApplyLabelBounds(canvas, chart, labels);
	}
}
