/*
 * Computes screen rectangles for the bars of one column-style series and returns each as an object
 * array (series number, point index, unclipped bounds, category axis, above-baseline flag), which
 * DrawDataLabels later unpacks in that same order to place labels. GetColumnLayouts splits the
 * plot width into equal slots per point, or hands off to GetCategoryLayouts, which maps each
 * category value to a slot through AxisIntervalMath. Both clip each bar to the plot area, drop
 * slivers, and pass visible bars to PlaceDataLabel. DrawSmoothedLine separately splits a series'
 * screen points into runs at gaps and draws each run through DrawSplineSeries or
 * DrawCurveSegments.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarLayout
{
	/// <summary>
	/// Returns an empty list when the series has no slot among the const_14 series of its axis
	/// group. Only points that are non-null, have imethod_2 false and are wide enough after
	/// clipping get an entry.
	/// </summary>
	internal static ArrayList GetColumnLayouts(IGraphicsCanvas canvas, ChartSeries series, Rectangle plotArea, float baseline, double originValue, int categoryCount)
	{
		ChartArea chartArea = series.method_2();
		SeriesCollection seriesCollection = chartArea.method_7();
		seriesCollection.Count.ToString();
		AccessLevel axisGroup;
		ChartAxis categoryAxis;
		ChartAxis valueAxis;
		int groupSeriesCount;
		// Axis group Value0 uses the method_1/method_9 axes, every other group uses the
		// method_2/method_10 pair; the series count is taken for the same group.
		if ((axisGroup = series.method_22()) == AccessLevel.Value0)
		{
			categoryAxis = chartArea.method_1();
			valueAxis = chartArea.method_9();
			groupSeriesCount = seriesCollection.method_14(AccessLevel.Value0);
		}
		else
		{
			categoryAxis = chartArea.method_2();
			valueAxis = chartArea.method_10();
			groupSeriesCount = seriesCollection.method_14(AccessLevel.Value1);
		}
		if (categoryAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
		{
			return BarLayout.GetCategoryLayouts(canvas, series, plotArea, baseline, originValue);
		}
		// When the value axis flag __n18dc… is set, max, min and origin all pass through
		// method_11, so the height ratio below is computed in that same space.
		double axisMax = (!valueAxis.__n18dc4d5e261718c95125c1b2()) ? valueAxis.__nd3d27c4a5258b3c1648283f7() : valueAxis.method_11(valueAxis.__nd3d27c4a5258b3c1648283f7());
		double axisMin = (!valueAxis.__n18dc4d5e261718c95125c1b2()) ? valueAxis.__n56e1a10eef361a7de3ba7295() : valueAxis.method_11(valueAxis.__n56e1a10eef361a7de3ba7295());
		originValue = ((!valueAxis.__n18dc4d5e261718c95125c1b2()) ? originValue : valueAxis.method_11(originValue));
		// Defaults of 0 overlap and a gap of 1.5 bar widths apply when the group has no series to
		// read them from; the stored values are percentages, hence the division by 100.
		float overlap = 0f;
		float gapWidth = 1.5f;
		ChartSeries groupSeries = chartArea.method_7().method_13(axisGroup);
		if (groupSeries != null)
		{
			overlap = groupSeries.__nd6c76e13bcba4c31455923d4() / 100f;
			gapWidth = groupSeries.__n3881cb4abec8244bb9f1f261() / 100f;
		}
		ArrayList layouts = new ArrayList();
		int slotCount = 0;
		int pointCount = categoryCount;
		if (categoryAxis.bool_12)
		{
			pointCount = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
		}
		if (categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81())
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
		int seriesIndex = seriesCollection.method_23(series, axisGroup, new ChartKind[]
		{
			ChartKind.const_14
		});
		if (seriesIndex == -1)
		{
			return layouts;
		}
		int seriesNumber = series.method_30();
		DataPointCollection dataPoints = series.method_11();
		for (int i = 0; i < dataPoints.Count; i++)
		{
			DataPoint dataPoint = dataPoints.method_1(i);
			// All series in the group plus one gap fill a slot. Example: slot 100, 3 series,
			// overlap 0, gap 1.5 gives 100/4.5 = 22.2 per bar and a 33.3 gap; with overlap 0.5 the
			// divisor is 3.5, so bars are 28.6 wide and step by 14.3.
			float barWidth = (float)slotWidth / (groupSeriesCount - overlap * (groupSeriesCount - 1) + gapWidth);
			float overlapWidth = barWidth * overlap;
			float gap = barWidth * gapWidth;
			float seriesOffset = seriesIndex * (barWidth - overlapWidth);
			float left = (float)slotWidth * (float)i + gap / 2f + seriesOffset;
			if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81())
			{
				left -= (float)(slotWidth / 2.0);
			}
			// On a reversed category axis the left edge is mirrored from the right side of the
			// plot, and barWidth is subtracted so the whole rectangle is mirrored, not just its
			// left edge.
			left = ((!categoryAxis.__n7031245003a5041e8b66955c()) ? ((float)plotArea.X + left) : ((float)plotArea.X + (float)plotArea.Width - left - barWidth));
			if (dataPoint != null && !dataPoint.imethod_2())
			{
				double value = dataPoint.__na85700f27edee9e1be1fc1c1();
				float barHeight = (float)(originValue - value) / (float)(axisMax - axisMin) * (float)plotArea.Height;
				bool isFlat = false;
				if (barHeight == 0f)
				{
					isFlat = true;
				}
				DataLabel2 errorBars = series.method_5();
				// errorBars.method_0 is called only when the DataLabel2 from method_5 exists and
				// its scheme is not Value2; the null check inside is then always true.
				if (errorBars != null && errorBars.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2)
				{
					PointF location = new PointF(left + barWidth / 2f, baseline);
					double plusAmount = 0.0;
					double minusAmount = 0.0;
					float plusLength = 0f;
					float minusLength = 0f;
					if (errorBars != null)
					{
						// Value0 reads per-point amounts from two lists indexed by point, using 0
						// when a list is too short; Value1 uses one fixed amount for both sides;
						// Value2 takes a percentage of |value|, e.g. 10 with value -40 gives 4.
						switch (errorBars.__n15afb8c282ceb822a70985bd())
						{
						case NodeKind3.Value0:
							plusAmount = ((errorBars.__n2766e60a59bd7d5e6080c40e().Count <= i) ? 0.0 : errorBars.method_3((Class1360)errorBars.__n2766e60a59bd7d5e6080c40e()[i]));
							minusAmount = ((errorBars.__nb5eaf72f420fd39c5074ef2c().Count <= i) ? 0.0 : errorBars.method_3((Class1360)errorBars.__nb5eaf72f420fd39c5074ef2c()[i]));
							break;
						case NodeKind3.Value1:
							plusAmount = errorBars.__nfe1efa6701e9c6ed86da6152();
							minusAmount = plusAmount;
							break;
						case NodeKind3.Value2:
							plusAmount = errorBars.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value) / 100.0;
							minusAmount = plusAmount;
							break;
						}
						plusLength = (float)plusAmount / (float)(axisMax - axisMin) * (float)plotArea.Height;
						minusLength = (float)minusAmount / (float)(axisMax - axisMin) * (float)plotArea.Height;
						// For negative values the plus length is flipped so it extends away from
						// the baseline, in the same direction as the bar.
						if (value < 0.0)
						{
							plusLength = -plusLength;
						}
						if (!valueAxis.__n7031245003a5041e8b66955c())
						{
							location.Y += barHeight;
						}
						else
						{
							location.Y -= barHeight;
						}
					}
					errorBars.method_0(location, plusLength, minusLength);
				}
				// Normalises to a positive height and a top edge. On a normal value axis a
				// negative height means the bar rises above the baseline; on a reversed axis a
				// positive height does.
				float top = baseline;
				if (!valueAxis.__n7031245003a5041e8b66955c())
				{
					if (barHeight < 0f)
					{
						barHeight = -barHeight;
						top -= barHeight;
					}
				}
				else if (barHeight < 0f)
				{
					barHeight = -barHeight;
				}
				else
				{
					top -= barHeight;
				}
				// The extra pixel of height is included in fullBounds too. fullBounds keeps the
				// unclipped rectangle for label placement, while barBounds is trimmed to the plot
				// area.
				RectangleF barBounds = new RectangleF(left, top, barWidth, barHeight + 1f);
				RectangleF fullBounds = new RectangleF(barBounds.X, barBounds.Y, barBounds.Width, barBounds.Height);
				if (barBounds.Y < (float)plotArea.Y)
				{
					barBounds.Height -= (float)plotArea.Y - barBounds.Y;
					barBounds.Y = (float)plotArea.Y;
				}
				// The bottom is trimmed only when it overshoots by more than one pixel, which
				// leaves room for the +1 added above.
				if (barBounds.Bottom > (float)plotArea.Bottom + 1f)
				{
					barBounds.Height -= barBounds.Bottom - (float)plotArea.Bottom;
				}
				// Bars lying completely left or right of the plot get no entry; partly visible
				// bars are cut at whichever side they cross.
				if (barBounds.Right >= (float)plotArea.X && barBounds.Left <= (float)plotArea.Right)
				{
					if (barBounds.X < (float)plotArea.X)
					{
						barBounds.Width -= (float)plotArea.X - barBounds.X;
						barBounds.X = (float)plotArea.X;
					}
					else if (barBounds.Right > (float)plotArea.Right)
					{
						barBounds.Width -= barBounds.Right - (float)plotArea.Right;
					}
					// Drops slivers whose visible width is under about a third of the full bar.
					// Example: barWidth 22 needs a visible width of at least 6. Flat bars still
					// get an entry but skip PlaceDataLabel.
					if (barBounds.Width + 1f >= (barWidth - 1f) / 3f)
					{
						if (!isFlat)
						{
							BarLayout.PlaceDataLabel(canvas, dataPoint, barBounds, baseline, valueAxis, plotArea);
						}
						layouts.Add(new object[]
						{
							seriesNumber,
							i,
							fullBounds,
							categoryAxis,
							barBounds.Y < baseline || (value == 0.0 && !valueAxis.__n7031245003a5041e8b66955c())
						});
					}
				}
			}
		}
		return layouts;
	}

	/// <summary>
	/// Hands the bounds to shape.method_2().method_10. When shape.method_3().method_3() is true, it
	/// takes half of method_4 off the width only if the width is larger than that half, keeps the
	/// height at least 1, and passes the result to method_16. RectangleF is a value type, so the
	/// caller's rectangle is not changed.
	/// </summary>
	private static void FitTitleBounds(IGraphicsCanvas canvas, BarShape shape, RectangleF bounds)
	{
		shape.method_2().method_10(bounds);
		if (shape.method_3().method_3())
		{
			if (bounds.Width > shape.method_3().method_4() / 2f)
			{
				bounds.Width -= shape.method_3().method_4() / 2f;
			}
			if (bounds.Height < 1f)
			{
				bounds.Height = 1f;
			}
			shape.method_3().method_16(bounds);
		}
	}

	/// <summary>
	/// Variant used when the category axis mode is Value2. Slots are counted between the axis min
	/// and max through AxisIntervalMath with the axis base unit, and each point's category value
	/// picks its slot. The loop runs over the category values, so method_1(i) may return null for
	/// points the series lacks.
	/// </summary>
	private static ArrayList GetCategoryLayouts(IGraphicsCanvas canvas, ChartSeries series, Rectangle plotArea, float baseline, double originValue)
	{
		ChartArea chartArea = series.method_2();
		chartArea.method_7().Count.ToString();
		SeriesCollection seriesCollection = chartArea.method_7();
		AccessLevel axisGroup = series.method_22();
		float overlap = 0f;
		float gapWidth = 1.5f;
		ChartSeries groupSeries = chartArea.method_7().method_13(axisGroup);
		if (groupSeries != null)
		{
			overlap = groupSeries.__nd6c76e13bcba4c31455923d4() / 100f;
			gapWidth = groupSeries.__n3881cb4abec8244bb9f1f261() / 100f;
		}
		ChartAxis categoryAxis;
		ChartAxis valueAxis;
		int groupSeriesCount;
		ArrayList categoryValues;
		if (axisGroup == AccessLevel.Value0)
		{
			categoryAxis = chartArea.method_1();
			valueAxis = chartArea.method_9();
			groupSeriesCount = seriesCollection.method_14(AccessLevel.Value0);
			categoryValues = SeriesValueHelper.smethod_84(chartArea.method_7().method_0(), chartArea.__nc9921ec50396ad7d9aecf10f());
		}
		else
		{
			categoryAxis = chartArea.method_2();
			valueAxis = chartArea.method_10();
			groupSeriesCount = seriesCollection.method_14(AccessLevel.Value1);
			categoryValues = SeriesValueHelper.smethod_84(chartArea.method_7().method_2(), chartArea.__nc9921ec50396ad7d9aecf10f());
		}
		double axisMax = (!valueAxis.__n18dc4d5e261718c95125c1b2()) ? valueAxis.__nd3d27c4a5258b3c1648283f7() : valueAxis.method_11(valueAxis.__nd3d27c4a5258b3c1648283f7());
		double axisMin = (!valueAxis.__n18dc4d5e261718c95125c1b2()) ? valueAxis.__n56e1a10eef361a7de3ba7295() : valueAxis.method_11(valueAxis.__n56e1a10eef361a7de3ba7295());
		originValue = ((!valueAxis.__n18dc4d5e261718c95125c1b2()) ? originValue : valueAxis.method_11(originValue));
		ArrayList layouts = new ArrayList();
		// Category values come from the group's series collection (method_0 or method_2) through
		// smethod_84, so their count, not the series' point count, bounds the loop.
		int count = categoryValues.Count;
		RankTier baseUnit = categoryAxis.__n02c48cb5daf7fcc504965c5f();
		int categoryMin = (int)categoryAxis.__n56e1a10eef361a7de3ba7295();
		int categoryMax = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
		int slotCount = 0;
		// Same slot rule as GetColumnLayouts, with counts measured in base-unit intervals: an
		// inside-slot axis needs the interval count plus one slot, and a boundary axis needs at
		// least one.
		if (categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81())
		{
			slotCount = AxisIntervalMath.smethod_32(baseUnit, categoryMax, categoryMin, chartArea.__nc9921ec50396ad7d9aecf10f()) + 1;
		}
		else
		{
			slotCount = AxisIntervalMath.smethod_32(baseUnit, categoryMax, categoryMin, chartArea.__nc9921ec50396ad7d9aecf10f());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)plotArea.Width / (double)slotCount;
		for (int i = 0; i < count; i++)
		{
			DataPoint dataPoint = series.method_11().method_1(i);
			float barWidth = (float)(slotWidth / (groupSeriesCount - overlap * (groupSeriesCount - 1) + gapWidth));
			float overlapWidth = barWidth * overlap;
			float gap = barWidth * gapWidth;
			// Each category value must print as an integer; int.Parse throws FormatException
			// otherwise. The value is adjusted by smethod_35, and then its slot index is measured
			// from categoryMin in the same units.
			int categoryValue = int.Parse(categoryValues[i].ToString());
			categoryValue = AxisIntervalMath.smethod_35(baseUnit, categoryValue, chartArea.__nc9921ec50396ad7d9aecf10f());
			int slotIndex = AxisIntervalMath.smethod_32(baseUnit, categoryValue, categoryMin, chartArea.__nc9921ec50396ad7d9aecf10f());
			float slotOffset = (float)(slotWidth * (double)slotIndex);
			if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81())
			{
				slotOffset -= (float)(slotWidth / 2.0);
			}
			// Unlike GetColumnLayouts, the half gap and a one-pixel inset are applied here, and on
			// a reversed axis the series offset is subtracted so series stack leftward.
			float left = 0f;
			if (categoryAxis.__n7031245003a5041e8b66955c())
			{
				left = (float)plotArea.X + (float)plotArea.Width - slotOffset - gap / 2f - barWidth - 1f;
			}
			else
			{
				left = (float)plotArea.X + slotOffset + gap / 2f + 1f;
			}
			int seriesIndex = seriesCollection.method_23(series, axisGroup, new ChartKind[]
			{
				ChartKind.const_14
			});
			// seriesIndex is looked up on every iteration; -1 returns whatever entries have been
			// collected up to that point.
			if (seriesIndex == -1)
			{
				return layouts;
			}
			int seriesNumber = series.method_30();
			if (categoryAxis.__n7031245003a5041e8b66955c())
			{
				left -= seriesIndex * (barWidth - overlapWidth);
			}
			else
			{
				left += seriesIndex * (barWidth - overlapWidth);
			}
			// From here on the bar height, error-bar anchor, clipping, sliver test and entry
			// layout match GetColumnLayouts, so any change there must be repeated here.
			if (dataPoint != null && !dataPoint.imethod_2())
			{
				double value = dataPoint.__na85700f27edee9e1be1fc1c1();
				float barHeight = (float)(originValue - value) / (float)(axisMax - axisMin) * (float)plotArea.Height;
				bool isFlat = false;
				if (barHeight == 0f)
				{
					isFlat = true;
				}
				DataLabel2 errorBars = series.method_5();
				if (errorBars != null && errorBars.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2)
				{
					PointF location = new PointF(left + barWidth / 2f, baseline);
					double plusAmount = 0.0;
					double minusAmount = 0.0;
					float plusLength = 0f;
					float minusLength = 0f;
					if (errorBars != null)
					{
						switch (errorBars.__n15afb8c282ceb822a70985bd())
						{
						case NodeKind3.Value0:
							plusAmount = ((errorBars.__n2766e60a59bd7d5e6080c40e().Count <= i) ? 0.0 : errorBars.method_3((Class1360)errorBars.__n2766e60a59bd7d5e6080c40e()[i]));
							minusAmount = ((errorBars.__nb5eaf72f420fd39c5074ef2c().Count <= i) ? 0.0 : errorBars.method_3((Class1360)errorBars.__nb5eaf72f420fd39c5074ef2c()[i]));
							break;
						case NodeKind3.Value1:
							plusAmount = errorBars.__nfe1efa6701e9c6ed86da6152();
							minusAmount = plusAmount;
							break;
						case NodeKind3.Value2:
							plusAmount = errorBars.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value) / 100.0;
							minusAmount = plusAmount;
							break;
						}
						plusLength = (float)plusAmount / (float)(axisMax - axisMin) * (float)plotArea.Height;
						minusLength = (float)minusAmount / (float)(axisMax - axisMin) * (float)plotArea.Height;
						if (value < 0.0)
						{
							plusLength = -plusLength;
						}
						if (!valueAxis.__n7031245003a5041e8b66955c())
						{
							location.Y += barHeight;
						}
						else
						{
							location.Y -= barHeight;
						}
					}
					errorBars.method_0(location, plusLength, minusLength);
				}
				float top = baseline;
				if (!valueAxis.__n7031245003a5041e8b66955c())
				{
					if (barHeight < 0f)
					{
						barHeight = -barHeight;
						top -= barHeight;
					}
				}
				else if (barHeight < 0f)
				{
					barHeight = -barHeight;
				}
				else
				{
					top -= barHeight;
				}
				RectangleF barBounds = new RectangleF(left, top, barWidth, barHeight + 1f);
				RectangleF fullBounds = new RectangleF(barBounds.X, barBounds.Y, barBounds.Width, barBounds.Height);
				if (barBounds.Y < (float)plotArea.Y)
				{
					barBounds.Height -= (float)plotArea.Y - barBounds.Y;
					barBounds.Y = (float)plotArea.Y;
				}
				if (barBounds.Bottom > (float)plotArea.Bottom + 1f)
				{
					barBounds.Height -= barBounds.Bottom - (float)plotArea.Bottom;
				}
				if (barBounds.Right >= (float)plotArea.X && barBounds.Left <= (float)plotArea.Right)
				{
					if (barBounds.X < (float)plotArea.X)
					{
						barBounds.Width -= (float)plotArea.X - barBounds.X;
						barBounds.X = (float)plotArea.X;
					}
					else if (barBounds.Right > (float)plotArea.Right)
					{
						barBounds.Width -= barBounds.Right - (float)plotArea.Right;
					}
					if (barBounds.Width + 1f >= (barWidth - 1f) / 3f)
					{
						if (!isFlat)
						{
							BarLayout.PlaceDataLabel(canvas, dataPoint, barBounds, baseline, valueAxis, plotArea);
						}
						layouts.Add(new object[]
						{
							seriesNumber,
							i,
							fullBounds,
							categoryAxis,
							barBounds.Y < baseline || (value == 0.0 && !valueAxis.__n7031245003a5041e8b66955c())
						});
					}
				}
			}
		}
		return layouts;
	}

	/// <summary>
	/// Stores a copy of the full bar bounds on the point when its fill kind is non-zero or the
	/// border's method_3 is set, then applies default colours before passing on trimmed bounds.
	/// </summary>
	private static void PlaceDataLabel(IGraphicsCanvas canvas, DataPoint dataPoint, RectangleF barBounds, float baseline, ChartAxis valueAxis, Rectangle plotArea)
	{
		if ((int)dataPoint.method_4().__nc87ddbf6c11dd6a6d5049953() != 0 || dataPoint.method_5().method_3())
		{
			dataPoint.method_11(new RectangleF(barBounds.X, barBounds.Y, barBounds.Width, barBounds.Height));
		}
		BarLayout.ApplyDefaultLabelColors(dataPoint);
		if ((int)dataPoint.method_4().__nc87ddbf6c11dd6a6d5049953() != 0)
		{
			// The fill rectangle is cut at the plot bottom unless the border's method_23 is set.
			if (barBounds.Bottom > (float)plotArea.Bottom && !dataPoint.method_5().method_23())
			{
				barBounds.Height -= barBounds.Bottom - (float)plotArea.Bottom;
			}
			dataPoint.method_4().method_10(barBounds);
		}
		// Half the border's method_4 value is taken off the width and height before they go to
		// method_16; this happens whether or not the fill branch ran.
		barBounds.Width -= dataPoint.method_5().method_4() / 2f;
		barBounds.Height -= dataPoint.method_5().method_4() / 2f;
		dataPoint.method_5().method_16(barBounds);
	}

	/// <summary>
	/// Acts only when fill.method_22 is true, fill.method_3 is false and the fill kind is non-zero.
	/// If method_3().__na7c… is 16 or less, an empty fill colour becomes white and the border
	/// becomes black unless its weight is Value3; above 16, the fill's own __n2a76… colour is
	/// applied through imethod_3.
	/// </summary>
	internal static void ApplyDefaultLabelColors(DataPoint dataPoint)
	{
		BrushFactory fill = dataPoint.method_4();
		ChartGridLines border = dataPoint.method_5();
		if (fill.method_22() && !fill.method_3() && (int)fill.__nc87ddbf6c11dd6a6d5049953() != 0)
		{
			if (dataPoint.method_3().__na7c6db6f34bc2d066b501e9e() <= 16)
			{
				if (fill.__n80af430740f799fc61e239b0().IsEmpty)
				{
					fill.imethod_3(Color.White);
				}
				if (border.__ne1c05a9c3998fd09030bbc05() != FontWeight2.Value3)
				{
					border.imethod_1(Color.Black);
					return;
				}
			}
			else
			{
				fill.imethod_3(fill.__n2a764e046afddfa751c43058());
			}
		}
	}

	/// <summary>
	/// Each entry must have the five-element layout built by GetColumnLayouts or
	/// GetCategoryLayouts, or the casts throw InvalidCastException.
	/// </summary>
	internal static void DrawDataLabels(IGraphicsCanvas canvas, ChartArea chartArea, ArrayList layouts)
	{
		for (int i = 0; i < layouts.Count; i++)
		{
			object[] entry = (object[])layouts[i];
			int seriesNumber = (int)entry[0];
			int pointIndex = (int)entry[1];
			RectangleF barBounds = (RectangleF)entry[2];
			ChartAxis axis = (ChartAxis)entry[3];
			bool isAbove = (bool)entry[4];
			// Font size is the chart area's __n978… value scaled by DefaultLineSpacing and
			// truncated to an int.
			int fontSize = (int)((float)chartArea.__n978b63399f0c1b0421ab4d4b() * DrawingUtilities.DefaultLineSpacing);
			BarLayout.PositionDataLabel(canvas, axis, seriesNumber, pointIndex, barBounds, isAbove, fontSize);
		}
	}

	/// <summary>
	/// Measures the label, centres it horizontally on the bar, chooses a vertical position from the
	/// alignment and the above flag, stores the rounded rectangle on the label's method_0 object,
	/// and draws it through smethod_1.
	/// </summary>
	private static void PositionDataLabel(IGraphicsCanvas canvas, ChartAxis axis, int seriesNumber, int pointIndex, RectangleF barBounds, bool isAbove, int fontSize)
	{
		SeriesCollection seriesCollection = axis.method_8().method_7();
		seriesCollection.method_9(seriesNumber);
		DataLabel dataLabel = seriesCollection.method_9(seriesNumber).method_11().method_1(pointIndex).method_7();
		SizeF labelSize = LabelFormatter.smethod_0(canvas, axis, seriesCollection, seriesNumber, pointIndex, fontSize);
		float x = barBounds.X + barBounds.Width / 2f - labelSize.Width / 2f;
		float y = 0f;
		LabelAlignment alignment = dataLabel.__na0b0105825508a37d8af78d0();
		// const_9 is swapped for the alignment that smethod_12 gives for the series' chart kind.
		if (alignment == LabelAlignment.const_9)
		{
			alignment = LabelFormatter.smethod_12(seriesCollection.method_9(seriesNumber).__nc67fd9afce6a35f293257508());
		}
		switch (alignment)
		{
		// Places the label outside the bar end. Example: bar top 50, label height 12, bar above
		// the baseline gives y = 50 - 12 - 1 = 37; below the baseline, the label starts 5 pixels
		// under the bar bottom.
		default:
			if (isAbove)
			{
				y = barBounds.Y - labelSize.Height;
				y += -1f;
			}
			else
			{
				y = barBounds.Y + barBounds.Height;
				y += 5f;
			}
			break;
		case LabelAlignment.const_1:
			y = barBounds.Y + barBounds.Height / 2f - labelSize.Height / 2f;
			break;
		// const_2 puts the label inside the bar at its baseline end, and const_3 inside at its far
		// end; the 1 and 5 pixel insets mirror those used outside.
		case LabelAlignment.const_2:
			if (isAbove)
			{
				y = barBounds.Y + barBounds.Height - labelSize.Height;
				y += -1f;
			}
			else
			{
				y = barBounds.Y;
				y += 5f;
			}
			break;
		case LabelAlignment.const_3:
			if (isAbove)
			{
				y = barBounds.Y;
				y += 5f;
			}
			else
			{
				y = barBounds.Y + barBounds.Height - labelSize.Height;
				y += -1f;
			}
			break;
		}
		// For const_14 series the label is pushed back so it does not pass the bar bottom (plus
		// int_0) for bars above the baseline, or start above the bar top for bars below it.
		if (seriesCollection.method_9(seriesNumber).method_26(new ChartKind[]
		{
			ChartKind.const_14
		}))
		{
			if (isAbove)
			{
				if (y + LabelFormatter.int_0 + labelSize.Height > barBounds.Bottom)
				{
					y -= y + LabelFormatter.int_0 + labelSize.Height - barBounds.Bottom;
				}
			}
			else if (y < barBounds.Y)
			{
				y += barBounds.Y - y;
			}
		}
		// x and y are rounded half up and the size is rounded up, so a label never ends up smaller
		// than its measured text; method_10 runs before rectangle_0 is read for drawing.
		dataLabel.method_0().rectangle_1 = new Rectangle(DrawingUtilities.RoundHalfUpToInt(x), DrawingUtilities.RoundHalfUpToInt(y), DrawingUtilities.CeilingToInt(labelSize.Width), DrawingUtilities.CeilingToInt(labelSize.Height));
		dataLabel.method_0().method_10();
		LabelFormatter.smethod_1(canvas, axis, seriesCollection, seriesNumber, pointIndex, dataLabel.method_0().rectangle_0);
	}

	/// <summary>
	/// Nulls, in the caller's list, every point that falls outside the clip bounds, then draws the
	/// remaining points in runs broken at nulls and missing data points. Smoothing mode and
	/// graphics state are saved first and restored at the end.
	/// </summary>
	internal static void DrawSmoothedLine(IGraphicsCanvas canvas, ChartSeries series, ArrayList points, Rectangle plotArea)
	{
		GraphicsState state = canvas.SaveState();
		SmoothingMode smoothingMode = canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.HighQuality);
		// The clip bounds are read before the plot area is excluded, so the culling test uses the
		// original clip. Point coordinates are divided by 10 before that test.
		RectangleF clipBounds = canvas.GetClipBounds();
		canvas.ExcludeRect(plotArea);
		for (int i = 0; i < points.Count; i++)
		{
			if (points[i] != null)
			{
				PointF point = (PointF)points[i];
				if (BarLayout.IsPointOutsideRectangle(new PointF(point.X / 10f, point.Y / 10f), clipBounds))
				{
					points[i] = null;
				}
			}
		}
		// In this branch every run of more than one point goes to DrawSplineSeries. Points whose
		// data point has imethod_8, imethod_10 or imethod_6 set are skipped without breaking the
		// run.
		if (series.__n204bc7c1ace79fcb31be8633())
		{
			if (points.Count > 1)
			{
				ArrayList segment = new ArrayList();
				for (int j = 0; j < points.Count; j++)
				{
					DataPoint dataPoint = series.method_11().method_1(j);
					// For kinds const_57 and const_58 the last position is checked against point
					// 0, so the closing point follows the first point's state.
					if (j == points.Count - 1 && (series.__nc67fd9afce6a35f293257508() == ChartKind.const_57 || series.__nc67fd9afce6a35f293257508() == ChartKind.const_58))
					{
						dataPoint = series.method_11().method_1(0);
					}
					if (dataPoint == null)
					{
						if (segment.Count > 1)
						{
							BarLayout.DrawSplineSeries(canvas, series, segment, plotArea);
						}
						segment.Clear();
					}
					else if (!dataPoint.imethod_8() && !dataPoint.imethod_10() && !dataPoint.imethod_6())
					{
						if (points[j] != null)
						{
							PointF value = (PointF)points[j];
							segment.Add(value);
						}
						else
						{
							if (segment.Count > 1)
							{
								BarLayout.DrawSplineSeries(canvas, series, segment, plotArea);
							}
							segment.Clear();
						}
					}
				}
				if (segment.Count > 1)
				{
					BarLayout.DrawSplineSeries(canvas, series, segment, plotArea);
				}
			}
		}
		else if (points.Count > 1)
		{
			// Otherwise each run is drawn by DrawCurveSegments with one data point's line style.
			// The search below finds the first usable point to open the run.
			ArrayList segment = new ArrayList();
			object firstPoint = null;
			DataPoint segmentPoint = null;
			int start;
			int k;
			for (k = 0; k < points.Count; k++)
			{
				DataPoint candidate = series.method_11().method_1(k);
				if (candidate == null || (!candidate.imethod_8() && !candidate.imethod_10() && !candidate.imethod_6()))
				{
					firstPoint = points[k];
					segmentPoint = candidate;
					if (firstPoint != null)
					{
						segment.Add(firstPoint);
					}
					break;
				}
			}
			start = 1;
			for (int i = start; i < points.Count; i++)
			{
				object current = points[i];
				DataPoint dataPoint = series.method_11().method_1(i);
				if (i == points.Count - 1 && (series.__nc67fd9afce6a35f293257508() == ChartKind.const_57 || series.__nc67fd9afce6a35f293257508() == ChartKind.const_58))
				{
					dataPoint = series.method_11().method_1(0);
				}
				if (dataPoint == null || (!dataPoint.imethod_8() && !dataPoint.imethod_10() && !dataPoint.imethod_6()))
				{
					if (dataPoint != null && current != null)
					{
						// When the line style (method_5().method_7) changes, the run so far is
						// drawn in the old style and a new run starts from its last point plus the
						// current one, so the line stays connected across the style change.
						if (segmentPoint != null && !dataPoint.method_5().method_7(segmentPoint.method_5()) && segment.Count > 1)
						{
							PointF[] segmentPoints = BarLayout.ToPointArray(segment);
							BarLayout.DrawCurveSegments(canvas, segmentPoints, segmentPoint);
							segmentPoint = dataPoint;
							PointF lastPoint = (PointF)segment[segment.Count - 1];
							segment.Clear();
							if (current != null)
							{
								segment.Add(lastPoint);
								segment.Add(current);
								continue;
							}
						}
						if (current != null)
						{
							segment.Add(current);
						}
						segmentPoint = dataPoint;
					}
					else
					{
						if (segment.Count > 1)
						{
							PointF[] segmentPoints = BarLayout.ToPointArray(segment);
							BarLayout.DrawCurveSegments(canvas, segmentPoints, segmentPoint);
						}
						segment.Clear();
						segmentPoint = dataPoint;
					}
				}
			}
			if (segment.Count > 1)
			{
				PointF[] segmentPoints = BarLayout.ToPointArray(segment);
				BarLayout.DrawCurveSegments(canvas, segmentPoints, segmentPoint);
			}
		}
		// The smoothing mode is reset before Restore, matching the order in which both were saved.
		canvas.SetSmoothingMode(smoothingMode);
		canvas.Restore(state);
	}

	/// <summary>
	/// Returns the angle at vertex in radians, using the law of cosines. Example: (0,0),(1,0),(1,1)
	/// gives sides 1, 1 and √2, so cos = 0 and the angle is π/2. A zero-length side yields NaN,
	/// which never passes the &lt; 30 test in DrawCurveSegments.
	/// </summary>
	private static double GetAngleBetween(PointF first, PointF vertex, PointF last)
	{
		double sideA = Math.Sqrt(Math.Pow((double)(vertex.Y - first.Y), 2.0) + Math.Pow((double)(vertex.X - first.X), 2.0));
		double sideB = Math.Sqrt(Math.Pow((double)(last.Y - vertex.Y), 2.0) + Math.Pow((double)(last.X - vertex.X), 2.0));
		double sideC = Math.Sqrt(Math.Pow((double)(last.Y - first.Y), 2.0) + Math.Pow((double)(last.X - first.X), 2.0));
		return Math.Acos((Math.Pow(sideA, 2.0) + Math.Pow(sideB, 2.0) - Math.Pow(sideC, 2.0)) / (2.0 * sideA * sideB));
	}

	/// <summary>
	/// Two points are drawn as a single line. Longer input is compacted, then walked in triples: a
	/// turn sharper than 30 degrees ends the current polyline, draws the current-to-next step as
	/// its own line, and starts a new run from that step.
	/// </summary>
	private static void DrawCurveSegments(IGraphicsCanvas canvas, PointF[] points, DataPoint dataPoint)
	{
		if (points.Length < 3)
		{
			dataPoint.method_5().method_14(points[0], points[1]);
			return;
		}
		BarLayout.CompactPoints(ref points);
		ArrayList run = new ArrayList();
		PointF previous = points[0];
		PointF current = points[1];
		run.Add(previous);
		run.Add(current);
		for (int i = 2; i < points.Length; i++)
		{
			PointF next = points[i];
			if (BarLayout.GetAngleBetween(previous, current, next) * 180.0 / 3.1415926535897931 < 30.0)
			{
				BarLayout.DrawPolyline(canvas, run, dataPoint);
				dataPoint.method_5().method_14(current, next);
				previous = current;
				current = next;
				run.Clear();
				run.Add(previous);
				run.Add(current);
			}
			else
			{
				run.Add(next);
				previous = current;
				current = next;
			}
		}
		if (run.Count > 1)
		{
			BarLayout.DrawPolyline(canvas, run, dataPoint);
		}
	}

	/// <summary>
	/// Two points go straight to method_14; longer runs become one GraphicsPath of joined lines
	/// drawn with the pen that method_18 builds for that path, and that pen is disposed after
	/// drawing.
	/// </summary>
	private static void DrawPolyline(IGraphicsCanvas canvas, ArrayList points, DataPoint dataPoint)
	{
		if (points.Count == 2)
		{
			dataPoint.method_5().method_14((PointF)points[0], (PointF)points[1]);
			return;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] linePoints = BarLayout.ToPointArray(points);
		graphicsPath.AddLines(linePoints);
		Pen pen = dataPoint.method_5().method_18(graphicsPath);
		canvas.DrawPathSimple(pen, graphicsPath);
		pen.Dispose();
	}

	/// <summary>
	/// Removes, in place, each point within one pixel on both axes of the last kept point. It stops
	/// once only two points remain, so a line always keeps its two ends.
	/// </summary>
	private static void RemoveDuplicatePoints(ArrayList points)
	{
		PointF previous = PointF.Empty;
		if (points.Count > 0)
		{
			previous = (PointF)points[0];
		}
		for (int i = 1; i < points.Count; i++)
		{
			PointF current = (PointF)points[i];
			if (points.Count <= 2)
			{
				break;
			}
			if (Math.Abs(previous.X - current.X) < 1f && Math.Abs(previous.Y - current.Y) < 1f)
			{
				points.RemoveAt(i);
				i--;
			}
			else
			{
				previous = (PointF)points[i];
			}
		}
	}

	/// <summary>
	/// Array counterpart of RemoveDuplicatePoints: close points are marked PointF.Empty and
	/// counted, then the array is rebuilt without the marked entries and handed back through ref.
	/// </summary>
	private static void CompactPoints(ref PointF[] points)
	{
		PointF previous = PointF.Empty;
		if (points.Length != 0)
		{
			previous = points[0];
		}
		int removed = 0;
		for (int i = 1; i < points.Length; i++)
		{
			PointF current = points[i];
			// Stops when only two points would remain, counting the ones already marked.
			if (points.Length - removed <= 2)
			{
				break;
			}
			if (Math.Abs(previous.X - current.X) < 1f && Math.Abs(previous.Y - current.Y) < 1f)
			{
				points[i] = PointF.Empty;
				removed++;
			}
			else
			{
				previous = points[i];
			}
		}
		if (removed > 0)
		{
			PointF[] array = new PointF[points.Length - removed];
			int index = 0;
			for (int i = 0; i < points.Length; i++)
			{
				if (!points[i].IsEmpty)
				{
					array[index] = points[i];
					index++;
				}
			}
			points = array;
		}
	}

	/// <summary>
	/// Unboxes each element in order; any element that is not a PointF throws InvalidCastException.
	/// </summary>
	internal static PointF[] ToPointArray(IList list)
	{
		PointF[] array = new PointF[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			array[i] = (PointF)list[i];
		}
		return array;
	}
}
