/*
 * Builds rows of stacked 3D band shapes for a chart area and places their labels. A baseline row
 * holds one control-point array per category at the given baseline. Each series then adds a row at
 * the cumulative height of that series and every earlier one, optionally as a percentage of the
 * column's absolute total. The rows and each series' last non-empty point go to DrawSegments, and
 * the label entries go to BarChartLayout.PlaceRows. SplitSegments cuts a band into cube blocks,
 * splitting a span where TryIntersect finds that the front and back top edges cross.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ArcFaceRenderer
{
	internal static void SubdivideCurve(RenderContext context, ChartArea area, float baseline, double scale, bool percentStacked)
	{
		ArrayList labels = new ArrayList();
		LayoutEngine engine = area.akaz();
		AxisRange valueRange = area.akbb();
		AxisRange categoryRange = area.akau();
		// Both settings are read as percentages, so 80 becomes 0.8.
		float widthRatio = area.__nb7a56873cd771f2c446d369b() / 100f;
		float gapRatio = area.__n5f9c4ab08cac7457e9111a30() / 100f;
		float origin = 0f;
		// The origin is the pixel position of value zero, taken as max/(max-min) of the plot
		// extent from one edge; the range flag chooses the edge.
		if (valueRange.__n2c624232cdd221771294dfbb())
		{
			// Example: edge 300, extent 200, range -10..10 gives 300 - 10/20*200 = 200.
			origin = (float)area.akbf().aftc() - (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * area.akbf().aftf();
		}
		else
		{
			// With the same numbers, (300-200) + 100 also gives 200, measured from the opposite
			// edge.
			origin = (float)(area.akbf().aftc() - area.akbf().aftf()) + (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * area.akbf().aftf();
		}
		AxisScale scaleUnit = categoryRange.__nd4735e3a265e16eee03f5971();
		int minCategory = (int)categoryRange.__nf5ca38f748a1d6eaf726b8a4();
		int maxCategory = (int)categoryRange.__nb17ef6d19c7a5b1ee83b907c();
		int intervals = 0;
		bool centered;
		if (categoryRange.__n5feceb66ffc86f38d952786c())
		{
			centered = true;
		}
		else
		{
			centered = area.__ne29c9c180c6279b0b02abd6a();
		}
		// Centered points need one slot per category, so the count is one larger; otherwise the
		// count is the gaps between ends, and it is kept at least 1 so the division below never
		// divides by zero.
		if (centered)
		{
			intervals = GridRenderer.DateDifference(scaleUnit, maxCategory, minCategory, area.__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			intervals = GridRenderer.DateDifference(scaleUnit, maxCategory, minCategory, area.__n7a61b53701befdae0eeeffae());
			if (intervals == 0)
			{
				intervals = 1;
			}
		}
		float step = area.akbf().aftd() / intervals;
		// Example: a step of 40, a width ratio of 0.8 and a gap ratio of 0.5 give 40*0.8/1.5 ≈
		// 21.3.
		float width = step * widthRatio / (1f + gapRatio);
		ArrayList categories = ListBuilder.awya(area.akaz().omi(), area.__n7a61b53701befdae0eeeffae());
		int categoryCount = categories.Count;
		ArrayList rows = new ArrayList();
		ArrayList baseRow = new ArrayList();
		int baseIndex = 0;
		// The baseline row places every category at its slot position with the fixed baseline
		// height, so the first series has a row below it.
		while (baseIndex < categoryCount)
		{
			int category = int.Parse(categories[baseIndex].ToString());
			category = GridRenderer.StartOfInterval(scaleUnit, category, area.__n7a61b53701befdae0eeeffae());
			int position = GridRenderer.DateDifference(scaleUnit, category, (int)categoryRange.__nf5ca38f748a1d6eaf726b8a4(), area.__n7a61b53701befdae0eeeffae());
			float offset = step * (float)position;
			float left = area.akbf().aftb() + offset;
			if (centered)
			{
				left += step / 2f;
			}
			PointF[] basePoints = ComputeControlPoints(area, left, width, baseline, context);
			baseRow.Add(basePoints);
			baseIndex++;
		}
		rows.Add(baseRow);
		IList seriesList = engine.omr();
		// Each series slot keeps the last non-empty point that series showed, and DrawSegments
		// receives all of them.
		DataPoint2[] lastPoints = new DataPoint2[seriesList.Count];
		ArrayList previousRow = null;
		int seriesIndex = 0;
		while (seriesIndex < seriesList.Count)
		{
			DataSeries2 series = (DataSeries2)seriesList[seriesIndex];
			int seriesId = series.afwg();
			int stackDepth = seriesIndex;
			ValueList values = series.afvs();
			ArrayList row = new ArrayList();
			if (seriesIndex == 0)
			{
				previousRow = baseRow;
			}
			int column = 0;
			while (column < categoryCount)
			{
				int categoryValue = int.Parse(categories[column].ToString());
				categoryValue = GridRenderer.StartOfInterval(scaleUnit, categoryValue, area.__n7a61b53701befdae0eeeffae());
				int slot = GridRenderer.DateDifference(scaleUnit, categoryValue, (int)categoryRange.__nf5ca38f748a1d6eaf726b8a4(), area.__n7a61b53701befdae0eeeffae());
				float slotOffset = step * (float)slot;
				float pointX = area.akbf().aftb() + slotOffset;
				if (centered)
				{
					pointX += step / 2f;
				}
				int pointIndex = column;
				// With the range flag set, the data index is read from the end, so column 0 takes
				// the last point.
				if (categoryRange.__n2c624232cdd221771294dfbb())
				{
					pointIndex = categoryCount - 1 - column;
				}
				DataPoint2 point = values.hgz(pointIndex);
				double value = 0.0;
				double total = 0.0;
				// A missing or empty point leaves value at 0, so its shape sits on the zero line.
				// Otherwise the values of every existing point at the same index in earlier series
				// are added to stack it.
				if (point != null && !point.__n5feceb66ffc86f38d952786c())
				{
					lastPoints[seriesIndex] = point;
					value = point.__n8527a891e224136950ff32ca();
					int lower = 0;
					while (lower < stackDepth)
					{
						DataPoint2 below = ((DataSeries2)seriesList[lower]).afvs().hgz(pointIndex);
						if (below != null)
						{
							value += below.__n8527a891e224136950ff32ca();
						}
						lower++;
					}
				}
				// The total sums the absolute values of all non-empty points in this column across
				// every series, and it is only used in percent mode.
				int other = 0;
				while (other < seriesList.Count)
				{
					DataPoint2 otherPoint = ((DataSeries2)seriesList[other]).afvs().hgz(pointIndex);
					if (otherPoint != null && !otherPoint.__n5feceb66ffc86f38d952786c())
					{
						total += Math.Abs(otherPoint.__n8527a891e224136950ff32ca());
					}
					other++;
				}
				float height;
				if (percentStacked)
				{
					// A zero total means a zero stacked value; a unit divisor keeps the shape
					// on the zero line and the row aligned by index.
					if (total == 0.0)
					{
						total = 1.0;
					}
					// Example: value 30, total 60, range 0..100 and extent 200 give 30*100/60 =
					// 50, then 50/100*200 = 100 pixels.
					height = (float)Math.Abs(value) * 100f / (float)total / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * area.akbf().aftf();
				}
				else
				{
					height = (float)Math.Abs(value) / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * area.akbf().aftf();
				}
				float top;
				// Height is a magnitude, so the sign of the stacked value picks the side of the
				// origin; the range flag swaps the sides.
				if (valueRange.__n2c624232cdd221771294dfbb())
				{
					if (value <= 0.0)
					{
						top = origin - height;
					}
					else
					{
						top = origin + height;
					}
				}
				else if (value <= 0.0)
				{
					top = origin + height;
				}
				else
				{
					top = origin - height;
				}
				PointF[] points = ComputeControlPoints(area, pointX, width, top, context);
				row.Add(points);
				if (point != null && !point.__n5feceb66ffc86f38d952786c())
				{
					// A flagged series gets a single label, added at the last column, centred on
					// four points from the two middle columns of this row and the row below.
					if (series.afwt())
					{
						if (column == categoryCount - 1)
						{
							// With 4 columns this uses indices 1 and 2. With 5 it uses 1 and then
							// 3 after the odd-count swap. With 1 column both are 0.
							PointF[] first = (PointF[])row[Math.Max(categoryCount / 2 - 1, 0)];
							PointF[] second = (PointF[])row[categoryCount / 2];
							PointF[] firstBelow = (PointF[])previousRow[Math.Max(categoryCount / 2 - 1, 0)];
							PointF[] secondBelow = (PointF[])previousRow[categoryCount / 2];
							if (categoryCount % 2 != 0 && categoryCount > 1)
							{
								second = (PointF[])row[categoryCount / 2 + 1];
								secondBelow = (PointF[])previousRow[categoryCount / 2 + 1];
							}
							PointF center = new PointF(0f, 0f);
							// An area value below 90 or at least 270 uses point 0 of each array,
							// and any other value uses point 1.
							if (area.__nc2356069e9d1e79ca9243781() < 90 || area.__nc2356069e9d1e79ca9243781() >= 270)
							{
								center.X = (first[0].X + firstBelow[0].X + second[0].X + secondBelow[0].X) / 4f;
								center.Y = (first[0].Y + firstBelow[0].Y + second[0].Y + secondBelow[0].Y) / 4f;
							}
							else
							{
								center.X = (first[1].X + firstBelow[1].X + second[1].X + secondBelow[1].X) / 4f;
								center.Y = (first[1].Y + firstBelow[1].Y + second[1].Y + secondBelow[1].Y) / 4f;
							}
							// Each label entry is {series id, point index, position}; the centred
							// label uses index 0.
							object[] centerLabel = new object[3] { seriesId, 0, center };
							labels.Add(centerLabel);
						}
					}
					else
					{
						PointF anchor = new PointF(0f, 0f);
						// The anchor is vertically midway between this shape's point and the
						// matching point in the row below.
						PointF[] belowPoints = (PointF[])previousRow[column];
						if (area.__nc2356069e9d1e79ca9243781() < 90 || area.__nc2356069e9d1e79ca9243781() >= 270)
						{
							anchor.X = points[0].X;
							anchor.Y = (belowPoints[0].Y + points[0].Y) / 2f;
						}
						else
						{
							anchor.X = points[1].X;
							anchor.Y = (belowPoints[1].Y + points[1].Y) / 2f;
						}
						object[] pointLabel = new object[3] { seriesId, pointIndex, anchor };
						labels.Add(pointLabel);
					}
				}
				column++;
			}
			// The next series measures its labels against this row.
			previousRow = row;
			rows.Add(row);
			seriesIndex++;
		}
		DrawSegments(context, area, lastPoints, rows);
		BarChartLayout.PlaceRows(context, area, labels);
	}

	private static void SplitSegments(RenderContext context, ChartArea area, DataPoint2 point, IList pairs)
	{
		// At least two front/back pairs (four entries) are needed to form one span.
		if (pairs.Count < 4)
		{
			return;
		}
		if (point == null)
		{
			return;
		}
		// Entries alternate front and back arrays, each holding a top point at [0] and a bottom
		// point at [1].
		int count = pairs.Count / 2;
		PointF[] frontTop = new PointF[count];
		PointF[] frontBottom = new PointF[count];
		PointF[] backTop = new PointF[count];
		PointF[] backBottom = new PointF[count];
		int pairIndex = 0;
		while (pairIndex < pairs.Count)
		{
			PointF[] front = (PointF[])pairs[pairIndex];
			PointF[] back = (PointF[])pairs[pairIndex + 1];
			frontTop[pairIndex / 2] = front[0];
			frontBottom[pairIndex / 2] = front[1];
			backTop[pairIndex / 2] = back[0];
			backBottom[pairIndex / 2] = back[1];
			pairIndex += 2;
		}
		int index = 1;
		while (index < count)
		{
			PointF[] face = new PointF[8];
			PointF topCrossing;
			// If the front and back top edges do not cross inside the span, one eight-point block
			// covers the whole span.
			if (!TryIntersect(frontTop[index - 1], frontTop[index], backTop[index - 1], backTop[index], out topCrossing))
			{
				face[0] = frontTop[index - 1];
				face[1] = frontTop[index];
				face[2] = frontBottom[index];
				face[3] = frontBottom[index - 1];
				face[4] = backTop[index - 1];
				face[5] = backTop[index];
				face[6] = backBottom[index];
				face[7] = backBottom[index - 1];
				DrawCubeFaces(context, area, point, face);
			}
			else
			{
				PointF bottomCrossing;
				// When both the top and bottom edges cross, the span is drawn as two blocks that
				// meet at the crossing points, so each block keeps one side in front.
				if (TryIntersect(frontBottom[index - 1], frontBottom[index], backBottom[index - 1], backBottom[index], out bottomCrossing))
				{
					face[0] = frontTop[index - 1];
					face[1] = topCrossing;
					face[2] = bottomCrossing;
					face[3] = frontBottom[index - 1];
					face[4] = backTop[index - 1];
					face[5] = topCrossing;
					face[6] = bottomCrossing;
					face[7] = backBottom[index - 1];
					DrawCubeFaces(context, area, point, face);
					face[0] = topCrossing;
					face[1] = frontTop[index];
					face[2] = frontBottom[index];
					face[3] = bottomCrossing;
					face[4] = topCrossing;
					face[5] = backTop[index];
					face[6] = backBottom[index];
					face[7] = bottomCrossing;
					DrawCubeFaces(context, area, point, face);
				}
			}
			index++;
		}
		// The ribbon is drawn after all the blocks, from the full edge arrays.
		DrawRibbon(context, area, point, frontTop, frontBottom, backTop, backBottom);
	}

	/// <summary>
	/// Finds where two segments cross using the slope-intercept form. Vertical or parallel segments
	/// return false.
	/// </summary>
	private static bool TryIntersect(PointF start1, PointF end1, PointF start2, PointF end2, out PointF crossing)
	{
		crossing = new PointF(0f, 0f);
		if (start1.X == end1.X)
		{
			return false;
		}
		if (start2.X == end2.X)
		{
			return false;
		}
		float slope1 = (start1.Y - end1.Y) / (start1.X - end1.X);
		float intercept1 = start1.Y - slope1 * start1.X;
		float slope2 = (start2.Y - end2.Y) / (start2.X - end2.X);
		float intercept2 = start2.Y - slope2 * start2.X;
		if (slope1 == slope2)
		{
			return false;
		}
		// Example: (0,0)-(10,10) and (0,10)-(10,0) have slopes 1 and -1 and intercepts 0 and 10,
		// so x = 10/2 = 5 and y = 5.
		crossing.X = (intercept2 - intercept1) / (slope1 - slope2);
		crossing.Y = slope1 * crossing.X + intercept1;
		// The crossing counts only if it lies strictly inside both x ranges, with both segments
		// running the same x direction; endpoints touching do not count.
		if (start1.X < crossing.X && end1.X > crossing.X && start2.X < crossing.X && end2.X > crossing.X)
		{
			return true;
		}
		if (start1.X > crossing.X && end1.X < crossing.X && start2.X > crossing.X && end2.X < crossing.X)
		{
			return true;
		}
		return false;
	}
}
