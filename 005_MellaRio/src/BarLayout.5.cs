/*
 * Lays out stacked column and line series on a rectangular plot area. Each point's value becomes a
 * percentage of its category total across the series group, scaled against the value axis range.
 * LayoutColumnSeries builds one rectangle per category, clips it to the plot area, places labels
 * and error offsets, and passes each visible bar to ConnectSegments, which links it to the
 * previous bar. LayoutLineSeries computes stacked points for every series in the group, draws the
 * current series' line, then scans all series per category for high-low lines and up/down bars.
 * Both return object arrays holding series order, category index, geometry and the category axis.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarLayout
{
	/// <summary>
	/// Each segment is a two-item list of the bar rectangle and its upward flag. The line runs from
	/// the previous bar's near edge to the current bar's facing edge, at the top corner when upward
	/// and the bottom corner otherwise.
	/// </summary>
	private static void ConnectSegments(IGraphicsCanvas canvas, ChartSeries series, ref ArrayList previousSegment, ArrayList currentSegment)
	{
		if (previousSegment.Count > 0 && currentSegment.Count > 0 && series.__n357fa0f58abce7dc57c17aff())
		{
			RectangleF previousRect = (RectangleF)previousSegment[0];
			bool previousUp = (bool)previousSegment[1];
			RectangleF currentRect = (RectangleF)currentSegment[0];
			bool currentUp = (bool)currentSegment[1];
			PointF startPos;
			PointF endPos;
			// The previous bar lies left on a normal axis, so the line goes from its right edge to
			// the current left edge. For example, previous X=10 with width 20 and current X=40
			// give a start x of 30 and an end x of 40. Otherwise the axis runs right to left and
			// the edges swap.
			if (previousRect.X < currentRect.X)
			{
				startPos = (previousUp ? new PointF(previousRect.Right, previousRect.Top) : new PointF(previousRect.Right, previousRect.Bottom));
				endPos = (currentUp ? new PointF(currentRect.Left, currentRect.Top) : new PointF(currentRect.Left, currentRect.Bottom));
			}
			else
			{
				startPos = (previousUp ? new PointF(previousRect.Left, previousRect.Top) : new PointF(previousRect.Left, previousRect.Bottom));
				endPos = (currentUp ? new PointF(currentRect.Right, currentRect.Top) : new PointF(currentRect.Right, currentRect.Bottom));
			}
			series.method_19().method_14(startPos, endPos);
		}
		// An empty current segment leaves the previous one in place, so a category with no drawn
		// bar does not break the chain. The next visible bar connects back to the last one drawn.
		if (currentSegment.Count > 0)
		{
			previousSegment = currentSegment;
		}
	}

	/// <summary>
	/// Returns one entry per recorded bar: order, category index, unclipped rectangle, category
	/// axis and upward flag. It returns early with what it has collected if the series is not found
	/// in its group.
	/// </summary>
	private static ArrayList LayoutColumnSeries(IGraphicsCanvas canvas, ChartSeries series, Rectangle plotArea)
	{
		ChartArea dataSerier = series.method_2();
		AccessLevel barDir = series.method_22();
		ChartKind type = ChartKind.const_16;
		int count = dataSerier.method_7().Count;
		SeriesCollection group = dataSerier.method_7();
		int seriesCount = group.method_17(barDir, type);
		// Both settings are percentages, so a setting of 50 becomes 0.5.
		float overlapRatio = series.__nd6c76e13bcba4c31455923d4() / 100f;
		float gapRatio = series.__n3881cb4abec8244bb9f1f261() / 100f;
		ChartAxis text;
		ChartAxis val;
		ArrayList categories;
		if (barDir == AccessLevel.Value0)
		{
			text = dataSerier.method_1();
			val = dataSerier.method_9();
			categories = SeriesValueHelper.smethod_84(dataSerier.method_7().method_0(), dataSerier.__nc9921ec50396ad7d9aecf10f());
		}
		else
		{
			text = dataSerier.method_2();
			val = dataSerier.method_10();
			categories = SeriesValueHelper.smethod_84(dataSerier.method_7().method_2(), dataSerier.__nc9921ec50396ad7d9aecf10f());
		}
		float zeroLine = 0f;
		// This is the screen Y of value zero. On a normal axis it is plotArea.Y +
		// max/(max-min)*Height. For example, min -50, max 100, Y 0 and Height 300 give 200. When
		// the axis flag is set, the same fraction is measured up from the bottom.
		zeroLine = (!val.__n7031245003a5041e8b66955c() ? ((float)plotArea.Y + (float)val.__nd3d27c4a5258b3c1648283f7() / (float)(val.__nd3d27c4a5258b3c1648283f7() - val.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height) : ((float)plotArea.Bottom - (float)val.__nd3d27c4a5258b3c1648283f7() / (float)(val.__nd3d27c4a5258b3c1648283f7() - val.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height));
		int axisMin = val.__n56e1a10eef361a7de3ba7295();
		int axisMax = val.__nd3d27c4a5258b3c1648283f7();
		ArrayList result = new ArrayList();
		int categoryCount = categories.Count;
		RankTier catValueType = text.__n02c48cb5daf7fcc504965c5f();
		int categoryMin = (int)text.__n56e1a10eef361a7de3ba7295();
		int categoryMax = (int)text.__nd3d27c4a5258b3c1648283f7();
		int slotCount = 0;
		// When either flag is set, categories sit between ticks and get one more slot than the
		// count from smethod_32. Otherwise the count is used as is, raised to 1 when zero. For
		// example, a count of 4 with width 400 gives slot widths of 80 or 100.
		slotCount = ((text.__n3f0903e7038c3d6a89ebfffa() || dataSerier.__n0af72d3f56f39a01b652fd81()) ? AxisIntervalMath.smethod_32(catValueType, categoryMax, categoryMin, dataSerier.__nc9921ec50396ad7d9aecf10f()) + 1 : ((AxisIntervalMath.smethod_32(catValueType, categoryMax, categoryMin, dataSerier.__nc9921ec50396ad7d9aecf10f()) == 0) ? 1 : AxisIntervalMath.smethod_32(catValueType, categoryMax, categoryMin, dataSerier.__nc9921ec50396ad7d9aecf10f())));
		double slotWidth = (double)plotArea.Width / (double)slotCount;
		ArrayList previousSegment = new ArrayList();
		for (int i = 0; i < categoryCount; i++)
		{
			DataPoint dataPoint = series.method_11().method_1(i);
			// The slot is shared by seriesCount bars that overlap by the overlap ratio, plus one
			// gap. For example, slot 100, three series, overlap 0.5 and gap 1.5 give 100/(3-1+1.5)
			// = 28.57. Each series then shifts by 14.29, and the gap is 42.86.
			float barWidth = (float)(slotWidth / (double)((float)seriesCount - overlapRatio * (float)(seriesCount - 1) + gapRatio));
			float overlapWidth = barWidth * overlapRatio;
			float gapWidth = barWidth * gapRatio;
			// This throws if the category's text is not an integer.
			int categoryValue = int.Parse(categories[i].ToString());
			categoryValue = AxisIntervalMath.smethod_35(catValueType, categoryValue, dataSerier.__nc9921ec50396ad7d9aecf10f());
			int slotIndex = AxisIntervalMath.smethod_32(catValueType, categoryValue, categoryMin, dataSerier.__nc9921ec50396ad7d9aecf10f());
			float offset = (float)(slotWidth * (double)slotIndex);
			if (!text.__n3f0903e7038c3d6a89ebfffa() && !dataSerier.__n0af72d3f56f39a01b652fd81())
			{
				// Without the between-ticks mode, slot positions fall on ticks, so the bar group
				// is moved back half a slot to center on the tick.
				offset -= (float)(slotWidth / 2.0);
			}
			float barX = 0f;
			// On a reversed category axis the bar is placed leftward from the right edge. Half the
			// gap is on each side, with a one-pixel inset.
			barX = (text.__n7031245003a5041e8b66955c() ? ((float)plotArea.X + (float)plotArea.Width - offset - gapWidth / 2f - barWidth - 1f) : ((float)plotArea.X + offset + gapWidth / 2f + 1f));
			IList systemList = group.method_21(barDir, new ChartKind[] { type });
			int seriesIndex = group.method_23(series, barDir, new ChartKind[] { type });
			if (seriesIndex == -1)
			{
				return result;
			}
			int order = series.method_30();
			if (text.__n7031245003a5041e8b66955c())
			{
				barX -= (float)(seriesIndex * (barWidth - overlapWidth));
			}
			else
			{
				barX += (float)(seriesIndex * (barWidth - overlapWidth));
			}
			ArrayList currentSegment = new ArrayList();
			if (dataPoint != null)
			{
				double value = dataPoint.__na85700f27edee9e1be1fc1c1();
				double stackedValue = value;
				double total = 0.0;
				// Positive values stack only on earlier series' positive values, and negative
				// values only on earlier non-positive ones. For example, earlier values 30 and -10
				// with a current value of 20 give a stacked value of 50.
				if (value >= 0.0)
				{
					for (int j = 0; j < seriesIndex; j++)
					{
						DataPoint otherPoint = ((ChartSeries)systemList[j]).method_11().method_1(i);
						if (otherPoint != null)
						{
							double otherValue = otherPoint.__na85700f27edee9e1be1fc1c1();
							if (otherValue > 0.0)
							{
								stackedValue += otherValue;
							}
						}
					}
				}
				else
				{
					for (int k = 0; k < seriesIndex; k++)
					{
						DataPoint otherPoint = ((ChartSeries)systemList[k]).method_11().method_1(i);
						if (otherPoint != null)
						{
							double otherValue = otherPoint.__na85700f27edee9e1be1fc1c1();
							if (otherValue <= 0.0)
							{
								stackedValue += otherValue;
							}
						}
					}
				}
				// The total is the sum of absolute values of every series in the group at this
				// category. For example, 30, -10 and 20 give 60.
				for (int l = 0; l < systemList.Count; l++)
				{
					DataPoint otherPoint = ((ChartSeries)systemList[l]).method_11().method_1(i);
					if (otherPoint != null)
					{
						double otherValue = otherPoint.__na85700f27edee9e1be1fc1c1();
						total += Math.Abs(otherValue);
					}
				}
				if (total != 0.0)
				{
					// The value's share of the total, in percent, is mapped through the axis range
					// to pixels. For example, 20/60 is 33.3%, and on an axis of 0..100 with height
					// 300 that is 100 px. The stacked value 50 gives 250 px.
					float barHeight = (float)Math.Abs(value) * 100f / (float)total / (float)(axisMax - axisMin) * (float)plotArea.Height;
					float stackedHeight = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(axisMax - axisMin) * (float)plotArea.Height;
					bool isEmpty = false;
					if (barHeight == 0f)
					{
						isEmpty = true;
					}
					DataLabel2 dataLabel = series.method_5();
					if (dataLabel != null && dataLabel.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2)
					{
						// The label anchor starts at the zero line under the bar center. It is
						// then moved by the stacked height to the outer end of the stack.
						PointF labelPoint = new PointF(barX + barWidth / 2f, zeroLine);
						double errorPlus = 0.0;
						double errorMinus = 0.0;
						float plusOffset = 0f;
						float minusOffset = 0f;
						if (dataLabel != null)
						{
							// Value0 reads per-point plus and minus amounts, using 0 when a list
							// is shorter than the index. Value1 uses one fixed amount. Value2
							// takes that amount as a percentage of |value|. The amounts are then
							// rescaled by the total and converted to pixels.
							switch (dataLabel.__n15afb8c282ceb822a70985bd())
							{
							case NodeKind3.Value0:
								errorPlus = ((dataLabel.__n2766e60a59bd7d5e6080c40e().Count <= i) ? 0.0 : dataLabel.method_3(dataLabel.__n2766e60a59bd7d5e6080c40e()[i]));
								errorMinus = ((dataLabel.__nb5eaf72f420fd39c5074ef2c().Count <= i) ? 0.0 : dataLabel.method_3(dataLabel.__nb5eaf72f420fd39c5074ef2c()[i]));
								break;
							case NodeKind3.Value1:
								errorPlus = dataLabel.__nfe1efa6701e9c6ed86da6152();
								errorMinus = errorPlus;
								break;
							case NodeKind3.Value2:
								errorPlus = dataLabel.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value) / 100.0;
								errorMinus = errorPlus;
								break;
							}
							errorMinus = total != 0.0 ? errorMinus * 100.0 / total : 0.0;
							errorPlus = total != 0.0 ? errorPlus * 100.0 / total : 0.0;
							plusOffset = (float)errorPlus / (float)(axisMax - axisMin) * (float)plotArea.Height;
							minusOffset = (float)errorMinus / (float)(axisMax - axisMin) * (float)plotArea.Height;
							if (!val.__n7031245003a5041e8b66955c())
							{
								if (value < 0.0)
								{
									labelPoint.Y += stackedHeight;
								}
								else
								{
									labelPoint.Y -= stackedHeight;
								}
							}
							else if (value < 0.0)
							{
								labelPoint.Y -= stackedHeight;
							}
							else
							{
								labelPoint.Y += stackedHeight;
							}
						}
						dataLabel.method_0(labelPoint, plusOffset, minusOffset);
					}
					// stackedHeight is reused here as the bar's top Y. A positive bar on a normal
					// axis starts at zeroLine minus the stack. A negative bar starts where the
					// earlier stack ends, so its far edge is at zeroLine plus the stack. For
					// example, zeroLine 300, stack 250 and bar 100 put the top at 50.
					stackedHeight = ((!val.__n7031245003a5041e8b66955c()) ? ((!(value < 0.0)) ? (zeroLine - stackedHeight) : (zeroLine + stackedHeight - barHeight)) : ((!(value < 0.0)) ? (zeroLine + stackedHeight - barHeight) : (zeroLine - stackedHeight)));
					if (dataPoint.method_5().method_3())
					{
						// With method_3 true, this cancels the extra pixel added to the height
						// below.
						barHeight -= 1f;
					}
					RectangleF barRect = new RectangleF(barX, stackedHeight, barWidth, barHeight + 1f);
					// The unclipped copy is what goes into the result. The clipped rectangle is
					// used for labels and connectors.
					RectangleF fullRect = new RectangleF(barRect.X, barRect.Y, barRect.Width, barRect.Height);
					if (barRect.Y < (float)plotArea.Y)
					{
						barRect.Height -= (float)plotArea.Y - barRect.Y;
						barRect.Y = plotArea.Y;
					}
					// Overshoot of up to one pixel past the bottom is tolerated. Beyond that, the
					// bar is trimmed to the bottom edge.
					if (barRect.Bottom > (float)(plotArea.Bottom + 1))
					{
						barRect.Height -= barRect.Bottom - (float)plotArea.Bottom;
					}
					// Bars lying fully outside the plot horizontally are neither recorded nor
					// connected.
					if (!(barRect.Right < (float)plotArea.X) && !(barRect.Left > (float)plotArea.Right))
					{
						if (barRect.X < (float)plotArea.X)
						{
							barRect.Width -= (float)plotArea.X - barRect.X;
							barRect.X = plotArea.X;
						}
						else if (barRect.Right > (float)plotArea.Right)
						{
							barRect.Width -= barRect.Right - (float)plotArea.Right;
						}
						// Bars clipped narrower than about a third of the full width are dropped.
						// For example, a width of 28.57 needs at least 8.19 px remaining.
						if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
						{
							if (!isEmpty)
							{
								PlaceDataLabel(canvas, dataPoint, barRect, zeroLine, val, plotArea);
							}
							// A bar counts as upward when its center is above the zero line, or
							// when its value is zero on a non-reversed value axis.
							bool upward = barRect.Y + barRect.Height / 2f < zeroLine || (value == 0.0 && !val.__n7031245003a5041e8b66955c());
							// Points flagged by imethod_2 are left out of the result but can still
							// join the connector chain.
							if (!dataPoint.imethod_2())
							{
								result.Add(new object[5] { order, i, fullRect, text, upward });
							}
							if (series.__n357fa0f58abce7dc57c17aff())
							{
								currentSegment.Add(barRect);
								currentSegment.Add(upward);
							}
						}
					}
				}
			}
			// This is called for every category, including ones with no bar, so previousSegment
			// carries across gaps.
			ConnectSegments(canvas, series, ref previousSegment, currentSegment);
		}
		return result;
	}

	internal static ArrayList LayoutLineSeries(IGraphicsCanvas canvas, ChartSeries series, Rectangle plotArea, float plotBottom, int maxPointCount)
	{
		ChartArea dataSerier = series.method_2();
		ChartKind[] type = new ChartKind[2]
		{
			ChartKind.const_39,
			ChartKind.const_42
		};
		AccessLevel barDir = series.method_22();
		ChartAxis text;
		ChartAxis val;
		if (barDir == AccessLevel.Value0)
		{
			text = dataSerier.method_1();
			val = dataSerier.method_9();
		}
		else
		{
			text = dataSerier.method_2();
			val = dataSerier.method_10();
		}
		// Category axes in mode Value2 are handled entirely by CreateSeriesPoints.
		if (text.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
		{
			return CreateSeriesPoints(canvas, series, plotArea, plotBottom);
		}
		float zeroLine = 0f;
		zeroLine = (!val.__n7031245003a5041e8b66955c() ? ((float)plotArea.Y + (float)val.__nd3d27c4a5258b3c1648283f7() / (float)(val.__nd3d27c4a5258b3c1648283f7() - val.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height) : ((float)plotArea.Bottom - (float)val.__nd3d27c4a5258b3c1648283f7() / (float)(val.__nd3d27c4a5258b3c1648283f7() - val.__n56e1a10eef361a7de3ba7295()) * (float)plotArea.Height));
		SeriesCollection group = dataSerier.method_7();
		int count = group.Count;
		float gapRatio = series.__n3881cb4abec8244bb9f1f261() / 100f;
		int axisMin = val.__n56e1a10eef361a7de3ba7295();
		int axisMax = val.__nd3d27c4a5258b3c1648283f7();
		bool showDropLines = series.__n1c9be2ad2374a9c64c0c951e();
		ChartGridLines dropLines = series.method_14();
		ChartGridLines highLowLines = series.method_15();
		BarShape upBars = series.method_17();
		BarShape downBars = series.method_18();
		ArrayList result = new ArrayList();
		int slotCount = 0;
		int categoryCount = maxPointCount;
		if (text.bool_12)
		{
			categoryCount = (int)text.__nd3d27c4a5258b3c1648283f7();
		}
		// When either flag is set, every category gets a slot. Otherwise points sit on slot
		// boundaries, giving categoryCount-1 slots with a minimum of 1. For example, five points
		// across 400 px give a slot width of 80 or 100.
		slotCount = ((text.__n3f0903e7038c3d6a89ebfffa() || dataSerier.__n0af72d3f56f39a01b652fd81()) ? categoryCount : ((categoryCount - 1 == 0) ? 1 : (categoryCount - 1)));
		double slotWidth = (double)plotArea.Width / (double)slotCount;
		ArrayList seriesPoints = new ArrayList();
		ArrayList linePoints = new ArrayList();
		// Every line series in the group is processed, so peer points are known for high-low lines
		// and up/down bars. Only the current series is labelled, drawn and added to the result.
		IList systemList = group.method_21(barDir, type);
		for (int j = 0; j < systemList.Count; j++)
		{
			ChartSeries lineSeries = (ChartSeries)systemList[j];
			// With method_36 set, only the current series is computed.
			if (dataSerier.method_36() && !lineSeries.Equals(series))
			{
				continue;
			}
			// When neither up/down bars nor high-low lines are enabled, the other series are not
			// needed and are skipped.
			if (!series.__n23babd11e932617e38103663() && !series.__ndb2a47a4184e4a96613dc187() && !lineSeries.Equals(series))
			{
				continue;
			}
			int seriesIndex = group.method_23(lineSeries, barDir, type);
			int order = lineSeries.method_30();
			ArrayList points = new ArrayList();
			DataPointCollection dataPoints = lineSeries.method_11();
			for (int k = 0; k < maxPointCount; k++)
			{
				DataPoint point = dataPoints.method_1(k);
				if (point == null || point.imethod_2())
				{
					// Null placeholders keep list positions equal to category indexes. The
					// high-low scan below relies on this alignment.
					points.Add(null);
					if (lineSeries.Equals(series))
					{
						linePoints.Add(null);
					}
					continue;
				}
				// For example, slot width 100 and k=2 give 201, or 251 when centered in the slot.
				// A reversed axis then measures x from the right edge.
				double x = (float)slotWidth * (float)k + 1f;
				if (text.__n3f0903e7038c3d6a89ebfffa() || dataSerier.__n0af72d3f56f39a01b652fd81())
				{
					x += (float)(slotWidth / 2.0);
				}
				x = ((!text.__n7031245003a5041e8b66955c()) ? ((float)plotArea.X + (float)x) : ((float)plotArea.X + (float)plotArea.Width - (float)x));
				double value = point.__na85700f27edee9e1be1fc1c1();
				double stackedValue = value;
				double total = 0.0;
				if (value >= 0.0)
				{
					for (int l = 0; l < seriesIndex; l++)
					{
						DataPoint otherPoint = ((ChartSeries)systemList[l]).method_11().method_1(k);
						if (otherPoint != null)
						{
							double otherValue = otherPoint.__na85700f27edee9e1be1fc1c1();
							if (otherValue > 0.0)
							{
								stackedValue += otherValue;
							}
						}
					}
				}
				else
				{
					for (int m = 0; m < seriesIndex; m++)
					{
						DataPoint otherPoint = ((ChartSeries)systemList[m]).method_11().method_1(k);
						if (otherPoint != null)
						{
							double otherValue = otherPoint.__na85700f27edee9e1be1fc1c1();
							if (otherValue <= 0.0)
							{
								stackedValue += otherValue;
							}
						}
					}
				}
				for (int n = 0; n < systemList.Count; n++)
				{
					DataPoint otherPoint = ((ChartSeries)systemList[n]).method_11().method_1(k);
					if (otherPoint != null)
					{
						double otherValue = otherPoint.__na85700f27edee9e1be1fc1c1();
						total += Math.Abs(otherValue);
					}
				}
				float y = 0f;
				if (total != 0.0)
				{
					// This uses the same percentage mapping as the column layout, applied to the
					// stacked value. y is the distance from the zero line.
					y = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(axisMax - axisMin) * (float)plotArea.Height;
				}
				DataLabel2 dataLabel = series.method_5();
				if (dataLabel != null && dataLabel.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2 && lineSeries.Equals(series))
				{
					PointF labelPoint = new PointF((float)x, zeroLine);
					double errorPlus = 0.0;
					double errorMinus = 0.0;
					float plusOffset = 0f;
					float minusOffset = 0f;
					if (dataLabel != null)
					{
						switch (dataLabel.__n15afb8c282ceb822a70985bd())
						{
						case NodeKind3.Value0:
							errorPlus = ((dataLabel.__n2766e60a59bd7d5e6080c40e().Count <= k) ? 0.0 : dataLabel.method_3(dataLabel.__n2766e60a59bd7d5e6080c40e()[k]));
							errorMinus = ((dataLabel.__nb5eaf72f420fd39c5074ef2c().Count <= k) ? 0.0 : dataLabel.method_3(dataLabel.__nb5eaf72f420fd39c5074ef2c()[k]));
							break;
						case NodeKind3.Value1:
							errorPlus = dataLabel.__nfe1efa6701e9c6ed86da6152();
							errorMinus = errorPlus;
							break;
						case NodeKind3.Value2:
							errorPlus = dataLabel.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value) / 100.0;
							errorMinus = errorPlus;
							break;
						}
						// A zero total leaves the error amounts in value units unscaled.
						if (total != 0.0)
						{
							errorMinus = errorMinus * 100.0 / total;
							errorPlus = errorPlus * 100.0 / total;
						}
						plusOffset = (float)errorPlus / (float)(axisMax - axisMin) * (float)plotArea.Height;
						minusOffset = (float)errorMinus / (float)(axisMax - axisMin) * (float)plotArea.Height;
						if (!val.__n7031245003a5041e8b66955c())
						{
							if (value < 0.0)
							{
								labelPoint.Y += y;
							}
							else
							{
								labelPoint.Y -= y;
							}
						}
						else if (value < 0.0)
						{
							labelPoint.Y -= y;
						}
						else
						{
							labelPoint.Y += y;
						}
					}
					if (lineSeries.Equals(series))
					{
						dataLabel.method_0(labelPoint, plusOffset, minusOffset);
					}
				}
				// This converts the distance into a screen Y, above or below the zero line
				// depending on the sign and the axis direction.
				y = ((!val.__n7031245003a5041e8b66955c()) ? ((!(value < 0.0)) ? (zeroLine - y) : (zeroLine + y)) : ((!(value < 0.0)) ? (zeroLine + y) : (zeroLine - y)));
				PointF location = new PointF((float)x, y);
				points.Add(location);
				if (lineSeries.Equals(series))
				{
					if (showDropLines)
					{
						// The drop line runs straight down from the point to plotBottom.
						dropLines.method_12((float)x, y, (float)x, plotBottom);
					}
					linePoints.Add(location);
					result.Add(new object[4] { order, k, location, text });
				}
			}
			if (lineSeries.Equals(series))
			{
				DrawSmoothedLine(canvas, lineSeries, points, plotArea);
			}
			seriesPoints.Add(points);
		}
		if (!dataSerier.method_36())
		{
			for (int index = 0; index < maxPointCount; index++)
			{
				bool hasHigh = false;
				bool hasLow = false;
				float high = 0f;
				float low = 0f;
				float pointX = 0f;
				bool hasFirst = false;
				bool hasLast = false;
				float firstY = 0f;
				float lastY = 0f;
				// After two points, high holds the largest Y and low the smallest. A single
				// available point sets high only, so no high-low line is drawn.
				for (int seriesNo = 0; seriesNo < seriesPoints.Count; seriesNo++)
				{
					ArrayList points = (ArrayList)seriesPoints[seriesNo];
					if (points.Count <= index || points[index] == null)
					{
						continue;
					}
					PointF point = (PointF)points[index];
					pointX = point.X;
					if (!hasHigh)
					{
						high = point.Y;
						hasHigh = true;
					}
					else if (!hasLow)
					{
						if (high < point.Y)
						{
							low = high;
							high = point.Y;
							hasLow = true;
						}
						else
						{
							low = point.Y;
							hasLow = true;
						}
					}
					else
					{
						if (high < point.Y)
						{
							high = point.Y;
						}
						if (low > point.Y)
						{
							low = point.Y;
						}
					}
					// firstY comes only from the first series in the list and lastY only from the
					// last. With a single series neither bar side is set, so no up/down bar is
					// drawn.
					if (seriesNo == 0)
					{
						firstY = point.Y;
						hasFirst = true;
					}
					else if (seriesNo == seriesPoints.Count - 1)
					{
						lastY = point.Y;
						hasLast = true;
					}
				}
				if (series.__ndb2a47a4184e4a96613dc187() & hasHigh & hasLow)
				{
					highLowLines.method_12(pointX, high, pointX, low);
				}
				if (!series.__n23babd11e932617e38103663() || !(hasFirst & hasLast))
				{
					continue;
				}
				// For example, slot width 100 and gap ratio 1.5 give a bar 40 px wide, centered on
				// the point.
				int barWidth = (int)((double)slotWidth / (double)(1f + gapRatio));
				RectangleF barRect = default(RectangleF);
				// A first Y at or above the last on screen (a smaller or equal Y) uses the
				// down-bar style. For example, firstY 100 and lastY 160 give a 60 px bar starting
				// at Y 100.
				if (firstY <= lastY)
				{
					barRect.Width = barWidth;
					barRect.Height = lastY - firstY;
					barRect.X = pointX - barRect.Width / 2f;
					barRect.Y = firstY;
					FitTitleBounds(canvas, downBars, barRect);
				}
				else
				{
					barRect.Width = barWidth;
					barRect.Height = firstY - lastY;
					barRect.X = pointX - barRect.Width / 2f;
					barRect.Y = lastY;
					FitTitleBounds(canvas, upBars, barRect);
				}
			}
		}
		// Error bars are drawn for both label objects of the series, method_5 and method_6.
		DrawingUtilities.DrawErrorBars(canvas, series.method_5(), series.method_24(), plotArea);
		DrawingUtilities.DrawErrorBars(canvas, series.method_6(), series.method_24(), plotArea);
		if (!dataSerier.method_36())
		{
			// Connectors use only the current series' points, with null gaps, and are skipped when
			// method_36 is set.
			ConnectorRenderer.smethod_1(canvas, series, linePoints, plotArea);
		}
		return result;
	}
}
