/*
 * Lays out one chart's bars along a category axis. For each series it walks the categories and
 * turns each sample into a base and a top point array through ChartRenderer2.CalculateLabelPoints,
 * collecting label anchors as it goes. The view rotation fixes the walking order before any work
 * starts. After each series, its segments go to SplitSegments and its labels to
 * ChartRenderer2.DrawEntries, and both lists are cleared so the next series starts empty.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
	/// <summary>
	/// A_3 is the baseline value that bar heights are measured from.
	/// </summary>
	private static void SubdivideSpan(RenderContext A_0, ChartModel2 A_1, float A_2, double A_3)
	{
		SeriesCollection seriesCollection = A_1.GetSeries();
		_ = seriesCollection.Count;
		ValueRange valueRange = A_1.GetValueRange();
		ValueRange categoryRange = A_1.GetCategoryRange();
		// Bar scale and gap width arrive as percentages, so 150 becomes 1.5.
		float barScale = A_1.GetBarScale() / 100f;
		float gapWidth = A_1.GetGapWidth() / 100f;
		ArrayList labels = new ArrayList();
		ScaleInfo scale = categoryRange.GetScaleInfo();
		int minimum = (int)categoryRange.GetMinimum();
		int maximum = (int)categoryRange.GetMaximum();
		bool crossBetween = categoryRange.IsCrossBetween() || A_1.IsCrossBetween();

		int categorySlots;
		// Crossing between adds one slot so that each category sits in the middle of its own slot.
		// Otherwise at least one slot is kept, so the width division below never divides by zero.
		if (crossBetween)
		{
			categorySlots = LabelLayout2.CountYearsBetween(scale, maximum, minimum, A_1.UseDate1904()) + 1;
		}
		else
		{
			categorySlots = LabelLayout2.CountYearsBetween(scale, maximum, minimum, A_1.UseDate1904());
			if (categorySlots == 0)
			{
				categorySlots = 1;
			}
		}

		float slotWidth = A_1.GetPlotBounds().GetWidth() / categorySlots;
		// Example: a 400-wide plot with 4 slots gives slotWidth 100, and barScale 1.5 with
		// gapWidth 0.5 gives barWidth 100 * 1.5 / 1.5 = 100.
		float barWidth = slotWidth * barScale / (1f + gapWidth);
		ArrayList segments = new ArrayList();
		IList items = seriesCollection.GetItems();
		ArrayList categories = ChartLayoutHelper.CollectChildLists((IList)A_1.GetSeries().GetCategories(), A_1.UseDate1904());
		int categoryCount = categories.Count;

		int rotation = A_1.GetRotation();
		bool reverseSeries;
		bool reverseCategories;
		bool measureBlankPoints;
		// Each 90-degree quadrant sets both walking orders and whether blank points still
		// contribute a value. A rotation outside 0 to 359 draws nothing.
		if (rotation >= 0 && rotation < 90)
		{
			reverseSeries = true;
			reverseCategories = false;
			measureBlankPoints = false;
		}
		else if (rotation >= 90 && rotation < 180)
		{
			reverseSeries = false;
			reverseCategories = false;
			measureBlankPoints = true;
		}
		else if (rotation >= 180 && rotation < 270)
		{
			reverseSeries = false;
			reverseCategories = true;
			measureBlankPoints = false;
		}
		else if (rotation >= 270 && rotation < 360)
		{
			reverseSeries = true;
			reverseCategories = true;
			measureBlankPoints = true;
		}
		else
		{
			return;
		}
		// Anchors use the first point of each array below 90 degrees or from 270 degrees, and the
		// second point otherwise.
		int pointIndex = (rotation < 90 || rotation >= 270) ? 0 : 1;

		for (int seriesStep = 0; seriesStep < items.Count; seriesStep++)
		{
			int seriesIndex = reverseSeries ? items.Count - 1 - seriesStep : seriesStep;
			// A reversed series axis flips the order that the rotation already chose.
			if (A_1.GetSeriesRange().IsReversed())
			{
				seriesIndex = items.Count - 1 - seriesIndex;
			}
			DataSeries series = (DataSeries)items[seriesIndex];
			int index = series.GetIndex();
			SampleCollection samples = series.GetSamples();
			DataPoint3 lastPoint = null;

			for (int step = 0; step < categoryCount; step++)
			{
				int categoryIndex = reverseCategories ? categoryCount - 1 - step : step;
				int category = int.Parse(categories[categoryIndex].ToString());
				category = LabelLayout2.TruncateToPeriod(scale, category, A_1.UseDate1904());
				// The category is truncated to the scale period, and its offset from the axis
				// minimum picks its slot.
				int offset = LabelLayout2.CountYearsBetween(scale, category, minimum, A_1.UseDate1904());
				float left = A_1.GetPlotBounds().GetLeft() + (float)(slotWidth * offset);
				if (crossBetween)
				{
					left += slotWidth / 2f;
				}

				int sampleIndex = categoryIndex;
				if (categoryRange.IsReversed())
				{
					// A reversed category axis reads samples from the other end while the bar
					// position stays the same.
					sampleIndex = categoryCount - 1 - categoryIndex;
				}
				DataPoint3 point = samples.GetSample(sampleIndex);
				bool hasValue = point != null && !point.IsBlank();
				double value = 0d;
				if (point != null && (measureBlankPoints || hasValue))
				{
					value = point.GetValue();
				}
				if (hasValue)
				{
					lastPoint = point;
				}

				// Example: baseline 0, value 20, a range of 0 to 100 and a height of 200 give -40.
				// A reversed value axis flips the sign.
				float barHeight = (float)(A_3 - value) / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * A_1.GetPlotBounds().GetHeight();
				if (valueRange.IsReversed())
				{
					barHeight = -barHeight;
				}
				PointF[] basePoints = ChartRenderer2.CalculateLabelPoints(A_0, A_1, A_2, 0f, left, barWidth, index + 1, items.Count);
				segments.Add(basePoints);
				PointF[] topPoints = ChartRenderer2.CalculateLabelPoints(A_0, A_1, A_2, barHeight, left, barWidth, index + 1, items.Count);
				segments.Add(topPoints);

				// A missing value gets no label for its base and top points.
				if (!hasValue)
				{
					continue;
				}

				// A summary label is placed once per series, at sample 0, over the plot's center,
				// using the middle value. With 5 categories it reads sample 2, and with 4 it
				// averages samples 1 and 2. A missing sample counts as 0.
				if (series.HasSummaryLabel())
				{
					if (sampleIndex != 0)
					{
						continue;
					}
					float center = A_1.GetPlotBounds().GetWidth() / 2f;
					center = A_1.GetPlotBounds().GetLeft() + center;
					double middleValue;
					if (categoryCount % 2 != 0)
					{
						DataPoint3 middlePoint = samples.GetSample(categoryCount / 2);
						middleValue = middlePoint != null ? middlePoint.GetValue() : 0d;
					}
					else
					{
						DataPoint3 upperMiddle = samples.GetSample(categoryCount / 2);
						DataPoint3 lowerMiddle = samples.GetSample(categoryCount / 2 - 1);
						middleValue = ((upperMiddle != null ? upperMiddle.GetValue() : 0d) + (lowerMiddle != null ? lowerMiddle.GetValue() : 0d)) / 2d;
					}
					float middleHeight = (float)(A_3 - middleValue) / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * A_1.GetPlotBounds().GetHeight();
					if (valueRange.IsReversed())
					{
						middleHeight = -middleHeight;
					}
					PointF[] lowerPoints = ChartRenderer2.CalculateLabelPoints(A_0, A_1, A_2, 0f, center, barWidth, index + 1, items.Count);
					PointF[] upperPoints = ChartRenderer2.CalculateLabelPoints(A_0, A_1, A_2, middleHeight, center, barWidth, index + 1, items.Count);
					PointF anchor = new PointF((lowerPoints[pointIndex].X + upperPoints[pointIndex].X) / 2f, (lowerPoints[pointIndex].Y + upperPoints[pointIndex].Y) / 2f);
					labels.Add(new object[] { index, sampleIndex, anchor });
				}
				else
				{
					PointF anchor = new PointF((basePoints[pointIndex].X + topPoints[pointIndex].X) / 2f, (basePoints[pointIndex].Y + topPoints[pointIndex].Y) / 2f);
					labels.Add(new object[] { index, sampleIndex, anchor });
				}
			}

			// lastPoint is the last point in walking order that has a value, or null if none does.
			SplitSegments(A_0, A_1, lastPoint, segments);
			segments.Clear();
			ChartRenderer2.DrawEntries(A_0, A_1, labels);
			labels.Clear();
		}
	}
}
