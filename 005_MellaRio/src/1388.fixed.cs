/*
 * Computes the bar rectangles for one series inside a plotting area, draws them, and returns one
 * record per bar that stays visible. LayoutSeries first picks the primary or secondary axis pair.
 * If the category axis is horizontal, it hands the whole job to ComputeCellLayout. Otherwise it
 * splits the width into slots and offsets each bar by the series' index within its bar group,
 * using overlap and gap ratios. For each point it may pass an anchor and minus/plus heights to the
 * series' painter, clips the bar to bounds, draws it through DrawCellBox when its height is
 * non-zero, and appends a five-element entry.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayoutHelper
{
	internal static System.Collections.ArrayList LayoutSeries(
		RenderContext context,
		DataSeries series,
		Rectangle bounds,
		float baseY,
		double crossValue,
		int defaultPointCount)
	{
		ArrayList result = new ArrayList();
		ChartModel chart = series.mmt();
		SeriesCollection collection = chart.agbb();
		AxisKind axisKind = series.mnm();
		ValueAxis categoryAxis;
		ValueAxis valueAxis;
		int categoryCount;
		if (axisKind == AxisKind.Primary)
		{
			categoryAxis = chart.agaw();
			valueAxis = chart.agbd();
			categoryCount = collection.aqqj(AxisKind.Primary);
		}
		else
		{
			categoryAxis = chart.agax();
			valueAxis = chart.agbe();
			categoryCount = collection.aqqj(AxisKind.Secondary);
		}
		// Nothing below runs in this case; the result comes entirely from ComputeCellLayout.
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.Horizontal)
			return ComputeCellLayout(context, series, bounds, baseY, crossValue);
		double axisMax;
		// The same flag converts max, min and crossValue through MathUtil.awzv, so all three share
		// one scale before heights are computed.
		if (valueAxis.__n3fdba35f04dc8c462986c992())
			axisMax = MathUtil.awzv(valueAxis.__nb17ef6d19c7a5b1ee83b907c());
		else
			axisMax = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		double axisMin;
		if (valueAxis.__n3fdba35f04dc8c462986c992())
			axisMin = MathUtil.awzv(valueAxis.__nf5ca38f748a1d6eaf726b8a4());
		else
			axisMin = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		if (valueAxis.__n3fdba35f04dc8c462986c992())
			crossValue = MathUtil.awzv(crossValue);
		// With no group series there is no overlap and the gap is 1.5 bar widths; stored
		// percentages are divided by 100.
		float overlapRatio = 0f;
		float gapRatio = 1.5f;
		DataSeries groupSeries = chart.agbb().aqql(axisKind);
		if (groupSeries != null)
		{
			overlapRatio = groupSeries.__n4ec9599fc203d176a301536c() / 100f;
			gapRatio = groupSeries.__n4523540f1504cd17100c4835() / 100f;
		}
		int slotCount;
		int pointCount = defaultPointCount;
		if (categoryAxis.opj)
			pointCount = (int) categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		// Points either fill whole slots or sit on slot boundaries. For example, 5 boundary points
		// give 4 slots, and a single point gives 1 slot instead of 0, which would divide by zero
		// below.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = pointCount;
		}
		else
		{
			slotCount = pointCount - 1;
			if (slotCount == 0)
				slotCount = 1;
		}
		double slotWidth = (double) bounds.Width / (double) slotCount;
		int seriesIndex = collection.aqqj(series, axisKind, new ElementKind2[] { ElementKind2.Bar });
		// A result of -1 means the series is not among the bar series on this axis, so an empty
		// list is returned.
		if (seriesIndex == -1)
			return result;
		int seriesNumber = series.mnp();
		NodeList points = series.mnb();
		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			DataPoint3 point = points.ong(pointIndex);
			// Worked example: slotWidth 100, 2 categories, overlap 0, gap 1.5 gives barWidth
			// 100/3.5 ≈ 28.57 and gap ≈ 42.86. The second series (index 1) then starts at 100·i +
			// 21.43 + 28.57.
			float barWidth = (float) slotWidth / (categoryCount - overlapRatio * (categoryCount - 1) + gapRatio);
			float overlap = barWidth * overlapRatio;
			float gap = barWidth * gapRatio;
			float shift = seriesIndex * (barWidth - overlap);
			float barLeft = (float) slotWidth * pointIndex + gap / 2f + shift;
			// In boundary mode each point is centred on a slot edge, so the bar moves back half a
			// slot.
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a())
				barLeft -= (float) (slotWidth / 2d);
			if (categoryAxis.__n2c624232cdd221771294dfbb())
				barLeft = bounds.X + bounds.Width - barLeft - barWidth;
			else
				barLeft = bounds.X + barLeft;
			// Skipped points still use their index, so later bars keep their slot positions.
			if (point == null || point.__n5feceb66ffc86f38d952786c())
				continue;
			double value = point.__n8527a891e224136950ff32ca();
			// The sign of barHeight carries direction: it is positive when value lies below
			// crossValue.
			float barHeight = (float) (crossValue - value) / (float) (axisMax - axisMin) * bounds.Height;
			bool isZero = barHeight == 0f;
			LabelPainter painter = series.mmv();
			if (painter != null && painter.__n4e07408562bedb8b60ce05c1() != ValueKind4.None)
			{
				PointF anchor = new PointF(barLeft + barWidth / 2f, baseY);
				double minusAmount = 0d;
				double plusAmount = 0d;
				switch (painter.__ne7f6c011776e8db7cd330b54())
				{
					// Per-point amounts apply only where the lists reach this index; otherwise
					// they are zero.
					case LabelPosition2.Custom:
						if (painter.__n4b227777d4dd1fc61c6f884f().Count > pointIndex)
							minusAmount = painter.axbm(painter.__n4b227777d4dd1fc61c6f884f()[pointIndex]);
						else
							minusAmount = 0d;
						if (painter.__nef2d127de37b942baad06145().Count > pointIndex)
							plusAmount = painter.axbm(painter.__nef2d127de37b942baad06145()[pointIndex]);
						else
							plusAmount = 0d;
						break;
					case LabelPosition2.Fixed:
						minusAmount = painter.__nd4735e3a265e16eee03f5971();
						plusAmount = minusAmount;
						break;
					case LabelPosition2.Percentage:
						// Example: amount 10 and value -40 give 4 in each direction.
						minusAmount = painter.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
						plusAmount = minusAmount;
						break;
				}
				float minusHeight = (float) minusAmount / (float) (axisMax - axisMin) * bounds.Height;
				float plusHeight = (float) plusAmount / (float) (axisMax - axisMin) * bounds.Height;
				if (valueAxis.__n2c624232cdd221771294dfbb())
					anchor.Y -= barHeight;
				else
					anchor.Y += barHeight;
				painter.axbm(anchor, minusHeight, plusHeight);
			}
			// The bar is normalised to a positive height, with its top adjusted to match.
			float barTop = baseY;
			if (valueAxis.__n2c624232cdd221771294dfbb())
			{
				if (barHeight < 0f)
					barHeight = -barHeight;
				else
					barTop -= barHeight;
			}
			else if (barHeight < 0f)
			{
				barHeight = -barHeight;
				barTop -= barHeight;
			}
			RectangleF cell = new RectangleF(barLeft, barTop, barWidth, (float) barHeight + 1f);
			// Vertical clipping keeps the cell inside bounds, allowing the one extra pixel at the
			// bottom.
			if (cell.Y < bounds.Y)
			{
				cell.Height -= bounds.Y - cell.Y;
				cell.Y = (float) bounds.Y;
			}
			if (cell.Bottom > bounds.Bottom + 1)
				cell.Height -= cell.Bottom - bounds.Bottom;
			if (!(cell.Right >= bounds.X) || !(cell.Left <= bounds.Right))
				continue;
			if (cell.X < bounds.X)
			{
				cell.Width -= bounds.X - cell.X;
				cell.X = (float) bounds.X;
			}
			else if (cell.Right > bounds.Right)
			{
				cell.Width -= cell.Right - bounds.Right;
			}
			// Bars clipped to under about a third of their width are dropped; for barWidth 28,
			// width + 1 must reach 9.
			if (!(cell.Width + 1f >= (barWidth - 1f) / 3f))
				continue;
			// Zero-height bars are not drawn but still get an entry.
			if (!isZero)
				DrawCellBox(context, point, cell, chart.__ne7f6c011776e8db7cd330b54(series.__n0b918943df0962bc7a1824c0()).ucv(seriesNumber), baseY, valueAxis);
			object[] entry = new object[5];
			// A zero value falls back to the value axis flag to decide the label side.
			bool isAbove;
			if (cell.Y < baseY)
				isAbove = true;
			else if (value != 0d)
				isAbove = false;
			else
				isAbove = !valueAxis.__n2c624232cdd221771294dfbb();
			// Consumers read entries by position: series number, point index, clipped cell,
			// category axis, isAbove.
			entry[0] = seriesNumber;
			entry[1] = pointIndex;
			entry[2] = cell;
			entry[3] = categoryAxis;
			entry[4] = isAbove;
			result.Add(entry);
		}
		return result;
	}
}
