/*
 * Places data labels around a pie chart and sets their leader lines. PlaceLabels walks the slices
 * in order from a start angle set by the series rotation, and for each slice it measures the text,
 * finds the mid-angle, and writes the anchor and rectangles onto the slice's label.
 * ComputeRadialExtent then runs the rectangles of unclustered labels through NudgeToFit against
 * the plot bounds to build an extent. StackLabelColumns, BuildLeaderLines and AttachLeaderLines
 * read the Bounds that PlaceLabels wrote, so PlaceLabels has to run first.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
	// Methods
	internal static float ComputeRadialExtent(RectangleF bounds, ChartSeries2 series)
	{
		// Each cluster is an ArrayList of boxed point indices. Any label whose index appears in a
		// cluster is skipped here.
		ArrayList clusters = CollectClusters(series, bounds);
		float extent = 0f;
		for (int index = 0; index < series.Values2().Count; index++)
		{
			bool clustered = false;
			for (int clusterIndex = 0; clusterIndex < clusters.Count && !clustered; clusterIndex++)
			{
				ArrayList cluster = (ArrayList)clusters[clusterIndex];
				for (int member = 0; member < cluster.Count; member++)
				{
					if ((int)cluster[member] == index)
					{
						clustered = true;
						break;
					}
				}
			}
			if (clustered)
			{
				continue;
			}
			DataPoint point = series.Values2().GetPoint(index);
			SliceLabel label = point.Label();
			LabelPlacement placement = label.Placement();
			// Default and BestFit are checked by their placed Bounds. Other placements are checked
			// only when the layout has a manual angle or distance, and then OuterBounds is used.
			if (placement == LabelPlacement.Default || placement == LabelPlacement.BestFit)
			{
				NudgeToFit(bounds, label.Bounds, ref extent);
			}
			else if (!label.Layout().HasDefaultAngle() || !label.Layout().HasDefaultDistance())
			{
				NudgeToFit(bounds, label.OuterBounds, ref extent);
			}
		}
		return extent;
	}

	internal static void PlaceLabelsInRectangle(RenderContext context, ChartModel2 chart, Rectangle bounds, ChartSeries2 series)
	{
		RectangleF area = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
		PlaceLabels(context, chart, area, series);
	}

	internal static void PlaceLabels(RenderContext context, ChartModel2 chart, RectangleF bounds, ChartSeries2 series)
	{
		int seriesIndex = series.IndexInParent();
		double total = 0d;
		DataSeries values = series.Values2();
		for (int i = 0; i < values.Count; i++)
		{
			// Absolute values are summed, so a negative value takes its share by magnitude.
			total += Math.Abs(values.GetCell(i).Value());
		}
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		// With rotation 0 the first slice starts at 90°, the top of the pie. Each sweep is
		// subtracted, so the slices run clockwise on screen.
		double startAngle = 90f - series.Rotation2();
		for (int index = 0; index < values.Count; index++)
		{
			DataPoint point = values.GetPoint(index);
			SliceLabel label = point.Label();
			float padding;
			if (!label.Layout().TextProperties().IsSet())
			{
				// Example: with font size 10 the padding is 2, or 1.75 when text properties are
				// set.
				padding = chart.FontSize() * 0.2f;
			}
			else
			{
				padding = chart.FontSize() * 0.175f;
			}
			float scale = chart.LabelScale();
			double share;
			if (total == 0d)
			{
				// A zero total would divide by zero, so every slice gets a fixed 1% share.
				share = 0.01;
			}
			else
			{
				share = Math.Abs(values.GetCell(index).Value()) / total;
			}
			SizeF size = MeasureTextBlock(context, chart.TextFormat(), seriesIndex, index, share, padding, scale, 0d);
			double sweep = ComputeSweepAngle(values.GetCell(index).Value(), total);
			// Example: start 90 and sweep 90 give a mid-angle of 45. C# % keeps the sign of the
			// dividend, so later angles go negative, down to -360. This is why the helpers below
			// test negative ranges.
			double midAngle = (startAngle - sweep / 2d) % 360d;
			double radians = midAngle * Math.PI / 180d;
			label.Angle = radians;
			double explosion = point.Explosion() / 100f;
			double radius;
			// Example: width 200 and explosion 25% give radius 100/1.25 = 80, offset 20, and an
			// edge at 100. With FixedRadius the radius stays 100 and the edge moves out to 125.
			if (chart.Kind() != SymbolSet.FixedRadius)
			{
				radius = bounds.Width / 2d / (1d + explosion);
			}
			else
			{
				radius = bounds.Width / 2d;
			}
			double offset = radius * explosion;
			double edgeX = (explosion + 1d) * radius * Math.Cos(radians);
			double edgeY = (explosion + 1d) * radius * Math.Sin(radians);
			// The y term is subtracted because screen y grows downward.
			label.Anchor = new PointF((float)(centerX + edgeX), (float)(centerY - edgeY));
			double labelX = 0d;
			double labelY = 0d;
			double distance;
			switch (label.Placement())
			{
				case LabelPlacement.Center:
					// The point sits halfway along the slice. Subtracting half the width, and
					// adding half the height before the y flip, centres the box on that point.
					distance = offset + radius * 0.5;
					labelX = distance * Math.Cos(radians);
					labelY = distance * Math.Sin(radians);
					labelX -= size.Width / 2f;
					labelY += size.Height / 2f;
					break;
				case LabelPlacement.InsideEnd:
					// The box is 97% of the way out, and AdjustLabelOnCircle keeps it inside the
					// circle.
					distance = offset + radius * 0.97;
					labelX = distance * Math.Cos(radians);
					labelY = distance * Math.Sin(radians);
					AdjustLabelOnCircle(ref labelX, ref labelY, midAngle, size);
					break;
				default:
					// The box is 3% beyond the edge, and OffsetLabelOnCircle keeps it outside the
					// circle.
					distance = offset + radius * 1.03;
					labelX = distance * Math.Cos(radians);
					labelY = distance * Math.Sin(radians);
					OffsetLabelOnCircle(ref labelX, ref labelY, midAngle, size);
					// OuterBounds keeps the rectangle from before any manual angle or distance is
					// applied.
					label.OuterBounds = new RectangleF((float)(centerX + labelX), (float)(centerY - labelY), size.Width, size.Height);
					ContentNode layout = label.Layout();
					if (!layout.HasDefaultAngle() || !layout.HasDefaultDistance())
					{
						if (!layout.HasDefaultAngle())
						{
							// The manual angle is in degrees and is subtracted, turning the label
							// clockwise. OffsetLabelOnCircle below still uses the unchanged
							// midAngle.
							radians -= layout.Angle() * Math.PI / 180d;
							radians %= 2d * Math.PI;
						}
						if (!layout.HasDefaultDistance())
						{
							// Example: a Distance of 100 adds a fifth of the radius.
							distance += radius * layout.Distance() / 500d;
						}
						labelX = distance * Math.Cos(radians);
						labelY = distance * Math.Sin(radians);
						OffsetLabelOnCircle(ref labelX, ref labelY, midAngle, size);
					}
					break;
			}
			labelX = centerX + labelX;
			labelY = centerY - labelY;
			RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, size.Width, size.Height);
			// The start angle moves on only after this slice's midAngle has been taken.
			startAngle -= sweep;
			label.Bounds = labelBounds;
			// OriginalBounds keeps a copy, because StackLabelColumns later moves Bounds.
			label.OriginalBounds = labelBounds;
		}
	}

	/// <summary>
	/// Shifts a box's top-left corner (before the y flip) so the box sits outside the circle at the
	/// given angle. Example: at -90, the bottom, x moves by (22.5)·w/45 = w/2, so the box is
	/// centred under the point.
	/// </summary>
	private static void OffsetLabelOnCircle(ref double x, ref double y, double angle, SizeF size)
	{
		if (angle <= -67.5 && angle >= -112.5)
		{
			x -= (-67.5 - angle) * size.Width / 45d;
		}
		else if (angle < -112.5 && angle >= -247.5)
		{
			x -= size.Width;
		}
		else if (angle < -247.5 && angle >= -292.5)
		{
			x -= (angle - -292.5) * size.Width / 45d;
		}
		else if (angle >= 67.5 && angle <= 90d)
		{
			x -= (angle - 67.5) * size.Width / 45d;
		}

		// The y shifts are added before the flip, so they move the box up. Example: at 0, the
		// right side, y += 45·h/90 = h/2, which centres the box vertically.
		if (angle <= -135d && angle >= -225d)
		{
			y += (-135d - angle) * size.Height / 90d;
		}
		else if (angle <= -225d && angle >= -315d)
		{
			y += size.Height;
		}
		else if (angle >= 45d && angle <= 90d)
		{
			y += size.Height;
		}
		else if (angle < -315d && angle >= -360d)
		{
			y += (angle - -405d) * size.Height / 90d;
		}
		else if (angle <= 45d && angle >= -45d)
		{
			y += (angle - -45d) * size.Height / 90d;
		}
	}

	/// <summary>
	/// The inward mirror of OffsetLabelOnCircle. Example: at 0, x -= w so the box ends at the
	/// point, and y += 22.5·h/45 = h/2.
	/// </summary>
	private static void AdjustLabelOnCircle(ref double x, ref double y, double angle, SizeF size)
	{
		if (angle >= -112.5 && angle <= -67.5)
		{
			x -= (angle - -112.5) * size.Width / 45d;
		}
		else if (angle >= -292.5 && angle <= -247.5)
		{
			x -= (-247.5 - angle) * size.Width / 45d;
		}
		else if (angle > 67.5 && angle <= 90d)
		{
			x -= (112.5 - angle) * size.Width / 45d;
		}
		else if (angle >= -67.5 && angle <= 67.5)
		{
			x -= size.Width;
		}
		else if (angle <= -292.5)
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
			y += (angle - -202.5) * size.Height / 45d;
		}
		else if (angle >= -157.5 && angle <= -22.5)
		{
			y += size.Height;
		}
	}

	/// <summary>
	/// Gives a leader line to each label whose layout has a manual angle or distance. A label whose
	/// LeaderEnd is already set keeps it.
	/// </summary>
	private static void BuildLeaderLines(ChartSeries2 series, double scale)
	{
		DataSeries values = series.Values2();
		double gap = scale * url;
		if (!series.Enabled())
		{
			return;
		}
		for (int i = 0; i < values.Count; i++)
		{
			ContentNode layout = values.GetPoint(i).Label().Layout();
			if (layout.HasDefaultAngle() && layout.HasDefaultDistance())
			{
				continue;
			}
			DataPoint point = values.GetPoint(i);
			SliceLabel label = point.Label();
			label.HasLeader = true;
			if (!label.LeaderEnd.IsEmpty)
			{
				continue;
			}
			// The leader starts at the middle of the box side that faces the pie and runs gap
			// further toward it.
			if (label.IsLeftSide())
			{
				label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
				label.LeaderEnd = new PointF(label.Bounds.Right + (float)gap, label.LeaderStart.Y);
			}
			else
			{
				label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
				label.LeaderEnd = new PointF(label.Bounds.X - (float)gap, label.LeaderStart.Y);
			}
		}
	}

	/// <summary>
	/// Pushes each clustered label out from its anchor. Labels that already have a LeaderEnd are
	/// left where they are.
	/// </summary>
	private static void StackLabelColumns(ChartSeries2 series, double scale, ArrayList clusters)
	{
		double gap = scale * url;
		double offset = gap;
		for (int c = 0; c < clusters.Count; c++)
		{
			ArrayList cluster = (ArrayList)clusters[c];
			for (int x = 0; x < cluster.Count; x++)
			{
				DataPoint point = series.Values2().GetPoint((int)cluster[x]);
				SliceLabel label = point.Label();
				label.HasLeader = true;
				if (!label.LeaderEnd.IsEmpty)
				{
					continue;
				}
				if (label.IsLeftSide())
				{
					// offset equals gap. Example: at angle 0, |cos| is 1, so the box edge ends up
					// 2·gap from the anchor; at 90° it is gap.
					label.Bounds.X = (float)(label.Anchor.X - label.Bounds.Width - gap - offset * Math.Abs(Math.Cos(label.Angle)));
				}
				else
				{
					label.Bounds.X = (float)(label.Anchor.X + gap + offset * Math.Abs(Math.Cos(label.Angle)));
				}
				if (!label.IsLowerHalf())
				{
					// Subtracting half the height centres the box vertically on the pushed point.
					// Labels reported in the lower half move down instead of up.
					label.Bounds.Y = (float)(label.Anchor.Y - offset * Math.Abs(Math.Sin(label.Angle)) - label.Bounds.Height / 2f);
				}
				else
				{
					label.Bounds.Y = (float)(label.Anchor.Y + offset * Math.Abs(Math.Sin(label.Angle)) - label.Bounds.Height / 2f);
				}
				if (label.IsLeftSide())
				{
					label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
					label.LeaderEnd = new PointF(label.Bounds.Right + (float)gap, label.LeaderStart.Y);
				}
				else
				{
					label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
					label.LeaderEnd = new PointF(label.Bounds.X - (float)gap, label.LeaderStart.Y);
				}
			}
		}
	}

	/// <summary>
	/// Sets leader points for clustered labels whose index is not in excluded. Unlike the methods
	/// above, it overwrites existing leader points and leaves HasLeader unchanged.
	/// </summary>
	private static void AttachLeaderLines(ChartSeries2 series, double scale, ArrayList clusters, ArrayList excluded)
	{
		double gap = scale * url;
		for (int b = 0; b < clusters.Count; b++)
		{
			ArrayList cluster = (ArrayList)clusters[b];
			for (int i = 0; i < cluster.Count; i++)
			{
				int x = 0;
				while (x < excluded.Count && (int)cluster[i] != (int)excluded[x])
				{
					x++;
				}
				// x reaching excluded.Count means no match was found, and only then is the label
				// processed.
				if (x != excluded.Count)
				{
					continue;
				}
				DataPoint point = series.Values2().GetPoint((int)cluster[i]);
				SliceLabel label = point.Label();
				if (label.IsLeftSide())
				{
					label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
					label.LeaderEnd = new PointF(label.Bounds.Right + (float)gap, label.LeaderStart.Y);
				}
				else
				{
					label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
					label.LeaderEnd = new PointF(label.Bounds.X - (float)gap, label.LeaderStart.Y);
				}
			}
		}
	}
}
