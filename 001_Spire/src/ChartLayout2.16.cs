/*
 * Draws one segment for each data point that is present. Each segment is placed in its category's
 * slot along the plot and given a length scaled from its value against baseValue. After painting,
 * an anchor from GetArcPoint goes to LayoutBoxes one point at a time. The range of the
 * __n785f3ec7eb32f30b90cd0fcf value chooses whether series or categories form the outer loop, and
 * whether either is walked backwards.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
	/// <summary>
	/// offset and baseValue are passed straight to the painting and anchor helpers; baseValue is
	/// also the reference for every segment length.
	/// </summary>
	private static void LayoutPolarSegments(RenderContext3 context, ChartModel model, float offset, double baseValue)
	{
		ChartBuilder chartBuilder = model.aggy();
		int count = chartBuilder.Count;
		AxisScale2 valueAxis = model.agha();
		AxisScale2 categoryAxis = model.__n6b51d431df5d7f141cbececc();
		AxisScale2 seriesAxis = model.aghc();
		float depthRatio = model.__n535fa30d7e25dd8a49f15367() / 100f;
		float gapRatio = model.__nc2356069e9d1e79ca9243781() / 100f;
		float spacingRatio = model.__nb7a56873cd771f2c446d369b() / 100f;
		ArrayList entries = new ArrayList();
		int maxIndex = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int minIndex = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		PairedIndex indexMap = categoryAxis.__n4523540f1504cd17100c4835();
		// The slot count is one more than the slot index of the axis maximum, so the plot width is
		// split into equal cells. For example, width 400 and 4 slots give cellWidth 100.
		int slotCount = ChartLabelLayout.pac(indexMap, maxIndex, minIndex, model.__n9f14025af0065b30e47e23eb()) + 1;
		float cellWidth = model.aghe().agel() / slotCount;
		// With spacingRatio 0.5, a cell of 100 becomes a segment of 66.67 plus a gap of 33.33.
		// Half the gap is later added on each side, so the segment is centred in its cell.
		float segmentWidth = cellWidth / (1f + spacingRatio);
		float segmentGap = segmentWidth * spacingRatio;
		// For example, depthRatio 1.5 and gapRatio 0.5 on a cell of 100 give a depth of 100.
		float segmentDepth = cellWidth * depthRatio / (1f + gapRatio);
		IList seriesList = chartBuilder.avlz();
		ArrayList categories = AxisLabelLayout.CollectDescendants(model.aggy().avlq(), model.__n9f14025af0065b30e47e23eb());
		int categoryCount = categories.Count;

		// Values outside 0 to under 360 return before anything is painted or laid out.
		if (model.__n785f3ec7eb32f30b90cd0fcf() < 0 || model.__n785f3ec7eb32f30b90cd0fcf() >= 360)
		{
			return;
		}

		// Below 90, or from 180 to under 270, series form the outer loop. Otherwise categories do.
		if (model.__n785f3ec7eb32f30b90cd0fcf() < 90 || (model.__n785f3ec7eb32f30b90cd0fcf() >= 180 && model.__n785f3ec7eb32f30b90cd0fcf() < 270))
		{
			for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
			{
				// Series normally run last to first. For example, with 3 series, seriesIndex 0
				// picks position 2. The 180 to 270 range mirrors this back to first to last, and a
				// set seriesAxis flag mirrors it once more.
				int seriesPosition = seriesList.Count - 1 - seriesIndex;
				if (model.__n785f3ec7eb32f30b90cd0fcf() >= 180 && model.__n785f3ec7eb32f30b90cd0fcf() < 270)
				{
					seriesPosition = seriesList.Count - 1 - seriesPosition;
				}
				if (seriesAxis.__n2c624232cdd221771294dfbb())
				{
					seriesPosition = seriesList.Count - 1 - seriesPosition;
				}
				ChartSeries2 series = (ChartSeries2)seriesList[seriesPosition];
				int seriesNumber = series.avkt();
				DataPointCollection2 points = series.avkj();

				for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
				{
					int category = categoryIndex;
					if (model.__n785f3ec7eb32f30b90cd0fcf() >= 180 && model.__n785f3ec7eb32f30b90cd0fcf() < 270)
					{
						category = categoryCount - 1 - category;
					}
					// Category entries must print as integers, or int.Parse throws a
					// FormatException.
					int label = int.Parse(categories[category].ToString());
					label = ChartLabelLayout.pad(indexMap, label, model.__n9f14025af0065b30e47e23eb());
					// The slot is counted from the axis minimum, so a mapped label equal to that
					// minimum lands in the first cell.
					int slot = ChartLabelLayout.pac(indexMap, label, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n9f14025af0065b30e47e23eb());
					float slotOffset = (float)(cellWidth * slot);
					float position = model.aghe().ageh() + slotOffset + segmentGap / 2f;
					// The category order sets the slot position. When the category axis flag is
					// set, the data point is read from the mirrored index instead, while the slot
					// stays where it is.
					int pointIndex = category;
					if (categoryAxis.__n2c624232cdd221771294dfbb())
					{
						pointIndex = categoryCount - 1 - category;
					}

					DataPoint point = points.aeoa(pointIndex);
					// Points that are missing or have the flag set are skipped; they get no
					// segment and no label box.
					if (point == null || point.__n5feceb66ffc86f38d952786c())
					{
						continue;
					}

					double value = valueAxis.__n19581e27de7ced00ff1ce50b(point.__n3fdba35f04dc8c462986c992());
					// The value is first converted by the value axis. Then rcf of baseValue and
					// that value is divided by the axis span (max minus min) and scaled by agen().
					// A set value-axis flag negates the result.
					float length = (float)MathHelper3.rcf(baseValue, value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghe().agen();
					if (valueAxis.__n2c624232cdd221771294dfbb())
					{
						length = -length;
					}

					PaintSliceSegments(context, point, model, offset, length, position, segmentWidth, segmentDepth, seriesNumber + 1, seriesList.Count);
					bool isNegative = MathHelper3.rcf((double)length, 0d) < 0d;

					PointF anchor = GetArcPoint(model, offset, length, position, segmentWidth, segmentDepth, seriesNumber + 1, seriesList.Count, isNegative);
					// The list is cleared each time, so LayoutBoxes only ever gets this one entry:
					// seriesNumber, pointIndex, anchor and isNegative.
					entries.Clear();
					entries.Add(new object[] { seriesNumber, pointIndex, anchor, isNegative });
					LayoutBoxes(context, model, entries);
				}
			}
		}
		else
		{
			for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
			{
				int category = categoryIndex;
				// In this branch only the 270 to 360 range walks categories backwards.
				if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270 && model.__n785f3ec7eb32f30b90cd0fcf() < 360)
				{
					category = categoryCount - 1 - category;
				}
				int label = int.Parse(categories[category].ToString());
				label = ChartLabelLayout.pad(indexMap, label, model.__n9f14025af0065b30e47e23eb());
				int slot = ChartLabelLayout.pac(indexMap, label, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n9f14025af0065b30e47e23eb());
				float slotOffset = (float)(cellWidth * slot);
				float position = model.aghe().ageh() + slotOffset + segmentGap / 2f;

				for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
				{
					// Series run first to last here, mirrored in the 270 to 360 range and mirrored
					// again when seriesAxis's flag is set.
					int seriesPosition = seriesIndex;
					if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270 && model.__n785f3ec7eb32f30b90cd0fcf() < 360)
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}
					if (seriesAxis.__n2c624232cdd221771294dfbb())
					{
						seriesPosition = seriesList.Count - 1 - seriesPosition;
					}
					ChartSeries2 series = (ChartSeries2)seriesList[seriesPosition];
					int seriesNumber = series.avkt();
					DataPointCollection2 points = series.avkj();
					int pointIndex = category;
					if (categoryAxis.__n2c624232cdd221771294dfbb())
					{
						pointIndex = categoryCount - 1 - category;
					}

					DataPoint point = points.aeoa(pointIndex);
					if (point == null || point.__n5feceb66ffc86f38d952786c())
					{
						continue;
					}

					double value = valueAxis.__n19581e27de7ced00ff1ce50b(point.__n3fdba35f04dc8c462986c992());
					float length = (float)MathHelper3.rcf(baseValue, value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghe().agen();
					if (valueAxis.__n2c624232cdd221771294dfbb())
					{
						length = -length;
					}

					// Painting and anchoring use the one-based series number, matching the first
					// branch.
					PaintSliceSegments(context, point, model, offset, length, position, segmentWidth, segmentDepth, seriesNumber + 1, seriesList.Count);
					bool isNegative = MathHelper3.rcf((double)length, 0d) < 0d;

					PointF anchor = GetArcPoint(model, offset, length, position, segmentWidth, segmentDepth, seriesNumber + 1, seriesList.Count, isNegative);
					entries.Clear();
					entries.Add(new object[] { seriesNumber, pointIndex, anchor, isNegative });
					LayoutBoxes(context, model, entries);
				}
			}
		}
	}
}
