/*
 * Splits a series into a primary pie and a secondary pie and draws both, with their labels. The
 * last secondaryCount values form the secondary pie, while slot 0 of the primary pie holds their
 * sum and the later slots hold the leading values. The primary pie is drawn in passes, fills
 * before outlines, and then the secondary pie the same way. The secondary outline pass records
 * each slice's start and sweep, and the optional pair of connector lines reads them. A last pass
 * then places and draws one label per slot. Each pass resets the shared running angles before it
 * starts.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieLabelLayout
{
	/// <summary>
	/// Angles used with GraphicsPath grow clockwise from the positive X axis. The label pass
	/// instead works in math angles, counterclockwise with Y up, and flips Y only when it converts
	/// to screen coordinates.
	/// </summary>
	private static void LayoutLabels(RenderContext context, ChartArea chartArea, Rectangle bounds, DataSeries2 series)
	{
		int primarySize = chartArea.akbn();
		int secondarySize = chartArea.__n19581e27de7ced00ff1ce50b();
		int gapSize = chartArea.akbo();
		DataPoint2 firstPoint = series.afvi();
		// Leftover width after both pies and the gap, split evenly to the left and right. For
		// example, Width 500, primarySize 100, secondarySize 60 and gap 40 give spacing 140, a
		// primary centre at X+170 and a secondary centre at Right-130, which leaves exactly 40
		// pixels between the two circles.
		int spacing = bounds.Width - (2 * primarySize + gapSize + 2 * secondarySize);
		int primaryCenterX = bounds.X + spacing / 2 + primarySize;
		int primaryCenterY = bounds.Y + bounds.Height / 2;
		int secondaryCenterX = bounds.Right - spacing / 2 - secondarySize;
		int secondaryCenterY = primaryCenterY;
		chartArea.akaz();
		int chartKind = series.afwg();
		ValueList values = series.afvs();
		int pointCount = values.Count;
		int primaryCount = 0;
		int secondaryCount = 0;
		// With a single value, both counts are 1. The loop below then puts that value in
		// secondaryValues[0], and the primary pie gets only the aggregate slot.
		if (pointCount == 1)
		{
			primaryCount = 1;
			secondaryCount = 1;
		}
		else
		{
			// An explicit split count from the series is used when its flag is set and the count
			// is positive, capped at pointCount. Otherwise the count is derived from a third of
			// the points.
			if ((int)series.__n3d914f9348c9cc0ff8a79716() != 0 && series.__n73475cb40a568e8da8a045ce() > 0.0)
			{
				secondaryCount = (int)series.__n73475cb40a568e8da8a045ce();
				if (secondaryCount > pointCount)
				{
					secondaryCount = pointCount;
				}
			}
			else
			{
				secondaryCount = MathHelper.adur(pointCount / 3f);
			}
			// Adding 1 reserves slot 0 for the aggregate. For example, 6 values with an explicit
			// count of 2 give primaryCount 5: values 0..3 fill primaryValues[1..4], and values 4
			// and 5 fill secondaryValues[0..1].
			primaryCount = pointCount - secondaryCount + 1;
		}
		double[] primaryValues = new double[primaryCount];
		double[] secondaryValues = new double[secondaryCount];
		double primaryTotal = 0.0;
		double secondaryTotal = 0.0;
		double grandTotal = 0.0;
		int valueIndex = 0;
		while (valueIndex < pointCount)
		{
			// Shifting by one keeps slot 0 free. Once valueIndex + 1 reaches primaryCount, the
			// index wraps into secondaryValues starting at 0. Every value is stored as an absolute
			// value, so negative inputs still make positive slices.
			if (valueIndex + 1 < primaryCount)
			{
				primaryValues[valueIndex + 1] = Math.Abs(values.__n5feceb66ffc86f38d952786c(valueIndex).__n8527a891e224136950ff32ca());
				primaryTotal += primaryValues[valueIndex + 1];
			}
			else
			{
				secondaryValues[valueIndex + 1 - primaryCount] = Math.Abs(values.__n5feceb66ffc86f38d952786c(valueIndex).__n8527a891e224136950ff32ca());
				secondaryTotal += secondaryValues[valueIndex + 1 - primaryCount];
			}
			grandTotal += Math.Abs(values.__n5feceb66ffc86f38d952786c(valueIndex).__n8527a891e224136950ff32ca());
			valueIndex++;
		}
		// The aggregate is added to primaryTotal only after the loop, so primaryTotal covers the
		// whole primary pie. grandTotal is the sum of all absolute values.
		primaryValues[0] = secondaryTotal;
		primaryTotal += secondaryTotal;

		// This start angle puts the aggregate slice across 0°, facing the secondary pie. For
		// example, 40 out of a primaryTotal of 100 starts at -72°, so the slice spans -72° to
		// +72°.
		double startAngle = primaryTotal == 0.0 ? 0.0 : -Math.Abs(primaryValues[0]) / primaryTotal * 360.0 / 2.0;
		if (primaryCount == 1)
		{
			startAngle = 0.0;
		}
		double sweepAngle = 0.0;
		// The drawn radius is primarySize shrunk by a series percentage. For example, 25 turns 100
		// into 80, which leaves room for slices offset beyond the radius.
		double primaryRadius = (double)primarySize / (double)(1f + series.__nd59eced1ded07f84c145592f() / 100f);
		RectangleF primaryBounds = new RectangleF((float)(primaryCenterX - primaryRadius), (float)(primaryCenterY - primaryRadius), (float)(2.0 * primaryRadius), (float)(2.0 * primaryRadius));
		// fillAngle mirrors startAngle, running counterclockwise from the same origin. Together
		// with the slice geometry, it is handed to awxg.
		double fillAngle = -startAngle;
		for (int index = 0; index < primaryValues.Length; index++)
		{
			if (primaryValues[index] == 0.0)
			{
				continue;
			}
			DataPoint2 point = null;
			if (index != 0)
			{
				point = values.hgz(index - 1);
			}
			else if (firstPoint != null)
			{
				// Only the fill pass colours the aggregate point. It takes the entry after the
				// last regular point from a palette of pointCount + 1 colours, so the aggregate
				// colour stays apart from the colours of the real points.
				Color[] colors = chartArea.akbi().rmw().alvm(chartArea.__n785f3ec7eb32f30b90cd0fcf(), pointCount + 1);
				Color color = colors[pointCount];
				firstPoint.aqkj().__n5feceb66ffc86f38d952786c(color);
				point = firstPoint;
			}
			sweepAngle = ArcSweepDegrees(primaryValues[index], primaryTotal);
			// A tiny sweep replaces zero so the path gets a real pie. The angles still advance by
			// the same value, which keeps later slices aligned.
			if (sweepAngle == 0.0)
			{
				sweepAngle = 0.001;
			}
			// If there is no aggregate point, slot 0 draws nothing, but the angles still move past
			// its sweep so the remaining slices keep their places.
			if (point == null)
			{
				startAngle += sweepAngle;
				fillAngle -= sweepAngle;
				continue;
			}
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				awxg(point, primaryBounds, startAngle, (float)((sweepAngle == 0.0) ? 0.01 : sweepAngle), fillAngle);
			}
			// The first pass only fills shapes. The second pass repeats the same angle walk to
			// draw outlines, so every outline is drawn over all the fills of this pie.
			GraphicsPath fillPath = new GraphicsPath();
			fillPath.AddPie(primaryBounds.X, primaryBounds.Y, primaryBounds.Width, primaryBounds.Height, (float)startAngle, (float)sweepAngle);
			point.aqkj().__n5feceb66ffc86f38d952786c(fillPath);
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				context.__n4e07408562bedb8b60ce05c1();
			}
			startAngle += sweepAngle;
			fillAngle -= sweepAngle;
		}

		startAngle = primaryTotal == 0.0 ? 0.0 : -Math.Abs(primaryValues[0]) / primaryTotal * 360.0 / 2.0;
		if (primaryCount == 1)
		{
			startAngle = 0.0;
		}
		fillAngle = -startAngle;
		for (int index = 0; index < primaryValues.Length; index++)
		{
			if (primaryValues[index] == 0.0)
			{
				continue;
			}
			DataPoint2 point = null;
			if (index != 0)
			{
				point = values.hgz(index - 1);
			}
			else if (firstPoint != null)
			{
				point = firstPoint;
			}
			sweepAngle = ArcSweepDegrees(primaryValues[index], primaryTotal);
			if (sweepAngle == 0.0)
			{
				sweepAngle = 0.001;
			}
			if (point == null)
			{
				startAngle += sweepAngle;
				fillAngle -= sweepAngle;
				continue;
			}
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				awxg(point, primaryBounds, startAngle, (float)((sweepAngle == 0.0) ? 0.01 : sweepAngle), fillAngle);
			}
			GraphicsPath outlinePath = new GraphicsPath();
			// When one slice covers the whole circle, AddArc is used instead of AddPie so the
			// outline has no radius line from the centre.
			if (sweepAngle != 360.0)
			{
				outlinePath.AddPie(primaryBounds.X, primaryBounds.Y, primaryBounds.Width, primaryBounds.Height, (float)startAngle, (float)sweepAngle);
			}
			else
			{
				outlinePath.AddArc(primaryBounds, (float)startAngle, (float)sweepAngle);
			}
			point.aqkk().afxf(outlinePath);
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				context.__n4e07408562bedb8b60ce05c1();
			}
			startAngle += sweepAngle;
			fillAngle -= sweepAngle;
		}

		// The secondary pie starts at +half of the aggregate sweep, not at minus half. With a 144°
		// aggregate, the secondary slices begin at 72°.
		startAngle = primaryTotal == 0.0 ? 0.0 : Math.Abs(primaryValues[0]) / primaryTotal * 360.0 / 2.0;
		if (primaryCount == 1)
		{
			startAngle = 0.0;
		}
		double secondaryRadius = (double)secondarySize / (double)(1f + series.__nd59eced1ded07f84c145592f() / 100f);
		RectangleF secondaryBounds = new RectangleF((float)(secondaryCenterX - secondaryRadius), (float)(secondaryCenterY - secondaryRadius), (float)(2.0 * secondaryRadius), (float)(2.0 * secondaryRadius));
		fillAngle = -startAngle;
		for (int index = 0; index < secondaryValues.Length; index++)
		{
			if (secondaryValues[index] == 0.0)
			{
				continue;
			}
			// Secondary slot j maps to value index primaryCount - 1 + j, the same index the split
			// loop filled it from.
			int pointPosition = primaryValues.Length - 1 + index;
			DataPoint2 point = values.hgz(pointPosition);
			sweepAngle = ArcSweepDegrees(secondaryValues[index], secondaryTotal);
			if (sweepAngle == 0.0)
			{
				sweepAngle = 0.001;
			}
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				awxg(point, secondaryBounds, startAngle, (float)((sweepAngle == 0.0) ? 0.01 : sweepAngle), fillAngle);
			}
			GraphicsPath fillPath = new GraphicsPath();
			fillPath.AddPie(secondaryBounds.X, secondaryBounds.Y, secondaryBounds.Width, secondaryBounds.Height, (float)startAngle, (float)sweepAngle);
			point.aqkj().__n5feceb66ffc86f38d952786c(fillPath);
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				context.__n4e07408562bedb8b60ce05c1();
			}
			startAngle += sweepAngle;
			fillAngle -= sweepAngle;
		}

		startAngle = primaryTotal == 0.0 ? 0.0 : Math.Abs(primaryValues[0]) / primaryTotal * 360.0 / 2.0;
		if (primaryCount == 1)
		{
			startAngle = 0.0;
		}
		fillAngle = -startAngle;
		// These arrays hold each secondary slice's clockwise start and sweep in degrees. Slices
		// with a zero value keep 0 in both arrays. The connector code below searches them.
		double[] secondaryStartAngles = new double[secondaryValues.Length];
		double[] secondarySweepAngles = new double[secondaryValues.Length];
		for (int index = 0; index < secondaryValues.Length; index++)
		{
			if (secondaryValues[index] == 0.0)
			{
				continue;
			}
			int pointPosition = primaryValues.Length - 1 + index;
			DataPoint2 point = values.hgz(pointPosition);
			sweepAngle = ArcSweepDegrees(secondaryValues[index], secondaryTotal);
			if (sweepAngle == 0.0)
			{
				sweepAngle = 0.001;
			}
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				awxg(point, secondaryBounds, startAngle, (float)((sweepAngle == 0.0) ? 0.01 : sweepAngle), fillAngle);
			}
			GraphicsPath outlinePath = new GraphicsPath();
			if (sweepAngle != 360.0)
			{
				outlinePath.AddPie(secondaryBounds.X, secondaryBounds.Y, secondaryBounds.Width, secondaryBounds.Height, (float)startAngle, (float)sweepAngle);
			}
			else
			{
				outlinePath.AddArc(secondaryBounds, (float)startAngle, (float)sweepAngle);
			}
			point.aqkk().afxf(outlinePath);
			if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
			{
				context.__n4e07408562bedb8b60ce05c1();
			}
			secondaryStartAngles[index] = startAngle;
			secondarySweepAngles[index] = sweepAngle;
			startAngle += sweepAngle;
			fillAngle -= sweepAngle;
		}

		// Connectors are drawn only when the series flag is set and the primary pie has a non-zero
		// total.
		if (series.__nc6f3ac57944a531490cd3990() && primaryTotal != 0.0)
		{
			// When the aggregate slice covers more than half the primary circle, the lines run
			// along the outer common tangents of the two circles. Otherwise they start at the
			// aggregate slice's edges.
			if (Math.Abs(primaryValues[0]) / primaryTotal * 2.0 * Math.PI > Math.PI)
			{
				// This is the outer-tangent angle acos((r1 - r2) / d), where d is the horizontal
				// distance between the centres. The same angle is used above the axis and mirrored
				// below it, and Y is subtracted because screen Y grows downward.
				double angle = Math.Acos((primaryRadius - secondaryRadius) / (secondaryCenterX - primaryCenterX));
				PointF upperStart = new PointF((float)(primaryCenterX + primaryRadius * Math.Cos(angle)), (float)(primaryCenterY - primaryRadius * Math.Sin(angle)));
				PointF upperEnd = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(angle)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(angle)));
				PointF lowerStart = new PointF((float)(primaryCenterX + primaryRadius * Math.Cos(-angle)), (float)(primaryCenterY - primaryRadius * Math.Sin(-angle)));
				PointF lowerEnd = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(-angle)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(-angle)));
				if (firstPoint != null && firstPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
				{
					// An offset aggregate point moves both start points right by its percentage of
					// the primary radius.
					float offset = (float)(primaryRadius * firstPoint.__n785f3ec7eb32f30b90cd0fcf() / 100.0);
					upperStart.X += offset;
					lowerStart.X += offset;
				}
				// Finds the secondary slice at the tangent angle. If that slice has a positive
				// offset, the end point moves along the slice's mid direction, converted from a
				// clockwise GDI angle to a math angle by subtracting it from 360.
				int arcIndex = FindArcIndex(secondaryStartAngles, secondarySweepAngles, angle * 180.0 / Math.PI);
				DataPoint2 arcPoint = series.afvs().hgz(primaryValues.Length - 1 + arcIndex);
				if (arcPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
				{
					float offset = (float)(secondaryRadius * arcPoint.__n785f3ec7eb32f30b90cd0fcf() / 100.0);
					double direction = (360.0 - secondaryStartAngles[arcIndex] - secondarySweepAngles[arcIndex] / 2.0) * Math.PI / 180.0 % (2.0 * Math.PI);
					lowerEnd.X += (float)(offset * Math.Cos(direction));
					lowerEnd.Y -= (float)(offset * Math.Sin(direction));
				}
				arcIndex = FindArcIndex(secondaryStartAngles, secondarySweepAngles, 360.0 - angle * 180.0 / Math.PI);
				arcPoint = series.afvs().hgz(primaryValues.Length - 1 + arcIndex);
				if (arcPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
				{
					float offset = (float)(secondaryRadius * arcPoint.__n785f3ec7eb32f30b90cd0fcf() / 100.0);
					double direction = (360.0 - secondaryStartAngles[arcIndex] - secondarySweepAngles[arcIndex] / 2.0) * Math.PI / 180.0 % (2.0 * Math.PI);
					upperEnd.X += (float)(offset * Math.Cos(direction));
					upperEnd.Y -= (float)(offset * Math.Sin(direction));
				}
				series.afwa().afxf(upperStart, upperEnd);
				series.afwa().afxf(lowerStart, lowerEnd);
			}
			else
			{
				// Half the aggregate sweep in radians. The edge points of the aggregate slice sit
				// at plus and minus this angle.
				startAngle = primaryTotal == 0.0 ? 0.0 : Math.Abs(primaryValues[0]) / primaryTotal * Math.PI;
				if (primaryCount == 1)
				{
					startAngle = 0.0;
				}
				double edgeX = primaryCenterX + primaryRadius * Math.Cos(startAngle);
				double edgeY = primaryCenterY - primaryRadius * Math.Sin(startAngle);
				double distance = Math.Sqrt(Math.Pow(edgeY - secondaryCenterY, 2.0) + Math.Pow(edgeX - secondaryCenterX, 2.0));
				// The first term is the direction from the edge point to the secondary centre. The
				// second term is the angle that puts the line tangent to the secondary circle.
				double angle = Math.Acos((secondaryCenterX - edgeX) / distance) + Math.Acos(secondaryRadius / distance);
				PointF upperStart = new PointF((float)edgeX, (float)edgeY);
				PointF upperEnd = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(Math.PI - angle)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(Math.PI - angle)));
				PointF lowerStart = new PointF((float)(primaryCenterX + primaryRadius * Math.Cos(-startAngle)), (float)(primaryCenterY - primaryRadius * Math.Sin(-startAngle)));
				PointF lowerEnd = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(angle + Math.PI)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(angle + Math.PI)));
				if (firstPoint != null && firstPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
				{
					float offset = (float)(primaryRadius * firstPoint.__n785f3ec7eb32f30b90cd0fcf() / 100.0);
					upperStart.X += offset;
					lowerStart.X += offset;
				}
				int arcIndex = FindArcIndex(secondaryStartAngles, secondarySweepAngles, angle * 180.0 / Math.PI);
				DataPoint2 arcPoint = series.afvs().hgz(primaryValues.Length - 1 + arcIndex);
				if (arcPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
				{
					float offset = (float)(secondaryRadius * arcPoint.__n785f3ec7eb32f30b90cd0fcf() / 100.0);
					double direction = (360.0 - secondaryStartAngles[arcIndex] - secondarySweepAngles[arcIndex] / 2.0) * Math.PI / 180.0 % (2.0 * Math.PI);
					lowerEnd.X += (float)(offset * Math.Cos(direction));
					lowerEnd.Y -= (float)(offset * Math.Sin(direction));
				}
				arcIndex = FindArcIndex(secondaryStartAngles, secondarySweepAngles, 360.0 - angle * 180.0 / Math.PI);
				arcPoint = series.afvs().hgz(primaryValues.Length - 1 + arcIndex);
				if (arcPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
				{
					float offset = (float)(secondaryRadius * arcPoint.__n785f3ec7eb32f30b90cd0fcf() / 100.0);
					double direction = (360.0 - secondaryStartAngles[arcIndex] - secondarySweepAngles[arcIndex] / 2.0) * Math.PI / 180.0 % (2.0 * Math.PI);
					upperEnd.X += (float)(offset * Math.Cos(direction));
					upperEnd.Y -= (float)(offset * Math.Sin(direction));
				}
				series.afwa().afxf(upperStart, upperEnd);
				series.afwa().afxf(lowerStart, lowerEnd);
			}
		}

		LabelInfo labelInfo = series.afvl();
		// The label angles are math angles: the primary pie starts at +half of the aggregate sweep
		// and walks clockwise by subtracting. labelStartAngle tracks the matching clockwise value.
		startAngle = primaryTotal == 0.0 ? 0.0 : Math.Abs(primaryValues[0]) / primaryTotal * 180.0;
		double labelStartAngle = -startAngle;
		if (primaryCount == 1)
		{
			startAngle = 0.0;
		}
		sweepAngle = 0.0;
		float labelScale = chartArea.__n4e07408562bedb8b60ce05c1();
		for (int pointIndex = 0; pointIndex < primaryValues.Length + secondaryValues.Length; pointIndex++)
		{
			DataPoint2 point = null;
			double explosion = 0.0;
			if (pointIndex != 0)
			{
				point = values.hgz(pointIndex - 1);
			}
			else if (firstPoint != null)
			{
				point = firstPoint;
			}
			if (point != null)
			{
				// When slot 0 has no point, labelInfo keeps the series-level value, or the value
				// left by the previous slot.
				labelInfo = point.aqkl();
				explosion = point.__n785f3ec7eb32f30b90cd0fcf() / 100f;
			}
			float labelPadding;
			// The label padding is a fraction of the chart area value, smaller when the flag is
			// set.
			if (labelInfo.atse().hic().afxg())
			{
				labelPadding = chartArea.__nd4735e3a265e16eee03f5971() * 0.175f;
			}
			else
			{
				labelPadding = chartArea.__nd4735e3a265e16eee03f5971() * 0.2f;
			}
			// The percent is the slot's share of grandTotal, so secondary labels are measured
			// against all values and not against secondaryTotal. When grandTotal is 0, it falls
			// back to 0.01.
			double percent = grandTotal == 0.0 ? 0.01 : (pointIndex < primaryCount ? primaryValues[pointIndex] : secondaryValues[pointIndex - primaryCount]) / grandTotal;
			// pointIndex - 1 is passed, which makes the aggregate slot -1 here and in
			// DrawCellText.
			SizeF labelSize = awxg(context, chartArea.akaz(), chartKind, pointIndex - 1, percent, labelPadding, labelScale, primaryValues[0]);
			double labelX = 0.0;
			double labelY = 0.0;
			double explodeOffset = 0.0;
			double radius;
			if (pointIndex < primaryCount)
			{
				percent = grandTotal == 0.0 ? 0.01 : primaryValues[pointIndex] / grandTotal;
				sweepAngle = primaryTotal == 0.0 ? 0.0 : primaryValues[pointIndex] / primaryTotal * 360.0;
				radius = primaryRadius;
				explodeOffset = primaryRadius * explosion;
			}
			else
			{
				percent = grandTotal == 0.0 ? 0.01 : secondaryValues[pointIndex - primaryCount] / grandTotal;
				// The first secondary slot resets the angles to the secondary pie's start, -half
				// of the aggregate sweep in math angles, matching the +half used when drawing the
				// secondary pie.
				if (pointIndex == primaryCount)
				{
					startAngle = primaryTotal == 0.0 ? 0.0 : -Math.Abs(primaryValues[0]) / primaryTotal * 180.0;
					labelStartAngle = -startAngle;
					if (primaryCount == 1)
					{
						startAngle = 0.0;
					}
				}
				sweepAngle = secondaryTotal == 0.0 ? 0.0 : secondaryValues[pointIndex - primaryCount] / secondaryTotal * 360.0;
				radius = secondaryRadius;
				explodeOffset = secondaryRadius * explosion;
			}
			// Zero-sweep slots get no label. Skipping them leaves startAngle unchanged, which is
			// correct because the sweep is 0.
			if (sweepAngle == 0.0)
			{
				continue;
			}
			// The label direction is the middle of the slice. For example, an aggregate with start
			// 72 and sweep 144 gives 0°, pointing straight toward the secondary pie.
			double midAngle = (startAngle - sweepAngle / 2.0) % 360.0;
			double angle = midAngle * Math.PI / 180.0;
			LabelPosition position = labelInfo.__n7902699be42c8a8e46fbbb45();
			bool placed = false;
			// Only BestFit can leave placed false. It then retries as OutsideEnd, which always
			// places the label, so the loop ends after at most two rounds.
			while (!placed)
			{
				double distance;
				switch (position)
				{
				case LabelPosition.Center:
					distance = explodeOffset + radius * 0.5;
					labelX = distance * Math.Cos(angle);
					labelY = distance * Math.Sin(angle);
					// Y is still math-up here, so adding half the height makes the corner that
					// becomes the top-left after the flip.
					labelX -= labelSize.Width / 2f;
					labelY += labelSize.Height / 2f;
					placed = true;
					break;
				case LabelPosition.InsideEnd:
					distance = explodeOffset + radius * 0.96;
					labelX = distance * Math.Cos(angle);
					labelY = distance * Math.Sin(angle);
					OffsetLabelAnchorLower(ref labelX, ref labelY, midAngle, labelSize);
					placed = true;
					break;
				case LabelPosition.OutsideEnd:
				case LabelPosition.Manual:
					distance = explodeOffset + radius * 1.04;
					labelX = distance * Math.Cos(angle);
					labelY = distance * Math.Sin(angle);
					OffsetLabelAnchorUpper(ref labelX, ref labelY, midAngle, labelSize);
					placed = true;
					break;
				case LabelPosition.BestFit:
				default:
				{
					distance = explodeOffset + radius * 0.96;
					labelX = distance * Math.Cos(angle);
					labelY = distance * Math.Sin(angle);
					OffsetLabelAnchorLower(ref labelX, ref labelY, midAngle, labelSize);
					RectangleF insideBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
					// First checks whether the inside-end rectangle fits the slice. If it does
					// not, another overload is asked for a fitted location.
					bool fitsInside = awxg(context, (float)labelStartAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)explodeOffset, insideBounds, labelInfo);
					if (fitsInside)
					{
						placed = true;
					}
					else
					{
						PointF fittedLocation = awxg(context, (float)labelStartAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)explodeOffset, labelSize, labelInfo);
						// An empty PointF means (0,0), so a fitted location exactly at the centre
						// is treated as no fit and falls through to OutsideEnd.
						if (!fittedLocation.IsEmpty)
						{
							labelX = fittedLocation.X;
							labelY = fittedLocation.Y;
							placed = true;
						}
						else
						{
							position = LabelPosition.OutsideEnd;
						}
					}
					break;
				}
				}
			}
			// Converts to screen space: the offset is added to the pie's centre and Y is flipped.
			if (pointIndex < primaryCount)
			{
				labelX = primaryCenterX + labelX;
				labelY = primaryCenterY - labelY;
			}
			else
			{
				labelX = secondaryCenterX + labelX;
				labelY = secondaryCenterY - labelY;
			}
			// For Manual labels, the computed rectangle is stored in the label's settings and hii
			// is called. The final position is then read back from hhl.
			if (labelInfo.__n7902699be42c8a8e46fbbb45() == LabelPosition.Manual)
			{
				labelInfo.atse().hhm = new Rectangle(MathHelper.adur(labelX), MathHelper.adur(labelY), MathHelper.adur(labelSize.Width), MathHelper.adur(labelSize.Height));
				labelInfo.atse().hii();
				labelX = labelInfo.atse().hhl.X;
				labelY = labelInfo.atse().hhl.Y;
			}
			RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
			DrawCellText(context, chartArea, chartKind, pointIndex - 1, percent, labelBounds, primaryValues[0]);
			// startAngle moves clockwise in math angles, and labelStartAngle advances by the same
			// sweep.
			startAngle -= sweepAngle;
			labelStartAngle += sweepAngle;
		}
	}
}
