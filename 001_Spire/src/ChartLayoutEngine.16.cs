/*
 * Computes pixel geometry for bar shapes in each category of a chart, draws them through
 * DrawBranch and collects label anchors that ApplyPlacements consumes. LayoutHorizontal and its
 * date-axis counterpart LayoutVertical place the visible series side by side inside each category
 * slot. LayoutWrapped and its date-axis counterpart LayoutOverflow put all series into one slot
 * and use MathUtil.GetStackedRange to size each segment. The date variants size slots by base date
 * units between the category axis minimum and maximum instead of by category count. A rotation
 * above 180 reverses the visit order, and a reversed category axis changes which data point index
 * is read.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutEngine
{
	internal static void LayoutHorizontal(RenderContext3 context, ChartModel2 chart, float baseline, double crossValue, int categoryCount)
	{
		ChartBuilder seriesCollection = chart.GetSeriesCollection();
		int seriesCount = seriesCollection.Count;
		ValueAxis valueAxis = chart.GetValueAxis();
		ValueAxis categoryAxis = chart.GetCategoryAxis();
		// Date category axes take the unit-based path; the categoryCount argument is not used
		// there because LayoutVertical counts categories itself.
		if (categoryAxis.GetAxisKind() == LabelPosition.Date)
		{
			LayoutVertical(context, chart, baseline, crossValue);
			return;
		}
		ArrayList placements = new ArrayList();
		// Slots are equal shares of the plot width, e.g. width 400 with 4 categories gives 100 per
		// category.
		float categoryWidth = chart.GetPlotArea().GetWidth() / categoryCount;
		float barWidth = chart.GetPlotArea().GetBarWidth(false, categoryCount, seriesCount);
		float barSpacing = chart.GetPlotArea().GetBarWidth();
		// The gap width is a percentage of one bar width: bar width 20 with gap width 150 gives
		// 30, half of which pads the left edge of the slot.
		float gap = barWidth * chart.GetGapWidth() / 100f;
		for (int category = 0; category < categoryCount; category++)
		{
			// With rotation above 180 the categories are visited last to first; with 4 categories,
			// loop index 0 maps to position 3.
			int position = chart.GetRotation() <= 180 ? category : categoryCount - 1 - category;
			IList seriesList = seriesCollection.GetVisibleSeries();
			double state = 1d;
			for (int s = 0; s < seriesList.Count; s++)
			{
				// The reversed index also drives the horizontal offset below, so bars keep their
				// slot while the drawing order is reversed.
				int seriesPosition = chart.GetRotation() <= 180 ? s : seriesList.Count - 1 - s;
				ChartSeries2 series = (ChartSeries2)seriesList[seriesPosition];
				int seriesIndex = series.GetIndex();
				float offset = seriesPosition * barWidth;
				// Worked example: slot width 100, position 2, gap 30, series position 1, bar width
				// 20 gives 200 + 15 + 20 = 235 before the plot left is added.
				float left = categoryWidth * position + gap / 2f + offset;
				left = chart.GetPlotArea().GetLeft() + left;
				PointCollection points = series.GetDataPoints();
				int pointIndex = position;
				if (categoryAxis.IsReversed())
				{
					// A reversed category axis reads the data point from the mirrored index while
					// the bar stays in the current slot.
					pointIndex = categoryCount - 1 - position;
				}
				DataPoint2 point = points.GetPoint(pointIndex);
				// A skipped point gets neither a drawing nor a placement, but its horizontal slot
				// is still left empty because the offset depends only on series position.
				if (point == null || point.IsEmpty() || point.IsHidden())
				{
					continue;
				}
				double converted = valueAxis.ConvertValue(point.GetValue());
				// The length is signed and measured from the crossing value: cross 0, value 50,
				// range 0..100, height 200 gives -100, and a reversed value axis flips the sign.
				float length = (float)(crossValue - converted) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				if (valueAxis.IsReversed())
				{
					length = -length;
				}
				// NaN stands for "no previous stack value", because these bars are not stacked.
				// The state value is carried by ref through the bars of one category.
				DrawBranch(context, point, chart, left, barWidth, barSpacing, baseline, length, double.NaN, ref state);
				PointF anchor = ComputeAnchor(chart, left, barWidth, baseline, length);
				// Each placement is an object array of series index, point index and anchor point,
				// and ApplyPlacements reads entries in that shape.
				placements.Add(new object[] { seriesIndex, pointIndex, anchor });
			}
		}
		// Placements for all categories are applied once, after every bar has been drawn.
		ApplyPlacements(context, chart, placements);
	}

	private static void LayoutVertical(RenderContext3 context, ChartModel2 chart, float baseline, double crossValue)
	{
		ChartBuilder seriesCollection = chart.GetSeriesCollection();
		int seriesCount = seriesCollection.Count;
		ValueAxis valueAxis = chart.GetValueAxis();
		ValueAxis categoryAxis = chart.GetCategoryAxis();
		ArrayList placements = new ArrayList();
		int maximum = (int)categoryAxis.GetMaximum();
		int minimum = (int)categoryAxis.GetMinimum();
		PairedIndex baseUnit = categoryAxis.GetBaseUnit();
		// The +1 counts both ends, so an axis spanning a date difference of 3 base units gets 4
		// slots.
		int unitCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, maximum, minimum, chart.UseDate1904()) + 1;
		float unitWidth = chart.GetPlotArea().GetWidth() / unitCount;
		float barWidth = chart.GetPlotArea().GetBarWidth(false, unitCount, seriesCount);
		float barSpacing = chart.GetPlotArea().GetBarWidth();
		float gap = barWidth * chart.GetGapWidth() / 100f;
		// The categories are flattened into a list, and each entry's text must parse as an integer
		// date serial; otherwise int.Parse throws.
		ArrayList categories = ChartLayoutHelper.BuildNestedList((IList)chart.GetSeriesCollection().GetCategories(), chart.UseDate1904());
		int categoryCount = categories.Count;
		for (int category = 0; category < categoryCount; category++)
		{
			int position = chart.GetRotation() <= 180 ? category : categoryCount - 1 - category;
			int unit = int.Parse(categories[categoryAxis.IsReversed() ? categoryCount - 1 - position : position].ToString());
			// The date is truncated to the base unit before its slot index is measured from the
			// axis minimum, so dates in the same unit share a slot.
			unit = ChartLabelLayout3.TruncateDateToUnit(baseUnit, unit, chart.UseDate1904());
			int unitIndex = ChartLabelLayout3.CalculateDateDifference(baseUnit, unit, (int)categoryAxis.GetMinimum(), chart.UseDate1904());
			if (categoryAxis.IsReversed())
			{
				// The slot index is mirrored for a reversed axis, matching the mirrored category
				// lookup above.
				unitIndex = unitCount - 1 - unitIndex;
			}
			// Dates with no category leave empty slots, unlike the count-based layout.
			float categoryLeft = (float)(unitWidth * unitIndex);
			categoryLeft += chart.GetPlotArea().GetLeft() + gap / 2f;
			IList seriesList = seriesCollection.GetVisibleSeries();
			// As in LayoutHorizontal, the state value restarts for each category.
			double state = 1d;
			for (int s = 0; s < seriesList.Count; s++)
			{
				int seriesPosition = chart.GetRotation() <= 180 ? s : seriesList.Count - 1 - s;
				ChartSeries2 series = (ChartSeries2)seriesList[seriesPosition];
				int seriesIndex = series.GetIndex();
				float offset = seriesPosition * barWidth;
				float left = categoryLeft + offset;
				PointCollection points = series.GetDataPoints();
				int pointIndex = position;
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - position;
				}
				DataPoint2 point = points.GetPoint(pointIndex);
				if (point == null || point.IsEmpty() || point.IsHidden())
				{
					continue;
				}
				double converted = valueAxis.ConvertValue(point.GetValue());
				float length = (float)(crossValue - converted) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				if (valueAxis.IsReversed())
				{
					length = -length;
				}
				DrawBranch(context, point, chart, left, barWidth, barSpacing, baseline, length, double.NaN, ref state);
				PointF anchor = ComputeAnchor(chart, left, barWidth, baseline, length);
				placements.Add(new object[] { seriesIndex, pointIndex, anchor });
			}
		}
		ApplyPlacements(context, chart, placements);
	}

	internal static void LayoutWrapped(RenderContext3 context, ChartModel2 chart, double crossValue, int categoryCount)
	{
		ChartBuilder seriesCollection = chart.GetSeriesCollection();
		ValueAxis valueAxis = chart.GetValueAxis();
		ValueAxis categoryAxis = chart.GetCategoryAxis();
		// The baseline sits at the share of the height below zero: min -20, max 80, height 200
		// gives bottom - 40; a reversed axis uses the maximum instead, giving bottom - 160.
		float baseline = 0f;
		if (!valueAxis.IsReversed())
		{
			baseline = chart.GetPlotArea().GetBottom() - (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotArea().GetHeight();
		}
		else
		{
			baseline = chart.GetPlotArea().GetBottom() - (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotArea().GetHeight();
		}
		// This date-axis branch receives the baseline computed here, while LayoutHorizontal's date
		// branch forwards the caller's baseline.
		if (categoryAxis.GetAxisKind() == LabelPosition.Date)
		{
			LayoutOverflow(context, chart, baseline, crossValue);
			return;
		}
		ArrayList placements = new ArrayList();
		float categoryWidth = chart.GetPlotArea().GetWidth() / categoryCount;
		// Passing 1 as the series count makes the bar fill the stacked slot, because all series
		// share one column.
		float barWidth = chart.GetPlotArea().GetBarWidth(false, categoryCount, 1);
		float barSpacing = chart.GetPlotArea().GetBarWidth();
		float gap = barWidth * chart.GetGapWidth() / 100f;
		for (int category = 0; category < categoryCount; category++)
		{
			int position = chart.GetRotation() <= 180 ? category : categoryCount - 1 - category;
			float left = chart.GetPlotArea().GetLeft() + categoryWidth * position + gap / 2f;
			ArrayList stacked = new ArrayList();
			IList seriesList = seriesCollection.GetVisibleSeries();
			for (int s = 0; s < seriesList.Count; s++)
			{
				ChartSeries2 series = (ChartSeries2)seriesList[s];
				int seriesIndex = series.GetIndex();
				PointCollection points = series.GetDataPoints();
				int pointIndex = position;
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				DataPoint2 point = points.GetPoint(pointIndex);
				// Series order is not reversed by rotation here, because GetStackedRange needs the
				// series position in its original order.
				int seriesPosition = s;
				if (point == null || point.IsEmpty() || point.IsHidden())
				{
					continue;
				}
				double value = point.GetValue();
				double previous;
				// GetStackedRange may rewrite value by ref and yields the running total below this
				// segment; a false result drops the point from both drawing and placements.
				if (!MathUtil.GetStackedRange(ref value, out previous, seriesList, seriesPosition, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
				{
					continue;
				}
				float length = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				// Worked example: previous 30, value 20, range 100, height 200 gives start 60 and
				// length 40; on a non-reversed axis top becomes baseline - 20 and length becomes
				// -40.
				float start = (float)previous / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				float top;
				if (!valueAxis.IsReversed())
				{
					top = baseline - (start - length);
					length = -length;
				}
				else
				{
					top = baseline + (start - length);
				}
				// Entry slots are read back by index and unboxed as float, float, float, float and
				// double, so their order and types must stay in step with the draw loop below.
				object[] entry = new object[] { point, left, top, length, previous };
				// InsertEntry sets the entry's place in the stacked list from its value and the
				// axis, so drawing follows that list order rather than series order.
				InsertEntry(value, entry, stacked, valueAxis);
				PointF anchor = ComputeAnchorOffset(chart, left, barWidth, barSpacing, top, length);
				placements.Add(new object[] { seriesIndex, pointIndex, anchor });
			}
			// Drawing waits until every segment of the category is known, and the state value
			// restarts at 1 for each category.
			double state = 1d;
			for (int k = 0; k < stacked.Count; k++)
			{
				object[] stackedEntry = (object[])stacked[k];
				DataPoint2 stackedPoint = (DataPoint2)stackedEntry[0];
				DrawBranch(context, stackedPoint, chart, (float)stackedEntry[1], barWidth, barSpacing, (float)stackedEntry[2], (float)stackedEntry[3], (double)stackedEntry[4], ref state);
			}
			stacked.Clear();
			// Unlike the clustered layouts, placements are applied and cleared per category, so
			// each ApplyPlacements call sees only one category's anchors.
			ApplyPlacements(context, chart, placements);
			placements.Clear();
		}
	}

	/// <summary>
	/// This is the date-axis counterpart of LayoutWrapped: slots follow base date units, and all
	/// series stack in one bar per category date.
	/// </summary>
	private static void LayoutOverflow(RenderContext3 context, ChartModel2 chart, float baseline, double crossValue)
	{
		ChartBuilder seriesCollection = chart.GetSeriesCollection();
		ValueAxis valueAxis = chart.GetValueAxis();
		ValueAxis categoryAxis = chart.GetCategoryAxis();
		ArrayList placements = new ArrayList();
		int maximum = (int)categoryAxis.GetMaximum();
		int minimum = (int)categoryAxis.GetMinimum();
		PairedIndex baseUnit = categoryAxis.GetBaseUnit();
		int unitCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, maximum, minimum, chart.UseDate1904()) + 1;
		float unitWidth = chart.GetPlotArea().GetWidth() / unitCount;
		// The bar width is sized for unit slots with a single series, since the stacked segments
		// share one column.
		float barWidth = chart.GetPlotArea().GetBarWidth(false, unitCount, 1);
		float barSpacing = chart.GetPlotArea().GetBarWidth();
		float gap = barWidth * chart.GetGapWidth() / 100f;
		ArrayList categories = ChartLayoutHelper.BuildNestedList((IList)chart.GetSeriesCollection().GetCategories(), chart.UseDate1904());
		int categoryCount = categories.Count;
		for (int category = 0; category < categoryCount; category++)
		{
			int position = chart.GetRotation() <= 180 ? category : categoryCount - 1 - category;
			// The category text must parse as an integer date serial, and it is read from the
			// mirrored index when the category axis is reversed.
			int unit = int.Parse(categories[categoryAxis.IsReversed() ? categoryCount - 1 - position : position].ToString());
			unit = ChartLabelLayout3.TruncateDateToUnit(baseUnit, unit, chart.UseDate1904());
			int unitIndex = ChartLabelLayout3.CalculateDateDifference(baseUnit, unit, (int)categoryAxis.GetMinimum(), chart.UseDate1904());
			if (categoryAxis.IsReversed())
			{
				// The slot index is mirrored so that a reversed axis runs from the latest unit on
				// the left.
				unitIndex = unitCount - 1 - unitIndex;
			}
			float unitOffset = (float)(unitWidth * unitIndex);
			float left = chart.GetPlotArea().GetLeft() + gap / 2f + unitOffset;
			ArrayList stacked = new ArrayList();
			IList seriesList = seriesCollection.GetVisibleSeries();
			for (int s = 0; s < seriesList.Count; s++)
			{
				ChartSeries2 series = (ChartSeries2)seriesList[s];
				int seriesIndex = series.GetIndex();
				PointCollection points = series.GetDataPoints();
				int pointIndex = position;
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				DataPoint2 point = points.GetPoint(pointIndex);
				int seriesPosition = s;
				if (point == null || point.IsEmpty() || point.IsHidden())
				{
					continue;
				}
				double value = point.GetValue();
				double previous;
				// Points that GetStackedRange rejects are skipped before any geometry is computed.
				if (!MathUtil.GetStackedRange(ref value, out previous, seriesList, seriesPosition, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
				{
					continue;
				}
				float length = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				float start = (float)previous / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				float top;
				if (!valueAxis.IsReversed())
				{
					// On a non-reversed axis, the top is raised by start - length and the length
					// is negated; the reversed branch lowers the top and keeps the length
					// positive.
					top = baseline - (start - length);
					length = -length;
				}
				else
				{
					top = baseline + (start - length);
				}
				object[] entry = new object[] { point, left, top, length, previous };
				InsertEntry(value, entry, stacked, valueAxis);
				PointF anchor = ComputeAnchorOffset(chart, left, barWidth, barSpacing, top, length);
				placements.Add(new object[] { seriesIndex, pointIndex, anchor });
			}
			// Segments are drawn in InsertEntry order, sharing a state value that restarts for
			// each category date.
			double state = 1d;
			for (int k = 0; k < stacked.Count; k++)
			{
				object[] stackedEntry = (object[])stacked[k];
				DataPoint2 stackedPoint = (DataPoint2)stackedEntry[0];
				DrawBranch(context, stackedPoint, chart, (float)stackedEntry[1], barWidth, barSpacing, (float)stackedEntry[2], (float)stackedEntry[3], (double)stackedEntry[4], ref state);
			}
			stacked.Clear();
			// The anchors are applied per category and then cleared, so the next category starts
			// with an empty list.
			ApplyPlacements(context, chart, placements);
			placements.Clear();
		}
	}
}
