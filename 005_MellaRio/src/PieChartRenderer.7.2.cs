/*
 * Static helpers that place data labels on a pie chart: they test whether a label rectangle lies
 * inside one exploded slice, step through angles in half-degree steps to find a clear anchor, turn
 * an angle into a label rectangle, and set leader-line points on each label's DocumentRenderer.
 * The methods share state only through renderer fields: bounds, anchor, angle, clipBounds,
 * attachPoint and origin. An empty origin marks a label whose leader points are not yet set;
 * PositionLabels and ArrangeLabelColumn act only on those, and ResetLabelPositions clears origin
 * again so later passes can redo them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
	/// <summary>
	/// Returns true only when the label rectangle lies entirely within the slice and within the
	/// plot area. Coordinates are y-up and centred on the pie; they are negated into GDI+ y-down
	/// space when the paths and the label rectangle are built.
	/// </summary>
	private static bool IsLabelClear(RenderContext context, float pieStartAngle, float endAngle, float sweepAngle, float radius, float explosion, RectangleF labelBounds, DocumentRenderer renderer)
	{
		Color foreColor = default(Color);
		PlotArea2 plotArea = renderer.GetSource().GetPlotArea();
		GraphicsPath graphicsPath = new GraphicsPath();
		RectangleF rect = new RectangleF((float)(-plotArea.GetWidth() / 2), (float)(-plotArea.GetHeight() / 2), (float)plotArea.GetWidth(), (float)plotArea.GetHeight());
		graphicsPath.AddRectangle(rect);
		GraphicsPath piePath = new GraphicsPath();
		// The slice centre is pushed out by the explosion distance along the slice's middle angle,
		// the same offset that PolarToRectangle adds.
		double midRadians = (double)(endAngle - sweepAngle / 2f) * Math.PI / 180.0 % (Math.PI * 2.0);
		double centerX = (double)explosion * Math.Cos(midRadians);
		double centerY = (double)explosion * Math.Sin(midRadians);
		RectangleF pieBounds = new RectangleF((float)centerX - radius, (float)centerY + radius, radius * 2f, radius * 2f);
		piePath.AddPie(pieBounds.X, 0f - pieBounds.Y, pieBounds.Width, pieBounds.Height, pieStartAngle, sweepAngle);
		Region region = new Region(graphicsPath);
		// Plot rectangle XOR slice leaves every part of the plot outside the slice, so any overlap
		// that survives the intersect below means the label spills out of the slice.
		region.Xor(piePath);
		if ((int)renderer.GetSource().GetFormat().GetFillType() != 0)
		{
			foreColor = renderer.GetSource().GetFormat().GetForeColor();
		}
		if (foreColor.IsEmpty)
		{
			// Shrinks the label by the text margin on each side, so the test uses a slightly
			// smaller box when no fill colour was read or the colour read is empty.
			labelBounds.Inflate((float)(-TextFormatter2.Margin), (float)(-TextFormatter2.Margin));
		}
		region.Intersect(new RectangleF(labelBounds.X, 0f - labelBounds.Y, labelBounds.Width, labelBounds.Height));
		if (context.GetCanvas().IsEmpty(region))
		{
			region.Dispose();
			region = null;
			return true;
		}
		region.Dispose();
		region = null;
		return false;
	}

	/// <summary>
	/// Searches in 0.5-degree steps from the slice's middle angle for the first run of angles where
	/// IsLabelClear holds, then returns the location of the rectangle near the middle of that run.
	/// The search first goes one way and, if nothing clear is found, the other way. Returns
	/// PointF.Empty when no angle fits.
	/// </summary>
	private static PointF ComputeLabelAnchor(RenderContext context, float pieStartAngle, float endAngle, float sweepAngle, float radius, float explosion, SizeF labelSize, DocumentRenderer renderer)
	{
		float midAngle = endAngle - sweepAngle / 2f;
		float span = 0f;
		float clearSpan = 0f;
		float step = -0.5f;
		bool found = false;
		float angle;
		// For middle angles in (-90, 0) or [-270, -180), the first search lowers the angle; for
		// all others it raises it first.
		if ((midAngle > -90f && midAngle < 0f) || (midAngle >= -270f && midAngle < -180f))
		{
			angle = midAngle;
			while (angle > endAngle - sweepAngle)
			{
				angle += step;
				span += step;
				RectangleF candidate = PolarToRectangle(radius, angle, labelSize, endAngle, sweepAngle, explosion);
				if (IsLabelClear(context, pieStartAngle, endAngle, sweepAngle, radius, explosion, candidate, renderer))
				{
					clearSpan += step;
					found = true;
				}
				else if (found)
				{
					// Stops at the first blocked angle after a clear run, so only the run nearest
					// the middle angle counts.
					break;
				}
			}
			if (found)
			{
				// span is the total distance walked and clearSpan counts only the clear steps. For
				// example, stopping at span -2.5 after three clear steps (clearSpan -1.5) gives
				// midAngle - 1.75.
				return PolarToRectangle(radius, midAngle + span - clearSpan / 2f, labelSize, endAngle, sweepAngle, explosion).Location;
			}
			angle = midAngle;
			span = 0f;
			clearSpan = 0f;
			while (angle < endAngle)
			{
				angle -= step;
				span -= step;
				RectangleF candidate = PolarToRectangle(radius, angle, labelSize, endAngle, sweepAngle, explosion);
				if (IsLabelClear(context, pieStartAngle, endAngle, sweepAngle, radius, explosion, candidate, renderer))
				{
					clearSpan -= step;
					found = true;
				}
				else if (found)
				{
					break;
				}
			}
		}
		else
		{
			angle = midAngle;
			while (angle < endAngle)
			{
				angle -= step;
				span -= step;
				RectangleF candidate = PolarToRectangle(radius, angle, labelSize, endAngle, sweepAngle, explosion);
				if (IsLabelClear(context, pieStartAngle, endAngle, sweepAngle, radius, explosion, candidate, renderer))
				{
					clearSpan -= step;
					found = true;
				}
				else if (found)
				{
					break;
				}
			}
			if (found)
			{
				return PolarToRectangle(radius, midAngle + span - clearSpan / 2f, labelSize, endAngle, sweepAngle, explosion).Location;
			}
			angle = midAngle;
			span = 0f;
			clearSpan = 0f;
			while (angle > endAngle - sweepAngle)
			{
				angle += step;
				span += step;
				RectangleF candidate = PolarToRectangle(radius, angle, labelSize, endAngle, sweepAngle, explosion);
				if (IsLabelClear(context, pieStartAngle, endAngle, sweepAngle, radius, explosion, candidate, renderer))
				{
					clearSpan += step;
					found = true;
				}
				else if (found)
				{
					break;
				}
			}
		}
		// Reached when the second search direction found a clear run.
		if (found)
		{
			return PolarToRectangle(radius, midAngle + span - clearSpan / 2f, labelSize, endAngle, sweepAngle, explosion).Location;
		}
		return PointF.Empty;
	}

	/// <summary>
	/// Moves the anchor point inward by 3% of the radius and returns the rectangle whose y-up
	/// top-left lies there. For example, angle -45 with radius 100, width 20 and height 10 gives a
	/// point at (68.6, -68.6), then a location of (48.6, -58.6) before the explosion offset is
	/// added.
	/// </summary>
	private static RectangleF PolarToRectangle(double radius, double angle, SizeF size, float endAngle, float sweepAngle, float explosion)
	{
		// C# % keeps the sign, so negative angles stay in (-360, 0].
		angle %= 360.0;
		double radians = angle * Math.PI / 180.0;
		radius -= radius * 0.03;
		double x = radius * Math.Cos(radians);
		double y = radius * Math.Sin(radians);
		// On the right side the label is shifted left by its width so it extends toward the
		// centre.
		if ((angle < 90.0 && angle > -90.0) || angle < -270.0)
		{
			x -= (double)size.Width;
		}
		// Below the centre, the top edge is raised by the height so the box sits above the point.
		if (angle > -180.0 && angle < 0.0)
		{
			y += (double)size.Height;
		}
		double midRadians = (double)(endAngle - sweepAngle / 2f) * Math.PI / 180.0 % (Math.PI * 2.0);
		double offsetX = (double)explosion * Math.Cos(midRadians);
		double offsetY = (double)explosion * Math.Sin(midRadians);
		x += offsetX;
		y += offsetY;
		return new RectangleF((float)x, (float)y, size.Width, size.Height);
	}

	/// <summary>
	/// For every best-fit label that has no origin yet, sets a leader point at the middle of the
	/// label's right or left edge and an origin one distance further out. The side depends on
	/// IsAngleInRange.
	/// </summary>
	private static void PositionLabels(Series2 series, double scale)
	{
		DataPointList points = series.GetDataPoints();
		// distance is the field ayge scaled by the chart scale. It is computed before the early
		// return but used only after it.
		double distance = (double)ayge * scale;
		if (!series.HasDataLabels())
		{
			return;
		}
		for (int i = 0; i < points.Count; i++)
		{
			if (points.GetItem(i).GetDataLabels().GetPosition() != LabelPosition2.BestFit)
			{
				continue;
			}
			DataPoint2 point = points.GetPoint(i);
			DocumentRenderer renderer = point.GetLabelRenderer();
			renderer.isRotated = true;
			if (renderer.origin.IsEmpty)
			{
				if (renderer.IsAngleInRange())
				{
					renderer.attachPoint = new PointF(renderer.bounds.Right, renderer.bounds.Top + renderer.bounds.Height / 2f);
					renderer.origin = new PointF(renderer.bounds.Right + (float)distance, renderer.attachPoint.Y);
				}
				else
				{
					renderer.attachPoint = new PointF(renderer.bounds.X, renderer.bounds.Y + renderer.bounds.Height / 2f);
					renderer.origin = new PointF(renderer.bounds.X - (float)distance, renderer.attachPoint.Y);
				}
			}
		}
	}

	/// <summary>
	/// Each group holds data point indices as boxed ints. For labels without an origin, it places
	/// the box away from its anchor and then sets the leader points, as PositionLabels does.
	/// </summary>
	private static void ArrangeLabelColumn(Series2 series, double scale, ArrayList groups)
	{
		DataPointList points = series.GetDataPoints();
		double distance = (double)ayge * scale;
		// offset equals distance, so the horizontal gap is distance * (1 + |cos angle|). For
		// example, with distance 10 and angle 0, bounds.X = anchor.X - width - 20 on the
		// IsAngleInRange side.
		double offset = distance;
		int groupIndex = 0;
		while (groupIndex < groups.Count)
		{
			ArrayList arrayList = (ArrayList)groups[groupIndex];
			int itemIndex = 0;
			while (itemIndex < arrayList.Count)
			{
				DataPoint2 point = points.GetPoint((int)arrayList[itemIndex]);
				DocumentRenderer renderer = point.GetLabelRenderer();
				renderer.isRotated = true;
				if (renderer.origin.IsEmpty)
				{
					if (renderer.IsAngleInRange())
					{
						renderer.bounds.X = (float)((double)renderer.anchor.X - (double)renderer.bounds.Width - distance - offset * Math.Abs(Math.Cos(renderer.angle)));
					}
					else
					{
						renderer.bounds.X = (float)((double)renderer.anchor.X + distance + offset * Math.Abs(Math.Cos(renderer.angle)));
					}
					if (renderer.IsAngleNearZero())
					{
						// In both branches the box is centred vertically on anchor.Y, moved by
						// offset * |sin angle|. IsAngleNearZero chooses whether it moves down or
						// up.
						renderer.bounds.Y = (float)((double)renderer.anchor.Y + offset * Math.Abs(Math.Sin(renderer.angle)) - (double)(renderer.bounds.Height / 2f));
					}
					else
					{
						renderer.bounds.Y = (float)((double)renderer.anchor.Y - offset * Math.Abs(Math.Sin(renderer.angle)) - (double)(renderer.bounds.Height / 2f));
					}
					if (renderer.IsAngleInRange())
					{
						renderer.attachPoint = new PointF(renderer.bounds.Right, renderer.bounds.Top + renderer.bounds.Height / 2f);
						renderer.origin = new PointF(renderer.bounds.Right + (float)distance, renderer.attachPoint.Y);
					}
					else
					{
						renderer.attachPoint = new PointF(renderer.bounds.X, renderer.bounds.Y + renderer.bounds.Height / 2f);
						renderer.origin = new PointF(renderer.bounds.X - (float)distance, renderer.attachPoint.Y);
					}
				}
				itemIndex++;
			}
			groupIndex++;
		}
	}

	/// <summary>
	/// Recomputes leader points for every grouped index not listed in excluded, even when an origin
	/// is already set. It does not change bounds or isRotated.
	/// </summary>
	private static void ArrangeLabelPairs(Series2 series, double scale, ArrayList groups, ArrayList excluded)
	{
		DataPointList points = series.GetDataPoints();
		double distance = (double)ayge * scale;
		int groupIndex = 0;
		while (groupIndex < groups.Count)
		{
			ArrayList arrayList = (ArrayList)groups[groupIndex];
			for (int itemIndex = 0; itemIndex < arrayList.Count; itemIndex++)
			{
				int excludedIndex = 0;
				// Linear search. The point is skipped when it is found in excluded, that is when
				// the search stops before the end.
				while (excludedIndex < excluded.Count && (int)arrayList[itemIndex] != (int)excluded[excludedIndex])
				{
					excludedIndex++;
				}
				if (excludedIndex != excluded.Count)
				{
					continue;
				}
				DataPoint2 point = points.GetPoint((int)arrayList[itemIndex]);
				DocumentRenderer renderer = point.GetLabelRenderer();
				if (renderer.IsAngleInRange())
				{
					renderer.attachPoint = new PointF(renderer.bounds.Right, renderer.bounds.Top + renderer.bounds.Height / 2f);
					renderer.origin = new PointF(renderer.bounds.Right + (float)distance, renderer.attachPoint.Y);
				}
				else
				{
					renderer.attachPoint = new PointF(renderer.bounds.X, renderer.bounds.Y + renderer.bounds.Height / 2f);
					renderer.origin = new PointF(renderer.bounds.X - (float)distance, renderer.attachPoint.Y);
				}
			}
			groupIndex++;
		}
	}

	/// <summary>
	/// Runs ArrangeItems on each group, then, for every index in indices, restores bounds from
	/// clipBounds and clears attachPoint and origin. The cleared origin makes those labels eligible
	/// again for the origin-empty checks in PositionLabels and ArrangeLabelColumn.
	/// </summary>
	private static void ResetLabelPositions(Series2 series, ArrayList groups, Rectangle plotBounds, Rectangle pieBounds, ArrayList indices)
	{
		int groupIndex = 0;
		while (groupIndex < groups.Count)
		{
			ArrayList arrayList = (ArrayList)groups[groupIndex];
			ArrangeItems(series, arrayList, plotBounds, pieBounds, indices);
			groupIndex++;
		}
		int index = 0;
		while (index < indices.Count)
		{
			DocumentRenderer renderer = series.GetDataPoints().GetPoint((int)indices[index]).GetLabelRenderer();
			renderer.bounds = renderer.clipBounds;
			renderer.attachPoint = PointF.Empty;
			renderer.origin = PointF.Empty;
			index++;
		}
	}
}
