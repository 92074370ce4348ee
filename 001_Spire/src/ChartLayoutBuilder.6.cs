/*
 * Builds stacked band geometry for a chart. A base row of endpoint arrays sits at baseY, and each
 * series adds one row above it. Each row's height at a category is the running sum of that series'
 * value and all earlier series' values there, scaled either directly or as a percent of the
 * category's absolute total. DrawBranch spaces categories evenly across ager(), but hands off to
 * DrawBranchAt when the category axis position is Right, and DrawBranchAt places categories by
 * offsets from AxisLabelLayout.paf. Both pass the rows and each series' last drawn point to
 * RenderBands, then one label anchor per drawn point to ChartLabelLayout2.PlaceNodes.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutBuilder
{
	internal static void DrawBranch(RenderContext2 context, ChartModel2 chart, float baseY, double baseValue, int count, bool percentStacked)
	{
		// With fewer than two categories nothing is drawn. This check runs before the
		// Right-position hand-off, so DrawBranchAt is skipped as well.
		if (count < 2)
		{
			return;
		}
		ChartBuilder builder = chart.aghe();
		AxisScale valueAxis = chart.aghg();
		AxisScale categoryAxis = chart.__n6b51d431df5d7f141cbececc();
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Right)
		{
			DrawBranchAt(context, chart, baseY, baseValue, percentStacked);
			return;
		}
		float gapRatio = chart.__n535fa30d7e25dd8a49f15367() / 100f;
		float overlapRatio = chart.__nc2356069e9d1e79ca9243781() / 100f;
		// zeroY is the pixel line from which stacked offsets are measured. Example: __nb17…=100,
		// __nf5…=-50, aget()=300, agep()=400 gives 100/150*300=200. The first branch then yields
		// 400-200=200 and the second (400-300)+200=300.
		float zeroY;
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			zeroY = (float)chart.aghk().agep() - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.aghk().aget();
		}
		else
		{
			zeroY = (float)(chart.aghk().agep() - chart.aghk().aget()) + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.aghk().aget();
		}
		ArrayList labels = new ArrayList();
		bool centered = categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c();
		int slots;
		// Centered categories use one slot each; otherwise the categories mark slot edges.
		// Example: with count=5 and ager()=400, non-centered gives 4 slots of 100 and x at
		// agen()+0…400, while centered gives 5 slots of 80 and x at agen()+40, 120, and so on.
		if (centered)
		{
			slots = count;
		}
		else
		{
			slots = count - 1;
			if (slots == 0)
			{
				slots = 1;
			}
		}
		float step = chart.aghk().ager() / slots;
		// Example: step=100, gap 150 and overlap 50 give 100*1.5/1.5=100.
		float barWidth = step * gapRatio / (1f + overlapRatio);
		ArrayList bands = new ArrayList();
		ArrayList baseRow = new ArrayList();
		// The base row holds one endpoint array per category at baseY. The first series' labels
		// are centered between this row and that series' own row.
		for (int index = 0; index < count; index++)
		{
			float x = chart.aghk().agen() + step * index;
			if (centered)
			{
				x += step / 2f;
			}
			baseRow.Add(ComputeEndpoints(chart, x, barWidth, baseY, context));
		}
		bands.Add(baseRow);
		IList seriesList = builder.avme();
		// Each slot keeps the last point of that series that was non-null and not flagged. It
		// stays null if the series has no such point.
		DataPoint3[] lastPoints = new DataPoint3[seriesList.Count];
		ArrayList previousRow = null;
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			ChartSeries3 series = (ChartSeries3)seriesList[seriesIndex];
			int seriesId = series.avky();
			PointCollection points = series.avko();
			ArrayList row = new ArrayList();
			if (seriesIndex == 0)
			{
				previousRow = baseRow;
			}
			for (int index = 0; index < count; index++)
			{
				float x = chart.aghk().agen() + step * index;
				if (centered)
				{
					x += step / 2f;
				}
				int pointIndex = index;
				// A reversed category axis reads points from the far end. Example: with count=4,
				// index 0 reads point 3, while x is still taken from index 0.
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					pointIndex = count - 1 - index;
				}
				DataPoint3 point = points.aeog(pointIndex);
				double stacked = 0d;
				double total = 0d;
				// stacked adds this point's value to the values of every earlier series at the
				// same pointIndex, skipping only null entries.
				if (point != null && !point.__n5feceb66ffc86f38d952786c())
				{
					lastPoints[seriesIndex] = point;
					stacked = point.__n3fdba35f04dc8c462986c992();
					for (int previous = 0; previous < seriesIndex; previous++)
					{
						DataPoint3 below = ((ChartSeries3)seriesList[previous]).avko().aeog(pointIndex);
						if (below != null)
						{
							stacked += below.__n3fdba35f04dc8c462986c992();
						}
					}
				}
				// total sums absolute values over all series at this category. It is only used in
				// percent mode.
				for (int other = 0; other < seriesList.Count; other++)
				{
					DataPoint3 otherPoint = ((ChartSeries3)seriesList[other]).avko().aeog(pointIndex);
					if (otherPoint != null)
					{
						total += Math.Abs(otherPoint.__n3fdba35f04dc8c462986c992());
					}
				}
				float offset;
				if (percentStacked)
				{
					if (total == 0d)
					{
						// A category with a zero total sits at zero in percent mode. It still adds
						// an edge to this row.
						offset = 0f;
					}
					else
					{
						// Example: stacked=30 and total=120 give 25 percent. With a value range of
						// 100 and aget()=300, that is 75 pixels.
						offset = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.aghk().aget();
					}
				}
				else
				{
					offset = (float)Math.Abs(stacked) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.aghk().aget();
				}
				float y;
				// The sign of stacked and the value-axis flag together choose the side of zeroY. A
				// zero stack always lands exactly on zeroY.
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					y = stacked <= 0d ? zeroY - offset : zeroY + offset;
				}
				else
				{
					y = stacked <= 0d ? zeroY + offset : zeroY - offset;
				}
				PointF[] endpoints = ComputeEndpoints(chart, x, barWidth, y, context);
				// The endpoint is added before the skip below, so every row keeps count entries
				// and previousRow[index] stays aligned across rows.
				row.Add(endpoints);
				if (point == null || point.__n5feceb66ffc86f38d952786c())
				{
					continue;
				}
				PointF[] belowEndpoints = (PointF[])previousRow[index];
				// Angles from 0 to 89 and from 270 up anchor labels on endpoint 0; anything else
				// anchors them on endpoint 1.
				int side = (chart.__n785f3ec7eb32f30b90cd0fcf() < 90 || chart.__n785f3ec7eb32f30b90cd0fcf() >= 270) ? 0 : 1;
				PointF labelPoint = new PointF(0f, 0f);
				labelPoint.X = endpoints[side].X;
				// The label sits vertically halfway between this row and the row beneath it, which
				// centers it in the band.
				labelPoint.Y = (belowEndpoints[side].Y + endpoints[side].Y) / 2f;
				labels.Add(new object[] { seriesId, pointIndex, labelPoint });
			}
			bands.Add(row);
			// The next series measures its labels against this row.
			previousRow = row;
		}
		RenderBands(context, chart, lastPoints, bands);
		ChartLabelLayout2.PlaceNodes(context, chart, labels);
	}

	/// <summary>
	/// This path runs when the category axis is positioned Right. It takes no count: the category
	/// list it collects sets the number of columns, and it has no check for fewer than two
	/// categories.
	/// </summary>
	internal static void DrawBranchAt(RenderContext2 context, ChartModel2 chart, float baseY, double baseValue, bool percentStacked)
	{
		ChartBuilder builder = chart.aghe();
		AxisScale valueAxis = chart.aghg();
		AxisScale categoryAxis = chart.__n6b51d431df5d7f141cbececc();
		float gapRatio = chart.__n535fa30d7e25dd8a49f15367() / 100f;
		float overlapRatio = chart.__nc2356069e9d1e79ca9243781() / 100f;
		float zeroY;
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			zeroY = (float)chart.aghk().agep() - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.aghk().aget();
		}
		else
		{
			zeroY = (float)(chart.aghk().agep() - chart.aghk().aget()) + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.aghk().aget();
		}
		ArrayList labels = new ArrayList();
		SeriesRange range = categoryAxis.__n4523540f1504cd17100c4835();
		// The axis bounds are truncated to int before they are passed to paf.
		int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		bool centered = categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c();
		int slots;
		if (centered)
		{
			// paf gives the span between the bounds. Centered layouts add one slot so every
			// category gets its own slot.
			slots = AxisLabelLayout.paf(range, maximum, minimum, chart.__n9f14025af0065b30e47e23eb()) + 1;
		}
		else
		{
			slots = AxisLabelLayout.paf(range, maximum, minimum, chart.__n9f14025af0065b30e47e23eb());
			if (slots == 0)
			{
				slots = 1;
			}
		}
		float step = chart.aghk().ager() / slots;
		float barWidth = step * gapRatio / (1f + overlapRatio);
		// Each collected entry is later parsed with int.Parse, which throws FormatException on
		// text that is not an integer.
		ArrayList categories = ChartLayoutHelper2.CollectDescendants(chart.aghe().avlv(), chart.__n9f14025af0065b30e47e23eb());
		int categoryCount = categories.Count;
		ArrayList bands = new ArrayList();
		ArrayList baseRow = new ArrayList();
		for (int index = 0; index < categoryCount; index++)
		{
			int value = int.Parse(categories[index].ToString());
			// The parsed value is transformed by pag, then converted by paf into a slot offset
			// from the axis bound. Example: an offset of 3 with step=50 puts x at agen()+150, plus
			// 25 when centered.
			value = AxisLabelLayout.pag(range, value, chart.__n9f14025af0065b30e47e23eb());
			int offsetIndex = AxisLabelLayout.paf(range, value, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb());
			float x = chart.aghk().agen() + (float)(step * offsetIndex);
			if (centered)
			{
				x += step / 2f;
			}
			baseRow.Add(ComputeEndpoints(chart, x, barWidth, baseY, context));
		}
		bands.Add(baseRow);
		IList seriesList = builder.avme();
		DataPoint3[] lastPoints = new DataPoint3[seriesList.Count];
		ArrayList previousRow = null;
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			ChartSeries3 series = (ChartSeries3)seriesList[seriesIndex];
			int seriesId = series.avky();
			PointCollection points = series.avko();
			ArrayList row = new ArrayList();
			if (seriesIndex == 0)
			{
				previousRow = baseRow;
			}
			for (int index = 0; index < categoryCount; index++)
			{
				int value = int.Parse(categories[index].ToString());
				value = AxisLabelLayout.pag(range, value, chart.__n9f14025af0065b30e47e23eb());
				int offsetIndex = AxisLabelLayout.paf(range, value, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb());
				float x = chart.aghk().agen() + (float)(step * offsetIndex);
				if (centered)
				{
					x += step / 2f;
				}
				int pointIndex = index;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					// Reversal counts down from the collected category count, so point lookup and
					// x position come from opposite ends of the list.
					pointIndex = categoryCount - 1 - index;
				}
				DataPoint3 point = points.aeog(pointIndex);
				double stacked = 0d;
				double total = 0d;
				if (point != null && !point.__n5feceb66ffc86f38d952786c())
				{
					lastPoints[seriesIndex] = point;
					stacked = point.__n3fdba35f04dc8c462986c992();
					for (int previous = 0; previous < seriesIndex; previous++)
					{
						DataPoint3 below = ((ChartSeries3)seriesList[previous]).avko().aeog(pointIndex);
						if (below != null)
						{
							stacked += below.__n3fdba35f04dc8c462986c992();
						}
					}
				}
				for (int other = 0; other < seriesList.Count; other++)
				{
					DataPoint3 otherPoint = ((ChartSeries3)seriesList[other]).avko().aeog(pointIndex);
					// When the current point is flagged, no total is built. In percent mode that
					// category then sits at zero.
					if (otherPoint == null || (point != null && point.__n5feceb66ffc86f38d952786c()))
					{
						continue;
					}
					// Unlike DrawBranch, values are only totalled when the current point is
					// present and not flagged.
					total += Math.Abs(otherPoint.__n3fdba35f04dc8c462986c992());
				}
				float offset;
				if (percentStacked)
				{
					if (total == 0d)
					{
						offset = 0f;
					}
					else
					{
						offset = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.aghk().aget();
					}
				}
				else
				{
					offset = (float)Math.Abs(stacked) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.aghk().aget();
				}
				float y;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					y = stacked <= 0d ? zeroY - offset : zeroY + offset;
				}
				else
				{
					y = stacked <= 0d ? zeroY + offset : zeroY - offset;
				}
				PointF[] endpoints = ComputeEndpoints(chart, x, barWidth, y, context);
				row.Add(endpoints);
				if (point == null || point.__n5feceb66ffc86f38d952786c())
				{
					continue;
				}
				// Rows here hold categoryCount entries, so this index matches the row beneath.
				PointF[] belowEndpoints = (PointF[])previousRow[index];
				int side = (chart.__n785f3ec7eb32f30b90cd0fcf() < 90 || chart.__n785f3ec7eb32f30b90cd0fcf() >= 270) ? 0 : 1;
				PointF labelPoint = new PointF(0f, 0f);
				labelPoint.X = endpoints[side].X;
				labelPoint.Y = (belowEndpoints[side].Y + endpoints[side].Y) / 2f;
				labels.Add(new object[] { seriesId, pointIndex, labelPoint });
			}
			bands.Add(row);
			previousRow = row;
		}
		// Bands are rendered before label placement, the same order as in DrawBranch.
		RenderBands(context, chart, lastPoints, bands);
		ChartLabelLayout2.PlaceNodes(context, chart, labels);
	}
}
