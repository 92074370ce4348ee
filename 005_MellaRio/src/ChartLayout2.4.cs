/*
 * Lays out and draws two kinds of stacked series on a canvas: stacked line series
 * (ComputeColumnLayout) and 100%-stacked bar series (ComputeBarLayout, which hands off to
 * ComputeClusteredBarLayout when the category axis type is Value2). Each method picks the primary
 * or secondary axes from the series' GetVisibilityState group and derives pixel positions from
 * those axes and the plot rectangle. It then registers error bars with AddBar and draws the lines,
 * bars, drop lines, high-low lines and up-down bars. Each method returns an ArrayList of object
 * arrays that describe where each non-blank point's data label goes. For bars,
 * DrawConnectorBetween is called once per category with one connectorState list shared by
 * reference across categories.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
	/// <summary>
	/// Returns label entries of {group index, point index, PointF, category axis} for the non-blank
	/// points of this series. Other stack members are laid out too, but only so that high-low lines
	/// and up-down bars can compare points across the stack.
	/// </summary>
	private static ArrayList ComputeColumnLayout(IGraphicsCanvas canvas, ChartSeries2 series, System.Drawing.Rectangle plotRect, float baseline)
	{
		ArrayList labelInfos = new System.Collections.ArrayList();
		ChartModel chart = series.GetChart();
		// These are the only chart kinds whose series are treated as members of the stack below
		// this series.
		ChartKind[] types = new ChartKind[]{
			ChartKind.LineStacked,
			ChartKind.LineMarkersStacked
		};
		AccessLevel axisGroup = series.GetVisibilityState();
		SeriesCollection2 seriesCollection = chart.GetSeries();
		int count = seriesCollection.Count;
		float gapRatio = series.GetGapWidth() / 100f;
		Axis categoryAxis;
		Axis valueAxis;
		ArrayList categories;
		// Value0 selects the primary axes and categories, and any other group selects the
		// secondary ones. Categories are parsed with the chart's 1904 date flag.
		if (axisGroup == AccessLevel.Value0)
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			categories = ChartUtils.ParseCategories(chart.GetSeries().GetPrimaryCategories(), series.GetChart().IsDate1904());
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			categories = ChartUtils.ParseCategories(chart.GetSeries().GetSecondaryCategories(), series.GetChart().IsDate1904());
		}
		// zeroY is the pixel row of value zero. For example, with max 100, min -50, plotRect.Y 10
		// and Height 300, max takes 100/150*300 = 200 px, so zeroY = 210. On a reversed axis it is
		// measured up from Bottom (310 - 200 = 110).
		float zeroY = 0f;
		if (!valueAxis.IsReversed())
		{
			zeroY = (float)plotRect.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
		}
		else
		{
			zeroY = (float)plotRect.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
		}
		double minimum = valueAxis.GetMinimum();
		double maximum = valueAxis.GetMaximum();
		bool hasDropLines = series.HasDropLines();
		LegendFontSource dropLineFormat = series.GetCategoryAxis();
		LegendFontSource highLowLineFormat = series.GetValueAxis();
		BackgroundInfo frameFill = series.GetFrame();
		BackgroundInfo plotAreaFill = series.GetPlotArea();
		int categoryCount = categories.Count;
		RankTier baseUnit = categoryAxis.GetBaseUnit();
		int axisMin = (int)categoryAxis.GetMinimum();
		int axisMax = (int)categoryAxis.GetMaximum();
		int unitCount = 0;
		// When points sit on tick marks, the span holds CountUnits units, with a floor of 1 so the
		// division below never uses zero. When points sit between categories or are offset, one
		// extra unit is added. For example, CountUnits 4 becomes 5, and a 500 px width then gives
		// a unitWidth of 100.
		if (!categoryAxis.IsBetweenCategories() && !chart.IsCategoryOffset())
		{
			unitCount = AxisCalculator.CountUnits(baseUnit, axisMax, axisMin, series.GetChart().IsDate1904());
			if (unitCount == 0)
			{
				unitCount = 1;
			}
		}
		else
		{
			unitCount = AxisCalculator.CountUnits(baseUnit, axisMax, axisMin, series.GetChart().IsDate1904()) + 1;
		}
		double unitWidth = (double)plotRect.Width / (double)unitCount;
		float categorySpan = 0f;
		ArrayList stackedPointLists = new System.Collections.ArrayList();
		ArrayList currentPoints = new System.Collections.ArrayList();
		// The order of groupSeries sets the stacking order. Series before this series' stackIndex
		// are the ones summed beneath it.
		IList groupSeries = seriesCollection.GetSeriesOfTypes(axisGroup, types);
		for (int i = 0; i < groupSeries.Count; i++)
		{
			ChartSeries2 stackSeries = (ChartSeries2)groupSeries[i];
			// In single-series mode only this series is processed. Otherwise other members are
			// processed only when up-down bars or high-low lines need their points.
			if (!chart.IsSingleSeriesMode()
				|| stackSeries.Equals(series))
			{
				if (series.HasUpDownBars()
					|| series.HasHighLowLines()
					|| stackSeries.Equals(series))
				{
					int stackIndex = seriesCollection.IndexOfSeries(stackSeries, axisGroup, types);
					int seriesIndex = stackSeries.GetGroupIndex();
					System.Drawing.Pen pen = null;
					ArrayList points = new System.Collections.ArrayList();
					// Each category index j is looked up in every series, so category j of one
					// series stacks on category j of the others.
					for (int j = 0; j < categoryCount; j++)
					{
						DataPoint2 point = stackSeries.GetPoints().GetPoint(j);
						if (point != null)
						{
							// A new pen is made for each non-null point and the previous one is
							// disposed. DrawSeriesLine therefore receives the pen built from the
							// last non-null point's format.
							if (pen != null)
							{
								pen.Dispose();
							}
							pen = LineRenderer.CreatePen(point.GetFormat());
							// Category values must parse as integers. They are normalised to the
							// axis base unit and then measured in units from the axis minimum to
							// get the x offset.
							int categoryValue = int.Parse(categories[j].ToString());
							categoryValue = AxisCalculator.NormalizeDate(baseUnit, categoryValue, series.GetChart().IsDate1904());
							int unitOffset = AxisCalculator.CountUnits(baseUnit, categoryValue, axisMin, series.GetChart().IsDate1904());
							float offset = (float)(unitWidth * (double)unitOffset);
							// categorySpan is overwritten for every point, so up-down bars later
							// use the span from the last point processed. It is unitWidth times
							// the number of units between the major-unit-aligned category value
							// and the value itself.
							categorySpan = (float)(unitWidth * (double)AxisCalculator.CountUnits(baseUnit, AxisCalculator.AlignToMajorUnit(categoryAxis.GetBaseUnit(), categoryAxis.GetMajorUnitScale(), (int)categoryAxis.GetMajorUnit(), categoryValue, series.GetChart().IsDate1904()), categoryValue, series.GetChart().IsDate1904()));
							if (categoryAxis.IsBetweenCategories() || chart.IsCategoryOffset())
							{
								offset += (float)(unitWidth / 2.0);
							}
							float pointX = 0f;
							if (categoryAxis.IsReversed())
							{
								pointX = (float)plotRect.X + (float)plotRect.Width - offset;
							}
							else
							{
								pointX = (float)plotRect.X + offset;
							}
							double value = point.GetValue();
							double stackedValue = value;
							// Positives (zero included) stack only on lower positive values, and
							// negatives only on lower values that are zero or less. For example,
							// with lower values 3, -2 and 5, a value of 4 becomes 12 and a value
							// of -1 becomes -3.
							if (value >= 0.0)
							{
								for (int k = 0; k < stackIndex; k++)
								{
									DataPoint2 lowerPoint = ((ChartSeries2)groupSeries[k]).GetPoints().GetPoint(j);
									if (lowerPoint != null)
									{
										double lowerValue = lowerPoint.GetValue();
										if (lowerValue > 0.0)
										{
											stackedValue += lowerValue;
										}
									}
								}
							}
							else
							{
								for (int l = 0; l < stackIndex; l++)
								{
									DataPoint2 lowerPoint = ((ChartSeries2)groupSeries[l]).GetPoints().GetPoint(j);
									if (lowerPoint != null)
									{
										double lowerValue = lowerPoint.GetValue();
										if (lowerValue <= 0.0)
										{
											stackedValue += lowerValue;
										}
									}
								}
							}
							// At this point pointY is the stack's height in pixels, not yet a
							// screen coordinate. It is turned into one below by moving away from
							// zeroY in the direction set by the value's sign and the axis
							// reversal.
							float pointY = (float)System.Math.Abs(stackedValue) / (float)(maximum - minimum) * (float)plotRect.Height;
							// Error bar lengths are worked out for every processed stack member,
							// but AddBar is called only for this series' non-blank points. The
							// origin moves from zeroY to the top of the stacked point.
							ErrorBar errorBars = series.GetErrorBarsPrimary();
							if (errorBars != null
								&& errorBars.GetDisplayType() != AuthScheme.Value2)
							{
								System.Drawing.PointF errorOrigin = new System.Drawing.PointF((float)pointX, zeroY);
								double plusValue = 0.0;
								double minusValue = 0.0;
								float width = 0f;
								float height = 0f;
								if (errorBars != null
									&& !point.IsBlank())
								{
									// Value0 reads per-point plus and minus lists and uses 0 when
									// a list is shorter than j. Value1 uses one fixed amount for
									// both sides. Value2 takes a percentage of |value|, for
									// example an amount of 10 on a value of 40 gives 4. The plus
									// and minus lengths are stored in width and height.
									switch (errorBars.GetValueType())
									{
									case NodeKind3.Value0:
										plusValue = ((errorBars.GetPlusValues().Count > j) ? errorBars.ToDouble(errorBars.GetPlusValues()[j]) : 0.0);
										minusValue = ((errorBars.GetMinusValues().Count > j) ? errorBars.ToDouble(errorBars.GetMinusValues()[j]) : 0.0);
										break;
									case NodeKind3.Value1:
										plusValue = errorBars.GetAmount();
										minusValue = plusValue;
										break;
									case NodeKind3.Value2:
										plusValue = errorBars.GetAmount() * System.Math.Abs(value) / 100.0;
										minusValue = plusValue;
										break;
									}
									width = (float)plusValue / (float)(maximum - minimum) * (float)plotRect.Height;
									height = (float)minusValue / (float)(maximum - minimum) * (float)plotRect.Height;
									if (!valueAxis.IsReversed())
									{
										if (value < 0.0)
										{
											errorOrigin.Y += pointY;
										}
										else
										{
											errorOrigin.Y -= pointY;
										}
									}
									else if (value < 0.0)
									{
										errorOrigin.Y -= pointY;
									}
									else
									{
										errorOrigin.Y += pointY;
									}
								}
								if (stackSeries.Equals(series)
									&& !point.IsBlank())
								{
									errorBars.AddBar(errorOrigin, width, height);
								}
							}
							// A non-reversed axis draws positive values above zeroY (smaller Y)
							// and negative values below it. A reversed axis swaps the two.
							if (!valueAxis.IsReversed())
							{
								if (value < 0.0)
								{
									pointY = zeroY + pointY;
								}
								else
								{
									pointY = zeroY - pointY;
								}
							}
							else if (value < 0.0)
							{
								pointY = zeroY - pointY;
							}
							else
							{
								pointY = zeroY + pointY;
							}
							System.Drawing.PointF stackPoint = new System.Drawing.PointF(pointX, pointY);
							// The first point is appended directly. Later points go through
							// InsertSortedPoint with the category reversal flag.
							if (points.Count == 0)
							{
								points.Add(stackPoint);
							}
							else
							{
								InsertSortedPoint(stackPoint, points, categoryAxis.IsReversed());
							}
							// Drop lines, marker points and label entries are produced only for
							// this series. Drop lines run from the point down to the caller's
							// baseline.
							if (stackSeries.Equals(series))
							{
								if (hasDropLines)
								{
                                    LineRenderer.DrawLine(canvas, pointX, pointY, pointX, baseline, dropLineFormat);
								}
								currentPoints.Add(stackPoint);
								if (!point.IsBlank())
								{
									object[] labelInfo = new object[]{
										seriesIndex,
										j,
										stackPoint,
										categoryAxis
									};
									labelInfos.Add(labelInfo);
								}
							}
						}
						else
						{
							// A null stands in for a missing point in both lists. The high-low
							// pass below and DrawPointMarkers see these nulls.
							points.Add(null);
							if (stackSeries.Equals(series))
							{
								currentPoints.Add(null);
							}
						}
					}
					if (stackSeries.Equals(series))
					{
						// When no point produced a pen, the pen is built from GetPrimaryAxis. The
						// pen is disposed after use whether or not this series drew.
						if (pen == null)
						{
                            pen = LineRenderer.CreatePen(stackSeries.GetPrimaryAxis());
						}
						DrawSeriesLine(canvas, stackSeries, points, pen, plotRect);
					}
					if (pen != null)
					{
						pen.Dispose();
					}
					stackedPointLists.Add(points);
				}
			}
		}
		// This second pass runs per category over every collected point list. highY ends as the
		// largest Y and lowY as the smallest, so a high-low line needs at least two points. firstY
		// comes from the first list and lastY from the last list. With only one list, lastY is
		// never set and no up-down bar is drawn.
		for (int m = 0; m < categoryCount; m++)
		{
			bool hasHigh = false;
			bool hasLow = false;
			float highY = 0f;
			float lowY = 0f;
			float lineX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			for (int n = 0; n < stackedPointLists.Count; n++)
			{
				ArrayList seriesPoints = (ArrayList)stackedPointLists[n];
				if (seriesPoints.Count > m
					&& seriesPoints[m] != null)
				{
					System.Drawing.PointF pt = (System.Drawing.PointF)seriesPoints[m];
					lineX = pt.X;
					if (!hasHigh)
					{
						highY = pt.Y;
						hasHigh = true;
					}
					else if (!hasLow)
					{
						if (highY < pt.Y)
						{
							lowY = highY;
							highY = pt.Y;
							hasLow = true;
						}
						else
						{
							lowY = pt.Y;
							hasLow = true;
						}
					}
					else
					{
						if (highY < pt.Y)
						{
							highY = pt.Y;
						}
						if (lowY > pt.Y)
						{
							lowY = pt.Y;
						}
					}
					if (n == 0)
					{
						firstY = pt.Y;
						hasFirst = true;
					}
					else if (n == stackedPointLists.Count - 1)
					{
						lastY = pt.Y;
						hasLast = true;
					}
				}
			}
			// The high-low line is drawn only when ClipLine returns true for the value axis clip
			// bounds. ClipLine receives lineX by reference for both x arguments.
			if (series.HasHighLowLines()
				& hasHigh
				& hasLow
				&& ClipLine(valueAxis.GetClipBounds(), plotRect, ref lineX, ref highY, ref lineX, ref lowY))
			{
                LineRenderer.DrawLine(canvas, lineX, highY, lineX, lowY, highLowLineFormat);
			}
			if (series.HasUpDownBars()
				&& hasFirst
				& hasLast)
			{
				// The bar width is the category span shrunk by the gap ratio. For example, a 60 px
				// span with a 150% gap gives 60 / 2.5 = 24 px, centred on lineX.
				int barWidth = (int)(categorySpan / (1f + gapRatio));
				System.Drawing.RectangleF barRect;
				barRect = default(System.Drawing.RectangleF);
				// If the first series' point is higher on screen than, or level with, the last
				// series' point, the bar is filled from GetPlotArea. Otherwise it is filled from
				// GetFrame.
				if (firstY <= lastY)
				{
					barRect.Width = (float)barWidth;
					barRect.Height = lastY - firstY;
					barRect.X = lineX - barRect.Width / 2f;
					barRect.Y = firstY;
                    DrawFrameBackground(canvas, plotAreaFill, barRect);
				}
				else
				{
					barRect.Width = (float)barWidth;
					barRect.Height = firstY - lastY;
					barRect.X = lineX - barRect.Width / 2f;
					barRect.Y = lastY;
                    DrawFrameBackground(canvas, frameFill, barRect);
				}
			}
		}
		// Markers are drawn only after all lines and bars, so they sit on top. They use this
		// series' points, including any nulls.
		DrawPointMarkers(canvas, series, currentPoints, plotRect);
		return labelInfos;
	}

	/// <summary>
	/// Returns label entries of {group index, point index, RectangleF, category axis, labelAbove}.
	/// Bar x positions come from the category index i, not from parsed category values, unless the
	/// axis type hands off to the clustered layout.
	/// </summary>
	internal static ArrayList ComputeBarLayout(IGraphicsCanvas canvas, ChartSeries2 series, System.Drawing.Rectangle plotRect, int categoryCount)
	{
		ChartModel chart = series.GetChart();
		AccessLevel axisGroup = series.GetVisibilityState();
		ChartKind item = ChartKind.BarStacked100;
		SeriesCollection2 seriesCollection = chart.GetSeries();
		int count = seriesCollection.Count;
		Axis categoryAxis;
		Axis valueAxis;
		int stackedSeriesCount;
		if (axisGroup == AccessLevel.Value0)
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			// stackedSeriesCount is the number of BarStacked100 series in this axis group. It sets
			// how many bar slots share one category unit.
			stackedSeriesCount = seriesCollection.CountSeriesOfType(AccessLevel.Value0, item);
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			stackedSeriesCount = seriesCollection.CountSeriesOfType(AccessLevel.Value1, item);
		}
		if (categoryAxis.GetCategoryType() == SelectionMode2.Value2)
		{
			return ComputeClusteredBarLayout(canvas, series, plotRect);
		}
		float zeroY = 0f;
		if (!valueAxis.IsReversed())
		{
			zeroY = (float)plotRect.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
		}
		else
		{
			zeroY = (float)plotRect.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
		}
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		ArrayList labelInfos = new System.Collections.ArrayList();
		int unitCount = 0;
		int categories = categoryCount;
		// A fixed axis maximum replaces the caller's categoryCount as the number of categories.
		if (categoryAxis.IsMaximumFixed)
		{
			categories = (int)categoryAxis.GetMaximum();
		}
		// On-tick placement spans categories - 1 units with a floor of 1. Otherwise each category
		// gets its own unit. For example, 4 categories between ticks on a 360 px plot give a
		// unitWidth of 90.
		if (!categoryAxis.IsBetweenCategories() && !chart.IsCategoryOffset())
		{
			unitCount = categories - 1;
			if (unitCount == 0)
			{
				unitCount = 1;
			}
		}
		else
		{
			unitCount = categories;
		}
		double unitWidth = (double)plotRect.Width / (double)unitCount;
		float barOffset = 0f;
		IList groupSeries = seriesCollection.GetSeriesOfTypes(axisGroup, new ChartKind[]{ item });
		int stackIndex = seriesCollection.IndexOfSeries(series, axisGroup, new ChartKind[]{ item });
		// A series that is not BarStacked100 in this group has no stack slot, so an empty list is
		// returned.
		if (stackIndex == -1)
		{
			return labelInfos;
		}
		int seriesIndex = series.GetGroupIndex();
		PointCollection points = series.GetPoints();
		ArrayList connectorState = new System.Collections.ArrayList();
        for (int i = 0; i < points.Count; i++)
		{
			DataPoint2 point = points.GetPoint(i);
			// The unit is split into n bars that overlap by the overlap fraction, plus one gap.
			// For example, with n 3, overlap 0 and gap 150%, the divisor is 4.5, so a 90 px unit
			// gives barWidth 20, gapSpace 30 and an offset of 20 per stack index. With 100%
			// overlap the offset becomes 0 and every series shares the same x.
			float barWidth = (float)unitWidth / (stackedSeriesCount - overlap * (stackedSeriesCount - 1) + gapWidth);
			float overlapWidth = barWidth * overlap;
			float gapSpace = barWidth * gapWidth;
			barOffset = (float)stackIndex * (barWidth - overlapWidth);
			float barX = (float)unitWidth * (float)i + gapSpace / 2f + barOffset;
			// On-tick placement moves the slot half a unit left, so category i is centred on its
			// tick rather than inside interval i.
			if (!categoryAxis.IsBetweenCategories() && !chart.IsCategoryOffset())
			{
				barX -= (float)(unitWidth / 2f);
			}
			// In the reversed case barWidth is also subtracted, so the mirrored slot's left edge
			// stays inside its unit.
			if (categoryAxis.IsReversed())
			{
				barX = (float)plotRect.X + (float)plotRect.Width - barX - barWidth;
			}
			else
			{
				barX = (float)plotRect.X + barX;
			}
			ArrayList connectorRects = new System.Collections.ArrayList();
			double value = point.GetValue();
			double stackedValue = value;
			double total = 0.0;
			if (value >= 0.0)
			{
				for (int j = 0; j < stackIndex; j++)
				{
					DataPoint2 lowerPoint = ((ChartSeries2)groupSeries[j]).GetPoints().GetPoint(i);
					if (lowerPoint != null)
					{
						double lowerValue = lowerPoint.GetValue();
						if (lowerValue > 0.0)
						{
							stackedValue += lowerValue;
						}
					}
				}
			}
			else
			{
				for (int k = 0; k < stackIndex; k++)
				{
					DataPoint2 lowerPoint = ((ChartSeries2)groupSeries[k]).GetPoints().GetPoint(i);
					if (lowerPoint != null)
					{
						double lowerValue = lowerPoint.GetValue();
						if (lowerValue <= 0.0)
						{
							stackedValue += lowerValue;
						}
					}
				}
			}
			// total sums |value| of every member of the stack at category i. It is the 100%
			// reference, so each bar is its value's share of that total mapped onto the value
			// axis.
			for (int l = 0; l < groupSeries.Count; l++)
			{
				DataPoint2 memberPoint = ((ChartSeries2)groupSeries[l]).GetPoints().GetPoint(i);
				if (memberPoint != null)
				{
					double memberValue = memberPoint.GetValue();
					total = total + System.Math.Abs(memberValue);
				}
			}
			if (total != 0.0
				&& total != 0.0)
			{
				// For example, values 2, 3 and 5 give a total of 10. The middle series (value 3,
				// stackIndex 1) gets a height of 30% and a cumulative top of 50%. On an axis from
				// 0 to 100 with a 200 px plot, those are 60 px and 100 px.
				float barHeight = (float)System.Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
				float barTop = (float)System.Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
				bool isZero = false;
				if (barHeight == 0f)
				{
					isZero = true;
				}
				ErrorBar errorBars = series.GetErrorBarsPrimary();
				if (errorBars != null
					&& errorBars.GetDisplayType() != AuthScheme.Value2)
				{
					System.Drawing.PointF errorOrigin = new System.Drawing.PointF((float)barX + (float)barWidth / 2f, zeroY);
					double plusValue = 0.0;
					double minusValue = 0.0;
					float width = 0f;
					float height = 0f;
					if (errorBars != null)
					{
						switch (errorBars.GetValueType())
						{
						case NodeKind3.Value0:
							plusValue = ((errorBars.GetPlusValues().Count > i) ? errorBars.ToDouble(errorBars.GetPlusValues()[i]) : 0.0);
							minusValue = ((errorBars.GetMinusValues().Count > i) ? errorBars.ToDouble(errorBars.GetMinusValues()[i]) : 0.0);
							break;
						case NodeKind3.Value1:
							plusValue = errorBars.GetAmount();
							minusValue = plusValue;
							break;
						case NodeKind3.Value2:
							plusValue = errorBars.GetAmount() * System.Math.Abs(value) / 100.0;
							minusValue = plusValue;
							break;
						}
						// Error amounts are turned into percentages of the same total so they
						// match the bar's scale. They are then converted to pixels and measured
						// from the bar's stacked end.
						minusValue = total != 0.0 ? minusValue * 100.0 / total : 0.0;
						plusValue = total != 0.0 ? plusValue * 100.0 / total : 0.0;
						width = (float)plusValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
						height = (float)minusValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
						if (!valueAxis.IsReversed())
						{
							if (value < 0.0)
							{
								errorOrigin.Y += barTop;
							}
							else
							{
								errorOrigin.Y -= barTop;
							}
						}
						else if (value < 0.0)
						{
							errorOrigin.Y -= barTop;
						}
						else
						{
							errorOrigin.Y += barTop;
						}
					}
					errorBars.AddBar(errorOrigin, width, height);
				}
				// For positive values on a normal axis, the top is zeroY minus the cumulative
				// height. For negatives it is zeroY plus the cumulative height minus the bar's own
				// height, giving the rectangle's upper edge. Reversal swaps the two cases.
				if (!valueAxis.IsReversed())
				{
					if (value < 0.0)
					{
						barTop = zeroY + barTop - barHeight;
					}
					else
					{
						barTop = zeroY - barTop;
					}
				}
				else if (value < 0.0)
				{
					barTop = zeroY - barTop;
				}
				else
				{
					barTop = zeroY + barTop - barHeight;
				}
				// Together with the +1 below, a bordered bar keeps its computed height and a bar
				// without a border grows by one pixel.
				if (point.GetFormat().HasBorder())
				{
					barHeight -= 1f;
				}
				System.Drawing.RectangleF barRect = new System.Drawing.RectangleF(barX, barTop, barWidth, barHeight + 1f);
				// The rectangle is clipped to the top of the plot. The bottom is trimmed only when
				// it overshoots by more than one pixel.
				if (barRect.Y < (float)plotRect.Y)
				{
					barRect.Height -= (float)plotRect.Y - barRect.Y;
					barRect.Y = plotRect.Y;
				}
				if (barRect.Bottom > (float)(plotRect.Bottom + 1))
				{
					barRect.Height -= (float)barRect.Bottom - (float)plotRect.Bottom;
				}
				// Bars wholly outside the plot horizontally are neither drawn nor labelled.
				// Overlapping bars are trimmed on the left, or failing that on the right, but
				// never on both sides.
				if (barRect.Right >= (float)plotRect.X
					&& barRect.Left <= (float)plotRect.Right)
				{
					if (barRect.X < (float)plotRect.X)
					{
						barRect.Width -= (float)plotRect.X - barRect.X;
						barRect.X = plotRect.X;
					}
					else if (barRect.Right > (float)plotRect.Right)
					{
						barRect.Width -= (float)barRect.Right - (float)plotRect.Right;
					}
					// A clipped bar is kept only if enough of its width remains. For example, a
					// barWidth of 31 needs width + 1 >= 10, so at least 9 px.
					if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
					{
						// A zero-height bar is not drawn but can still receive a label. Its colour
						// is entry seriesIndex of the palette chosen by the series colour index.
						if (!isZero)
						{
                            DrawDataBar(canvas, point, barRect, chart.GetPalette(series.GetColorIndex()).GetColor(seriesIndex), zeroY, valueAxis);
						}
						object[] labelInfo = new object[5];
						bool labelAbove;
						// The label goes above when the bar's centre is above zeroY. Otherwise a
						// non-zero value puts it below. A zero value goes above unless the value
						// axis is reversed.
						if (barRect.Y + barRect.Height / 2f < zeroY)
						{
							labelAbove = true;
						}
						else if (value != 0.0)
						{
							labelAbove = false;
						}
						else if (valueAxis.IsReversed())
						{
							labelAbove = false;
						}
						else
						{
							labelAbove = true;
						}
						labelInfo[0] = seriesIndex;
						labelInfo[1] = i;
						labelInfo[2] = barRect;
						labelInfo[3] = categoryAxis;
						labelInfo[4] = labelAbove;
						if (!point.IsBlank())
						{
							labelInfos.Add(labelInfo);
						}
						// Connector input is a flat list of (rectangle, labelAbove) pairs. It
						// stays empty when series lines are off or the bar was skipped.
						if (series.HasSeriesLines())
						{
							connectorRects.Add(barRect);
							connectorRects.Add(labelAbove);
						}
					}
				}
				// This call is reached only when total is non-zero. connectorState is passed by
				// reference, so each category can connect to state left by the one before.
				DrawConnectorBetween(canvas, series, ref connectorState, connectorRects);
			}
		}
		return labelInfos;
	}
	/// <summary>
	/// Same 100%-stacked bar layout as ComputeBarLayout, except that x comes from each parsed
	/// category value's unit distance from the axis minimum, as in ComputeColumnLayout, rather than
	/// from the point index.
	/// </summary>
	private static ArrayList ComputeClusteredBarLayout(IGraphicsCanvas canvas, ChartSeries2 series, System.Drawing.Rectangle plotRect)
	{
		ChartModel chart = series.GetChart();
		AccessLevel axisGroup = series.GetVisibilityState();
		ChartKind item = ChartKind.BarStacked100;
		int seriesCount = chart.GetSeries().Count;
		SeriesCollection2 seriesCollection = chart.GetSeries();
		int stackedSeriesCount;
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		Axis categoryAxis;
		Axis valueAxis;
		ArrayList categories;
		if (axisGroup == AccessLevel.Value0)
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			stackedSeriesCount = seriesCollection.CountSeriesOfType(AccessLevel.Value0, item);
			categories = ChartUtils.ParseCategories(chart.GetSeries().GetPrimaryCategories(), series.GetChart().IsDate1904());
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			stackedSeriesCount = seriesCollection.CountSeriesOfType(AccessLevel.Value1, item);
			categories = ChartUtils.ParseCategories(chart.GetSeries().GetSecondaryCategories(), series.GetChart().IsDate1904());
		}
		float zeroY = 0f;
		if (!valueAxis.IsReversed())
		{
			zeroY = (float)plotRect.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
		}
		else
		{
			zeroY = (float)plotRect.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
		}
		double minimum = valueAxis.GetMinimum();
		double maximum = valueAxis.GetMaximum();
		ArrayList labelInfos = new System.Collections.ArrayList();
		int count = categories.Count;
		RankTier baseUnit = categoryAxis.GetBaseUnit();
		int axisMin = (int)categoryAxis.GetMinimum();
		int axisMax = (int)categoryAxis.GetMaximum();
		int unitCount = 0;
		// On-tick placement spans CountUnits units with a floor of 1. Otherwise one more unit is
		// added, so every category value gets a full unit.
		if (!categoryAxis.IsBetweenCategories() && !chart.IsCategoryOffset())
		{
			unitCount = AxisCalculator.CountUnits(baseUnit, axisMax, axisMin, series.GetChart().IsDate1904());
			if (unitCount == 0)
			{
				unitCount = 1;
			}
		}
		else
		{
			unitCount = AxisCalculator.CountUnits(baseUnit, axisMax, axisMin, series.GetChart().IsDate1904()) + 1;
		}
		double unitWidth = (double)plotRect.Width / (double)unitCount;
		ArrayList connectorState = new ArrayList();
		// The loop runs over the parsed categories, and GetPoint(i) may return null for an index.
		// The group's members and stack index are looked up again on each pass.
		for (int i = 0; i < count; i++)
		{
			DataPoint2 point = series.GetPoints().GetPoint(i);
			float barWidth = (float)(unitWidth / (stackedSeriesCount - overlap * (stackedSeriesCount - 1) + gapWidth));
			float overlapWidth = barWidth * overlap;
			float gapSpace = barWidth * gapWidth;
			// Category values must parse as integers. The unit distance from axisMin sets the slot
			// start, and on-tick placement moves it back half a unit.
			int categoryValue = int.Parse(categories[i].ToString());
			categoryValue = AxisCalculator.NormalizeDate(baseUnit, categoryValue, series.GetChart().IsDate1904());
			int unitOffset = AxisCalculator.CountUnits(baseUnit, categoryValue, axisMin, series.GetChart().IsDate1904());
			float offset = (float)(unitWidth * (double)unitOffset);
			if (!categoryAxis.IsBetweenCategories() && !chart.IsCategoryOffset())
			{
				offset -= (float)(unitWidth / 2.0);
			}
			float barX = 0f;
			if (categoryAxis.IsReversed())
			{
				// A one-pixel nudge is applied in both directions. The reversed case mirrors the
				// slot across the plot and subtracts barWidth.
				barX = (float)plotRect.X + (float)plotRect.Width - offset - gapSpace / 2f - barWidth - 1f;
			}
			else
			{
				barX = (float)plotRect.X + offset + gapSpace / 2f + 1f;
			}
			IList groupSeries = seriesCollection.GetSeriesOfTypes(axisGroup, new ChartKind[]{ item });
			int stackIndex = seriesCollection.IndexOfSeries(series, axisGroup, new ChartKind[]{ item });
			if (stackIndex == -1)
			{
				return new ArrayList();
			}
			int seriesIndex = series.GetGroupIndex();
			// Stack members step left on a reversed axis and right otherwise, by barWidth minus
			// the overlap.
			if (categoryAxis.IsReversed())
			{
				barX = (float)(barX - (float)stackIndex * (barWidth - overlapWidth));
			}
			else
			{
				barX = (float)barX + (float)stackIndex * (barWidth - overlapWidth);
			}
			ArrayList connectorRects = new ArrayList();
			if (point != null)
			{
				double value = point.GetValue();
				double stackedValue = value;
				double total = 0.0;
				if (value >= 0.0)
				{
					for (int j = 0; j < stackIndex; j++)
					{
						DataPoint2 lowerPoint = ((ChartSeries2)groupSeries[j]).GetPoints().GetPoint(i);
						if (lowerPoint != null)
						{
							double lowerValue = lowerPoint.GetValue();
							if (lowerValue > 0.0)
							{
								stackedValue += lowerValue;
							}
						}
					}
				}
				else
				{
					for (int k = 0; k < stackIndex; k++)
					{
						DataPoint2 lowerPoint = ((ChartSeries2)groupSeries[k]).GetPoints().GetPoint(i);
						if (lowerPoint != null)
						{
							double lowerValue = lowerPoint.GetValue();
							if (lowerValue <= 0.0)
							{
								stackedValue += lowerValue;
							}
						}
					}
				}
				for (int l = 0; l < groupSeries.Count; l++)
				{
					DataPoint2 memberPoint = ((ChartSeries2)groupSeries[l]).GetPoints().GetPoint(i);
					if (memberPoint != null)
					{
						double memberValue = memberPoint.GetValue();
						total += System.Math.Abs(memberValue);
					}
				}
				// A category whose stack values are all zero is skipped, including its
				// DrawConnectorBetween call.
				if (total == 0.0
					|| total == 0.0)
				{
					continue;
				}
				float barHeight = (float)System.Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
				float barTop = (float)System.Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
				bool isZero = false;
				if (barHeight == 0f)
				{
					isZero = true;
				}
				ErrorBar errorBars = series.GetErrorBarsPrimary();
				// Unlike ComputeBarLayout, error bars are added here only for non-blank points.
				if (errorBars != null
					&& errorBars.GetDisplayType() != AuthScheme.Value2
					&& !point.IsBlank())
				{
					System.Drawing.PointF errorOrigin = new System.Drawing.PointF((float)barX + (float)barWidth / 2f, zeroY);
					double plusValue = 0.0;
					double minusValue = 0.0;
					float width = 0f;
					float height = 0f;
					if (errorBars != null)
					{
						switch (errorBars.GetValueType())
						{
						case NodeKind3.Value0:
							plusValue = ((errorBars.GetPlusValues().Count > i) ? errorBars.ToDouble(errorBars.GetPlusValues()[i]) : 0.0);
							minusValue = ((errorBars.GetMinusValues().Count > i) ? errorBars.ToDouble(errorBars.GetMinusValues()[i]) : 0.0);
							break;
						case NodeKind3.Value1:
							plusValue = errorBars.GetAmount();
							minusValue = plusValue;
							break;
						case NodeKind3.Value2:
							plusValue = errorBars.GetAmount() * System.Math.Abs(value) / 100.0;
							minusValue = plusValue;
							break;
						}
						minusValue = total != 0.0 ? minusValue * 100.0 / total : 0.0;
						plusValue = total != 0.0 ? plusValue * 100.0 / total : 0.0;
						width = (float)plusValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
						height = (float)minusValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
						if (!valueAxis.IsReversed())
						{
							if (value < 0.0)
							{
								errorOrigin.Y += barTop;
							}
							else
							{
								errorOrigin.Y -= barTop;
							}
						}
						else if (value < 0.0)
						{
							errorOrigin.Y -= barTop;
						}
						else
						{
							errorOrigin.Y += barTop;
						}
					}
					errorBars.AddBar(errorOrigin, width, height);
				}
				// Same vertical placement as ComputeBarLayout: positive values hang from zeroY
				// upward, negatives extend downward, and reversal swaps the two.
				if (!valueAxis.IsReversed())
				{
					if (value < 0.0)
					{
						barTop = zeroY + barTop - barHeight;
					}
					else
					{
						barTop = zeroY - barTop;
					}
				}
				else if (value < 0.0)
				{
					barTop = zeroY - barTop;
				}
				else
				{
					barTop = zeroY + barTop - barHeight;
				}
				if (point.GetFormat().HasBorder())
				{
					barHeight -= 1f;
				}
				System.Drawing.RectangleF barRect = new System.Drawing.RectangleF(barX, barTop, barWidth, barHeight + 1f);
				if (barRect.Y < (float)plotRect.Y)
				{
					barRect.Height -= (float)plotRect.Y - barRect.Y;
					barRect.Y = plotRect.Y;
				}
				if (barRect.Bottom > (float)(plotRect.Bottom + 1))
				{
					barRect.Height -= (float)barRect.Bottom - (float)plotRect.Bottom;
				}
				if (barRect.Right >= (float)plotRect.X
					&& barRect.Left <= (float)plotRect.Right)
				{
					if (barRect.X < (float)plotRect.X)
					{
						barRect.Width -= (float)plotRect.X - barRect.X;
						barRect.X = plotRect.X;
					}
					else if (barRect.Right > (float)plotRect.Right)
					{
						barRect.Width -= (float)barRect.Right - (float)plotRect.Right;
					}
					if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
					{
						// Blank points are neither drawn nor labelled here, but they can still add
						// connector pairs.
						if (!isZero
							&& !point.IsBlank())
						{
                            DrawDataBar(canvas, point, barRect, chart.GetPalette(series.GetColorIndex()).GetColor(seriesIndex), zeroY, valueAxis);
						}
						object[] labelInfo = new object[5];
						bool labelAbove;
						if (barRect.Y + barRect.Height / 2f < zeroY)
						{
							labelAbove = true;
						}
						else if (value != 0.0)
						{
							labelAbove = false;
						}
						else if (valueAxis.IsReversed())
						{
							labelAbove = false;
						}
						else
						{
							labelAbove = true;
						}
						labelInfo[0] = seriesIndex;
						labelInfo[1] = i;
						labelInfo[2] = barRect;
						labelInfo[3] = categoryAxis;
						labelInfo[4] = labelAbove;
						if (!point.IsBlank())
						{
							labelInfos.Add(labelInfo);
						}
						if (series.HasSeriesLines())
						{
							connectorRects.Add(barRect);
							connectorRects.Add(labelAbove);
						}
					}
				}
			}
			// Called for every category that is not skipped, including those with a null point. In
			// that case the list passed in is empty.
			DrawConnectorBetween(canvas, series, ref connectorState, connectorRects);
		}
		return labelInfos;
	}
}
