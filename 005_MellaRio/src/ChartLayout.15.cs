/*
 * Computes column-chart bar geometry, draws each data point's shape through DrawPointShape, and
 * collects label anchors for PlaceItems. CollectAxisLabels lays out side-by-side bars.
 * CollectNestedLabels lays out bars that share one slot per category. Each hands off to a
 * date-axis variant when the category axis is a DateAxis; there, slots come from date differences
 * rather than category indices. All four methods walk categories and then visible series, skip
 * null or empty points, and convert values to pixels by dividing by the value-axis range and
 * scaling by plot height.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout {
	/// <summary>
	/// Each visible series gets its own bar of barWidth inside a category of width categoryWidth.
	/// Label records are gathered for all categories and placed in a single call at the end.
	/// </summary>
	internal static void CollectAxisLabels(RenderContext2 context, ChartModel model, float baseLine, double crossValue, int categoryCount) {
		SeriesCollection2 series = model.GetSeries();
		int seriesCount = series.Count;
		AxisScale valueAxis = model.GetValueAxis();
		AxisScale categoryAxis = model.GetCategoryAxis();
		if (categoryAxis.GetAxisType() == LabelPosition2.DateAxis) {
			CollectStackedLabels(context, model, baseLine, crossValue);
			return;
		}
		ArrayList labels = new ArrayList();
		float categoryWidth = model.GetPlotArea().GetWidth() / categoryCount;
		float barWidth = model.GetPlotArea().GetSlotWidth(false, categoryCount, seriesCount);
		float depth = model.GetPlotArea().GetDepth();
		// gap is the gap-width percentage of one bar, and half of it pads the left of each
		// category. Example: barWidth 40 with gap width 150 gives gap 60, so the first bar starts
		// 30 px into its category.
		float gap = barWidth * model.GetGapWidth() / 100f;
		for (int category = 0; category < categoryCount; category++) {
			int column = category;
			// When rotation exceeds 180, categories are visited right to left. column still drives
			// both position and point lookup, so only drawing and label order change, not where
			// bars land. Example: with 4 categories, category 0 maps to column 3.
			if (model.GetRotation() > 180) {
				column = categoryCount - 1 - category;
			}
			IList visible = series.GetVisibleSeries();
			double order = 1d;
			for (int index = 0; index < visible.Count; index++) {
				int seriesIndex = index;
				// Series order is reversed the same way, and offset uses the same seriesIndex, so
				// each series keeps its slot.
				if (model.GetRotation() > 180) {
					seriesIndex = visible.Count - 1 - index;
				}
				DataSeries current = (DataSeries)visible[seriesIndex];
				int number = current.GetIndex();
				float offset = seriesIndex * barWidth;
				float left = categoryWidth * column + gap / 2f + offset;
				left = model.GetPlotArea().GetLeft() + left;
				DataPointCollection points = current.GetPoints();
				int pointIndex = column;
				// A reversed category axis reads points from the opposite end while the bar stays
				// at column, so point 0 is drawn in the last column.
				if (categoryAxis.IsReversed()) {
					pointIndex = categoryCount - 1 - column;
				}
				DataPoint2 point = points.GetPoint(pointIndex);
				if (point == null || point.IsEmpty()) {
					continue;
				}
				double value = valueAxis.Transform(point.GetValue());
				// height is the signed pixel length from the crossing value to the transformed
				// value, with negative meaning upward from baseLine. Example: crossValue 0,
				// transformed value 50, axis 0 to 100 and plot height 200 give a difference of -50
				// and a height of -100.
				float height = (float)ShapeGeometry2.SubtractRounded(crossValue, value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
				// A reversed value axis flips the sign, so bars grow the other way.
				if (valueAxis.IsReversed()) {
					height = -height;
				}
				// Clustered bars have no stack total, so NaN is passed. order is shared by
				// reference across one category's series and restarts at 1 for the next category.
				DrawPointShape(context, point, model, left, barWidth, depth, baseLine, height, double.NaN, ref order);
				// A zero-height point counts as above here (<= 0). The flag goes into the label
				// record and is passed to FindOffset.
				bool above = ShapeGeometry2.SubtractRounded((double)height, 0d) <= 0d;
				PointF position = FindOffset(model, left, barWidth, depth, baseLine, height, above);
				// Label record layout is {series number, point index, anchor, above}. PlaceItems
				// receives these as untyped arrays, so slot order and boxed types matter.
				object[] item = new object[4];
				item[0] = number;
				item[1] = pointIndex;
				item[2] = position;
				item[3] = above;
				labels.Add(item);
			}
		}
		PlaceItems(context, model, labels);
	}

	/// <summary>
	/// Clustered layout on a date axis. Each category sits at the slot given by its date's distance
	/// from the axis minimum, so dates with no data leave empty slots.
	/// </summary>
	private static void CollectStackedLabels(RenderContext2 context, ChartModel model, float baseLine, double crossValue) {
		SeriesCollection2 series = model.GetSeries();
		int seriesCount = series.Count;
		AxisScale valueAxis = model.GetValueAxis();
		AxisScale categoryAxis = model.GetCategoryAxis();
		ArrayList labels = new ArrayList();
		int maxDate = (int)categoryAxis.GetMaximum();
		int minDate = (int)categoryAxis.GetMinimum();
		AxisScale2 dateScale = categoryAxis.GetDateScale();
		// Slots span the axis range inclusively. If DateDifference returns 6 between maximum and
		// minimum, there are 7 slots, and a 700-wide plot gives slotWidth 100.
		int slotCount = LabelLayout2.DateDifference(dateScale, maxDate, minDate, model.IsDate1904()) + 1;
		float slotWidth = model.GetPlotArea().GetWidth() / slotCount;
		float barWidth = model.GetPlotArea().GetSlotWidth(false, slotCount, seriesCount);
		float depth = model.GetPlotArea().GetDepth();
		float gap = barWidth * model.GetGapWidth() / 100f;
		ArrayList dates = AxisLabelLayout.CollectDescendants(model.GetSeries().GetCategoryNodes(), model.IsDate1904());
		int dateCount = dates.Count;
		for (int index = 0; index < dateCount; index++) {
			int category = index;
			if (model.GetRotation() > 180) {
				category = dateCount - 1 - index;
			}
			// int.Parse throws if an entry's text is not an integer. Each date is snapped to its
			// period start before its slot is found, so two dates in the same period land in the
			// same slot.
			int date = int.Parse(dates[category].ToString());
			date = LabelLayout2.ResolveDatePeriodStart(dateScale, date, model.IsDate1904());
			int slot = LabelLayout2.DateDifference(dateScale, date, (int)categoryAxis.GetMinimum(), model.IsDate1904());
			// With slotWidth 100, a date 3 slots after the minimum starts at plot left + 300 +
			// gap/2.
			float left = (float)(slotWidth * slot);
			left += model.GetPlotArea().GetLeft() + gap / 2f;
			IList visible = series.GetVisibleSeries();
			double order = 1d;
			for (int position = 0; position < visible.Count; position++) {
				int seriesIndex = position;
				if (model.GetRotation() > 180) {
					seriesIndex = visible.Count - 1 - position;
				}
				DataSeries current = (DataSeries)visible[seriesIndex];
				int number = current.GetIndex();
				float offset = seriesIndex * barWidth;
				float barLeft = left + offset;
				DataPointCollection points = current.GetPoints();
				int pointIndex = category;
				if (categoryAxis.IsReversed()) {
					// Point lookup reverses over dateCount, the number of collected dates, not
					// over slotCount.
					pointIndex = dateCount - 1 - category;
				}
				DataPoint2 point = points.GetPoint(pointIndex);
				if (point == null || point.IsEmpty()) {
					continue;
				}
				double value = valueAxis.Transform(point.GetValue());
				float height = (float)ShapeGeometry2.SubtractRounded(crossValue, value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
				if (valueAxis.IsReversed()) {
					height = -height;
				}
				DrawPointShape(context, point, model, barLeft, barWidth, depth, baseLine, height, double.NaN, ref order);
				bool above = ShapeGeometry2.SubtractRounded((double)height, 0d) < 0d;
				PointF anchor = FindOffset(model, barLeft, barWidth, depth, baseLine, height, above);
				object[] item = new object[4];
				item[0] = number;
				item[1] = pointIndex;
				item[2] = anchor;
				item[3] = above;
				labels.Add(item);
			}
		}
		PlaceItems(context, model, labels);
	}

	/// <summary>
	/// Stacked layout: all series share one bar per category, so slot width is computed for a
	/// single series. Each category's shapes are drawn, and then its labels placed, before the next
	/// category begins.
	/// </summary>
	internal static void CollectNestedLabels(RenderContext2 context, ChartModel model, double crossValue, int categoryCount) {
		SeriesCollection2 series = model.GetSeries();
		AxisScale valueAxis = model.GetValueAxis();
		AxisScale categoryAxis = model.GetCategoryAxis();
		ArrayList visible = series.GetVisibleSeries();
		// ClassifyColumn's result picks the stack origin: 1 uses the axis minimum, 2 the axis
		// maximum, and any other value 0.
		int stacking = AxisLabelLayout.ClassifyColumn(visible);
		double origin = 0d;
		if (stacking == 1) {
			origin = valueAxis.GetMinimum();
		}
		else if (stacking == 2) {
			origin = valueAxis.GetMaximum();
		}
		float baseLine;
		// baseLine is the pixel row of origin, measured up from the plot bottom by its distance
		// from the axis end drawn at the bottom. Example: axis -20 to 80, origin 0, height 200
		// gives bottom - 40.
		if (valueAxis.IsReversed()) {
			baseLine = model.GetPlotArea().GetBottom() - (float)Math.Abs((valueAxis.GetMaximum() - origin) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * model.GetPlotArea().GetHeight();
		}
		else {
			baseLine = model.GetPlotArea().GetBottom() - (float)Math.Abs((valueAxis.GetMinimum() - origin) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * model.GetPlotArea().GetHeight();
		}
		if (categoryAxis.GetAxisType() == LabelPosition2.DateAxis) {
			CollectGroupedLabels(context, model, baseLine, crossValue, origin);
			return;
		}
		ArrayList labels = new ArrayList();
		float categoryWidth = model.GetPlotArea().GetWidth() / categoryCount;
		float barWidth = model.GetPlotArea().GetSlotWidth(false, categoryCount, 1);
		float depth = model.GetPlotArea().GetDepth();
		float gap = barWidth * model.GetGapWidth() / 100f;
		for (int category = 0; category < categoryCount; category++) {
			int column = category;
			if (model.GetRotation() > 180) {
				column = categoryCount - 1 - category;
			}
			float left = model.GetPlotArea().GetLeft() + categoryWidth * column + gap / 2f;
			ArrayList pending = new ArrayList();
			for (int index = 0; index < visible.Count; index++) {
				DataSeries current = (DataSeries)visible[index];
				int number = current.GetIndex();
				DataPointCollection points = current.GetPoints();
				int pointIndex = column;
				if (categoryAxis.IsReversed()) {
					pointIndex = categoryCount - 1 - column;
				}
				DataPoint2 point = points.GetPoint(pointIndex);
				int seriesIndex = index;
				if (point == null || point.IsEmpty()) {
					continue;
				}
				// The raw value is used here, without valueAxis.Transform.
				double value = point.GetValue();
				double total;
				// DistributeAmount may rewrite value and supplies total, the stack level at the
				// segment's end. A false result drops both the segment and its label.
				bool shown = ShapeGeometry2.DistributeAmount(ref value, out total, (IList)visible, seriesIndex, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum());
				if (!shown) {
					continue;
				}
				// Only the first segment is measured from origin; later segments begin where the
				// previous total ended.
				if ((stacking == 1 || stacking == 2) && index == 0) {
					value -= origin;
				}
				// top is the segment's pixel length and bottomOffset is the pixel height of its
				// end, so bottomOffset - top marks where it begins. Example: axis 0 to 100, height
				// 200, origin 0, baseLine 300, value 20, total 50 give top 40, bottomOffset 100
				// and position 240.
				float top = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
				float bottomOffset = (float)(total - origin) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
				float position;
				// Reversed axes stack downward from baseLine and keep top positive; otherwise top
				// is negated to point upward.
				if (valueAxis.IsReversed()) {
					position = baseLine + (bottomOffset - top);
				}
				else {
					position = baseLine - (bottomOffset - top);
					top = -top;
				}
				// Shapes are not drawn yet. Entries go into pending via InsertItem, keyed on
				// value, and are unboxed later as float and double, so these slots must keep those
				// exact types.
				object[] entry = new object[5];
				entry[0] = point;
				entry[1] = left;
				entry[2] = position;
				entry[3] = top;
				entry[4] = total;
				InsertItem(value, entry, pending, valueAxis);
				// These label records carry no above flag, only series number, point index and
				// anchor.
				PointF anchor = FindAnchor(model, left, barWidth, depth, position, top);
				object[] item = new object[3];
				item[0] = number;
				item[1] = pointIndex;
				item[2] = anchor;
				labels.Add(item);
			}
			// order restarts at 1 per category and advances through DrawPointShape in pending
			// order, which can differ from series order.
			double order = 1d;
			for (int index = 0; index < pending.Count; index++) {
				object[] entry = (object[])pending[index];
				DataPoint2 point = (DataPoint2)entry[0];
				DrawPointShape(context, point, model, (float)entry[1], barWidth, depth, (float)entry[2], (float)entry[3], (double)entry[4], ref order);
			}
			pending.Clear();
			// Labels are placed per category and then cleared, so each PlaceItems call sees only
			// this category's labels.
			PlaceItems(context, model, labels);
			labels.Clear();
		}
	}

	/// <summary>
	/// Date-axis form of CollectNestedLabels. As in that path, the first segment and the total
	/// are shifted by origin.
	/// </summary>
	private static void CollectGroupedLabels(RenderContext2 context, ChartModel model, float baseLine, double crossValue, double origin) {
		SeriesCollection2 series = model.GetSeries();
		AxisScale valueAxis = model.GetValueAxis();
		AxisScale categoryAxis = model.GetCategoryAxis();
		ArrayList labels = new ArrayList();
		int maxDate = (int)categoryAxis.GetMaximum();
		int minDate = (int)categoryAxis.GetMinimum();
		AxisScale2 dateScale = categoryAxis.GetDateScale();
		// Slot geometry matches CollectStackedLabels, but bar width is computed for one series
		// because segments share the slot.
		int slotCount = LabelLayout2.DateDifference(dateScale, maxDate, minDate, model.IsDate1904()) + 1;
		float slotWidth = model.GetPlotArea().GetWidth() / slotCount;
		float barWidth = model.GetPlotArea().GetSlotWidth(false, slotCount, 1);
		float depth = model.GetPlotArea().GetDepth();
		float gap = barWidth * model.GetGapWidth() / 100f;
		ArrayList dates = AxisLabelLayout.CollectDescendants(model.GetSeries().GetCategoryNodes(), model.IsDate1904());
		int dateCount = dates.Count;
		for (int index = 0; index < dateCount; index++) {
			int category = index;
			if (model.GetRotation() > 180) {
				category = dateCount - 1 - index;
			}
			int date = int.Parse(dates[category].ToString());
			date = LabelLayout2.ResolveDatePeriodStart(dateScale, date, model.IsDate1904());
			int slot = LabelLayout2.DateDifference(dateScale, date, (int)categoryAxis.GetMinimum(), model.IsDate1904());
			float offset = (float)(slotWidth * slot);
			// There is no per-series offset; every segment of a date shares this left edge.
			float left = model.GetPlotArea().GetLeft() + gap / 2f + offset;
			ArrayList pending = new ArrayList();
			IList visible = series.GetVisibleSeries();
			// Series are visited in natural order even when rotation exceeds 180; only dates are
			// reversed.
			for (int seriesIndex = 0; seriesIndex < visible.Count; seriesIndex++) {
				DataSeries current = (DataSeries)visible[seriesIndex];
				int number = current.GetIndex();
				DataPointCollection points = current.GetPoints();
				int pointIndex = category;
				if (categoryAxis.IsReversed()) {
					pointIndex = dateCount - 1 - category;
				}
				DataPoint2 point = points.GetPoint(pointIndex);
				if (point == null || point.IsEmpty()) {
					continue;
				}
				double value = point.GetValue();
				double total;
				bool shown = ShapeGeometry2.DistributeAmount(ref value, out total, visible, seriesIndex, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum());
				if (!shown) {
					continue;
				}
				// origin is 0 unless ClassifyColumn returned 1 or 2, so this unconditional
				// subtraction matches the conditional one in CollectNestedLabels.
				if (seriesIndex == 0) {
					value -= origin;
				}
				float top = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
				float bottomOffset = (float)(total - origin) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
				float position;
				if (valueAxis.IsReversed()) {
					position = baseLine + (bottomOffset - top);
				}
				else {
					position = baseLine - (bottomOffset - top);
					top = -top;
				}
				object[] entry = new object[5];
				entry[0] = point;
				entry[1] = left;
				entry[2] = position;
				entry[3] = top;
				entry[4] = total;
				InsertItem(value, entry, pending, valueAxis);
				PointF anchor = FindAnchor(model, left, barWidth, depth, position, top);
				object[] item = new object[3];
				item[0] = number;
				item[1] = pointIndex;
				item[2] = anchor;
				labels.Add(item);
			}
			// Drawing and label placement then proceed per date, as in the category path.
			double order = 1d;
			for (int entryIndex = 0; entryIndex < pending.Count; entryIndex++) {
				object[] entry = (object[])pending[entryIndex];
				DataPoint2 point = (DataPoint2)entry[0];
				DrawPointShape(context, point, model, (float)entry[1], barWidth, depth, (float)entry[2], (float)entry[3], (double)entry[4], ref order);
			}
			pending.Clear();
			PlaceItems(context, model, labels);
			labels.Clear();
		}
	}
}
