/*
 * Draws one series as a main pie and a smaller secondary pie to its right. The trailing data
 * points are taken out of the main pie and drawn in the secondary pie, and the main pie gets one
 * extra slice holding their combined total. The work runs in a fixed order: fills and outlines for
 * the main pie, then fills and outlines for the secondary pie, then optional connector lines, then
 * data labels. Each pass recomputes its start angle from the share of that combined slice. The
 * secondary outline pass also records the slice angles that the connector pass reads.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
	private static void RenderSeries(RenderContext context, PlotArea2 plotArea, Rectangle bounds, Series2 series)
	{
		int firstRadius = plotArea.aleu();
		int secondRadius = plotArea.alev();
		int pieGap = plotArea.alew();
		DataPoint2 otherPoint = series.agwh();
		// The space left after both pie diameters and the gap is split evenly on the left and
		// right. Example: width 500, radii 100 and 60, gap 50 give margin 130, so the centres sit
		// 165 and 375 from the left edge, which is exactly radius + gap + radius apart.
		int margin = bounds.Width - (2 * firstRadius + pieGap + 2 * secondRadius);
		int firstCenterX = bounds.X + margin / 2 + firstRadius;
		int firstCenterY = bounds.Y + bounds.Height / 2;
		int secondCenterX = bounds.Right - margin / 2 - secondRadius;
		int secondCenterY = firstCenterY;
		plotArea.aleg();
		int seriesIndex = series.agxc();
		DataPointList points = series.agwr();
		int pointCount = points.Count;
		int firstCount = 0;
		int secondCount = 0;
		// With a single point, both pies get one slot, and the loop below puts that point in the
		// secondary pie.
		if (pointCount == 1)
		{
			firstCount = 1;
			secondCount = 1;
		}
		else
		{
			// If either series setting is zero or not positive, the secondary pie takes a third of
			// the points, passed through MathHelper.aevn. Otherwise it takes the given count
			// truncated to an int and capped at the point count.
			if ((int)series.__n3d914f9348c9cc0ff8a79716() == 0 || series.__n73475cb40a568e8da8a045ce() <= 0d)
			{
				secondCount = MathHelper.aevn(pointCount / 3f);
			}
			else
			{
				secondCount = (int)series.__n73475cb40a568e8da8a045ce();
				if (secondCount > pointCount)
				{
					secondCount = pointCount;
				}
			}
			// The +1 reserves slot 0 of the main pie for the combined secondary total. Example: 9
			// points with 3 secondary give firstCount 7, which is slot 0 plus six points.
			firstCount = pointCount - secondCount + 1;
		}

		double[] firstValues = new double[firstCount];
		double[] secondValues = new double[secondCount];
		double firstTotal = 0d;
		double secondTotal = 0d;
		double grandTotal = 0d;
		// Points in order fill main slots 1 onward, and the rest fill the secondary pie. With
		// firstCount 7, k 0..5 land in firstValues[1..6] and k 6..8 in secondValues[0..2]. All
		// values are taken as absolute values, and grandTotal leaves out slot 0.
		for (int k = 0; k < pointCount; k++)
		{
			if (k + 1 >= firstCount)
			{
				secondValues[k + 1 - firstCount] = Math.Abs(points.__n5feceb66ffc86f38d952786c(k).__n8527a891e224136950ff32ca());
				secondTotal += secondValues[k + 1 - firstCount];
			}
			else
			{
				firstValues[k + 1] = Math.Abs(points.__n5feceb66ffc86f38d952786c(k).__n8527a891e224136950ff32ca());
				firstTotal += firstValues[k + 1];
			}
			grandTotal += Math.Abs(points.__n5feceb66ffc86f38d952786c(k).__n8527a891e224136950ff32ca());
		}
		// Slot 0 holds the secondary sum, so firstTotal now covers everything once. With one
		// point, the main pie is a single slice that equals that point.
		firstValues[0] = secondTotal;
		firstTotal += secondTotal;

		// Main pie: fill the slices.
		double startAngle = firstTotal == 0d ? 0d : -Math.Abs(firstValues[0]) / firstTotal * 360d / 2d;
		// The start angle above places slot 0 centred on 0°, facing the secondary pie. Example:
		// slot 0 holds 25% of firstTotal, so its 90° slice runs from -45° to +45°. A lone slice
		// starts at 0°.
		if (firstCount == 1)
		{
			startAngle = 0d;
		}
		double sweepAngle = 0d;
		// The radius shrinks by a series percentage so that it grows back to firstRadius at that
		// percentage. Example: 100 with 25 gives 80, and 80 × 1.25 = 100.
		double firstPieRadius = (double)firstRadius / (double)(1f + series.__nd59eced1ded07f84c145592f() / 100f);
		RectangleF firstBounds = new RectangleF((float)(firstCenterX - firstPieRadius), (float)(firstCenterY - firstPieRadius), (float)(2d * firstPieRadius), (float)(2d * firstPieRadius));
		// rotation moves opposite to startAngle and is passed to aygg along with each slice's
		// angles.
		double rotation = -startAngle;
		for (int k = 0; k < firstValues.Length; k++)
		{
			DataPoint2 point = null;
			// A slot with a zero value draws nothing and does not move the angles.
			if (firstValues[k] == 0d)
			{
				continue;
			}
			if (k != 0)
			{
				// Slot k shows point k - 1, because slot 0 is the combined slice.
				point = points.hiz(k - 1);
			}
			else if (otherPoint != null)
			{
				// The combined slice gets the colour at index pointCount from a palette of
				// pointCount + 1 colours, one past the colours used by the points.
				Color[] colors = plotArea.alep().rxb().amzg(plotArea.__n785f3ec7eb32f30b90cd0fcf(), pointCount + 1);
				Color color = colors[pointCount];
				otherPoint.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(color);
				point = otherPoint;
			}
			// A zero sweep from ComputeSweepAngle becomes 0.001° so the slice still gets a path.
			sweepAngle = ComputeSweepAngle(firstValues[k], firstTotal);
			if (sweepAngle == 0d)
			{
				sweepAngle = 0.001;
			}
			// Without a point for slot 0, the angles still advance, which leaves that slice's
			// space empty.
			if (point == null)
			{
				startAngle += sweepAngle;
				rotation -= sweepAngle;
				continue;
			}
			// The aygg call here and the context call after the path is assigned happen only for a
			// positive point value. They must stay paired around the path assignment.
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				aygg(point, firstBounds, startAngle, (float)sweepAngle, rotation);
			}
			GraphicsPath path = new GraphicsPath();
			path.AddPie(firstBounds.X, firstBounds.Y, firstBounds.Width, firstBounds.Height, (float)startAngle, (float)sweepAngle);
			point.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(path);
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				context.__n4e07408562bedb8b60ce05c1();
			}
			startAngle += sweepAngle;
			rotation -= sweepAngle;
		}

		// Main pie: outline the slices.
		startAngle = firstTotal == 0d ? 0d : -Math.Abs(firstValues[0]) / firstTotal * 360d / 2d;
		if (firstCount == 1)
		{
			startAngle = 0d;
		}
		rotation = -startAngle;
		for (int k = 0; k < firstValues.Length; k++)
		{
			DataPoint2 point = null;
			if (firstValues[k] == 0d)
			{
				continue;
			}
			if (k != 0)
			{
				point = points.hiz(k - 1);
			}
			else if (otherPoint != null)
			{
				point = otherPoint;
			}
			sweepAngle = ComputeSweepAngle(firstValues[k], firstTotal);
			if (sweepAngle == 0d)
			{
				sweepAngle = 0.001;
			}
			if (point == null)
			{
				startAngle += sweepAngle;
				rotation -= sweepAngle;
				continue;
			}
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				aygg(point, firstBounds, startAngle, (float)sweepAngle, rotation);
			}
			GraphicsPath path = new GraphicsPath();
			// A full 360° slice is outlined as an arc, so no radius edge is drawn to the centre.
			if (sweepAngle == 360d)
			{
				path.AddArc(firstBounds, (float)startAngle, (float)sweepAngle);
			}
			else
			{
				path.AddPie(firstBounds.X, firstBounds.Y, firstBounds.Width, firstBounds.Height, (float)startAngle, (float)sweepAngle);
			}
			point.arrq().__n5feceb66ffc86f38d952786c(path);
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				context.__n4e07408562bedb8b60ce05c1();
			}
			startAngle += sweepAngle;
			rotation -= sweepAngle;
		}

		// Secondary pie: fill the slices.
		startAngle = firstTotal == 0d ? 0d : Math.Abs(firstValues[0]) / firstTotal * 360d / 2d;
		// The secondary pie starts at plus half the combined slice's angle, mirroring the main
		// pie's minus half.
		if (firstCount == 1)
		{
			startAngle = 0d;
		}
		double secondPieRadius = (double)secondRadius / (double)(1f + series.__nd59eced1ded07f84c145592f() / 100f);
		RectangleF secondBounds = new RectangleF((float)(secondCenterX - secondPieRadius), (float)(secondCenterY - secondPieRadius), (float)(2d * secondPieRadius), (float)(2d * secondPieRadius));
		rotation = -startAngle;
		for (int k = 0; k < secondValues.Length; k++)
		{
			if (secondValues[k] == 0d)
			{
				continue;
			}
			// Secondary slot k shows point firstCount - 1 + k, which continues after the points in
			// the main pie.
			DataPoint2 point = points.hiz(firstValues.Length - 1 + k);
			sweepAngle = ComputeSweepAngle(secondValues[k], secondTotal);
			if (sweepAngle == 0d)
			{
				sweepAngle = 0.001;
			}
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				aygg(point, secondBounds, startAngle, (float)sweepAngle, rotation);
			}
			GraphicsPath path = new GraphicsPath();
			path.AddPie(secondBounds.X, secondBounds.Y, secondBounds.Width, secondBounds.Height, (float)startAngle, (float)sweepAngle);
			point.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(path);
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				context.__n4e07408562bedb8b60ce05c1();
			}
			startAngle += sweepAngle;
			rotation -= sweepAngle;
		}

		// Secondary pie: outline the slices and remember their angles.
		startAngle = firstTotal == 0d ? 0d : Math.Abs(firstValues[0]) / firstTotal * 360d / 2d;
		if (firstCount == 1)
		{
			startAngle = 0d;
		}
		rotation = -startAngle;
		// Zero-value slots are skipped, so their entries stay 0 in both arrays, which aygg later
		// searches.
		double[] secondStartAngles = new double[secondValues.Length];
		double[] secondSweepAngles = new double[secondValues.Length];
		for (int k = 0; k < secondValues.Length; k++)
		{
			if (secondValues[k] == 0d)
			{
				continue;
			}
			DataPoint2 point = points.hiz(firstValues.Length - 1 + k);
			sweepAngle = ComputeSweepAngle(secondValues[k], secondTotal);
			if (sweepAngle == 0d)
			{
				sweepAngle = 0.001;
			}
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				aygg(point, secondBounds, startAngle, (float)sweepAngle, rotation);
			}
			GraphicsPath path = new GraphicsPath();
			if (sweepAngle == 360d)
			{
				path.AddArc(secondBounds, (float)startAngle, (float)sweepAngle);
			}
			else
			{
				path.AddPie(secondBounds.X, secondBounds.Y, secondBounds.Width, secondBounds.Height, (float)startAngle, (float)sweepAngle);
			}
			point.arrq().__n5feceb66ffc86f38d952786c(path);
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				context.__n4e07408562bedb8b60ce05c1();
			}
			secondStartAngles[k] = startAngle;
			secondSweepAngles[k] = sweepAngle;
			startAngle += sweepAngle;
			rotation -= sweepAngle;
		}

		// Connector lines between the two pies.
		if (series.__nc6f3ac57944a531490cd3990() && firstTotal != 0d)
		{
			// This branch handles a combined slice wider than 180°. Lines then run along the two
			// outer tangents common to both circles, at +angle and -angle from the line joining
			// the centres.
			if (Math.Abs(firstValues[0]) / firstTotal * 2d * Math.PI > Math.PI)
			{
				// This is the outer common tangent angle, where cos = (r1 - r2) / distance between
				// centres. Example: radii 80 and 48, 210 apart, give cos ≈ 0.152, or about 81°. Y
				// is subtracted because screen Y grows downward.
				double angle = Math.Acos((firstPieRadius - secondPieRadius) / (secondCenterX - firstCenterX));
				PointF upperStart = new PointF((float)(firstCenterX + firstPieRadius * Math.Cos(angle)), (float)(firstCenterY - firstPieRadius * Math.Sin(angle)));
				PointF upperEnd = new PointF((float)(secondCenterX + secondPieRadius * Math.Cos(angle)), (float)(secondCenterY - secondPieRadius * Math.Sin(angle)));
				PointF lowerStart = new PointF((float)(firstCenterX + firstPieRadius * Math.Cos(-angle)), (float)(firstCenterY - firstPieRadius * Math.Sin(-angle)));
				PointF lowerEnd = new PointF((float)(secondCenterX + secondPieRadius * Math.Cos(-angle)), (float)(secondCenterY - secondPieRadius * Math.Sin(-angle)));
				// If the combined slice has a positive point value, both start points move right
				// by that percentage of the main radius, the direction slot 0 faces.
				if (otherPoint != null && otherPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
				{
					float shift = (float)(firstPieRadius * otherPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
					upperStart.X += shift;
					lowerStart.X += shift;
				}
				// The secondary slice containing the tangent angle gets the lower end point,
				// because GDI+ angles run clockwise with Y pointing down. The slice at 360° minus
				// that angle gets the upper end point.
				int sliceIndex = aygg(secondStartAngles, secondSweepAngles, angle * 180d / Math.PI);
				DataPoint2 slicePoint = series.agwr().hiz(firstValues.Length - 1 + sliceIndex);
				if (slicePoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
				{
					float shift = (float)(secondPieRadius * slicePoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
					// This converts the slice's clockwise mid-angle into a counter-clockwise
					// radian angle. The end point then moves along it by the slice's percentage of
					// the secondary radius.
					double sliceAngle = (360d - secondStartAngles[sliceIndex] - secondSweepAngles[sliceIndex] / 2d) * Math.PI / 180d % (Math.PI * 2d);
					lowerEnd.X += (float)(shift * Math.Cos(sliceAngle));
					lowerEnd.Y -= (float)(shift * Math.Sin(sliceAngle));
				}
				sliceIndex = aygg(secondStartAngles, secondSweepAngles, 360d - angle * 180d / Math.PI);
				slicePoint = series.agwr().hiz(firstValues.Length - 1 + sliceIndex);
				if (slicePoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
				{
					float shift = (float)(secondPieRadius * slicePoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
					double sliceAngle = (360d - secondStartAngles[sliceIndex] - secondSweepAngles[sliceIndex] / 2d) * Math.PI / 180d % (Math.PI * 2d);
					upperEnd.X += (float)(shift * Math.Cos(sliceAngle));
					upperEnd.Y -= (float)(shift * Math.Sin(sliceAngle));
				}
				series.agwx().__n5feceb66ffc86f38d952786c(upperStart, upperEnd);
				series.agwx().__n5feceb66ffc86f38d952786c(lowerStart, lowerEnd);
			}
			else
			{
				// This branch handles a combined slice of 180° or less. Lines start at the slice's
				// two edge corners, at plus and minus half its angle in radians, or at 0 for a
				// lone slice.
				startAngle = Math.Abs(firstValues[0]) / firstTotal * Math.PI;
				if (firstCount == 1)
				{
					startAngle = 0d;
				}
				double edgeX = firstCenterX + firstPieRadius * Math.Cos(startAngle);
				double edgeY = firstCenterY - firstPieRadius * Math.Sin(startAngle);
				double distance = Math.Sqrt(Math.Pow(edgeY - secondCenterY, 2d) + Math.Pow(edgeX - secondCenterX, 2d));
				// The first term is the direction from the secondary centre toward the edge
				// corner, and acos(r2 / distance) is the tangent offset. So π - angle is where a
				// line from the corner touches the secondary circle. The lower line mirrors this
				// at angle + π.
				double angle = Math.Acos((secondCenterX - edgeX) / distance) + Math.Acos(secondPieRadius / distance);
				PointF upperStart = new PointF((float)edgeX, (float)edgeY);
				PointF upperEnd = new PointF((float)(secondCenterX + secondPieRadius * Math.Cos(Math.PI - angle)), (float)(secondCenterY - secondPieRadius * Math.Sin(Math.PI - angle)));
				PointF lowerStart = new PointF((float)(firstCenterX + firstPieRadius * Math.Cos(-startAngle)), (float)(firstCenterY - firstPieRadius * Math.Sin(-startAngle)));
				PointF lowerEnd = new PointF((float)(secondCenterX + secondPieRadius * Math.Cos(angle + Math.PI)), (float)(secondCenterY - secondPieRadius * Math.Sin(angle + Math.PI)));
				if (otherPoint != null && otherPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
				{
					float shift = (float)(firstPieRadius * otherPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
					upperStart.X += shift;
					lowerStart.X += shift;
				}
				int sliceIndex = aygg(secondStartAngles, secondSweepAngles, angle * 180d / Math.PI);
				DataPoint2 slicePoint = series.agwr().hiz(firstValues.Length - 1 + sliceIndex);
				if (slicePoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
				{
					float shift = (float)(secondPieRadius * slicePoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
					double sliceAngle = (360d - secondStartAngles[sliceIndex] - secondSweepAngles[sliceIndex] / 2d) * Math.PI / 180d % (Math.PI * 2d);
					lowerEnd.X += (float)(shift * Math.Cos(sliceAngle));
					lowerEnd.Y -= (float)(shift * Math.Sin(sliceAngle));
				}
				sliceIndex = aygg(secondStartAngles, secondSweepAngles, 360d - angle * 180d / Math.PI);
				slicePoint = series.agwr().hiz(firstValues.Length - 1 + sliceIndex);
				if (slicePoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
				{
					float shift = (float)(secondPieRadius * slicePoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
					double sliceAngle = (360d - secondStartAngles[sliceIndex] - secondSweepAngles[sliceIndex] / 2d) * Math.PI / 180d % (Math.PI * 2d);
					upperEnd.X += (float)(shift * Math.Cos(sliceAngle));
					upperEnd.Y -= (float)(shift * Math.Sin(sliceAngle));
				}
				series.agwx().__n5feceb66ffc86f38d952786c(upperStart, upperEnd);
				series.agwx().__n5feceb66ffc86f38d952786c(lowerStart, lowerEnd);
			}
		}

		// Data labels.
		DocumentRenderer labelRenderer = series.agwk();
		// Label angles run counter-clockwise with Y flipped later. Starting at plus half of slot 0
		// and subtracting each sweep puts slot 0's mid-angle at 0°. reverseAngle is taken before a
		// lone slice resets startAngle.
		startAngle = firstTotal == 0d ? 0d : Math.Abs(firstValues[0]) / firstTotal * 180d;
		double reverseAngle = -startAngle;
		if (firstCount == 1)
		{
			startAngle = 0d;
		}
		sweepAngle = 0d;
		float textScale = plotArea.__n4e07408562bedb8b60ce05c1();
		// index runs over main slots and then secondary slots, and index - 1 is the point number
		// in both pies.
		for (int index = 0; index < firstValues.Length + secondValues.Length; index++)
		{
			DataPoint2 labelPoint = null;
			double explosion = 0d;
			if (index != 0)
			{
				labelPoint = points.hiz(index - 1);
			}
			else if (otherPoint != null)
			{
				labelPoint = otherPoint;
			}
			// Slot 0 without a point keeps the previous renderer, which at first is the series
			// one.
			if (labelPoint != null)
			{
				labelRenderer = labelPoint.arrr();
				explosion = labelPoint.__n785f3ec7eb32f30b90cd0fcf() / 100f;
			}
			float labelWidthLimit;
			if (labelRenderer.GetSource().hkc().agyb())
			{
				labelWidthLimit = plotArea.__nd4735e3a265e16eee03f5971() * 0.175f;
			}
			else
			{
				labelWidthLimit = plotArea.__nd4735e3a265e16eee03f5971() * 0.2f;
			}
			// Percentages are shares of grandTotal, the sum of all points, so slot 0's share is
			// secondTotal / grandTotal. A zero total gives 0.01.
			double percentage = grandTotal == 0d ? 0.01 : (index < firstCount ? firstValues[index] : secondValues[index - firstCount]) / grandTotal;
			SizeF labelSize = new SizeF(0f, 0f);
			labelSize = MeasureText(context, plotArea.aleg(), seriesIndex, index - 1, percentage, labelWidthLimit, textScale, firstValues[0]);
			double labelX = 0d;
			double labelY = 0d;
			double offset = 0d;
			double radius;
			if (index < firstCount)
			{
				percentage = grandTotal == 0d ? 0.01 : firstValues[index] / grandTotal;
				sweepAngle = firstTotal == 0d ? 0d : firstValues[index] / firstTotal * 360d;
				radius = firstPieRadius;
				offset = firstPieRadius * explosion;
			}
			else
			{
				percentage = grandTotal == 0d ? 0.01 : secondValues[index - firstCount] / grandTotal;
				// The first secondary slot restarts at minus half of slot 0, which matches the
				// drawing start of the secondary pie.
				if (index == firstCount)
				{
					startAngle = firstTotal == 0d ? 0d : -Math.Abs(firstValues[0]) / firstTotal * 180d;
					reverseAngle = -startAngle;
					if (firstCount == 1)
					{
						startAngle = 0d;
					}
				}
				sweepAngle = secondTotal == 0d ? 0d : secondValues[index - firstCount] / secondTotal * 360d;
				radius = secondPieRadius;
				offset = secondPieRadius * explosion;
			}
			// Zero sweeps get no label and do not move the angles.
			if (sweepAngle == 0d)
			{
				continue;
			}
			// C# % keeps the sign, so negative mid-angles stay negative, and cos and sin accept
			// them.
			double midAngle = (startAngle - sweepAngle / 2d) % 360d;
			double angle = midAngle * Math.PI / 180d;
			bool placed = false;
			LabelPosition2 position = labelRenderer.GetState();
			// The loop ends because every case except a failed BestFit sets placed, and a failed
			// BestFit falls back to OutsideEnd, which always places the label.
			while (!placed)
			{
				double distance;
				switch (position)
				{
				case LabelPosition2.Center:
					distance = offset + radius * 0.5;
					labelX = distance * Math.Cos(angle);
					labelY = distance * Math.Sin(angle);
					labelX -= labelSize.Width / 2f;
					// Adding half the height here centres the box vertically once Y is flipped.
					// Its top lands at centre - (distance·sin + h/2).
					labelY += labelSize.Height / 2f;
					placed = true;
					break;
				case LabelPosition2.InsideEnd:
					distance = offset + radius * 0.96;
					labelX = distance * Math.Cos(angle);
					labelY = distance * Math.Sin(angle);
					AdjustInnerAnchor(ref labelX, ref labelY, midAngle, labelSize);
					placed = true;
					break;
				case LabelPosition2.OutsideEnd:
				case LabelPosition2.Custom:
					distance = offset + radius * 1.04;
					labelX = distance * Math.Cos(angle);
					labelY = distance * Math.Sin(angle);
					AdjustOuterAnchor(ref labelX, ref labelY, midAngle, labelSize);
					placed = true;
					break;
				// BestFit tries the inside-end spot first. If that spot is not clear, it asks
				// ComputeLabelAnchor for one. An empty anchor sends the next pass to OutsideEnd.
				case LabelPosition2.BestFit:
				default:
					distance = offset + radius * 0.96;
					labelX = distance * Math.Cos(angle);
					labelY = distance * Math.Sin(angle);
					AdjustInnerAnchor(ref labelX, ref labelY, midAngle, labelSize);
					RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
					if (IsLabelClear(context, (float)reverseAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)offset, labelBounds, labelRenderer))
					{
						placed = true;
					}
					else
					{
						PointF anchor = ComputeLabelAnchor(context, (float)reverseAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)offset, labelSize, labelRenderer);
						if (!anchor.IsEmpty)
						{
							labelX = anchor.X;
							labelY = anchor.Y;
							placed = true;
						}
						else
						{
							position = LabelPosition2.OutsideEnd;
						}
					}
					break;
				}
			}
			// Offsets relative to the centre become screen coordinates around the centre of the
			// pie they belong to.
			if (index >= firstCount)
			{
				labelX = secondCenterX + labelX;
				labelY = secondCenterY - labelY;
			}
			else
			{
				labelX = firstCenterX + labelX;
				labelY = firstCenterY - labelY;
			}
			// For Custom, the rounded box is written to hjm, and after hki() the top-left position
			// is read back from hjl.
			if (labelRenderer.GetState() == LabelPosition2.Custom)
			{
				labelRenderer.GetSource().hjm = new Rectangle(MathHelper.aevn(labelX), MathHelper.aevn(labelY), MathHelper.aevn(labelSize.Width), MathHelper.aevn(labelSize.Height));
				labelRenderer.GetSource().hki();
				labelX = labelRenderer.GetSource().hjl.X;
				labelY = labelRenderer.GetSource().hjl.Y;
			}
			RectangleF finalBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
			// The final box, point index and percentage go to aygg. Then the angles move on by
			// this slice's sweep.
			aygg(context, plotArea, seriesIndex, index - 1, percentage, finalBounds, firstValues[0]);
			startAngle -= sweepAngle;
			reverseAngle += sweepAngle;
		}
	}
}
