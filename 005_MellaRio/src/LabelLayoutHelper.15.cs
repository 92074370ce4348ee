/*
 * Renders the stacked elements of each category with their value as a share of the category total,
 * and places their data labels. It also renders single points through RenderBranch and labels each
 * one at its GetArcPoint position. For a date category axis each public entry point hands off to a
 * variant that places the elements by date. For every category, points go through InsertSorted in
 * a fixed order and are then drawn through RenderElement, and the label anchors from ComputeOffset
 * are passed as a batch to ArrangeItems. PlaceOuterLabels instead calls ArrangeItems once per
 * point, and the rotation decides whether series or categories form the outer loop.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayoutHelper
{
	internal static void PlaceSliceLabels(RenderContext context, ChartModel chart, double referenceValue, int categoryCount)
	{
		SeriesCollection seriesCollection = chart.GetSeriesCollection();
		ValueAxis valueAxis = chart.GetValueAxis();
		ValueAxis categoryAxis = chart.GetCategoryAxis();
		// The zero line sits above the plot bottom by the share of the value range below zero.
		// Example: min -50, max 50, plot height 200, bottom 300 gives |-50/100| = 0.5, so zeroLine
		// = 300 - 100 = 200. A reversed axis uses the maximum in place of the minimum.
		float zeroLine = 0f;
		if (!valueAxis.IsReversed())
		{
			zeroLine = chart.GetPlotArea().GetBottom() - (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotArea().GetHeight();
		}
		else
		{
			zeroLine = chart.GetPlotArea().GetBottom() - (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotArea().GetHeight();
		}

		// Date category axes are placed by date offset in PlaceLabelGroup, so the slot layout
		// below never runs for them.
		if (categoryAxis.GetAxisType() == Orientation3.Date)
		{
			PlaceLabelGroup(context, chart, zeroLine, referenceValue);
			return;
		}

		ArrayList labelEntries = new ArrayList();
		float categoryWidth = chart.GetPlotArea().GetWidth() / categoryCount;
		// Bar width comes from the plot area, and the gap is that width times GapWidth percent;
		// half the gap is used as the left inset of each slot.
		float barWidth = chart.GetPlotArea().GetWidth(false, categoryCount, 1);
		float depth = chart.GetPlotArea().GetDepth();
		float gapSize = barWidth * chart.GetGapWidth() / 100f;

		for (int category = 0; category < categoryCount; category++)
		{
			int categoryIndex = category;
			// For rotations above 180 the categories are visited last to first, so the order in
			// which they are drawn is reversed.
			if (chart.GetRotation() > 180)
			{
				categoryIndex = categoryCount - 1 - category;
			}

			float x = chart.GetPlotArea().GetLeft() + categoryWidth * categoryIndex + gapSize / 2f;
			ArrayList sortedItems = new ArrayList();
			IList seriesList = seriesCollection.GetSeriesList();

			for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
			{
				DataSeries series = (DataSeries)seriesList[seriesPosition];
				int seriesIndex = series.GetIndex();
				NodeList points = series.GetPoints();
				int pointIndex = categoryIndex;
				// A reversed category axis reads the point from the other end. Example: with 5
				// categories, slot 0 reads point 4.
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - categoryIndex;
				}

				DataPoint3 point = points.GetPoint(pointIndex);
				if (point == null || point.IsBlank() || point.IsHidden())
				{
					continue;
				}

				// A zero category total is skipped because the height formula divides by it.
				double total = MathUtil.GetCategoryTotal(seriesList, pointIndex);
				if (total == 0d)
				{
					continue;
				}

				double startValue = point.GetValue();
				double endValue;
				// GetStackRange may rewrite startValue through ref and supplies endValue; when it
				// returns false the point is neither drawn nor labelled.
				if (!MathUtil.GetStackRange(ref startValue, out endValue, seriesList, seriesPosition, pointIndex, valueAxis, total))
				{
					continue;
				}

				// Values become a percentage of the category total and then pixels. Example:
				// startValue 20, total 80, axis 0..100, plot height 200 gives 20*100/80 = 25, and
				// 25/100*200 = 50.
				float height = (float)startValue * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				float endHeight = (float)endValue * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				float top;
				// On a normal axis the top is raised above the zero line by the stacked span and
				// the height is negated. On a reversed axis the top is lowered and the height
				// keeps its sign.
				if (!valueAxis.IsReversed())
				{
					top = zeroLine - (endHeight - height);
					height = -height;
				}
				else
				{
					top = zeroLine + (endHeight - height);
				}

				// Item layout: 0 point, 1 x, 2 top, 3 height, 4 endValue. The rendering loop below
				// casts the fields back by these positions.
				object[] item = new object[5];
				item[0] = point;
				item[1] = x;
				item[2] = top;
				item[3] = height;
				item[4] = endValue;
				// InsertSorted orders the items by startValue, and that order decides the order in
				// which RenderElement draws them.
				InsertSorted(startValue, item, sortedItems, valueAxis);

				PointF labelPoint = ComputeOffset(chart, x, barWidth, depth, top, height);
				object[] entry = new object[3];
				entry[0] = seriesIndex;
				entry[1] = pointIndex;
				entry[2] = labelPoint;
				labelEntries.Add(entry);
			}

			// depthOffset restarts at 1 for each category and goes by ref, so RenderElement can
			// carry it from one point to the next within the category.
			double depthOffset = 1d;
			for (int i = 0; i < sortedItems.Count; i++)
			{
				object[] sorted = (object[])sortedItems[i];
				DataPoint3 sortedPoint = (DataPoint3)sorted[0];
				RenderElement(context, sortedPoint, chart, (float)sorted[1], barWidth, depth, (float)sorted[2], (float)sorted[3], (double)sorted[4], ref depthOffset);
			}

			sortedItems.Clear();
			// ArrangeItems sees only this category's labels, because the list is cleared after
			// each category.
			ArrangeItems(context, chart, labelEntries);
			labelEntries.Clear();
		}
	}

	private static void PlaceLabelGroup(RenderContext context, ChartModel chart, float zeroLine, double referenceValue)
	{
		SeriesCollection seriesCollection = chart.GetSeriesCollection();
		ValueAxis valueAxis = chart.GetValueAxis();
		ValueAxis categoryAxis = chart.GetCategoryAxis();
		ArrayList labelEntries = new ArrayList();
		// The category axis limits are cast to int and used as date serials, together with the
		// chart's 1904 setting.
		int maximum = (int)categoryAxis.GetMaximum();
		int minimum = (int)categoryAxis.GetMinimum();
		AxisScale baseUnit = categoryAxis.GetBaseUnit();
		// Adding 1 counts both ends of the range. Example: a difference of 9 units gives 10 slots.
		int unitCount = DashPainter.CalculateDateDifference(baseUnit, maximum, minimum, chart.Uses1904DateSystem()) + 1;
		float unitWidth = chart.GetPlotArea().GetWidth() / unitCount;
		float barWidth = chart.GetPlotArea().GetWidth(false, unitCount, 1);
		float depth = chart.GetPlotArea().GetDepth();
		float gapSize = barWidth * chart.GetGapWidth() / 100f;
		// Here the category count comes from the flattened category values, not from the caller.
		ArrayList categories = LayoutEngine2.FlattenItems((IList)chart.GetSeriesCollection().GetCategoryValues(), chart.Uses1904DateSystem());
		int categoryCount = categories.Count;

		for (int category = 0; category < categoryCount; category++)
		{
			int categoryIndex = category;
			if (chart.GetRotation() > 180)
			{
				categoryIndex = categoryCount - 1 - category;
			}

			// Each category's value is parsed from its text, so int.Parse throws on text that is
			// not an integer. The index is mirrored on a reversed axis.
			int dateValue = int.Parse(categories[categoryAxis.IsReversed() ? categoryCount - 1 - categoryIndex : categoryIndex].ToString());
			// The date is snapped to the start of its base-unit period, and its slot is the number
			// of units from the axis minimum.
			dateValue = DashPainter.GetPeriodStart(baseUnit, dateValue, chart.Uses1904DateSystem());
			int unitOffset = DashPainter.CalculateDateDifference(baseUnit, dateValue, (int)categoryAxis.GetMinimum(), chart.Uses1904DateSystem());
			if (categoryAxis.IsReversed())
			{
				// A reversed axis mirrors the slot. Example: with 10 units, offset 2 becomes 7.
				unitOffset = unitCount - 1 - unitOffset;
			}
			float offset = (float)(unitWidth * unitOffset);
			float x = chart.GetPlotArea().GetLeft() + gapSize / 2f + offset;
			ArrayList sortedItems = new ArrayList();
			IList seriesList = seriesCollection.GetSeriesList();

			for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
			{
				DataSeries series = (DataSeries)seriesList[seriesPosition];
				int seriesIndex = series.GetIndex();
				NodeList points = series.GetPoints();
				int pointIndex = categoryIndex;
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - categoryIndex;
				}

				DataPoint3 point = points.GetPoint(pointIndex);
				if (point == null || point.IsBlank() || point.IsHidden())
				{
					continue;
				}

				double total = MathUtil.GetCategoryTotal(seriesList, pointIndex);
				if (total == 0d)
				{
					continue;
				}

				double startValue = point.GetValue();
				double endValue;
				if (!MathUtil.GetStackRange(ref startValue, out endValue, seriesList, seriesPosition, pointIndex, valueAxis, total))
				{
					continue;
				}

				float height = (float)startValue * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				float endHeight = (float)endValue * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				float top;
				if (!valueAxis.IsReversed())
				{
					top = zeroLine - (endHeight - height);
					height = -height;
				}
				else
				{
					top = zeroLine + (endHeight - height);
				}

				object[] item = new object[5];
				item[0] = point;
				item[1] = x;
				item[2] = top;
				item[3] = height;
				item[4] = endValue;
				InsertSorted(startValue, item, sortedItems, valueAxis);

				PointF labelPoint = ComputeOffset(chart, x, barWidth, depth, top, height);
				object[] entry = new object[3];
				entry[0] = seriesIndex;
				entry[1] = pointIndex;
				entry[2] = labelPoint;
				labelEntries.Add(entry);
			}

			double depthOffset = 1d;
			for (int i = 0; i < sortedItems.Count; i++)
			{
				object[] sorted = (object[])sortedItems[i];
				DataPoint3 sortedPoint = (DataPoint3)sorted[0];
				RenderElement(context, sortedPoint, chart, (float)sorted[1], barWidth, depth, (float)sorted[2], (float)sorted[3], (double)sorted[4], ref depthOffset);
			}

			sortedItems.Clear();
			ArrangeItems(context, chart, labelEntries);
			labelEntries.Clear();
		}
	}

	internal static void PlaceOuterLabels(RenderContext context, ChartModel chart, float baseLine, double baseValue, int categoryCount)
	{
		SeriesCollection seriesCollection = chart.GetSeriesCollection();
		ValueAxis valueAxis = chart.GetValueAxis();
		ValueAxis categoryAxis = chart.GetCategoryAxis();

		// Date category axes go to BuildTreeLayout instead.
		if (categoryAxis.GetAxisType() == Orientation3.Date)
		{
			BuildTreeLayout(context, chart, baseLine, baseValue);
			return;
		}

		float depthRatio = chart.GetDepthPercent() / 100f;
		float gapDepthRatio = chart.GetGapDepth() / 100f;
		float gapRatio = chart.GetGapWidth() / 100f;
		ArrayList labelEntries = new ArrayList();
		float categoryWidth = chart.GetPlotArea().GetWidth() / categoryCount;
		// The category width holds one bar plus one gap. Example: width 60 and GapWidth 50 give
		// barWidth 40 and gapSize 20, so each bar starts 10 in. With DepthPercent 100 and GapDepth
		// 50, depth = 60/1.5 = 40.
		float barWidth = categoryWidth / (1f + gapRatio);
		float gapSize = barWidth * gapRatio;
		float depth = categoryWidth * depthRatio / (1f + gapDepthRatio);
		IList seriesList = seriesCollection.GetSeriesList();

		// In the rotation ranges [0,90) and [180,270) series form the outer loop; in [90,180) and
		// [270,360) categories do. A rotation outside 0 to 359 places nothing.
		if ((chart.GetRotation() >= 0 && chart.GetRotation() < 90) || (chart.GetRotation() >= 180 && chart.GetRotation() < 270))
		{
			for (int i = 0; i < seriesList.Count; i++)
			{
				// Series start from the last one; the 180 to 270 range flips this back to
				// first-to-last, and a reversed series axis flips it again. Example: 3 series at
				// rotation 45 visit positions 2, 1, 0.
				int seriesPosition = seriesList.Count - 1 - i;
				if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
				{
					seriesPosition = seriesList.Count - 1 - seriesPosition;
				}
				if (chart.GetSeriesAxis().IsReversed())
				{
					seriesPosition = seriesList.Count - 1 - seriesPosition;
				}

				DataSeries series = (DataSeries)seriesList[seriesPosition];
				int seriesIndex = series.GetIndex();
				NodeList points = series.GetPoints();

				for (int j = 0; j < categoryCount; j++)
				{
					int categoryIndex = j;
					// In the 180 to 270 range categories are also visited last to first.
					if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
					{
						categoryIndex = categoryCount - 1 - categoryIndex;
					}

					float x = categoryWidth * categoryIndex + gapSize / 2f;
					x = chart.GetPlotArea().GetLeft() + x;
					int pointIndex = categoryIndex;
					if (categoryAxis.IsReversed())
					{
						pointIndex = categoryCount - 1 - categoryIndex;
					}

					DataPoint3 point = points.GetPoint(pointIndex);
					if (point == null || point.IsBlank() || point.IsHidden())
					{
						continue;
					}

					// The height is the distance from baseValue to the transformed value, as a
					// share of the axis range, scaled to the plot height. It is negated on a
					// reversed axis.
					double value = valueAxis.TransformValue(point.GetValue());
					float height = (float)(baseValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
					if (valueAxis.IsReversed())
					{
						height = -height;
					}

					// Both calls get the series index plus one and the series count, so the branch
					// and its label anchor agree.
					RenderBranch(context, point, chart, baseLine, height, x, barWidth, depth, seriesIndex + 1, seriesList.Count);
					PointF labelPoint = GetArcPoint(chart, baseLine, height, x, barWidth, depth, seriesIndex + 1, seriesList.Count);
					// The list is cleared before each entry, so ArrangeItems handles one label at
					// a time here.
					labelEntries.Clear();
					object[] entry = new object[3];
					entry[0] = seriesIndex;
					entry[1] = pointIndex;
					entry[2] = labelPoint;
					labelEntries.Add(entry);
					ArrangeItems(context, chart, labelEntries);
				}
			}
		}
		else if ((chart.GetRotation() >= 90 && chart.GetRotation() < 180) || (chart.GetRotation() >= 270 && chart.GetRotation() < 360))
		{
			for (int j = 0; j < categoryCount; j++)
			{
				int categoryIndex = j;
				// In the 270 to 360 range both categories and series are visited in reverse, and a
				// reversed series axis flips the series order once more.
				if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
				{
					categoryIndex = categoryCount - 1 - categoryIndex;
				}

				for (int i = 0; i < seriesList.Count; i++)
				{
					int seriesPosition = i;
					if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}
					if (chart.GetSeriesAxis().IsReversed())
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}

					DataSeries series = (DataSeries)seriesList[seriesPosition];
					int seriesIndex = series.GetIndex();
					float x = categoryWidth * categoryIndex + gapSize / 2f;
					x = chart.GetPlotArea().GetLeft() + x;
					NodeList points = series.GetPoints();
					int pointIndex = categoryIndex;
					if (categoryAxis.IsReversed())
					{
						pointIndex = categoryCount - 1 - categoryIndex;
					}

					DataPoint3 point = points.GetPoint(pointIndex);
					// Like the other loops, this one skips hidden points.
					if (point == null || point.IsBlank() || point.IsHidden())
					{
						continue;
					}

					// Same height rule as in the first branch, from baseValue to the transformed
					// value.
					double value = valueAxis.TransformValue(point.GetValue());
					float height = (float)(baseValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
					if (valueAxis.IsReversed())
					{
						height = -height;
					}

					// The anchor comes from GetArcPoint with the same arguments as RenderBranch,
					// and one entry per point goes to ArrangeItems.
					RenderBranch(context, point, chart, baseLine, height, x, barWidth, depth, seriesIndex + 1, seriesList.Count);
					PointF labelPoint = GetArcPoint(chart, baseLine, height, x, barWidth, depth, seriesIndex + 1, seriesList.Count);
					labelEntries.Clear();
					object[] entry = new object[3];
					entry[0] = seriesIndex;
					entry[1] = pointIndex;
					entry[2] = labelPoint;
					labelEntries.Add(entry);
					ArrangeItems(context, chart, labelEntries);
				}
			}
		}
	}
}
