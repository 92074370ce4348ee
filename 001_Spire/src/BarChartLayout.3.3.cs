/*
 * Places horizontal bars in four ways: clustered bars on a date category axis, stacked bars,
 * stacked bars on a date category axis, and stacked bars scaled by the category total. Every
 * method takes axes, plot area and visible series from the DataSource, converts values to pixel
 * lengths using the value-axis range and the plot width, and sends each bar through
 * ProcessSegment. Label positions are stored as [series index, point index, position] records and
 * passed to DrawBlocks once, after the bars. The internal entry points compute the value axis's
 * pixel baseline and hand date category axes to a date variant. Stacked pieces are first gathered
 * with InsertBlock and drawn afterwards, so the list order sets the draw order.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	/// <summary>
	/// Side-by-side bars per visible series in each date slot; baseLine is the pixel x every bar
	/// starts from and baseValue is taken off each scaled value before scaling to pixels.
	/// </summary>
	private static void PlaceFirstPass(LayoutContext context, DataSource source, float baseLine, double baseValue)
	{
		ChartBuilder series = source.GetSeries();
		PlotArea plotArea = source.GetPlotArea();
		int seriesCount = series.Count;
		Axis2 valueAxis = source.GetValueAxis();
		Axis2 categoryAxis = source.GetCategoryAxis();
		ArrayList blocks = new ArrayList();
		int maxCategory = (int)categoryAxis.GetMaximum();
		int minCategory = (int)categoryAxis.GetMinimum();
		Cursor cursor = categoryAxis.GetCursor();
		// Slots are the cursor steps between minimum and maximum plus one, so both ends are
		// included; e.g. steps 0..3 give four slots, each a quarter of the plot height.
		int categoryCount = LayoutMath.CountSteps(cursor, maxCategory, minCategory, source.GetTimeUnit()) + 1;
		float categorySpan = plotArea.GetHeight() / categoryCount;
		// The series count is passed because the bars of a slot lie next to each other; the
		// stacked methods ask for one series.
		float barThickness = plotArea.GetBarThickness(true, categoryCount, seriesCount);
		float barOffset = plotArea.GetBarOffset();
		// gap is the gap width as a percent of thickness; e.g. 150 percent of 20 pixels is 30,
		// with 15 placed before the first bar.
		float gap = barThickness * source.GetGapWidth() / 100f;
		ArrayList columns = ColumnCollector.Collect(source.GetSeries().GetCategoryData(), source.GetTimeUnit());
		int columnCount = columns.Count;
		for (int column = 0; column < columnCount; column++)
		{
			// int.Parse throws FormatException if a column's text is not an integer.
			int category = int.Parse(columns[column].ToString());
			category = LayoutMath.Normalize(cursor, category, source.GetTimeUnit());
			// The slot index comes from the date's distance to the axis minimum in steps, so
			// missing dates leave holes rather than pulling later bars up.
			int step = LayoutMath.CountSteps(cursor, category, (int)categoryAxis.GetMinimum(), source.GetTimeUnit());
			float offset = (float)(categorySpan * step);
			float top = offset + gap / 2f;
			// A thickness is added here because each series subtracts one before use; e.g. bottom
			// 400, span 100, step 1, gap 30, thickness 20 give 305, then 285 for the first series
			// and 265 for the second.
			top = plotArea.GetBottom() - top + barThickness;
			IList visibleSeries = series.GetVisibleSeries();
			for (int s = 0; s < visibleSeries.Count; s++)
			{
				ChartSeries2 current = (ChartSeries2)visibleSeries[s];
				int seriesIndex = current.GetIndex();
				// The subtraction happens before empty points are skipped, so an empty point keeps
				// its slot and later series do not move.
				top -= barThickness;
				CellRow values = current.GetValues();
				int pointIndex = column;
				if (categoryAxis.IsReversed())
				{
					// On a reversed category axis, column k reads point columnCount-1-k; e.g. 5
					// columns map column 0 to point 4, while the slot positions stay put.
					pointIndex = columnCount - 1 - pointIndex;
				}
				DataPoint point = values.GetPoint(pointIndex);
				if (point == null || point.IsEmpty())
				{
					continue;
				}
				double value = valueAxis.ToScale(point.GetValue());
				// e.g. scaled value 50 with baseValue 0 on axis 0..100 and width 400 gives 200
				// pixels; a reversed value axis flips it to -200.
				float length = (float)(value - baseValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetWidth();
				if (valueAxis.IsReversed())
				{
					length = -length;
				}
				// NaN fills the argument that stacked methods use for the end of a piece.
				ProcessSegment(context, point, source, top, barThickness, barOffset, baseLine, length, double.NaN);
				PointF labelPosition = ComputeLabelPosition(source, top, barThickness, barOffset, baseLine, length);
				blocks.Add(new object[] { seriesIndex, pointIndex, labelPosition });
			}
		}
		// Labels are handed over only once all bars have gone through ProcessSegment.
		DrawBlocks(context, source, blocks);
	}

	/// <summary>
	/// Stacked layout, one bar per category made of the pieces of every series; the caller supplies
	/// categoryCount for non-date axes, while the date variant derives its own.
	/// </summary>
	internal static void PlaceSecondPass(LayoutContext context, DataSource source, double baseValue, int categoryCount)
	{
		ChartBuilder series = source.GetSeries();
		Axis2 valueAxis = source.GetValueAxis();
		Axis2 categoryAxis = source.GetCategoryAxis();
		PlotArea plotArea = source.GetPlotArea();
		float baseLine = 0f;
		// The baseline is the pixel x of zero; e.g. left 10, min -20, max 80, width 400 give 90,
		// while a reversed axis uses |max| and gives 10 + 0.8*400 = 330.
		if (source.GetValueAxis().IsReversed())
		{
			baseLine = plotArea.GetLeft() + (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * plotArea.GetWidth();
		}
		else
		{
			baseLine = plotArea.GetLeft() + (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * plotArea.GetWidth();
		}
		// The baseline is computed before this branch so that the date variant receives it.
		if (categoryAxis.GetAxisKind() == AxisKind.Date)
		{
			PlaceThirdPass(context, source, baseLine, baseValue);
			return;
		}
		ArrayList blocks = new ArrayList();
		float categorySpan = plotArea.GetHeight() / categoryCount;
		// Thickness for a single series, since all series share one bar.
		float barThickness = plotArea.GetBarThickness(true, categoryCount, 1);
		float barOffset = plotArea.GetBarOffset();
		float gap = barThickness * source.GetGapWidth() / 100f;
		for (int category = 0; category < categoryCount; category++)
		{
			ArrayList segments = new ArrayList();
			IList visibleSeries = series.GetVisibleSeries();
			for (int s = 0; s < visibleSeries.Count; s++)
			{
				ChartSeries2 current = (ChartSeries2)visibleSeries[s];
				int seriesIndex = current.GetIndex();
				// The row depends only on the category, so all series of a category share it; e.g.
				// span 100, category 2, gap 30 give bottom - 215.
				float top = categorySpan * category + gap / 2f;
				top = plotArea.GetBottom() - top;
				CellRow values = current.GetValues();
				int pointIndex = category;
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				DataPoint point = values.GetPoint(pointIndex);
				if (point == null || point.IsEmpty())
				{
					continue;
				}
				double value = point.GetValue();
				double stackEnd;
				// value may be changed through ref and stackEnd is filled in; a false result drops
				// the point, so it gets no bar and no label.
				if (!BarGeometry.GetStackRange(ref value, out stackEnd, visibleSeries, s, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
				{
					continue;
				}
				// e.g. value 30 and stackEnd 50 on a range of 100 with width 400 give 120 and 200,
				// so left is baseLine + 80; on a reversed axis left is baseLine - 80 and
				// startLength is -120.
				float startLength = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetWidth();
				float endLength = (float)stackEnd / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetWidth();
				float left;
				if (valueAxis.IsReversed())
				{
					left = baseLine - (endLength - startLength);
					startLength = -startLength;
				}
				else
				{
					left = baseLine + (endLength - startLength);
				}
				// Slots 1 to 3 are later unboxed as float and slot 4 as double; storing any other
				// type there makes those casts throw.
				object[] segment = new object[5] { point, top, left, startLength, stackEnd };
				// Pieces are drawn only after the whole category is collected, so the order
				// InsertBlock gives the list, not series order, decides which piece is drawn
				// first.
				InsertBlock(value, segment, segments, valueAxis);
				// Label records follow series order, whatever order InsertBlock gives the
				// segments.
				PointF labelPosition = ComputeCenteredPosition(source, top, barThickness, barOffset, left, startLength);
				blocks.Add(new object[] { seriesIndex, pointIndex, labelPosition });
			}
			for (int k = 0; k < segments.Count; k++)
			{
				object[] segment = (object[])segments[k];
				DataPoint point = (DataPoint)segment[0];
				ProcessSegment(context, point, source, (float)segment[1], barThickness, barOffset, (float)segment[2], (float)segment[3], (double)segment[4]);
			}
			segments.Clear();
		}
		DrawBlocks(context, source, blocks);
	}

	/// <summary>
	/// Stacked layout on a date category axis: slots come from each date's steps past the axis
	/// minimum, and all series share one bar per slot.
	/// </summary>
	private static void PlaceThirdPass(LayoutContext context, DataSource source, float baseLine, double baseValue)
	{
		ChartBuilder series = source.GetSeries();
		Axis2 valueAxis = source.GetValueAxis();
		Axis2 categoryAxis = source.GetCategoryAxis();
		PlotArea plotArea = source.GetPlotArea();
		ArrayList blocks = new ArrayList();
		int maxCategory = (int)categoryAxis.GetMaximum();
		int minCategory = (int)categoryAxis.GetMinimum();
		Cursor cursor = categoryAxis.GetCursor();
		int categoryCount = LayoutMath.CountSteps(cursor, maxCategory, minCategory, source.GetTimeUnit()) + 1;
		float categorySpan = plotArea.GetHeight() / categoryCount;
		float barThickness = plotArea.GetBarThickness(true, categoryCount, 1);
		float barOffset = plotArea.GetBarOffset();
		float gap = barThickness * source.GetGapWidth() / 100f;
		ArrayList columns = ColumnCollector.Collect(source.GetSeries().GetCategoryData(), source.GetTimeUnit());
		int columnCount = columns.Count;
		for (int column = 0; column < columnCount; column++)
		{
			ArrayList segments = new ArrayList();
			int category = int.Parse(columns[column].ToString());
			category = LayoutMath.Normalize(cursor, category, source.GetTimeUnit());
			int step = LayoutMath.CountSteps(cursor, category, (int)categoryAxis.GetMinimum(), source.GetTimeUnit());
			float offset = (float)(categorySpan * step);
			float top = offset + gap / 2f;
			// No thickness is added back because no per-series subtraction follows; every piece
			// uses this top.
			top = plotArea.GetBottom() - top;
			IList visibleSeries = series.GetVisibleSeries();
			for (int s = 0; s < visibleSeries.Count; s++)
			{
				ChartSeries2 current = (ChartSeries2)visibleSeries[s];
				int seriesIndex = current.GetIndex();
				CellRow values = current.GetValues();
				int pointIndex = column;
				if (categoryAxis.IsReversed())
				{
					// Mirroring uses the number of collected columns, not the slot count.
					pointIndex = columnCount - 1 - pointIndex;
				}
				DataPoint point = values.GetPoint(pointIndex);
				if (point == null || point.IsEmpty())
				{
					continue;
				}
				double value = point.GetValue();
				double stackEnd;
				if (!BarGeometry.GetStackRange(ref value, out stackEnd, visibleSeries, s, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
				{
					continue;
				}
				float startLength = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetWidth();
				float endLength = (float)stackEnd / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetWidth();
				float left;
				if (valueAxis.IsReversed())
				{
					left = baseLine - (endLength - startLength);
					startLength = -startLength;
				}
				else
				{
					left = baseLine + (endLength - startLength);
				}
				object[] segment = new object[5] { point, top, left, startLength, stackEnd };
				InsertBlock(value, segment, segments, valueAxis);
				PointF labelPosition = ComputeCenteredPosition(source, top, barThickness, barOffset, left, startLength);
				blocks.Add(new object[] { seriesIndex, pointIndex, labelPosition });
			}
			for (int k = 0; k < segments.Count; k++)
			{
				object[] segment = (object[])segments[k];
				DataPoint point = (DataPoint)segment[0];
				ProcessSegment(context, point, source, (float)segment[1], barThickness, barOffset, (float)segment[2], (float)segment[3], (double)segment[4]);
			}
			segments.Clear();
		}
		DrawBlocks(context, source, blocks);
	}

	/// <summary>
	/// Stacked layout with pieces scaled by the category total times 100; date category axes go to
	/// ArrangeLayout with the computed baseline.
	/// </summary>
	internal static void PlaceRowsDescending(LayoutContext context, DataSource source, double baseValue, int categoryCount)
	{
		ChartBuilder series = source.GetSeries();
		Axis2 valueAxis = source.GetValueAxis();
		Axis2 categoryAxis = source.GetCategoryAxis();
		PlotArea plotArea = source.GetPlotArea();
		float baseLine = 0f;
		if (source.GetValueAxis().IsReversed())
		{
			baseLine = plotArea.GetLeft() + (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * plotArea.GetWidth();
		}
		else
		{
			baseLine = plotArea.GetLeft() + (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * plotArea.GetWidth();
		}
		if (categoryAxis.GetAxisKind() == AxisKind.Date)
		{
			ArrangeLayout(context, source, baseLine, baseValue);
			return;
		}
		ArrayList blocks = new ArrayList();
		float categorySpan = plotArea.GetHeight() / categoryCount;
		float barThickness = plotArea.GetBarThickness(true, categoryCount, 1);
		float barOffset = plotArea.GetBarOffset();
		float gap = barThickness * source.GetGapWidth() / 100f;
		for (int category = 0; category < categoryCount; category++)
		{
			ArrayList segments = new ArrayList();
			IList visibleSeries = series.GetVisibleSeries();
			for (int s = 0; s < visibleSeries.Count; s++)
			{
				ChartSeries2 current = (ChartSeries2)visibleSeries[s];
				int seriesIndex = current.GetIndex();
				float top = categorySpan * category + gap / 2f;
				top = plotArea.GetBottom() - top;
				CellRow values = current.GetValues();
				int pointIndex = category;
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				DataPoint point = values.GetPoint(pointIndex);
				if (point == null || point.IsEmpty())
				{
					continue;
				}
				double total = BarGeometry.GetCategoryTotal(visibleSeries, pointIndex);
				// A zero total skips the point, so the divisions by total below never run with a
				// zero divisor; a category whose total is zero gets no bars or labels.
				if (total == 0d)
				{
					continue;
				}
				double value = point.GetValue();
				double stackEnd;
				// This GetStackRange overload takes the axis and the total instead of the axis
				// limits.
				if (!BarGeometry.GetStackRange(ref value, out stackEnd, visibleSeries, s, pointIndex, valueAxis, total))
				{
					continue;
				}
				// e.g. value 30 with total 120 gives 25, which on an axis 0..100 with width 400 is
				// 100 pixels.
				float startLength = (float)value * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetWidth();
				float endLength = (float)stackEnd * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetWidth();
				float left;
				if (valueAxis.IsReversed())
				{
					left = baseLine - (endLength - startLength);
					startLength = -startLength;
				}
				else
				{
					left = baseLine + (endLength - startLength);
				}
				object[] segment = new object[5] { point, top, left, startLength, stackEnd };
				InsertBlock(value, segment, segments, valueAxis);
				PointF labelPosition = ComputeCenteredPosition(source, top, barThickness, barOffset, left, startLength);
				blocks.Add(new object[] { seriesIndex, pointIndex, labelPosition });
			}
			for (int k = 0; k < segments.Count; k++)
			{
				object[] segment = (object[])segments[k];
				DataPoint point = (DataPoint)segment[0];
				ProcessSegment(context, point, source, (float)segment[1], barThickness, barOffset, (float)segment[2], (float)segment[3], (double)segment[4]);
			}
			segments.Clear();
		}
		DrawBlocks(context, source, blocks);
	}
}
