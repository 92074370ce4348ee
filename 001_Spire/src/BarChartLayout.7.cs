/*
 * Computes label positions for bar series and hands them on for drawing. The outer loop walks
 * categories and the inner loop walks the series from atjl. For each point, the value becomes a
 * length along the plot: its share of the value axis span (__nb17ef6d19c7a5b1ee83b907c minus
 * __nf5ca38f748a1d6eaf726b8a4) times axsq. Each point adds one {series number, point index,
 * PointF} array to a shared list. When the category axis reports LabelPosition.ajvs, placement
 * moves to integer slots parsed from category text: LayoutAxisLabels and LayoutGroupedLabels pass
 * on to the slot variants here, and LayoutRecursiveLabels passes on to LayoutLabels. Any method
 * that does not pass on ends with one DrawPlacedLabels call on its list.
 */
using System;
using System.Drawing;
using System.Collections;


internal partial struct BarChartLayout
{
#region Members
	/// <summary>
	/// Places labels for bars drawn side by side, one bar width per series within each category.
	/// The origin is subtracted from each value, so a value equal to origin gets length zero.
	/// </summary>
	internal static void LayoutAxisLabels(RenderContext3 context, ChartModel2 model, float baseLine, double origin, int categoryCount)
	{
		ChartBuilder seriesCollection = model.cxl();
		int seriesCount = seriesCollection.Count;
		ValueAxis valueAxis = model.cxn();
		ValueAxis categoryAxis = model.cxf();
		// Under LabelPosition.ajvs the whole job goes to LayoutStackedLabels, and nothing below
		// runs.
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.ajvs)
		{
			LayoutStackedLabels(context, model, baseLine, origin);
			return;
		}
		ArrayList placedLabels = new ArrayList();
		// Example: axss 300 over 3 categories gives categoryWidth 100. If barWidth is 20 and the
		// percentage factor is 150, gapWidth is 30, and half of it is skipped before a category's
		// first bar.
		float categoryWidth = model.cxr().axss() / categoryCount;
		float barWidth = model.cxr().axsn(true, categoryCount, seriesCount);
		float barDepth = model.cxr().axsn();
		float gapWidth = barWidth * model.__nb7a56873cd771f2c446d369b() / 100f;
		for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
		{
			ArrayList seriesList = seriesCollection.atjl();
			for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
			{
				ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
				int seriesNumber = series.axvf();
				// The offset uses seriesIndex rather than a count of labelled points, so a skipped
				// point keeps its slot and later bars do not shift.
				float seriesOffset = seriesIndex * barWidth;
				float position = categoryWidth * categoryIndex + gapWidth / 2f + seriesOffset;
				// Positions are measured back from axso. Continuing the example, category 1 and
				// series 2 give 100 + 15 + 40 = 155, and with axso 400 the position is 245.
				position = model.cxr().axso() - position;
				PointCollection points = series.axuv();
				int pointIndex = categoryIndex;
				// With the category axis flag __n2c624232cdd221771294dfbb set, points are read in
				// reverse: with 5 categories, category 0 takes point 4.
				if (categoryAxis.__n2c624232cdd221771294dfbb())
					pointIndex = categoryCount - 1 - pointIndex;
				DataPoint2 point = points.ahyk(pointIndex);
				// Null points, and points for which ajui or __n5feceb66ffc86f38d952786c returns
				// true, get no slice label and no entry in placedLabels.
				if (point == null || point.ajui() || point.__n5feceb66ffc86f38d952786c())
					continue;
				double value = valueAxis.__ne7f6c011776e8db7cd330b54(point.__n3fdba35f04dc8c462986c992());
				// Example: value 30, origin 0, span 100 and axsq 200 give 60. The value axis flag
				// then negates it, so the bar runs the other way.
				float length = (float)(value - origin) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
					model.cxr().axsq();
				if (valueAxis.__n2c624232cdd221771294dfbb())
					length = -length;
				// NaN goes in the last argument, where the range-based methods pass the upper end
				// of the point's range.
				LayoutSliceLabel(context, point, model, position, barWidth, barDepth, baseLine, length, double.NaN);
				PointF labelPoint = ComputeLabelPosition(model, position, barWidth, barDepth, baseLine, length);
				// Entries are object arrays holding int, int and PointF. The list is drawn once,
				// after all categories are done.
				object[] labelEntry = new object[] { seriesNumber, pointIndex, labelPoint };
				placedLabels.Add(labelEntry);
			}
		}
		DrawPlacedLabels(context, model, placedLabels);
	}

	/// <summary>
	/// Slot-based form of LayoutAxisLabels. The category axis bounds are cast to int, which
	/// truncates any fraction. CalculateDateDifference between them plus one gives slotCount, so
	/// both bounds count as slots. Categories come from BuildNestedList over atjc.
	/// </summary>
	private static void LayoutStackedLabels(RenderContext3 context, ChartModel2 model, float baseLine, double origin)
	{
		ChartBuilder seriesCollection = model.cxl();
		ChartAxis3 plotAxis = model.cxr();
		int seriesCount = seriesCollection.Count;
		ValueAxis valueAxis = model.cxn();
		ValueAxis categoryAxis = model.cxf();
		ArrayList placedLabels = new ArrayList();
		int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		PairedIndex unit = categoryAxis.__n4523540f1504cd17100c4835();
		int slotCount = ChartLabelLayout3.CalculateDateDifference(unit, maximum, minimum, model.__n9f14025af0065b30e47e23eb()) + 1;
		float categoryWidth = plotAxis.axss() / slotCount;
		float barWidth = model.cxr().axsn(true, slotCount, seriesCount);
		float barDepth = model.cxr().axsn();
		float gapWidth = barWidth * model.__nb7a56873cd771f2c446d369b() / 100f;
		ArrayList categories = ChartLayoutHelper.BuildNestedList((IList)model.cxl().atjc(), model.__n9f14025af0065b30e47e23eb());
		int categoryCount = categories.Count;
		for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
		{
			// Category text must parse as an int, or int.Parse throws FormatException. When the
			// axis flag is set the list is read from its end. The value is truncated to unit
			// before its slot is measured from the axis lower bound.
			int dateValue = int.Parse(categories[categoryAxis.__n2c624232cdd221771294dfbb() ? categoryCount - 1 - categoryIndex : categoryIndex].ToString());
			dateValue = ChartLabelLayout3.TruncateDateToUnit(unit, dateValue, model.__n9f14025af0065b30e47e23eb());
			int slot = ChartLabelLayout3.CalculateDateDifference(unit, dateValue, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n9f14025af0065b30e47e23eb());
			if (categoryAxis.__n2c624232cdd221771294dfbb())
				slot = slotCount - 1 - slot;
			float slotOffset = (float)(categoryWidth * slot);
			float position = slotOffset + gapWidth / 2f;
			// One barWidth is added here because the series loop subtracts barWidth before each
			// use. So series 0 lands at axso minus the slot offset, and series 1 one barWidth
			// further back.
			position = model.cxr().axso() - position + barWidth;
			IList seriesList = seriesCollection.atjl();
			for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
			{
				ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
				int seriesNumber = series.axvf();
				// The step comes before the skip check, so a skipped point still uses up its bar
				// width.
				position -= barWidth;
				PointCollection points = series.axuv();
				int pointIndex = categoryIndex;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
					pointIndex = categoryCount - 1 - pointIndex;
				DataPoint2 point = points.ahyk(pointIndex);
				if (point == null || point.ajui() || point.__n5feceb66ffc86f38d952786c())
					continue;
				double value = valueAxis.__ne7f6c011776e8db7cd330b54(point.__n3fdba35f04dc8c462986c992());
				float length = (float)(value - origin) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
					model.cxr().axsq();
				if (valueAxis.__n2c624232cdd221771294dfbb())
					length = -length;
				LayoutSliceLabel(context, point, model, position, barWidth, barDepth, baseLine, length, double.NaN);
				PointF labelPoint = ComputeLabelPosition(model, position, barWidth, barDepth, baseLine, length);
				object[] labelEntry = new object[] { seriesNumber, pointIndex, labelPoint };
				placedLabels.Add(labelEntry);
			}
		}
		DrawPlacedLabels(context, model, placedLabels);
	}

	/// <summary>
	/// Places labels where all series share one bar slot per category (axsn gets a series count of
	/// 1) and each point covers a range from avmp. baseLine is where value 0 falls when the bounds
	/// straddle zero: axsm plus one bound's share of the span, times axsq.
	/// </summary>
	internal static void LayoutGroupedLabels(RenderContext3 context, ChartModel2 model, double origin, int categoryCount)
	{
		ChartBuilder seriesCollection = model.cxl();
		ValueAxis valueAxis = model.cxn();
		ValueAxis categoryAxis = model.cxf();
		float baseLine;
		// Example: bounds -20 and 80 with axsq 200 and no flag give |-20/100| * 200 = 40, so
		// baseLine is axsm + 40. With the flag set, the upper bound is used instead.
		if (model.cxn().__n2c624232cdd221771294dfbb())
			baseLine = model.cxr().axsm() + (float)Math.Abs(valueAxis.__nb17ef6d19c7a5b1ee83b907c() /
				(float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) *
				model.cxr().axsq();
		else
		{
			baseLine = model.cxr().axsm() + (float)Math.Abs(valueAxis.__nf5ca38f748a1d6eaf726b8a4() /
				(float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) *
				model.cxr().axsq();
		}
		// Under LabelPosition.ajvs the work goes to LayoutRotatedLabels, using the baseLine
		// already computed.
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.ajvs)
		{
			LayoutRotatedLabels(context, model, baseLine, origin);
			return;
		}
		ArrayList placedLabels = new ArrayList();
		float categoryWidth = model.cxr().axss() / categoryCount;
		float barWidth = model.cxr().axsn(true, categoryCount, 1);
		float barDepth = model.cxr().axsn();
		float gapWidth = barWidth * model.__nb7a56873cd771f2c446d369b() / 100f;
		for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
		{
			ArrayList pendingLabels = new ArrayList();
			IList seriesList = seriesCollection.atjl();
			for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
			{
				ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
				int seriesNumber = series.axvf();
				// The position does not depend on seriesIndex, so every series in a category
				// shares one position and differs only in its range.
				float position = categoryWidth * categoryIndex + gapWidth / 2f;
				position = model.cxr().axso() - position;
				PointCollection points = series.axuv();
				int pointIndex = categoryIndex;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
					pointIndex = categoryCount - 1 - pointIndex;
				DataPoint2 point = points.ahyk(pointIndex);
				if (point == null || point.ajui() || point.__n5feceb66ffc86f38d952786c())
					continue;
				double lowerValue = point.__n3fdba35f04dc8c462986c992();
				double upperValue;
				// avmp takes the point's value by ref and returns the range end in upperValue. A
				// false result drops the point from both lists.
				bool hasRange = MathUtil.avmp(ref lowerValue, out upperValue, seriesList, seriesIndex, pointIndex, valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4());
				if (!hasRange)
					continue;
				// Lengths here are raw values over the span, with no origin subtracted, and barEnd
				// uses only their difference. Example: a range of 20 to 50, span 100 and axsq 200
				// give 40 and 100, so barEnd is baseLine + 60.
				float lowerLength = (float)lowerValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
					model.cxr().axsq();
				float upperLength = (float)upperValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
					model.cxr().axsq();
				float barEnd;
				if (!valueAxis.__n2c624232cdd221771294dfbb())
					barEnd = baseLine + (upperLength - lowerLength);
				else
				{
					// With the flag set, barEnd moves the other way and lowerLength is negated to
					// match.
					barEnd = baseLine - (upperLength - lowerLength);
					lowerLength = -lowerLength;
				}
				// The slots are later unboxed as float, float, float and double. Storing any other
				// numeric type here would make those casts throw InvalidCastException.
				object[] labelInfo = new object[] { point, position, barEnd, lowerLength, upperValue };
				// Orders this category's pending labels by lowerValue using the value axis.
				// placedLabels still receives series order.
				InsertLabelSorted(lowerValue, labelInfo, pendingLabels, valueAxis);
				PointF anchor = ComputeLeaderAnchor(model, position, barWidth, barDepth, barEnd, lowerLength);
				object[] labelEntry = new object[] { seriesNumber, pointIndex, anchor };
				placedLabels.Add(labelEntry);
			}
			// Slice labels for a category are laid out only after all its series are processed, in
			// the order pendingLabels holds.
			for (int labelIndex = 0; labelIndex < pendingLabels.Count; labelIndex++)
			{
				object[] labelInfo = (object[])pendingLabels[labelIndex];
				DataPoint2 labelPoint = (DataPoint2)labelInfo[0];
				LayoutSliceLabel(context, labelPoint, model, (float)labelInfo[1], barWidth, barDepth, (float)labelInfo[2], (float)labelInfo[3], (double)labelInfo[4]);
			}
			pendingLabels.Clear();
		}
		DrawPlacedLabels(context, model, placedLabels);
	}

	/// <summary>
	/// Slot-based form of LayoutGroupedLabels. slotCount and each category's slot are found as in
	/// LayoutStackedLabels, but there is one shared position per category with no per-series step.
	/// </summary>
	private static void LayoutRotatedLabels(RenderContext3 context, ChartModel2 model, float baseLine, double origin)
	{
		ChartBuilder seriesCollection = model.cxl();
		ValueAxis valueAxis = model.cxn();
		ValueAxis categoryAxis = model.cxf();
		ArrayList placedLabels = new ArrayList();
		int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		PairedIndex unit = categoryAxis.__n4523540f1504cd17100c4835();
		int slotCount = ChartLabelLayout3.CalculateDateDifference(unit, maximum, minimum, model.__n9f14025af0065b30e47e23eb()) + 1;
		float categoryWidth = model.cxr().axss() / slotCount;
		float barWidth = model.cxr().axsn(true, slotCount, 1);
		float barDepth = model.cxr().axsn();
		float gapWidth = barWidth * model.__nb7a56873cd771f2c446d369b() / 100f;
		ArrayList categories = ChartLayoutHelper.BuildNestedList((IList)model.cxl().atjc(), model.__n9f14025af0065b30e47e23eb());
		int categoryCount = categories.Count;
		for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
		{
			ArrayList pendingLabels = new ArrayList();
			int dateValue = int.Parse(categories[categoryAxis.__n2c624232cdd221771294dfbb() ? categoryCount - 1 - categoryIndex : categoryIndex].ToString());
			dateValue = ChartLabelLayout3.TruncateDateToUnit(unit, dateValue, model.__n9f14025af0065b30e47e23eb());
			int slot = ChartLabelLayout3.CalculateDateDifference(unit, dateValue, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n9f14025af0065b30e47e23eb());
			if (categoryAxis.__n2c624232cdd221771294dfbb())
				slot = slotCount - 1 - slot;
			float slotOffset = (float)(categoryWidth * slot);
			float position = slotOffset + gapWidth / 2f;
			// No barWidth is added back here, since series do not step within the slot.
			position = model.cxr().axso() - position;
			IList seriesList = seriesCollection.atjl();
			for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
			{
				ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
				int seriesNumber = series.axvf();
				PointCollection points = series.axuv();
				int pointIndex = categoryIndex;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
					pointIndex = categoryCount - 1 - pointIndex;
				DataPoint2 point = points.ahyk(pointIndex);
				if (point == null || point.ajui() || point.__n5feceb66ffc86f38d952786c())
					continue;
				double lowerValue = point.__n3fdba35f04dc8c462986c992();
				double upperValue;
				// As in the grouped case, a false result from avmp drops the point. Otherwise
				// lowerValue and upperValue bound the bar.
				bool hasRange = MathUtil.avmp(ref lowerValue, out upperValue, seriesList, seriesIndex, pointIndex, valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4());
				if (!hasRange)
					continue;
				float lowerLength = (float)lowerValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
					model.cxr().axsq();
				float upperLength = (float)upperValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
					model.cxr().axsq();
				float barEnd;
				if (!valueAxis.__n2c624232cdd221771294dfbb())
					barEnd = baseLine + (upperLength - lowerLength);
				else
				{
					barEnd = baseLine - (upperLength - lowerLength);
					lowerLength = -lowerLength;
				}
				object[] labelInfo = new object[] { point, position, barEnd, lowerLength, upperValue };
				InsertLabelSorted(lowerValue, labelInfo, pendingLabels, valueAxis);
				PointF anchor = ComputeLeaderAnchor(model, position, barWidth, barDepth, barEnd, lowerLength);
				object[] labelEntry = new object[] { seriesNumber, pointIndex, anchor };
				placedLabels.Add(labelEntry);
			}
			// Pending labels are laid out per category in sorted order, after all of that
			// category's series.
			for (int labelIndex = 0; labelIndex < pendingLabels.Count; labelIndex++)
			{
				object[] labelInfo = (object[])pendingLabels[labelIndex];
				DataPoint2 labelPoint = (DataPoint2)labelInfo[0];
				LayoutSliceLabel(context, labelPoint, model, (float)labelInfo[1], barWidth, barDepth, (float)labelInfo[2], (float)labelInfo[3], (double)labelInfo[4]);
			}
			pendingLabels.Clear();
		}
		DrawPlacedLabels(context, model, placedLabels);
	}

	/// <summary>
	/// Range layout scaled by a per-category total. Each length is value times 100 over the total,
	/// then over the span, times axsq. Under LabelPosition.ajvs the work goes to LayoutLabels with
	/// the computed baseLine.
	/// </summary>
	internal static void LayoutRecursiveLabels(RenderContext3 context, ChartModel2 model, double origin, int categoryCount)
	{
		ChartBuilder seriesCollection = model.cxl();
		ValueAxis valueAxis = model.cxn();
		ValueAxis categoryAxis = model.cxf();
		float baseLine;
		if (model.cxn().__n2c624232cdd221771294dfbb())
			baseLine = model.cxr().axsm() +
				(float)Math.Abs(valueAxis.__nb17ef6d19c7a5b1ee83b907c()
				/ (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) *
				model.cxr().axsq();
		else
		{
			baseLine = model.cxr().axsm() +
				(float)Math.Abs(valueAxis.__nf5ca38f748a1d6eaf726b8a4()
				/ (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()))
				* model.cxr().axsq();
		}
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.ajvs)
		{
			LayoutLabels(context, model, baseLine, origin);
			return;
		}
		ArrayList placedLabels = new ArrayList();
		float categoryWidth = model.cxr().axss() / categoryCount;
		float barWidth = model.cxr().axsn(true, categoryCount, 1);
		float barDepth = model.cxr().axsn();
		float gapWidth = barWidth * model.__nb7a56873cd771f2c446d369b() / 100f;
		for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
		{
			ArrayList pendingLabels = new ArrayList();
			IList seriesList = seriesCollection.atjl();
			for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
			{
				ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
				int seriesNumber = series.axvf();
				float position = categoryWidth * categoryIndex + gapWidth / 2f;
				position = model.cxr().axso() - position;
				PointCollection points = series.axuv();
				int pointIndex = categoryIndex;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
					pointIndex = categoryCount - 1 - pointIndex;
				DataPoint2 point = points.ahyk(pointIndex);
				if (point == null || point.ajui() || point.__n5feceb66ffc86f38d952786c())
					continue;
				// A zero total skips the point, which also keeps the scaling below from dividing
				// by zero.
				double total = MathUtil.avmp(seriesList, pointIndex);
				if (total == 0d)
					continue;
				double lowerValue = point.__n3fdba35f04dc8c462986c992();
				double upperValue;
				// This avmp overload takes the value axis and the total instead of the two bounds.
				bool hasRange = MathUtil.avmp(ref lowerValue, out upperValue, seriesList, seriesIndex, pointIndex, valueAxis, total);
				if (!hasRange)
					continue;
				// Example: lowerValue 25, upperValue 75 and total 200 give 12.5 and 37.5. With
				// span 100 and axsq 200 these become 25 and 75, so barEnd is baseLine + 50.
				float lowerLength = (float)lowerValue * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
					model.cxr().axsq();
				float upperLength = (float)upperValue * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
					model.cxr().axsq();
				float barEnd;
				if (!valueAxis.__n2c624232cdd221771294dfbb())
					barEnd = baseLine + (upperLength - lowerLength);
				else
				{
					barEnd = baseLine - (upperLength - lowerLength);
					lowerLength = -lowerLength;
				}
				object[] labelInfo = new object[] { point, position, barEnd, lowerLength, upperValue };
				InsertLabelSorted(lowerValue, labelInfo, pendingLabels, valueAxis);
				PointF anchor = ComputeLeaderAnchor(model, position, barWidth, barDepth, barEnd, lowerLength);
				object[] labelEntry = new object[] { seriesNumber, pointIndex, anchor };
				placedLabels.Add(labelEntry);
			}
			// Deferred slice labels for this category are laid out in the order InsertLabelSorted
			// produced.
			for (int labelIndex = 0; labelIndex < pendingLabels.Count; labelIndex++)
			{
				object[] labelInfo = (object[])pendingLabels[labelIndex];
				DataPoint2 labelPoint = (DataPoint2)labelInfo[0];
				LayoutSliceLabel(context, labelPoint, model, (float)labelInfo[1], barWidth, barDepth, (float)labelInfo[2], (float)labelInfo[3], (double)labelInfo[4]);
			}
			pendingLabels.Clear();
		}
		// placedLabels holds entries in category order, then series order, with no entries for
		// skipped points.
		DrawPlacedLabels(context, model, placedLabels);
	}
#endregion //Methods
}
