/*
 * Lays out and draws three-dimensional bar charts in two modes: percent-stacked bars, where every
 * category's visible values are scaled against that category's total, and bars placed one behind
 * another in depth, one row per series. Each category-axis entry point hands time-scaled axes to a
 * sibling that spaces bars by date difference instead of by index. For every bar the code computes
 * the left x, the vertical extent from a baseline, and a label anchor. It then draws the bar and
 * passes collected label entries (series index, point index, location) to PositionLabels.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
	internal static void LayoutLevels(RenderContext2 context, ChartModel4 model, double crossValue, int levelCount)
	{
		SeriesCollection series = model.GetSeries();
		ChartSeries2 valueAxis = model.GetValueAxis();
		ChartSeries2 categoryAxis = model.GetCategoryAxis();
		float baseLine = 0f;
		// The baseline is the pixel row of the axis zero. With the plot bottom at 300, height 200
		// and axis -50..50, it is 300 - |-50/100|*200 = 200. A reversed axis measures from the
		// maximum instead.
		if (valueAxis.IsReversed())
		{
			baseLine = model.GetPlotArea().GetBottom() - (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * model.GetPlotArea().GetHeight();
		}
		else
		{
			baseLine = model.GetPlotArea().GetBottom() - (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * model.GetPlotArea().GetHeight();
		}
		// A time-based category axis spaces categories by date, so the whole layout moves to
		// LayoutBars.
		if (categoryAxis.GetAxisType() == LabelPosition2.Time)
		{
			LayoutBars(context, model, baseLine, crossValue);
			return;
		}
		ArrayList labels = new ArrayList();
		float step = model.GetPlotArea().GetWidth() / levelCount;
		float bandWidth = model.GetPlotArea().GetBandWidth(false, levelCount, 1);
		float depth = model.GetPlotArea().GetDepth();
		// GapWidth is a percentage of the band, and half of the gap is added to x to centre each
		// bar in its slot.
		float gap = bandWidth * model.GetGapWidth() / 100f;
		for (int level = 0; level < levelCount; level++)
		{
			int position = level;
			// Past 180 degrees of rotation, slots are visited from last to first. Each bar still
			// lands at its own slot, but the drawing order is reversed.
			if (model.GetRotation() > 180)
			{
				position = levelCount - 1 - level;
			}
			float x = model.GetPlotArea().GetLeft() + step * position + gap / 2f;
			ArrayList segments = new ArrayList();
			IList items = series.GetVisibleSeries();
			for (int index = 0; index < items.Count; index++)
			{
				ChartModel3 item = (ChartModel3)items[index];
				int seriesIndex = item.GetIndex();
				DataPointCollection2 points = item.GetPoints();
				int pointIndex = position;
				// A reversed category axis reads the data back to front, so slot 0 shows the last
				// point.
				if (categoryAxis.IsReversed())
				{
					pointIndex = levelCount - 1 - position;
				}
				DataPoint3 point = points.GetAt(pointIndex);
				int stackIndex = index;
				if (point == null || point.IsEmpty() || point.IsHidden())
				{
					continue;
				}
				double total = MathHelper.GetCategoryTotal(items, pointIndex);
				// A zero total would divide by zero in the height formulas below, so such
				// categories draw nothing.
				if (total == 0d)
				{
					continue;
				}
				double start = point.GetValue();
				double end = start;
				// TryGetStackBounds can move start and sets end; a false result drops this point
				// from both drawing and labels.
				if (!MathHelper.TryGetStackBounds(ref start, out end, items, stackIndex, pointIndex, valueAxis, total))
				{
					continue;
				}
				// Values become percentages of the category total, then a share of the axis range.
				// With start 25, total 50, axis 0..100 and height 200: 25*100/50 = 50, 50/100 =
				// 0.5, and 0.5*200 = 100 pixels.
				float startHeight = (float)start * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
				float endHeight = (float)end * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
				float y;
				// On a normal axis the top edge y sits above the baseline and startHeight is
				// negated. On a reversed axis the segment extends downward.
				if (valueAxis.IsReversed())
				{
					y = baseLine + (endHeight - startHeight);
				}
				else
				{
					y = baseLine - (endHeight - startHeight);
					startHeight = -startHeight;
				}
				object[] segment = new object[]
				{
					point,
					x,
					y,
					startHeight,
					end
				};
				// Segments are kept ordered by their start value so that the loop below draws them
				// in stacking order rather than in series order.
				InsertItemSorted(start, segment, segments, valueAxis);
				PointF location = ComputeOffsetArcPoint(model, x, bandWidth, depth, y, startHeight);
				labels.Add(new object[]
				{
					seriesIndex,
					pointIndex,
					location
				});
			}
			// One scale value is shared by reference across all segments of the slot, so
			// DrawStackedSegment can carry state from one segment to the next.
			double scale = 1d;
			for (int index = 0; index < segments.Count; index++)
			{
				object[] segment = (object[])segments[index];
				DataPoint3 point = (DataPoint3)segment[0];
				DrawStackedSegment(context, point, model, (float)segment[1], bandWidth, depth, (float)segment[2], (float)segment[3], (double)segment[4], ref scale);
			}
			segments.Clear();
			// Labels are placed only after every segment of the slot is drawn; clearing afterwards
			// keeps them from being placed twice.
			PositionLabels(context, model, labels);
			labels.Clear();
		}
	}

	private static void LayoutBars(RenderContext2 context, ChartModel4 model, float baseLine, double crossValue)
	{
		SeriesCollection series = model.GetSeries();
		ChartSeries2 valueAxis = model.GetValueAxis();
		ChartSeries2 categoryAxis = model.GetCategoryAxis();
		ArrayList labels = new ArrayList();
		int maximum = (int)categoryAxis.GetMaximum();
		int minimum = (int)categoryAxis.GetMinimum();
		AxisScale2 baseUnit = categoryAxis.GetBaseUnit();
		// The slot count spans the axis from minimum to maximum in base units, inclusive. If
		// GetDateDifference returns 6 for a week of days, there are 7 slots even if fewer
		// categories have data.
		int slotCount = ChartRenderer4.GetDateDifference(baseUnit, maximum, minimum, model.GetUse1904()) + 1;
		float step = model.GetPlotArea().GetWidth() / slotCount;
		float bandWidth = model.GetPlotArea().GetBandWidth(false, slotCount, 1);
		float depth = model.GetPlotArea().GetDepth();
		float gap = bandWidth * model.GetGapWidth() / 100f;
		ArrayList categories = AxisTickCalculator.FlattenNestedLists((IList)model.GetSeries().GetCategoryValues(), model.GetUse1904());
		int categoryCount = categories.Count;
		for (int category = 0; category < categoryCount; category++)
		{
			int position = category;
			if (model.GetRotation() > 180)
			{
				position = categoryCount - 1 - category;
			}
			// Category values are parsed as integer date serials; a value whose text is not an
			// integer makes int.Parse throw FormatException.
			int date = int.Parse(categories[categoryAxis.IsReversed() ? categoryCount - 1 - position : position].ToString());
			// The date is truncated to the base unit before measuring its offset from the axis
			// minimum, so all dates in one unit share a slot.
			date = ChartRenderer4.TruncateDatePart(baseUnit, date, model.GetUse1904());
			int offset = ChartRenderer4.GetDateDifference(baseUnit, date, (int)categoryAxis.GetMinimum(), model.GetUse1904());
			// The offset is mirrored inside the full slot range for a reversed axis, independently
			// of the mirrored category and point index.
			if (categoryAxis.IsReversed())
			{
				offset = slotCount - 1 - offset;
			}
			float shift = (float)(step * offset);
			float x = model.GetPlotArea().GetLeft() + gap / 2f + shift;
			ArrayList segments = new ArrayList();
			IList items = series.GetVisibleSeries();
			for (int index = 0; index < items.Count; index++)
			{
				ChartModel3 item = (ChartModel3)items[index];
				int seriesIndex = item.GetIndex();
				DataPointCollection2 points = item.GetPoints();
				int pointIndex = position;
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - position;
				}
				DataPoint3 point = points.GetAt(pointIndex);
				int stackIndex = index;
				if (point == null || point.IsEmpty() || point.IsHidden())
				{
					continue;
				}
				double total = MathHelper.GetCategoryTotal(items, pointIndex);
				if (total == 0d)
				{
					continue;
				}
				double start = point.GetValue();
				double end = start;
				if (!MathHelper.TryGetStackBounds(ref start, out end, items, stackIndex, pointIndex, valueAxis, total))
				{
					continue;
				}
				float startHeight = (float)start * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
				float endHeight = (float)end * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
				float y;
				if (valueAxis.IsReversed())
				{
					y = baseLine + (endHeight - startHeight);
				}
				else
				{
					y = baseLine - (endHeight - startHeight);
					startHeight = -startHeight;
				}
				object[] segment = new object[]
				{
					point,
					x,
					y,
					startHeight,
					end
				};
				InsertItemSorted(start, segment, segments, valueAxis);
				PointF location = ComputeOffsetArcPoint(model, x, bandWidth, depth, y, startHeight);
				labels.Add(new object[]
				{
					seriesIndex,
					pointIndex,
					location
				});
			}
			double scale = 1d;
			for (int index = 0; index < segments.Count; index++)
			{
				object[] segment = (object[])segments[index];
				DataPoint3 point = (DataPoint3)segment[0];
				DrawStackedSegment(context, point, model, (float)segment[1], bandWidth, depth, (float)segment[2], (float)segment[3], (double)segment[4], ref scale);
			}
			segments.Clear();
			PositionLabels(context, model, labels);
			labels.Clear();
		}
	}

	internal static void LayoutGroups(RenderContext2 context, ChartModel4 model, float baseLine, double crossValue, int categoryCount)
	{
		SeriesCollection series = model.GetSeries();
		ChartSeries2 valueAxis = model.GetValueAxis();
		ChartSeries2 categoryAxis = model.GetCategoryAxis();
		if (categoryAxis.GetAxisType() == LabelPosition2.Time)
		{
			LayoutSlices(context, model, baseLine, crossValue);
			return;
		}
		// Depth and gap settings are percentages converted to fractions.
		float depthPercent = model.GetDepthPercent() / 100f;
		float gapDepth = model.GetGapDepth() / 100f;
		float gapWidth = model.GetGapWidth() / 100f;
		ArrayList labels = new ArrayList();
		float step = model.GetPlotArea().GetWidth() / categoryCount;
		// A bar plus its gap fills exactly one step. With width 400, 4 categories and gapWidth
		// 150: step 100, barWidth 40, gap 60, so bar x = left + 100*position + 30.
		float barWidth = step / (1f + gapWidth);
		float gap = barWidth * gapWidth;
		// With step 100, depthPercent 100 and gapDepth 150, barDepth is 100/2.5 = 40.
		float barDepth = step * depthPercent / (1f + gapDepth);
		IList items = series.GetVisibleSeries();
		// In this rotation range the series form the outer loop, and each series row is finished
		// before the next. The other range swaps the loops. A rotation below 0 or at or above 360
		// matches neither range, and nothing is drawn.
		if ((model.GetRotation() >= 0 && model.GetRotation() < 90) || (model.GetRotation() >= 180 && model.GetRotation() < 270))
		{
			for (int index = 0; index < items.Count; index++)
			{
				// The series order starts from the last series; the rotation test and the reversed
				// series axis each flip it once more, so both together restore it.
				int seriesPosition = items.Count - 1 - index;
				if (model.GetRotation() >= 180 && model.GetRotation() < 270)
				{
					seriesPosition = items.Count - 1 - seriesPosition;
				}
				if (model.GetSeriesAxis().IsReversed())
				{
					seriesPosition = items.Count - 1 - seriesPosition;
				}
				ChartModel3 item = (ChartModel3)items[seriesPosition];
				int seriesIndex = item.GetIndex();
				DataPointCollection2 points = item.GetPoints();
				for (int category = 0; category < categoryCount; category++)
				{
					int position = category;
					if (model.GetRotation() >= 180 && model.GetRotation() < 270)
					{
						position = categoryCount - 1 - position;
					}
					float x = step * position + gap / 2f;
					x = model.GetPlotArea().GetLeft() + x;
					int pointIndex = position;
					if (categoryAxis.IsReversed())
					{
						pointIndex = categoryCount - 1 - position;
					}
					DataPoint3 point = points.GetAt(pointIndex);
					if (point == null || point.IsEmpty() || point.IsHidden())
					{
						continue;
					}
					// The value is mapped through the axis first, so the bar spans from the
					// crossing value to the mapped value.
					double value = valueAxis.ToAxisValue(point.GetValue());
					// The height is negative when the value exceeds the crossing value. With cross
					// 0, value 30, range 100 and plot height 200, it is -60.
					float height = (float)(crossValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
					if (valueAxis.IsReversed())
					{
						height = -height;
					}
					// Series indexes are passed one-based together with the series count, for both
					// the drawing and the label position.
					DrawGroupItem(context, point, model, baseLine, height, x, barWidth, barDepth, seriesIndex + 1, items.Count);
					PointF location = ComputeNodePosition(model, baseLine, height, x, barWidth, barDepth, seriesIndex + 1, items.Count);
					// Here each label is placed right after its own bar rather than being
					// collected for the whole category.
					labels.Clear();
					labels.Add(new object[]
					{
						seriesIndex,
						pointIndex,
						location
					});
					PositionLabels(context, model, labels);
				}
			}
			return;
		}
		// In this range the categories are the outer loop, so every series' bar for one category
		// is drawn before the next category.
		if ((model.GetRotation() >= 90 && model.GetRotation() < 180) || (model.GetRotation() >= 270 && model.GetRotation() < 360))
		{
			for (int category = 0; category < categoryCount; category++)
			{
				int position = category;
				// Between 270 and 360 degrees both the category order and the series order are
				// reversed.
				if (model.GetRotation() >= 270 && model.GetRotation() < 360)
				{
					position = categoryCount - 1 - position;
				}
				for (int index = 0; index < items.Count; index++)
				{
					int seriesPosition = index;
					if (model.GetRotation() >= 270 && model.GetRotation() < 360)
					{
						seriesPosition = items.Count - 1 - seriesPosition;
					}
					if (model.GetSeriesAxis().IsReversed())
					{
						seriesPosition = items.Count - 1 - seriesPosition;
					}
					ChartModel3 item = (ChartModel3)items[seriesPosition];
					int seriesIndex = item.GetIndex();
					float x = step * position + gap / 2f;
					x = model.GetPlotArea().GetLeft() + x;
					DataPointCollection2 points = item.GetPoints();
					int pointIndex = position;
					if (categoryAxis.IsReversed())
					{
						pointIndex = categoryCount - 1 - position;
					}
					DataPoint3 point = points.GetAt(pointIndex);
					if (point == null || point.IsEmpty() || point.IsHidden())
					{
						continue;
					}
					double value = valueAxis.ToAxisValue(point.GetValue());
					float height = (float)(crossValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
					if (valueAxis.IsReversed())
					{
						height = -height;
					}
					DrawGroupItem(context, point, model, baseLine, height, x, barWidth, barDepth, seriesIndex + 1, items.Count);
					PointF location = ComputeNodePosition(model, baseLine, height, x, barWidth, barDepth, seriesIndex + 1, items.Count);
					labels.Clear();
					labels.Add(new object[]
					{
						seriesIndex,
						pointIndex,
						location
					});
					PositionLabels(context, model, labels);
				}
			}
		}
	}
}
