/*
 * Lays out 3D bar points and their label anchors for a chart, as clustered or stacked bars, over
 * either a plain category axis or a date axis. Each internal entry point derives slot width, bar
 * width, depth and gap from the plot area, and hands off to a private date-axis variant when the
 * category axis is a date axis. Each pass walks slots and series and turns every visible point
 * into pixel geometry for BuildArcSegments, threading a running accumulated value that starts at
 * 1. It also gathers label entries of series index, point index and anchor for DrawLabels:
 * clustered passes draw labels once at the end, stacked passes draw segments and labels per slot.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
	internal static void LayoutRowsAscending(RenderContext context, ChartModel2 chart, float baseline, double crossValue, int categoryCount)
	{
		NodeList seriesList = chart.GetSeriesList();
		int seriesCount = seriesList.Count;
		AxisRange valueAxis = chart.GetValueAxis();
		AxisRange categoryAxis = chart.GetCategoryAxis();
		// Date axes need slots sized by time periods rather than by point count, so the whole pass
		// is done by the date variant.
		if (categoryAxis.GetKind() == AxisKind.Date)
		{
			LabelLayout3.LayoutRowsDescending(context, chart, baseline, crossValue);
			return;
		}
		ArrayList labels = new ArrayList();
		float categoryWidth = chart.GetPlotArea().GetCategoryWidth() / (float)categoryCount;
		float barWidth = chart.GetPlotArea().GetBarWidth(false, categoryCount, seriesCount);
		float depth = chart.GetPlotArea().GetDepth();
		// Gap width is a percentage of bar width: a bar width of 20 with gap width 150 gives a gap
		// of 30, and half of it (15) pads the left of each slot.
		float gap = barWidth * (float)chart.GetGapWidth() / 100f;
		for (int i = 0; i < categoryCount; i++)
		{
			int category = i;
			// A rotation past 180 only reverses the visit order. Positions still come from
			// category, so the slots do not move and only the drawing sequence changes.
			if (chart.GetRotationX() > 180)
			{
				category = categoryCount - 1 - i;
			}
			IList series = seriesList.GetSortedNodes();
			// Reset per category and passed by ref, so the series in one category share one
			// running value inside BuildArcSegments.
			double accumulated = 1;
			for (int j = 0; j < series.Count; j++)
			{
				int seriesIndex = j;
				if (chart.GetRotationX() > 180)
				{
					seriesIndex = series.Count - 1 - j;
				}
				ChartSeries2 item = (ChartSeries2)series[seriesIndex];
				int index = item.IndexInParent();
				float offset = (float)seriesIndex * barWidth;
				// With category width 100, gap 30, bar width 20, category 2 and series index 1:
				// 200 + 15 + 20 = 235, before the plot-left shift.
				float left = categoryWidth * (float)category + gap / 2f + offset;
				left = chart.GetPlotArea().GetLeft() + left;
				DataSeries values = item.Values2();
				int pointIndex = category;
				// A reversed category axis mirrors the data index: with 5 categories, slot 0 shows
				// point 4.
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - category;
				}
				DataPoint point = values.GetPoint(pointIndex);
				// Null, empty or hidden points produce neither a bar nor a label.
				if (point != null && !point.IsEmpty() && !point.IsHidden())
				{
					double transformed = valueAxis.TransformValue(point.GetValue());
					// Signed pixel height measured from the cross value. With cross 0, value 50,
					// axis span 100 and plot height 200, it gives -100, so the bar rises from the
					// baseline (screen y grows downward).
					float height = (float)(crossValue - transformed) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
					if (valueAxis.IsReversed())
					{
						height = -height;
					}
					// NaN is passed for the stacked total because clustered bars have none.
					LabelLayout3.BuildArcSegments(context, point, chart, left, barWidth, depth, baseline, height, double.NaN, ref accumulated);
					PointF anchor = LabelLayout3.ArcPoint(chart, left, barWidth, baseline, height);
					// Label entry layout expected by DrawLabels: series index in parent, data
					// point index, anchor.
					labels.Add(new object[] { index, pointIndex, anchor });
				}
			}
		}
		LabelLayout3.DrawLabels(context, chart, labels);
	}

	/// <summary>
	/// Date-axis form of the clustered layout: slots are base-unit periods between the axis minimum
	/// and maximum, and bars are placed by each distinct date.
	/// </summary>
	private static void LayoutRowsDescending(RenderContext context, ChartModel2 chart, float baseline, double crossValue)
	{
		NodeList seriesList = chart.GetSeriesList();
		int seriesCount = seriesList.Count;
		AxisRange valueAxis = chart.GetValueAxis();
		AxisRange categoryAxis = chart.GetCategoryAxis();
		ArrayList labels = new ArrayList();
		int maximum = (int)categoryAxis.GetMaximum();
		int minimum = (int)categoryAxis.GetMinimum();
		CropMode baseUnit = categoryAxis.GetBaseUnit();
		// One is added so that the periods at both ends of the axis range each get a slot.
		int periodCount = LayoutEngine.GetDateDifference(baseUnit, maximum, minimum, chart.IsDate1904()) + 1;
		float categoryWidth = chart.GetPlotArea().GetCategoryWidth() / (float)periodCount;
		float barWidth = chart.GetPlotArea().GetBarWidth(false, periodCount, seriesCount);
		float depth = chart.GetPlotArea().GetDepth();
		float gap = barWidth * (float)chart.GetGapWidth() / 100f;
		// Only dates that actually occur in the series are visited, so periods without data get no
		// bars.
		ArrayList dates = ListHelper.GetDistinctDates(chart.GetSeriesList().GetNodes(), chart.IsDate1904());
		int dateCount = dates.Count;
		for (int i = 0; i < dateCount; i++)
		{
			int dateIndex = i;
			if (chart.GetRotationX() > 180)
			{
				dateIndex = dateCount - 1 - i;
			}
			// On a reversed axis the date comes from the mirrored index. This matches the mirrored
			// pointIndex below, so the bar position and the data point refer to the same entry.
			int date = int.Parse(dates[categoryAxis.IsReversed() ? dateCount - 1 - dateIndex : dateIndex].ToString());
			date = LayoutEngine.GetPeriodStart(baseUnit, date, chart.IsDate1904());
			// The date is snapped to its period start and turned into a slot number counted from
			// the axis minimum.
			int period = LayoutEngine.GetDateDifference(baseUnit, date, (int)categoryAxis.GetMinimum(), chart.IsDate1904());
			if (categoryAxis.IsReversed())
			{
				// Mirroring the slot places reversed-axis bars from the opposite end of the plot.
				period = periodCount - 1 - period;
			}
			float start = (float)(categoryWidth * period);
			start += chart.GetPlotArea().GetLeft() + gap / 2f;
			IList series = seriesList.GetSortedNodes();
			double accumulated = 1;
			for (int j = 0; j < series.Count; j++)
			{
				int seriesIndex = j;
				if (chart.GetRotationX() > 180)
				{
					seriesIndex = series.Count - 1 - j;
				}
				ChartSeries2 item = (ChartSeries2)series[seriesIndex];
				int index = item.IndexInParent();
				float offset = seriesIndex * barWidth;
				float left = start + offset;
				DataSeries values = item.Values2();
				int pointIndex = dateIndex;
				if (categoryAxis.IsReversed())
				{
					pointIndex = dateCount - 1 - dateIndex;
				}
				DataPoint point = values.GetPoint(pointIndex);
				if (point != null && !point.IsEmpty() && !point.IsHidden())
				{
					double transformed = valueAxis.TransformValue(point.GetValue());
					float height = (float)(crossValue - transformed) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
					if (valueAxis.IsReversed())
					{
						height = -height;
					}
					LabelLayout3.BuildArcSegments(context, point, chart, left, barWidth, depth, baseline, height, double.NaN, ref accumulated);
					PointF anchor = LabelLayout3.ArcPoint(chart, left, barWidth, baseline, height);
					labels.Add(new object[] { index, pointIndex, anchor });
				}
			}
		}
		LabelLayout3.DrawLabels(context, chart, labels);
	}

	/// <summary>
	/// Stacked layout: one column per category, whose segments are stacked from a baseline derived
	/// from the value axis range.
	/// </summary>
	internal static void LayoutStackedGroups(RenderContext context, ChartModel2 chart, double crossValue, int categoryCount)
	{
		NodeList seriesList = chart.GetSeriesList();
		AxisRange valueAxis = chart.GetValueAxis();
		AxisRange categoryAxis = chart.GetCategoryAxis();
		float baseline = 0;
		if (!chart.GetValueAxis().IsReversed())
		{
			// Baseline is where zero sits. With min -20, max 80, plot height 200 and bottom 300:
			// |-20/100| * 200 = 40, so the baseline is 260. The reversed branch uses the maximum:
			// 160 gives 140.
			baseline = chart.GetPlotArea().GetBottom() - (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotArea().GetHeight();
		}
		else
		{
			baseline = chart.GetPlotArea().GetBottom() - (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotArea().GetHeight();
		}
		if (categoryAxis.GetKind() == AxisKind.Date)
		{
			LabelLayout3.LayoutStackedBars(context, chart, baseline, crossValue);
			return;
		}
		ArrayList labels = new ArrayList();
		float categoryWidth = chart.GetPlotArea().GetCategoryWidth() / (float)categoryCount;
		// The bar width is computed for a single series because all series share one stacked
		// column per slot.
		float barWidth = chart.GetPlotArea().GetBarWidth(false, categoryCount, 1);
		float depth = chart.GetPlotArea().GetDepth();
		float gap = barWidth * (float)chart.GetGapWidth() / 100f;
		for (int i = 0; i < categoryCount; i++)
		{
			int category = i;
			if (chart.GetRotationX() > 180)
			{
				category = categoryCount - 1 - i;
			}
			float left = chart.GetPlotArea().GetLeft() + categoryWidth * (float)category + gap / 2f;
			ArrayList segments = new ArrayList();
			IList series = seriesList.GetSortedNodes();
			// Series are visited in sorted order even past 180 degrees of rotation, so the
			// stacking order stays fixed.
			for (int j = 0; j < series.Count; j++)
			{
				ChartSeries2 item = (ChartSeries2)series[j];
				int index = item.IndexInParent();
				DataSeries values = item.Values2();
				int pointIndex = category;
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				DataPoint point = values.GetPoint(pointIndex);
				int seriesIndex = j;
				if (point != null && !point.IsEmpty() && !point.IsHidden())
				{
					double value = point.GetValue();
					double stacked;
					// TryAdjustSpacing may rewrite value and supplies the stacked figure. Only
					// points for which it returns true get a segment and a label.
					bool adjusted = GeometryHelper.TryAdjustSpacing(ref value, out stacked, series, seriesIndex, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum());
					if (adjusted)
					{
						float length = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
						float total = (float)stacked / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
						float top;
						if (!valueAxis.IsReversed())
						{
							// The segment starts at the stacked total minus its own length. With
							// value 10, stacked 30, span 100 and height 200: length 20, total 60,
							// top = baseline - 40, and length becomes -20, so the segment extends
							// upward to baseline - 60.
							top = baseline - (total - length);
							length = -length;
						}
						else
						{
							// On a reversed axis the segment starts below the baseline and its
							// positive length extends further down.
							top = baseline + (total - length);
						}
						object[] segment = new object[] { point, left, top, length, stacked };
						// CollectNodes decides how the segment enters segments. Only entries it
						// places there are drawn by the loop below.
						LabelLayout3.CollectNodes(value, segment, segments, valueAxis);
						PointF anchor = LabelLayout3.ArcPointWithSpan(chart, left, barWidth, depth, top, length);
						labels.Add(new object[] { index, pointIndex, anchor });
					}
				}
			}
			// Segments are built only after every series of the category has been collected,
			// sharing one accumulated value that starts at 1.
			double accumulated = 1;
			for (int k = 0; k < segments.Count; k++)
			{
				object[] entry = (object[])segments[k];
				DataPoint segmentPoint = (DataPoint)entry[0];
				LabelLayout3.BuildArcSegments(context, segmentPoint, chart, (float)entry[1], barWidth, depth, (float)entry[2], (float)entry[3], (double)entry[4], ref accumulated);
			}
			segments.Clear();
			// Labels are drawn and cleared per category, so each column's labels follow its own
			// segments.
			LabelLayout3.DrawLabels(context, chart, labels);
			labels.Clear();
		}
	}

	/// <summary>
	/// Date-axis form of the stacked layout. It takes the baseline already computed by
	/// LayoutStackedGroups and sizes slots by base-unit periods.
	/// </summary>
	private static void LayoutStackedBars(RenderContext context, ChartModel2 chart, float baseline, double crossValue)
	{
		NodeList seriesList = chart.GetSeriesList();
		AxisRange valueAxis = chart.GetValueAxis();
		AxisRange categoryAxis = chart.GetCategoryAxis();
		ArrayList labels = new ArrayList();
		int maximum = (int)categoryAxis.GetMaximum();
		int minimum = (int)categoryAxis.GetMinimum();
		CropMode baseUnit = categoryAxis.GetBaseUnit();
		// One is added so that both end periods of the axis range get a slot.
		int periodCount = LayoutEngine.GetDateDifference(baseUnit, maximum, minimum, chart.IsDate1904()) + 1;
		float categoryWidth = chart.GetPlotArea().GetCategoryWidth() / (float)periodCount;
		float barWidth = chart.GetPlotArea().GetBarWidth(false, periodCount, 1);
		float depth = chart.GetPlotArea().GetDepth();
		float gap = barWidth * (float)chart.GetGapWidth() / 100f;
		ArrayList dates = ListHelper.GetDistinctDates(chart.GetSeriesList().GetNodes(), chart.IsDate1904());
		int dateCount = dates.Count;
		for (int i = 0; i < dateCount; i++)
		{
			int dateIndex = i;
			if (chart.GetRotationX() > 180)
			{
				dateIndex = dateCount - 1 - i;
			}
			// On a reversed axis the date is read through the mirrored index, which matches the
			// mirrored pointIndex used for each series below.
			int date = int.Parse(dates[categoryAxis.IsReversed() ? dateCount - 1 - dateIndex : dateIndex].ToString());
			date = LayoutEngine.GetPeriodStart(baseUnit, date, chart.IsDate1904());
			int period = LayoutEngine.GetDateDifference(baseUnit, date, (int)categoryAxis.GetMinimum(), chart.IsDate1904());
			if (categoryAxis.IsReversed())
			{
				period = periodCount - 1 - period;
			}
			float offset = (float)(categoryWidth * period);
			// Every series in this date's column shares the same left edge, because the segments
			// stack rather than sit side by side.
			float left = chart.GetPlotArea().GetLeft() + gap / 2f + offset;
			ArrayList segments = new ArrayList();
			IList series = seriesList.GetSortedNodes();
			for (int j = 0; j < series.Count; j++)
			{
				ChartSeries2 item = (ChartSeries2)series[j];
				int index = item.IndexInParent();
				DataSeries values = item.Values2();
				int pointIndex = dateIndex;
				if (categoryAxis.IsReversed())
				{
					pointIndex = dateCount - 1 - pointIndex;
				}
				DataPoint point = values.GetPoint(pointIndex);
				int seriesIndex = j;
				if (point != null && !point.IsEmpty() && !point.IsHidden())
				{
					double value = point.GetValue();
					double stacked;
					// As in the category form, the rewritten value and the stacked figure turn
					// into a segment only when the call returns true.
					bool adjusted = GeometryHelper.TryAdjustSpacing(ref value, out stacked, series, seriesIndex, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum());
					if (adjusted)
					{
						float length = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
						float total = (float)stacked / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
						float top;
						if (!valueAxis.IsReversed())
						{
							top = baseline - (total - length);
							length = -length;
						}
						else
						{
							top = baseline + (total - length);
						}
						object[] segment = new object[] { point, left, top, length, stacked };
						LabelLayout3.CollectNodes(value, segment, segments, valueAxis);
						PointF anchor = LabelLayout3.ArcPointWithSpan(chart, left, barWidth, depth, top, length);
						labels.Add(new object[] { index, pointIndex, anchor });
					}
				}
			}
			// The segments of this date's column are built in the order CollectNodes left them,
			// with accumulated reset to 1.
			double accumulated = 1;
			for (int k = 0; k < segments.Count; k++)
			{
				object[] entry = (object[])segments[k];
				DataPoint segmentPoint = (DataPoint)entry[0];
				LabelLayout3.BuildArcSegments(context, segmentPoint, chart, (float)entry[1], barWidth, depth, (float)entry[2], (float)entry[3], (double)entry[4], ref accumulated);
			}
			segments.Clear();
			// Labels are drawn and cleared per date column, after that column's segments.
			LabelLayout3.DrawLabels(context, chart, labels);
			labels.Clear();
		}
	}
}
