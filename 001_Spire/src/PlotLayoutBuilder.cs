/*
 * Computes pixel positions for one series' data points inside a rectangle, places the horizontal
 * and vertical error-bar markers for each point, then draws the series and returns label requests.
 * BuildSeriesPoints first picks the axis pair from the series' axis group and reads both axis
 * ranges. It then averages the usable points, because the standard deviation markers need those
 * averages before any point is placed. Each point gets its X from the horizontal range and its Y
 * as an offset from baseY, and each marker receives plus and minus extents through aeov. The
 * points list, holding null for skipped points, is handed to ChartLayoutEngine for drawing.
 */
using System;
using System.Collections;
using System.Drawing;

internal struct PlotLayoutBuilder
{
	/// <summary>
	/// Returns one four-element object array per placed point whose label setting is on, and draws
	/// the series as a side effect; pointCount sets how many entries of the point collection are
	/// read.
	/// </summary>
	internal static ArrayList BuildSeriesPoints(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseY, double axisOrigin, int pointCount)
	{
		ChartModel2 chartModel = series.axun();
		AxisGroup axisGroup = series.axvd();
		ValueAxis horizontalAxis;
		ValueAxis verticalAxis;
		// The secondary group takes cxf and cxn, and every other group takes cxg and cxo.
		if (axisGroup == AxisGroup.Secondary)
		{
			horizontalAxis = chartModel.cxf();
			verticalAxis = chartModel.cxn();
		}
		else
		{
			horizontalAxis = chartModel.cxg();
			verticalAxis = chartModel.cxo();
		}
		double verticalMin = verticalAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(verticalAxis.__nf5ca38f748a1d6eaf726b8a4()) : verticalAxis.__nf5ca38f748a1d6eaf726b8a4();
		double verticalMax = verticalAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(verticalAxis.__nb17ef6d19c7a5b1ee83b907c()) : verticalAxis.__nb17ef6d19c7a5b1ee83b907c();
		// The origin is passed through MathUtil.avmt under the same flag as the vertical range, so
		// that the step computed per point compares values of the same kind.
		if (verticalAxis.__ne7f6c011776e8db7cd330b54())
		{
			axisOrigin = MathUtil.avmt(axisOrigin);
		}
		double horizontalMin = horizontalAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(horizontalAxis.__nf5ca38f748a1d6eaf726b8a4()) : horizontalAxis.__nf5ca38f748a1d6eaf726b8a4();
		double horizontalMax = horizontalAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(horizontalAxis.__nb17ef6d19c7a5b1ee83b907c()) : horizontalAxis.__nb17ef6d19c7a5b1ee83b907c();
		series.__n9400f1b21cb527d7fa3d3eab();
		series.axuy();
		series.axuz();
		series.__n4e07408562bedb8b60ce05c1();
		series.axvb();
		ArrayList labels = new ArrayList();
		// Pixels per horizontal unit. With a width of 200 and a range of 0 to 100, the scale is 2.
		double horizontalScale = bounds.Width / (horizontalMax - horizontalMin);
		ArrayList pointLists = new ArrayList();
		Pen pen = PenFactory.amig(series.axur());
		// Skipped points are stored as null rather than dropped, so each entry keeps the index of
		// its data point.
		ArrayList points = new ArrayList();
		PointCollection dataPoints = series.axuv();
		double averageX = 0.0;
		double averageY = 0.0;
		// The averages feed the standard deviation bars. Points that are null or fail the first
		// check are left out of the sum and of the divisor. With values 2, 4 and one skipped
		// point, averageX is 6 / 2 = 3.
		int summedCount = 0;
		for (int averageIndex = 0; averageIndex < pointCount; averageIndex++)
		{
			DataPoint2 averagePoint = dataPoints.ahyk(averageIndex);
			if (averagePoint != null && !averagePoint.__n5feceb66ffc86f38d952786c())
			{
				averageX += averagePoint.__n19581e27de7ced00ff1ce50b();
				averageY += averagePoint.__n3fdba35f04dc8c462986c992();
				summedCount++;
			}
		}
		// No summed point yields NaN here, and the loop below then draws no point.
		averageX /= summedCount;
		averageY /= summedCount;
		for (int index = 0; index < pointCount; index++)
		{
			DataPoint2 point = dataPoints.ahyk(index);
			// Null points and points failing any of these four checks get no position, no markers
			// and no label.
			if (point == null || point.__n5feceb66ffc86f38d952786c() || point.__n6b86b273ff34fce19d6b804e() || point.ajui())
			{
				points.Add(null);
				continue;
			}
			// The pen is replaced for every placed point, so the lines are drawn with the pen of
			// the last placed point, or the series pen if none is placed.
			pen = PenFactory.amig(point.ajue());
			// With bounds.X 10, a scale of 2 and an X of 25, the offset is 50. This gives 60, or
			// 10 + 200 - 50 = 160 when the flag below is set.
			double pointX = (float)horizontalScale * (point.__n19581e27de7ced00ff1ce50b() - horizontalMin);
			if (horizontalAxis.__n2c624232cdd221771294dfbb())
			{
				pointX = bounds.X + bounds.Width - pointX;
			}
			else
			{
				pointX = bounds.X + pointX;
			}
			double pointY = baseY;
			double pointValue = point.__n3fdba35f04dc8c462986c992();
			// Signed pixel distance from the origin. With a value of 30, an origin of 10, a range
			// of 100 and a height of 200, the step is 40.
			double step = (pointValue - axisOrigin) / (verticalMax - verticalMin) * bounds.Height;
			DataLabel2 horizontalMarker = series.axuq();
			PointF markerOrigin = new PointF((float)pointX, baseY);
			float plusExtent = 0f;
			float minusExtent = 0f;
			if (horizontalMarker != null)
			{
				switch (horizontalMarker.__n7902699be42c8a8e46fbbb45())
				{
				case TabStop.Custom:
				{
					double horizontalValue = 0.0;
					try
					{
						// An index past the end of the list gives 0. A value that fails to convert
						// is logged, and horizontalValue keeps its earlier value.
						horizontalValue = horizontalMarker.__nef2d127de37b942baad06145().Count <= index ? 0.0 : Convert.ToDouble(horizontalMarker.__nef2d127de37b942baad06145()[index]);
					}
					catch (Exception ex)
					{
						ErrorLogger.aepy(ex);
					}
					// Extents are measured in units of the pixel spacing between entries of pci.
					// With a width of 200 and five entries, the spacing is 50, so a value of 10
					// over a divisor of 20 gives 25 pixels.
					double plusValue = bounds.Width / (horizontalAxis.pci.Count - 1) * (horizontalValue / horizontalAxis.__n8527a891e224136950ff32ca());
					// The double goes through its string form to a float. If parsing fails, the
					// extent is 0.
					float.TryParse(plusValue.ToString(), out plusExtent);
					try
					{
						horizontalValue = horizontalMarker.__ne7f6c011776e8db7cd330b54().Count <= index ? 0.0 : Convert.ToDouble(horizontalMarker.__ne7f6c011776e8db7cd330b54()[index]);
					}
					catch (Exception ex)
					{
						ErrorLogger.aepy(ex);
					}
					double minusValue = bounds.Width / (horizontalAxis.pci.Count - 1) * (horizontalValue / horizontalAxis.__n8527a891e224136950ff32ca());
					float.TryParse(minusValue.ToString(), out minusExtent);
					break;
				}
				case TabStop.FixedValue:
				{
					double fixedValue = bounds.Width / (horizontalAxis.pci.Count - 1) * (horizontalMarker.__n4e07408562bedb8b60ce05c1() / horizontalAxis.__n8527a891e224136950ff32ca());
					float.TryParse(fixedValue.ToString(), out plusExtent);
					minusExtent = plusExtent;
					break;
				}
				case TabStop.Percentage:
				{
					double percentValue = bounds.Width / (horizontalAxis.pci.Count - 1) * (point.__n19581e27de7ced00ff1ce50b() / horizontalAxis.__n8527a891e224136950ff32ca()) * (horizontalMarker.__n4e07408562bedb8b60ce05c1() / 100.0);
					float.TryParse(percentValue.ToString(), out plusExtent);
					minusExtent = plusExtent;
					break;
				}
				case TabStop.StandardDeviation:
				{
					// The extent scales with the average X rather than with this point's own X.
					double deviationValue = bounds.Width / (horizontalAxis.pci.Count - 1) * averageX * horizontalMarker.__n4e07408562bedb8b60ce05c1();
					float.TryParse(deviationValue.ToString(), out plusExtent);
					minusExtent = plusExtent;
					if (verticalAxis.__n2c624232cdd221771294dfbb())
					{
						markerOrigin.Y += (float)step;
					}
					else
					{
						markerOrigin.Y -= (float)step;
					}
					// The marker is positioned at the average X. It shifts left by half a unit
					// when either flag is set, and is mirrored like pointX.
					double offsetX = (float)horizontalScale * (averageX - horizontalMin);
					if (horizontalAxis.__n5feceb66ffc86f38d952786c() || chartModel.__n624b60c58c9d8bfb6ff1886c())
					{
						offsetX -= (float)(horizontalScale / 2.0);
					}
					if (horizontalAxis.__n2c624232cdd221771294dfbb())
					{
						offsetX = bounds.X + bounds.Width - offsetX;
					}
					else
					{
						offsetX = bounds.X + offsetX;
					}
					PointF markerPoint = new PointF((float)offsetX, markerOrigin.Y);
					// This marker is placed here at its own point, which is why the check after
					// the switch leaves out this case.
					horizontalMarker.aeov(markerPoint, plusExtent, minusExtent);
					break;
				}
				case TabStop.StandardError:
					// Both extents are a fixed fraction of the spacing: 1.2 of it when the area is
					// not wider than tall, 0.8 otherwise.
					if (bounds.Width <= bounds.Height)
					{
						plusExtent = (float)(bounds.Width / (horizontalAxis.pci.Count - 1) * 1.2);
					}
					else
					{
						plusExtent = (float)(bounds.Width / (horizontalAxis.pci.Count - 1) * 0.8);
					}
					minusExtent = plusExtent;
					break;
				}
			}
			// This check runs only when horizontalMarker is set.
			if (horizontalMarker != null && horizontalMarker.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
			{
				horizontalMarker.aeov(markerOrigin, plusExtent, minusExtent);
			}
			DataLabel2 verticalMarker = series.axup();
			plusExtent = 0f;
			minusExtent = 0f;
			if (verticalMarker != null)
			{
				// A vertical axis with fewer than two entries in pci gives a spacing of 0, so
				// every vertical extent except a custom one that fails to parse comes out 0.
				double tickInterval = verticalAxis.pci.Count > 1 ? (double)bounds.Height / (verticalAxis.pci.Count - 1) : 0.0;
				switch (verticalMarker.__n7902699be42c8a8e46fbbb45())
				{
				case TabStop.Custom:
				{
					double verticalValue = 0.0;
					try
					{
						verticalValue = verticalMarker.__nef2d127de37b942baad06145().Count <= index ? 0.0 : Convert.ToDouble(verticalMarker.__nef2d127de37b942baad06145()[index]);
					}
					catch (Exception ex)
					{
						ErrorLogger.aepy(ex);
					}
					double plusValue = tickInterval * (verticalValue / verticalAxis.__n8527a891e224136950ff32ca());
					float.TryParse(plusValue.ToString(), out plusExtent);
					try
					{
						verticalValue = verticalMarker.__ne7f6c011776e8db7cd330b54().Count <= index ? 0.0 : Convert.ToDouble(verticalMarker.__ne7f6c011776e8db7cd330b54()[index]);
					}
					catch (Exception ex)
					{
						ErrorLogger.aepy(ex);
					}
					double minusValue = tickInterval * (verticalValue / verticalAxis.__n8527a891e224136950ff32ca());
					float.TryParse(minusValue.ToString(), out minusExtent);
					break;
				}
				case TabStop.FixedValue:
				{
					double fixedValue = tickInterval * (verticalMarker.__n4e07408562bedb8b60ce05c1() / verticalAxis.__n8527a891e224136950ff32ca());
					float.TryParse(fixedValue.ToString(), out plusExtent);
					minusExtent = plusExtent;
					break;
				}
				case TabStop.Percentage:
				{
					double percentValue = tickInterval * (point.__n3fdba35f04dc8c462986c992() / verticalAxis.__n8527a891e224136950ff32ca() * (verticalMarker.__n4e07408562bedb8b60ce05c1() / 100.0));
					float.TryParse(percentValue.ToString(), out plusExtent);
					minusExtent = plusExtent;
					break;
				}
				case TabStop.StandardDeviation:
				{
					double deviationValue = tickInterval * averageY * verticalMarker.__n4e07408562bedb8b60ce05c1();
					float.TryParse(deviationValue.ToString(), out plusExtent);
					minusExtent = plusExtent;
					// The deviation bar is placed from the average value, measured from the base
					// line in the direction of the vertical axis.
					float averageStep = (float)((averageY - axisOrigin) / (verticalMax - verticalMin) * bounds.Height);
					float markerY = verticalAxis.__n2c624232cdd221771294dfbb() ? baseY + averageStep : baseY - averageStep;
					PointF verticalPoint = new PointF(markerOrigin.X, markerY);
					verticalMarker.aeov(verticalPoint, plusExtent, minusExtent);
					break;
				}
				case TabStop.StandardError:
					// The comparison is the reverse of the horizontal case: 1.2 of the spacing
					// applies when the area is not taller than wide.
					if (bounds.Height <= bounds.Width)
					{
						plusExtent = (float)(tickInterval * 1.2);
					}
					else
					{
						plusExtent = (float)(tickInterval * 0.8);
					}
					minusExtent = plusExtent;
					break;
				}
			}
			// This check runs only when verticalMarker is set.
			if (verticalMarker != null && verticalMarker.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
			{
				verticalMarker.aeov(markerOrigin, plusExtent, minusExtent);
			}
			// The step is added when the vertical flag is set and subtracted otherwise. With a
			// baseY of 300 and a step of 40, Y is 340 or 260.
			if (verticalAxis.__n2c624232cdd221771294dfbb())
			{
				pointY += step;
			}
			else
			{
				pointY -= step;
			}
			PointF position = new PointF((float)pointX, (float)pointY);
			points.Add(position);
			BoundsHolder labelSettings = point.ajuf();
			// The entry holds the value from series.axvf(), the point index, its pixel position
			// and the horizontal axis, in that order.
			if (labelSettings.__ne7f6c011776e8db7cd330b54())
			{
				object[] labelEntry = new object[4];
				labelEntry[0] = series.axvf();
				labelEntry[1] = index;
				labelEntry[2] = position;
				labelEntry[3] = horizontalAxis;
				labels.Add(labelEntry);
			}
		}
		// Both drawing calls receive the list with its nulls, so they must skip null entries.
		ChartLayoutEngine.DrawSeriesLines(context, series, points, pen, bounds);
		ChartLayoutEngine.DrawPointsInBounds(context, series, points, bounds);
		pointLists.Add(points);
		return labels;
	}
}
