/*
 * Converts one stacked area series and the stacked series just below it into pixel point lists
 * inside bounds, then hands both bands to DrawStackedBands, which adds to the returned list. Axes
 * and the category list are chosen by grouping, then the zero baseline and slot width are derived
 * from the value and category axes. Each band series gets its mean and population deviation, then
 * one point per category from its slot and cumulative stacked value. Missing points rest on the
 * lower band's point or on axisY. Only the target series' points receive error-bar extents.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AreaChartLayout {
	//-Methods-------------------------------------------
	private static ArrayList BuildStackedAreaPoints(RenderContext2 context, ChartModel2 source
		, ChartSeries2 targetSeries, Rectangle bounds, float axisY
		, ChartGrouping grouping) {
		ArrayList result = new ArrayList();
		ChartType_Chart areaType = ChartType_Chart.AreaStacked;
		ChartSeriesCollection collection = source.cxp();
		// With no stacked area series on this axis group, an empty list is returned and nothing is
		// drawn.
		ChartSeries2 firstStacked = source.cxp().FindSeriesByAxisAndType(grouping, areaType);
		if (firstStacked == null)
			return result;

		ValueAxis categoryAxis;
		ValueAxis valueAxis;
		ArrayList categories;
		// Primary grouping reads the first axis pair with category values; any other grouping
		// reads the second pair with series names as categories.
		if (grouping == ChartGrouping.Primary) {
			categoryAxis = source.cxj();
			valueAxis = source.cxr();
			categories = ListHelper.vdo((IList)source.cxp().Categories(), source.__n9f14025af0065b30e47e23eb());
		} else {
			categoryAxis = source.cxk();
			valueAxis = source.cxs();
			categories = ListHelper.vdo((IList)source.cxp().SeriesNames(), source.__n9f14025af0065b30e47e23eb());
		}

		float baseline;
		// The baseline is the pixel y of value zero, max/(max-min) of the height from the top, or
		// from the bottom when the flag is set; e.g. min -10, max 30, height 200, Y 0 gives 150.
		if (valueAxis.__n2c624232cdd221771294dfbb())
			baseline = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c()
				/ (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()
				- valueAxis.__nf5ca38f748a1d6eaf726b8a4())
				* bounds.Height;
		else
			baseline = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c()
				/ (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()
				- valueAxis.__nf5ca38f748a1d6eaf726b8a4())
				* bounds.Height;

		double axisMin = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		double axisMax = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		bool drawFlag = firstStacked.__n9400f1b21cb527d7fa3d3eab();
		ChartDataLabels dataLabels = firstStacked.axvd();
		int pointCount = categories.Count;
		SeriesRange categoryRange = categoryAxis.__n4523540f1504cd17100c4835();
		int categoryMin = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int categoryMax = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int slotCount;
		// One extra slot is reserved when either flag holds, matching the half-slot shift below;
		// otherwise the count is kept at least 1 so the width division stays finite.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || source.__n624b60c58c9d8bfb6ff1886c()) {
			slotCount = LabelLayout3.ffw(categoryRange, categoryMax, categoryMin
				, source.__n9f14025af0065b30e47e23eb()) + 1;
		} else {
			slotCount = LabelLayout3.ffw(categoryRange, categoryMax, categoryMin
				, source.__n9f14025af0065b30e47e23eb());
			if (slotCount == 0)
				slotCount = 1;
		}

		// For example, width 400 with 5 slots gives 80 pixels per slot.
		double slotWidth = (double)bounds.Width / (double)slotCount;
		ArrayList seriesPoints = new ArrayList();
		IList stackedSeries = collection.GetSeriesByAxisAndTypes(grouping
			, new ChartType_Chart[] { areaType });
		// At most two series are banded: the stacked series directly before the target, if any,
		// then the target, so the fill spans between their tops.
		ArrayList bandSeries = new ArrayList();
		int seriesPosition = collection.IndexOfSeries(targetSeries, grouping
			, new ChartType_Chart[] { areaType });
		ChartSeries2 previousSeries = null;
		if (seriesPosition > 0)
			previousSeries = collection.FindSeriesAtIndex(seriesPosition - 1, grouping
				, new ChartType_Chart[] { areaType });
		if (previousSeries != null)
			bandSeries.Add(previousSeries);
		bandSeries.Add(targetSeries);

		for (int bandIndex = 0; bandIndex < bandSeries.Count; bandIndex++) {
			ChartSeries2 current = (ChartSeries2)bandSeries[bandIndex];
			int stackIndex = collection.IndexOfSeries(current, grouping
				, new ChartType_Chart[] { areaType });
			int dataIndex = current.axvk();
			ArrayList points = new ArrayList();
			// Missing or flagged points add nothing, so they count as zero in both mean and
			// deviation; with zero categories both become NaN, but no point is built.
			double average = 0d;
			for (int i = 0; i < pointCount; i++) {
				DataPoint2 point = collection.SeriesAt(dataIndex).axva().ahyq(i);
				if (point != null && !point.__n5feceb66ffc86f38d952786c())
					average += point.__n3fdba35f04dc8c462986c992();
			}
			average /= pointCount;
			double deviation = 0d;
			for (int i = 0; i < pointCount; i++) {
				DataPoint2 point = collection.SeriesAt(dataIndex).axva().ahyq(i);
				double pointValue = (point != null && !point.__n5feceb66ffc86f38d952786c()) ? point.__n3fdba35f04dc8c462986c992() : 0d;
				deviation += (pointValue - average) * (pointValue - average);
			}
			// Population deviation, e.g. values 2, 4, 6 give mean 4 and sqrt(8/3), about 1.63; it
			// is used only by StandardDeviation error bars.
			deviation = Math.Sqrt(deviation / pointCount);

			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++) {
				DataPoint2 point = collection.SeriesAt(dataIndex).axva().ahyq(pointIndex);
				// Category entries must parse as integers; any other text makes int.Parse throw.
				int row = int.Parse(categories[pointIndex].ToString());
				row = LabelLayout3.ffx(categoryRange, row, source.__n9f14025af0065b30e47e23eb());
				int slot = LabelLayout3.ffw(categoryRange, row, categoryMin
					, source.__n9f14025af0065b30e47e23eb());
				float offset = (float)(slotWidth * slot);
				LabelLayout3.ffw(categoryRange
					, LabelLayout3.ffx(categoryAxis.__n4523540f1504cd17100c4835()
						, categoryAxis.__ne629fa6598d732768f7c726b()
						, (int)categoryAxis.__n8527a891e224136950ff32ca()
						, row, source.__n9f14025af0065b30e47e23eb())
					, row, source.__n9f14025af0065b30e47e23eb());
				// The half-slot shift centres the point inside its slot instead of on the slot's
				// left edge.
				if (categoryAxis.__n5feceb66ffc86f38d952786c() || source.__n624b60c58c9d8bfb6ff1886c())
					offset += (float)(slotWidth / 2d);

				float pointX;
				// When the category axis flag is set, x is measured from the right edge, mirroring
				// the order.
				if (!categoryAxis.__n2c624232cdd221771294dfbb())
					pointX = bounds.X + offset;
				else
					pointX = bounds.X + bounds.Width - offset;

				// Every category inserts exactly one point, so each band list has pointCount
				// entries, which the index into lower bands relies on.
				if (point == null || point.__n5feceb66ffc86f38d952786c()) {
					PointF basePoint = new PointF((float)pointX, axisY);
					// The index is reversed under the mirrored axis so it lines up with the lower
					// band's stored order.
					int lowerIndex = categoryAxis.__n2c624232cdd221771294dfbb() ? pointCount - 1 - pointIndex : pointIndex;
					for (int k = bandIndex; k > 0; k--) {
						if (((ArrayList)seriesPoints[k - 1])[lowerIndex] != null) {
							basePoint = (PointF)((ArrayList)seriesPoints[k - 1])[lowerIndex];
							break;
						}
					}
					InsertPointSorted(basePoint, (IList)points);
					continue;
				}

				double value = point.__n3fdba35f04dc8c462986c992();
				// The value is cumulative: the same-index values of every series earlier in the
				// stack are added, e.g. 3 and 5 below a 2 give 10.
				for (int j = 0; j < stackIndex; j++) {
					DataPoint2 lowerPoint = ((ChartSeries2)stackedSeries[j]).axva().ahyq(pointIndex);
					if (lowerPoint != null)
						value += lowerPoint.__n3fdba35f04dc8c462986c992();
				}

				// The pixel height is |value| over the axis span, e.g. 10 over 40 with height 200
				// gives 50, then placed above or below the baseline by sign, flipped under the
				// flag.
				float pointY = (float)Math.Abs(value)
					/ (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()
					- valueAxis.__nf5ca38f748a1d6eaf726b8a4())
					* bounds.Height;
				if (valueAxis.__n2c624232cdd221771294dfbb())
					pointY = value <= 0d ? baseline - pointY : baseline + pointY;
				else
					pointY = value <= 0d ? baseline + pointY : baseline - pointY;

				PointF location = new PointF(pointX, pointY);
				InsertPointSorted(location, (IList)points);
				// Lower-band points only shape the band bottom; error bars are computed for the
				// target series alone.
				if (!current.Equals(targetSeries))
					continue;

				DataLabel3 errorBar = targetSeries.axuu();
				float plusValue = 0f;
				float minusValue = 0f;
				if (errorBar == null)
					continue;

				double barSize;
				// The tick interval is the pixel gap between consecutive entries of pcl; with
				// fewer than two entries it is 0 and every bar size below becomes 0.
				double tickInterval = valueAxis.pcl.Count > 1 ? (double)bounds.Height / (valueAxis.pcl.Count - 1) : 0d;
				switch (errorBar.__n7902699be42c8a8e46fbbb45()) {
				// Plus and minus sizes come from two per-point lists by index; indexes past a
				// list's end give 0, and a conversion error is logged while barValue keeps its
				// prior value.
				case LabelPosition2.Custom: {
					double barValue = 0d;
					try {
						barValue = errorBar.__nef2d127de37b942baad06145().Count <= pointIndex
							? 0d
							: Convert.ToDouble(errorBar.__nef2d127de37b942baad06145()[pointIndex]);
					} catch (Exception ex) {
						ErrorLogger.aeqe(ex);
					}
					barSize = tickInterval
						* (barValue / valueAxis.__n8527a891e224136950ff32ca());
					// The size goes through text; when parsing fails the out value becomes 0.
					float.TryParse(barSize.ToString(), out plusValue);

					try {
						barValue = errorBar.__ne7f6c011776e8db7cd330b54().Count <= pointIndex
							? 0d
							: Convert.ToDouble(errorBar.__ne7f6c011776e8db7cd330b54()[pointIndex]);
					} catch (Exception ex) {
						ErrorLogger.aeqe(ex);
					}
					barSize = tickInterval
						* (barValue / valueAxis.__n8527a891e224136950ff32ca());
					float.TryParse(barSize.ToString(), out minusValue);
					break;
				}
				case LabelPosition2.FixedValue:
					barSize = tickInterval
						* (errorBar.__n4e07408562bedb8b60ce05c1()
						/ valueAxis.__n8527a891e224136950ff32ca());
					float.TryParse(barSize.ToString(), out plusValue);
					minusValue = plusValue;
					break;
				// Percentage bars scale the point's own value, not the cumulative stacked value.
				case LabelPosition2.Percentage:
					barSize = tickInterval
						* (point.__n3fdba35f04dc8c462986c992()
						/ valueAxis.__n8527a891e224136950ff32ca()
						* (errorBar.__n4e07408562bedb8b60ce05c1() / 100d));
					float.TryParse(barSize.ToString(), out plusValue);
					minusValue = plusValue;
					break;
				// StandardDeviation bars are centred on the series mean's y, not on the point, and
				// are applied here, so the general call below skips them.
				case LabelPosition2.StandardDeviation:
					barSize = tickInterval
						* (deviation * errorBar.__n4e07408562bedb8b60ce05c1()
						/ valueAxis.__n8527a891e224136950ff32ca());
					float.TryParse(barSize.ToString(), out plusValue);
					minusValue = plusValue;
					float averageOffset = (float)(average / (axisMax - axisMin) * bounds.Height);
					float averageY = valueAxis.__n2c624232cdd221771294dfbb()
						? baseline + averageOffset
						: baseline - averageOffset;
					errorBar.aepb(new PointF(location.X, averageY), plusValue, minusValue);
					break;
				// StandardError ignores the data: 1.2 tick intervals when the plot is no taller
				// than wide, else 0.8.
				case LabelPosition2.StandardError:
					if (bounds.Height <= bounds.Width)
						plusValue = (float)(tickInterval * 1.2);
					else
						plusValue = (float)(tickInterval * 0.8);
					minusValue = plusValue;
					break;
				}

				if (errorBar.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
					errorBar.aepb(location, plusValue, minusValue);
			}

			// Band lists are added in band order, so seriesPoints[k - 1] always holds the band
			// below band k.
			seriesPoints.Add(points);
		}

		DrawStackedBands(context, (IList)bandSeries, (IList)seriesPoints, axisY
			, drawFlag, dataLabels, result, categoryAxis);
		return result;
	}
}
