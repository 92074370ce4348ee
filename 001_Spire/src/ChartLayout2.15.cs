/*
 * Computes label anchor points for horizontal bar charts and hands them to LayoutBoxes, drawing
 * each bar segment's symbol along the way. LayoutLabels walks category bands and, for each series,
 * turns the point's stacked range within the category total into pixel offsets from a zero
 * position. It queues a segment through InsertByBounds and a box anchored by ComputeAnchorPoint;
 * after each band the segments are drawn with DrawSymbol and the band's boxes are laid out. When
 * the category labels sit High, both public methods delegate to slice variants, and LayoutSlices
 * places bands through the axis index map. LayoutRadialLabels orders series and categories by
 * rotation quadrant and lays out one box per point as soon as it is painted.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
	/// <summary>
	/// Lays out the labels of a horizontal percent-stacked bar chart, one category band at a time.
	/// </summary>
	internal static void LayoutLabels(RenderContext3 context, ChartModel model, double baseValue, int categoryCount)
	{
		ChartBuilder builder = model.GetBuilder();
		AxisScale2 valueAxis = model.GetValueAxis();
		AxisScale2 categoryAxis = model.GetCategoryAxis();
		float zeroPosition;
		// Zero is measured leftward from the plot's right edge by the share of the axis span on
		// one side of zero. Example unreversed: min -50, max 50, right 300, width 200 gives 300 -
		// 0.5 * 200 = 200.
		if (valueAxis.IsReversed())
		{
			zeroPosition = model.GetPlotArea().GetRight() - (float)Math.Abs(valueAxis.GetMax() / (float)(valueAxis.GetMax() - valueAxis.GetMin())) * model.GetPlotArea().GetWidth();
		}
		else
		{
			zeroPosition = model.GetPlotArea().GetRight() - (float)Math.Abs(valueAxis.GetMin() / (float)(valueAxis.GetMax() - valueAxis.GetMin())) * model.GetPlotArea().GetWidth();
		}

		// The zero position computed above is handed to the slice variant, which never recomputes
		// it.
		if (categoryAxis.GetLabelPosition() == LabelPosition.High)
		{
			LayoutSlices(context, model, zeroPosition, baseValue);
			return;
		}

		ArrayList boxes = new ArrayList();
		float bandHeight = model.GetPlotArea().GetHeight() / categoryCount;
		float barSize = model.GetPlotArea().GetBarSize(false, categoryCount, 1);
		float barDepth = model.GetPlotArea().GetBarDepth();
		// Gap width is a percentage of the bar size, so a bar of 20 with gap width 150 gives a gap
		// of 30; half of it is added to every band top.
		float gap = barSize * model.GetGapWidth() / 100f;

		for (int category = 0; category < categoryCount; category++)
		{
			// Rotations above 180 walk the bands from the last one up; the flipped position sets
			// both the vertical placement and, below, the data point read.
			int position = category;
			if (model.GetRotation() > 180)
			{
				position = categoryCount - 1 - category;
			}

			float top = model.GetPlotArea().GetTop() + bandHeight * position + gap / 2f;
			ArrayList segments = new ArrayList();
			IList seriesList = builder.GetSeries();

			for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
			{
				ChartSeries2 series = (ChartSeries2)seriesList[seriesPosition];
				int seriesIndex = series.GetIndex();
				DataPointCollection2 points = series.GetPoints();
				// A reversed category axis reads points from the other end, so with 4 categories
				// position 0 reads point 3.
				int pointIndex = position;
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - position;
				}

				DataPoint point = points.GetPoint(pointIndex);
				// Null or empty points add neither a segment nor a box.
				if (point == null || point.IsEmpty())
				{
					continue;
				}

				// The total is summed across every series at this index, and a zero total is
				// skipped because the offsets below divide by it.
				double total = MathHelper3.SumAtIndex(seriesList, pointIndex);
				if (total == 0d)
				{
					continue;
				}

				double start = point.GetValue();
				double end;
				// TryGetStackedRange may rewrite start through ref and supplies end; when it fails
				// the series adds nothing for this category.
				if (!MathHelper3.TryGetStackedRange(ref start, out end, seriesList, seriesPosition, pointIndex, valueAxis, total))
				{
					continue;
				}

				// Each value becomes a percentage of the total, then a fraction of the axis span,
				// then pixels. Example: start 25, total 100, axis 0 to 100, width 200 gives 25 *
				// 100 / 100 / 100 * 200 = 50.
				float startOffset = (float)start * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * model.GetPlotArea().GetWidth();
				float endOffset = (float)end * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * model.GetPlotArea().GetWidth();
				float left;
				// The segment's pixel width is endOffset minus startOffset; an unreversed axis
				// moves left leftward and negates startOffset so the offset carries the direction.
				// Example: end 80, start 50, zero 200 gives left 170 and startOffset -50.
				if (valueAxis.IsReversed())
				{
					left = zeroPosition + (endOffset - startOffset);
				}
				else
				{
					left = zeroPosition - (endOffset - startOffset);
					startOffset = -startOffset;
				}

				// The slots are read back by position and unboxed at the DrawSymbol call, so their
				// order and types must stay in step: top, left and startOffset as float, end as
				// double.
				object[] segment = new object[5];
				segment[0] = point;
				segment[1] = top;
				segment[2] = left;
				segment[3] = startOffset;
				segment[4] = end;
				// Whatever order InsertByBounds leaves in segments is the order DrawSymbol runs in
				// for this band.
				InsertByBounds(start, segment, segments, valueAxis);

				PointF anchor = ComputeAnchorPoint(model, top, barSize, barDepth, left, startOffset);
				// LayoutBoxes reads each box as series index, point index, anchor.
				object[] box = new object[3];
				box[0] = seriesIndex;
				box[1] = pointIndex;
				box[2] = anchor;
				boxes.Add(box);
			}

			// The scale starts at 1 for every band and is passed by ref, so one DrawSymbol call
			// can change it for the later segments of the same band.
			double scale = 1d;
			for (int i = 0; i < segments.Count; i++)
			{
				object[] entry = (object[])segments[i];
				DataPoint entryPoint = (DataPoint)entry[0];
				DrawSymbol(context, entryPoint, model, (float)entry[1], barSize, barDepth, (float)entry[2], (float)entry[3], (double)entry[4], ref scale);
			}

			segments.Clear();
			// Boxes are laid out and cleared per band, so LayoutBoxes only ever sees the current
			// band's boxes.
			LayoutBoxes(context, model, boxes);
			boxes.Clear();
		}
	}

	/// <summary>
	/// Lays out the labels of a horizontal percent-stacked bar chart whose categories come from the category index map.
	/// </summary>
	private static void LayoutSlices(RenderContext3 context, ChartModel model, float zeroPosition, double baseValue)
	{
		ChartBuilder builder = model.GetBuilder();
		AxisScale2 valueAxis = model.GetValueAxis();
		AxisScale2 categoryAxis = model.GetCategoryAxis();
		ArrayList boxes = new ArrayList();
		int maxIndex = (int)categoryAxis.GetMax();
		int minIndex = (int)categoryAxis.GetMin();
		PairedIndex indexMap = categoryAxis.GetIndexMap();
		// The band count is one more than CountIndices returns between the axis max and min, so
		// the band height follows the index map rather than the number of categories.
		int bandCount = ChartLabelLayout.CountIndices(indexMap, maxIndex, minIndex, model.GetPlotVisibleOnly()) + 1;
		float bandHeight = model.GetPlotArea().GetHeight() / bandCount;
		float barSize = model.GetPlotArea().GetBarSize(false, bandCount, 1);
		float barDepth = model.GetPlotArea().GetBarDepth();
		float gap = barSize * model.GetGapWidth() / 100f;
		// The loop runs over the collected categories, and their count also drives the rotation
		// and reversal flips below.
		ArrayList categories = AxisLabelLayout.CollectDescendants(model.GetBuilder().GetCategories(), model.GetPlotVisibleOnly());
		int categoryTotal = categories.Count;

		for (int category = 0; category < categoryTotal; category++)
		{
			int position = category;
			if (model.GetRotation() > 180)
			{
				position = categoryTotal - 1 - category;
			}

			// Category entries are parsed from their string form, so an entry that is not an
			// integer makes int.Parse throw.
			int categoryIndex = int.Parse(categories[position].ToString());
			categoryIndex = ChartLabelLayout.MapIndex(indexMap, categoryIndex, model.GetPlotVisibleOnly());
			// The band is counted from the axis minimum through the mapped index, so the vertical
			// position comes from the map while the point index below still follows the loop
			// position.
			int bandIndex = ChartLabelLayout.CountIndices(indexMap, categoryIndex, (int)categoryAxis.GetMin(), model.GetPlotVisibleOnly());
			float bandOffset = (float)(bandHeight * bandIndex);
			float top = model.GetPlotArea().GetTop() + gap / 2f + bandOffset;
			ArrayList segments = new ArrayList();
			IList seriesList = builder.GetSeries();

			for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
			{
				ChartSeries2 series = (ChartSeries2)seriesList[seriesPosition];
				int seriesIndex = series.GetIndex();
				DataPointCollection2 points = series.GetPoints();
				int pointIndex = position;
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryTotal - 1 - position;
				}

				DataPoint point = points.GetPoint(pointIndex);
				if (point == null || point.IsEmpty())
				{
					continue;
				}

				double total = MathHelper3.SumAtIndex(seriesList, pointIndex);
				if (total == 0d)
				{
					continue;
				}

				double start = point.GetValue();
				double end;
				if (!MathHelper3.TryGetStackedRange(ref start, out end, seriesList, seriesPosition, pointIndex, valueAxis, total))
				{
					continue;
				}

				float startOffset = (float)start * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * model.GetPlotArea().GetWidth();
				float endOffset = (float)end * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * model.GetPlotArea().GetWidth();
				float left;
				if (valueAxis.IsReversed())
				{
					left = zeroPosition + (endOffset - startOffset);
				}
				else
				{
					left = zeroPosition - (endOffset - startOffset);
					startOffset = -startOffset;
				}

				object[] segment = new object[5];
				segment[0] = point;
				segment[1] = top;
				segment[2] = left;
				segment[3] = startOffset;
				segment[4] = end;
				InsertByBounds(start, segment, segments, valueAxis);

				PointF anchor = ComputeAnchorPoint(model, top, barSize, barDepth, left, startOffset);
				object[] box = new object[3];
				box[0] = seriesIndex;
				box[1] = pointIndex;
				box[2] = anchor;
				boxes.Add(box);
			}

			double scale = 1d;
			for (int i = 0; i < segments.Count; i++)
			{
				object[] entry = (object[])segments[i];
				DataPoint entryPoint = (DataPoint)entry[0];
				DrawSymbol(context, entryPoint, model, (float)entry[1], barSize, barDepth, (float)entry[2], (float)entry[3], (double)entry[4], ref scale);
			}

			segments.Clear();
			LayoutBoxes(context, model, boxes);
			boxes.Clear();
		}
	}

	/// <summary>
	/// Lays out the labels of a 3D bar chart in the drawing order given by the chart rotation.
	/// </summary>
	internal static void LayoutRadialLabels(RenderContext3 context, ChartModel model, float origin, double baseValue, int categoryCount)
	{
		ChartBuilder builder = model.GetBuilder();
		AxisScale2 valueAxis = model.GetValueAxis();
		AxisScale2 categoryAxis = model.GetCategoryAxis();

		if (categoryAxis.GetLabelPosition() == LabelPosition.High)
		{
			LayoutRadialSlices(context, model, origin, baseValue);
			return;
		}

		float depthRatio = model.GetDepthPercent() / 100f;
		float gapDepthRatio = model.GetGapDepth() / 100f;
		float gapRatio = model.GetGapWidth() / 100f;
		ArrayList boxes = new ArrayList();
		float bandHeight = model.GetPlotArea().GetHeight() / categoryCount;
		// Bar and gap split the band exactly: barSize + gap equals bandHeight. Example: band 30,
		// gap width 50 gives bar 20 and gap 10.
		float barSize = bandHeight / (1f + gapRatio);
		float gap = barSize * gapRatio;
		// Depth is the depth percentage of the band, shrunk by the gap depth ratio.
		float depth = bandHeight * depthRatio / (1f + gapDepthRatio);
		IList seriesList = builder.GetSeries();

		// Rotations in [0,90) or [180,270) put series in the outer loop; [90,180) and [270,360)
		// put categories outside.
		if ((model.GetRotation() >= 0 && model.GetRotation() < 90) || (model.GetRotation() >= 180 && model.GetRotation() < 270))
		{
			for (int s = 0; s < seriesList.Count; s++)
			{
				// Series start from the last one; in [180,270) they are flipped back to
				// first-to-last, and a reversed series axis flips once more. Example: 3 series at
				// rotation 200, unreversed: s 0 gives 2 then 0.
				int seriesPosition = seriesList.Count - 1 - s;
				if (model.GetRotation() >= 180 && model.GetRotation() < 270)
				{
					seriesPosition = seriesList.Count - 1 - seriesPosition;
				}
				if (model.GetSeriesAxis().IsReversed())
				{
					seriesPosition = seriesList.Count - 1 - seriesPosition;
				}

				ChartSeries2 series = (ChartSeries2)seriesList[seriesPosition];
				int seriesIndex = series.GetIndex();
				DataPointCollection2 points = series.GetPoints();

				for (int category = 0; category < categoryCount; category++)
				{
					int position = category;
					if (model.GetRotation() >= 180 && model.GetRotation() < 270)
					{
						position = categoryCount - 1 - position;
					}

					float top = model.GetPlotArea().GetTop() + (bandHeight * position + gap / 2f);
					int pointIndex = position;
					if (categoryAxis.IsReversed())
					{
						pointIndex = categoryCount - 1 - position;
					}

					DataPoint point = points.GetPoint(pointIndex);
					if (point == null || point.IsEmpty())
					{
						continue;
					}

					// The value is scaled by the axis, its difference from baseValue is turned
					// into pixels over the axis span, and a reversed axis negates it.
					double scaledValue = valueAxis.ScaleValue(point.GetValue());
					float offset = (float)MathHelper3.Difference(baseValue, scaledValue) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * model.GetPlotArea().GetWidth();
					if (valueAxis.IsReversed())
					{
						offset = -offset;
					}

					// Series are passed one-based along with the series count.
					PaintSliceSegments(context, point, model, origin, offset, top, barSize, depth, seriesIndex + 1, seriesList.Count);
					// The sign of the offset picks the arc point side and is stored as the fourth
					// box slot.
					bool negative = MathHelper3.Difference(offset, 0d) < 0d;

					PointF anchor = GetArcPoint(model, origin, offset, top, barSize, depth, seriesIndex + 1, seriesList.Count, negative);
					// The list is cleared before every box, so LayoutBoxes receives exactly one
					// box per point, in the same order as painting.
					boxes.Clear();
					object[] box = new object[4];
					box[0] = seriesIndex;
					box[1] = pointIndex;
					box[2] = anchor;
					box[3] = negative;
					boxes.Add(box);
					LayoutBoxes(context, model, boxes);
				}
			}
		}
		else if ((model.GetRotation() >= 90 && model.GetRotation() < 180) || (model.GetRotation() >= 270 && model.GetRotation() < 360))
		{
			for (int category = 0; category < categoryCount; category++)
			{
				int position = category;
				// In [270,360) both categories and series are walked in reverse.
				if (model.GetRotation() >= 270 && model.GetRotation() < 360)
				{
					position = categoryCount - 1 - position;
				}

				for (int s = 0; s < seriesList.Count; s++)
				{
					int seriesPosition = s;
					if (model.GetRotation() >= 270 && model.GetRotation() < 360)
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}
					if (model.GetSeriesAxis().IsReversed())
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}

					ChartSeries2 series = (ChartSeries2)seriesList[seriesPosition];
					int seriesIndex = series.GetIndex();
					float top = model.GetPlotArea().GetTop() + (bandHeight * position + gap / 2f);
					DataPointCollection2 points = series.GetPoints();
					int pointIndex = position;
					if (categoryAxis.IsReversed())
					{
						pointIndex = categoryCount - 1 - position;
					}

					DataPoint point = points.GetPoint(pointIndex);
					if (point == null || point.IsEmpty())
					{
						continue;
					}

					double scaledValue = valueAxis.ScaleValue(point.GetValue());
					float offset = (float)MathHelper3.Difference(baseValue, scaledValue) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * model.GetPlotArea().GetWidth();
					if (valueAxis.IsReversed())
					{
						offset = -offset;
					}

					PaintSliceSegments(context, point, model, origin, offset, top, barSize, depth, seriesIndex + 1, seriesList.Count);
					bool negative = MathHelper3.Difference(offset, 0d) < 0d;

					PointF anchor = GetArcPoint(model, origin, offset, top, barSize, depth, seriesIndex + 1, seriesList.Count, negative);
					boxes.Clear();
					object[] box = new object[4];
					box[0] = seriesIndex;
					box[1] = pointIndex;
					box[2] = anchor;
					box[3] = negative;
					boxes.Add(box);
					LayoutBoxes(context, model, boxes);
				}
			}
		}
	}
}
