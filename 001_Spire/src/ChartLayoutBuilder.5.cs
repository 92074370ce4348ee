internal partial struct ChartLayoutBuilder
{
	/// <summary>
	/// For each series, this walks every category, computes where its slot starts and how long its
	/// bar is, and asks ChartLabelLayout2 for an inner arc (length 0) and an outer arc (the
	/// computed length). Label anchors are queued for points that have a value. After the last
	/// category of a series, its segments are drawn and its labels placed, so both lists hold only
	/// one series at a time.
	/// </summary>
	private static void DrawRadial(RenderContext2 context, ChartModel2 model, float baseOffset, double axisMaximum)
	{
		ChartBuilder chartBuilder = model.aghe();
		AxisScale valueAxis = model.aghg();
		AxisScale categoryAxis = model.__n6b51d431df5d7f141cbececc();
		float barRatio = model.__n535fa30d7e25dd8a49f15367() / 100f;
		float gapRatio = model.__nc2356069e9d1e79ca9243781() / 100f;
		System.Collections.ArrayList labels = new System.Collections.ArrayList();
		SeriesRange range = categoryAxis.__n4523540f1504cd17100c4835();
		int fromBase = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int toBase = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int categoryCount = 0;
		bool betweenCategories = categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c();
		if (betweenCategories)
		{
			categoryCount = AxisLabelLayout.paf(range, toBase, fromBase, model.__n9f14025af0065b30e47e23eb()) + 1;
		}
		else
		{
			categoryCount = AxisLabelLayout.paf(range, toBase, fromBase, model.__n9f14025af0065b30e47e23eb());
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}
		float slotSize = model.aghk().ager() / categoryCount;
		// Example: slotSize 40 with ratios of 50 and 150 gives 0.5 and 1.5, so 40 * 0.5 / 2.5 = 8.
		float barWidth = slotSize * barRatio / (1f + gapRatio);
		System.Collections.ArrayList segments = new System.Collections.ArrayList();
		System.Collections.IList seriesList = chartBuilder.avme();
		System.Collections.ArrayList categories = ChartLayoutHelper2.CollectDescendants(model.aghe().avlv(), model.__n9f14025af0065b30e47e23eb());
		int labelCount = categories.Count;
		var angle = model.__n785f3ec7eb32f30b90cd0fcf();
		// An angle outside [0, 360) returns before anything is drawn.
		if (angle < 0 || angle >= 360)
		{
			return;
		}
		bool reverseSeries = angle < 90 || angle >= 270;
		bool reverseCategories = angle >= 180;
		for (int i = 0; i < seriesList.Count; i++)
		{
			int seriesIndex = i;
			if (reverseSeries)
			{
				seriesIndex = seriesList.Count - 1 - seriesIndex;
			}
			if (model.aghi().__n2c624232cdd221771294dfbb())
			{
				seriesIndex = seriesList.Count - 1 - seriesIndex;
			}
			ChartSeries3 series = (ChartSeries3)seriesList[seriesIndex];
			int seriesNumber = series.avky();
			PointCollection points = series.avko();
			DataPoint3 lastPoint = null;
			for (int j = 0; j < labelCount; j++)
			{
				int labelIndex = j;
				if (reverseCategories)
				{
					labelIndex = labelCount - 1 - labelIndex;
				}
				// The category comes from parsing the element's string form, so a non-integer
				// element throws FormatException.
				int category = int.Parse(categories[labelIndex].ToString());
				category = AxisLabelLayout.pag(range, category, model.__n9f14025af0065b30e47e23eb());
				int position = AxisLabelLayout.paf(range, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n9f14025af0065b30e47e23eb());
				float offset = slotSize * position;
				float start = model.aghk().agen() + offset;
				if (betweenCategories)
				{
					// This shifts the start to the middle of the slot.
					start += slotSize / 2f;
				}
				int pointIndex = labelIndex;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					pointIndex = labelCount - 1 - labelIndex;
				}
				DataPoint3 point = points.aeog(pointIndex);
				double value = 0d;
				bool hasValue = point != null && !point.__n5feceb66ffc86f38d952786c();
				if (hasValue)
				{
					value = point.__n3fdba35f04dc8c462986c992();
					lastPoint = point;
				}
				// Example: axisMaximum 100, value 25, an axis from 0 to 100 and a size of 200 give
				// 75 / 100 * 200 = 150.
				float length = (float)(axisMaximum - value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghk().aget();
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					length = -length;
				}
				// Each point appends inner then outer. A point without a value also appends a null
				// after them.
				System.Drawing.PointF[] inner = ChartLabelLayout2.ComputeArcPoints(context, model, baseOffset, 0f, start, barWidth, seriesNumber + 1, seriesList.Count);
				segments.Add(inner);
				System.Drawing.PointF[] outer = ChartLabelLayout2.ComputeArcPoints(context, model, baseOffset, length, start, barWidth, seriesNumber + 1, seriesList.Count);
				segments.Add(outer);
				if (hasValue)
				{
					System.Drawing.PointF labelPoint = new System.Drawing.PointF(0f, 0f);
					// The label sits at the midpoint between the inner and outer arcs, at arc
					// index 0 or 1 depending on the angle.
					int edge = (angle < 90 || angle >= 270) ? 0 : 1;
					labelPoint.X = (inner[edge].X + outer[edge].X) / 2f;
					labelPoint.Y = (inner[edge].Y + outer[edge].Y) / 2f;
					labels.Add(new object[] { seriesNumber, pointIndex, labelPoint });
				}
				else
				{
					segments.Add(null);
				}
			}
			// Only the last point that had a value is passed on, or null if no point in the series
			// had one.
			RenderSegments(context, model, lastPoint, segments);
			segments.Clear();
			ChartLabelLayout2.PlaceNodes(context, model, labels);
			labels.Clear();
		}
	}
}
