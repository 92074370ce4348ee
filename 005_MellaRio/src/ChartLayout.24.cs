/*
 * Samples an outer and an inner outline at every whole degree and turns them into shaded graphics
 * paths that are appended to a data point. AddRingSegment fills two tables keyed 0 to 360 from the
 * cosine and sine of each angle, and then hands them to DrawBandBetween. When depth is nonzero,
 * DrawBandBetween cuts the band between the outlines into wedges of about 7.5 degrees, starting at
 * the model's start angle, and shades each wedge by its position. It then adds the full curves, an
 * arc and the side edges, chosen by the model's direction and the sign of depth. FindAngleExtremes
 * supplies the leftmost and rightmost sampled points that anchor these paths, and DrawArcCurve
 * walks the keys between two of them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout
{
	/// <summary>
	/// Each angle a from 0 to 180 fills keys a and 360-a with the same x and y, so half a sweep
	/// covers the whole turn; for example, a=30 fills keys 30 and 330. The ContainsKey guards drop
	/// the repeat at a=180, where both keys are 180. Each table ends with 361 entries, which is
	/// what DrawBandBetween expects.
	/// </summary>
	private static void AddRingSegment(RenderContext2 context, DataPoint2 dataPoint, ChartModel model, float left, float width, float height, float baseline, float depth, float innerScale, float outerScale)
	{
		float center = model.GetPlotArea().GetCenterX();
		Hashtable outer = new Hashtable();
		Hashtable inner = new Hashtable();
		float middle = left + width / 2f;
		for (int angle = 0; angle <= 180; angle++)
		{
			double radians = angle * Math.PI / 180.0;
			float y = (float)(height * Math.Sin(radians));
			float x = (float)(middle + width * outerScale / 2f * Math.Cos(radians));
			float offset;
			// Offset is twice the horizontal distance from the plot center. The last argument
			// records the case: keys 180 to 360 get 0 (at or left of center) or 1 (right), and
			// keys 0 to 180 get 3 or 2.
			if (x <= center)
			{
				offset = 2f * (center - x);
				if (!outer.ContainsKey(360 - angle))
				{
					outer.Add(360 - angle, GetRingPoint(model, baseline, offset, y * outerScale, 0));
				}
				if (!outer.ContainsKey(angle))
				{
					outer.Add(angle, GetRingPoint(model, baseline, offset, y * outerScale, 3));
				}
			}
			else
			{
				offset = 2f * (x - center);
				if (!outer.ContainsKey(360 - angle))
				{
					outer.Add(360 - angle, GetRingPoint(model, baseline, offset, y * outerScale, 1));
				}
				if (!outer.ContainsKey(angle))
				{
					outer.Add(angle, GetRingPoint(model, baseline, offset, y * outerScale, 2));
				}
			}
			// The inner outline repeats the same case choice with innerScale, and each of its
			// points then has depth added to Y.
			x = (float)(middle + width * innerScale / 2f * Math.Cos(radians));
			if (x <= center)
			{
				offset = 2f * (center - x);
				if (!inner.ContainsKey(360 - angle))
				{
					PointF value = GetRingPoint(model, baseline, offset, y * innerScale, 0);
					value.Y += depth;
					inner.Add(360 - angle, value);
				}
				if (!inner.ContainsKey(angle))
				{
					PointF value2 = GetRingPoint(model, baseline, offset, y * innerScale, 3);
					value2.Y += depth;
					inner.Add(angle, value2);
				}
			}
			else
			{
				offset = 2f * (x - center);
				if (!inner.ContainsKey(360 - angle))
				{
					PointF value3 = GetRingPoint(model, baseline, offset, y * innerScale, 1);
					value3.Y += depth;
					inner.Add(360 - angle, value3);
				}
				if (!inner.ContainsKey(angle))
				{
					PointF value4 = GetRingPoint(model, baseline, offset, y * innerScale, 2);
					value4.Y += depth;
					inner.Add(angle, value4);
				}
			}
		}
		DrawBandBetween(context, dataPoint, outer, inner, depth);
	}

	private static PointF ComputeRimPoint(RenderContext2 context, DataPoint2 dataPoint, ChartModel model, float left, float width, float height, float baseline, float depth, float innerScale, float outerScale, double angle)
	{
		float center = model.GetPlotArea().GetCenterX();
		float middle = left + width / 2f;
		double radians = angle * Math.PI / 180.0;
		// The height parameter is scaled by the sine of the angle, as in AddRingSegment.
		height = (float)(height * Math.Sin(radians));
		float x = (float)(middle + width * outerScale / 2f * Math.Cos(radians));
		float offset;
		if (x <= center)
		{
			offset = 2f * (center - x);
			// This uses the same case codes that AddRingSegment assigns by key. The angle is not
			// normalised, so 400 falls outside 180 to 360 and gets code 3 or 2.
			if (angle >= 180.0 && angle <= 360.0)
			{
				return GetRingPoint(model, baseline, offset, height * outerScale, 0);
			}
			return GetRingPoint(model, baseline, offset, height * outerScale, 3);
		}
		offset = 2f * (x - center);
		if (angle >= 180.0 && angle <= 360.0)
		{
			return GetRingPoint(model, baseline, offset, height * outerScale, 1);
		}
		return GetRingPoint(model, baseline, offset, height * outerScale, 2);
	}

	private static void DrawBandBetween(RenderContext2 context, DataPoint2 dataPoint, Hashtable outer, Hashtable inner, float depth)
	{
		dataPoint.GetRegion().Reset();
		ChartModel model = dataPoint.GetModel();
		StrokeStyle style = dataPoint.GetStrokeStyle();
		int startAngle = model.GetStartAngle();
		PointF outerRight;
		PointF outerLeft;
		int rightKey;
		int leftKey;
		// The keys of the rightmost and leftmost points are kept so that the arc drawn later can
		// run between them.
		FindAngleExtremes(outer, out outerRight, out outerLeft, out rightKey, out leftKey);
		PointF innerRight;
		PointF innerLeft;
		int innerRightKey;
		int innerLeftKey;
		FindAngleExtremes(inner, out innerRight, out innerLeft, out innerRightKey, out innerLeftKey);
		// The side wall is drawn as wedges from 180+startAngle to 360+startAngle, and only when
		// the two outlines are offset by depth.
		if (depth != 0f)
		{
			int baseAngle = 180;
			int fullAngle = 360;
			float shade = 0.5f;
			float step = 7.5f;
			float angle = baseAngle + startAngle;
			while (angle <= fullAngle + startAngle)
			{
				// The float angle is truncated to an integer key, so a wedge at 195.5 would read
				// key 195.
				int startKey = (int)(angle % 360f);
				PointF outerStart = (PointF)outer[startKey];
				PointF innerStart = (PointF)inner[startKey];
				if (angle == baseAngle + startAngle)
				{
					outerStart = outerLeft;
					innerStart = innerLeft;
				}
				float offset = angle - baseAngle;
				float sweep = step;
				// At these offsets, some depending on the start angle band, a wedge spans two
				// steps (15 degrees).
				if ((offset == 45f && startAngle <= 30) || (offset == 135f && startAngle > 30) || offset == 90f || offset == 180f || (offset == 225f && startAngle > 120) || offset == 270f || (offset == 315f && startAngle > 210) || offset == 360f || (offset == 405f && startAngle > 300) || offset == 450f)
				{
					sweep = 2f * step;
				}
				// The first wedge realigns later wedges to multiples of 7.5. For example, with
				// startAngle 10, angle 190 gets sweep 7.5 - 2.5 = 5, so the next wedge starts at
				// 195.
				if (angle == baseAngle + startAngle)
				{
					sweep = step - startAngle % step;
				}
				int endKey;
				// A wedge that would pass the end is clamped to the final key, and its end points
				// become the right extremes.
				if (angle + sweep > fullAngle + startAngle)
				{
					endKey = (fullAngle + startAngle) % 360;
				}
				else
				{
					endKey = (int)((angle + sweep) % 360f);
				}
				PointF outerEnd = (PointF)outer[endKey];
				PointF innerEnd = (PointF)inner[endKey];
				if (angle + sweep >= fullAngle + startAngle)
				{
					outerEnd = outerRight;
					innerEnd = innerRight;
				}
				GraphicsPath segment = new GraphicsPath();
				PointF[] outerCurve = new PointF[(int)sweep + 1];
				int index = 0;
				for (int key = (int)angle; key <= (int)angle + (int)sweep; key++)
				{
					outerCurve[index++] = (PointF)outer[key % 360];
				}
				// The wedge is closed as a quadrilateral: outer start to outer end, down to the
				// inner end, back to the inner start, and up again.
				segment.AddLine(outerStart, outerEnd);
				segment.AddLine(outerEnd, innerEnd);
				PointF[] innerCurve = new PointF[(int)sweep + 1];
				index = 0;
				for (int key = (int)angle + (int)sweep; key >= (int)angle; key--)
				{
					innerCurve[index++] = (PointF)inner[key % 360];
				}
				segment.AddLine(innerEnd, innerStart);
				segment.AddLine(innerStart, outerStart);
				// Shade rises linearly to 1 at a peak offset and then falls, with the peak
				// depending on the start angle band. For startAngle 0, offset 0 gives 0.75, offset
				// 45 gives 1.0 and offset 180 gives 0.625. For a startAngle outside 0 to 360, no
				// branch matches, so shade keeps its previous value, which starts at 0.5.
				if (startAngle >= 0 && startAngle <= 30)
				{
					if (offset < 45f)
					{
						shade = 0.75f + 0.5f * (offset / 90f);
					}
					else
					{
						shade = 1.125f - 0.5f * (offset / 180f);
					}
				}
				else if (startAngle > 30 && startAngle <= 120)
				{
					if (offset < 135f)
					{
						shade = 0.625f + 0.5f * (offset / 180f);
					}
					else
					{
						shade = 1.375f - 0.5f * (offset / 180f);
					}
				}
				else if (startAngle > 120 && startAngle <= 210)
				{
					if (offset < 225f)
					{
						shade = 0.625f + 0.5f * ((offset - 90f) / 180f);
					}
					else
					{
						shade = 1.375f - 0.5f * ((offset - 90f) / 180f);
					}
				}
				else if (startAngle > 210 && startAngle <= 300)
				{
					if (offset < 315f)
					{
						shade = 0.625f + 0.5f * ((offset - 180f) / 180f);
					}
					else
					{
						shade = 1.375f - 0.5f * ((offset - 180f) / 180f);
					}
				}
				else if (startAngle > 300 && startAngle <= 360)
				{
					if (offset < 405f)
					{
						shade = 0.625f + 0.5f * ((offset - 270f) / 180f);
					}
					else
					{
						shade = 1.375f - 0.5f * ((offset - 270f) / 180f);
					}
				}
				// A shade of exactly 1 is lowered to about 0.989 before it is applied.
				if (shade == 1f)
				{
					shade -= 0.011111111f;
				}
				style.ApplyShade(segment, shade);
				// The two additions together advance angle by exactly sweep.
				angle += sweep - step;
				angle += step;
			}
		}
		GraphicsPath outerPath = new GraphicsPath();
		GraphicsPath innerPath = new GraphicsPath();
		// Both arrays are sized from outer, and the loop reads keys 0 to 360 from both tables, so
		// each table must hold exactly those keys.
		PointF[] outerPoints = new PointF[outer.Count];
		PointF[] innerPoints = new PointF[outer.Count];
		for (int key = 0; key <= 360; key++)
		{
			outerPoints[key] = (PointF)outer[key];
			innerPoints[key] = (PointF)inner[key];
		}
		outerPath.AddCurve(outerPoints);
		innerPath.AddCurve(innerPoints);
		// A positive direction shades one full outline at 0.7 and draws the arc of the other
		// outline. Which outline is shaded depends on the sign of depth.
		if (model.GetDirection() > 0)
		{
			if (depth < 0f)
			{
				style.ApplyShade(innerPath, 0.7f);
				dataPoint.GetPaths().Add(innerPath);
				DrawArcCurve(context, dataPoint, rightKey, leftKey, outer);
			}
			else if (depth > 0f)
			{
				style.ApplyShade(outerPath, 0.7f);
				dataPoint.GetPaths().Add(outerPath);
				DrawArcCurve(context, dataPoint, innerRightKey, innerLeftKey, inner);
			}
			else
			{
				style.ApplyShade(outerPath, 0.7f);
				dataPoint.GetPaths().Add(outerPath);
			}
		}
		else if (model.GetDirection() >= 0)
		{
			GraphicsPath linePath = new GraphicsPath();
			linePath.AddLine(outerLeft.X, outerLeft.Y, outerRight.X, outerRight.Y);
			linePath.AddLine(innerLeft.X, innerLeft.Y, innerRight.X, innerRight.Y);
			dataPoint.GetPaths().Add(linePath);
		}
		else if (depth < 0f)
		{
			style.ApplyShade(outerPath, 0.33333334f);
			dataPoint.GetPaths().Add(outerPath);
			DrawArcCurve(context, dataPoint, innerRightKey, innerLeftKey, inner);
		}
		else if (depth > 0f)
		{
			style.ApplyShade(innerPath, 0.33333334f);
			dataPoint.GetPaths().Add(innerPath);
			DrawArcCurve(context, dataPoint, rightKey, leftKey, outer);
		}
		else
		{
			style.ApplyShade(outerPath, 0.33333334f);
			dataPoint.GetPaths().Add(outerPath);
		}
		if (depth != 0f)
		{
			GraphicsPath edgePath = new GraphicsPath();
			// Separate figures keep the left and right side edges from being joined by a
			// connecting line.
			edgePath.StartFigure();
			edgePath.AddLine(outerLeft.X, outerLeft.Y, innerLeft.X, innerLeft.Y);
			edgePath.StartFigure();
			edgePath.AddLine(outerRight.X, outerRight.Y, innerRight.X, innerRight.Y);
			dataPoint.GetPaths().Add(edgePath);
		}
	}

	/// <summary>
	/// Scans every entry for the largest and smallest X. PointF.Empty marks "not set yet", so an
	/// empty table returns Empty points and key 0. On equal X, the first entry enumerated is kept,
	/// which depends on Hashtable order.
	/// </summary>
	private static void FindAngleExtremes(Hashtable points, out PointF maxPoint, out PointF minPoint, out int maxKey, out int minKey)
	{
		maxPoint = PointF.Empty;
		minPoint = PointF.Empty;
		maxKey = 0;
		minKey = 0;
		foreach (DictionaryEntry item in (IEnumerable)points)
		{
			PointF value = (PointF)item.Value;
			if (maxPoint == PointF.Empty || value.X > maxPoint.X)
			{
				maxPoint = value;
				maxKey = (int)item.Key;
			}
			if (minPoint == PointF.Empty || value.X < minPoint.X)
			{
				minPoint = value;
				minKey = (int)item.Key;
			}
		}
	}

	/// <summary>
	/// Copies the list into an array, in reverse order when reverse is true. An element that is not
	/// a PointF fails the unboxing cast.
	/// </summary>
	internal static PointF[] ToPointArray(ArrayList points, bool reverse)
	{
		PointF[] array = new PointF[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			if (reverse)
			{
				array[points.Count - 1 - i] = (PointF)points[i];
			}
			else
			{
				array[i] = (PointF)points[i];
			}
		}
		return array;
	}

	/// <summary>
	/// Builds a curve through consecutive keys from startAngle up to endAngle, wrapping past 360
	/// when needed. For example, start 350 and end 10 become end 370, giving 21 points read from
	/// keys 350 to 359 and then 0 to 10.
	/// </summary>
	internal static void DrawArcCurve(RenderContext2 context, DataPoint2 dataPoint, int endAngle, int startAngle, Hashtable points)
	{
		if (startAngle > endAngle)
		{
			endAngle += 360;
		}
		PointF[] array = new PointF[Math.Abs(endAngle - startAngle + 1)];
		int index = 0;
		for (int angle = startAngle; angle <= endAngle; angle++)
		{
			array[index++] = (PointF)points[angle % 360];
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddCurve(array);
		dataPoint.GetPaths().Add(graphicsPath);
	}
}
