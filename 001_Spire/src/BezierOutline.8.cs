/*
 * Lays out a stacked chart as rows of shapes and positions a label for each plotted point. Each
 * method turns a category position and a pixel level into a PointF[] through ComputeControlPoints:
 * one row at the baseline, then one row per series at that series' cumulative stacked value.
 * Consecutive rows bound one band per series, and BuildRibbons receives all rows together. Each
 * label point sits halfway between a row and the row before it, and ChartLayout2.LayoutBoxes
 * receives the collected labels. The first overload handles evenly spaced categories and hands
 * date axes to the second, which places points by date slot.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BezierOutline
{
	/// <summary>
	/// Places pointCount categories at equal spacing, unless the category axis reports
	/// LabelPosition.Date. Then the call is passed on to the overload that takes no count.
	/// </summary>
	internal static void LayoutNodes(RenderContext3 context, ChartModel model, float baseline, double scale, int pointCount, bool percentStacked)
	{
		// A single category gives no span to draw across, so nothing is built and no labels are
		// sent on.
		if (pointCount < 2)
		{
			return;
		}
		ChartBuilder builder = model.aggy();
		_ = builder.Count;
		AxisScale2 valueAxis = model.agha();
		AxisScale2 categoryAxis = model.__n6b51d431df5d7f141cbececc();
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Date)
		{
			LayoutNodes(context, model, baseline, scale, percentStacked);
			return;
		}
		// Both settings are read as percents. For example, 150 becomes 1.5.
		float gapRatio = model.__n535fa30d7e25dd8a49f15367() / 100f;
		float overlapRatio = model.__nc2356069e9d1e79ca9243781() / 100f;
		model.__nb7a56873cd771f2c446d369b();
		float zeroLine = 0f;
		// zeroLine is the pixel level of value 0, found from the value axis range and
		// model.aghe(). With agej 400, agen 300, maximum 100 and minimum -50, the flagged branch
		// gives 400 - 100/150*300 = 200. The other branch gives (400 - 300) + 200 = 300.
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			zeroLine = (float)model.aghe().agej() - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghe().agen();
		}
		else
		{
			zeroLine = (float)(model.aghe().agej() - model.aghe().agen()) + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghe().agen();
		}
		ArrayList labels = new ArrayList();
		int slotCount = 0;
		// Centered layouts give each point its own slot and place the point in its middle.
		// Otherwise points sit on slot edges, so n points need n - 1 slots. For example, 5 points
		// take 4 slots, with the first and last on the ends of agel.
		bool centered = categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c();
		if (centered)
		{
			slotCount = pointCount;
		}
		else
		{
			slotCount = pointCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		float slotWidth = model.aghe().agel() / slotCount;
		// Worked example: slotWidth 80, gap 1.5 and overlap 0.5 give 80 * 1.5 / 1.5 = 80.
		float pointWidth = slotWidth * gapRatio / (1f + overlapRatio);
		ArrayList rows = new ArrayList();
		ArrayList baseRow = new ArrayList();
		for (int index = 0; index < pointCount; index++)
		{
			float position = model.aghe().ageh() + slotWidth * index;
			if (centered)
			{
				position += slotWidth / 2f;
			}
			// The baseline row is the lower edge of the first series' band and the reference for
			// its labels.
			PointF[] basePoints = ComputeControlPoints(model, position, pointWidth, baseline, context);
			baseRow.Add(basePoints);
		}
		rows.Add(baseRow);
		ArrayList seriesList = builder.avlz();
		// Each time a point is read, this slot is overwritten. It ends up holding the last
		// non-null, unflagged point of each series, or null if there is none.
		DataPoint[] firstPoints = new DataPoint[seriesList.Count];
		ArrayList previousRow = null;
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
			int seriesId = series.avkt();
			DataPointCollection2 seriesPoints = series.avkj();
			ArrayList row = new ArrayList();
			if (seriesIndex == 0)
			{
				previousRow = baseRow;
			}
			for (int index = 0; index < pointCount; index++)
			{
				float position = model.aghe().ageh() + slotWidth * index;
				if (centered)
				{
					position += slotWidth / 2f;
				}
				int pointIndex = index;
				// With the category axis flag set, points are read in reverse order. With 5
				// points, index 1 reads point 3.
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					pointIndex = pointCount - 1 - index;
				}
				DataPoint point = seriesPoints.aeoa(pointIndex);
				double total = 0.0;
				double sum = 0.0;
				// A null or flagged point keeps total at 0. Its shape then lands on zeroLine, but
				// the row still gets an entry.
				if (point != null && !point.__n5feceb66ffc86f38d952786c())
				{
					firstPoints[seriesIndex] = point;
					total = point.__n3fdba35f04dc8c462986c992();
					// Stacking adds the same category's value from every earlier series. Those
					// values are added whether or not they carry the skip flag.
					for (int other = 0; other < seriesIndex; other++)
					{
						DataPoint below = ((ChartSeries2)seriesList[other]).avkj().aeoa(pointIndex);
						if (below != null)
						{
							total += below.__n3fdba35f04dc8c462986c992();
						}
					}
				}
				// The denominator for percent stacking adds the absolute value of every non-null
				// point in the category, flagged or not.
				for (int other = 0; other < seriesList.Count; other++)
				{
					DataPoint item = ((ChartSeries2)seriesList[other]).avkj().aeoa(pointIndex);
					if (item != null)
					{
						sum += Math.Abs(item.__n3fdba35f04dc8c462986c992());
					}
				}
				float offset;
				if (percentStacked)
				{
					// With no data in the category there is no percentage; the point sits on the
					// zero line, so this row stays as long as the other rows.
					if (sum == 0.0)
					{
						offset = 0f;
					}
					else
					{
						// Worked example: total 30, sum 120, range 100 and agen 300. That is 25
						// percent, so 25/100*300 = 75 pixels.
						offset = (float)Math.Abs(total) * 100f / (float)sum / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghe().agen();
					}
				}
				else
				{
					// The absolute value scaled to pixels. The sign of total picks the direction
					// below.
					offset = (float)Math.Abs(total) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghe().agen();
				}
				float level;
				// The value axis flag swaps which side of zeroLine positive totals go to. A total
				// of exactly 0 follows the non-positive branch, but its offset is 0 either way.
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					if (total <= 0.0)
					{
						level = zeroLine - offset;
					}
					else
					{
						level = zeroLine + offset;
					}
				}
				else if (total <= 0.0)
				{
					level = zeroLine + offset;
				}
				else
				{
					level = zeroLine - offset;
				}
				// The shape is added before the skip test, so every row keeps one entry per index.
				// That keeps previousRow[index] aligned with the current index.
				PointF[] shape = ComputeControlPoints(model, position, pointWidth, level, context);
				row.Add(shape);
				if (point == null || point.__n5feceb66ffc86f38d952786c())
				{
					continue;
				}
				PointF labelPoint = new PointF(0f, 0f);
				PointF[] previous = (PointF[])previousRow[index];
				// The angle value picks which control point anchors the label: index 0 when it is
				// below 90 or at least 270, index 1 otherwise.
				if (model.__n785f3ec7eb32f30b90cd0fcf() < 90 || model.__n785f3ec7eb32f30b90cd0fcf() >= 270)
				{
					labelPoint.X = shape[0].X;
					// The label sits halfway up the band. For example, a previous Y of 300 and a
					// current Y of 220 give 260.
					labelPoint.Y = (previous[0].Y + shape[0].Y) / 2f;
				}
				else
				{
					labelPoint.X = shape[1].X;
					labelPoint.Y = (previous[1].Y + shape[1].Y) / 2f;
				}
				// Each label entry is an object array of series id, point index and position, in
				// that order.
				labels.Add(new object[] { seriesId, pointIndex, labelPoint });
			}
			rows.Add(row);
			previousRow = row;
		}
		// rows holds the baseline row followed by one row per series, in series order.
		BuildRibbons(context, model, firstPoints, rows);
		ChartLayout2.LayoutBoxes(context, model, labels);
	}

	/// <summary>
	/// Date-axis layout. Slots are counted in the axis unit between the category axis minimum and
	/// maximum. Each category value is mapped to its slot, so categories may be unevenly spaced.
	/// </summary>
	internal static void LayoutNodes(RenderContext3 context, ChartModel model, float baseline, double scale, bool percentStacked)
	{
		ChartBuilder builder = model.aggy();
		_ = builder.Count;
		AxisScale2 valueAxis = model.agha();
		AxisScale2 categoryAxis = model.__n6b51d431df5d7f141cbececc();
		float gapRatio = model.__n535fa30d7e25dd8a49f15367() / 100f;
		float overlapRatio = model.__nc2356069e9d1e79ca9243781() / 100f;
		model.__nb7a56873cd771f2c446d369b();
		float zeroLine = 0f;
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			zeroLine = (float)model.aghe().agej() - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghe().agen();
		}
		else
		{
			zeroLine = (float)(model.aghe().agej() - model.aghe().agen()) + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghe().agen();
		}
		ArrayList labels = new ArrayList();
		PairedIndex unit = categoryAxis.__n4523540f1504cd17100c4835();
		int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int slotCount = 0;
		bool centered = categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c();
		if (centered)
		{
			// pac gives the number of unit steps between maximum and minimum. Centering adds one
			// slot so that each step gets its own middle.
			slotCount = ChartLabelLayout.pac(unit, maximum, minimum, model.__n9f14025af0065b30e47e23eb()) + 1;
		}
		else
		{
			slotCount = ChartLabelLayout.pac(unit, maximum, minimum, model.__n9f14025af0065b30e47e23eb());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		float slotWidth = model.aghe().agel() / slotCount;
		float pointWidth = slotWidth * gapRatio / (1f + overlapRatio);
		// Category values arrive as objects. They are parsed below with int.Parse, which throws
		// FormatException on text that is not an integer.
		ArrayList categories = AxisLabelLayout.CollectDescendants(model.aggy().avlq(), model.__n9f14025af0065b30e47e23eb());
		int categoryCount = categories.Count;
		ArrayList rows = new ArrayList();
		ArrayList baseRow = new ArrayList();
		for (int index = 0; index < categoryCount; index++)
		{
			int category = int.Parse(categories[index].ToString());
			category = ChartLabelLayout.pad(unit, category, model.__n9f14025af0065b30e47e23eb());
			// The slot index is measured from the category axis minimum, so a category equal to
			// the minimum falls in slot 0 in the usual case.
			int slotIndex = ChartLabelLayout.pac(unit, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n9f14025af0065b30e47e23eb());
			float position = model.aghe().ageh() + slotWidth * slotIndex;
			if (centered)
			{
				position += slotWidth / 2f;
			}
			PointF[] basePoints = ComputeControlPoints(model, position, pointWidth, baseline, context);
			baseRow.Add(basePoints);
		}
		rows.Add(baseRow);
		ArrayList seriesList = builder.avlz();
		DataPoint[] firstPoints = new DataPoint[seriesList.Count];
		ArrayList previousRow = null;
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
			int seriesId = series.avkt();
			DataPointCollection2 seriesPoints = series.avkj();
			ArrayList row = new ArrayList();
			if (seriesIndex == 0)
			{
				previousRow = baseRow;
			}
			for (int index = 0; index < categoryCount; index++)
			{
				int category = int.Parse(categories[index].ToString());
				category = ChartLabelLayout.pad(unit, category, model.__n9f14025af0065b30e47e23eb());
				int slotIndex = ChartLabelLayout.pac(unit, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n9f14025af0065b30e47e23eb());
				float position = model.aghe().ageh() + slotWidth * slotIndex;
				if (centered)
				{
					position += slotWidth / 2f;
				}
				// Reversal here counts from categoryCount rather than from the slot count. The
				// category order is flipped, not the slot positions.
				int pointIndex = index;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					pointIndex = categoryCount - 1 - index;
				}
				DataPoint point = seriesPoints.aeoa(pointIndex);
				double total = 0.0;
				double sum = 0.0;
				if (point != null && !point.__n5feceb66ffc86f38d952786c())
				{
					firstPoints[seriesIndex] = point;
					total = point.__n3fdba35f04dc8c462986c992();
					for (int other = 0; other < seriesIndex; other++)
					{
						DataPoint below = ((ChartSeries2)seriesList[other]).avkj().aeoa(pointIndex);
						if (below != null)
						{
							total += below.__n3fdba35f04dc8c462986c992();
						}
					}
				}
				for (int other = 0; other < seriesList.Count; other++)
				{
					DataPoint item = ((ChartSeries2)seriesList[other]).avkj().aeoa(pointIndex);
					// Here the skip flag is checked on each item, so flagged points are left out
					// of the denominator.
					if (item != null && !item.__n5feceb66ffc86f38d952786c())
					{
						sum += Math.Abs(item.__n3fdba35f04dc8c462986c992());
					}
				}
				float offset;
				if (percentStacked)
				{
					// As in the evenly spaced layout, a category with no data leaves its point on
					// zeroLine.
					if (sum == 0.0)
					{
						offset = 0f;
					}
					else
					{
						offset = (float)Math.Abs(total) * 100f / (float)sum / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghe().agen();
					}
				}
				else
				{
					offset = (float)Math.Abs(total) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghe().agen();
				}
				float level;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					if (total <= 0.0)
					{
						level = zeroLine - offset;
					}
					else
					{
						level = zeroLine + offset;
					}
				}
				else if (total <= 0.0)
				{
					level = zeroLine + offset;
				}
				else
				{
					level = zeroLine - offset;
				}
				PointF[] shape = ComputeControlPoints(model, position, pointWidth, level, context);
				row.Add(shape);
				if (point == null || point.__n5feceb66ffc86f38d952786c())
				{
					continue;
				}
				PointF labelPoint = new PointF(0f, 0f);
				PointF[] previous = (PointF[])previousRow[index];
				if (model.__n785f3ec7eb32f30b90cd0fcf() < 90 || model.__n785f3ec7eb32f30b90cd0fcf() >= 270)
				{
					labelPoint.X = shape[0].X;
					labelPoint.Y = (previous[0].Y + shape[0].Y) / 2f;
				}
				else
				{
					labelPoint.X = shape[1].X;
					labelPoint.Y = (previous[1].Y + shape[1].Y) / 2f;
				}
				labels.Add(new object[] { seriesId, pointIndex, labelPoint });
			}
			// The next series' labels measure from this row, so it becomes the lower edge of the
			// next band.
			previousRow = row;
			rows.Add(row);
		}
		BuildRibbons(context, model, firstPoints, rows);
		ChartLayout2.LayoutBoxes(context, model, labels);
	}
}
