/*
 * Draws a pie-of-pie chart. The trailing share of a series' points (about a third, rounded) is
 * moved out of the primary pie into a smaller secondary pie at the right edge of the bounds, and
 * the primary pie shows their sum as one aggregate slice. DrawPieSlices3 fills the slices of each
 * pie and then outlines them, optionally draws two connector lines between the aggregate slice and
 * the secondary pie, and finally places a label for every slice. The fill, outline and label
 * passes share one index layout: primaryValues[0] is the aggregate, primaryValues[k] is point k-1,
 * and secondaryValues follow on, so any change to the split must touch every pass.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer {
	/// <summary>
	/// Both pies are vertically centred; the primary touches the left edge of bounds and the
	/// secondary touches the right edge.
	/// </summary>
	private static void DrawPieSlices3(RenderContext3 context, ChartModel2 chart, Rectangle bounds, ChartSeries2 series) {
		int primaryRadius = chart.GetPrimaryRadius();
		int secondaryRadius = chart.GetSecondaryRadius();
		chart.Prepare();
		DataPoint2 aggregatePoint = series.GetAggregatePoint();
		int primaryX = bounds.X + primaryRadius;
		int primaryY = bounds.Y + bounds.Height / 2;
		int secondaryX = bounds.X + bounds.Width - secondaryRadius;
		int secondaryY = bounds.Y + bounds.Height / 2;
		chart.GetTextFormat();
		int seriesIndex = series.GetIndex();
		PointCollection points = series.GetDataPoints();
		int pointCount = points.Count;
		int primaryCount = 0;
		int secondaryCount = 0;
		// For example, if six points round to a secondary count of 2, primaryCount is 5: slot 0 is
		// the aggregate, slots 1..4 hold points 0..3, and secondaryValues holds points 4 and 5. A
		// single point lands in the secondary array, so it also becomes the aggregate slice.
		if (pointCount != 1) {
			secondaryCount = MathUtil.Round(pointCount / 3f);
			primaryCount = pointCount - secondaryCount + 1;
		} else {
			primaryCount = 1;
			secondaryCount = 1;
		}

		double[] primaryValues = new double[primaryCount];
		double[] secondaryValues = new double[secondaryCount];
		double primaryTotal = 0;
		double secondaryTotal = 0;
		double grandTotal = 0;
		// Values are taken as absolute values, so negative points still give positive slice sizes.
		// grandTotal is the sum over every point and is used only for the label ratios.
		for (int index = 0; index < pointCount; index++) {
			if (index + 1 < primaryCount) {
				primaryValues[index + 1] = Math.Abs(points.GetValue(index).ToDouble());
				primaryTotal += primaryValues[index + 1];
			} else {
				secondaryValues[index + 1 - primaryCount] = Math.Abs(points.GetValue(index).ToDouble());
				secondaryTotal += secondaryValues[index + 1 - primaryCount];
			}

			grandTotal += Math.Abs(points.GetValue(index).ToDouble());
		}

		// The aggregate slice's size is the secondary pie's total, and adding it keeps
		// primaryTotal equal to the sum of the whole primary pie.
		primaryValues[0] = secondaryTotal;
		primaryTotal += secondaryTotal;

		// Starting at minus half the aggregate sweep centres the aggregate slice, which is drawn
		// first, on 0°, facing the secondary pie. For example, an aggregate of 30 out of a primary
		// total of 120 sweeps 90°, so drawing starts at -45°.
		double startAngle = primaryTotal == 0 ? 0 : -Math.Abs(primaryValues[0]) / primaryTotal * 360 / 2;
		if (primaryCount == 1) {
			startAngle = 0;
		}

		double sweep = 0;
		Rectangle primaryRect = new Rectangle(primaryX - primaryRadius, primaryY - primaryRadius, 2 * primaryRadius, 2 * primaryRadius);
		// All fills are drawn before any outline, so no neighbouring fill can cover an outline.
		for (int index = 0; index < primaryValues.Length; index++) {
			DataPoint2 fillPoint = null;
			// Zero-valued slots, including an empty aggregate, get neither a slice nor an outline.
			// They are skipped before startAngle moves, so the next slice starts where the last
			// drawn one ended.
			if (primaryValues[index] == 0) {
				continue;
			}

			Color color;
			if (index != 0) {
				fillPoint = points.GetPoint(index - 1);
				color = chart.GetPalette(series.GetStyle()).GetColor(index - 1);
			} else {
				// The aggregate takes the palette colour that comes after the last point's index.
				// That colour is written into the aggregate point's fill, so its brush matches.
				color = chart.GetPalette(series.GetStyle()).GetColor(pointCount);
				if (aggregatePoint != null) {
					aggregatePoint.GetFill().SetColor(color);
					fillPoint = aggregatePoint;
				}
			}

			sweep = ToSweepAngle(primaryValues[index], primaryTotal);
			if (sweep == 0) {
				// A zero sweep is bumped to a tiny arc so AddPie still gets a non-empty slice.
				sweep = 0.001;
			}

			GraphicsPath slicePath = new GraphicsPath();
			slicePath.AddPie(primaryRect, (float)startAngle, (float)sweep);
			Brush brush;
			if (fillPoint == null) {
				brush = new SolidBrush(color);
			} else {
				RectangleF sliceBounds = ComputeSliceBounds(primaryRect, (float)startAngle, (float)sweep);
				brush = BrushFactory.CreateBrush(fillPoint.GetFill(), sliceBounds);
			}

			context.FillPath(brush, slicePath);
			startAngle += sweep;
		}

		// The start angle is reset to the same value the fill pass used, so each outline lands on
		// its fill.
		startAngle = primaryTotal == 0 ? 0 : -Math.Abs(primaryValues[0]) / primaryTotal * 360 / 2;
		if (primaryCount == 1) {
			startAngle = 0;
		}

		for (int index = 0; index < primaryValues.Length; index++) {
			DataPoint2 linePoint = null;
			if (primaryValues[index] == 0) {
				continue;
			}

			Color color;
			if (index != 0) {
				linePoint = points.GetPoint(index - 1);
				color = linePoint.GetLine().GetColor();
			} else {
				// The aggregate slice is always outlined in black, and that colour is stored on
				// the aggregate point's line when one exists.
				color = Color.Black;
				if (aggregatePoint != null) {
					aggregatePoint.GetLine().SetColor(color);
					linePoint = aggregatePoint;
				}
			}

			Pen pen;
			if (linePoint == null) {
				pen = new Pen(color);
			} else {
				pen = PenFactory.CreatePen(linePoint.GetLine());
			}

			sweep = ToSweepAngle(primaryValues[index], primaryTotal);
			if (sweep == 0) {
				sweep = 0.001;
			}

			GraphicsPath outlinePath = new GraphicsPath();
			// A full 360° slice is traced as an arc alone, so no radius line is drawn from the
			// centre.
			if (sweep != 360) {
				outlinePath.AddPie(primaryRect, (float)startAngle, (float)sweep);
			} else {
				outlinePath.AddArc(primaryRect, (float)startAngle, (float)sweep);
			}

			context.DrawPath(pen, outlinePath);
			startAngle += sweep;
		}

		// The secondary pie starts at plus half of the aggregate angle. For the 90° aggregate
		// above, that is 45°.
		startAngle = primaryTotal == 0 ? 0 : Math.Abs(primaryValues[0]) / primaryTotal * 360 / 2;
		if (primaryCount == 1) {
			startAngle = 0;
		}

		Rectangle secondaryRect = new Rectangle(secondaryX - secondaryRadius, secondaryY - secondaryRadius, 2 * secondaryRadius, 2 * secondaryRadius);
		for (int index = 0; index < secondaryValues.Length; index++) {
			if (secondaryValues[index] == 0) {
				continue;
			}

			// Secondary entry i maps back to point index primaryValues.Length - 1 + i. In the
			// six-point example, entry 0 is point 4.
			int row = primaryValues.Length - 1 + index;
			DataPoint2 fillPoint = points.GetPoint(row);
			sweep = ToSweepAngle(secondaryValues[index], secondaryTotal);
			if (sweep == 0) {
				sweep = 0.001;
			}

			GraphicsPath slicePath = new GraphicsPath();
			slicePath.AddPie(secondaryRect, (float)startAngle, (float)sweep);
			RectangleF sliceBounds = ComputeSliceBounds(secondaryRect, (float)startAngle, (float)sweep);
			Brush brush = BrushFactory.CreateBrush(fillPoint.GetFill(), sliceBounds);
			context.FillPath(brush, slicePath);
			startAngle += sweep;
		}

		startAngle = primaryTotal == 0 ? 0 : Math.Abs(primaryValues[0]) / primaryTotal * 360 / 2;
		if (primaryCount == 1) {
			startAngle = 0;
		}

		for (int index = 0; index < secondaryValues.Length; index++) {
			if (secondaryValues[index] == 0) {
				continue;
			}

			int row = primaryValues.Length - 1 + index;
			DataPoint2 linePoint = points.GetPoint(row);
			Pen pen = PenFactory.CreatePen(linePoint.GetLine());
			sweep = ToSweepAngle(secondaryValues[index], secondaryTotal);
			if (sweep == 0) {
				sweep = 0.001;
			}

			GraphicsPath outlinePath = new GraphicsPath();
			if (sweep != 360) {
				outlinePath.AddPie(secondaryRect, (float)startAngle, (float)sweep);
			} else {
				outlinePath.AddArc(secondaryRect, (float)startAngle, (float)sweep);
			}

			context.DrawPath(pen, outlinePath);
			startAngle += sweep;
		}

		if (series.HasSeriesLines()) {
			// When the aggregate covers more than half the primary pie (fraction × 2π > π), the
			// lines join both circles at ±acos((R - r)/d), where d is the distance between the
			// centres. If primaryTotal is 0, the fraction is NaN, the comparison is false, and the
			// else branch runs.
			if (Math.Abs(primaryValues[0]) / primaryTotal * 2 * Math.PI > Math.PI) {
				double tangentAngle = Math.Acos((double)(primaryRadius - secondaryRadius) / (secondaryX - primaryX));
				PointF primaryTop = new PointF((float)(primaryX + primaryRadius * Math.Cos(tangentAngle)), (float)(primaryY - primaryRadius * Math.Sin(tangentAngle)));
				PointF secondaryTop = new PointF((float)(secondaryX + secondaryRadius * Math.Cos(tangentAngle)), (float)(secondaryY - secondaryRadius * Math.Sin(tangentAngle)));
				PointF primaryBottom = new PointF((float)(primaryX + primaryRadius * Math.Cos(-tangentAngle)), (float)(primaryY - primaryRadius * Math.Sin(-tangentAngle)));
				PointF secondaryBottom = new PointF((float)(secondaryX + secondaryRadius * Math.Cos(-tangentAngle)), (float)(secondaryY - secondaryRadius * Math.Sin(-tangentAngle)));
				PenFactory.DrawLine(context, primaryTop, secondaryTop, series.GetSeriesLines());
				PenFactory.DrawLine(context, primaryBottom, secondaryBottom, series.GetSeriesLines());
			} else {
				// Otherwise each line starts at an edge of the aggregate slice, at ±half its angle
				// in radians, and meets the secondary circle at an angle found from the
				// edge-to-centre distance and acos(r / distance). The y values are subtracted
				// because screen y grows downward.
				double edgeAngle = primaryTotal == 0 ? 0 : Math.Abs(primaryValues[0]) / primaryTotal * Math.PI;
				if (primaryCount == 1) {
					edgeAngle = 0;
				}

				double edgeX = primaryX + primaryRadius * Math.Cos(edgeAngle);
				double edgeY = primaryY - primaryRadius * Math.Sin(edgeAngle);
				double edgeDistance = Math.Sqrt(Math.Pow(edgeY - secondaryY, 2) + Math.Pow(edgeX - secondaryX, 2));
				double tangentAngle = Math.Acos((secondaryX - edgeX) / edgeDistance) + Math.Acos(secondaryRadius / edgeDistance);
				PointF primaryTop = new PointF((float)edgeX, (float)edgeY);
				PointF secondaryTop = new PointF((float)(secondaryX + secondaryRadius * Math.Cos(Math.PI - tangentAngle)), (float)(secondaryY - secondaryRadius * Math.Sin(Math.PI - tangentAngle)));
				PointF primaryBottom = new PointF((float)(primaryX + primaryRadius * Math.Cos(-edgeAngle)), (float)(primaryY - primaryRadius * Math.Sin(-edgeAngle)));
				PointF secondaryBottom = new PointF((float)(secondaryX + secondaryRadius * Math.Cos(tangentAngle + Math.PI)), (float)(secondaryY - secondaryRadius * Math.Sin(tangentAngle + Math.PI)));
				PenFactory.DrawLine(context, primaryTop, secondaryTop, series.GetSeriesLines());
				PenFactory.DrawLine(context, primaryBottom, secondaryBottom, series.GetSeriesLines());
			}
		}

		BoundsHolder labelSettings = series.GetDataLabels();
		// Label angles are measured counter-clockwise with y upward, so +half the aggregate here
		// is the same edge as -half in the clockwise GDI+ drawing. Each label then subtracts its
		// sweep to move clockwise.
		startAngle = primaryTotal == 0 ? 0 : Math.Abs(primaryValues[0]) / primaryTotal * 180;
		if (primaryCount == 1) {
			startAngle = 0;
		}

		sweep = 0;
		float scale = chart.GetScale();
		// labelIndex 0 is the aggregate and labelIndex k is point k-1, in the same layout as
		// primaryValues followed by secondaryValues.
		for (int labelIndex = 0; labelIndex < primaryValues.Length + secondaryValues.Length; labelIndex++) {
			DataPoint2 labelPoint = null;
			double explosion = 0;
			if (labelIndex != 0) {
				labelPoint = points.GetPoint(labelIndex - 1);
			} else if (aggregatePoint != null) {
				labelPoint = aggregatePoint;
			}

			if (labelPoint != null) {
				// labelSettings is only replaced when a point exists, so the aggregate without a
				// point uses the series-level labels. Explosion is a percentage, so 25 pushes the
				// label out by a quarter of the radius.
				labelSettings = labelPoint.GetDataLabels();
				explosion = labelPoint.GetExplosion() / 100f;
			}

			float fontSize;
			if (labelSettings.GetPlacement().GetTextStyle().IsCustom()) {
				fontSize = chart.GetBaseSize() * 0.175f;
			} else {
				fontSize = chart.GetBaseSize() * 0.2f;
			}

			// ratio is each slice's share of grandTotal, and 0.01 is used when every value is
			// zero. For the aggregate slice this is the secondary sum's share.
			double ratio = grandTotal == 0 ? 0.01 : (labelIndex < primaryCount ? primaryValues[labelIndex] : secondaryValues[labelIndex - primaryCount]) / grandTotal;
			SizeF labelSize = MeasureText(context, chart.GetTextFormat(), seriesIndex, labelIndex - 1, ratio, fontSize, scale, primaryValues[0]);
			double labelX = 0;
			double labelY = 0;
			double offset = 0;
			double radius;
			if (labelIndex < primaryCount) {
				ratio = grandTotal == 0 ? 0.01 : primaryValues[labelIndex] / grandTotal;
				sweep = primaryTotal == 0 ? 0 : primaryValues[labelIndex] / primaryTotal * 360;
				radius = primaryRadius;
				offset = primaryRadius * explosion;
			} else {
				ratio = grandTotal == 0 ? 0.01 : secondaryValues[labelIndex - primaryCount] / grandTotal;
				// On the first secondary label, the angle restarts at the secondary pie's drawing
				// start, in the y-up frame.
				if (labelIndex == primaryCount) {
					startAngle = primaryTotal == 0 ? 0 : -Math.Abs(primaryValues[0]) / primaryTotal * 180;
					if (primaryCount == 1) {
						startAngle = 0;
					}
				}

				sweep = secondaryTotal == 0 ? 0 : secondaryValues[labelIndex - primaryCount] / secondaryTotal * 360;
				radius = secondaryRadius;
				offset = secondaryRadius * explosion;
			}

			// Zero slices, or pies whose total is zero, get no label, and startAngle is not
			// advanced.
			if (sweep == 0) {
				continue;
			}

			double midAngle = (startAngle - sweep / 2) % 360;
			double angle = midAngle * Math.PI / 180;
			LabelPosition2 position = labelSettings.GetPosition();
			double distance;
			switch (position) {
				case LabelPosition2.Center:
					distance = offset + radius * 0.5;
					labelX = distance * Math.Cos(angle);
					labelY = distance * Math.Sin(angle);
					// The label box's offset is shifted left by half its width and up by half its
					// height, which centres the text on the point at half the radius.
					labelX -= labelSize.Width / 2f;
					labelY += labelSize.Height / 2f;
					break;
				case LabelPosition2.InsideEnd:
					distance = offset + radius * 0.97;
					labelX = distance * Math.Cos(angle);
					labelY = distance * Math.Sin(angle);
					AdjustInsideEnd(ref labelX, ref labelY, midAngle, labelSize);
					break;
				case LabelPosition2.OutsideEnd:
				default:
					distance = offset + radius * 1.03;
					labelX = distance * Math.Cos(angle);
					labelY = distance * Math.Sin(angle);
					AdjustOutsideEnd(ref labelX, ref labelY, midAngle, labelSize);
					// A manual angle rotates the label clockwise by that many degrees. A manual
					// distance adds radius × distance / 500, so 100 adds a fifth of the radius.
					// The final adjustment still uses the unrotated midAngle.
					if (!(labelSettings.GetPlacement().IsAngleAuto() && labelSettings.GetPlacement().IsDistanceAuto())) {
						if (!labelSettings.GetPlacement().IsAngleAuto()) {
							angle -= labelSettings.GetPlacement().GetAngle() * Math.PI / 180;
							angle %= 2 * Math.PI;
						}

						if (!labelSettings.GetPlacement().IsDistanceAuto()) {
							distance += radius * labelSettings.GetPlacement().GetDistance() / 500;
						}

						labelX = distance * Math.Cos(angle);
						labelY = distance * Math.Sin(angle);
						AdjustOutsideEnd(ref labelX, ref labelY, midAngle, labelSize);
					}
					break;
			}

			// The y offset is subtracted to turn the y-up label frame into screen coordinates
			// around the matching pie's centre.
			if (labelIndex >= primaryCount) {
				labelX = secondaryX + labelX;
				labelY = secondaryY - labelY;
			} else {
				labelX = primaryX + labelX;
				labelY = primaryY - labelY;
			}

			RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
			// labelIndex - 1 is passed, so the aggregate label is drawn with index -1 and also
			// receives the aggregate value.
			DrawText(context, chart, seriesIndex, labelIndex - 1, ratio, labelBounds, primaryValues[0]);
			startAngle -= sweep;
		}
	}
}
