internal partial struct BarChartLayout
{
	/// <summary>
	/// Draws one data point as a solid with a round cross-section. It samples a bottom and a top
	/// ellipse at every whole degree, fills the side as four-sided facets when height is non-zero,
	/// then draws the cap, the outline and two side edges with the point's border pen. topScale and
	/// bottomScale scale each ellipse's width and depth on their own, so unequal values give a
	/// tapered solid.
	/// </summary>
	private static void RenderCurves(RenderContext3 context, DataPoint point, ChartData2 chart, float center, float width, float depth, float baseValue, float height, float topScale, float bottomScale)
	{
		FillSpec fill = point.GetFill();
		float crossValue = chart.GetValueAxis().GetCrossValue();
		// Both tables map an integer angle key from 0 to 360 to a projected PointF. The facet loop
		// and the closing curves look points up by these keys, so every key in that range must be
		// filled by the loop.
		System.Collections.Hashtable bottomPoints = new System.Collections.Hashtable();
		System.Collections.Hashtable topPoints = new System.Collections.Hashtable();
		// middle lies half a width left of center, and each ellipse spreads symmetrically around
		// this x.
		float middle = center - width / 2f;
		// Only a quarter turn is computed. Each angle is mirrored to 180-angle, 180+angle, angle
		// and 360-angle, which together fill every key from 0 to 360.
		for (int angle = 0; angle <= 90; angle++)
		{
			double radians = angle * 3.141592653589793 / 180d;
			// Depth follows the cosine and horizontal spread follows the sine. At angle 0, left
			// and right meet at middle with full depth; at 90 they sit width*scale/2 either side
			// with zero depth.
			float bottomDepth = (float)(depth * bottomScale * System.Math.Cos(radians));
			float left = (float)(middle - width * bottomScale / 2f * System.Math.Sin(radians));
			float right = (float)(middle + width * bottomScale / 2f * System.Math.Sin(radians));
			float offset;
			// The offset is twice the distance from the axis cross value and is never negative.
			// The side of the cross value is passed instead through the last ProjectPoint
			// argument: 1 or 2 above, 0 or 3 below, with the first of each pair used for keys 90
			// to 270.
			if (baseValue > crossValue)
			{
				offset = 2f * (baseValue - crossValue);
				// Hashtable.Add throws on an existing key, and the mirrored keys collide at the
				// ends of the sweep. Angle 0 gives key 180 twice, and angle 90 gives keys 90 and
				// 270 twice, so the first point added for a key is the one kept.
				if (!bottomPoints.ContainsKey(180 - angle))
				{
					bottomPoints.Add(180 - angle, MarkerFactory.ProjectPoint(chart, left, offset, bottomDepth, 1));
				}
				if (!bottomPoints.ContainsKey(180 + angle))
				{
					bottomPoints.Add(180 + angle, MarkerFactory.ProjectPoint(chart, right, offset, bottomDepth, 1));
				}
				if (!bottomPoints.ContainsKey(angle))
				{
					bottomPoints.Add(angle, MarkerFactory.ProjectPoint(chart, left, offset, bottomDepth, 2));
				}
				if (!bottomPoints.ContainsKey(360 - angle))
				{
					bottomPoints.Add(360 - angle, MarkerFactory.ProjectPoint(chart, right, offset, bottomDepth, 2));
				}
			}
			else
			{
				offset = 2f * (crossValue - baseValue);
				if (!bottomPoints.ContainsKey(180 - angle))
				{
					bottomPoints.Add(180 - angle, MarkerFactory.ProjectPoint(chart, left, offset, bottomDepth, 0));
				}
				if (!bottomPoints.ContainsKey(180 + angle))
				{
					bottomPoints.Add(180 + angle, MarkerFactory.ProjectPoint(chart, right, offset, bottomDepth, 0));
				}
				if (!bottomPoints.ContainsKey(angle))
				{
					bottomPoints.Add(angle, MarkerFactory.ProjectPoint(chart, left, offset, bottomDepth, 3));
				}
				if (!bottomPoints.ContainsKey(360 - angle))
				{
					bottomPoints.Add(360 - angle, MarkerFactory.ProjectPoint(chart, right, offset, bottomDepth, 3));
				}
			}
			// The top ellipse is built the same way at baseValue + height with topScale, so a
			// negative height puts it below the base.
			float topValue = baseValue + height;
			float topDepth = (float)(depth * topScale * System.Math.Cos(radians));
			left = (float)(middle - width * topScale / 2f * System.Math.Sin(radians));
			right = (float)(middle + width * topScale / 2f * System.Math.Sin(radians));
			if (topValue > crossValue)
			{
				offset = 2f * (topValue - crossValue);
				if (!topPoints.ContainsKey(180 - angle))
				{
					topPoints.Add(180 - angle, MarkerFactory.ProjectPoint(chart, left, offset, topDepth, 1));
				}
				if (!topPoints.ContainsKey(180 + angle))
				{
					topPoints.Add(180 + angle, MarkerFactory.ProjectPoint(chart, right, offset, topDepth, 1));
				}
				if (!topPoints.ContainsKey(angle))
				{
					topPoints.Add(angle, MarkerFactory.ProjectPoint(chart, left, offset, topDepth, 2));
				}
				if (!topPoints.ContainsKey(360 - angle))
				{
					topPoints.Add(360 - angle, MarkerFactory.ProjectPoint(chart, right, offset, topDepth, 2));
				}
			}
			else
			{
				offset = 2f * (crossValue - topValue);
				if (!topPoints.ContainsKey(180 - angle))
				{
					topPoints.Add(180 - angle, MarkerFactory.ProjectPoint(chart, left, offset, topDepth, 0));
				}
				if (!topPoints.ContainsKey(180 + angle))
				{
					topPoints.Add(180 + angle, MarkerFactory.ProjectPoint(chart, right, offset, topDepth, 0));
				}
				if (!topPoints.ContainsKey(angle))
				{
					topPoints.Add(angle, MarkerFactory.ProjectPoint(chart, left, offset, topDepth, 3));
				}
				if (!topPoints.ContainsKey(360 - angle))
				{
					topPoints.Add(360 - angle, MarkerFactory.ProjectPoint(chart, right, offset, topDepth, 3));
				}
			}
		}
		System.Drawing.PointF bottomMax;
		System.Drawing.PointF bottomMin;
		System.Drawing.PointF topMax;
		System.Drawing.PointF topMin;
		int bottomMaxKey;
		int bottomMinKey;
		int topMaxKey;
		int topMinKey;
		// These are the smallest-Y and largest-Y points of each ellipse and their keys. They close
		// the side band and anchor the straight edges drawn at the end.
		FindBounds(bottomPoints, out bottomMax, out bottomMin, out bottomMaxKey, out bottomMinKey);
		FindBounds(topPoints, out topMax, out topMin, out topMaxKey, out topMinKey);
		if (height != 0f)
		{
			int startAngle = 90;
			int endAngle = 270;
			int rotation = chart.GetRotationAngle();
			float baseStep = 7.5f;
			// The sweep covers the half turn from 90 to 270, shifted back by the chart rotation.
			// Keys are found by truncating and wrapping into 0..359, so current -12.5 becomes -12,
			// then 348.
			float current = startAngle - rotation;
			while (current <= endAngle - rotation)
			{
				int startIndex = ((int)(current % 360f) + 360) % 360;
				System.Drawing.PointF bottomStart = (System.Drawing.PointF)bottomPoints[startIndex];
				System.Drawing.PointF topStart = (System.Drawing.PointF)topPoints[startIndex];
				// The first facet starts at the min-Y points instead of a table point. A facet
				// that reaches the end stops at the max-Y points, so the band meets the edge
				// lines.
				if (current == startAngle - rotation)
				{
					bottomStart = bottomMin;
					topStart = topMin;
				}
				float step = baseStep;
				// Steps are 7.5 degrees, doubled to 15 at a few fixed offsets from 90. These
				// offsets are measured from startAngle, not from the rotated start.
				if ((current - startAngle == 30f && rotation <= 30) || current - startAngle == 75f || (current - startAngle == 120f && rotation > 30))
				{
					step = 2f * baseStep;
				}
				// When rotation is not a multiple of 7.5, the first step is the remainder so later
				// boundaries fall on multiples of 7.5. For rotation 20 the sweep starts at 70,
				// steps 5 to 75, then goes to 82.5.
				if (current == startAngle - rotation && rotation % baseStep != 0f)
				{
					step = rotation % baseStep;
				}
				int endIndex;
				// A last step that goes past the end is clamped to the key of the sweep end.
				if (current + step > endAngle - rotation)
				{
					endIndex = ((endAngle - rotation) % 360 + 360) % 360;
				}
				else
				{
					endIndex = ((int)((current + step) % 360f) + 360) % 360;
				}
				System.Drawing.PointF bottomEnd = (System.Drawing.PointF)bottomPoints[endIndex];
				System.Drawing.PointF topEnd = (System.Drawing.PointF)topPoints[endIndex];
				if (current + step >= endAngle - rotation)
				{
					bottomEnd = bottomMax;
					topEnd = topMax;
				}
				System.Drawing.Drawing2D.GraphicsPath facet = new System.Drawing.Drawing2D.GraphicsPath();
				facet.AddLine(bottomStart, bottomEnd);
				facet.AddLine(bottomEnd, topEnd);
				facet.AddLine(topEnd, topStart);
				facet.AddLine(topStart, bottomStart);
				float shade;
				// Shade rises in a straight line to exactly 1 and then falls. For rotation 0..30
				// the peak is at offset 30 (0.9167 at offset 0, 0.5833 at 180); otherwise it is at
				// offset 120 (0.6667 at 0, 0.8333 at 180). A positive rotation makes early offsets
				// negative, so offset -20 gives about 0.861 in the first case.
				if (rotation >= 0 && rotation <= 30)
				{
					if (current - startAngle <= 30f)
					{
						shade = 0.9166667f + 0.5f * ((current - startAngle) / 180f);
					}
					else
					{
						shade = 1.0833334f - 0.5f * ((current - startAngle) / 180f);
					}
				}
				else if (current - startAngle <= 120f)
				{
					shade = 0.6666667f + 0.5f * ((current - startAngle) / 180f);
				}
				else
				{
					shade = 1.3333334f - 0.5f * ((current - startAngle) / 180f);
				}
				// A shade of exactly 1 is lowered by 1/90, so no facet is passed a shade of 1.
				if (shade == 1f)
				{
					shade -= 0.011111111f;
				}
				using (System.Drawing.Brush brush = BrushFactory.CreateBrush(fill, PathConverter.GetBounds(facet), shade))
				{
					context.FillPath(brush, facet);
				}
				current += step;
			}
		}
		using (System.Drawing.Pen pen = LineDrawer.CreatePen(point.GetBorderColor()))
		{
			// The loop reads keys 0 to 360, which gives 361 points per array. AddCurve then fits a
			// spline through them in key order.
			System.Drawing.PointF[] bottomCurve = new System.Drawing.PointF[bottomPoints.Count];
			System.Drawing.PointF[] topCurve = new System.Drawing.PointF[topPoints.Count];
			for (int angle = 0; angle <= 360; angle++)
			{
				bottomCurve[angle] = (System.Drawing.PointF)bottomPoints[angle];
				topCurve[angle] = (System.Drawing.PointF)topPoints[angle];
			}
			System.Drawing.Drawing2D.GraphicsPath bottomPath = new System.Drawing.Drawing2D.GraphicsPath();
			bottomPath.AddCurve(bottomCurve);
			System.Drawing.Drawing2D.GraphicsPath topPath = new System.Drawing.Drawing2D.GraphicsPath();
			topPath.AddCurve(topCurve);
			// Shape kind 0 draws straight lines between the extreme points instead of curved caps.
			if (chart.GetShapeKind() == 0)
			{
				context.DrawLine(pen, bottomMin.X, bottomMin.Y, bottomMax.X, bottomMax.Y);
				context.DrawLine(pen, topMin.X, topMin.Y, topMax.X, topMax.Y);
			}
			else if (height > 0f)
			{
				// A rising solid fills and outlines the top ellipse with shade 0.7 and draws the
				// bottom outline between its extreme keys. A falling solid does the reverse with
				// shade 0, though its brush is still sized from topPath. Zero height fills only
				// the bottom.
				using (System.Drawing.Brush brush = BrushFactory.CreateBrush(fill, PathConverter.GetBounds(topPath), 0.7f))
				{
					context.FillPath(brush, topPath);
				}
				context.DrawPath(pen, topPath);
				MarkerFactory.DrawOutline(context, bottomMaxKey, bottomMinKey, bottomPoints, pen);
			}
			else if (height < 0f)
			{
				using (System.Drawing.Brush brush = BrushFactory.CreateBrush(fill, PathConverter.GetBounds(topPath), 0f))
				{
					context.FillPath(brush, bottomPath);
				}
				context.DrawPath(pen, bottomPath);
				MarkerFactory.DrawOutline(context, topMaxKey, topMinKey, topPoints, pen);
			}
			else
			{
				using (System.Drawing.Brush brush = BrushFactory.CreateBrush(fill, PathConverter.GetBounds(topPath), 0.7f))
				{
					context.FillPath(brush, bottomPath);
				}
				context.DrawPath(pen, bottomPath);
			}
			// The two side edges join matching extreme points of the two ellipses.
			if (height != 0f)
			{
				context.DrawLine(pen, bottomMin.X, bottomMin.Y, topMin.X, topMin.Y);
				context.DrawLine(pen, bottomMax.X, bottomMax.Y, topMax.X, topMax.Y);
			}
		}
	}

	/// <summary>
	/// Finds the points with the smallest and largest Y, and their keys. Both results start at
	/// PointF.Empty, which is (0,0), and while a result equals Empty the next point replaces it, so
	/// the first point seeds the search. On an empty table all outputs stay Empty and 0. Ties go to
	/// whichever key the Hashtable enumeration reaches first.
	/// </summary>
	private static void FindBounds(System.Collections.Hashtable points, out System.Drawing.PointF maxPoint, out System.Drawing.PointF minPoint, out int maxKey, out int minKey)
	{
		maxPoint = System.Drawing.PointF.Empty;
		minPoint = System.Drawing.PointF.Empty;
		maxKey = 0;
		minKey = 0;
		foreach (object key in points.Keys)
		{
			System.Drawing.PointF pointF = (System.Drawing.PointF)points[key];
			if (pointF.Y < minPoint.Y)
			{
				minPoint = pointF;
				minKey = (int)key;
			}
			else if (minPoint == System.Drawing.PointF.Empty)
			{
				minPoint = pointF;
				minKey = (int)key;
			}
			if (pointF.Y > maxPoint.Y)
			{
				maxPoint = pointF;
				maxKey = (int)key;
			}
			else if (maxPoint == System.Drawing.PointF.Empty)
			{
				maxPoint = pointF;
				maxKey = (int)key;
			}
		}
	}
}
