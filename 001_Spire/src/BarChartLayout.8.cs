/*
 * Lays out a date-based, percent-stacked 3-D bar chart. For each category it converts each point
 * to a bar segment as a share of the category total, and orders that category's segments by where
 * they end. It then draws each segment with a routine picked by the series' bar shape. Label
 * anchors are gathered across all categories into one list and drawn together at the end.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	private static void LayoutLabels(RenderContext3 context, ChartModel2 model, float valueOrigin, double scale)
	{
		ChartBuilder seriesCollection = model.GetSeriesCollection();
		ValueAxis valueAxis = model.GetValueAxis();
		ValueAxis categoryAxis = model.GetCategoryAxis();
		ArrayList placements = new ArrayList();
		// The category axis bounds are truncated to int and treated as date serials by the date
		// helpers below.
		int maximum = (int)categoryAxis.GetMaximum();
		int minimum = (int)categoryAxis.GetMinimum();
		PairedIndex baseUnit = categoryAxis.GetBaseUnit();
		// The +1 makes the count include both ends: a date difference of 4 gives 5 units, and each
		// unit gets a fifth of the category length.
		int unitCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, maximum, minimum, model.Is1904DateSystem()) + 1;
		float unitWidth = model.GetPlotArea().GetCategoryLength() / unitCount;
		float barWidth = model.GetPlotArea().GetBarSize(true, unitCount, 1);
		float barDepth = model.GetPlotArea().GetBarSize();
		// The gap width is a percentage of the bar width, so a width of 20 with a gap width of 150
		// gives a gap of 30.
		float gap = barWidth * model.GetGapWidth() / 100f;
		ArrayList categories = ChartLayoutHelper.BuildNestedList(model.GetSeriesCollection().GetCategories(), model.Is1904DateSystem());
		int categoryCount = categories.Count;
		for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
		{
			ArrayList bars = new ArrayList();
			// Category text must parse as an integer, or int.Parse throws. On a reversed axis the
			// categories are read from the end.
			int date = int.Parse(categories[categoryAxis.IsReversed() ? categoryCount - 1 - categoryIndex : categoryIndex].ToString());
			date = ChartLabelLayout3.TruncateDateToUnit(baseUnit, date, model.Is1904DateSystem());
			int offset = ChartLabelLayout3.CalculateDateDifference(baseUnit, date, (int)categoryAxis.GetMinimum(), model.Is1904DateSystem());
			if (categoryAxis.IsReversed())
			{
				offset = unitCount - 1 - offset;
			}
			// Example: unit width 40, offset 2 and gap 30 give start 80 and position 95, which is
			// then measured back from the category end.
			float start = (float)(unitWidth * offset);
			float position = start + gap / 2f;
			position = model.GetPlotArea().GetCategoryEnd() - position;
			IList seriesList = seriesCollection.GetItems();
			for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
			{
				ChartSeries2 series = seriesList[seriesIndex] as ChartSeries2;
				int seriesNumber = series.GetIndex();
				PointCollection points = series.GetPoints();
				int pointIndex = categoryIndex;
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				DataPoint2 point = points.GetPoint(pointIndex);
				if (point == null || point.IsBlank() || point.IsInvisible())
				{
					continue;
				}
				// A zero total would make the division on the length lines undefined, so the whole
				// point is skipped.
				double total = MathUtil.GetCategoryTotal(seriesList, pointIndex);
				if (total == 0.0)
				{
					continue;
				}
				double value = point.GetValue();
				double cumulative = value;
				// May rewrite value and sets cumulative, the stack's end including this point. A
				// false result skips the point.
				bool visible = MathUtil.TryGetStackedValue(ref value, out cumulative, seriesList, seriesIndex, pointIndex, valueAxis, total);
				if (!visible)
				{
					continue;
				}
				// Converts the point's share of the total into plot units: value 25, total 100,
				// axis 0..100 and value length 400 give 25*100/100/100*400 = 100.
				float length = (float)value * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetValueLength();
				float end = (float)cumulative * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetValueLength();
				float valueStart;
				if (!valueAxis.IsReversed())
				{
					// The segment begins where the previous stacked segments ended, that is, at
					// cumulative end minus its own length.
					valueStart = valueOrigin + (end - length);
				}
				else
				{
					// On a reversed value axis the segment grows toward lower coordinates, so both
					// the start offset and the length flip sign.
					valueStart = valueOrigin - (end - length);
					length = -length;
				}
				// Record layout: point, category position, value start, signed length, cumulative
				// value. The loop below and InsertLabelSorted read it by these indices.
				object[] bar = new object[5];
				bar[0] = point;
				bar[1] = position;
				bar[2] = valueStart;
				bar[3] = length;
				bar[4] = cumulative;
				InsertLabelSorted(value, bar, bars, valueAxis);
				// Anchors are kept in placements, not per category, and are drawn only after every
				// category's segments.
				PointF anchor = ComputeLeaderAnchor(model, position, barWidth, barDepth, valueStart, length);
				object[] placement = new object[3]
				{
					seriesNumber,
					pointIndex,
					anchor
				};
				placements.Add(placement);
			}
			for (int barIndex = 0; barIndex < bars.Count; barIndex++)
			{
				object[] bar = bars[barIndex] as object[];
				DataPoint2 barPoint = bar[0] as DataPoint2;
				LayoutSliceLabel(context, barPoint, model, (float)bar[1], barWidth, barDepth, (float)bar[2], (float)bar[3], (double)bar[4]);
			}
			// bars is rebuilt for each category, so segments from different categories are never
			// ordered against each other.
			bars.Clear();
		}
		DrawPlacedLabels(context, model, placements);
	}

	/// <summary>
	/// Keeps labels in ascending order of segment end (start plus length). On equal ends, the value
	/// sign and axis direction decide whether the new label goes before or after the match. If no
	/// element ends later, the label is appended.
	/// </summary>
	private static void InsertLabelSorted(double value, object[] label, ArrayList labels, ValueAxis axis)
	{
		axis.UpdateScale();
		float end = (float)label[2] + (float)label[3];
		if (labels.Count == 0)
		{
			labels.Add(label);
			return;
		}
		for (int i = 0; i < labels.Count; i++)
		{
			object[] other = labels[i] as object[];
			float otherEnd = (float)other[2] + (float)other[3];
			if (end < otherEnd)
			{
				labels.Insert(i, label);
				return;
			}
			if (end == otherEnd)
			{
				if (!axis.IsReversed())
				{
					if (value < 0.0)
					{
						labels.Insert(i, label);
					}
					else
					{
						labels.Insert(i + 1, label);
					}
				}
				else if (value >= 0.0)
				{
					labels.Insert(i, label);
				}
				else
				{
					labels.Insert(i + 1, label);
				}
				return;
			}
			// Reached only when no earlier element triggered an insert, so the label belongs after
			// the last one.
			if (i == labels.Count - 1)
			{
				labels.Add(label);
				return;
			}
		}
	}

	/// <summary>
	/// Picks one of four corners from which side of the value center the bar top lies on and
	/// whether the bar runs backward (start past top). The distance passed is twice the offset from
	/// the center. Y is centered using the bar width plus the vertical rise of the depth at the
	/// chart's elevation: depth 20 at 30 degrees adds 10.
	/// </summary>
	private static PointF ComputeLabelPosition(ChartModel2 model, float position, float barWidth, float barDepth, float valueStart, float valueLength)
	{
		int corner;
		float distance;
		PointF result;
		float top = valueStart + valueLength;
		float center = model.GetPlotArea().GetValueCenter();
		if (top <= center)
		{
			distance = 2f * (center - top);
			if (valueStart > top)
			{
				corner = 0;
			}
			else
			{
				corner = 3;
			}
			result = ChartLayoutEngine.GetCornerPoint(model, position, distance, barDepth, corner);
		}
		else
		{
			if (valueStart > top)
			{
				corner = 1;
			}
			else
			{
				corner = 2;
			}
			distance = 2f * (top - center);
			result = ChartLayoutEngine.GetCornerPoint(model, position, distance, barDepth, corner);
		}
		PointF basePoint = ChartLayoutEngine.GetCornerPoint(model, position, 1f, barDepth, 0);
		float rise = barDepth * (float)Math.Sin(model.GetElevation() * Math.PI / 180.0);
		float y = basePoint.Y - (barWidth + rise) / 2f;
		return new PointF(result.X, y);
	}

	/// <summary>
	/// Uses the segment's midpoint and shifts the position back by half a bar width. It picks
	/// corner 0 or 1 by which side of the value center the midpoint falls on, with distance twice
	/// the gap to the center.
	/// </summary>
	private static PointF ComputeLeaderAnchor(ChartModel2 model, float position, float barWidth, float barDepth, float valueStart, float valueLength)
	{
		valueStart += valueLength / 2f;
		float center = model.GetPlotArea().GetValueCenter();
		if (valueStart <= center)
		{
			float distance = 2f * (center - valueStart);
			return ChartLayoutEngine.GetCornerPoint(model, position - barWidth / 2f, distance, barDepth, 0);
		}
		float distance2 = 2f * (valueStart - center);
		return ChartLayoutEngine.GetCornerPoint(model, position - barWidth / 2f, distance2, barDepth, 1);
	}

	/// <summary>
	/// Each label is measured first and then rendered in a rectangle centered on its stored anchor.
	/// EnsureFormat runs on the series before measuring.
	/// </summary>
	private static void DrawPlacedLabels(RenderContext3 context, ChartModel2 model, ArrayList placements)
	{
		ChartBuilder seriesCollection = model.GetSeriesCollection();
		for (int i = 0; i < placements.Count; i++)
		{
			object[] placement = placements[i] as object[];
			int seriesIndex = (int)placement[0];
			int pointIndex = (int)placement[1];
			PointF anchor = (PointF)placement[2];
			seriesCollection.GetItem(seriesIndex).EnsureFormat();
			SizeF size = TableCellPainter.MeasureCell(context, model.GetCategoryAxis(), seriesCollection, seriesIndex, pointIndex, (int)model.GetPlotArea().GetValueLength());
			RectangleF layout = new RectangleF(anchor.X - size.Width / 2f, anchor.Y - size.Height / 2f, size.Width, size.Height);
			TableCellPainter.RenderCell(context, model.GetCategoryAxis(), seriesCollection, seriesIndex, pointIndex, layout);
		}
	}

	/// <summary>
	/// Picks the drawing routine by bar shape and passes start and end ratios for the segment.
	/// Cylinder and Box keep both at 1. Unknown shapes draw nothing.
	/// </summary>
	private static void LayoutSliceLabel(RenderContext3 context, DataPoint2 point, ChartModel2 model, float position, float barWidth, float barDepth, float valueStart, float valueLength, double cumulative)
	{
		ChartSeries2 series = point.GetOwner().GetSeries();
		double startRatio = 1.0;
		double endRatio = 1.0;
		double positiveSum;
		double negativeSum;
		double sum;
		switch (series.GetBarShape())
		{
		case BarType.Cylinder:
			DrawWedgeSegments(context, point, model, position, barWidth, barDepth, valueStart, valueLength, (float)startRatio, (float)endRatio);
			return;
		case BarType.Cone:
			if (series.IsPercentStacked() || series.IsStacked())
			{
				// A positive value uses the positive sum; zero or negative uses the negative sum.
				ChartLayoutEngine.SplitSignedSums(series.GetSeriesCollection(), point.GetIndex(), out positiveSum, out negativeSum);
				sum = point.GetValue() > 0.0 ? positiveSum : negativeSum;
				// cumulative includes this point, so the start ratio is the share of the sum
				// beyond the segment's far end. The end ratio uses its near end: sum 100,
				// cumulative 60 and value 20 give 0.4 and 0.6. A zero sum yields 1 for both,
				// avoiding division by zero.
				startRatio = (sum == 0.0) ? 1.0 : ((sum - cumulative) / sum);
				endRatio = (sum == 0.0) ? 1.0 : ((sum - (cumulative - point.GetValue())) / sum);
			}
			else
			{
				// Unstacked cones keep endRatio at 1, so the ratio range is 0 to 1 for each bar.
				startRatio = 0.0;
			}
			DrawWedgeSegments(context, point, model, position, barWidth, barDepth, valueStart, valueLength, (float)startRatio, (float)endRatio);
			return;
		case BarType.ConeToMax:
			if (series.IsPercentStacked())
			{
				// The to-max variant uses ComputeExtents only when percent-stacked; plain stacking
				// falls back to the signed sums used by Cone.
				ChartLayoutEngine.ComputeExtents(series.GetSeriesCollection(), point.GetIndex(), out positiveSum, out negativeSum);
				sum = point.GetValue() > 0.0 ? positiveSum : negativeSum;
				startRatio = (sum == 0.0) ? 1.0 : ((sum - cumulative) / sum);
				endRatio = (sum == 0.0) ? 1.0 : ((sum - (cumulative - point.GetValue())) / sum);
			}
			else if (series.IsStacked())
			{
				ChartLayoutEngine.SplitSignedSums(series.GetSeriesCollection(), point.GetIndex(), out positiveSum, out negativeSum);
				sum = point.GetValue() > 0.0 ? positiveSum : negativeSum;
				startRatio = (sum == 0.0) ? 1.0 : ((sum - cumulative) / sum);
				endRatio = (sum == 0.0) ? 1.0 : ((sum - (cumulative - point.GetValue())) / sum);
			}
			else
			{
				// Unstacked to-max shapes take their start ratio from the point alone and always
				// end at 1.
				startRatio = (float)ChartLayoutEngine.ComputeFraction(point);
				endRatio = 1.0;
			}
			DrawWedgeSegments(context, point, model, position, barWidth, barDepth, valueStart, valueLength, (float)startRatio, (float)endRatio);
			return;
		case BarType.Box:
			DrawSliceShading(context, point, model, position, barWidth, barDepth, valueStart, valueLength, (float)startRatio, (float)endRatio);
			return;
		// Pyramid computes its ratios exactly as Cone does but draws through DrawSliceShading.
		case BarType.Pyramid:
			if (series.IsPercentStacked() || series.IsStacked())
			{
				ChartLayoutEngine.SplitSignedSums(series.GetSeriesCollection(), point.GetIndex(), out positiveSum, out negativeSum);
				sum = point.GetValue() > 0.0 ? positiveSum : negativeSum;
				startRatio = (sum == 0.0) ? 1.0 : ((sum - cumulative) / sum);
				endRatio = (sum == 0.0) ? 1.0 : ((sum - (cumulative - point.GetValue())) / sum);
			}
			else
			{
				startRatio = 0.0;
			}
			DrawSliceShading(context, point, model, position, barWidth, barDepth, valueStart, valueLength, (float)startRatio, (float)endRatio);
			return;
		// PyramidToMax mirrors ConeToMax's ratio rules with the slice-shading routine.
		case BarType.PyramidToMax:
			if (series.IsPercentStacked())
			{
				ChartLayoutEngine.ComputeExtents(series.GetSeriesCollection(), point.GetIndex(), out positiveSum, out negativeSum);
				sum = point.GetValue() > 0.0 ? positiveSum : negativeSum;
				startRatio = (sum == 0.0) ? 1.0 : ((sum - cumulative) / sum);
				endRatio = (sum == 0.0) ? 1.0 : ((sum - (cumulative - point.GetValue())) / sum);
			}
			else if (series.IsStacked())
			{
				ChartLayoutEngine.SplitSignedSums(series.GetSeriesCollection(), point.GetIndex(), out positiveSum, out negativeSum);
				sum = point.GetValue() > 0.0 ? positiveSum : negativeSum;
				startRatio = (sum == 0.0) ? 1.0 : ((sum - cumulative) / sum);
				endRatio = (sum == 0.0) ? 1.0 : ((sum - (cumulative - point.GetValue())) / sum);
			}
			else
			{
				startRatio = (float)ChartLayoutEngine.ComputeFraction(point);
				endRatio = 1.0;
			}
			DrawSliceShading(context, point, model, position, barWidth, barDepth, valueStart, valueLength, (float)startRatio, (float)endRatio);
			return;
		default:
			return;
		}
	}
}
