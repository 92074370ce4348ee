/*
 * Lays out and draws data labels for a rotated 3D chart. LayoutLabels visits each series and
 * category in an order set by the chart's rotation and by axis reversal. For each point it finds a
 * horizontal position and a value offset, stores the point's outline and a label anchor, then
 * draws the outlines and places the labels after every series. InsertEntry keeps entries sorted by
 * a rounded key. ComputeAnchor and ComputeAnchorOffset turn a rotation octant and the distance
 * from the plot's centre into a corner point. ApplyPlacements centres each measured label on its
 * anchor and renders it.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutEngine
{
	private static void LayoutLabels(RenderContext3 context, ChartModel2 chart, float depthOffset, double baseValue)
	{
		ChartBuilder seriesCollection = chart.GetSeriesCollection();
		ValueAxis valueAxis = chart.GetValueAxis();
		ValueAxis categoryAxis = chart.GetCategoryAxis();
		ValueAxis seriesAxis = chart.GetSeriesAxis();
		float depthRatio = chart.GetDepthPercent() / 100f;
		float gapRatio = chart.GetGapWidth() / 100f;
		ArrayList placements = new ArrayList();
		PairedIndex baseUnit = categoryAxis.GetBaseUnit();
		int minimum = (int)categoryAxis.GetMinimum();
		int maximum = (int)categoryAxis.GetMaximum();
		// With crossBetween the span is counted inclusively, so a difference of 4 gives 5 slots.
		// Otherwise it is floored at 1 so the division below never divides by zero.
		bool crossBetween = categoryAxis.IsCrossBetween() || chart.IsCrossBetween();
		int categoryCount;
		if (crossBetween)
		{
			categoryCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, maximum, minimum, chart.Is1904DateSystem()) + 1;
		}
		else
		{
			categoryCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, maximum, minimum, chart.Is1904DateSystem());
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}
		float categoryWidth = chart.GetPlotArea().GetWidth() / categoryCount;
		// Example: a plot width of 500 over 5 slots gives 100; with depth 100 and gap 150, the bar
		// width is 100 * 1 / 2.5 = 40.
		float barWidth = categoryWidth * depthRatio / (1f + gapRatio);
		ArrayList paths = new ArrayList();
		IList seriesList = seriesCollection.GetOrderedSeries();
		ArrayList categories = ChartLayoutHelper.BuildNestedList((IList)chart.GetSeriesCollection().GetCategories(), chart.Is1904DateSystem());
		int categoryTotal = categories.Count;
		int rotation = chart.GetRotation();
		// A rotation outside [0, 360) lays out nothing.
		if (rotation < 0 || rotation >= 360)
		{
			return;
		}
		// Below 90 or from 270 up, series are visited last to first; from 180 up, categories are
		// reversed. cornerIndex chooses which outline point anchors the label.
		bool reverseSeries = rotation < 90 || rotation >= 270;
		bool reverseCategories = rotation >= 180;
		int cornerIndex = (rotation < 90 || rotation >= 270) ? 0 : 1;
		for (int order = 0; order < seriesList.Count; order++)
		{
			int seriesPosition = reverseSeries ? seriesList.Count - 1 - order : order;
			// A reversed series axis flips the order again, so with both reversals series run
			// first to last.
			if (seriesAxis.IsReversed())
			{
				seriesPosition = seriesList.Count - 1 - seriesPosition;
			}
			ChartSeries2 series = (ChartSeries2)seriesList[seriesPosition];
			int seriesIndex = series.GetIndex();
			PointCollection points = series.GetPoints();
			for (int step = 0; step < categoryTotal; step++)
			{
				int categoryPosition = reverseCategories ? categoryTotal - 1 - step : step;
				int category = int.Parse(categories[categoryPosition].ToString());
				category = ChartLabelLayout3.TruncateDateToUnit(baseUnit, category, chart.Is1904DateSystem());
				int units = ChartLabelLayout3.CalculateDateDifference(baseUnit, category, (int)categoryAxis.GetMinimum(), chart.Is1904DateSystem());
				float position = chart.GetPlotArea().GetLeft() + categoryWidth * units;
				if (crossBetween)
				{
					// Shifts the position to the middle of its slot rather than its left edge.
					position += categoryWidth / 2f;
				}
				// The data point index follows only the category axis reversal, not the visiting
				// order.
				int pointIndex = categoryAxis.IsReversed() ? categoryTotal - 1 - categoryPosition : categoryPosition;
				DataPoint2 point = points.GetPoint(pointIndex);
				if (point == null || point.IsEmpty())
				{
					// A null entry keeps the paths list aligned with category steps; no label
					// placement is made for this point.
					paths.Add(null);
					continue;
				}
				double value = valueAxis.ToAxisValue(point.GetValue());
				// The offset is the value's share of the axis range in plot height, e.g. base 0,
				// value 25, range 0–100, height 200 gives -50.
				float valueOffset = (float)(baseValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
				if (valueAxis.IsReversed())
				{
					valueOffset = -valueOffset;
				}
				object[] path = new object[2];
				path[0] = point;
				path[1] = GetArcPoints(context, chart, depthOffset, valueOffset, position, barWidth, seriesIndex + 1, seriesList.Count);
				paths.Add(path);
				object[] placement = new object[3];
				placement[0] = seriesIndex;
				placement[1] = pointIndex;
				placement[2] = ((PointF[])path[1])[cornerIndex];
				placements.Add(placement);
			}
			// Drawing and placement run once per series, so both lists are cleared before the next
			// series.
			DrawStoredPaths(context, chart, (IList)paths);
			paths.Clear();
			ApplyPlacements(context, chart, placements);
			placements.Clear();
		}
	}

	private static void InsertEntry(double value, object[] entry, ArrayList entries, ValueAxis axis)
	{
		ChartModel2 chart = axis.GetChart();
		// The key is the sum of fields 2 and 3, rounded by adding 0.5 before truncation (nearest
		// for non-negative sums).
		int key = (int)((float)entry[2] + (float)entry[3] + 0.5);
		if (entries.Count == 0)
		{
			entries.Add(entry);
			return;
		}
		bool belowView = chart.GetElevation() < 0;
		for (int index = 0; index < entries.Count; index++)
		{
			object[] current = (object[])entries[index];
			int currentKey = (int)((float)current[2] + (float)current[3] + 0.5);
			// A negative elevation puts smaller keys first; otherwise larger keys go first.
			bool before = belowView ? key < currentKey : key > currentKey;
			if (before)
			{
				entries.Insert(index, entry);
				return;
			}
			if (key == currentKey)
			{
				// On equal keys, the sign of value decides before or after, and the test flips
				// when axis reversal differs from belowView.
				bool first = (axis.IsReversed() != belowView) ? value > 0.0 : value < 0.0;
				entries.Insert(first ? index : index + 1, entry);
				return;
			}
			// No earlier slot matched, so the entry goes at the end.
			if (index == entries.Count - 1)
			{
				entries.Add(entry);
				return;
			}
		}
	}

	private static PointF ComputeAnchor(ChartModel2 chart, float x, float width, float y, float height)
	{
		float offset = 0f;
		// Integer division gives octants 0–7, and 8 only for a rotation of exactly 360.
		switch (chart.GetRotation() / 45)
		{
		case 0:
		case 3:
		case 4:
		case 7:
		case 8:
			offset = width / 2f;
			break;
		case 1:
		case 2:
			offset = width;
			// Side octants anchor at the right edge (1–2) or left edge (5–6) and halve the height.
			height /= 2f;
			break;
		case 5:
		case 6:
			offset = 0f;
			height /= 2f;
			break;
		}
		float center = chart.GetPlotArea().GetCenterX();
		x += offset;
		float distance;
		// Distance is twice the horizontal gap to the centre; corner 0 is used at or left of
		// centre, 1 to the right.
		if (x <= center)
		{
			distance = 2f * (center - x);
			return GetCornerPoint(chart, y + height, distance, 0f, 0);
		}
		distance = 2f * (x - center);
		return GetCornerPoint(chart, y + height, distance, 0f, 1);
	}

	internal static PointF ComputeAnchorOffset(ChartModel2 chart, float x, float width, float depth, float y, float height)
	{
		float offset = 0f;
		bool sideView = false;
		switch (chart.GetRotation() / 45)
		{
		case 0:
		case 7:
		case 8:
			offset = width / 2f;
			break;
		case 1:
		case 2:
			offset = width;
			depth = 0f;
			break;
		case 3:
		case 4:
			offset = width / 2f;
			// Octants 3 and 4 pick corners 3 and 2 instead of 0 and 1; octants 1, 2, 5 and 6 drop
			// the depth.
			sideView = true;
			break;
		case 5:
		case 6:
			offset = 0f;
			depth = 0f;
			break;
		}
		float center = chart.GetPlotArea().GetCenterX();
		x += offset;
		float distance;
		int corner;
		if (x <= center)
		{
			distance = 2f * (center - x);
			corner = sideView ? 3 : 0;
		}
		else
		{
			distance = 2f * (x - center);
			corner = sideView ? 2 : 1;
		}
		return GetCornerPoint(chart, y + height / 2f, distance, depth, corner);
	}

	internal static void ApplyPlacements(RenderContext3 context, ChartModel2 chart, ArrayList placements)
	{
		ChartBuilder seriesCollection = chart.GetSeriesCollection();
		for (int index = 0; index < placements.Count; index++)
		{
			object[] placement = (object[])placements[index];
			int seriesIndex = (int)placement[0];
			int pointIndex = (int)placement[1];
			PointF anchor = (PointF)placement[2];
			BoundsHolder label = seriesCollection.GetSeries(seriesIndex).GetPoints().GetPoint(pointIndex).GetDataLabel();
			SizeF size = TableCellPainter.MeasureCell(context, chart.GetCategoryAxis(), seriesCollection, seriesIndex, pointIndex, (int)chart.GetPlotArea().GetWidth());
			// Top-left is floored and the size ceiled, so the integer rectangle covers the
			// measured label.
			float left = anchor.X - size.Width / 2f;
			float top = anchor.Y - size.Height / 2f;
			label.GetLayout().Bounds = new Rectangle(MathUtil.FloorToInt(left), MathUtil.FloorToInt(top), MathUtil.CeilingToInt(size.Width), MathUtil.CeilingToInt(size.Height));
			// Bounds are updated before TextBounds is read for rendering.
			label.GetLayout().UpdateBounds();
			TableCellPainter.RenderCell(context, chart.GetCategoryAxis(), seriesCollection, seriesIndex, pointIndex, label.GetLayout().TextBounds);
		}
	}
}
