using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	internal static ArrayList LayoutBars(RenderContext context, DataSeries2 series, Rectangle bounds, float dropLineBottom, int categoryCount)
	{
		ChartModel chart = series.moy();
		ArgumentKind[] chartTypes = new ArgumentKind[2];
		chartTypes[0] = ArgumentKind.LineStacked100;
		chartTypes[1] = ArgumentKind.LineMarkersStacked100;
		AxisKind axisKind = series.mpr();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		if (axisKind == AxisKind.Primary)
		{
			categoryAxis = chart.agdc();
			valueAxis = chart.agdj();
		}
		else
		{
			categoryAxis = chart.agdd();
			valueAxis = chart.agdk();
		}
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AlignMode.Center)
		{
			return BuildLayout(context, series, bounds, dropLineBottom);
		}
		float baseline;
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			// The baseline sits at the fraction first/(first − second) of the two value-axis
			// results, measured from the bottom or the top depending on the flag. Example: results
			// 100 and 0 put it at bounds.Y in this branch and at bounds.Bottom in the other.
			baseline = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		else
		{
			baseline = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		DataSeries seriesList = chart.agdh();
		int seriesCount = seriesList.Count;
		float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
		valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		bool hasDropLines = series.__n9400f1b21cb527d7fa3d3eab();
		LabelFormat dropLineFormat = series.mpj();
		LabelFormat highLowFormat = series.mpk();
		BandModel upBarFormat = series.mpm();
		BandModel downBarFormat = series.mpn();
		ArrayList labels = new ArrayList();
		// Without either flag, points sit on column boundaries, so 5 categories give 4 columns.
		// With a flag they sit in column centres, so 5 give 5. The floor of 1 keeps a single
		// category from dividing by zero.
		int columnCount;
		int pointCount = categoryCount;
		if (categoryAxis.orp)
		{
			pointCount = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		}
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			columnCount = pointCount;
		}
		else
		{
			columnCount = pointCount - 1;
			if (columnCount == 0)
			{
				columnCount = 1;
			}
		}
		double columnWidth = (double)bounds.Width / (double)columnCount;
		ArrayList seriesPoints = new ArrayList();
		ArrayList visiblePoints = new ArrayList();
		IList stackedSeries = seriesList.aqsr(axisKind, chartTypes);
		// Each iteration adds exactly one row to seriesPoints, and that row has one slot for each
		// category index. This keeps the per-category pass below aligned by index.
		for (int seriesIndex = 0; seriesIndex < stackedSeries.Count; seriesIndex++)
		{
			DataSeries2 current = (DataSeries2)stackedSeries[seriesIndex];
			if (chart.agdw() && !current.Equals(series))
			{
				continue;
			}
			if (!series.__n6f4b6612125fb3a0daecd279() && !series.__nf5ca38f748a1d6eaf726b8a4() && !current.Equals(series))
			{
				continue;
			}
			// Position of this series within the stack; the sums below add only series that come
			// before it.
			int stackIndex = seriesList.aqsr(current, axisKind, chartTypes);
			int seriesOrder = current.mpu();
			Pen pen = null;
			ArrayList points = new ArrayList();
			ItemCollection dataPoints = current.mpg();
			for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
			{
				DataPoint3 point = dataPoints.opl(pointIndex);
				// A null placeholder keeps category indexes aligned, both in this row and in
				// visiblePoints.
				if (point == null)
				{
					points.Add(null);
					if (current.Equals(series))
					{
						visiblePoints.Add(null);
					}
					continue;
				}
				// Each point's format replaces the pen, and the previous one is disposed, so the
				// line is stroked with the last non-null point's pen.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = GraphicsHelper.xir(point.xkj());
				// Example: columnWidth 50 and pointIndex 2 give 101. Centred layouts add 25,
				// giving 126, before the offset is taken from the left or the right edge.
				double x = (float)columnWidth * pointIndex + 1f;
				if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
				{
					x += (float)(columnWidth / 2d);
				}
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					x = bounds.X + bounds.Width - x;
				}
				else
				{
					x = bounds.X + x;
				}
				double value = point.__n8527a891e224136950ff32ca();
				double cumulative = value;
				double total = 0d;
				// Non-negative values stack on earlier positive values, and negative values stack
				// on earlier non-positive ones, so each sign grows away from the baseline
				// separately.
				if (value >= 0d)
				{
					for (int i = 0; i < stackIndex; i++)
					{
						DataPoint3 other = ((DataSeries2)stackedSeries[i]).mpg().opl(pointIndex);
						if (other != null)
						{
							double otherValue = other.__n8527a891e224136950ff32ca();
							if (otherValue > 0d)
							{
								cumulative += otherValue;
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < stackIndex; i++)
					{
						DataPoint3 other = ((DataSeries2)stackedSeries[i]).mpg().opl(pointIndex);
						if (other != null)
						{
							double otherValue = other.__n8527a891e224136950ff32ca();
							if (otherValue <= 0d)
							{
								cumulative += otherValue;
							}
						}
					}
				}
				// The total sums absolute values across every stacked series, including any
				// skipped by the filters above.
				for (int i = 0; i < stackedSeries.Count; i++)
				{
					DataPoint3 other = ((DataSeries2)stackedSeries[i]).mpg().opl(pointIndex);
					if (other != null)
					{
						double otherValue = other.__n8527a891e224136950ff32ca();
						total += Math.Abs(otherValue);
					}
				}
				float pointY = 0f;
				if (total != 0d)
				{
					// Example: own 30 plus an earlier 20 gives cumulative 50. With values 30, 20
					// and 50, the total is 100, which gives 50 percent. With an axis span of 100
					// and a height of 200, that becomes an offset of 100 pixels. A zero total
					// leaves the point on the baseline.
					pointY = (float)Math.Abs(cumulative) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				}
				AxisScale2 errorBars = series.mpa();
				if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != ItemState.Hidden)
				{
					PointF errorOrigin = new PointF((float)x, baseline);
					double plusValue = 0d;
					double minusValue = 0d;
					float plusHeight = 0f;
					float minusHeight = 0f;
					if (errorBars != null && !point.__n5feceb66ffc86f38d952786c())
					{
						switch (errorBars.__ne7f6c011776e8db7cd330b54())
						{
						case LabelMode.Custom:
							// Custom amounts are looked up by point index and fall back to 0 when
							// their list is shorter.
							plusValue = errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex ? errorBars.axdx(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0d;
							minusValue = errorBars.__nef2d127de37b942baad06145().Count > pointIndex ? errorBars.axdx(errorBars.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
							break;
						case LabelMode.Fixed:
							plusValue = errorBars.__nd4735e3a265e16eee03f5971();
							minusValue = plusValue;
							break;
						case LabelMode.Percentage:
							// Example: setting 10 on a value of −30 gives ±3 before the rescale
							// below.
							plusValue = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
							minusValue = plusValue;
							break;
						}
						// Error amounts are turned into percentages of the same category total so
						// they match the plotted scale; a zero total gives zero heights here.
						minusValue = total != 0d ? minusValue * 100d / total : 0d;
						plusValue = total != 0d ? plusValue * 100d / total : 0d;
						plusHeight = (float)plusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
						minusHeight = (float)minusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
						if (valueAxis.__n2c624232cdd221771294dfbb())
						{
							if (value < 0d)
							{
								errorOrigin.Y -= pointY;
							}
							else
							{
								errorOrigin.Y += pointY;
							}
						}
						else
						{
							if (value < 0d)
							{
								errorOrigin.Y += pointY;
							}
							else
							{
								errorOrigin.Y -= pointY;
							}
						}
					}
					if (current.Equals(series) && !point.__n5feceb66ffc86f38d952786c())
					{
						errorBars.axdx(errorOrigin, plusHeight, minusHeight);
					}
				}
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					if (value < 0d)
					{
						pointY = baseline - pointY;
					}
					else
					{
						pointY = baseline + pointY;
					}
				}
				else
				{
					if (value < 0d)
					{
						pointY = baseline + pointY;
					}
					else
					{
						pointY = baseline - pointY;
					}
				}
				PointF location = new PointF((float)x, pointY);
				points.Add(location);
				if (current.Equals(series))
				{
					if (hasDropLines)
					{
						GraphicsHelper.xiq(context, (float)x, pointY, (float)x, dropLineBottom, dropLineFormat);
					}
					visiblePoints.Add(location);
					if (!point.__n5feceb66ffc86f38d952786c())
					{
						// Label record layout: series order, point index, screen location,
						// category axis.
						object[] label = new object[4];
						label[0] = seriesOrder;
						label[1] = pointIndex;
						label[2] = location;
						label[3] = categoryAxis;
						labels.Add(label);
					}
				}
			}
			if (current.Equals(series))
			{
				// A series with no non-null points still gets a pen from its own format.
				if (pen == null)
				{
					pen = GraphicsHelper.xir(current.mpc());
				}
				StrokeTrack(context, current, points, pen, bounds);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			seriesPoints.Add(points);
		}
		// The high-low line and the up/down bars are drawn per category from every collected row.
		// centerX ends up as the x of the last row present at that category.
		for (int category = 0; category < categoryCount; category++)
		{
			bool hasTop = false;
			bool hasBottom = false;
			float top = 0f;
			float bottom = 0f;
			float centerX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			for (int index = 0; index < seriesPoints.Count; index++)
			{
				ArrayList row = (ArrayList)seriesPoints[index];
				if (row.Count <= category || row[category] == null)
				{
					continue;
				}
				PointF location = (PointF)row[category];
				centerX = location.X;
				// The first point seeds top, and the second orders top and bottom. Later points
				// only widen the range, so a line needs at least two present points.
				if (!hasTop)
				{
					top = location.Y;
					hasTop = true;
				}
				else if (!hasBottom)
				{
					if (top < location.Y)
					{
						bottom = location.Y;
					}
					else
					{
						bottom = top;
						top = location.Y;
					}
					hasBottom = true;
				}
				else
				{
					if (location.Y < top)
					{
						top = location.Y;
					}
					if (location.Y > bottom)
					{
						bottom = location.Y;
					}
				}
				// The last point counts only for the last collected row, so up/down bars need both
				// the first and the last series present at that category.
				if (index == 0)
				{
					firstY = location.Y;
					hasFirst = true;
				}
				else if (index == seriesPoints.Count - 1)
				{
					lastY = location.Y;
					hasLast = true;
				}
			}
			// IsWithinBounds receives the coordinates by ref and may adjust them before the line
			// is drawn.
			if (series.__nf5ca38f748a1d6eaf726b8a4() && hasTop && hasBottom && IsWithinBounds(valueAxis.__nef2d127de37b942baad06145(), bounds, ref centerX, ref top, ref centerX, ref bottom))
			{
				GraphicsHelper.xiq(context, centerX, top, centerX, bottom, highLowFormat);
			}
			if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
			{
				// Example: a columnWidth of 60 and a gap setting of 150 give 60 / 2.5 = 24 pixels.
				int barWidth = (int)(columnWidth / (1f + gapWidth));
				RectangleF barRect = default(RectangleF);
				// Screen y grows downward, so firstY <= lastY means the first series is drawn
				// above the last one. That case uses the down-bar format; otherwise the up-bar
				// format is used.
				if (firstY <= lastY)
				{
					barRect.Width = barWidth;
					barRect.Height = lastY - firstY;
					barRect.X = centerX - barRect.Width / 2f;
					barRect.Y = firstY;
					DrawFilledRegion(context, downBarFormat, barRect);
				}
				else
				{
					barRect.Width = barWidth;
					barRect.Height = firstY - lastY;
					barRect.X = centerX - barRect.Width / 2f;
					barRect.Y = lastY;
					DrawFilledRegion(context, upBarFormat, barRect);
				}
			}
		}
		// Markers are drawn after the lines and bars of this call.
		DrawVisiblePoints(context, series, visiblePoints, bounds);
		return labels;
	}
}
