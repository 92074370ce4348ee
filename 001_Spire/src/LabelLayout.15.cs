/*
 * Lays out percent-stacked bars and their data labels, and renders bar bodies with their labels
 * for a layout where each series has its own bar. LayoutRows derives a baseline from the value
 * axis range. For each category column it turns each visible point into its share of that column's
 * absolute total, orders the positioned items through InsertItem and runs them through
 * ComputeExtent with a running extent. It then hands that column's label anchors to PlaceItems.
 * RenderBody visits series and categories in an order set by the chart rotation, drawing each
 * point with DrawLayout and placing its label straight away.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout
{
	/// <summary>
	/// Lays out one column per category, with columnCount slots of equal width across the plot
	/// area. Date category axes are sent to LayoutDateRows, which positions columns by date
	/// interval instead.
	/// </summary>
	internal static void LayoutRows(RenderContext5 context, ChartData chart, double total, int columnCount)
	{
		AxisScaler scaler = chart.GetScaler();
		AxisRange valueAxis = chart.GetValueAxis();
		AxisRange categoryAxis = chart.GetCategoryAxis();
		// The baseline sits at the fraction of the plot height given by the axis end divided by
		// the axis span. For example, with min -20, max 80 and a normal axis, |-20/100| = 0.2, so
		// the baseline is 0.2 of the plot height above the bottom.
		float baseline;
		if (chart.GetValueAxis().IsReversed())
		{
			baseline = chart.GetPlotArea().GetBottom() - (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotArea().GetHeight();
		}
		else
		{
			baseline = chart.GetPlotArea().GetBottom() - (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotArea().GetHeight();
		}
		if (categoryAxis.GetAxisType() == AxisType.Date)
		{
			LayoutDateRows(context, chart, baseline, total);
			return;
		}
		ArrayList anchors = new ArrayList();
		// The gap is a percentage of the bar width, and half of it is put before the bar so the
		// bar sits inside its slot.
		float columnWidth = chart.GetPlotArea().GetWidth() / columnCount;
		float barWidth = chart.GetPlotArea().GetBarWidth(false, columnCount, 1);
		float depth = chart.GetPlotArea().GetDepth();
		float gap = barWidth * chart.GetGapWidth() / 100f;
		for (int column = 0; column < columnCount; column++)
		{
			int position = column;
			// Above 180 degrees the columns are visited right to left, so both x and the point
			// index are mirrored.
			if (chart.GetRotation() > 180)
			{
				position = columnCount - 1 - column;
			}
			float x = chart.GetPlotArea().GetLeft() + columnWidth * position + gap / 2f;
			ArrayList items = new ArrayList();
			IList seriesList = scaler.GetSeries();
			for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
			{
				DataSeries series = (DataSeries)seriesList[seriesPosition];
				int seriesIndex = series.GetIndex();
				BeamGroup points = series.GetPoints();
				int pointIndex = position;
				// A reversed category axis mirrors only which point is read, not where the column
				// is drawn.
				if (categoryAxis.IsReversed())
				{
					pointIndex = columnCount - 1 - position;
				}
				DataPoint2 point = points.GetPoint(pointIndex);
				// Null, empty or hidden points get no item and no label anchor.
				if (point == null || point.IsEmpty() || point.IsHidden())
				{
					continue;
				}
				// The total is the sum of absolute values across all series at this category. A
				// zero total would divide by zero, so the whole category is skipped.
				double sum = ShapeLayoutHelper.SumAbsoluteValues(seriesList, pointIndex);
				if (sum == 0d)
				{
					continue;
				}
				double value = point.GetValue();
				double cumulative;
				// Adjusts value and returns the running total below this series. When it returns
				// false the point is left out.
				if (!ShapeLayoutHelper.TryRedistributeByPercent(ref value, out cumulative, seriesList, seriesPosition, pointIndex, valueAxis, sum))
				{
					continue;
				}
				// Height and top are percentages of the column total, mapped through the value
				// axis span. For example, value 30 of total 60 on a 0–100 axis gives 30*100/60/100
				// = 0.5 of the plot height.
				float height = (float)value * 100f / (float)sum / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				float top = (float)cumulative * 100f / (float)sum / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				float y;
				// On a normal axis bars grow upward, so y moves up from the baseline and the
				// height becomes negative. A reversed axis keeps both positive and grows downward.
				if (!valueAxis.IsReversed())
				{
					y = baseline - (top - height);
					height = -height;
				}
				else
				{
					y = baseline + (top - height);
				}
				// The item layout is point, x, y, height, cumulative, and the casts in the extent
				// loop below rely on this exact order.
				object[] item = new object[] { point, x, y, height, cumulative };
				InsertItem(value, item, items, valueAxis);
				PointF anchor = ComputeAnchorOffset(chart, x, barWidth, depth, y, height);
				anchors.Add(new object[] { seriesIndex, pointIndex, anchor });
			}
			// The extent starts at 1 for each column and is passed by reference, so each
			// ComputeExtent call sees what the earlier items in this column left in it.
			double extent = 1d;
			for (int index = 0; index < items.Count; index++)
			{
				object[] item = (object[])items[index];
				DataPoint2 point = (DataPoint2)item[0];
				ComputeExtent(context, point, chart, (float)item[1], barWidth, depth, (float)item[2], (float)item[3], (double)item[4], ref extent);
			}
			items.Clear();
			// Labels are placed once per column. Clearing the list afterwards keeps anchors from
			// being placed again with the next column.
			PlaceItems(context, chart, anchors);
			anchors.Clear();
		}
	}

	/// <summary>
	/// Works like the category path of LayoutRows, except each category's x comes from how many
	/// base-unit intervals its date lies past the axis minimum.
	/// </summary>
	private static void LayoutDateRows(RenderContext5 context, ChartData chart, float baseline, double total)
	{
		AxisScaler scaler = chart.GetScaler();
		AxisRange valueAxis = chart.GetValueAxis();
		AxisRange categoryAxis = chart.GetCategoryAxis();
		ArrayList anchors = new ArrayList();
		int maximum = (int)categoryAxis.GetMaximum();
		int minimum = (int)categoryAxis.GetMinimum();
		ValueRange baseUnit = categoryAxis.GetBaseUnit();
		// Adding one counts both ends. For example, a minimum and maximum three units apart give
		// three intervals and four slots.
		int slotCount = LabelMetrics.CountIntervals(baseUnit, maximum, minimum, chart.GetCategorySettings()) + 1;
		float slotWidth = chart.GetPlotArea().GetWidth() / slotCount;
		float barWidth = chart.GetPlotArea().GetBarWidth(false, slotCount, 1);
		float depth = chart.GetPlotArea().GetDepth();
		float gap = barWidth * chart.GetGapWidth() / 100f;
		// Only the categories that pass the category settings filter are iterated, so
		// categoryCount can differ from slotCount.
		ArrayList categories = ListFilter.Filter((IList)chart.GetScaler().GetCategories(), chart.GetCategorySettings());
		int categoryCount = categories.Count;
		for (int categoryPosition = 0; categoryPosition < categoryCount; categoryPosition++)
		{
			int position = categoryPosition;
			if (chart.GetRotation() > 180)
			{
				position = categoryCount - 1 - categoryPosition;
			}
			// The category text is parsed as an integer date value and rounded to the base unit.
			// Text that is not an integer makes int.Parse throw.
			int category = int.Parse(categories[position].ToString());
			category = LabelMetrics.RoundToUnit(baseUnit, category, chart.GetCategorySettings());
			int offset = LabelMetrics.CountIntervals(baseUnit, category, (int)categoryAxis.GetMinimum(), chart.GetCategorySettings());
			float slotOffset = (float)(slotWidth * offset);
			float x = chart.GetPlotArea().GetLeft() + gap / 2f + slotOffset;
			ArrayList items = new ArrayList();
			IList seriesList = scaler.GetSeries();
			for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
			{
				DataSeries series = (DataSeries)seriesList[seriesPosition];
				int seriesIndex = series.GetIndex();
				BeamGroup points = series.GetPoints();
				// The point index mirrors across the filtered category count, while x comes from
				// the interval offset.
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
				double sum = ShapeLayoutHelper.SumAbsoluteValues(seriesList, pointIndex);
				if (sum == 0d)
				{
					continue;
				}
				double value = point.GetValue();
				double cumulative;
				if (!ShapeLayoutHelper.TryRedistributeByPercent(ref value, out cumulative, seriesList, seriesPosition, pointIndex, valueAxis, sum))
				{
					continue;
				}
				float height = (float)value * 100f / (float)sum / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				float top = (float)cumulative * 100f / (float)sum / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				float y;
				if (!valueAxis.IsReversed())
				{
					y = baseline - (top - height);
					height = -height;
				}
				else
				{
					y = baseline + (top - height);
				}
				object[] item = new object[] { point, x, y, height, cumulative };
				InsertItem(value, item, items, valueAxis);
				PointF anchor = ComputeAnchorOffset(chart, x, barWidth, depth, y, height);
				anchors.Add(new object[] { seriesIndex, pointIndex, anchor });
			}
			double extent = 1d;
			for (int index = 0; index < items.Count; index++)
			{
				object[] item = (object[])items[index];
				DataPoint2 point = (DataPoint2)item[0];
				ComputeExtent(context, point, chart, (float)item[1], barWidth, depth, (float)item[2], (float)item[3], (double)item[4], ref extent);
			}
			items.Clear();
			PlaceItems(context, chart, anchors);
			anchors.Clear();
		}
	}

	/// <summary>
	/// Draws each visible point and places its label. baseline and origin set where a bar starts,
	/// and date category axes are sent to PlaceLabels.
	/// </summary>
	internal static void RenderBody(RenderContext5 context, ChartData chart, float baseline, double origin, int categoryCount)
	{
		AxisScaler scaler = chart.GetScaler();
		AxisRange valueAxis = chart.GetValueAxis();
		AxisRange categoryAxis = chart.GetCategoryAxis();
		if (categoryAxis.GetAxisType() == AxisType.Date)
		{
			PlaceLabels(context, chart, baseline, origin);
			return;
		}
		float depthRatio = chart.GetDepthPercent() / 100f;
		float gapDepthRatio = chart.GetGapDepth() / 100f;
		float gapWidthRatio = chart.GetGapWidth() / 100f;
		ArrayList anchors = new ArrayList();
		float slotWidth = chart.GetPlotArea().GetWidth() / categoryCount;
		// The bar width and gap together fill one slot. For example, a 60-wide slot with a 50% gap
		// width gives a bar of 60/1.5 = 40 and a gap of 20, so each bar starts 10 into its slot.
		float barWidth = slotWidth / (1f + gapWidthRatio);
		float gap = barWidth * gapWidthRatio;
		// The bar depth uses the slot width scaled by the depth percentage and shrunk by the gap
		// depth in the same way.
		float barDepth = slotWidth * depthRatio / (1f + gapDepthRatio);
		IList seriesList = scaler.GetSeries();
		// The rotation picks the loop nesting. In [0,90) and [180,270) series form the outer loop,
		// in [90,180) and [270,360) categories do, and any other rotation draws nothing.
		if ((chart.GetRotation() >= 0 && chart.GetRotation() < 90) || (chart.GetRotation() >= 180 && chart.GetRotation() < 270))
		{
			for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
			{
				// Series are walked last to first by default. Rotations in [180,270) flip this
				// back, and a reversed series axis flips it once more.
				int seriesPosition = seriesList.Count - 1 - seriesStep;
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
				BeamGroup points = series.GetPoints();
				for (int columnStep = 0; columnStep < categoryCount; columnStep++)
				{
					int column = columnStep;
					if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
					{
						column = categoryCount - 1 - column;
					}
					float x = slotWidth * column + gap / 2f;
					x = chart.GetPlotArea().GetLeft() + x;
					int pointIndex = column;
					if (categoryAxis.IsReversed())
					{
						pointIndex = categoryCount - 1 - column;
					}
					DataPoint2 point = points.GetPoint(pointIndex);
					if (point == null || point.IsEmpty() || point.IsHidden())
					{
						continue;
					}
					// The height is the distance between origin and the scaled value, as a
					// fraction of the axis span times the plot height, and a reversed axis flips
					// its sign.
					double scaled = valueAxis.ScaleValue(point.GetValue());
					float height = (float)(origin - scaled) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
					if (valueAxis.IsReversed())
					{
						height = -height;
					}
					// The series index is passed one-based together with the series count.
					DrawLayout(context, point, chart, baseline, height, x, barWidth, barDepth, seriesIndex + 1, seriesList.Count);
					PointF anchor = CreateAnchorPoints(chart, baseline, height, x, barWidth, barDepth, seriesIndex + 1, seriesList.Count);
					// The anchor list holds only the current point, so each label is placed right
					// after its bar is drawn.
					anchors.Clear();
					anchors.Add(new object[] { seriesIndex, pointIndex, anchor });
					PlaceItems(context, chart, anchors);
				}
			}
		}
		else if ((chart.GetRotation() >= 90 && chart.GetRotation() < 180) || (chart.GetRotation() >= 270 && chart.GetRotation() < 360))
		{
			// Here categories form the outer loop. Rotations in [270,360) walk both categories and
			// series in reverse, and a reversed series axis flips the series order again.
			for (int columnStep = 0; columnStep < categoryCount; columnStep++)
			{
				int column = columnStep;
				if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
				{
					column = categoryCount - 1 - column;
				}
				for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
				{
					int seriesPosition = seriesStep;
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
					float x = slotWidth * column + gap / 2f;
					x = chart.GetPlotArea().GetLeft() + x;
					BeamGroup points = series.GetPoints();
					int pointIndex = column;
					if (categoryAxis.IsReversed())
					{
						pointIndex = categoryCount - 1 - column;
					}
					DataPoint2 point = points.GetPoint(pointIndex);
					if (point == null || point.IsEmpty() || point.IsHidden())
					{
						continue;
					}
					// Same height rule as in the series-first loop: origin minus the scaled value
					// over the axis span.
					double scaled = valueAxis.ScaleValue(point.GetValue());
					float height = (float)(origin - scaled) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
					if (valueAxis.IsReversed())
					{
						height = -height;
					}
					DrawLayout(context, point, chart, baseline, height, x, barWidth, barDepth, seriesIndex + 1, seriesList.Count);
					PointF anchor = CreateAnchorPoints(chart, baseline, height, x, barWidth, barDepth, seriesIndex + 1, seriesList.Count);
					// As in the other loop, each point's label is placed alone, right after
					// DrawLayout.
					anchors.Clear();
					anchors.Add(new object[] { seriesIndex, pointIndex, anchor });
					PlaceItems(context, chart, anchors);
				}
			}
		}
	}
}
