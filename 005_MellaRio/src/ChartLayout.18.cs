/*
 * Lays out a 3D chart whose category axis is not vertical. It places each category at a horizontal
 * slot across the plot area and turns each point's value into a height relative to the baseline
 * A_3. GetArcPoints then builds the point's polygon. Series are visited in an order set by the
 * rotation quadrant and by series-axis reversal. After each series, JoinPointLists receives that
 * series's point lists and PlaceItems its label anchors, and both lists are cleared before the
 * next series.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;

internal partial struct ChartLayout 
{
	internal static void Layout(RenderContext2 A_0, ChartModel A_1, float A_2, double A_3, int A_4)
	{
		SeriesCollection2 seriesList = A_1.GetSeries();
		AxisScale valueAxis = A_1.GetValueAxis();
		var categoryAxis = A_1.GetCategoryAxis();
		// A vertical category axis is handed to LayoutRows, which does not take the category count
		// A_4.
		if (categoryAxis.GetPosition() == LabelPosition2.Vertical)
		{
			LayoutRows(A_0, A_1, A_2, A_3);
			return;
		}
		// Percentages become fractions, so a depth of 100 becomes 1.
		float depth = A_1.GetDepthPercent() / 100f;
		float gapWidth = A_1.GetGapWidth() / 100f;
		ArrayList labelItems = new ArrayList();
		double maxValue;
		// On a log axis the bounds and the baseline are all moved into log space, so heights stay
		// linear in that space.
		if (valueAxis.IsLogarithmic())
		{
			maxValue = valueAxis.Log(valueAxis.GetMaximum());
		}
		else
		{
			maxValue = valueAxis.GetMaximum();
		}
		double minValue;
		if (valueAxis.IsLogarithmic())
		{
			minValue = valueAxis.Log(valueAxis.GetMinimum());
		}
		else
		{
			minValue = valueAxis.GetMinimum();
		}
		if (valueAxis.IsLogarithmic())
		{
			A_3 = valueAxis.Log(A_3);
		}
		bool crossBetween = categoryAxis.IsCrossBetween() || A_1.HasCategoryOffset();
		int divisions;
		// Crossing between gives A_4 slots, each centred half a step in. Otherwise the points sit
		// on A_4-1 divisions, so 5 categories give 4 steps, and a single category is clamped to 1
		// to avoid dividing by zero.
		if (crossBetween)
		{
			divisions = A_4;
		}
		else
		{
			divisions = A_4 - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}
		float step = A_1.GetPlotArea().GetWidth() / divisions;
		// With a step of 40, depth 1 and gap 1.5, the bar depth is 40*1/2.5 = 16.
		float barDepth = step * depth / (1f + gapWidth);
		ArrayList pointLists = new ArrayList();
		IList ordered = seriesList.GetOrderedList();
		int rotation = A_1.GetRotation();
		// Covers 0–89 and 180–269 degrees, walking series from last to first. The 180–269 flip and
		// the series-axis flip each mirror the index, so both together cancel.
		if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
		{
			for (int x = 0; x < ordered.Count; x++)
			{
				int seriesPos = ordered.Count - 1 - x;
				if (rotation >= 180 && rotation < 270)
				{
					seriesPos = ordered.Count - 1 - seriesPos;
				}
				if (A_1.GetSeriesAxis().IsReversed())
				{
					seriesPos = ordered.Count - 1 - seriesPos;
				}
				DataSeries series = (DataSeries) ordered[seriesPos];
				int seriesIndex = series.GetIndex();
				DataPointCollection points = series.GetPoints();
				for (int j = 0; j < A_4; j++)
				{
					int slot = j;
					if (rotation >= 180 && rotation < 270)
					{
						slot = A_4 - 1 - slot;
					}
					float left = step * slot;
					left = A_1.GetPlotArea().GetLeft() + left;
					if (crossBetween)
					{
						left += step / 2f;
					}
					int pointIndex = slot;
					// A reversed category axis reads the mirrored point but keeps the slot
					// position.
					if (categoryAxis.IsReversed())
					{
						pointIndex = A_4 - 1 - slot;
					}
					DataPoint2 point = points.GetPoint(pointIndex);
					if (point == null || point.IsEmpty())
					{
						// The null placeholder keeps pointLists aligned with the slots for
						// JoinPointLists.
						pointLists.Add(null);
						continue;
					}
					double value = valueAxis.Transform(point.GetValue());
					// With baseline 0, a transformed value of 50, a range of 0..100 and a plot
					// height of 200, the height is -100.
					float height = (float) (A_3 - value) / (float) (maxValue - minValue) * A_1.GetPlotArea().GetHeight();
					if (valueAxis.IsReversed())
					{
						height = -height;
					}
					object[] entry = new object[2];
					entry[0] = point;
					entry[1] = GetArcPoints(A_0, A_1, A_2, height, left, barDepth, seriesIndex + 1, ordered.Count);
					pointLists.Add(entry);
					// The label anchor is the first returned point, or the second for rotations
					// 90–269.
					int corner = 0;
					if (rotation >= 90 && rotation < 270)
					{
						corner = 1;
					}
					labelItems.Add(new object[] { seriesIndex, pointIndex, ((PointF[]) entry[1])[corner] });
				}
				JoinPointLists(A_0, A_1, (IList) pointLists);
				pointLists.Clear();
				PlaceItems(A_0, A_1, labelItems);
				labelItems.Clear();
			}
			return;
		}
		// Rotations below 0 or at 360 and above match neither branch, so nothing is laid out for
		// them.
		if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
		{
			for (int k = 0; k < ordered.Count; k++)
			{
				int seriesPos = k;
				if (rotation >= 270 && rotation < 360)
				{
					seriesPos = ordered.Count - 1 - seriesPos;
				}
				if (A_1.GetSeriesAxis().IsReversed())
				{
					seriesPos = ordered.Count - 1 - seriesPos;
				}
				DataSeries series = (DataSeries) ordered[seriesPos];
				int seriesIndex = series.GetIndex();
				DataPointCollection points = series.GetPoints();
				for (int col = 0; col < A_4; col++)
				{
					int slot = col;
					if (rotation >= 270 && rotation < 360)
					{
						slot = A_4 - 1 - slot;
					}
					float left = step * slot;
					left = A_1.GetPlotArea().GetLeft() + left;
					if (crossBetween)
					{
						left += step / 2f;
					}
					int pointIndex = slot;
					if (categoryAxis.IsReversed())
					{
						pointIndex = A_4 - 1 - slot;
					}
					DataPoint2 point = points.GetPoint(pointIndex);
					if (point == null || point.IsEmpty())
					{
						pointLists.Add(null);
						continue;
					}
					double value = valueAxis.Transform(point.GetValue());
					// As in the first loop, this uses the log-transformed axis bounds.
					float height = (float) (A_3 - value) / (float) (maxValue - minValue) * A_1.GetPlotArea().GetHeight();
					if (valueAxis.IsReversed())
					{
						height = -height;
					}
					object[] entry = new object[2];
					entry[0] = point;
					entry[1] = GetArcPoints(A_0, A_1, A_2, height, left, barDepth, seriesIndex + 1, ordered.Count);
					pointLists.Add(entry);
					int corner = 0;
					if (rotation >= 90 && rotation < 270)
					{
						corner = 1;
					}
					labelItems.Add(new object[] { seriesIndex, pointIndex, ((PointF[]) entry[1])[corner] });
				}
				JoinPointLists(A_0, A_1, (IList) pointLists);
				pointLists.Clear();
				PlaceItems(A_0, A_1, labelItems);
				labelItems.Clear();
			}
		}
	}
}
