/*
 * Lays out a pie-of-pie chart. It splits a series into a primary pie whose first slot is a summary
 * slice holding the tail values, and a secondary pie that breaks that tail out. It then walks both
 * pies' angles to build fill paths, outline paths, connector lines and label positions. Each pass
 * resets its own angle walk. Only the secondary outline pass records sector angles, so it must run
 * before the series-line step that reads them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieLabelLayout
{
	/// <summary>
	/// Shape passes use GDI+ angles, in degrees clockwise from the positive x-axis on screen. The
	/// label pass uses counterclockwise angles and flips y when it converts back to chart
	/// coordinates.
	/// </summary>
	private static void DrawPieChart2(RenderContext2 context, ChartModel chart, Rectangle bounds, DataSeries series)
	{
		int primaryRadius = chart.GetPrimaryRadius();
		int secondaryRadius = chart.GetSecondaryRadius();
		int pieGap = chart.GetPieGap();
		DataPoint2 summaryPoint = series.GetSummaryPoint();
		// The width left after both diameters and the gap is split evenly on each side, which
		// centres the pair. For example, width 500, radii 100 and 60 and gap 40 give a margin of
		// 140, so the primary centre x is X+170 and the secondary centre x is Right-130.
		int margin = bounds.Width - (2 * primaryRadius + pieGap + 2 * secondaryRadius);
		int primaryCenterX = bounds.X + margin / 2 + primaryRadius;
		int primaryCenterY = bounds.Y + bounds.Height / 2;
		int secondaryCenterX = bounds.Right - margin / 2 - secondaryRadius;
		int secondaryCenterY = primaryCenterY;
		chart.GetTextStyle();
		int seriesIndex = series.GetSeriesIndex();
		DataPointCollection points = series.GetDataPoints();
		int count = points.Count;
		int primaryCount;
		int secondaryCount;
		// With one point, both pies get one slot; the point lands in the secondary pie and the
		// summary equals it.
		if (count == 1)
		{
			primaryCount = 1;
			secondaryCount = 1;
		}
		else
		{
			if (series.GetSplitType() == 0 || series.GetSplitValue() <= 0.0)
			{
				// By default the tail is a third of the points, rounded up. For example, 7 points
				// give 3 secondary slots and a primaryCount of 5.
				secondaryCount = ShapeGeometry2.CeilingToInt(count / 3f);
			}
			else
			{
				// The split value is truncated, so a value below 1 gives no secondary slots; a
				// value above the point count is capped.
				secondaryCount = (int)series.GetSplitValue();
				if (secondaryCount > count)
				{
					secondaryCount = count;
				}
			}
			// The extra slot is primary slot 0, which is reserved for the summary slice.
			primaryCount = count - secondaryCount + 1;
		}

		double[] primaryValues = new double[primaryCount];
		double[] secondaryValues = new double[secondaryCount];
		double primaryTotal = 0.0;
		double secondaryTotal = 0.0;
		double grandTotal = 0.0;
		// Points fill primaryValues from slot 1 onward, and the rest fill secondaryValues in
		// order, all by absolute value. With 7 points and primaryCount 5, points 0–3 go to primary
		// slots 1–4 and points 4–6 go to secondary slots 0–2.
		for (int index = 0; index < count; index++)
		{
			if (index + 1 < primaryCount)
			{
				primaryValues[index + 1] = Math.Abs(points.GetValueAt(index).GetDouble());
				primaryTotal += primaryValues[index + 1];
			}
			else
			{
				secondaryValues[index + 1 - primaryCount] = Math.Abs(points.GetValueAt(index).GetDouble());
				secondaryTotal += secondaryValues[index + 1 - primaryCount];
			}
			grandTotal += Math.Abs(points.GetValueAt(index).GetDouble());
		}
		// The summary slice equals the tail's total, and adding it to primaryTotal makes the
		// primary angles cover every point.
		primaryValues[0] = secondaryTotal;
		primaryTotal += secondaryTotal;

		// Fill of the primary pie.
		double startAngle = primaryTotal == 0.0 ? 0.0 : -Math.Abs(primaryValues[0]) / primaryTotal * 360.0 / 2.0;
		// Starting at minus half the summary sweep centres the summary slice on 0°, the side
		// facing the secondary pie. A 25% summary starts at -45° and spans -45° to 45°. A lone
		// primary slot starts at 0°.
		if (primaryCount == 1)
		{
			startAngle = 0.0;
		}
		double sweepAngle = 0.0;
		// The radius shrinks by the series explosion so that exploded slices stay inside it; a
		// radius of 100 with explosion 25 becomes 80.
		double primaryPieRadius = primaryRadius / (double)(1f + series.GetExplosion() / 100f);
		RectangleF primaryRect = new RectangleF((float)(primaryCenterX - primaryPieRadius), (float)(primaryCenterY - primaryPieRadius), (float)(2.0 * primaryPieRadius), (float)(2.0 * primaryPieRadius));
		// remainingAngle starts at the negated start and drops by each sweep; it is handed to
		// AssignSliceGeometry with each exploded slice.
		double remainingAngle = -startAngle;
		for (int index = 0; index < primaryValues.Length; index++)
		{
			DataPoint2 point = null;
			// Zero entries are skipped without advancing the angle, so they take no room in the
			// pie.
			if (primaryValues[index] == 0.0)
			{
				continue;
			}
			if (index != 0)
			{
				point = points.GetPoint(index - 1);
			}
			else if (summaryPoint != null)
			{
				// The summary slice takes the last of count+1 palette colours, one past those used
				// by the data points.
				Color[] colors = chart.GetWorkbook().GetPalette().GetColors(chart.GetChartStyle(), count + 1);
				Color color = colors[count];
				summaryPoint.GetFill().SetColor(color);
				point = summaryPoint;
			}
			sweepAngle = GetSweepAngle(primaryValues[index], primaryTotal);
			if (sweepAngle == 0.0)
			{
				// A nonzero value whose computed sweep is 0 gets a tiny sweep so that it still
				// gets a path.
				sweepAngle = 0.001;
			}
			// Without a summary point, its sweep is still consumed so the other slices keep their
			// places, but it gets no path.
			if (point == null)
			{
				startAngle += sweepAngle;
				remainingAngle -= sweepAngle;
				continue;
			}
			if (point.GetExplosion() > 0f)
			{
				// Only exploded slices get geometry from AssignSliceGeometry and flag the context
				// through MarkExploded.
				AssignSliceGeometry(point, primaryRect, startAngle, (float)(sweepAngle == 0.0 ? 0.01 : sweepAngle), remainingAngle);
			}
			GraphicsPath fillPath = new GraphicsPath();
			fillPath.AddPie(primaryRect.X, primaryRect.Y, primaryRect.Width, primaryRect.Height, (float)startAngle, (float)sweepAngle);
			point.GetFill().SetPath(fillPath);
			if (point.GetExplosion() > 0f)
			{
				context.MarkExploded();
			}
			startAngle += sweepAngle;
			remainingAngle -= sweepAngle;
		}

		// Outline of the primary pie.
		startAngle = primaryTotal == 0.0 ? 0.0 : -Math.Abs(primaryValues[0]) / primaryTotal * 360.0 / 2.0;
		// This pass repeats the fill pass's angle walk exactly, so outlines line up with fills.
		if (primaryCount == 1)
		{
			startAngle = 0.0;
		}
		remainingAngle = -startAngle;
		for (int index = 0; index < primaryValues.Length; index++)
		{
			DataPoint2 point = null;
			if (primaryValues[index] == 0.0)
			{
				continue;
			}
			if (index != 0)
			{
				point = points.GetPoint(index - 1);
			}
			else if (summaryPoint != null)
			{
				point = summaryPoint;
			}
			sweepAngle = GetSweepAngle(primaryValues[index], primaryTotal);
			if (sweepAngle == 0.0)
			{
				sweepAngle = 0.001;
			}
			if (point == null)
			{
				startAngle += sweepAngle;
				remainingAngle -= sweepAngle;
				continue;
			}
			if (point.GetExplosion() > 0f)
			{
				AssignSliceGeometry(point, primaryRect, startAngle, (float)(sweepAngle == 0.0 ? 0.01 : sweepAngle), remainingAngle);
			}
			GraphicsPath outlinePath = new GraphicsPath();
			// A full 360° slice uses AddArc, so its outline is a plain circle with no radial lines
			// to the centre.
			if (sweepAngle != 360.0)
			{
				outlinePath.AddPie(primaryRect.X, primaryRect.Y, primaryRect.Width, primaryRect.Height, (float)startAngle, (float)sweepAngle);
			}
			else
			{
				outlinePath.AddArc(primaryRect, (float)startAngle, (float)sweepAngle);
			}
			point.GetOutline().SetPath(outlinePath);
			if (point.GetExplosion() > 0f)
			{
				context.MarkExploded();
			}
			startAngle += sweepAngle;
			remainingAngle -= sweepAngle;
		}

		// Fill of the secondary pie.
		startAngle = primaryTotal == 0.0 ? 0.0 : Math.Abs(primaryValues[0]) / primaryTotal * 360.0 / 2.0;
		// The secondary pie starts at plus half the summary sweep; for example, a 25% summary
		// gives 45°.
		if (primaryCount == 1)
		{
			startAngle = 0.0;
		}
		double secondaryPieRadius = secondaryRadius / (double)(1f + series.GetExplosion() / 100f);
		RectangleF secondaryRect = new RectangleF((float)(secondaryCenterX - secondaryPieRadius), (float)(secondaryCenterY - secondaryPieRadius), (float)(2.0 * secondaryPieRadius), (float)(2.0 * secondaryPieRadius));
		remainingAngle = -startAngle;
		for (int index = 0; index < secondaryValues.Length; index++)
		{
			if (secondaryValues[index] == 0.0)
			{
				continue;
			}
			// Secondary slot i is data point primaryCount-1+i; with primaryCount 5, slot 0 is
			// point 4.
			int pointIndex = primaryValues.Length - 1 + index;
			DataPoint2 point = points.GetPoint(pointIndex);
			sweepAngle = GetSweepAngle(secondaryValues[index], secondaryTotal);
			if (sweepAngle == 0.0)
			{
				sweepAngle = 0.001;
			}
			if (point.GetExplosion() > 0f)
			{
				AssignSliceGeometry(point, secondaryRect, startAngle, (float)(sweepAngle == 0.0 ? 0.01 : sweepAngle), remainingAngle);
			}
			GraphicsPath fillPath = new GraphicsPath();
			fillPath.AddPie(secondaryRect.X, secondaryRect.Y, secondaryRect.Width, secondaryRect.Height, (float)startAngle, (float)sweepAngle);
			point.GetFill().SetPath(fillPath);
			if (point.GetExplosion() > 0f)
			{
				context.MarkExploded();
			}
			startAngle += sweepAngle;
			remainingAngle -= sweepAngle;
		}

		// Outline of the secondary pie.
		startAngle = primaryTotal == 0.0 ? 0.0 : Math.Abs(primaryValues[0]) / primaryTotal * 360.0 / 2.0;
		if (primaryCount == 1)
		{
			startAngle = 0.0;
		}
		remainingAngle = -startAngle;
		// These arrays keep each secondary sector's GDI+ start and sweep for the connector-line
		// lookups. Skipped zero slots stay at 0.
		double[] sectorStarts = new double[secondaryValues.Length];
		double[] sectorSweeps = new double[secondaryValues.Length];
		for (int index = 0; index < secondaryValues.Length; index++)
		{
			if (secondaryValues[index] == 0.0)
			{
				continue;
			}
			int pointIndex = primaryValues.Length - 1 + index;
			DataPoint2 point = points.GetPoint(pointIndex);
			sweepAngle = GetSweepAngle(secondaryValues[index], secondaryTotal);
			if (sweepAngle == 0.0)
			{
				sweepAngle = 0.001;
			}
			if (point.GetExplosion() > 0f)
			{
				AssignSliceGeometry(point, secondaryRect, startAngle, (float)(sweepAngle == 0.0 ? 0.01 : sweepAngle), remainingAngle);
			}
			GraphicsPath outlinePath = new GraphicsPath();
			if (sweepAngle != 360.0)
			{
				outlinePath.AddPie(secondaryRect.X, secondaryRect.Y, secondaryRect.Width, secondaryRect.Height, (float)startAngle, (float)sweepAngle);
			}
			else
			{
				outlinePath.AddArc(secondaryRect, (float)startAngle, (float)sweepAngle);
			}
			point.GetOutline().SetPath(outlinePath);
			if (point.GetExplosion() > 0f)
			{
				context.MarkExploded();
			}
			sectorStarts[index] = startAngle;
			sectorSweeps[index] = sweepAngle;
			startAngle += sweepAngle;
			remainingAngle -= sweepAngle;
		}

		// Lines joining the summary slice with the secondary pie.
		if (series.HasSeriesLines() && primaryTotal != 0.0)
		{
			// When the summary slice exceeds 180°, the lines are outer tangents of both circles,
			// with cos of the tangent angle equal to (r1 − r2) over the centre distance. For
			// example, radii 100 and 60 at distance 200 give cos 0.2, about 78.5°, on both
			// circles. Upper points use the positive angle; y is subtracted because screen y grows
			// downward.
			if (Math.Abs(primaryValues[0]) / primaryTotal * 2.0 * Math.PI > Math.PI)
			{
				double tangentAngle = Math.Acos((primaryPieRadius - secondaryPieRadius) / (secondaryCenterX - primaryCenterX));
				PointF upperStart = new PointF((float)(primaryCenterX + primaryPieRadius * Math.Cos(tangentAngle)), (float)(primaryCenterY - primaryPieRadius * Math.Sin(tangentAngle)));
				PointF upperEnd = new PointF((float)(secondaryCenterX + secondaryPieRadius * Math.Cos(tangentAngle)), (float)(secondaryCenterY - secondaryPieRadius * Math.Sin(tangentAngle)));
				PointF lowerStart = new PointF((float)(primaryCenterX + primaryPieRadius * Math.Cos(-tangentAngle)), (float)(primaryCenterY - primaryPieRadius * Math.Sin(-tangentAngle)));
				PointF lowerEnd = new PointF((float)(secondaryCenterX + secondaryPieRadius * Math.Cos(-tangentAngle)), (float)(secondaryCenterY - secondaryPieRadius * Math.Sin(-tangentAngle)));
				if (summaryPoint != null && summaryPoint.GetExplosion() > 0f)
				{
					// An exploded summary slice moves along 0°, the +x direction, by its explosion
					// share of the radius, so both start points shift right by the same amount.
					float shift = (float)(primaryPieRadius * summaryPoint.GetExplosion() / 100.0);
					upperStart.X += shift;
					lowerStart.X += shift;
				}
				// In GDI+ degrees the lower tangent point lies at tangentAngle and the upper one
				// at 360 minus it. FindSectorIndex picks the secondary sector there, and if that
				// slice is exploded the line end moves with it.
				int sectorIndex = FindSectorIndex(sectorStarts, sectorSweeps, tangentAngle * 180.0 / Math.PI);
				DataPoint2 sectorPoint = series.GetDataPoints().GetPoint(primaryValues.Length - 1 + sectorIndex);
				if (sectorPoint.GetExplosion() > 0f)
				{
					float shift = (float)(secondaryPieRadius * sectorPoint.GetExplosion() / 100.0);
					// The sector's mid angle is turned into counterclockwise radians by
					// subtracting it from 360. For example, start 30 and sweep 40 give 310°, which
					// moves the end right and down on screen.
					double shiftAngle = (360.0 - sectorStarts[sectorIndex] - sectorSweeps[sectorIndex] / 2.0) * Math.PI / 180.0 % (2.0 * Math.PI);
					lowerEnd.X += (float)(shift * Math.Cos(shiftAngle));
					lowerEnd.Y -= (float)(shift * Math.Sin(shiftAngle));
				}
				sectorIndex = FindSectorIndex(sectorStarts, sectorSweeps, 360.0 - tangentAngle * 180.0 / Math.PI);
				sectorPoint = series.GetDataPoints().GetPoint(primaryValues.Length - 1 + sectorIndex);
				if (sectorPoint.GetExplosion() > 0f)
				{
					float shift = (float)(secondaryPieRadius * sectorPoint.GetExplosion() / 100.0);
					double shiftAngle = (360.0 - sectorStarts[sectorIndex] - sectorSweeps[sectorIndex] / 2.0) * Math.PI / 180.0 % (2.0 * Math.PI);
					upperEnd.X += (float)(shift * Math.Cos(shiftAngle));
					upperEnd.Y -= (float)(shift * Math.Sin(shiftAngle));
				}
				series.GetSeriesLines().AddLine(upperStart, upperEnd);
				series.GetSeriesLines().AddLine(lowerStart, lowerEnd);
			}
			else
			{
				// Otherwise the lines start at the summary slice's two edges, with halfAngle being
				// half its sweep in radians. A lone primary slot gives 0, so both lines start at
				// the rightmost point.
				double halfAngle = Math.Abs(primaryValues[0]) / primaryTotal * Math.PI;
				if (primaryCount == 1)
				{
					halfAngle = 0.0;
				}
				double edgeX = primaryCenterX + primaryPieRadius * Math.Cos(halfAngle);
				double edgeY = primaryCenterY - primaryPieRadius * Math.Sin(halfAngle);
				double distance = Math.Sqrt(Math.Pow(edgeY - secondaryCenterY, 2.0) + Math.Pow(edgeX - secondaryCenterX, 2.0));
				// The sum combines the direction from the upper edge point to the secondary centre
				// with acos(r2/distance). The upper end sits at π minus the sum and the lower end
				// at the sum plus π, mirroring it across the shared centre line.
				double tangentAngle = Math.Acos((secondaryCenterX - edgeX) / distance) + Math.Acos(secondaryPieRadius / distance);
				PointF upperStart = new PointF((float)edgeX, (float)edgeY);
				PointF upperEnd = new PointF((float)(secondaryCenterX + secondaryPieRadius * Math.Cos(Math.PI - tangentAngle)), (float)(secondaryCenterY - secondaryPieRadius * Math.Sin(Math.PI - tangentAngle)));
				PointF lowerStart = new PointF((float)(primaryCenterX + primaryPieRadius * Math.Cos(-halfAngle)), (float)(primaryCenterY - primaryPieRadius * Math.Sin(-halfAngle)));
				PointF lowerEnd = new PointF((float)(secondaryCenterX + secondaryPieRadius * Math.Cos(tangentAngle + Math.PI)), (float)(secondaryCenterY - secondaryPieRadius * Math.Sin(tangentAngle + Math.PI)));
				if (summaryPoint != null && summaryPoint.GetExplosion() > 0f)
				{
					float shift = (float)(primaryPieRadius * summaryPoint.GetExplosion() / 100.0);
					upperStart.X += shift;
					lowerStart.X += shift;
				}
				// The same sector lookup and explosion shift as in the tangent case are applied to
				// these end points.
				int sectorIndex = FindSectorIndex(sectorStarts, sectorSweeps, tangentAngle * 180.0 / Math.PI);
				DataPoint2 sectorPoint = series.GetDataPoints().GetPoint(primaryValues.Length - 1 + sectorIndex);
				if (sectorPoint.GetExplosion() > 0f)
				{
					float shift = (float)(secondaryPieRadius * sectorPoint.GetExplosion() / 100.0);
					double shiftAngle = (360.0 - sectorStarts[sectorIndex] - sectorSweeps[sectorIndex] / 2.0) * Math.PI / 180.0 % (2.0 * Math.PI);
					lowerEnd.X += (float)(shift * Math.Cos(shiftAngle));
					lowerEnd.Y -= (float)(shift * Math.Sin(shiftAngle));
				}
				sectorIndex = FindSectorIndex(sectorStarts, sectorSweeps, 360.0 - tangentAngle * 180.0 / Math.PI);
				sectorPoint = series.GetDataPoints().GetPoint(primaryValues.Length - 1 + sectorIndex);
				if (sectorPoint.GetExplosion() > 0f)
				{
					float shift = (float)(secondaryPieRadius * sectorPoint.GetExplosion() / 100.0);
					double shiftAngle = (360.0 - sectorStarts[sectorIndex] - sectorSweeps[sectorIndex] / 2.0) * Math.PI / 180.0 % (2.0 * Math.PI);
					upperEnd.X += (float)(shift * Math.Cos(shiftAngle));
					upperEnd.Y -= (float)(shift * Math.Sin(shiftAngle));
				}
				series.GetSeriesLines().AddLine(upperStart, upperEnd);
				series.GetSeriesLines().AddLine(lowerStart, lowerEnd);
			}
		}

		// Data labels.
		SliceLabel label = series.GetDefaultLabel();
		// Label angles run counterclockwise. Primary labels start at plus half the summary sweep
		// and walk downward by each sweep, mirroring the GDI+ walk. reverseAngle tracks the
		// matching GDI+ angle and rises by each sweep.
		startAngle = primaryTotal == 0.0 ? 0.0 : Math.Abs(primaryValues[0]) / primaryTotal * 180.0;
		double reverseAngle = -startAngle;
		if (primaryCount == 1)
		{
			startAngle = 0.0;
		}
		sweepAngle = 0.0;
		float scale = chart.GetScaleFactor();
		// Primary slots come first, then secondary slots. The data index is always index-1,
		// because secondary slot i is point primaryCount-1+i; slot 0 is the summary.
		for (int index = 0; index < primaryValues.Length + secondaryValues.Length; index++)
		{
			DataPoint2 point = null;
			double explosion = 0.0;
			if (index != 0)
			{
				point = points.GetPoint(index - 1);
			}
			else if (summaryPoint != null)
			{
				point = summaryPoint;
			}
			// When there is no point, the label carried over from the previous entry is used,
			// starting from the series default.
			if (point != null)
			{
				label = point.GetLabel();
				explosion = point.GetExplosion() / 100f;
			}
			float maxWidth;
			// Labels with a visible frame may use 17.5% of the chart width, and others 20%.
			if (label.GetLayout().GetFrame().IsVisible())
			{
				maxWidth = chart.GetWidth() * 0.175f;
			}
			else
			{
				maxWidth = chart.GetWidth() * 0.2f;
			}
			double ratio = primaryValues[0];
			SizeF labelSize;
			double labelX = 0.0;
			double labelY = 0.0;
			double offset = 0.0;
			double radius;
			if (index < primaryCount)
			{
				// ratio is the entry's share of all points, or 0.01 when every value is zero. For
				// the summary slot, it is the tail's share.
				ratio = grandTotal == 0.0 ? 0.01 : primaryValues[index] / grandTotal;
				sweepAngle = primaryTotal == 0.0 ? 0.0 : primaryValues[index] / primaryTotal * 360.0;
				radius = primaryPieRadius;
				offset = primaryPieRadius * explosion;
			}
			else
			{
				ratio = grandTotal == 0.0 ? 0.01 : secondaryValues[index - primaryCount] / grandTotal;
				// At the first secondary slot the walk restarts at minus half the summary sweep; a
				// 25% summary restarts at -45°, the counterclockwise form of the secondary GDI+
				// start of 45°.
				if (index == primaryCount)
				{
					startAngle = primaryTotal == 0.0 ? 0.0 : -Math.Abs(primaryValues[0]) / primaryTotal * 180.0;
					reverseAngle = -startAngle;
					if (primaryCount == 1)
					{
						startAngle = 0.0;
					}
				}
				sweepAngle = secondaryTotal == 0.0 ? 0.0 : secondaryValues[index - primaryCount] / secondaryTotal * 360.0;
				radius = secondaryPieRadius;
				offset = secondaryPieRadius * explosion;
			}
			// Zero-sweep entries are skipped before the angles advance, which matches the shape
			// passes.
			if (sweepAngle == 0.0)
			{
				continue;
			}
			labelSize = MeasureText(context, chart.GetTextStyle(), seriesIndex, index - 1, ratio, maxWidth, scale, primaryValues[0]);
			// The mid angle is the slice's centre direction; for example, start 45 and sweep 90
			// give 0°, on the positive x-axis.
			double midAngle = (startAngle - sweepAngle / 2.0) % 360.0;
			double midRadians = midAngle * Math.PI / 180.0;
			bool placed = false;
			LabelPosition position = label.GetPosition();
			// The loop repeats only when the default case falls back to OutsideEnd, which always
			// places the label, so it runs at most two rounds.
			while (!placed)
			{
				double distance;
				switch (position)
				{
				// Offsets are measured from the pie centre with y pointing up. Subtracting half
				// the width and adding half the height centre the box once y is flipped.
				case LabelPosition.Center:
					distance = offset + radius * 0.5;
					labelX = distance * Math.Cos(midRadians);
					labelY = distance * Math.Sin(midRadians);
					labelX -= labelSize.Width / 2f;
					labelY += labelSize.Height / 2f;
					placed = true;
					break;
				case LabelPosition.InsideEnd:
					distance = offset + radius * 0.96;
					labelX = distance * Math.Cos(midRadians);
					labelY = distance * Math.Sin(midRadians);
					ClampLabelToEdge(ref labelX, ref labelY, midAngle, labelSize);
					placed = true;
					break;
				case LabelPosition.OutsideEnd:
				case LabelPosition.Custom:
					distance = offset + radius * 1.04;
					labelX = distance * Math.Cos(midRadians);
					labelY = distance * Math.Sin(midRadians);
					OffsetLabelByAngle(ref labelX, ref labelY, midAngle, labelSize);
					placed = true;
					break;
				// For best fit, the label is first tried at the inside end and kept if
				// SectorOverlapsBounds returns true. Otherwise ComputeLabelLocation is used; an
				// empty (0,0) result falls back to OutsideEnd.
				default:
					distance = offset + radius * 0.96;
					labelX = distance * Math.Cos(midRadians);
					labelY = distance * Math.Sin(midRadians);
					ClampLabelToEdge(ref labelX, ref labelY, midAngle, labelSize);
					RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
					if (SectorOverlapsBounds(context, (float)reverseAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)offset, labelBounds, label))
					{
						placed = true;
					}
					else
					{
						PointF location = ComputeLabelLocation(context, (float)reverseAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)offset, labelSize, label);
						if (!location.IsEmpty)
						{
							labelX = location.X;
							labelY = location.Y;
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
			// Offsets become chart coordinates by adding them to the pie's centre and subtracting
			// y, since screen y grows downward.
			if (index >= primaryCount)
			{
				labelX = secondaryCenterX + labelX;
				labelY = secondaryCenterY - labelY;
			}
			else
			{
				labelX = primaryCenterX + labelX;
				labelY = primaryCenterY - labelY;
			}
			if (label.GetPosition() == LabelPosition.Custom)
			{
				// For custom labels, the computed box is rounded up into ManualBounds, and the
				// final position is read back from the layout after it is applied.
				label.GetLayout().ManualBounds = new Rectangle(ShapeGeometry2.CeilingToInt(labelX), ShapeGeometry2.CeilingToInt(labelY), ShapeGeometry2.CeilingToInt(labelSize.Width), ShapeGeometry2.CeilingToInt(labelSize.Height));
				label.GetLayout().ApplyManualLayout();
				labelX = label.GetLayout().Location.X;
				labelY = label.GetLayout().Location.Y;
			}
			RectangleF textBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
			DrawCellText(context, chart, seriesIndex, index - 1, ratio, textBounds, primaryValues[0]);
			// The angles advance by this entry's sweep in both conventions for the next label.
			startAngle -= sweepAngle;
			reverseAngle += sweepAngle;
		}
	}
}
