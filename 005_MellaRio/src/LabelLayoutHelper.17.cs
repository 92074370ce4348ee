/*
 * Lays out the 3D segments and data labels of a category chart, and provides helpers that order
 * items and find projected anchor points. LayoutBranch turns each visible point's category date
 * and value into a left edge, a bar width and a height, and gets the projected points from
 * ComputeEndpoints. For each series it then draws the segments with RenderPathSequence and places
 * the labels with ArrangeItems. Labels travel as object arrays holding a series index, a point
 * index and an anchor point, which ArrangeItems reads back to size and center each label's frame.
 * InsertSorted keeps a list ordered by a rounded key, and FindOffset and ComputeOffset choose a
 * shift and a projection corner from the rotation's 45-degree sector.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct LabelLayoutHelper
{
    /// <summary>
    /// The rotation picks both the series order and the category order; a rotation outside 0 to 359
    /// matches neither branch, so nothing is drawn. Heights are measured from baseValue, and depth
    /// is passed through to ComputeEndpoints.
    /// </summary>
    private static void LayoutBranch(RenderContext context, ChartModel chart, float depth, double baseValue)
	{
		SeriesCollection seriesCollection = chart.GetSeries();
		ValueAxis valueAxis = chart.GetValueAxis();
		ValueAxis categoryAxis = chart.GetCategoryAxis();
		ValueAxis seriesAxis = chart.GetSeriesAxis();
		float depthPercent = chart.GetDepthPercent() / 100f;
		float gapWidth = chart.GetGapWidth() / 100f;
		ArrayList labels = new ArrayList();
		AxisScale scale = categoryAxis.GetScale();
		// The category axis bounds are truncated to int because DashPainter treats them as date
		// serials.
		int minimum = (int)categoryAxis.GetMinimum();
		int maximum = (int)categoryAxis.GetMaximum();
		// In between-categories mode both ends count as slots and each point is centered in its
		// slot. Otherwise the difference itself is the slot count, forced to at least 1 so the
		// width division cannot divide by zero. For example, a difference of 4 gives 5 slots
		// between categories and 4 otherwise.
		bool betweenCategories = categoryAxis.IsHidden() || chart.IsBetweenCategories();
		int categoryCount;
		if (betweenCategories)
		{
			categoryCount = DashPainter.CalculateDateDifference(scale, maximum, minimum, chart.IsDate1904()) + 1;
		}
		else
		{
			categoryCount = DashPainter.CalculateDateDifference(scale, maximum, minimum, chart.IsDate1904());
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}
		float categoryWidth = chart.GetPlotArea().GetWidth() / categoryCount;
		// Example: a plot width of 500 over 5 slots gives 100 per slot, and a depth percent of 100
		// with a gap width of 150 gives 100 * 1 / 2.5 = 40 for barWidth.
		float barWidth = categoryWidth * depthPercent / (1f + gapWidth);
		ArrayList segments = new ArrayList();
		IList seriesList = seriesCollection.GetOrderedSeries();
		ArrayList categories = LayoutEngine2.FlattenItems((IList)seriesCollection.GetCategoryValues(), chart.IsDate1904());
		int categoryTotal = categories.Count;
		int rotation = chart.GetRotation();
		// This branch walks the series last to first for 0 to 89 degrees and first to last for 180
		// to 269, and a reversed series axis flips that order again; 180 to 269 also walks the
		// categories backwards.
		if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
		{
			for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
			{
				int seriesIndex = seriesList.Count - 1 - seriesStep;
				if (rotation >= 180 && rotation < 270)
				{
					seriesIndex = seriesList.Count - 1 - seriesIndex;
				}
				if (seriesAxis.IsReversed())
				{
					seriesIndex = seriesList.Count - 1 - seriesIndex;
				}
				DataSeries series = (DataSeries)seriesList[seriesIndex];
				int seriesNumber = series.GetIndex();
				NodeList points = series.GetPoints();
				for (int categoryStep = 0; categoryStep < categoryTotal; categoryStep++)
				{
					int categoryIndex = categoryStep;
					if (rotation >= 180 && rotation < 270)
					{
						categoryIndex = categoryTotal - 1 - categoryIndex;
					}
					// int.Parse throws if a flattened category value is not an integer string.
					int period = int.Parse(categories[categoryAxis.IsReversed() ? categoryTotal - 1 - categoryIndex : categoryIndex].ToString());
					period = DashPainter.GetPeriodStart(scale, period, chart.IsDate1904());
					int offset = DashPainter.CalculateDateDifference(scale, period, minimum, chart.IsDate1904());
					if (categoryAxis.IsReversed())
					{
						// Example: with 5 slots between categories, an offset of 1 becomes 5 - 1 -
						// 1 = 3; without between-categories, the full count is used instead.
						offset = (betweenCategories ? categoryCount - 1 : categoryCount) - offset;
					}
					float left = chart.GetPlotArea().GetLeft() + categoryWidth * offset;
					if (betweenCategories)
					{
						left += categoryWidth / 2f;
					}
					int pointIndex = categoryIndex;
					if (categoryAxis.IsReversed())
					{
						// The point index is mirrored only for a reversed category axis, and the
						// slot above follows that point's date, mirrored. The walk order stays
						// tied to rotation, and the label keeps this mirrored index so it matches
						// the point that was drawn.
						pointIndex = categoryTotal - 1 - categoryIndex;
					}
					DataPoint3 point = points.GetItem(pointIndex);
					// The null placeholder keeps the segment list aligned with category positions,
					// while no label is queued for the missing point.
					if (point == null || point.IsHidden())
					{
						segments.Add(null);
						continue;
					}
					double value = valueAxis.TransformValue(point.GetValue());
					// The height is the distance from baseValue to the transformed value, as a
					// share of the axis range, times the plot height. For example, base 0, value
					// 50, an axis from 0 to 100 and a plot height of 200 give -100. An axis whose
					// maximum equals its minimum yields an infinite or NaN height rather than an
					// exception.
					float height = (float)(baseValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
					if (valueAxis.IsReversed())
					{
						height = -height;
					}
					object[] segment = new object[2];
					segment[0] = point;
					// The returned PointF array becomes the segment's second element, and one of
					// its corners anchors the label.
					segment[1] = ComputeEndpoints(context, chart, depth, height, left, barWidth, seriesNumber + 1, seriesList.Count);
					segments.Add(segment);
					// Corner 1 of the endpoints is used from 90 to 269 degrees, and corner 0
					// otherwise.
					int corner = 0;
					if (rotation >= 90 && rotation < 270)
					{
						corner = 1;
					}
					object[] label = new object[3];
					// This is the series' own GetIndex value, which ArrangeItems uses to look the
					// series up again in the collection.
					label[0] = seriesNumber;
					label[1] = pointIndex;
					label[2] = ((PointF[])segment[1])[corner];
					labels.Add(label);
				}
				// Segments and labels are flushed after each series, so a series' segments are
				// drawn and its labels placed before the next series starts.
				RenderPathSequence(context, chart, (IList)segments);
				segments.Clear();
				ArrangeItems(context, chart, labels);
				labels.Clear();
			}
		}
		else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
		{
			// Mirror branch: series go first to last for 90 to 179 degrees and last to first for
			// 270 to 359, again flipped by a reversed series axis; 270 to 359 also walks the
			// categories backwards.
			for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
			{
				int seriesIndex = seriesStep;
				if (rotation >= 270 && rotation < 360)
				{
					seriesIndex = seriesList.Count - 1 - seriesIndex;
				}
				if (seriesAxis.IsReversed())
				{
					seriesIndex = seriesList.Count - 1 - seriesIndex;
				}
				DataSeries series = (DataSeries)seriesList[seriesIndex];
				int seriesNumber = series.GetIndex();
				NodeList points = series.GetPoints();
				for (int categoryStep = 0; categoryStep < categoryTotal; categoryStep++)
				{
					int categoryIndex = categoryStep;
					if (rotation >= 270 && rotation < 360)
					{
						categoryIndex = categoryTotal - 1 - categoryIndex;
					}
					int period = int.Parse(categories[categoryAxis.IsReversed() ? categoryTotal - 1 - categoryIndex : categoryIndex].ToString());
					period = DashPainter.GetPeriodStart(scale, period, chart.IsDate1904());
					int offset = DashPainter.CalculateDateDifference(scale, period, minimum, chart.IsDate1904());
					if (categoryAxis.IsReversed())
					{
						offset = (betweenCategories ? categoryCount - 1 : categoryCount) - offset;
					}
					float left = chart.GetPlotArea().GetLeft() + categoryWidth * offset;
					if (betweenCategories)
					{
						left += categoryWidth / 2f;
					}
					int pointIndex = categoryIndex;
					if (categoryAxis.IsReversed())
					{
						pointIndex = categoryTotal - 1 - categoryIndex;
					}
					DataPoint3 point = points.GetItem(pointIndex);
					if (point == null || point.IsHidden())
					{
						segments.Add(null);
						continue;
					}
					double value = valueAxis.TransformValue(point.GetValue());
					float height = (float)(baseValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
					if (valueAxis.IsReversed())
					{
						height = -height;
					}
					object[] segment = new object[2];
					segment[0] = point;
					segment[1] = ComputeEndpoints(context, chart, depth, height, left, barWidth, seriesNumber + 1, seriesList.Count);
					segments.Add(segment);
					int corner = 0;
					if (rotation >= 90 && rotation < 270)
					{
						corner = 1;
					}
					object[] label = new object[3];
					label[0] = seriesNumber;
					label[1] = pointIndex;
					label[2] = ((PointF[])segment[1])[corner];
					labels.Add(label);
				}
				RenderPathSequence(context, chart, (IList)segments);
				segments.Clear();
				ArrangeItems(context, chart, labels);
				labels.Clear();
			}
		}
    }

	private static void InsertSorted(double direction, object[] item, ArrayList items, ValueAxis axis)
	{
		ChartModel chart = axis.GetChart();
		// The key adds positions 2 and 3, adds 0.5 and truncates toward zero, so 10.3 + 4.4 gives
		// 15. Those positions must hold boxed floats, or the unboxing cast throws.
		int key = (int)((float)item[2] + (float)item[3] + 0.5);
		if (items.Count == 0)
		{
			items.Add(item);
			return;
		}
		for (int i = 0; i < items.Count; i++)
		{
			object[] current = (object[])items[i];
			int currentKey = (int)((float)current[2] + (float)current[3] + 0.5);
			// With an elevation of 0 or above, the list is kept in descending key order, and a key
			// smaller than every entry is appended at the end.
			if (chart.GetElevation() >= 0)
			{
				if (key > currentKey)
				{
					items.Insert(i, item);
					return;
				}
				if (key != currentKey)
				{
					if (i == items.Count - 1)
					{
						items.Add(item);
						return;
					}
					continue;
				}
				// On a tie the new item goes just before or just after the first equal entry:
				// before when direction is negative on a normal axis or positive on a reversed
				// one, and after otherwise.
				if (axis.IsReversed())
				{
					if (direction > 0.0)
					{
						items.Insert(i, item);
					}
					else
					{
						items.Insert(i + 1, item);
					}
				}
				else if (direction < 0.0)
				{
					items.Insert(i, item);
				}
				else
				{
					items.Insert(i + 1, item);
				}
				return;
			}
			// Below zero elevation the order is ascending, and the tie rule inverts the sign of
			// direction.
			if (key < currentKey)
			{
				items.Insert(i, item);
				return;
			}
			if (key != currentKey)
			{
				if (i == items.Count - 1)
				{
					items.Add(item);
					return;
				}
				continue;
			}
			if (axis.IsReversed())
			{
				if (direction < 0.0)
				{
					items.Insert(i, item);
				}
				else
				{
					items.Insert(i + 1, item);
				}
			}
			else if (direction > 0.0)
			{
				items.Insert(i, item);
			}
			else
			{
				items.Insert(i + 1, item);
			}
			return;
		}
	}

    private static PointF FindOffset(ChartModel chart, float x, float width, float y, float height)
	{
		// The sector is the rotation's 45-degree band: 0 to 7 for 0 to 359, and 8 for 360. Sectors
		// 1, 2, 5 and 6 shift by the full width or by zero and halve the height, and the listed
		// others shift by half the width. Any other sector keeps a zero shift.
		int sector = chart.GetRotation() / 45;
		float shift = 0f;
		switch (sector)
		{
		case 0:
		case 8:
			shift = width / 2f;
			break;
		case 1:
		case 2:
			shift = width;
			height /= 2f;
			break;
		case 3:
		case 4:
		case 7:
			shift = width / 2f;
			break;
		case 5:
		case 6:
			shift = 0f;
			height /= 2f;
			break;
		}
		// The distance to the plot center is doubled, and the side of the center picks corner 0 or
		// 1, with depth 0. For example, with center 300, x 250 and width 40 in sector 0, x becomes
		// 270, giving distance 60 and corner 0.
		float center = chart.GetPlotArea().GetCenterX();
		x += shift;
		if (x <= center)
		{
			float distance = 2f * (center - x);
			return GetCornerPoint(chart, y + height, distance, 0f, 0);
		}
		float farDistance = 2f * (x - center);
		return GetCornerPoint(chart, y + height, farDistance, 0f, 1);
	}

	internal static PointF ComputeOffset(ChartModel chart, float x, float width, float depth, float y, float height)
	{
		// Unlike FindOffset, sector 7 goes with 0 and 8, sectors 1, 2, 5 and 6 drop the depth
		// instead of halving the height, and sectors 3 and 4 use far corners 3 and 2 in place of 0
		// and 1. y is always moved by half the height.
		int sector = chart.GetRotation() / 45;
		float shift = 0f;
		bool useFarCorner = false;
		switch (sector)
		{
		case 0:
		case 7:
		case 8:
			shift = width / 2f;
			break;
		case 1:
		case 2:
			shift = width;
			depth = 0f;
			break;
		case 3:
		case 4:
			shift = width / 2f;
			useFarCorner = true;
			break;
		case 5:
		case 6:
			shift = 0f;
			depth = 0f;
			break;
		}
		float center = chart.GetPlotArea().GetCenterX();
		x += shift;
		float distance;
		int corner;
		if (x <= center)
		{
			distance = 2f * (center - x);
			corner = useFarCorner ? 3 : 0;
		}
		else
		{
			distance = 2f * (x - center);
			corner = useFarCorner ? 2 : 1;
		}
		return GetCornerPoint(chart, y + height / 2f, distance, depth, corner);
	}

    /// <summary>
    /// Each item is the series index, point index and anchor triple built in LayoutBranch.
    /// </summary>
    internal static void ArrangeItems(RenderContext context, ChartModel chart, ArrayList items)
	{
		SeriesCollection seriesCollection = chart.GetSeries();
		for (int i = 0; i < items.Count; i++)
		{
			object[] item = (object[])items[i];
			int seriesIndex = (int)item[0];
			int pointIndex = (int)item[1];
			PointF anchor = (PointF)item[2];
			SliceLabel label = seriesCollection.GetItem(seriesIndex).GetPoints().GetItem(pointIndex).GetLabel();
			// The label is first measured against the plot width, and the frame is centered on the
			// anchor: a 60 by 20 label at (200, 100) starts at (170, 90).
			SizeF size = TextFormatter.MeasureLabel(context, chart.GetCategoryAxis(), seriesCollection, seriesIndex, pointIndex, (int)chart.GetPlotArea().GetWidth());
			float x = anchor.X - size.Width / 2f;
			float y = anchor.Y - size.Height / 2f;
			label.GetFrame().Bounds = new Rectangle(MathUtil.ToCoordinate(x), MathUtil.ToCoordinate(y), MathUtil.ToExtent(size.Width), MathUtil.ToExtent(size.Height));
			label.GetFrame().UpdateLayout();
			// After the frame lays out, the label is measured again using the frame's own text
			// width.
			TextFormatter.MeasureLabel(context, chart.GetCategoryAxis(), seriesCollection, seriesIndex, pointIndex, label.GetFrame().TextWidth);
		}
	}
}
