/*
 * Lays out a stacked chart as rows of point arrays, one array per category, built by
 * ComputeArcPoints. It first builds a base row at baseY, then one row per visible series whose
 * heights stack on the series before it, and it collects a label anchor for points that are not
 * empty. The rows go in order to DrawLayeredPatches together with the last non-empty point of each
 * series. The labels then go to ChartLayout.PlaceItems. With fewer than two categories nothing is
 * drawn, and with no category labels the work goes to BuildOutlinePoints instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BezierPatchRenderer
{
	internal static void Layout(RenderContext2 context, ChartModel chart, float baseY, double scale, int categoryCount, bool percentStacked)
	{
		if (categoryCount < 2)
		{
			return;
		}
		SeriesCollection2 seriesCollection = chart.GetSeries();
		AxisScale valueAxis = chart.GetValueAxis();
		AxisScale categoryAxis = chart.GetCategoryAxis();
		if (categoryAxis.GetLabelPosition() == LabelPosition2.None)
		{
			BuildOutlinePoints(context, chart, baseY, scale, percentStacked);
			return;
		}
		float widthRatio = chart.GetWidthPercent() / 100f;
		float gapRatio = chart.GetGapWidth() / 100f;
		float zeroY;
		if (valueAxis.IsReversed())
		{
			// zeroY is the pixel row of value zero. For bottom 300, height 200 and an axis from 0
			// to 100, it is 300 when the axis is not reversed and 100 when it is.
			zeroY = (float)chart.GetPlotArea().GetBottom() - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
		}
		else
		{
			zeroY = (float)(chart.GetPlotArea().GetBottom() - chart.GetPlotArea().GetHeight()) + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
		}
		ArrayList labels = new ArrayList();
		bool betweenCategories = categoryAxis.IsBetweenCategories() || chart.CrossBetweenCategories();
		// Between categories, each category gets its own slot; otherwise points sit on the slot
		// edges. For 5 categories this gives 5 or 4 divisions.
		int divisions = betweenCategories ? categoryCount : categoryCount - 1;
		if (divisions == 0)
		{
			divisions = 1;
		}
		float categoryWidth = chart.GetPlotArea().GetWidth() / divisions;
		// Example: a width of 400 over 4 divisions gives a categoryWidth of 100. With width 80 and
		// gap 25, the band is 100 * 0.8 / 1.25 = 64.
		float bandWidth = categoryWidth * widthRatio / (1f + gapRatio);
		ArrayList layers = new ArrayList();
		ArrayList baseLine = new ArrayList();
		for (int category = 0; category < categoryCount; category++)
		{
			float x = chart.GetPlotArea().GetLeft() + categoryWidth * category;
			if (betweenCategories)
			{
				x += categoryWidth / 2f;
			}
			PointF[] basePoints = ComputeArcPoints(chart, x, bandWidth, baseY, context);
			baseLine.Add(basePoints);
		}
		layers.Add(baseLine);
		IList seriesList = seriesCollection.GetVisibleSeries();
		DataPoint2[] topPoints = new DataPoint2[seriesList.Count];
		ArrayList previous = null;
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			DataSeries dataSeries = (DataSeries)seriesList[seriesIndex];
			int id = dataSeries.GetIndex();
			DataPointCollection points = dataSeries.GetPoints();
			ArrayList current = new ArrayList();
			if (seriesIndex == 0)
			{
				previous = baseLine;
			}
			for (int category = 0; category < categoryCount; category++)
			{
				float x = chart.GetPlotArea().GetLeft() + categoryWidth * category;
				if (betweenCategories)
				{
					x += categoryWidth / 2f;
				}
				int pointIndex = category;
				// With a reversed category axis, points are read from the right, so category 0
				// shows the last point.
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - category;
				}
				DataPoint2 point = points.GetPoint(pointIndex);
				double stackedValue = 0d;
				double total = 0d;
				if (point != null && !point.IsEmpty())
				{
					topPoints[seriesIndex] = point;
					stackedValue = point.GetValue();
					// The stacked value adds the values of all lower visible series at the same
					// index; only null lower points are skipped.
					for (int lower = 0; lower < seriesIndex; lower++)
					{
						DataPoint2 lowerPoint = ((DataSeries)seriesList[lower]).GetPoints().GetPoint(pointIndex);
						if (lowerPoint != null)
						{
							stackedValue += lowerPoint.GetValue();
						}
					}
				}
				// total is the sum of absolute values across every visible series, and only the
				// percent branch uses it.
				for (int other = 0; other < seriesList.Count; other++)
				{
					DataPoint2 otherPoint = ((DataSeries)seriesList[other]).GetPoints().GetPoint(pointIndex);
					if (otherPoint != null)
					{
						total += Math.Abs(otherPoint.GetValue());
					}
				}
				float offset;
				if (percentStacked)
				{
					// A zero total means a zero stacked value; a unit divisor keeps the shape
					// on the zero line and the row aligned by index.
					if (total == 0d)
					{
						total = 1d;
					}
					// Example: a stacked value of 30 out of a total of 120 is 25 percent. On a 0
					// to 100 axis with height 200, that gives an offset of 50 pixels.
					offset = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				}
				else
				{
					offset = (float)Math.Abs(stackedValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				}
				float y;
				if (valueAxis.IsReversed())
				{
					// Positive sums move away from the zero line toward the top of the value axis;
					// zero or negative sums move the other way.
					y = !(stackedValue <= 0d) ? zeroY + offset : zeroY - offset;
				}
				else
				{
					y = !(stackedValue <= 0d) ? zeroY - offset : zeroY + offset;
				}
				PointF[] band = ComputeArcPoints(chart, x, bandWidth, y, context);
				current.Add(band);
				// Empty points still add a band so the row stays aligned by index, but they get no
				// label.
				if (point == null || point.IsEmpty())
				{
					continue;
				}
				// A centered label is made once per series, at the last category. It averages the
				// matching corners of the two middle columns in this row and the row below. For 4
				// categories these are columns 1 and 2; for 5, columns 1 and 3.
				if (dataSeries.IsLabelCentered())
				{
					if (category != categoryCount - 1)
					{
						continue;
					}
					PointF[] first = (PointF[])current[Math.Max(categoryCount / 2 - 1, 0)];
					PointF[] second = (PointF[])current[categoryCount / 2];
					PointF[] firstBelow = (PointF[])previous[Math.Max(categoryCount / 2 - 1, 0)];
					PointF[] secondBelow = (PointF[])previous[categoryCount / 2];
					if (categoryCount % 2 != 0 && categoryCount > 1)
					{
						second = (PointF[])current[categoryCount / 2 + 1];
						secondBelow = (PointF[])previous[categoryCount / 2 + 1];
					}
					PointF center = new PointF(0f, 0f);
					if (chart.GetRotation() < 90 || chart.GetRotation() >= 270)
					{
						center.X = (first[0].X + firstBelow[0].X + second[0].X + secondBelow[0].X) / 4f;
						center.Y = (first[0].Y + firstBelow[0].Y + second[0].Y + secondBelow[0].Y) / 4f;
					}
					else
					{
						center.X = (first[1].X + firstBelow[1].X + second[1].X + secondBelow[1].X) / 4f;
						center.Y = (first[1].Y + firstBelow[1].Y + second[1].Y + secondBelow[1].Y) / 4f;
					}
					labels.Add(new object[] { id, 0, center });
				}
				else
				{
					PointF anchor = new PointF(0f, 0f);
					// The anchor takes the band corner's X, with Y halfway between this row and
					// the row below.
					PointF[] below = (PointF[])previous[category];
					if (chart.GetRotation() < 90 || chart.GetRotation() >= 270)
					{
						anchor.X = band[0].X;
						anchor.Y = (below[0].Y + band[0].Y) / 2f;
					}
					else
					{
						anchor.X = band[1].X;
						anchor.Y = (below[1].Y + band[1].Y) / 2f;
					}
					labels.Add(new object[] { id, pointIndex, anchor });
				}
			}
			layers.Add(current);
			// The next series stacks its labels on this row.
			previous = current;
		}
		DrawLayeredPatches(context, chart, topPoints, layers);
		ChartLayout.PlaceItems(context, chart, labels);
	}
}
