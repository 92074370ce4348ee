/*
 * Places pie slice labels by giving each one a rectangle from the slice's share of the absolute
 * total, its mid-angle and its explosion. PlaceSliceLabels stores that rectangle on the label.
 * LayoutSlicesInBounds can shrink the pie bounds by a capped margin measured from outside labels
 * that belong to no group, then places the labels again. It sets the pie radius and, for up to ten
 * rounds, rearranges the groups that GroupRectangles returns. The two anchor helpers turn a point
 * on a ring into a label corner, so the label lies outside or inside the slice edge.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieLabelLayout
{
	/// <summary>
	/// When the flag is set, bounds is shrunk in place and the caller receives the reduced
	/// rectangle. The gap measures read label.atrw, which PlaceSliceLabels writes, so labels are
	/// placed again before each measure.
	/// </summary>
	internal static void LayoutSlicesInBounds(RenderContext context, ChartArea area, ref Rectangle bounds, DataSeries2 series)
	{
		LayoutSlicesRect(context, area, bounds, series);
		if (series.afvk().akba().__n19581e27de7ced00ff1ce50b())
		{
			float margin = MeasureSliceExtent(bounds, series);
			// Caps the margin at 30% of the width: for a width of 200, a margin of 80 becomes 60
			// and leaves an inner side of 80.
			if (margin > bounds.Width * 0.3f)
			{
				margin = bounds.Width * 0.3f;
			}
			RectangleF inner = new RectangleF(bounds.X + margin, bounds.Y + margin, bounds.Width - 2f * margin, bounds.Height - 2f * margin);
			PlaceSliceLabels(context, area, inner, series);
			ArrayList groups = GroupRectangles(series, bounds);
			// The groups come from the trial placement in the inner rectangle, but the gap below
			// is measured with labels placed over the full bounds.
			LayoutSlicesRect(context, area, bounds, series);
			float gap = 0f;
			// Only labels that sit in no group and use BestFit or OutsideEnd add to the gap.
			// Membership is found by scanning every group's indices for each point.
			for (int index = 0; index < series.afvs().Count; index++)
			{
				bool grouped = false;
				for (int groupIndex = 0; groupIndex < groups.Count && !grouped; groupIndex++)
				{
					ArrayList group = (ArrayList)groups[groupIndex];
					for (int itemIndex = 0; itemIndex < group.Count; itemIndex++)
					{
						if ((int)group[itemIndex] == index)
						{
							grouped = true;
							break;
						}
					}
				}
				if (grouped)
				{
					continue;
				}
				DataPoint2 point = series.afvs().hgz(index);
				LabelInfo label = point.aqkl();
				LabelPosition position = label.__n7902699be42c8a8e46fbbb45();
				if (position == LabelPosition.BestFit || position == LabelPosition.OutsideEnd)
				{
					GetMinimumGapFromRect(bounds, label.atrw, ref gap);
				}
			}
			if (gap > bounds.Width * 0.3f)
			{
				gap = bounds.Width * 0.3f;
			}
			// The casts truncate: a gap of 10.6 moves X by 10 but cuts Width by 21, so the right
			// side can lose one extra pixel.
			bounds.X += (int)gap;
			bounds.Width -= (int)(gap * 2f);
			bounds.Y += (int)gap;
			bounds.Height -= (int)(gap * 2f);
		}
		LayoutSlicesRect(context, area, bounds, series);
		// Integer division: a width of 301 gives a radius of 150.
		ApplyPieRadius(series, (double)(bounds.Width / 2));
		ArrayList clusters = GroupRectangles(series, bounds);
		// Runs at most ten rounds. It stops early when no groups remain, or when stacked holds as
		// many items as the regrouped clusters.
		for (int attempt = 0; attempt < 10; attempt++)
		{
			if (clusters.Count <= 0)
			{
				return;
			}
			AdjustGroups(series, (double)(bounds.Width / 2), clusters);
			// New lists hold each group's indices as they were before DistributeItems, so any
			// change that call makes to clusters leaves this copy untouched.
			ArrayList snapshot = new ArrayList();
			for (int groupIndex = 0; groupIndex < clusters.Count; groupIndex++)
			{
				ArrayList group = (ArrayList)clusters[groupIndex];
				ArrayList copy = new ArrayList();
				for (int itemIndex = 0; itemIndex < group.Count; itemIndex++)
				{
					copy.Add(group[itemIndex]);
				}
				snapshot.Add(copy);
			}
			ArrayList stacked = new ArrayList();
			DistributeItems(series, clusters, bounds, bounds, stacked);
			ApplyGroupOffsets(series, (double)(bounds.Width / 2), snapshot, stacked);
			clusters = GroupRectangles(series, bounds);
			int total = 0;
			foreach (ArrayList group in clusters)
			{
				total += group.Count;
			}
			if (stacked.Count == total)
			{
				return;
			}
		}
	}

	internal static float MeasureSliceExtent(Rectangle bounds, DataSeries2 series)
	{
		return MeasureSliceSpacing(MathHelper.aduv(bounds), series);
	}

	/// <summary>
	/// gap starts at 0 and is only changed through GetMinimumGap by ref, so it stays 0 when no
	/// point qualifies.
	/// </summary>
	internal static float MeasureSliceSpacing(RectangleF bounds, DataSeries2 series)
	{
		ArrayList groups = ClusterOverlappingShapes(series, bounds);
		float gap = 0f;
		for (int index = 0; index < series.afvs().Count; index++)
		{
			bool grouped = false;
			for (int groupIndex = 0; groupIndex < groups.Count && !grouped; groupIndex++)
			{
				ArrayList group = (ArrayList)groups[groupIndex];
				for (int itemIndex = 0; itemIndex < group.Count; itemIndex++)
				{
					if ((int)group[itemIndex] == index)
					{
						grouped = true;
						break;
					}
				}
			}
			if (grouped)
			{
				continue;
			}
			DataPoint2 point = series.afvs().hgz(index);
			LabelInfo label = point.aqkl();
			LabelPosition position = label.__n7902699be42c8a8e46fbbb45();
			if (position == LabelPosition.BestFit || position == LabelPosition.OutsideEnd)
			{
				GetMinimumGap(bounds, label.atrw, ref gap);
			}
		}
		return gap;
	}

	internal static void LayoutSlicesRect(RenderContext context, ChartArea area, Rectangle bounds, DataSeries2 series)
	{
		RectangleF rectangleF = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		PlaceSliceLabels(context, area, rectangleF, series);
	}

	/// <summary>
	/// Walks the slices in order and keeps the angles running from one slice to the next. It writes
	/// label.atsb as the mid-angle in radians, and both atrw and atrx as the final rectangle.
	/// </summary>
	internal static void PlaceSliceLabels(RenderContext context, ChartArea area, RectangleF bounds, DataSeries2 series)
	{
		int seriesIndex = series.afwg();
		double total = 0d;
		ValueList values = series.afvs();
		for (int index = 0; index < values.Count; index++)
		{
			total += Math.Abs(values.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
		}
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		// Angles fall from this start as slices are laid out. mirrorAngle is the same angle with
		// its sign flipped, and it rises by each sweep.
		double startAngle = 90f - series.__n624b60c58c9d8bfb6ff1886c();
		double sweep = 0d;
		double mirrorAngle = -startAngle;
		float scale = area.__n4e07408562bedb8b60ce05c1();
		for (int pointIndex = 0; pointIndex < values.Count; pointIndex++)
		{
			DataPoint2 point = values.hgz(pointIndex);
			LabelInfo label = point.aqkl();
			float spacing;
			if (!label.atse().hic().afxg())
			{
				spacing = area.__nd4735e3a265e16eee03f5971() * 0.2f;
			}
			else
			{
				spacing = area.__nd4735e3a265e16eee03f5971() * 0.175f;
			}
			double ratio;
			// A zero total gives every label the ratio 0.01 for measuring, which avoids a division
			// by zero.
			if (total == 0d)
			{
				ratio = 0.01;
			}
			else
			{
				ratio = Math.Abs(values.__n5feceb66ffc86f38d952786c(pointIndex).__n8527a891e224136950ff32ca()) / total;
			}
			SizeF labelSize = MeasureLabel(context, area.akaz(), seriesIndex, pointIndex, ratio, spacing, scale, 0d);
			sweep = ArcSweepDegrees(values.__n5feceb66ffc86f38d952786c(pointIndex).__n8527a891e224136950ff32ca(), total);
			// C# % keeps the sign, so angles past 90 degrees clockwise stay negative. Example:
			// start 90 with sweep 60 gives a mid of 60; the next slice starts at 30.
			double midAngle = (startAngle - sweep / 2d) % 360d;
			double midRadians = midAngle * 3.141592653589793 / 180d;
			label.atsb = midRadians;
			double explosion = point.__n785f3ec7eb32f30b90cd0fcf() / 100f;
			double radius;
			// Unless the area is PieExploded, the radius shrinks so the exploded slice still fits.
			// For a width of 200 and an explosion of 25, the radius is 80, the offset 20, and the
			// outer edge 100.
			if (area.__n6b51d431df5d7f141cbececc() != ElementKind2.PieExploded)
			{
				radius = bounds.Width / 2d / (1d + explosion);
			}
			else
			{
				radius = bounds.Width / 2d;
			}
			double offset = radius * explosion;
			double labelX = 0d;
			double labelY = 0d;
			double distance;
			bool placed = false;
			LabelPosition position = label.__n7902699be42c8a8e46fbbb45();
			// The loop always ends: every case except the default places the label, and the
			// default either places it or falls back to OutsideEnd.
			while (!placed)
			{
				switch (position)
				{
				case LabelPosition.Center:
					distance = offset + radius * 0.5;
					labelX = distance * Math.Cos(midRadians);
					labelY = distance * Math.Sin(midRadians);
					// Centers the label on the point, in y-up coordinates that are flipped below.
					labelX -= labelSize.Width / 2f;
					labelY += labelSize.Height / 2f;
					placed = true;
					break;
				case LabelPosition.InsideEnd:
					distance = offset + radius * 0.96;
					labelX = distance * Math.Cos(midRadians);
					labelY = distance * Math.Sin(midRadians);
					OffsetLabelAnchorLower(ref labelX, ref labelY, midAngle, labelSize);
					placed = true;
					break;
				case LabelPosition.OutsideEnd:
				case LabelPosition.Manual:
					distance = offset + radius * 1.04;
					labelX = distance * Math.Cos(midRadians);
					labelY = distance * Math.Sin(midRadians);
					OffsetLabelAnchorUpper(ref labelX, ref labelY, midAngle, labelSize);
					placed = true;
					break;
				// Tries the inner-end spot first, then any position FindInsidePosition returns. An
				// empty result sends the label outside.
				default:
				{
					distance = offset + radius * 0.96;
					labelX = distance * Math.Cos(midRadians);
					labelY = distance * Math.Sin(midRadians);
					OffsetLabelAnchorLower(ref labelX, ref labelY, midAngle, labelSize);
					RectangleF candidate = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
					if (FitsInsideSlice(context, (float)mirrorAngle, (float)startAngle, (float)sweep, (float)radius, (float)offset, candidate, label))
					{
						placed = true;
					}
					else
					{
						PointF inside = FindInsidePosition(context, (float)mirrorAngle, (float)startAngle, (float)sweep, (float)radius, (float)offset, labelSize, label);
						if (!inside.IsEmpty)
						{
							labelX = inside.X;
							labelY = inside.Y;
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
			// Converts from center-relative, y-up coordinates to screen coordinates, where y grows
			// downward.
			labelX = centerX + labelX;
			labelY = centerY - labelY;
			// Manual labels start at the OutsideEnd spot. That rectangle is passed through
			// MathHelper.adur into hhm, hii is called, and the final corner is read from hhl.
			if (label.__n7902699be42c8a8e46fbbb45() == LabelPosition.Manual)
			{
				label.atse().hhm = new Rectangle(MathHelper.adur(labelX), MathHelper.adur(labelY), MathHelper.adur(labelSize.Width), MathHelper.adur(labelSize.Height));
				label.atse().hii();
				labelX = label.atse().hhl.X;
				labelY = label.atse().hhl.Y;
			}
			RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
			mirrorAngle += sweep;
			startAngle -= sweep;
			label.atrw = labelRect;
			label.atrx = labelRect;
		}
	}

	/// <summary>
	/// Shifts the anchor so the label lies beyond the point. Near the top and bottom, x moves
	/// linearly: at -90 the shift is (-67.5+90)*w/45 = w/2, which centers the label. Adding height
	/// to y puts the label above the point.
	/// </summary>
	private static void OffsetLabelAnchorUpper(ref double x, ref double y, double angle, SizeF size)
	{
		if (angle <= -67.5 && angle >= -112.5)
		{
			x = x - (-67.5 - angle) * size.Width / 45.0;
		}
		else if (angle <= -112.5 && angle >= -247.5)
		{
			x = x - size.Width;
		}
		else if (angle <= -247.5 && angle >= -292.5)
		{
			x = x - (angle - -292.5) * size.Width / 45.0;
		}
		else if (angle >= 67.5 && angle <= 90.0)
		{
			x = x - (angle - 67.5) * size.Width / 45.0;
		}

		if (angle <= -135.0 && angle >= -225.0)
		{
			y = y + (-135.0 - angle) * size.Height / 90.0;
		}
		else if (angle <= -225.0 && angle >= -315.0)
		{
			y = y + size.Height;
		}
		else if (angle <= 90.0 && angle >= 45.0)
		{
			y = y + size.Height;
		}
		else if (angle < -315.0 && angle >= -360.0)
		{
			// Continues the right-side ramp past -315: at -360 the shift is (45/90)*h = h/2, the
			// same value as the 0 degree case below.
			y = y + (angle - -405.0) * size.Height / 90.0;
		}
		else if (angle <= 45.0 && angle >= -45.0)
		{
			y = y + (angle - -45.0) * size.Height / 90.0;
		}
	}

	/// <summary>
	/// Mirrors the upper helper so the label lies on the pie side of the point. On the right the
	/// label extends left by its full width; on the left it is left unshifted. At 0 degrees y moves
	/// by 22.5*h/45 = h/2, centering the label vertically.
	/// </summary>
	private static void OffsetLabelAnchorLower(ref double x, ref double y, double angle, SizeF size)
	{
		if (angle >= -112.5 && angle <= -67.5)
		{
			x = x - (angle - -112.5) * size.Width / 45.0;
		}
		else if (angle >= -292.5 && angle <= -247.5)
		{
			x = x - (-247.5 - angle) * size.Width / 45.0;
		}
		else if (angle > 67.5 && angle <= 90.0)
		{
			x = x - (112.5 - angle) * size.Width / 45.0;
		}
		else if (angle >= -67.5 && angle <= 67.5)
		{
			x = x - size.Width;
		}
		else if (angle <= -292.5)
		{
			x = x - size.Width;
		}

		if (angle <= 22.5 && angle >= -22.5)
		{
			y = y + (22.5 - angle) * size.Height / 45.0;
		}
		else if (angle <= -337.5)
		{
			y = y + (-337.5 - angle) * size.Height / 45.0;
		}
		else if (angle >= -202.5 && angle <= -157.5)
		{
			y = y + (angle - -202.5) * size.Height / 45.0;
		}
		else if (angle >= -157.5 && angle <= -22.5)
		{
			// In the lower half the label is raised so it sits above the point, toward the center.
			y = y + size.Height;
		}
	}
}
