/*
 * Places the data labels of a pie-style series and shrinks the plot rectangle so that outside
 * labels fit. LayoutFlow computes each slice's mid-angle from its share of the total and writes a
 * label rectangle into the label's LabelBounds and DrawBounds. LayoutGroup runs that layout
 * several times: it measures how far outside labels reach past the bounds, insets the bounds by
 * that amount, and then repeatedly rearranges groups of label indexes until every grouped label is
 * accounted for. The two Adjust helpers turn an anchor point on a circle into the label's top-left
 * corner, depending on which side of the pie the anchor lies.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ColumnLayout
{
	/// <summary>
	/// Bounds is passed by ref, so the caller sees the inset rectangle. The first layout pass gives
	/// every label a position before any grouping or measuring reads it.
	/// </summary>
	internal static void LayoutGroup(RenderContext context, PrintLayout layout, ref Rectangle bounds, ChartSeries2 series)
	{
		LayoutBounds(context, layout, bounds, series);
		ArrayList groups;
		if (series.GetPrintLayout().GetZoomControl().IsEnabled())
		{
			float margin = 0f;
			margin = MeasureRectangle(bounds, series);
			// The inset is capped at 30% of the width. For example, at a width of 200 a measured
			// margin of 80 becomes 60, which leaves an inner width of 80.
			if (margin > bounds.Width * 0.3f)
			{
				margin = bounds.Width * 0.3f;
			}
			RectangleF inner = default(RectangleF);
			inner.X = bounds.X + margin;
			inner.Width = bounds.Width - 2f * margin;
			inner.Y = bounds.Y + margin;
			inner.Height = bounds.Height - 2f * margin;
			LayoutFlow(context, layout, inner, series);
			// The groups are lists of data-point indexes. Labels whose index is in any group are
			// skipped by the gap measurement below.
			groups = GetRectangleGroups(series, bounds);
			// Labels are laid out again on the full bounds before the gap is measured, so the gap
			// reflects the final rectangle and not the trial inset one.
			LayoutBounds(context, layout, bounds, series);
			float gap = 0f;
			for (int index = 0; index < series.GetDataPoints().Count; index++)
			{
				bool grouped = false;
				for (int groupIndex = 0; groupIndex < groups.Count && !grouped; groupIndex++)
				{
					ArrayList group = (ArrayList)groups[groupIndex];
					for (int member = 0; member < group.Count; member++)
					{
						if ((int)group[member] == index)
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
				AnimationSequence2 point = series.GetDataPoints().GetEntry(index);
				SliceLabel2 label = point.Trigger();
				if (label.GetPlacement() == LabelPlacement.Outside || label.GetPlacement() == LabelPlacement.OutsideEnd)
				{
					MeasureEdgeGap(bounds, label.LabelBounds, ref gap);
				}
			}
			if (gap > bounds.Width * 0.3f)
			{
				gap = bounds.Width * 0.3f;
			}
			// Gap is truncated to int on each use. A gap of 12.7 moves X by 12 but shrinks Width
			// by 25, because (int)25.4 is 25.
			bounds.X += (int)gap;
			bounds.Width -= (int)(gap * 2f);
			bounds.Y += (int)gap;
			bounds.Height -= (int)(gap * 2f);
		}
		LayoutBounds(context, layout, bounds, series);
		// Width / 2 is integer division before the cast, so a width of 301 gives a radius of 150.
		ArrangeLabels(series, (double)(bounds.Width / 2));
		groups = GetRectangleGroups(series, bounds);
		// This loop runs at most 10 passes. It stops early when there are no groups, or when the
		// adjusted list holds as many entries as the regrouped lists hold members combined.
		for (int attempt = 0; attempt < 10; attempt++)
		{
			if (groups.Count <= 0)
			{
				return;
			}
			ArrangeLabelsForGroups(series, (double)(bounds.Width / 2), groups);
			// The member lists are copied before ArrangeAllLabels gets the groups.
			// ArrangeLabelsPaired therefore works from the membership as it stood before that
			// call, whatever happens to the original lists.
			ArrayList copies = new ArrayList();
			foreach (ArrayList group in groups)
			{
				ArrayList copy = new ArrayList();
				for (int member = 0; member < group.Count; member++)
				{
					copy.Add(group[member]);
				}
				copies.Add(copy);
			}
			ArrayList adjusted = new ArrayList();
			ArrangeAllLabels(series, groups, bounds, bounds, adjusted);
			ArrangeLabelsPaired(series, (double)(bounds.Width / 2), copies, adjusted);
			groups = GetRectangleGroups(series, bounds);
			int total = 0;
			foreach (ArrayList group in groups)
			{
				total += group.Count;
			}
			if (adjusted.Count == total)
			{
				return;
			}
		}
	}
	internal static float MeasureRectangle(Rectangle bounds, ChartSeries2 series)
	{
		return MeasureRectangleF(ShapeLayoutHelper.ToRectangleF(bounds), series);
	}
	/// <summary>
	/// The result is 0 when no Outside or OutsideEnd label lies outside the clusters. Otherwise
	/// MeasureEdgeGaps accumulates into gap by ref across all such labels.
	/// </summary>
	internal static float MeasureRectangleF(RectangleF bounds, ChartSeries2 series)
	{
		ArrayList clusters = GetRectangleClusters(series, bounds);
		float gap = 0f;
		for (int index = 0; index < series.GetDataPoints().Count; index++)
		{
			bool grouped = false;
			for (int groupIndex = 0; groupIndex < clusters.Count && !grouped; groupIndex++)
			{
				ArrayList group = (ArrayList)clusters[groupIndex];
				for (int member = 0; member < group.Count; member++)
				{
					if ((int)group[member] == index)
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
			AnimationSequence2 point = series.GetDataPoints().GetEntry(index);
			SliceLabel2 label = point.Trigger();
			if (label.GetPlacement() == LabelPlacement.Outside || label.GetPlacement() == LabelPlacement.OutsideEnd)
			{
				MeasureEdgeGaps(bounds, label.LabelBounds, ref gap);
			}
		}
		return gap;
	}
	internal static void LayoutBounds(RenderContext context, PrintLayout layout, Rectangle bounds, ChartSeries2 series)
	{
		RectangleF area = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
		LayoutFlow(context, layout, area, series);
	}
	internal static void LayoutFlow(RenderContext context, PrintLayout layout, RectangleF area, ChartSeries2 series)
	{
		// Slice sizes use absolute offsets, so negative values still take up a share of the
		// circle.
		int seriesIndex = series.GetSeriesIndex();
		double total = 0d;
		PointCollection points = series.GetDataPoints();
		for (int i = 0; i < points.Count; i++)
		{
			total += Math.Abs(points.GetPoint(i).Offset());
		}
		double centerX = area.X + area.Width / 2d;
		double centerY = area.Y + area.Height / 2d;
		// Angles are in degrees, counterclockwise from the positive x axis with y pointing up.
		// Each slice's mid-angle moves clockwise from here.
		double startAngle = 90f - series.GetFirstSliceAngle();
		double sweep = 0d;
		double drawAngle = -startAngle;
		float labelHeight = layout.GetPageHeightValue();
		for (int index = 0; index < points.Count; index++)
		{
			AnimationSequence2 point = points.GetEntry(index);
			SliceLabel2 label = point.Trigger();
			float labelScale;
			if (!label.GetAutoFit().Layout().IsCompact())
			{
				labelScale = layout.GetLabelSize() * 0.2f;
			}
			else
			{
				labelScale = layout.GetLabelSize() * 0.175f;
			}
			double percent;
			if (total == 0d)
			{
				// When every offset is zero, each label is measured as if it were 1%.
				percent = 0.01;
			}
			else
			{
				percent = Math.Abs(points.GetPoint(index).Offset()) / total;
			}
			SizeF size = MeasureLabelSize(context, layout.GetPageList(), seriesIndex, index, percent, labelScale, labelHeight, 0d);
			sweep = ComputeAngle(points.GetPoint(index).Offset(), total);
			// C# % keeps the sign, so angles run from 0 down into (-360, 360). For example, a
			// first slice angle of 0 and a sweep of 90 give a mid-angle of 45.
			double angle = (startAngle - sweep / 2d) % 360d;
			double radians = angle * Math.PI / 180d;
			label.AngleRadians = radians;
			// This is float division, so an Index() of 25 gives an explosion of 0.25.
			double explosion = point.Index() / 100f;
			double radius;
			if (layout.GetColorScheme() != SymbolSet.Pie)
			{
				// The radius shrinks so that the radius plus the explosion offset still equals
				// half the width. A width of 200 with 0.25 gives a radius of 80 and an offset of
				// 20.
				radius = area.Width / 2d / (1d + explosion);
			}
			else
			{
				radius = area.Width / 2d;
			}
			double offset = radius * explosion;
			double x = 0d;
			double y = 0d;
			bool placed = false;
			LabelPlacement placement = label.GetPlacement();
			// This loop ends after at most two passes. Every case except a failed BestFit sets
			// placed, and a failed BestFit switches to OutsideEnd.
			while (!placed)
			{
				double distance;
				switch (placement)
				{
					case LabelPlacement.Outside:
					case LabelPlacement.OutsideEnd:
						distance = offset + radius * 1.04;
						x = distance * Math.Cos(radians);
						y = distance * Math.Sin(radians);
						AdjustPointBySector(ref x, ref y, angle, size);
						placed = true;
						break;
					case LabelPlacement.Center:
						distance = offset + radius * 0.5;
						x = distance * Math.Cos(radians);
						y = distance * Math.Sin(radians);
						// This centers the label on the anchor. Y is still in y-up coordinates
						// here, so adding half the height raises the top edge.
						x -= size.Width / 2f;
						y += size.Height / 2f;
						placed = true;
						break;
					case LabelPlacement.InsideEnd:
						distance = offset + radius * 0.96;
						x = distance * Math.Cos(radians);
						y = distance * Math.Sin(radians);
						AdjustPointByAngle(ref x, ref y, angle, size);
						placed = true;
						break;
					case LabelPlacement.BestFit:
					default:
						distance = offset + radius * 0.96;
						x = distance * Math.Cos(radians);
						y = distance * Math.Sin(radians);
						AdjustPointByAngle(ref x, ref y, angle, size);
						RectangleF candidate = new RectangleF((float)x, (float)y, size.Width, size.Height);
						// When OverlapsRegion returns true, the inside-end position is kept.
						if (OverlapsRegion(context, (float)drawAngle, (float)startAngle, (float)sweep, (float)radius, (float)offset, candidate, label))
						{
							placed = true;
						}
						else
						{
							PointF labelPoint = ComputeLabelPoint(context, (float)drawAngle, (float)startAngle, (float)sweep, (float)radius, (float)offset, size, label);
							// PointF.IsEmpty is true only for (0, 0), so a computed point exactly
							// at the centre also counts as no result and falls back to OutsideEnd.
							if (!labelPoint.IsEmpty)
							{
								x = labelPoint.X;
								y = labelPoint.Y;
								placed = true;
							}
							else
							{
								placed = false;
								placement = LabelPlacement.OutsideEnd;
							}
						}
						break;
				}
			}
			x = centerX + x;
			// This converts from y-up offsets to page coordinates, where y grows downward.
			y = centerY - y;
			TextAutoFit autoFit = label.GetAutoFit();
			// Auto-fit repositions the label unless both left and top are manual. In that case the
			// label takes the relaid-out bounds' position, and its size stays as measured.
			if (!autoFit.LeftIsManual() || !autoFit.TopIsManual())
			{
				autoFit.OriginalBounds = new Rectangle(ShapeLayoutHelper.RoundUp(x), ShapeLayoutHelper.RoundUp(y), ShapeLayoutHelper.RoundUp(size.Width), ShapeLayoutHelper.RoundUp(size.Height));
				autoFit.Relayout();
				x = autoFit.Bounds2.X;
				y = autoFit.Bounds2.Y;
			}
			RectangleF labelBounds = new RectangleF((float)x, (float)y, size.Width, size.Height);
			drawAngle += sweep;
			startAngle -= sweep;
			label.LabelBounds = labelBounds;
			label.DrawBounds = labelBounds;
		}
	}
	/// <summary>
	/// This sets the top-left corner for a label outside the pie, so the label extends away from
	/// the anchor. The first matching range wins at shared boundaries. At -90 (bottom), x moves
	/// left by 22.5*w/45, which is half the width, centering the label.
	/// </summary>
	private static void AdjustPointBySector(ref double x, ref double y, double angle, SizeF size)
	{
		if (angle <= -67.5 && angle >= -112.5)
		{
			x -= (-67.5 - angle) * size.Width / 45d;
		}
		else if (angle <= -112.5 && angle >= -247.5)
		{
			x -= size.Width;
		}
		else if (angle <= -247.5 && angle >= -292.5)
		{
			x -= (angle + 292.5) * size.Width / 45d;
		}
		else if (angle >= 67.5 && angle <= 90d)
		{
			x -= (angle - 67.5) * size.Width / 45d;
		}

		// The vertical shift is continuous across the wrap point. At 0 and at -360 the label is
		// shifted by h/2, which centers it vertically.
		if (angle <= -135d && angle >= -225d)
		{
			y += (-135d - angle) * size.Height / 90d;
		}
		else if (angle <= -225d && angle >= -315d)
		{
			y += size.Height;
		}
		else if (angle <= 90d && angle >= 45d)
		{
			y += size.Height;
		}
		else if (angle < -315d && angle >= -360d)
		{
			y += (angle + 405d) * size.Height / 90d;
		}
		else if (angle <= 45d && angle >= -45d)
		{
			y += (angle + 45d) * size.Height / 90d;
		}
	}
	/// <summary>
	/// This sets the top-left corner for a label inside the pie, so the label extends toward the
	/// centre. At angle 0, x moves left by the full width and y up by h/2, which puts the label
	/// left of the anchor and centered on it.
	/// </summary>
	private static void AdjustPointByAngle(ref double x, ref double y, double angle, SizeF size)
	{
		if (angle >= -112.5 && angle <= -67.5)
		{
			x -= (angle + 112.5) * size.Width / 45d;
		}
		else if (angle >= -292.5 && angle <= -247.5)
		{
			x -= (-247.5 - angle) * size.Width / 45d;
		}
		else if (angle > 67.5 && angle <= 90d)
		{
			x -= (112.5 - angle) * size.Width / 45d;
		}
		else if ((angle >= -67.5 && angle <= 67.5) || angle <= -292.5)
		{
			x -= size.Width;
		}

		if (angle <= 22.5 && angle >= -22.5)
		{
			y += (22.5 - angle) * size.Height / 45d;
		}
		else if (angle <= -337.5)
		{
			y += (-337.5 - angle) * size.Height / 45d;
		}
		else if (angle >= -202.5 && angle <= -157.5)
		{
			y += (angle + 202.5) * size.Height / 45d;
		}
		else if (angle >= -157.5 && angle <= -22.5)
		{
			y += size.Height;
		}
	}
}
