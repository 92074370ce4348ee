/*
 * Positions and draws line-type series on a category chart. For the given series, each point
 * becomes a screen position; its line, error bars and drop lines are drawn, and a label row is
 * kept for later. Other line series on the same axis group are also positioned, so high-low lines
 * and up/down bars can be drawn between their tracks at each category. Date category axes are
 * handed to CollectSegments instead. RenderStoredRows later replays the returned rows, reading
 * each as line width, point index, location and category axis, in that order.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	internal static ArrayList LayoutItems(RenderContext context, DataSeries2 series, Rectangle bounds, float baseY, double minValue, int pointCount)
	{
		ArrayList labelRows = new ArrayList();
		ChartModel model = series.moy();
		ArgumentKind[] kinds = new ArgumentKind[2]
		{
			ArgumentKind.Line,
			ArgumentKind.LineMarkers
		};
		AxisKind axisKind = series.mpr();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		// Anything other than Secondary uses the first axis pair.
		if (axisKind != AxisKind.Secondary)
		{
			categoryAxis = model.agdd();
			valueAxis = model.agdk();
		}
		else
		{
			categoryAxis = model.agdc();
			valueAxis = model.agdj();
		}
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AlignMode.Date)
		{
			return CollectSegments(context, series, bounds, baseY, (float)minValue);
		}
		DataSeries allSeries = model.agdh();
		float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;
		// When this value-axis flag is set, max, low and minimum all go through MathUtil2.axcg, so
		// the offset ratio below works in one transformed space.
		double maxValue = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil2.axcg(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		double lowValue = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil2.axcg(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		if (valueAxis.__n3fdba35f04dc8c462986c992())
		{
			minValue = MathUtil2.axcg(minValue);
		}
		bool drawDropLines = series.__n9400f1b21cb527d7fa3d3eab();
		LabelFormat dropLineFormat = series.mpj();
		LabelFormat highLowFormat = series.mpk();
		BandModel upBand = series.mpm();
		BandModel downBand = series.mpn();
		int slotCount;
		int categoryCount = pointCount;
		if (categoryAxis.orp)
		{
			categoryCount = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		}
		// Centered layout gives one slot per category. Otherwise points sit on slot edges, so
		// there is one slot fewer. Example: 400 px wide with 5 categories gives 80 px slots
		// centered, or 100 px slots on edges.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = categoryCount;
		}
		else
		{
			slotCount = categoryCount - 1;
			if (slotCount == 0)
			{
				// A single category would give zero slots and divide by zero on the next line.
				slotCount = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)slotCount;
		ArrayList tracks = new ArrayList();
		ArrayList visiblePoints = new ArrayList();
		IList lineSeries = allSeries.aqsr(axisKind, kinds);
		for (int seriesIndex = 0; seriesIndex < lineSeries.Count; seriesIndex++)
		{
			DataSeries2 current = (DataSeries2)lineSeries[seriesIndex];
			bool isCurrent = current.Equals(series);
			// When this model flag is set, only the given series is laid out.
			if (model.agdw() && !isCurrent)
			{
				continue;
			}
			// Other series matter only for up/down bars and high-low lines, the two series flags
			// tested after this loop, so they are skipped when neither flag is set.
			if (!series.__n6f4b6612125fb3a0daecd279() && !series.__nf5ca38f748a1d6eaf726b8a4() && !isCurrent)
			{
				continue;
			}
			int lineWidth = current.mpu();
			Pen pen = null;
			ArrayList track = new ArrayList();
			ItemCollection points = current.mpg();
			// Every track gets one entry per point index, null for missing points, so index i
			// means the same category in every track in the second loop.
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				DataPoint3 point = points.opl(pointIndex);
				if (point == null || point.__n5feceb66ffc86f38d952786c() || point.xko())
				{
					track.Add(null);
					if (isCurrent)
					{
						visiblePoints.Add(null);
					}
					continue;
				}
				// One pen is made per drawn point and the previous one disposed, so the line is
				// stroked with the last valid point's pen.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = GraphicsHelper.xir(point.xkj());
				// x depends only on the point index, so every track shares the same x at a given
				// category. Example: 80 px centered slots give point 0 at 1 + 40 = 41.
				double x = (float)slotWidth * pointIndex + 1f;
				if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
				{
					x += (float)(slotWidth / 2d);
				}
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					x = bounds.X + bounds.Width - x;
				}
				else
				{
					x = bounds.X + x;
				}
				double y = baseY;
				double value = point.__n8527a891e224136950ff32ca();
				// Example: value 50, minimum 0, range 0 to 100, height 200 gives an offset of 100
				// px, so y = baseY - 100 on a non-reversed axis.
				double offset = (value - minValue) / (maxValue - lowValue) * bounds.Height;
				AxisScale2 errorBar = series.mpa();
				if (errorBar != null && errorBar.__n4e07408562bedb8b60ce05c1() != ItemState.None)
				{
					PointF anchor = new PointF((float)x, baseY);
					double plus = 0d;
					double minus = 0d;
					switch (errorBar.__ne7f6c011776e8db7cd330b54())
					{
					case LabelMode.Custom:
						// Custom values are read per point, and a list shorter than the point
						// count gives 0 for the missing entries.
						plus = (errorBar.__n4b227777d4dd1fc61c6f884f().Count > pointIndex) ? errorBar.axdx(errorBar.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0d;
						minus = (errorBar.__nef2d127de37b942baad06145().Count > pointIndex) ? errorBar.axdx(errorBar.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
						break;
					case LabelMode.Fixed:
						plus = errorBar.__nd4735e3a265e16eee03f5971();
						minus = plus;
						break;
					case LabelMode.Percentage:
						// Example: 10 percent of a value of -40 gives 4 both ways, because the
						// absolute value is used.
						plus = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
						minus = plus;
						break;
					}
					// Error amounts use the same pixels-per-unit as the point offset.
					float plusHeight = (float)plus / (float)(maxValue - lowValue) * bounds.Height;
					float minusHeight = (float)minus / (float)(maxValue - lowValue) * bounds.Height;
					if (valueAxis.__n2c624232cdd221771294dfbb())
					{
						anchor.Y += (float)offset;
					}
					else
					{
						anchor.Y -= (float)offset;
					}
					// Error bars are measured for every included series but drawn only for the
					// given one.
					if (isCurrent)
					{
						errorBar.axdx(anchor, plusHeight, minusHeight);
					}
				}
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					y += offset;
				}
				else
				{
					y -= offset;
				}
				PointF location = new PointF((float)x, (float)y);
				track.Add(location);
				if (isCurrent)
				{
					if (drawDropLines)
					{
						GraphicsHelper.xiq(context, (float)x, (float)y, (float)x, baseY, dropLineFormat);
					}
					visiblePoints.Add(location);
					// Element order must match the casts in RenderStoredRows.
					object[] row = new object[4]
					{
						lineWidth,
						pointIndex,
						location,
						categoryAxis
					};
					labelRows.Add(row);
				}
			}
			if (isCurrent)
			{
				// With no valid point there is no point pen yet, so the series' own pen is used.
				if (pen == null)
				{
					pen = GraphicsHelper.xir(current.mpc());
				}
				StrokeTrack(context, series, track, pen, bounds);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			tracks.Add(track);
		}
		for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
		{
			bool hasMax = false;
			bool hasMin = false;
			float maxY = 0f;
			float minY = 0f;
			float x = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			// In screen space maxY is the largest Y, the lowest on screen. The second valid track
			// settles both ends, and later tracks only widen them.
			for (int trackIndex = 0; trackIndex < tracks.Count; trackIndex++)
			{
				ArrayList track = (ArrayList)tracks[trackIndex];
				if (track.Count <= pointIndex || track[pointIndex] == null)
				{
					continue;
				}
				PointF location = (PointF)track[pointIndex];
				x = location.X;
				if (!hasMax)
				{
					maxY = location.Y;
					hasMax = true;
				}
				else if (!hasMin)
				{
					if (maxY < location.Y)
					{
						minY = maxY;
						maxY = location.Y;
					}
					else
					{
						minY = location.Y;
					}
					hasMin = true;
				}
				else
				{
					if (maxY < location.Y)
					{
						maxY = location.Y;
					}
					if (minY > location.Y)
					{
						minY = location.Y;
					}
				}
				// With a single track, index 0 is also the last, but the else-if never sets
				// hasLast, so no up/down bar is drawn.
				if (trackIndex == 0)
				{
					firstY = location.Y;
					hasFirst = true;
				}
				else if (trackIndex == tracks.Count - 1)
				{
					lastY = location.Y;
					hasLast = true;
				}
			}
			// A high-low line needs at least two tracks with a point here. The line is clipped by
			// IsWithinBounds, which can move x, maxY and minY.
			if (series.__nf5ca38f748a1d6eaf726b8a4() && hasMax && hasMin && IsWithinBounds(valueAxis.__nef2d127de37b942baad06145(), bounds, ref x, ref maxY, ref x, ref minY))
			{
				GraphicsHelper.xiq(context, x, maxY, x, minY, highLowFormat);
			}
			if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
			{
				// Example: 80 px slot with a gap of 150 gives 80 / 2.5 = 32 px.
				int barWidth = (int)(slotWidth / (1f + gapRatio));
				RectangleF bar = default(RectangleF);
				// On a non-reversed axis, firstY <= lastY means the first track's value is the
				// higher one, so the down band is used.
				if (firstY <= lastY)
				{
					bar.Width = barWidth;
					bar.Height = lastY - firstY;
					bar.X = x - bar.Width / 2f;
					bar.Y = firstY;
					DrawFilledRegion(context, downBand, bar);
				}
				else
				{
					bar.Width = barWidth;
					bar.Height = firstY - lastY;
					bar.X = x - bar.Width / 2f;
					bar.Y = lastY;
					DrawFilledRegion(context, upBand, bar);
				}
			}
		}
		DrawVisiblePoints(context, series, visiblePoints, bounds);
		return labelRows;
	}

	/// <summary>
	/// Returns false when both ends lie beyond the same edge by more than the margin. Otherwise any
	/// coordinate beyond an edge is pulled to sit just the margin outside it. Example: width 2
	/// gives margin 3; with bounds X = 10, x1 = -50 becomes 7.
	/// </summary>
	private static bool IsWithinBounds(int lineWidth, Rectangle bounds, ref float x1, ref float y1, ref float x2, ref float y2)
	{
		float margin = lineWidth * 1.5f;
		if (x1 + margin <= bounds.X && x2 + margin <= bounds.X)
		{
			return false;
		}
		if (x1 - margin >= bounds.Right && x2 - margin >= bounds.Right)
		{
			return false;
		}
		if (y1 + margin <= bounds.Y && y2 + margin <= bounds.Y)
		{
			return false;
		}
		if (y1 - margin >= bounds.Bottom && y2 - margin >= bounds.Bottom)
		{
			return false;
		}
		if (x1 + margin < bounds.X)
		{
			x1 = bounds.X - margin;
		}
		if (x1 - margin > bounds.Right)
		{
			x1 = bounds.Right + margin;
		}
		if (x2 + margin < bounds.X)
		{
			x2 = bounds.X - margin;
		}
		if (x2 - margin > bounds.Right)
		{
			x2 = bounds.Right + margin;
		}
		if (y1 + margin < bounds.Y)
		{
			y1 = bounds.Y - margin;
		}
		if (y1 - margin > bounds.Bottom)
		{
			y1 = bounds.Bottom + margin;
		}
		if (y2 + margin < bounds.Y)
		{
			y2 = bounds.Y - margin;
		}
		if (y2 - margin > bounds.Bottom)
		{
			y2 = bounds.Bottom + margin;
		}
		return true;
	}

	internal static void RenderStoredRows(RenderContext context, ChartModel model, ArrayList rows)
	{
		// Each row must be an object[4] as built in LayoutItems, or the casts throw.
		for (int i = 0; i < rows.Count; i++)
		{
			object[] row = (object[])rows[i];
			int lineWidth = (int)row[0];
			int pointIndex = (int)row[1];
			PointF location = (PointF)row[2];
			AxisScale axis = (AxisScale)row[3];
			// The label size comes from the model alone, so it is the same for every row.
			int size = (int)(model.__nd4735e3a265e16eee03f5971() * MathUtil2.axca);
			PlaceLabel(context, axis, lineWidth, pointIndex, location, size);
		}
	}
}
