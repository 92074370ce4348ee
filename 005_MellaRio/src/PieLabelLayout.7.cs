/*
 * Lays out the text labels of pie slices. PlaceLabels walks the slices in order, gives each a mid
 * angle and a box at a radius chosen by its LabelPosition, and stores the box in the label's avap
 * and avaq. ArrangeLabels first shrinks the pie rectangle so that outside labels can fit. It then
 * makes up to ten passes that separate overlapping label groups. ComputeOuterOffset and
 * ComputeInnerOffset measure how far the ungrouped outer labels reach. ClampLabelToEdge and
 * OffsetLabelByAngle move a box's corner by angle so the text lies inside or outside its anchor
 * point.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct PieLabelLayout
{
	/// <summary>
	/// bounds is passed by ref, so the caller gets back the rectangle shrunk to leave room for
	/// outer labels.
	/// </summary>
	internal static void ArrangeLabels(RenderContext2 context, ChartModel chart, ref Rectangle bounds, DataSeries series)
	{
		PlaceLabelsInRect(context, chart, bounds, series);
		if (series.agxe().alfc().__n19581e27de7ced00ff1ce50b())
		{
			// The first measure is taken from labels placed in the full bounds. It is capped at
			// 30% of the width, so a width of 200 allows at most 60 on each side.
			float offset = ComputeOuterOffset(bounds, series);
			if (offset > bounds.Width * 0.3f)
			{
				offset = bounds.Width * 0.3f;
			}
			RectangleF innerBounds = default(RectangleF);
			innerBounds.X = bounds.X + offset;
			innerBounds.Width = bounds.Width - 2f * offset;
			innerBounds.Y = bounds.Y + offset;
			innerBounds.Height = bounds.Height - 2f * offset;
			// Labels are placed once in the shrunken rectangle to find the overlap groups, then
			// placed again in the full bounds before the overflow is measured.
			PlaceLabels(context, chart, innerBounds, series);
			ArrayList overlapGroups = GetOverlappingGroups(series, bounds);
			PlaceLabelsInRect(context, chart, bounds, series);
			float overflow = 0f;
			// Only labels outside every overlap group, whose position is Auto or OutsideEnd, add
			// to the overflow through UpdateOverflow. The group labels are handled by the loop
			// below.
			for (int pointIndex = 0; pointIndex < series.agxm().Count; pointIndex++)
			{
				bool grouped = false;
				for (int groupIndex = 0; groupIndex < overlapGroups.Count; groupIndex++)
				{
					ArrayList group = (ArrayList)overlapGroups[groupIndex];
					for (int itemIndex = 0; itemIndex < group.Count; itemIndex++)
					{
						if ((int)group[itemIndex] == pointIndex)
						{
							grouped = true;
							break;
						}
					}
					if (grouped)
					{
						break;
					}
				}
				if (grouped)
				{
					continue;
				}
				DataPoint2 point = series.agxm().GetPoint(pointIndex);
				SliceLabel label = point.arsm();
				if (label.__n7902699be42c8a8e46fbbb45() == LabelPosition.Auto || label.__n7902699be42c8a8e46fbbb45() == LabelPosition.OutsideEnd)
				{
					UpdateOverflow(bounds, label.avap, ref overflow);
				}
			}
			if (overflow > bounds.Width * 0.3f)
			{
				overflow = bounds.Width * 0.3f;
			}
			// Overflow is truncated to int on each edge, so 12.7 moves X by 12 and cuts the width
			// by 25.
			bounds.X += (int)overflow;
			bounds.Width -= (int)(overflow * 2f);
			bounds.Y += (int)overflow;
			bounds.Height -= (int)(overflow * 2f);
		}
		// Final placement in the settled bounds. bounds.Width / 2 is integer division, so a width
		// of 101 gives a radius of 50.
		PlaceLabelsInRect(context, chart, bounds, series);
		SetLeaderPoints(series, (double)(bounds.Width / 2));
		ArrayList groups = GetOverlappingGroups(series, bounds);
		// Ten passes at most. The method returns early when nothing overlaps, or when the count of
		// segments equals the count of labels still grouped.
		for (int attempt = 0; attempt < 10; attempt++)
		{
			if (groups.Count <= 0)
			{
				return;
			}
			AdjustLabelPositions(series, (double)(bounds.Width / 2), groups);
			// The copies keep the group membership as it was before ResetLabelLayout receives the
			// original lists.
			ArrayList groupCopies = new ArrayList();
			for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
			{
				ArrayList group = (ArrayList)groups[groupIndex];
				ArrayList copy = new ArrayList();
				for (int itemIndex = 0; itemIndex < group.Count; itemIndex++)
				{
					copy.Add(group[itemIndex]);
				}
				groupCopies.Add(copy);
			}
			// segments starts empty on each pass and is filled by ResetLabelLayout.
			ArrayList segments = new ArrayList();
			ResetLabelLayout(series, groups, bounds, bounds, segments);
			AdjustLabelGroups(series, (double)(bounds.Width / 2), groupCopies, segments);
			groups = GetOverlappingGroups(series, bounds);
			int groupedCount = 0;
			foreach (ArrayList group in groups)
			{
				groupedCount += group.Count;
			}
			if (segments.Count == groupedCount)
			{
				return;
			}
		}
	}

	internal static float ComputeOuterOffset(Rectangle bounds, DataSeries series)
	{
		// Converts the integer rectangle and delegates.
		return ComputeInnerOffset(ShapeGeometry2.ToRectangleF(bounds), series);
	}

	internal static float ComputeInnerOffset(RectangleF bounds, DataSeries series)
	{
		// Starts at zero and lets UpdateOverflow grow the offset from each qualifying label's avap
		// box.
		ArrayList overlapGroups = GetOverlappingGroups(series, bounds);
		float offset = 0f;
		for (int pointIndex = 0; pointIndex < series.agxm().Count; pointIndex++)
		{
			bool grouped = false;
			for (int groupIndex = 0; groupIndex < overlapGroups.Count; groupIndex++)
			{
				ArrayList group = (ArrayList)overlapGroups[groupIndex];
				for (int itemIndex = 0; itemIndex < group.Count; itemIndex++)
				{
					if ((int)group[itemIndex] == pointIndex)
					{
						grouped = true;
						break;
					}
				}
				if (grouped)
				{
					break;
				}
			}
			if (grouped)
			{
				continue;
			}
			DataPoint2 point = series.agxm().GetPoint(pointIndex);
			SliceLabel label = point.arsm();
			if (label.__n7902699be42c8a8e46fbbb45() == LabelPosition.Auto || label.__n7902699be42c8a8e46fbbb45() == LabelPosition.OutsideEnd)
			{
				UpdateOverflow(bounds, label.avap, ref offset);
			}
		}
		return offset;
	}

	internal static void PlaceLabelsInRect(RenderContext2 context, ChartModel chart, Rectangle bounds, DataSeries series)
	{
		// Int-to-float wrapper around PlaceLabels.
		RectangleF textBoundRectangle = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
		PlaceLabels(context, chart, textBoundRectangle, series);
	}

	internal static void PlaceLabels(RenderContext2 context, ChartModel chart, RectangleF bounds, DataSeries series)
	{
		// Every share is taken from absolute values, so negative points count by size. If the
		// total is zero, each ratio falls back to 0.01.
		int seriesCount = series.agxx();
		double total = 0.0;
		DataPointCollection points = series.agxm();
		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			total += Math.Abs(points.__n5feceb66ffc86f38d952786c(pointIndex).__n8527a891e224136950ff32ca());
		}
		double centerX = bounds.X + bounds.Width / 2.0;
		double centerY = bounds.Y + bounds.Height / 2.0;
		// Angles are in degrees, counterclockwise with y pointing up. The first slice starts from
		// 90 minus the series value, and slices advance clockwise.
		double startAngle = 90f - series.__n624b60c58c9d8bfb6ff1886c();
		double sweepAngle = 0.0;
		double endAngle = -startAngle;
		float textScale = chart.__n4e07408562bedb8b60ce05c1();
		for (int index = 0; index < points.Count; index++)
		{
			DataPoint2 point = points.GetPoint(index);
			SliceLabel label = point.arsm();
			float textLimit;
			// The text size limit is 20% of the chart value, or 17.5% when the flag holds.
			if (!label.avax().hkx().agyw())
			{
				textLimit = chart.__nd4735e3a265e16eee03f5971() * 0.2f;
			}
			else
			{
				textLimit = chart.__nd4735e3a265e16eee03f5971() * 0.175f;
			}
			double ratio;
			if (total == 0.0)
			{
				ratio = 0.01;
			}
			else
			{
				ratio = Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca()) / total;
			}
			SizeF textSize = MeasureText(context, chart.alfb(), seriesCount, index, ratio, textLimit, textScale, 0.0);
			sweepAngle = GetSweepAngle(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca(), total);
			// The C# % operator keeps the sign, so mid angles run from about 90 down toward -360.
			// For a start of 90 and a sweep of 60, the mid angle is 60; the next slice, with a
			// sweep of 120, gets -30.
			double midAngle = (startAngle - sweepAngle / 2.0) % 360.0;
			double radians = midAngle * Math.PI / 180.0;
			label.avau = radians;
			double explosion = point.__n785f3ec7eb32f30b90cd0fcf() / 100f;
			double radius;
			// Unless the chart is PieExploded, the radius shrinks so that radius plus explosion
			// fits in half the width. With a width of 200 and an explosion of 25, the radius is 80
			// and the offset 20, so the outer edge sits at 100.
			if (chart.__n6b51d431df5d7f141cbececc() != TokenKind.PieExploded)
			{
				radius = bounds.Width / 2.0 / (1.0 + explosion);
			}
			else
			{
				radius = bounds.Width / 2.0;
			}
			double explodeOffset = radius * explosion;
			double x = 0.0;
			double y = 0.0;
			bool placed = false;
			LabelPosition position = label.__n7902699be42c8a8e46fbbb45();
			double distance;
			// The loop ends on its first or second pass. BestFit can fall back only to OutsideEnd,
			// and that case always places the label.
			while (!placed)
			{
				switch (position)
				{
				case LabelPosition.Center:
					distance = explodeOffset + radius * 0.5;
					x = distance * Math.Cos(radians);
					y = distance * Math.Sin(radians);
					x -= textSize.Width / 2f;
					y += textSize.Height / 2f;
					placed = true;
					break;
				case LabelPosition.InsideEnd:
					distance = explodeOffset + radius * 0.96;
					x = distance * Math.Cos(radians);
					y = distance * Math.Sin(radians);
					ClampLabelToEdge(ref x, ref y, midAngle, textSize);
					placed = true;
					break;
				case LabelPosition.OutsideEnd:
				case LabelPosition.Custom:
					distance = explodeOffset + radius * 1.04;
					x = distance * Math.Cos(radians);
					y = distance * Math.Sin(radians);
					OffsetLabelByAngle(ref x, ref y, midAngle, textSize);
					placed = true;
					break;
				case LabelPosition.BestFit:
				default:
					distance = explodeOffset + radius * 0.96;
					x = distance * Math.Cos(radians);
					y = distance * Math.Sin(radians);
					ClampLabelToEdge(ref x, ref y, midAngle, textSize);
					RectangleF candidate = new RectangleF((float)x, (float)y, textSize.Width, textSize.Height);
					// The box is first tried just inside the slice edge. If SectorOverlapsBounds
					// rejects it, ComputeLabelLocation is asked, and an empty result means outside
					// placement.
					if (SectorOverlapsBounds(context, (float)endAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)explodeOffset, candidate, label))
					{
						placed = true;
					}
					else
					{
						PointF location = ComputeLabelLocation(context, (float)endAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)explodeOffset, textSize, label);
						if (!location.IsEmpty)
						{
							x = location.X;
							y = location.Y;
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
			// The coordinates so far are relative to the centre with y pointing up. They become
			// screen coordinates here, with y flipped.
			x = centerX + x;
			y = centerY - y;
			// This checks the label's own position, not the BestFit fallback. Custom boxes are
			// handed to avax, and x and y are read back from hkg after hld().
			if (label.__n7902699be42c8a8e46fbbb45() == LabelPosition.Custom)
			{
				label.avax().hkh = new Rectangle(ShapeGeometry2.CeilingToInt(x), ShapeGeometry2.CeilingToInt(y), ShapeGeometry2.CeilingToInt(textSize.Width), ShapeGeometry2.CeilingToInt(textSize.Height));
				label.avax().hld();
				x = label.avax().hkg.X;
				y = label.avax().hkg.Y;
			}
			RectangleF labelBounds = new RectangleF((float)x, (float)y, textSize.Width, textSize.Height);
			// The angles advance so the next slice starts where this one ends.
			endAngle += sweepAngle;
			startAngle -= sweepAngle;
			label.avap = labelBounds;
			label.avaq = labelBounds;
		}
	}

	/// <summary>
	/// Moves the box corner so the text lies outward from an anchor outside the pie. At -90 the box
	/// is centred, x minus half its width; at -180 it is centred vertically on the left, x minus
	/// the width and y plus half the height.
	/// </summary>
	private static void OffsetLabelByAngle(ref double x, ref double y, double angle, SizeF size)
	{
		if (angle <= -67.5 && angle >= -112.5)
		{
			x -= (-67.5 - angle) * size.Width / 45.0;
		}
		else if (angle <= -112.5 && angle >= -247.5)
		{
			x -= size.Width;
		}
		else if (angle <= -247.5 && angle >= -292.5)
		{
			x -= (angle - -292.5) * size.Width / 45.0;
		}
		else if (angle >= 67.5 && angle <= 90.0)
		{
			x -= (angle - 67.5) * size.Width / 45.0;
		}
		// Box tops are in y-up terms, so adding the height lifts the text above the anchor. In the
		// lower band, -45 to -135, y is unchanged and the text hangs below.
		if (angle <= -135.0 && angle >= -225.0)
		{
			y += (-135.0 - angle) * size.Height / 90.0;
		}
		else if (angle <= -225.0 && angle >= -315.0)
		{
			y += size.Height;
		}
		else if (angle <= 90.0 && angle >= 45.0)
		{
			y += size.Height;
		}
		else if (angle < -315.0 && angle >= -360.0)
		{
			y += (angle - -405.0) * size.Height / 90.0;
		}
		else if (angle <= 45.0 && angle >= -45.0)
		{
			y += (angle - -45.0) * size.Height / 90.0;
		}
	}

	/// <summary>
	/// Mirrors OffsetLabelByAngle so the text lies inward from an anchor just inside the edge. On
	/// the right side, -67.5 to 67.5, x moves left by the full width; on the left side nothing
	/// moves.
	/// </summary>
	private static void ClampLabelToEdge(ref double x, ref double y, double angle, SizeF size)
	{
		if (angle >= -112.5 && angle <= -67.5)
		{
			x -= (angle - -112.5) * size.Width / 45.0;
		}
		else if (angle >= -292.5 && angle <= -247.5)
		{
			x -= (-247.5 - angle) * size.Width / 45.0;
		}
		else if (angle > 67.5 && angle <= 90.0)
		{
			x -= (112.5 - angle) * size.Width / 45.0;
		}
		else if ((angle >= -67.5 && angle <= 67.5) || angle <= -292.5)
		{
			x -= size.Width;
		}
		// Near 0 the box is centred vertically: at 0, y gains half the height. The lower half,
		// -157.5 to -22.5, lifts by the full height. The upper half hangs below the anchor.
		if (angle <= 22.5 && angle >= -22.5)
		{
			y += (22.5 - angle) * size.Height / 45.0;
		}
		else if (angle <= -337.5)
		{
			y += (-337.5 - angle) * size.Height / 45.0;
		}
		else if (angle >= -202.5 && angle <= -157.5)
		{
			y += (angle - -202.5) * size.Height / 45.0;
		}
		else if (angle >= -157.5 && angle <= -22.5)
		{
			y += size.Height;
		}
	}
}
