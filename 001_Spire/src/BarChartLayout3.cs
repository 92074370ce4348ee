/*
 * Lays out one series of a bar or column chart inside a rectangle: it picks an axis pair from the
 * series grouping, derives a pixel width per horizontal unit, and turns each data point into a
 * bar-end position. Error-bar style marks are sized and passed to the two DataLabel4 objects
 * through rcy as each point is placed. The resulting list keeps one entry per point index, with
 * null for skipped points. It goes to ChartLabelLayout2.DrawRadarSeries and then to
 * CollectVisiblePoints, and the caller gets back the entries for points whose element flag is set.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

/// <summary>
/// Has only static methods and no fields, so each call works from its arguments alone.
/// </summary>
internal struct BarChartLayout3
{
	/// <summary>
	/// baseY is the pixel row of the base line and baseValue the value drawn there; pointCount
	/// bounds every loop over the series points.
	/// </summary>
	internal static ArrayList BuildBarLayout(RenderContext2 context, ChartSeries3 series, Rectangle bounds, float baseY, double baseValue, int pointCount)
	{
		ChartModel2 chart = series.avkg();
		ChartGrouping grouping = series.avkw();
		AxisScale horizontalAxis;
		AxisScale verticalAxis;
		// Standard grouping reads a different axis pair from every other grouping.
		if (grouping != ChartGrouping.Standard)
		{
			horizontalAxis = chart.aggz();
			verticalAxis = chart.aghh();
		}
		else
		{
			horizontalAxis = chart.__n6b51d431df5d7f141cbececc();
			verticalAxis = chart.aghg();
		}
		series.__n4523540f1504cd17100c4835();
		// The limits and baseValue pass through ahxv under the same axis flag, so the base line is
		// measured in the same terms as the limits.
		double verticalMin = verticalAxis.__ne7f6c011776e8db7cd330b54() ? verticalAxis.ahxv(verticalAxis.__nf5ca38f748a1d6eaf726b8a4()) : verticalAxis.__nf5ca38f748a1d6eaf726b8a4();
		double verticalMax = verticalAxis.__ne7f6c011776e8db7cd330b54() ? verticalAxis.ahxv(verticalAxis.__nb17ef6d19c7a5b1ee83b907c()) : verticalAxis.__nb17ef6d19c7a5b1ee83b907c();
		baseValue = verticalAxis.__ne7f6c011776e8db7cd330b54() ? verticalAxis.ahxv(baseValue) : baseValue;
		double horizontalMin = horizontalAxis.__ne7f6c011776e8db7cd330b54() ? horizontalAxis.ahxv(horizontalAxis.__nf5ca38f748a1d6eaf726b8a4()) : horizontalAxis.__nf5ca38f748a1d6eaf726b8a4();
		double horizontalMax = horizontalAxis.__ne7f6c011776e8db7cd330b54() ? horizontalAxis.ahxv(horizontalAxis.__nb17ef6d19c7a5b1ee83b907c()) : horizontalAxis.__nb17ef6d19c7a5b1ee83b907c();
		series.__n9400f1b21cb527d7fa3d3eab();
		series.avkr();
		series.avks();
		series.__n4e07408562bedb8b60ce05c1();
		series.avku();
		ArrayList labelEntries = new ArrayList();
		// Default width in pixels per unit of horizontal range: width 400 with limits 0 and 4
		// gives 100.
		double slotWidth = bounds.Width / (horizontalMax - horizontalMin);
		bool useValueRange = false;
		// Outside Clustered grouping the width changes only when the horizontal axis flag is set,
		// adding one slot: limits 1 and 4 over width 400 give 100 instead of 133.3.
		if (grouping != ChartGrouping.Clustered)
		{
			if (horizontalAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
			{
				horizontalAxis.__nb17ef6d19c7a5b1ee83b907c();
				if (horizontalAxis.__n5feceb66ffc86f38d952786c())
				{
					slotWidth = bounds.Width / (horizontalMax - horizontalMin + 1.0);
				}
			}
		}
		else
		{
			double slotCount;
			// The chart type is read from the first entry (index 0) only.
			ChartType_Chart chartType = chart.__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(0).__n8527a891e224136950ff32ca();
			bool isBarType = chartType == ChartType_Chart.Bar
				|| chartType == ChartType_Chart.Bar100PercentStacked
				|| chartType == ChartType_Chart.Bar3D100PercentStacked
				|| chartType == ChartType_Chart.Bar3DClustered
				|| chartType == ChartType_Chart.Bar3DStacked
				|| chartType == ChartType_Chart.BarStacked;
			// Bar-type charts whose horizontal axis lacks the flag size slots from the chart's own
			// range, and useValueRange later suppresses the half-slot shift.
			if (isBarType && !horizontalAxis.__n19581e27de7ced00ff1ce50b())
			{
				slotCount = chart.__ne7f6c011776e8db7cd330b54().__nb17ef6d19c7a5b1ee83b907c() - chart.__ne7f6c011776e8db7cd330b54().__nf5ca38f748a1d6eaf726b8a4();
				useValueRange = true;
				// Only a plain Bar chart, whose other axis also lacks the flag, moves
				// horizontalMin.
				if (chartType == ChartType_Chart.Bar && !chart.__n31489056e0916d59fe3add79().__n19581e27de7ced00ff1ce50b())
				{
					horizontalMin = chart.__ne7f6c011776e8db7cd330b54().__nf5ca38f748a1d6eaf726b8a4();
				}
			}
			else if (horizontalAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
			{
				slotCount = pointCount;
			}
			else
			{
				// Slots span from the first point to the last, so 5 points over width 400 give 100
				// pixels each; a single point would give 0 slots, which is replaced by 1.
				slotCount = pointCount - 1;
				if (slotCount == 0.0)
				{
					slotCount = 1.0;
				}
			}
			slotWidth = bounds.Width / slotCount;
		}
		// Holds one entry per index, with null for skipped points, so position k lines up with
		// data point k; CollectVisiblePoints relies on this.
		ArrayList points = new ArrayList();
		PointCollection dataPoints = series.avko();
		double averageX = 0.0;
		double averageY = 0.0;
		int i = 0;
		int summedCount = 0;
		// Sums only present, unflagged points, and the division below counts only those points.
		while (i < pointCount)
		{
			DataPoint3 dataPoint = dataPoints.aeog(i);
			if (dataPoint != null && !dataPoint.__n5feceb66ffc86f38d952786c() && !dataPoint.__n6b86b273ff34fce19d6b804e())
			{
				averageX += dataPoint.__neb1e33e8a81b697b75855af6();
				averageY += dataPoint.__n3fdba35f04dc8c462986c992();
				summedCount++;
			}
			i++;
		}
		// With no summed point both averages stay 0.
		if (summedCount > 0)
		{
			averageX /= summedCount;
			averageY /= summedCount;
		}
		// If every point carries the flag, flagged points are drawn instead of skipped; otherwise
		// flagged points are skipped. This loop ignores missing (null) points.
		bool allFlagged = true;
		int j = 0;
		while (j < pointCount)
		{
			if (dataPoints.aeog(j) != null && !dataPoints.aeog(j).__n6b86b273ff34fce19d6b804e())
			{
				allFlagged = false;
			}
			j++;
		}
		int k = 0;
		while (k < pointCount)
		{
			DataPoint3 point = dataPoints.aeog(k);
			if (point == null || point.__n5feceb66ffc86f38d952786c() || (point.__n6b86b273ff34fce19d6b804e() && !allFlagged))
			{
				points.Add(null);
				k++;
				continue;
			}
			// slotWidth is cast to float before multiplying; slotWidth 100, x 3 and horizontalMin
			// 1 give 200.
			double posX = (float)slotWidth * (point.__neb1e33e8a81b697b75855af6() - horizontalMin);
			// Moves the point back by half a slot to centre it (200 becomes 150); the chart flag
			// forces this even when useValueRange is set.
			if ((horizontalAxis.__n5feceb66ffc86f38d952786c() && !useValueRange) || chart.__n624b60c58c9d8bfb6ff1886c())
			{
				posX -= (float)(slotWidth / 2.0);
			}
			// A reversed axis measures from the right edge: with X 10 and width 400, 150 becomes
			// 260, otherwise 160.
			if (horizontalAxis.__n2c624232cdd221771294dfbb())
			{
				posX = bounds.X + bounds.Width - posX;
			}
			else
			{
				posX = bounds.X + posX;
			}
			double posY = baseY;
			double pointValue = point.__n3fdba35f04dc8c462986c992();
			// Signed pixel length of the bar: value 30, base 0, limits 0 to 60 and height 300 give
			// 150; values below the base give a negative length.
			double barLength = (pointValue - baseValue) / (verticalMax - verticalMin) * bounds.Height;
			DataLabel4 horizontalLabel = series.avkj();
			// The horizontal-label branch moves anchor.Y to the bar end, and the vertical label
			// later reuses the moved anchor; with no horizontal label it stays on baseY.
			PointF anchor = new PointF((float)posX, baseY);
			float markWidth = 0f;
			float markHeight = 0f;
			if (horizontalLabel != null)
			{
				// Sizes scale by pixels per ahxh interval times a value over the axis's
				// __n8527a891e224136950ff32ca; modes not listed leave both sizes 0.
				switch (horizontalLabel.__n7902699be42c8a8e46fbbb45())
				{
				case LabelPosition2.Custom:
				{
					double errorValue = 0.0;
					// A missing index gives 0. A conversion failure is logged and keeps the
					// previous value, so a failed minus value reuses the plus value.
					try
					{
						errorValue = horizontalLabel.__nef2d127de37b942baad06145().Count > k ? Convert.ToDouble(horizontalLabel.__nef2d127de37b942baad06145()[k]) : 0.0;
					}
					catch (Exception ex)
					{
						ErrorLogger.aeqe(ex);
					}
					double plusSize = bounds.Width / (horizontalAxis.ahxh.Count - 1) * (errorValue / horizontalAxis.__n8527a891e224136950ff32ca());
					// The size goes through text and back; if parsing fails, markWidth becomes 0.
					float.TryParse(plusSize.ToString(), out markWidth);
					try
					{
						errorValue = horizontalLabel.__ne7f6c011776e8db7cd330b54().Count > k ? Convert.ToDouble(horizontalLabel.__ne7f6c011776e8db7cd330b54()[k]) : 0.0;
					}
					catch (Exception ex2)
					{
						ErrorLogger.aeqe(ex2);
					}
					double minusSize = bounds.Width / (horizontalAxis.ahxh.Count - 1) * (errorValue / horizontalAxis.__n8527a891e224136950ff32ca());
					float.TryParse(minusSize.ToString(), out markHeight);
					break;
				}
				case LabelPosition2.FixedValue:
				{
					double size = bounds.Width / (horizontalAxis.ahxh.Count - 1) * (horizontalLabel.__n4e07408562bedb8b60ce05c1() / horizontalAxis.__n8527a891e224136950ff32ca());
					float.TryParse(size.ToString(), out markWidth);
					markHeight = markWidth;
					break;
				}
				case LabelPosition2.Percentage:
				{
					double size = bounds.Width / (horizontalAxis.ahxh.Count - 1) * (point.__neb1e33e8a81b697b75855af6() / horizontalAxis.__n8527a891e224136950ff32ca()) * (horizontalLabel.__n4e07408562bedb8b60ce05c1() / 100.0);
					float.TryParse(size.ToString(), out markWidth);
					markHeight = markWidth;
					break;
				}
				case LabelPosition2.StandardDeviation:
				{
					// Uses the series average rather than this point's value, and is drawn at the
					// average x worked out below, so it calls rcy itself and skips the shared
					// call.
					double size = bounds.Width / (horizontalAxis.ahxh.Count - 1) * averageX * horizontalLabel.__n4e07408562bedb8b60ce05c1();
					float.TryParse(size.ToString(), out markWidth);
					markHeight = markWidth;
					if (verticalAxis.__n2c624232cdd221771294dfbb())
					{
						anchor.Y += (float)barLength;
					}
					else
					{
						anchor.Y -= (float)barLength;
					}
					double offsetX = (float)slotWidth * (averageX - horizontalMin);
					if (horizontalAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
					{
						offsetX -= (float)(slotWidth / 2.0);
					}
					if (horizontalAxis.__n2c624232cdd221771294dfbb())
					{
						offsetX = bounds.X + bounds.Width - offsetX;
					}
					else
					{
						offsetX = bounds.X + offsetX;
					}
					horizontalLabel.rcy(new PointF((float)offsetX, anchor.Y), markWidth, markHeight);
					break;
				}
				case LabelPosition2.StandardError:
					// A fixed share of one interval: width 400 with 5 ahxh entries gives 100, and
					// since 400 is not at most the height of 300, the factor 0.8 gives 80.
					markWidth = (float)(bounds.Width / (horizontalAxis.ahxh.Count - 1) * (bounds.Width <= bounds.Height ? 1.2 : 0.8));
					markHeight = markWidth;
					break;
				}
				// Every other mode, including modes with zero sizes, moves the anchor to the bar
				// end before calling rcy.
				if (horizontalLabel.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
				{
					if (verticalAxis.__n2c624232cdd221771294dfbb())
					{
						anchor.Y += (float)barLength;
					}
					else
					{
						anchor.Y -= (float)barLength;
					}
					horizontalLabel.rcy(anchor, markWidth, markHeight);
				}
			}
			DataLabel4 verticalLabel = series.avki();
			// Reset so sizes from the horizontal label cannot carry into the vertical one.
			markWidth = 0f;
			markHeight = 0f;
			if (verticalLabel != null)
			{
				// With fewer than two ahxh entries the interval is 0, so every vertical size
				// becomes 0 instead of dividing by zero.
				double tickInterval = verticalAxis.ahxh.Count > 1 ? (double)bounds.Height / (verticalAxis.ahxh.Count - 1) : 0.0;
				switch (verticalLabel.__n7902699be42c8a8e46fbbb45())
				{
				case LabelPosition2.Custom:
				{
					double errorValue = 0.0;
					try
					{
						errorValue = verticalLabel.__nef2d127de37b942baad06145().Count > k ? Convert.ToDouble(verticalLabel.__nef2d127de37b942baad06145()[k]) : 0.0;
					}
					catch (Exception ex3)
					{
						ErrorLogger.aeqe(ex3);
					}
					double plusSize = tickInterval * (errorValue / verticalAxis.__n8527a891e224136950ff32ca());
					float.TryParse(plusSize.ToString(), out markWidth);
					try
					{
						errorValue = verticalLabel.__ne7f6c011776e8db7cd330b54().Count > k ? Convert.ToDouble(verticalLabel.__ne7f6c011776e8db7cd330b54()[k]) : 0.0;
					}
					catch (Exception ex4)
					{
						ErrorLogger.aeqe(ex4);
					}
					double minusSize = tickInterval * (errorValue / verticalAxis.__n8527a891e224136950ff32ca());
					float.TryParse(minusSize.ToString(), out markHeight);
					break;
				}
				case LabelPosition2.FixedValue:
				{
					double size = tickInterval * (verticalLabel.__n4e07408562bedb8b60ce05c1() / verticalAxis.__n8527a891e224136950ff32ca());
					float.TryParse(size.ToString(), out markWidth);
					markHeight = markWidth;
					break;
				}
				case LabelPosition2.Percentage:
				{
					double size = tickInterval * (point.__n3fdba35f04dc8c462986c992() / verticalAxis.__n8527a891e224136950ff32ca() * (verticalLabel.__n4e07408562bedb8b60ce05c1() / 100.0));
					float.TryParse(size.ToString(), out markWidth);
					markHeight = markWidth;
					break;
				}
				case LabelPosition2.StandardDeviation:
				{
					double size = tickInterval * averageY * verticalLabel.__n4e07408562bedb8b60ce05c1();
					float.TryParse(size.ToString(), out markWidth);
					markHeight = markWidth;
					// The deviation bar is placed from the average value, measured from the base line in
					// the direction of the vertical axis.
					float averageStep = (float)((averageY - baseValue) / (verticalMax - verticalMin) * bounds.Height);
					float centerY = verticalAxis.__n2c624232cdd221771294dfbb() ? baseY + averageStep : baseY - averageStep;
					verticalLabel.rcy(new PointF(anchor.X, centerY), markWidth, markHeight);
					break;
				}
				case LabelPosition2.StandardError:
					// Mirrors the horizontal case with the comparison reversed: the factor is 1.2
					// when the height is not greater than the width.
					markWidth = (float)(tickInterval * (bounds.Height <= bounds.Width ? 1.2 : 0.8));
					markHeight = markWidth;
					break;
				}
				if (verticalLabel.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
				{
					verticalLabel.rcy(anchor, markWidth, markHeight);
				}
			}
			// Screen Y grows downward, so subtracting raises the bar end: baseY 350 and length 150
			// give 200; a flagged vertical axis adds instead.
			if (verticalAxis.__n2c624232cdd221771294dfbb())
			{
				posY += barLength;
			}
			else
			{
				posY -= barLength;
			}
			PointF barPoint = new PointF((float)posX, (float)posY);
			points.Add(barPoint);
			// Each entry is an array of series.avky(), the index, the bar end and the horizontal
			// axis, added only when the element flag is set.
			ChartElement element = point.amig();
			if (element.__ne7f6c011776e8db7cd330b54())
			{
				labelEntries.Add(new object[] { series.avky(), k, barPoint, horizontalAxis });
			}
			k++;
		}
		// The count includes null entries, so it equals pointCount, not the number of drawn
		// points.
		if (points.Count > 1)
		{
			ChartLabelLayout2.DrawRadarSeries(context, series, points, bounds);
		}
		CollectVisiblePoints(context, series, points, bounds);
		return labelEntries;
	}

	/// <summary>
	/// For each non-null position inside the padded rectangle whose amid().athc() is true, calls
	/// atgz with the position's coordinates.
	/// </summary>
	internal static void CollectVisiblePoints(RenderContext2 context, ChartSeries3 series, IList points, Rectangle bounds)
	{
		// Rectangle is a struct, so neither this copy nor Inflate changes the caller's rectangle.
		bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		// Grows each side by one pixel, so 10,10,400,300 becomes 9,9,402,302 and points lying on
		// the edge still pass.
		bounds.Inflate(1, 1);
		int i = 0;
		while (i < points.Count)
		{
			// Looked up by the same index as the position; when points comes from BuildBarLayout,
			// a non-null position only arises from a non-null data point.
			DataPoint3 dataPoint = series.avko().aeog(i);
			object obj = points[i];
			if (obj != null)
			{
				PointF pointF = (PointF)obj;
				if (pointF.X >= (float)bounds.X && pointF.X <= (float)bounds.Right && pointF.Y >= (float)bounds.Y && pointF.Y <= (float)bounds.Bottom && dataPoint.amid().athc())
				{
					dataPoint.amid().atgz((double)pointF.X, (double)pointF.Y);
				}
			}
			i++;
		}
	}
}
