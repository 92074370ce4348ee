/*
 * Lays out horizontal bar charts, with categories running down the plot and values running across
 * it, as clustered bars, stacked bars and percent-stacked bars. PlaceRows and PlaceLines are the
 * entry points. Each first computes baseLine, the pixel x of the zero line on the value axis. When
 * the category axis cross mode is Maximum, each hands off to a helper that places rows by category
 * value; otherwise it walks the categories by index. For each category and visible series, a
 * point's value becomes pixel offsets and segments are drawn once the row is complete, while label
 * anchors are gathered for one RenderLabels call at the end.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer
{
	/// <summary>
	/// Places one bar per visible series in each row, with rows found from distinct category
	/// values. Bar length runs from crossValue to the point's scaled value as a fraction of the
	/// value axis span. Each label is recorded as [seriesIndex, pointIndex, anchor], and all labels
	/// are drawn together at the end.
	/// </summary>
	private static void LayoutPointsAtBase(ShapeContext context, ChartModel chart, float baseLine, double crossValue)
	{
		AxisCollection series = chart.GetSeries();
		Metrics metrics = chart.GetMetrics();
		int seriesCount = series.Count;
		AxisScale valueAxis = chart.GetValueAxis();
		AxisScale categoryAxis = chart.GetCategoryAxis();
		ArrayList labels = new ArrayList();
		int maximum = (int)categoryAxis.GetMaximum();
		int minimum = (int)categoryAxis.GetMinimum();
		AxisInfo axisInfo = categoryAxis.GetAxisInfo();
		// The row count spans the whole category axis from minimum to maximum inclusive, so gaps
		// in the data still get empty rows. For example, if CountUnits reports 4 base units
		// between minimum and maximum, there are 5 rows.
		int categoryCount = LayoutMath.CountUnits(axisInfo, maximum, minimum, chart.GetBaseUnit()) + 1;
		float rowHeight = metrics.GetPlotHeight() / (float)categoryCount;
		// Thickness is requested with the series count, since clustered bars share a row side by
		// side.
		float barThickness = chart.GetMetrics().GetBarThickness(true, categoryCount, seriesCount);
		float barDepth = chart.GetMetrics().GetBarDepth();
		// The gap is a percentage of bar thickness: thickness 20 and gap percent 50 give 10 px,
		// half of which is left before the first bar.
		float gap = barThickness * chart.GetGapPercent() / 100f;
		ArrayList categories = ArrayHelper2.GetDistinctValues(chart.GetSeries().GetCategoryValues(), chart.GetBaseUnit());
		int count = categories.Count;
		for (int category = 0; category < count; category++)
		{
			// Category values are parsed back to integers from their string form, so a category
			// that is not an integer makes int.Parse throw.
			int value = int.Parse(categories[category].ToString());
			value = LayoutMath.AlignToUnit(axisInfo, value, chart.GetBaseUnit());
			// The row comes from the value's distance from the axis minimum in base units, not
			// from the loop index.
			int units = LayoutMath.CountUnits(axisInfo, value, (int)categoryAxis.GetMinimum(), chart.GetBaseUnit());
			float rowStart = (float)(rowHeight * units);
			float top = rowStart + gap / 2f;
			// Y grows downward, so the row offset is subtracted from the plot bottom, and one
			// thickness is added back because the series loop subtracts it before each bar.
			// Example: plot bottom 400, row height 100, units 1 and gap 10 give 400 - 105 + 20 =
			// 315, so the first series gets top 295 and the second 275.
			top = chart.GetMetrics().GetPlotBottom() - top + barThickness;
			IList items = series.GetVisibleItems();
			for (int i = 0; i < items.Count; i++)
			{
				ChartElement element = (ChartElement)items[i];
				int seriesIndex = element.GetIndex();
				// Each series sits one thickness above the previous one. This also holds for a
				// series whose point is skipped below, so each series keeps a fixed slot.
				top -= barThickness;
				BarGroup points = element.GetPoints();
				int pointIndex = category;
				if (categoryAxis.IsReversed())
				{
					// With a reversed category axis the point comes from the mirrored index, so
					// the data order flips while the rows stay in place.
					pointIndex = count - 1 - pointIndex;
				}
				DataPoint point = points.GetPoint(pointIndex);
				if (point == null || point.IsBlank())
				{
					continue;
				}
				double scaled = valueAxis.ScaleValue(point.GetValue());
				// Length is signed: values below crossValue give negative lengths, and a reversed
				// value axis flips the sign again.
				float length = (float)(scaled - crossValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetMetrics().GetPlotWidth();
				if (valueAxis.IsReversed())
				{
					length = -length;
				}
				// NaN is passed as the last argument, where the stacked layouts pass the segment's
				// high value.
				LayoutPoint(context, point, chart, top, barThickness, barDepth, baseLine, length, double.NaN);
				PointF anchor = ComputeCalloutPoint(chart, top, barThickness, barDepth, baseLine, length);
				labels.Add(new object[3]
				{
					seriesIndex,
					pointIndex,
					anchor
				});
			}
		}
		RenderLabels(context, chart, labels);
	}

	/// <summary>
	/// Draws stacked horizontal bars: all visible series in a category share one bar slot, and each
	/// point becomes a segment whose range comes from TryGetStackRange. Rows are indexed from the
	/// plot bottom upward.
	/// </summary>
	internal static void PlaceRows(ShapeContext context, ChartModel chart, double crossValue, int categoryCount)
	{
		AxisCollection series = chart.GetSeries();
		AxisScale valueAxis = chart.GetValueAxis();
		AxisScale categoryAxis = chart.GetCategoryAxis();
		float baseLine = 0f;
		// baseLine is the value axis zero in pixels. Example: minimum -50, maximum 150 and width
		// 400 give |-50/200| × 400 = 100 px right of the plot left; when reversed, |150/200| × 400
		// = 300 px.
		if (chart.GetValueAxis().IsReversed())
		{
			baseLine = chart.GetMetrics().GetPlotLeft() + (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetMetrics().GetPlotWidth();
		}
		else
		{
			baseLine = chart.GetMetrics().GetPlotLeft() + (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetMetrics().GetPlotWidth();
		}
		// When the category axis crosses at its maximum, rows are placed by category value
		// instead, and the rest of this method is skipped.
		if (categoryAxis.GetCrossMode() == Alignment3.Maximum)
		{
			LayoutSeriesAtBase(context, chart, baseLine, crossValue);
			return;
		}
		ArrayList labels = new ArrayList();
		float rowHeight = chart.GetMetrics().GetPlotHeight() / (float)categoryCount;
		// Thickness is requested for a single series because stacked segments share one bar.
		float barThickness = chart.GetMetrics().GetBarThickness(true, categoryCount, 1);
		float barDepth = chart.GetMetrics().GetBarDepth();
		float gap = barThickness * chart.GetGapPercent() / 100f;
		for (int category = 0; category < categoryCount; category++)
		{
			// Segments are collected per category and drawn only after every series has been
			// processed, so drawing follows the segments list built by InsertSegment rather than
			// series order.
			ArrayList segments = new ArrayList();
			IList items = series.GetVisibleItems();
			for (int i = 0; i < items.Count; i++)
			{
				ChartElement element = (ChartElement)items[i];
				int seriesIndex = element.GetIndex();
				// Top is the same for every series in this category. Example: bottom 400, row
				// height 50, category 2 and gap 10 give 400 - 105 = 295.
				float top = rowHeight * category + gap / 2f;
				top = chart.GetMetrics().GetPlotBottom() - top;
				BarGroup points = element.GetPoints();
				int pointIndex = category;
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				DataPoint point = points.GetPoint(pointIndex);
				if (point == null || point.IsBlank())
				{
					continue;
				}
				double low = point.GetValue();
				double high;
				// TryGetStackRange may change low and supplies high for this series in the stack;
				// when it returns false, the point is not drawn and gets no label.
				if (!CurrencyFormatter.TryGetStackRange(ref low, out high, items, i, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
				{
					continue;
				}
				// Both values are converted with the same factor, plot width divided by axis span:
				// with span 200 and width 400, a low of 30 becomes 60 px.
				float offset = (float)low / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetMetrics().GetPlotWidth();
				float extent = (float)high / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetMetrics().GetPlotWidth();
				float left;
				// Left is moved from baseLine by extent minus offset, leftward on a reversed axis,
				// and offset is negated so LayoutPoint and the label anchor receive a leftward
				// length.
				if (valueAxis.IsReversed())
				{
					left = baseLine - (extent - offset);
					offset = -offset;
				}
				else
				{
					left = baseLine + (extent - offset);
				}
				// The layout [point, top, left, offset, high] is read back by position in the
				// drawing loop below, so both must change together.
				object[] segment = new object[5]
				{
					point,
					top,
					left,
					offset,
					high
				};
				// Placement in the list is left to InsertSegment, which gets low and the value
				// axis along with the segment.
				InsertSegment(low, segment, segments, valueAxis);
				// The anchor is computed now from the same top, left and offset, although the
				// segment itself is drawn later.
				PointF anchor = ComputeLabelAnchor(chart, top, barThickness, barDepth, left, offset);
				labels.Add(new object[3]
				{
					seriesIndex,
					pointIndex,
					anchor
				});
			}
			for (int j = 0; j < segments.Count; j++)
			{
				object[] segment = (object[])segments[j];
				DataPoint point = (DataPoint)segment[0];
				LayoutPoint(context, point, chart, (float)segment[1], barThickness, barDepth, (float)segment[2], (float)segment[3], (double)segment[4]);
			}
			segments.Clear();
		}
		// Labels for every category are rendered in one call after all rows have been laid out.
		RenderLabels(context, chart, labels);
	}

	/// <summary>
	/// Draws stacked bars for cross mode Maximum. Rows come from the axis range in base units, and
	/// each distinct category value goes to the row at its unit distance from the axis minimum,
	/// with stacking done as in PlaceRows.
	/// </summary>
	private static void LayoutSeriesAtBase(ShapeContext context, ChartModel chart, float baseLine, double crossValue)
	{
		AxisCollection series = chart.GetSeries();
		AxisScale valueAxis = chart.GetValueAxis();
		AxisScale categoryAxis = chart.GetCategoryAxis();
		ArrayList labels = new ArrayList();
		int maximum = (int)categoryAxis.GetMaximum();
		int minimum = (int)categoryAxis.GetMinimum();
		AxisInfo axisInfo = categoryAxis.GetAxisInfo();
		int categoryCount = LayoutMath.CountUnits(axisInfo, maximum, minimum, chart.GetBaseUnit()) + 1;
		float rowHeight = chart.GetMetrics().GetPlotHeight() / (float)categoryCount;
		float barThickness = chart.GetMetrics().GetBarThickness(true, categoryCount, 1);
		float barDepth = chart.GetMetrics().GetBarDepth();
		float gap = barThickness * chart.GetGapPercent() / 100f;
		ArrayList categories = ArrayHelper2.GetDistinctValues(chart.GetSeries().GetCategoryValues(), chart.GetBaseUnit());
		int count = categories.Count;
		for (int category = 0; category < count; category++)
		{
			ArrayList segments = new ArrayList();
			int value = int.Parse(categories[category].ToString());
			value = LayoutMath.AlignToUnit(axisInfo, value, chart.GetBaseUnit());
			int units = LayoutMath.CountUnits(axisInfo, value, (int)categoryAxis.GetMinimum(), chart.GetBaseUnit());
			float rowStart = (float)(rowHeight * units);
			float top = rowStart + gap / 2f;
			// Unlike the clustered layout, no thickness is added back, because every series in the
			// row shares this top.
			top = chart.GetMetrics().GetPlotBottom() - top;
			IList items = series.GetVisibleItems();
			for (int i = 0; i < items.Count; i++)
			{
				ChartElement element = (ChartElement)items[i];
				int seriesIndex = element.GetIndex();
				BarGroup points = element.GetPoints();
				int pointIndex = category;
				if (categoryAxis.IsReversed())
				{
					// Mirroring uses the number of distinct values, not the row count taken from
					// the axis range.
					pointIndex = count - 1 - pointIndex;
				}
				DataPoint point = points.GetPoint(pointIndex);
				if (point == null || point.IsBlank())
				{
					continue;
				}
				double low = point.GetValue();
				double high;
				if (!CurrencyFormatter.TryGetStackRange(ref low, out high, items, i, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
				{
					continue;
				}
				float offset = (float)low / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetMetrics().GetPlotWidth();
				float extent = (float)high / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetMetrics().GetPlotWidth();
				float left;
				if (valueAxis.IsReversed())
				{
					left = baseLine - (extent - offset);
					offset = -offset;
				}
				else
				{
					left = baseLine + (extent - offset);
				}
				object[] segment = new object[5]
				{
					point,
					top,
					left,
					offset,
					high
				};
				InsertSegment(low, segment, segments, valueAxis);
				PointF anchor = ComputeLabelAnchor(chart, top, barThickness, barDepth, left, offset);
				labels.Add(new object[3]
				{
					seriesIndex,
					pointIndex,
					anchor
				});
			}
			for (int j = 0; j < segments.Count; j++)
			{
				object[] segment = (object[])segments[j];
				DataPoint point = (DataPoint)segment[0];
				LayoutPoint(context, point, chart, (float)segment[1], barThickness, barDepth, (float)segment[2], (float)segment[3], (double)segment[4]);
			}
			segments.Clear();
		}
		RenderLabels(context, chart, labels);
	}

	/// <summary>
	/// Draws percent-stacked bars: like PlaceRows, but each segment is scaled against the
	/// category's total, so the stack is measured in percentages.
	/// </summary>
	internal static void PlaceLines(ShapeContext context, ChartModel chart, double crossValue, int categoryCount)
	{
		AxisCollection series = chart.GetSeries();
		AxisScale valueAxis = chart.GetValueAxis();
		AxisScale categoryAxis = chart.GetCategoryAxis();
		float baseLine = 0f;
		if (chart.GetValueAxis().IsReversed())
		{
			baseLine = chart.GetMetrics().GetPlotLeft() + (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetMetrics().GetPlotWidth();
		}
		else
		{
			baseLine = chart.GetMetrics().GetPlotLeft() + (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetMetrics().GetPlotWidth();
		}
		if (categoryAxis.GetCrossMode() == Alignment3.Maximum)
		{
			// Cross mode Maximum is handed to LayoutSeries, and the rest of this method is
			// skipped.
			LayoutSeries(context, chart, baseLine, crossValue);
			return;
		}
		ArrayList labels = new ArrayList();
		float rowHeight = chart.GetMetrics().GetPlotHeight() / (float)categoryCount;
		float barThickness = chart.GetMetrics().GetBarThickness(true, categoryCount, 1);
		float barDepth = chart.GetMetrics().GetBarDepth();
		float gap = barThickness * chart.GetGapPercent() / 100f;
		for (int category = 0; category < categoryCount; category++)
		{
			ArrayList segments = new ArrayList();
			IList items = series.GetVisibleItems();
			for (int i = 0; i < items.Count; i++)
			{
				ChartElement element = (ChartElement)items[i];
				int seriesIndex = element.GetIndex();
				float top = rowHeight * category + gap / 2f;
				top = chart.GetMetrics().GetPlotBottom() - top;
				BarGroup points = element.GetPoints();
				int pointIndex = category;
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				DataPoint point = points.GetPoint(pointIndex);
				if (point == null || point.IsBlank())
				{
					continue;
				}
				// The total across visible series at this point index is the percentage base; a
				// zero total skips the point, avoiding division by zero below.
				double total = CurrencyFormatter.GetCategoryTotal(items, pointIndex);
				if (total == 0.0)
				{
					continue;
				}
				double low = point.GetValue();
				double high;
				if (!CurrencyFormatter.TryGetPercentRange(ref low, out high, items, i, pointIndex, valueAxis, total))
				{
					continue;
				}
				// Values become percentages of the total before pixel scaling: low 30 of total 120
				// is 25, which on a 0 to 100 axis 400 px wide is 100 px.
				float offset = (float)low * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetMetrics().GetPlotWidth();
				float extent = (float)high * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetMetrics().GetPlotWidth();
				float left;
				if (valueAxis.IsReversed())
				{
					left = baseLine - (extent - offset);
					offset = -offset;
				}
				else
				{
					left = baseLine + (extent - offset);
				}
				object[] segment = new object[5]
				{
					point,
					top,
					left,
					offset,
					high
				};
				InsertSegment(low, segment, segments, valueAxis);
				PointF anchor = ComputeLabelAnchor(chart, top, barThickness, barDepth, left, offset);
				labels.Add(new object[3]
				{
					seriesIndex,
					pointIndex,
					anchor
				});
			}
			for (int j = 0; j < segments.Count; j++)
			{
				object[] segment = (object[])segments[j];
				DataPoint point = (DataPoint)segment[0];
				// Segments are drawn in list order with the shared row thickness and depth,
				// passing high as the final argument.
				LayoutPoint(context, point, chart, (float)segment[1], barThickness, barDepth, (float)segment[2], (float)segment[3], (double)segment[4]);
			}
			segments.Clear();
		}
		RenderLabels(context, chart, labels);
	}
}
