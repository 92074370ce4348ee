/*
 * Renders a pie-of-pie chart for one series. Roughly the last third of the points, rounded up,
 * leaves the main pie, is summed into one aggregate slice there, and is drawn again as separate
 * slices in a second pie on the right. The drawing runs in fixed passes: fill and outline of the
 * main pie, fill and outline of the secondary pie, optional connector lines, then labels for both
 * pies. Each pass recomputes its starting angle from the aggregate slice. All values are taken as
 * absolute values.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
	private static void DrawPieOfPie(RenderContext context, ChartModel2 data, Rectangle bounds, ChartSeries2 series)
	{
		int leftRadius = data.__n4b227777d4dd1fc61c6f884f();
		int rightRadius = data.msl();
		data.msm();
		DataPoint otherPoint = series.Sequence();
		// The main pie touches the left edge of bounds and the secondary pie touches the right
		// edge; both are centred vertically.
		int leftCenterX = bounds.X + leftRadius;
		int leftCenterY = bounds.Y + bounds.Height / 2;
		int rightCenterX = bounds.X + bounds.Width - rightRadius;
		int rightCenterY = bounds.Y + bounds.Height / 2;
		data.msc();
		int seriesIndex = series.IndexInParent();
		DataSeries values = series.Values2();
		int count = values.Count;
		int leftCount;
		int rightCount;
		// Split example: 7 points give rightCount = ceil(7/3) = 3 and leftCount = 7 - 3 + 1 = 5.
		// The extra slot is the aggregate at leftValues[0]. A single point goes to the secondary
		// pie, so each pie shows one full circle. With no points, rightCount is 0 and leftCount is
		// 1.
		if (count == 1)
		{
			leftCount = 1;
			rightCount = 1;
		}
		else
		{
			rightCount = GeometryHelper.CeilToInt(count / 3f);
			leftCount = count - rightCount + 1;
		}

		double[] leftValues = new double[leftCount];
		double[] rightValues = new double[rightCount];
		double leftTotal = 0d;
		double rightTotal = 0d;
		double total = 0d;
		for (int k = 0; k < count; k++)
		{
			double value = Math.Abs(values.__n5feceb66ffc86f38d952786c(k).__n3fdba35f04dc8c462986c992());
			// Point k goes to the secondary pie when k >= leftCount - 1. With 7 points, points 4
			// to 6 fill rightValues[0..2] and points 0 to 3 fill leftValues[1..4].
			if (k + 1 >= leftCount)
			{
				rightValues[k + 1 - leftCount] = value;
				rightTotal += value;
			}
			else
			{
				leftValues[k + 1] = value;
				leftTotal += value;
			}
			total += value;
		}
		// Slot 0 of the main pie holds the secondary pie's sum, and leftTotal must include it so
		// the main pie's sweeps make a full turn.
		leftValues[0] = rightTotal;
		leftTotal += rightTotal;

		// Fill the slices of the main pie.
		double startAngle = leftTotal == 0d ? 0d : -Math.Abs(leftValues[0]) / leftTotal * 360d / 2d;
		// Starting at minus half the aggregate sweep centres that slice on 0 degrees, facing the
		// secondary pie. For example, an aggregate of 30 out of a leftTotal of 120 spans -45 to 45
		// degrees. When only the aggregate slot exists, drawing starts at 0.
		if (leftCount == 1)
		{
			startAngle = 0d;
		}
		double sweep = 0d;
		Rectangle leftBounds = new Rectangle(leftCenterX - leftRadius, leftCenterY - leftRadius, 2 * leftRadius, 2 * leftRadius);
		for (int index = 0; index < leftValues.Length; index++)
		{
			DataPoint point = null;
			// Zero-valued slots are skipped and do not move startAngle.
			if (leftValues[index] == 0d)
			{
				continue;
			}
			Color color;
			// Slot 0 is not a point, so point slices use palette index index - 1, while the
			// aggregate uses index count, one past the last point.
			if (index != 0)
			{
				point = values.hvu(index - 1);
				color = data.__nef2d127de37b942baad06145(series.Marked()).utb(index - 1);
			}
			else
			{
				color = data.__nef2d127de37b942baad06145(series.Marked()).utb(count);
				// When the series has an aggregate point, the palette color is written into its
				// fill format before that format builds the brush.
				if (otherPoint != null)
				{
					otherPoint.clt().__n5feceb66ffc86f38d952786c(color);
					point = otherPoint;
				}
			}
			sweep = ComputeSweepAngle(leftValues[index], leftTotal);
			// A zero sweep is raised to 0.001 degrees before the path is built.
			if (sweep == 0d)
			{
				sweep = 0.001;
			}
			GraphicsPath path = new GraphicsPath();
			path.AddPie(leftBounds, (float)startAngle, (float)sweep);
			Brush brush;
			// Without a point, a plain solid brush is used. Otherwise the point's fill format
			// builds the brush against the slice bounds from ToScaledRectangle.
			if (point == null)
			{
				brush = new SolidBrush(color);
			}
			else
			{
				RectangleF sliceBounds = ToScaledRectangle(leftBounds, (double)(float)startAngle, (double)(float)sweep);
				brush = BrushFactory.ath(point.clt(), sliceBounds);
			}
			context.__n5feceb66ffc86f38d952786c(brush, path);
			startAngle += sweep;
		}

		// Outline the slices of the main pie.
		startAngle = leftTotal == 0d ? 0d : -Math.Abs(leftValues[0]) / leftTotal * 360d / 2d;
		// The outline pass repeats the same angle walk so that each outline lines up with its
		// fill.
		if (leftCount == 1)
		{
			startAngle = 0d;
		}
		for (int index = 0; index < leftValues.Length; index++)
		{
			DataPoint point = null;
			if (leftValues[index] == 0d)
			{
				continue;
			}
			Color color;
			if (index != 0)
			{
				point = values.hvu(index - 1);
				color = point.clu().__n5feceb66ffc86f38d952786c();
			}
			else
			{
				// The aggregate outline defaults to black. When the aggregate point exists, black
				// is also written into its line format.
				color = Color.Black;
				if (otherPoint != null)
				{
					otherPoint.clu().__n5feceb66ffc86f38d952786c(color);
					point = otherPoint;
				}
			}
			Pen pen;
			if (point == null)
			{
				pen = new Pen(color);
			}
			else
			{
				pen = StrokeDrawing.CreatePen(point.clu());
			}
			sweep = ComputeSweepAngle(leftValues[index], leftTotal);
			if (sweep == 0d)
			{
				sweep = 0.001;
			}
			GraphicsPath path = new GraphicsPath();
			// A slice sweeping a full 360 degrees is stroked as an arc only, so no radius line is
			// drawn from the centre.
			if (sweep != 360d)
			{
				path.AddPie(leftBounds, (float)startAngle, (float)sweep);
			}
			else
			{
				path.AddArc(leftBounds, (float)startAngle, (float)sweep);
			}
			context.__n5feceb66ffc86f38d952786c(pen, path);
			startAngle += sweep;
		}

		// Fill the slices of the secondary pie.
		startAngle = leftTotal == 0d ? 0d : Math.Abs(leftValues[0]) / leftTotal * 360d / 2d;
		// The secondary pie starts at plus half the aggregate sweep, mirroring the main pie's
		// start. This offset still divides by leftTotal.
		if (leftCount == 1)
		{
			startAngle = 0d;
		}
		Rectangle rightBounds = new Rectangle(rightCenterX - rightRadius, rightCenterY - rightRadius, 2 * rightRadius, 2 * rightRadius);
		for (int index = 0; index < rightValues.Length; index++)
		{
			if (rightValues[index] == 0d)
			{
				continue;
			}
			// rightValues[index] came from point leftCount - 1 + index, so this maps back to that
			// point for its color and formats.
			int pointIndex = leftValues.Length - 1 + index;
			Color color = data.__nef2d127de37b942baad06145(series.Marked()).utb(pointIndex);
			DataPoint point = values.hvu(pointIndex);
			sweep = ComputeSweepAngle(rightValues[index], rightTotal);
			if (sweep == 0d)
			{
				sweep = 0.001;
			}
			GraphicsPath path = new GraphicsPath();
			path.AddPie(rightBounds, (float)startAngle, (float)sweep);
			RectangleF sliceBounds = ToScaledRectangle(rightBounds, (double)(float)startAngle, (double)(float)sweep);
			Brush brush = BrushFactory.ath(point.clt(), sliceBounds);
			context.__n5feceb66ffc86f38d952786c(brush, path);
			startAngle += sweep;
		}

		// Outline the slices of the secondary pie.
		startAngle = leftTotal == 0d ? 0d : Math.Abs(leftValues[0]) / leftTotal * 360d / 2d;
		if (leftCount == 1)
		{
			startAngle = 0d;
		}
		for (int index = 0; index < rightValues.Length; index++)
		{
			if (rightValues[index] == 0d)
			{
				continue;
			}
			int pointIndex = leftValues.Length - 1 + index;
			DataPoint point = values.hvu(pointIndex);
			Pen pen = StrokeDrawing.CreatePen(point.clu());
			sweep = ComputeSweepAngle(rightValues[index], rightTotal);
			if (sweep == 0d)
			{
				sweep = 0.001;
			}
			GraphicsPath path = new GraphicsPath();
			if (sweep != 360d)
			{
				path.AddPie(rightBounds, (float)startAngle, (float)sweep);
			}
			else
			{
				path.AddArc(rightBounds, (float)startAngle, (float)sweep);
			}
			context.__n5feceb66ffc86f38d952786c(pen, path);
			startAngle += sweep;
		}

		// Connector lines between the two pies.
		if (series.AutoPlay())
		{
			// When the aggregate covers more than half the main pie, the connectors are the two
			// outer tangents of the circles. acos((leftRadius - rightRadius) / centre distance)
			// gives the tangent angle, which is used both above and below the axis.
			if (Math.Abs(leftValues[0]) / leftTotal * 2d * Math.PI > Math.PI)
			{
				double angle = Math.Acos((double)(leftRadius - rightRadius) / (rightCenterX - leftCenterX));
				PointF upperStart = new PointF((float)(leftCenterX + leftRadius * Math.Cos(angle)), (float)(leftCenterY - leftRadius * Math.Sin(angle)));
				PointF upperEnd = new PointF((float)(rightCenterX + rightRadius * Math.Cos(angle)), (float)(rightCenterY - rightRadius * Math.Sin(angle)));
				PointF lowerStart = new PointF((float)(leftCenterX + leftRadius * Math.Cos(-angle)), (float)(leftCenterY - leftRadius * Math.Sin(-angle)));
				PointF lowerEnd = new PointF((float)(rightCenterX + rightRadius * Math.Cos(-angle)), (float)(rightCenterY - rightRadius * Math.Sin(-angle)));
				StrokeDrawing.DrawLine(context, upperStart, upperEnd, series.StartState());
				StrokeDrawing.DrawLine(context, lowerStart, lowerEnd, series.StartState());
			}
			else
			{
				// Otherwise the connectors start at the aggregate slice's two edge points, at plus
				// and minus half its sweep in radians. y is subtracted because screen y grows
				// downward.
				startAngle = leftTotal == 0d ? 0d : Math.Abs(leftValues[0]) / leftTotal * Math.PI;
				if (leftCount == 1)
				{
					startAngle = 0d;
				}
				double edgeX = leftCenterX + leftRadius * Math.Cos(startAngle);
				double edgeY = leftCenterY - leftRadius * Math.Sin(startAngle);
				// From the upper edge point, acos of the horizontal offset over distance, plus
				// acos(rightRadius / distance), gives the angle of the tangent point on the
				// secondary pie. The lower line mirrors this below the axis.
				double distance = Math.Sqrt(Math.Pow(edgeY - rightCenterY, 2d) + Math.Pow(edgeX - rightCenterX, 2d));
				double angle = Math.Acos((rightCenterX - edgeX) / distance) + Math.Acos(rightRadius / distance);
				PointF upperStart = new PointF((float)edgeX, (float)edgeY);
				PointF upperEnd = new PointF((float)(rightCenterX + rightRadius * Math.Cos(Math.PI - angle)), (float)(rightCenterY - rightRadius * Math.Sin(Math.PI - angle)));
				PointF lowerStart = new PointF((float)(leftCenterX + leftRadius * Math.Cos(-startAngle)), (float)(leftCenterY - leftRadius * Math.Sin(-startAngle)));
				PointF lowerEnd = new PointF((float)(rightCenterX + rightRadius * Math.Cos(angle + Math.PI)), (float)(rightCenterY - rightRadius * Math.Sin(angle + Math.PI)));
				StrokeDrawing.DrawLine(context, upperStart, upperEnd, series.StartState());
				StrokeDrawing.DrawLine(context, lowerStart, lowerEnd, series.StartState());
			}
		}

		// Data labels of both pies.
		SliceLabel label = series.Timing();
		// Labels use math orientation and decrease startAngle per slice, which follows the
		// clockwise screen drawing. Starting at plus half the aggregate sweep puts the aggregate's
		// midAngle at 0: a 90 degree aggregate starts at 45, so its midAngle is 45 - 90/2 = 0.
		startAngle = leftTotal == 0d ? 0d : Math.Abs(leftValues[0]) / leftTotal * 180d;
		if (leftCount == 1)
		{
			startAngle = 0d;
		}
		sweep = 0d;
		float textFactor = data.__n6b86b273ff34fce19d6b804e();
		for (int index = 0; index < leftValues.Length + rightValues.Length; index++)
		{
			DataPoint point = null;
			double explosion = 0d;
			// Slot 0 is the aggregate, and every other slot maps to point index - 1 in both pies.
			// A point's own label settings replace the series ones. Its explosion percent, such as
			// 25, becomes 0.25 of the radius added to the label distance.
			if (index != 0)
			{
				point = values.hvu(index - 1);
			}
			else if (otherPoint != null)
			{
				point = otherPoint;
			}
			if (point != null)
			{
				label = point.clw();
				explosion = point.__nf5ca38f748a1d6eaf726b8a4() / 100f;
			}
			float fontScale;
			// Font scale is 0.2 or 0.175 of the model value, chosen by a flag reached through
			// label.ckd().
			if (!label.ckd().gqq().mpz())
			{
				fontScale = data.__n5feceb66ffc86f38d952786c() * 0.2f;
			}
			else
			{
				fontScale = data.__n5feceb66ffc86f38d952786c() * 0.175f;
			}
			// ratio is the slot's share of all values, or 0.01 when the total is zero. It feeds
			// both measuring and drawing of the label.
			double ratio = total == 0d ? 0.01 : (index < leftCount ? leftValues[index] : rightValues[index - leftCount]) / total;
			SizeF labelSize = new SizeF(0f, 0f);
			labelSize = MeasureTextBlock(context, data.msc(), seriesIndex, index - 1, ratio, fontScale, textFactor, leftValues[0]);
			double labelX = 0d;
			double labelY = 0d;
			double innerRadius = 0d;
			double radius;
			if (index >= leftCount)
			{
				ratio = total == 0d ? 0.01 : rightValues[index - leftCount] / total;
				// The first secondary slot resets the angle to minus half the aggregate sweep.
				// With y flipped, this is the same screen angle at which the secondary fill
				// started.
				if (index == leftCount)
				{
					startAngle = leftTotal == 0d ? 0d : -Math.Abs(leftValues[0]) / leftTotal * 180d;
					if (leftCount == 1)
					{
						startAngle = 0d;
					}
				}
				sweep = rightTotal == 0d ? 0d : rightValues[index - leftCount] / rightTotal * 360d;
				radius = rightRadius;
				innerRadius = rightRadius * explosion;
			}
			else
			{
				ratio = total == 0d ? 0.01 : leftValues[index] / total;
				sweep = leftTotal == 0d ? 0d : leftValues[index] / leftTotal * 360d;
				radius = leftRadius;
				innerRadius = leftRadius * explosion;
			}
			// Slots with zero sweep get no label and leave startAngle unchanged.
			if (sweep == 0d)
			{
				continue;
			}
			// C# % keeps the dividend's sign, so midAngle can be negative; Cos and Sin accept
			// that.
			double midAngle = (startAngle - sweep / 2d) % 360d;
			double angle = midAngle * Math.PI / 180d;
			LabelPlacement placement = label.__n7902699be42c8a8e46fbbb45();
			double distance;
			switch (placement)
			{
				case LabelPlacement.Center:
					distance = innerRadius + radius * 0.5;
					labelX = distance * Math.Cos(angle);
					labelY = distance * Math.Sin(angle);
					// Coordinates are relative to the centre with y pointing up. Shifting x left
					// and y up by half the size centres the box once y is flipped below.
					labelX -= labelSize.Width / 2f;
					labelY += labelSize.Height / 2f;
					break;
				case LabelPlacement.InsideEnd:
					distance = innerRadius + radius * 0.97;
					labelX = distance * Math.Cos(angle);
					labelY = distance * Math.Sin(angle);
					AdjustLabelOnCircle(ref labelX, ref labelY, midAngle, labelSize);
					break;
				default:
					distance = innerRadius + radius * 1.03;
					labelX = distance * Math.Cos(angle);
					labelY = distance * Math.Sin(angle);
					OffsetLabelOnCircle(ref labelX, ref labelY, midAngle, labelSize);
					bool keepAngle = label.ckd().__n19581e27de7ced00ff1ce50b();
					bool keepDistance = label.ckd().__n4a44dc15364204a80fe80e90();
					// If keepAngle is false, the angle turns clockwise by a degree value. If
					// keepDistance is false, the distance grows by radius times a value over 500,
					// so 50 adds a tenth of the radius. The offset still uses the unturned
					// midAngle.
					if (!keepAngle || !keepDistance)
					{
						if (!keepAngle)
						{
							angle -= label.ckd().__ne7f6c011776e8db7cd330b54() * Math.PI / 180d;
							angle %= 2d * Math.PI;
						}
						if (!keepDistance)
						{
							distance += radius * label.ckd().__n7902699be42c8a8e46fbbb45() / 500d;
						}
						labelX = distance * Math.Cos(angle);
						labelY = distance * Math.Sin(angle);
						OffsetLabelOnCircle(ref labelX, ref labelY, midAngle, labelSize);
					}
					break;
			}
			// Relative positions are moved to the owning pie's centre, and y is flipped to screen
			// orientation.
			if (index >= leftCount)
			{
				labelX = rightCenterX + labelX;
				labelY = rightCenterY - labelY;
			}
			else
			{
				labelX = leftCenterX + labelX;
				labelY = leftCenterY - labelY;
			}
			RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
			// Passing index - 1 gives the aggregate label -1, matching the index used when it was
			// measured.
			DrawTextBlock(context, data, seriesIndex, index - 1, ratio, labelBounds, leftValues[0]);
			startAngle -= sweep;
		}
	}
}
