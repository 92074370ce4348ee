/*
 * Lays out and draws the series of a 3D category chart, one series at a time, with the order set
 * by the chart's rotation quadrant. Date category axes are handed to LayoutNode instead. For each
 * category, it places x at a plot-area cell and turns the point value into a height measured from
 * the cross value. It then pairs the point with the anchor points from ComputeArcAnchors and
 * records a label position. After each series, its segments go to DrawSegmentList and its labels
 * to DrawLabels, and both shared lists are cleared before the next series.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
	internal static void LayoutBranch(RenderContext context, ChartModel2 chart, float origin, double crossValue, int categoryCount)
	{
		ChartBuilder seriesList = chart.GetSeriesList();
		AxisRange valueAxis = chart.GetValueAxis();
		AxisRange categoryAxis = chart.GetCategoryAxis();
		// Date category axes take a separate layout path, and nothing below runs for them.
		if (categoryAxis.Kind() == AxisKind.Date)
		{
			LayoutNode(context, chart, origin, crossValue);
			return;
		}
		float depthScale = chart.DepthPercent() / 100f;
		float gapScale = chart.GapDepth() / 100f;
		ArrayList labels = new ArrayList();
		// On a logarithmic axis, the bounds and the cross value are moved into log10 space, so the
		// height ratio below stays linear there.
		double maximum = valueAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(valueAxis.Maximum()) : valueAxis.Maximum();
		double minimum = valueAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(valueAxis.Minimum()) : valueAxis.Minimum();
		crossValue = valueAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(crossValue) : crossValue;
		bool betweenCategories = categoryAxis.IsCentered() || chart.CrossBetweenCategories();
		int divisions;
		// Between categories, each category gets a full cell. On boundaries, n categories span n-1
		// cells, so 5 categories give 4 divisions, and a single category's 0 is raised to 1 to
		// avoid dividing by zero.
		if (betweenCategories)
		{
			divisions = categoryCount;
		}
		else
		{
			divisions = categoryCount - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}
		float cellWidth = chart.GetPlotArea().Width() / divisions;
		// With a depth percent of 100 and a gap depth of 150, the depth is cellWidth * 1 / 2.5,
		// which is 0.4 of a cell.
		float depth = cellWidth * depthScale / (1f + gapScale);
		ArrayList segments = new ArrayList();
		IList sortedSeries = seriesList.GetSortedNodes();

		// From 0 to 90 the series run last to first, and from 180 to 270 first to last. A reversed
		// series axis flips either order. A rotation outside 0 to 360 matches neither branch and
		// draws nothing.
		if ((chart.Rotation() >= 0 && chart.Rotation() < 90) || (chart.Rotation() >= 180 && chart.Rotation() < 270))
		{
			for (int i = 0; i < sortedSeries.Count; i++)
			{
				int seriesIndex = sortedSeries.Count - 1 - i;
				if (chart.Rotation() >= 180 && chart.Rotation() < 270)
				{
					seriesIndex = sortedSeries.Count - 1 - seriesIndex;
				}
				if (chart.GetSeriesAxis().IsReversed())
				{
					seriesIndex = sortedSeries.Count - 1 - seriesIndex;
				}
				ChartSeries2 series = (ChartSeries2)sortedSeries[seriesIndex];
				int nodeIndex = series.IndexInParent();
				DataSeries values = series.Values2();
				for (int j = 0; j < categoryCount; j++)
				{
					int category = j;
					// From 180 to 270, categories are walked from the right-hand cell to the left.
					if (chart.Rotation() >= 180 && chart.Rotation() < 270)
					{
						category = categoryCount - 1 - category;
					}
					float x = cellWidth * category;
					x = chart.GetPlotArea().Left() + x;
					if (betweenCategories)
					{
						x += cellWidth / 2f;
					}
					int pointIndex = category;
					// A reversed category axis maps each visual cell to the data point at the
					// opposite end.
					if (categoryAxis.IsReversed())
					{
						pointIndex = categoryCount - 1 - category;
					}
					DataPoint point = values.GetPoint(pointIndex);
					if (point == null || point.IsEmpty())
					{
						// A null placeholder keeps one segment entry per category, but no label is
						// recorded for the gap.
						segments.Add(null);
						continue;
					}
					double scaled = valueAxis.ScaleValue(point.GetValue());
					// For a cross value of 0, a value of 50, a range of 0 to 100 and a plot height
					// of 200, the height is (0 - 50) / 100 * 200 = -100.
					float height = (float)(crossValue - scaled) / (float)(maximum - minimum) * chart.GetPlotArea().Height();
					if (valueAxis.IsReversed())
					{
						height = -height;
					}
					object[] segment = new object[]
					{
						point,
						ComputeArcAnchors(context, chart, origin, height, x, depth, nodeIndex + 1, sortedSeries.Count)
					};
					segments.Add(segment);
					int corner = 0;
					// For rotations from 90 to 270, the label sits at the second anchor point
					// instead of the first.
					if (chart.Rotation() >= 90 && chart.Rotation() < 270)
					{
						corner = 1;
					}
					object[] label = new object[]
					{
						nodeIndex,
						pointIndex,
						((PointF[])segment[1])[corner]
					};
					labels.Add(label);
				}
				// Drawing and clearing per series means the loop order above decides which series
				// is painted later.
				DrawSegmentList(context, chart, segments);
				segments.Clear();
				DrawLabels(context, chart, labels);
				labels.Clear();
			}
		}
		else if ((chart.Rotation() >= 90 && chart.Rotation() < 180) || (chart.Rotation() >= 270 && chart.Rotation() < 360))
		{
			// From 90 to 180 the series run first to last, and from 270 to 360 last to first, with
			// categories also walked in reverse. Otherwise the loop body matches the first branch.
			for (int i = 0; i < sortedSeries.Count; i++)
			{
				int seriesIndex = i;
				if (chart.Rotation() >= 270 && chart.Rotation() < 360)
				{
					seriesIndex = sortedSeries.Count - 1 - seriesIndex;
				}
				if (chart.GetSeriesAxis().IsReversed())
				{
					seriesIndex = sortedSeries.Count - 1 - seriesIndex;
				}
				ChartSeries2 series = (ChartSeries2)sortedSeries[seriesIndex];
				int nodeIndex = series.IndexInParent();
				DataSeries values = series.Values2();
				for (int j = 0; j < categoryCount; j++)
				{
					int category = j;
					if (chart.Rotation() >= 270 && chart.Rotation() < 360)
					{
						category = categoryCount - 1 - category;
					}
					float x = cellWidth * category;
					x = chart.GetPlotArea().Left() + x;
					if (betweenCategories)
					{
						x += cellWidth / 2f;
					}
					int pointIndex = category;
					if (categoryAxis.IsReversed())
					{
						pointIndex = categoryCount - 1 - category;
					}
					DataPoint point = values.GetPoint(pointIndex);
					if (point == null || point.IsEmpty())
					{
						segments.Add(null);
						continue;
					}
					double scaled = valueAxis.ScaleValue(point.GetValue());
					float height = (float)(crossValue - scaled) / (float)(maximum - minimum) * chart.GetPlotArea().Height();
					if (valueAxis.IsReversed())
					{
						height = -height;
					}
					object[] segment = new object[]
					{
						point,
						ComputeArcAnchors(context, chart, origin, height, x, depth, nodeIndex + 1, sortedSeries.Count)
					};
					segments.Add(segment);
					int corner = 0;
					if (chart.Rotation() >= 90 && chart.Rotation() < 270)
					{
						corner = 1;
					}
					object[] label = new object[]
					{
						nodeIndex,
						pointIndex,
						((PointF[])segment[1])[corner]
					};
					labels.Add(label);
				}
				DrawSegmentList(context, chart, segments);
				segments.Clear();
				DrawLabels(context, chart, labels);
				labels.Clear();
			}
		}
	}
}
