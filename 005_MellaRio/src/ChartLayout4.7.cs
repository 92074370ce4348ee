/*
 * Computes horizontal percent-stacked bar geometry for each category, paints each category's bars
 * in sorted order, then places data labels. LayoutItems walks every category and every visible
 * series, turning each point's share of the category's absolute total into a start and length
 * across the plot width. For each category it builds a list kept ordered by bar end through
 * InsertSorted, and it records a label anchor for each drawn point. Each category's list is
 * painted once its series are done; after all categories, PlaceLabels sizes and renders the labels
 * at the collected anchors.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout4
{
	/// <summary>
	/// The origin is the x coordinate that each bar's offset is added to, or subtracted from when
	/// the value axis is reversed.
	/// </summary>
	private static void LayoutItems(RenderContext2 context, ChartModel model, float origin, double scale)
	{
		SeriesCollection2 seriesCollection = model.GetSeriesCollection();
		AxisScale valueAxis = model.GetValueAxis();
		AxisScale categoryAxis = model.GetCategoryAxis();
		ArrayList labelPositions = new ArrayList();
		int maximum = (int)categoryAxis.GetMaximum();
		int minimum = (int)categoryAxis.GetMinimum();
		AxisScale2 baseUnit = categoryAxis.GetBaseUnit();
		// The axis span is counted in base units, plus one so both ends get a slot; a difference
		// of 4 gives 5 categories.
		int categoryCount = LabelLayout2.DateDifference(baseUnit, maximum, minimum, model.IsDate1904()) + 1;
		// Each category gets an equal slice of the plot height; for example, a height of 200 over
		// 5 categories gives 40 each.
		float categorySize = model.GetPlotArea().GetHeight() / categoryCount;
		float barWidth = model.GetPlotArea().GetBandWidth(true, categoryCount, 1);
		float depth = model.GetPlotArea().GetDepth();
		float barOffset = barWidth * model.GetBarWidthPercent() / 100f;
		ArrayList categories = AxisLabelLayout.CollectDescendants(model.GetSeriesCollection().GetCategories(), model.IsDate1904());
		int count = categories.Count;
		for (int categoryIndex = 0; categoryIndex < count; categoryIndex++)
		{
			ArrayList stack = new ArrayList();
			int category = int.Parse(categories[categoryIndex].ToString());
			// The category is snapped to the start of its period, so steps counts whole base units
			// from the axis minimum.
			category = LabelLayout2.ResolveDatePeriodStart(baseUnit, category, model.IsDate1904());
			int steps = LabelLayout2.DateDifference(baseUnit, category, (int)categoryAxis.GetMinimum(), model.IsDate1904());
			float distance = categorySize * steps;
			// The position is measured up from the plot bottom: with 2 steps, size 40 and a bar
			// offset of 20, it lands 90 above the bottom.
			float position = distance + barOffset / 2f;
			position = model.GetPlotArea().GetBottom() - position;
			IList visibleSeries = seriesCollection.GetVisibleSeries();
			for (int seriesIndex = 0; seriesIndex < visibleSeries.Count; seriesIndex++)
			{
				DataSeries series = (DataSeries)visibleSeries[seriesIndex];
				int index = series.GetIndex();
				DataPointCollection points = series.GetPoints();
				int pointIndex = categoryIndex;
				if (categoryAxis.IsReversed())
				{
					// On a reversed category axis, slot categoryIndex reads its point from the
					// opposite end of the collection.
					pointIndex = count - 1 - pointIndex;
				}
				DataPoint2 point = points.GetPoint(pointIndex);
				if (point == null || point.IsBlank())
				{
					continue;
				}
				double total = ShapeGeometry2.SumAbsoluteValues(visibleSeries, pointIndex);
				// A zero total would divide by zero in the length formulas below, so the point is
				// skipped.
				if (total == 0.0)
				{
					continue;
				}
				double value = point.GetValue();
				double cumulative = value;
				// This may rewrite value and sets cumulative; a false result skips the point
				// entirely.
				if (!ShapeGeometry2.DistributeByPercent(ref value, out cumulative, visibleSeries, seriesIndex, pointIndex, valueAxis, total))
				{
					continue;
				}
				// For example, a value of 25 of a total of 100, with an axis range of 100 and a
				// width of 400, gives a length of 100; a cumulative of 75 gives an end of 300, so
				// the bar starts at origin+200.
				float length = (float)value * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetWidth();
				float end = (float)cumulative * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetWidth();
				float start;
				if (valueAxis.IsReversed())
				{
					// When reversed, the bar is mirrored to the left of the origin, and its length
					// becomes negative.
					start = origin - (end - length);
					length = -length;
				}
				else
				{
					start = origin + (end - length);
				}
				object[] entry = new object[] { point, position, start, length, cumulative };
				// The list order decides the paint order of this category's bars below.
				InsertSorted(value, entry, stack, valueAxis);
				PointF anchor = ComputeAnchorPoint(model, position, barWidth, depth, start, length);
				// Anchors from all categories are gathered here and rendered only after every bar
				// has been painted.
				labelPositions.Add(new object[] { index, pointIndex, anchor });
			}
			for (int stackIndex = 0; stackIndex < stack.Count; stackIndex++)
			{
				object[] entry = (object[])stack[stackIndex];
				DataPoint2 stackedPoint = (DataPoint2)entry[0];
				PaintBevelStates(context, stackedPoint, model, (float)entry[1], barWidth, depth, (float)entry[2], (float)entry[3], (double)entry[4]);
			}
			stack.Clear();
		}
		PlaceLabels(context, model, labelPositions);
	}

	/// <summary>
	/// Entries are kept ascending by far end (start+length). When ends are equal, the sign of
	/// value, flipped by a reversed axis, decides whether the new entry goes before or after the
	/// existing one.
	/// </summary>
	private static void InsertSorted(double value, object[] entry, ArrayList entries, AxisScale valueAxis)
	{
		valueAxis.Update();
		float key = (float)entry[2] + (float)entry[3];
		if (entries.Count == 0)
		{
			entries.Add(entry);
			return;
		}
		for (int index = 0; index < entries.Count; index++)
		{
			object[] current = (object[])entries[index];
			float currentKey = (float)current[2] + (float)current[3];
			if (key < currentKey)
			{
				entries.Insert(index, entry);
				return;
			}
			if (key == currentKey)
			{
				bool insertBefore = valueAxis.IsReversed() ? value > 0.0 : value < 0.0;
				entries.Insert(insertBefore ? index : index + 1, entry);
				return;
			}
			// If no entry has a larger or equal end, the new entry is appended last.
			if (index == entries.Count - 1)
			{
				entries.Add(entry);
				return;
			}
		}
	}

	/// <summary>
	/// The arc side is chosen from two things: whether the bar end lies left or right of the plot
	/// centre, and whether the bar runs backwards. The sweep is twice the distance from the centre.
	/// </summary>
	private static PointF ComputeLabelOffset(ChartModel model, float x, float height, float depth, float start, float length)
	{
		float end = start + length;
		float center = model.GetPlotArea().GetCenterX();
		float sweepAngle;
		int side;
		if (end <= center)
		{
			sweepAngle = 2f * (center - end);
			side = start > end ? 0 : 3;
		}
		else
		{
			sweepAngle = 2f * (end - center);
			side = start > end ? 1 : 2;
		}
		PointF pointF = ChartLayout.GetArcPoint(model, x, sweepAngle, depth, side);
		PointF pointF2 = ChartLayout.GetArcPoint(model, x, 1f, depth, 0);
		// The vertical lift is the depth times the sine of the elevation, converted from degrees.
		float lift = depth * (float)Math.Sin(model.GetElevation() * 3.1415926535897931 / 180.0);
		return new PointF(pointF.X, pointF2.Y - (height + lift) / 2f);
	}

	/// <summary>
	/// The anchor is at the bar's midpoint; side 0 is used at or left of the plot centre and side 1
	/// to the right of it.
	/// </summary>
	private static PointF ComputeAnchorPoint(ChartModel model, float position, float barWidth, float depth, float start, float length)
	{
		start += length / 2f;
		float center = model.GetPlotArea().GetCenterX();
		float sweepAngle;
		if (start <= center)
		{
			sweepAngle = 2f * (center - start);
			return ChartLayout.GetArcPoint(model, position - barWidth / 2f, sweepAngle, depth, 0);
		}
		sweepAngle = 2f * (start - center);
		return ChartLayout.GetArcPoint(model, position - barWidth / 2f, sweepAngle, depth, 1);
	}

	private static void PlaceLabels(RenderContext2 context, ChartModel model, ArrayList labelPositions)
	{
		SeriesCollection2 seriesCollection = model.GetSeriesCollection();
		for (int i = 0; i < labelPositions.Count; i++)
		{
			object[] array = (object[])labelPositions[i];
			int seriesIndex = (int)array[0];
			int pointIndex = (int)array[1];
			PointF anchor = (PointF)array[2];
			SliceLabel dataLabel = seriesCollection.GetSeries(seriesIndex).GetPoints().GetPoint(pointIndex).GetDataLabel();
			SizeF sizeF = CellRenderer3.MeasureText(context, model.GetCategoryAxis(), seriesCollection, seriesIndex, pointIndex, (int)model.GetPlotArea().GetWidth());
			float offsetX = -sizeF.Width / 2f;
			TokenKind chartType = model.GetChartType();
			// For these clustered types, the label's left edge sits on the anchor; other types
			// centre the label horizontally.
			if (chartType == TokenKind.BarClustered3D || chartType == TokenKind.CylinderBarClustered || chartType == TokenKind.ConeBarClustered || chartType == TokenKind.PyramidBarClustered)
			{
				offsetX = 0f;
			}
			dataLabel.GetLayout().Bounds = new Rectangle((int)(anchor.X + offsetX), (int)(anchor.Y - sizeF.Height / 2f), (int)sizeF.Width, (int)sizeF.Height);
			// The bounds are synchronised before rendering, because rendering reads BoundsF.
			dataLabel.GetLayout().SyncBounds();
			CellRenderer3.RenderCell(context, model.GetCategoryAxis(), seriesCollection, seriesIndex, pointIndex, dataLabel.GetLayout().BoundsF);
		}
	}
}
