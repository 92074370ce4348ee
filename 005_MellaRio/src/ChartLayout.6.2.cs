/*
 * Lays out bar geometry and label anchor points for a chart model. CollectCellBoxes works on one
 * series: for each category it builds a horizontal bar whose length is that series' share of the
 * category's absolute total. It passes each bar to DrawBarFrame, positions the series' error bar,
 * and returns one box entry per point. LayoutColumns computes label anchors for every visible
 * series in every category and hands the whole list to DrawLabels at once. When the category axis
 * uses a Date scale, LayoutColumns hands the work to LayoutRows, which places each category by its
 * slot between the axis minimum and maximum rather than by its index.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
	/// <summary>
	/// Returns an ArrayList of object[4] entries {series number, category index, clipped
	/// RectangleF, whether the bar points right of origin}; origin is the x pixel the bars grow
	/// from and bounds is the plot area. An entry is added only for points that survive clipping
	/// and the size test and whose __n5feceb66ffc86f38d952786c() is false.
	/// </summary>
	private static ArrayList CollectCellBoxes(RenderContext context, ChartModel2 chart, DataSeries series, Rectangle bounds, float origin)
	{
		AxisKind axisKind = series.mvm();
		TokenKind barKind = TokenKind.Bar;
		SeriesCollection allSeries = chart.ahbx();
		int count = allSeries.Count;
		ValueRange categoryAxis;
		ValueRange valueAxis;
		int clusterCount;
		ArrayList categories;
		// A series not on the primary axis uses the secondary axes, the secondary bar count and
		// the secondary category list; both branches read categories from the chart's series
		// collection.
		if (axisKind != AxisKind.Primary)
		{
			categoryAxis = chart.ahbt();
			valueAxis = chart.ahca();
			clusterCount = allSeries.arxs(AxisKind.Secondary, barKind);
			categories = ChartLayoutHelper.CollectChildLists((IList)chart.ahbx().arxr(), chart.__n7a61b53701befdae0eeeffae());
		}
		else
		{
			categoryAxis = chart.__n4a44dc15364204a80fe80e90();
			valueAxis = chart.ahbz();
			clusterCount = allSeries.arxs(AxisKind.Primary, barKind);
			categories = ChartLayoutHelper.CollectChildLists((IList)chart.ahbx().arxp(), chart.__n7a61b53701befdae0eeeffae());
		}
		valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		// Both settings are stored as percentages, so 50 becomes 0.5; overlap is the fraction of a
		// bar shared with its neighbour, and gapWidth is the cluster gap measured in bar heights.
		float overlap = series.__n4ec9599fc203d176a301536c() / 100F;
		float gapWidth = series.__n4523540f1504cd17100c4835() / 100F;
		ArrayList result = new ArrayList();
		int categoryCount = categories.Count;
		ScaleInfo baseUnit = categoryAxis.__nd4735e3a265e16eee03f5971();
		int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int slotCount;
		// When either flag is set, the slots include both endpoints, so the slot count is one more
		// than the counted span; otherwise the span is used as is, forced to at least 1 so
		// slotHeight never divides by zero. Example: a counted span of 4 gives 5 slots in the
		// first case and 4 in the second.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = LabelLayout2.CountYearsBetween(baseUnit, maximum, minimum, chart.__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			slotCount = LabelLayout2.CountYearsBetween(baseUnit, maximum, minimum, chart.__n7a61b53701befdae0eeeffae());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotHeight = (double)bounds.Height / slotCount;
		ArrayList corners = new ArrayList();
		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint3 point = series.mvd().GetSample(index);
			// Each slot holds clusterCount bars that overlap by overlap of a bar, plus one gap of
			// gapWidth bars. Example: slotHeight 60, two bars, overlap 0.5 and gapWidth 1 give 60
			// / (2 - 0.5 + 1) = 24 pixels per bar, with a 12 pixel overlap and a 24 pixel gap.
			float barHeight = (float)(slotHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			// Each category must be the text of an integer, or int.Parse throws; the value is
			// truncated with TruncateToPeriod, and its slot index counted from the axis minimum
			// gives the bar's vertical offset.
			int categoryValue = int.Parse(categories[index].ToString());
			categoryValue = LabelLayout2.TruncateToPeriod(baseUnit, categoryValue, chart.__n7a61b53701befdae0eeeffae());
			int categorySlot = LabelLayout2.CountYearsBetween(baseUnit, categoryValue, minimum, chart.__n7a61b53701befdae0eeeffae());
			float categoryOffset = (float)(slotHeight * categorySlot);
			// Without either flag, categories sit on slot boundaries instead of slot starts, so
			// the offset moves back half a slot; bars that then spill past the plot edge are
			// trimmed by the clipping further down.
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a())
			{
				categoryOffset -= (float)(slotHeight / 2d);
			}
			float top;
			// With the category axis flag set, slots are counted down from the top of bounds;
			// otherwise they are counted up from the bottom, which is why barHeight is subtracted
			// to get the top edge.
			if (categoryAxis.__n44cb730c420480a0477b505a())
			{
				top = bounds.Y + categoryOffset + gapHeight / 2f;
			}
			else
			{
				top = bounds.Y + bounds.Height - barHeight - categoryOffset - gapHeight / 2f;
			}
			// seriesIndex is this series' position among the bar series on the same axis; if it is
			// -1 the method returns whatever has been gathered so far.
			IList stackedSeries = allSeries.arxq(axisKind, new TokenKind[] { barKind });
			int seriesIndex = allSeries.arxq(series, axisKind, new TokenKind[] { barKind });
			if (seriesIndex == -1)
			{
				return result;
			}
			int seriesNumber = series.mvo();
			// Each later series shifts by one bar height less the overlap, in the direction the
			// slots run.
			if (!categoryAxis.__n44cb730c420480a0477b505a())
			{
				top -= seriesIndex * (barHeight - overlapHeight);
			}
			else
			{
				top += seriesIndex * (barHeight - overlapHeight);
			}
			ArrayList shape = new ArrayList();
			if (point != null)
			{
				double value = point.__n8527a891e224136950ff32ca();
				double stackedEnd = value;
				double total = 0d;
				// stackedEnd is the distance from origin to this bar's far end: the point's own
				// value plus earlier series' values of the same sign, with zero counted on the
				// negative side. Example: earlier values 10 and -5 with own value 20 give 30; own
				// value -8 gives -13.
				if (value >= 0d)
				{
					for (int other = 0; other < seriesIndex; other++)
					{
						DataPoint3 otherPoint = ((DataSeries)stackedSeries[other]).mvd().GetSample(index);
						if (otherPoint != null)
						{
							double otherValue = otherPoint.__n8527a891e224136950ff32ca();
							if (otherValue > 0d)
							{
								stackedEnd += otherValue;
							}
						}
					}
				}
				else
				{
					for (int other = 0; other < seriesIndex; other++)
					{
						DataPoint3 otherPoint = ((DataSeries)stackedSeries[other]).mvd().GetSample(index);
						if (otherPoint != null)
						{
							double otherValue = otherPoint.__n8527a891e224136950ff32ca();
							if (otherValue <= 0d)
							{
								stackedEnd += otherValue;
							}
						}
					}
				}
				// total sums the absolute values of every bar series on the axis at this category,
				// this one included; missing points add nothing.
				for (int other = 0; other < stackedSeries.Count; other++)
				{
					DataPoint3 otherPoint = ((DataSeries)stackedSeries[other]).mvd().GetSample(index);
					if (otherPoint != null)
					{
						double otherValue = otherPoint.__n8527a891e224136950ff32ca();
						total += Math.Abs(otherValue);
					}
				}
				float barWidth = 0f;
				float left = 0f;
				// Lengths are percentages of total, mapped through the value axis range onto
				// bounds.Width. Example: value 30, stackedEnd 50, total 120, axis 0 to 100 and
				// width 400 give barWidth 100 and left about 166.7. When total is 0, both stay 0
				// and the bar counts as empty.
				if (total != 0d)
				{
					barWidth = (float)Math.Abs(value) * 100F / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
					left = (float)Math.Abs(stackedEnd) * 100F / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
				}
				bool isEmpty = barWidth == 0f;
				Axis errorBar = series.mux();
				PointF anchor = new PointF(origin, top + barHeight / 2f);
				double minusValue = 0d;
				double plusValue = 0d;
				float minusWidth = 0f;
				float plusWidth = 0f;
				// Error amounts come from one of three sources. Custom mode reads per-index lists,
				// using 0 when a list is too short; Fixed mode uses one amount; Percentage mode
				// takes a percentage of the point's absolute value. Any other mode leaves both
				// amounts at 0.
				if (errorBar != null)
				{
					switch (errorBar.__ne7f6c011776e8db7cd330b54())
					{
						case LabelPosition.Custom:
							if (errorBar.__n4b227777d4dd1fc61c6f884f().Count > index)
							{
								minusValue = errorBar.aykn(errorBar.__n4b227777d4dd1fc61c6f884f()[index]);
							}
							else
							{
								minusValue = 0d;
							}
							if (errorBar.__nef2d127de37b942baad06145().Count > index)
							{
								plusValue = errorBar.aykn(errorBar.__nef2d127de37b942baad06145()[index]);
							}
							else
							{
								plusValue = 0d;
							}
							break;
						case LabelPosition.Fixed:
							minusValue = errorBar.__nd4735e3a265e16eee03f5971();
							plusValue = minusValue;
							break;
						case LabelPosition.Percentage:
							minusValue = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
							plusValue = minusValue;
							break;
					}
					// Error amounts use the same percent-of-total scale as the bar, so they line
					// up with its end. When the total is 0, the error amounts are treated as 0.
					plusValue = total != 0d ? plusValue * 100d / total : 0d;
					minusValue = total != 0d ? minusValue * 100d / total : 0d;
					minusWidth = (float)minusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
					plusWidth = (float)plusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
					// The error bar anchor moves from origin to the bar's far end: left for
					// negative values and right otherwise, mirrored when the value axis flag is
					// set.
					if (valueAxis.__n44cb730c420480a0477b505a())
					{
						if (value < 0d)
						{
							anchor.X += left;
						}
						else
						{
							anchor.X -= left;
						}
					}
					else
					{
						if (value < 0d)
						{
							anchor.X -= left;
						}
						else
						{
							anchor.X += left;
						}
					}
					errorBar.aykn(anchor, minusWidth, plusWidth);
				}
				// left turns from the far-end distance into the bar's left pixel edge: the far end
				// itself when the bar grows leftward, or the far end minus barWidth when it grows
				// rightward. Example: with the numbers above, origin 50, a positive value and no
				// flag, the edge is 50 + 166.7 - 100 = 116.7.
				if (valueAxis.__n44cb730c420480a0477b505a())
				{
					if (value >= 0d)
					{
						left = origin - left;
					}
					else
					{
						left = origin + left - barWidth;
					}
				}
				else
				{
					if (value >= 0d)
					{
						left = origin + left - barWidth;
					}
					else
					{
						left = origin - left;
					}
				}
				RectangleF box = new RectangleF(left, top, barWidth, barHeight);
				// The box is clipped vertically to bounds, with one pixel of slack at the bottom,
				// and horizontally only when it overlaps bounds at all; a box wholly left or right
				// of bounds gets no entry.
				if (box.Y < bounds.Y)
				{
					box.Height -= bounds.Y - box.Y;
					box.Y = bounds.Y;
				}
				if (box.Bottom > bounds.Bottom + 1)
				{
					box.Height -= box.Bottom - bounds.Bottom;
				}
				if (box.Right >= bounds.X && box.Left <= bounds.Right)
				{
					if (box.X < bounds.X)
					{
						box.Width -= bounds.X - box.X;
						box.X = bounds.X;
					}
					else if (box.Right > bounds.Right)
					{
						box.Width -= box.Right - bounds.Right;
					}
					// A bar clipped to less than about a third of its height is neither drawn nor
					// reported. Example: a barHeight of 20 needs a box.Height of at least 19/3 -
					// 1, about 5.3 pixels.
					if (box.Height + 1f >= (barHeight - 1f) / 3f)
					{
						// Bars of width 0 are not drawn but still get an entry.
						if (!isEmpty)
						{
							DrawBarFrame(context, point, box, chart.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).uno(seriesNumber), origin, valueAxis);
						}
						object[] entry = new object[4];
						// pointsRight is false when the box centre lies left of origin and true
						// for any other nonzero value; for a zero value it follows the value axis
						// flag.
						bool pointsRight;
						if (box.X + box.Width / 2f < origin)
						{
							pointsRight = false;
						}
						else if (value != 0d)
						{
							pointsRight = true;
						}
						else
						{
							pointsRight = !valueAxis.__n44cb730c420480a0477b505a();
						}
						entry[0] = seriesNumber;
						entry[1] = index;
						entry[2] = box;
						entry[3] = pointsRight;
						if (!point.__n5feceb66ffc86f38d952786c())
						{
							result.Add(entry);
						}
						// shape receives the box and its direction only when the series flag is
						// set; AppendRectangleCorners runs for every category, even those with no
						// point, and accumulates into corners by reference.
						if (series.__nc6f3ac57944a531490cd3990())
						{
							shape.Add(box);
							shape.Add(pointsRight);
						}
					}
				}
			}
			AppendRectangleCorners(context, series, ref corners, shape);
		}
		return result;
	}

	/// <summary>
	/// origin is subtracted from each transformed point value to get a bar's length, and baseline
	/// is passed through to label placement.
	/// </summary>
	internal static void LayoutColumns(RenderContext context, ChartModel2 chart, float baseline, double origin, int categoryCount)
	{
		SeriesCollection allSeries = chart.ahbx();
		int seriesCount = allSeries.Count;
		ValueRange valueAxis = chart.ahbz();
		ValueRange categoryAxis = chart.__n4a44dc15364204a80fe80e90();
		// A Date category axis places categories by slot rather than by index, so its layout goes
		// to LayoutRows.
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Date)
		{
			LayoutRows(context, chart, baseline, origin);
			return;
		}
		ArrayList labels = new ArrayList();
		// slotWidth splits hly() evenly among categories; barWidth comes from hlr with the
		// category and series counts, and gapWidth is that bar width scaled by the chart's
		// percentage setting.
		float slotWidth = chart.ahcd().hly() / categoryCount;
		float barWidth = chart.ahcd().hlr(true, categoryCount, seriesCount);
		float depth = chart.ahcd().hma();
		float gapWidth = barWidth * chart.__n670671cd97404156226e5079() / 100f;
		for (int category = 0; category < categoryCount; category++)
		{
			ArrayList visibleSeries = allSeries.arxy();
			for (int seriesIndex = 0; seriesIndex < visibleSeries.Count; seriesIndex++)
			{
				DataSeries series = (DataSeries)visibleSeries[seriesIndex];
				int seriesNumber = series.mvo();
				// Bars are placed inward from the hlv() edge: category slot, then half the gap,
				// then one bar per earlier visible series. Example: slotWidth 50, category 2,
				// gapWidth 10, seriesIndex 1 and barWidth 20 give 125, so position is hlv() - 125.
				float offset = seriesIndex * barWidth;
				float position = slotWidth * category + gapWidth / 2f + offset;
				position = chart.ahcd().hlv() - position;
				SampleCollection samples = series.mvd();
				int pointIndex = category;
				// With the category axis flag set, the point comes from the opposite end of the
				// series, so the first category shows the last point.
				if (categoryAxis.__n44cb730c420480a0477b505a())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				DataPoint3 point = samples.GetSample(pointIndex);
				// Missing points, and points with either flag set, get no label.
				if (point == null || point.__n5feceb66ffc86f38d952786c() || point.ydx())
				{
					continue;
				}
				double value = valueAxis.__ne7f6c011776e8db7cd330b54(point.__n8527a891e224136950ff32ca());
				// size is the bar length in pixels: the transformed value minus origin, as a
				// fraction of the value axis range, times hlw(), negated when the value axis flag
				// is set. Example: value 40, origin 0, range 0 to 100 and hlw() 200 give 80.
				float size = (float)(value - origin) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.ahcd().hlw();
				if (valueAxis.__n44cb730c420480a0477b505a())
				{
					size = -size;
				}
				LayoutLabels(context, point, chart, position, barWidth, depth, baseline, size, double.NaN);
				PointF labelPoint = GetSliceLabelPoint(chart, position, barWidth, depth, baseline, size);
				// Entries are {series number, point index, label anchor}, and all of them are
				// drawn together after the loops.
				object[] entry = new object[3];
				entry[0] = seriesNumber;
				entry[1] = pointIndex;
				entry[2] = labelPoint;
				labels.Add(entry);
			}
		}
		DrawLabels(context, chart, labels);
	}

	/// <summary>
	/// Does the same label layout as LayoutColumns for Date category axes: the slot count is the
	/// counted span plus one, and each category's position follows from the slot of its truncated
	/// value, not from its index. hlr receives the slot count and the count of all series, while
	/// the loop visits only visible series.
	/// </summary>
	private static void LayoutRows(RenderContext context, ChartModel2 chart, float baseline, double origin)
	{
		SeriesCollection allSeries = chart.ahbx();
		IBoxMetrics metrics = chart.ahcd();
		int seriesCount = allSeries.Count;
		ValueRange valueAxis = chart.ahbz();
		ValueRange categoryAxis = chart.__n4a44dc15364204a80fe80e90();
		ArrayList labels = new ArrayList();
		int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		ScaleInfo baseUnit = categoryAxis.__nd4735e3a265e16eee03f5971();
		int slotCount = LabelLayout2.CountYearsBetween(baseUnit, maximum, minimum, chart.__n7a61b53701befdae0eeeffae()) + 1;
		float slotWidth = metrics.hly() / slotCount;
		float barWidth = chart.ahcd().hlr(true, slotCount, seriesCount);
		float depth = chart.ahcd().hma();
		float gapWidth = barWidth * chart.__n670671cd97404156226e5079() / 100f;
		ArrayList categories = ChartLayoutHelper.CollectChildLists((IList)chart.ahbx().arxp(), chart.__n7a61b53701befdae0eeeffae());
		int categoryCount = categories.Count;
		for (int category = 0; category < categoryCount; category++)
		{
			int categoryValue = int.Parse(categories[category].ToString());
			categoryValue = LabelLayout2.TruncateToPeriod(baseUnit, categoryValue, chart.__n7a61b53701befdae0eeeffae());
			int categorySlot = LabelLayout2.CountYearsBetween(baseUnit, categoryValue, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae());
			float slotOffset = (float)(slotWidth * categorySlot);
			float position = slotOffset + gapWidth / 2f;
			// barWidth is added here because the series loop subtracts one barWidth before each
			// use; the first visible series therefore lands at hlv() - slotOffset - gapWidth / 2,
			// and each later one a bar further in.
			position = chart.ahcd().hlv() - position + barWidth;
			IList visibleSeries = allSeries.arxy();
			for (int seriesIndex = 0; seriesIndex < visibleSeries.Count; seriesIndex++)
			{
				DataSeries series = (DataSeries)visibleSeries[seriesIndex];
				int seriesNumber = series.mvo();
				float step = barWidth;
				position -= step;
				SampleCollection samples = series.mvd();
				int pointIndex = category;
				if (categoryAxis.__n44cb730c420480a0477b505a())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				DataPoint3 point = samples.GetSample(pointIndex);
				if (point == null || point.__n5feceb66ffc86f38d952786c() || point.ydx())
				{
					continue;
				}
				double value = valueAxis.__ne7f6c011776e8db7cd330b54(point.__n8527a891e224136950ff32ca());
				float size = (float)(value - origin) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.ahcd().hlw();
				if (valueAxis.__n44cb730c420480a0477b505a())
				{
					size = -size;
				}
				LayoutLabels(context, point, chart, position, barWidth, depth, baseline, size, double.NaN);
				PointF labelPoint = GetSliceLabelPoint(chart, position, barWidth, depth, baseline, size);
				object[] entry = new object[3];
				entry[0] = seriesNumber;
				entry[1] = pointIndex;
				entry[2] = labelPoint;
				labels.Add(entry);
			}
		}
		DrawLabels(context, chart, labels);
	}
}
