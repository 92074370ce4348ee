/*
 * Draws one data point's shape as GDI+ paths, using two cross-sections: the start one at
 * startValue scaled by startScale and the end one at startValue + delta scaled by endScale. Each
 * value becomes an angle from the model's center value (twice the distance on either side), and
 * ArcPointCalculator.amry turns it into points. DrawCubeFaces builds eight corners and fills
 * quadrilateral faces. DrawRingSegments samples each cross-section at every whole degree, outlines
 * the band between them in slices and closes it with a curve. In both, the sign of delta picks the
 * side face or cap, and a zero delta drops the connecting faces.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartRenderer
{
	/// <summary>
	/// Corners 0, 3 and their raised copies 4, 7 come from the start cross-section, and corners 1,
	/// 2, 5, 6 from the end one; raised corners sit height pixels above their base corners.
	/// </summary>
	private static void DrawCubeFaces(ShapeContext context, DataPoint point, ChartModel model,
		float centerY, float depth, float radius, float startValue, float delta, float endScale,
		float startScale)
	{
		IOutlinePen pen = point.aoxe();
		FillBrush brush = point.aoxf();
		PointF[] corners = new PointF[8];
		float angle, center = model.aiou().aehi(), value = startValue;
		int offset = 3;
		// The section is centered vertically in the full depth, e.g. depth 100 and startScale 0.5
		// give y = centerY - 25 and height 50.
		float scaledRadius = radius * startScale, height = depth * startScale, y = centerY - depth *
			(1f - startScale) / 2f;
		for (int side = 0; side < 2; side++)
		{
			// Values at or below center use amry modes 0 and 3, values above it use modes 1 and 2,
			// so the angle passed is never negative.
			if (value <= center)
			{
				angle = 2f * (center - value);
				corners[side] = ArcPointCalculator.amry(model, y, angle, scaledRadius, 0);
				corners[side + 4].X = corners[side].X;
				corners[side + 4].Y = corners[side].Y - height;
				corners[side + offset] = ArcPointCalculator.amry(model, y, angle, scaledRadius, 3);
				corners[side + offset + 4].X = corners[side + offset].X;
				corners[side + offset + 4].Y = corners[side + offset].Y - height;
			}
			else
			{
				angle = 2f * (value - center);
				corners[side] = ArcPointCalculator.amry(model, y, angle, scaledRadius, 1);
				corners[side + 4].X = corners[side].X;
				corners[side + 4].Y = corners[side].Y - height;
				corners[side + offset] = ArcPointCalculator.amry(model, y, angle, scaledRadius, 2);
				corners[side + offset + 4].X = corners[side + offset].X;
				corners[side + offset + 4].Y = corners[side + offset].Y - height;
			}
			// From here on the end cross-section is used: the offset moves from 3 to 1 so side 1
			// fills corners 1, 2, 5, 6.
			offset = 1;
			value += delta;
			y = centerY - depth * (1f - endScale) / 2f;
			scaledRadius = radius * endScale;
			height = depth * endScale;
		}
		// The face between the two sections (0,1,5,4) and the raised face (4,5,6,7) exist only
		// when the sections differ in value.
		if (delta != 0f)
		{
			GraphicsPath path1 = new GraphicsPath();
			path1.AddPolygon(new PointF[4] {
				corners[0], corners[1], corners[5], corners[4] });
			pen.__n5feceb66ffc86f38d952786c(path1);
			GraphicsPath path2 = new
				GraphicsPath();
			path2.AddPolygon(new PointF[4] {
				corners[4], corners[5], corners[6], corners[7] });
			pen.__n5feceb66ffc86f38d952786c(
				path2, 0.6666667f);
			brush.aelg(path1);
			brush.aelg(path2);
		}
		// Only one end face is drawn. A positive delta draws the end section's face at 0.5, a
		// negative one the start face at 0, and zero the start face at 0.5.
		if (delta > 0f)
		{
			GraphicsPath path = new
				GraphicsPath();
			path.AddPolygon(new PointF[4] {
				corners[1], corners[2], corners[6], corners[5] });
			pen.__n5feceb66ffc86f38d952786c(path,
				0.5f);
			brush.aelg(path);
		}
		else if (delta < 0f)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(new PointF[4] {
				corners[0], corners[3], corners[7], corners[4] });
			pen.__n5feceb66ffc86f38d952786c(path, 0f);
			brush.aelg(path);
		}
		else
		{
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(new PointF[4] {
				corners[0], corners[3], corners[7], corners[4] });
			pen.__n5feceb66ffc86f38d952786c(path, 0.5f);
			brush.aelg(path);
		}
	}

	/// <summary>
	/// The sampled points are stored by key 0..360. Keys 0..180 come from topY and 180..360 from
	/// bottomY, each four keys per step l mirrored around 0/180/360.
	/// </summary>
	private static void DrawRingSegments(ShapeContext context,
		DataPoint point, ChartModel model, float centerY, float depth, float radius,
		float startValue, float delta, float endScale, float startScale)
	{
		IOutlinePen pen = point.aoxe();
		float startAt = startValue,
			center = model.aiou().aehi();
		Hashtable startPoints = new Hashtable(),
			endPoints = new Hashtable();
		float middleY = centerY - depth / 2f;
		float angle, startRadius, endRadius, topY, bottomY, endAt;
		double radians;
		// Each l gives four keys (l, 180-l, 180+l, 360-l), so l from 0 to 90 covers every key
		// 0..360 exactly once after duplicates. That makes 361 entries, which the curve arrays
		// below rely on.
		for (int l = 0; l <= 90; l++)
		{
			radians = l * Math.PI / 180d;
			startRadius = (float)(radius * startScale *
				Math.Cos(radians));
			topY = (float)(middleY - depth * startScale / 2f *
				Math.Sin(radians));
			bottomY = (float)(middleY + depth * startScale / 2f *
				Math.Sin(radians));
			if (startAt <= center)
			{
				angle = 2f * (center - startAt);
				// Hashtable.Add throws on an existing key; keys repeat at l = 0 (180, and 0/360
				// differ) and l = 90 (90, 270), and the first point added for a key is kept.
				if (!startPoints.ContainsKey(180 - l))
					startPoints.Add(180 - l, ArcPointCalculator.amry(model, topY, angle, startRadius, 0));
				if (!startPoints.ContainsKey(180 + l))
					startPoints.Add(180 + l, ArcPointCalculator.amry(model, bottomY, angle, startRadius, 0));
				if (!startPoints.ContainsKey(l))
					startPoints.Add(l, ArcPointCalculator.amry(model, topY, angle, startRadius, 3));
				if (!startPoints.ContainsKey(360 - l))
					startPoints.Add(360 - l, ArcPointCalculator.amry(model, bottomY, angle, startRadius, 3));
			}
			else
			{
				angle = 2f * (startAt - center);
				if (!startPoints.ContainsKey(180 - l))
					startPoints.Add(180 - l, ArcPointCalculator.amry(model, topY, angle, startRadius, 1));
				if (!startPoints.ContainsKey(180 + l))
					startPoints.Add(180 + l, ArcPointCalculator.amry(model, bottomY, angle, startRadius, 1));
				if (!startPoints.ContainsKey(l))
					startPoints.Add(l, ArcPointCalculator.amry(model, topY, angle, startRadius, 2));
				if (!startPoints.ContainsKey(360 - l))
					startPoints.Add(360 - l, ArcPointCalculator.amry(model, bottomY, angle, startRadius, 2));
			}
			// The end cross-section repeats the same sampling at startAt + delta with endScale.
			endAt = startAt + delta;
			endRadius = (float)(radius * endScale * Math.Cos(radians));
			topY = (float)(middleY - depth * endScale / 2f * Math.Sin(radians));
			bottomY = (float)(middleY + depth * endScale / 2f * Math.Sin(radians));
			if (endAt <= center)
			{
				angle = 2f * (center - endAt);
				if (!endPoints.ContainsKey(180 - l))
					endPoints.Add(180 - l, ArcPointCalculator.amry(model, topY, angle, endRadius, 0));
				if (!endPoints.ContainsKey(180 + l))
					endPoints.Add(180 + l, ArcPointCalculator.amry(model, bottomY, angle, endRadius, 0));
				if (!endPoints.ContainsKey(l))
					endPoints.Add(l, ArcPointCalculator.amry(model, topY, angle, endRadius, 3));
				if (!endPoints.ContainsKey(360 - l))
					endPoints.Add(360 - l, ArcPointCalculator.amry(model, bottomY, angle, endRadius, 3));
			}
			else
			{
				angle = 2f * (endAt - center);
				if (!endPoints.ContainsKey(180 - l))
					endPoints.Add(180 - l, ArcPointCalculator.amry(model, topY, angle, endRadius, 1));
				if (!endPoints.ContainsKey(180 + l))
					endPoints.Add(180 + l, ArcPointCalculator.amry(model, bottomY, angle, endRadius, 1));
				if (!endPoints.ContainsKey(l))
					endPoints.Add(l, ArcPointCalculator.amry(model, topY, angle, endRadius, 2));
				if (!endPoints.ContainsKey(360 - l))
					endPoints.Add(360 - l, ArcPointCalculator.amry(model, bottomY, angle, endRadius, 2));
			}
		}

		PointF startBottom, startTop, endBottom, endTop;
		int startBottomKey, startTopKey, endBottomKey, endTopKey;
		// The point with the larger Y becomes the bottom and the smaller Y the top, for both
		// sections.
		GetExtremePoints(startPoints, out startBottom, out startTop, out startBottomKey,
			out startTopKey);
		GetExtremePoints(endPoints, out endBottom, out endTop, out endBottomKey,
			out endTopKey);
		if (delta != 0f)
		{
			int firstAngle = 90, lastAngle = 270;
			int sliceAngle = model.__n5f9c4ab08cac7457e9111a30();
			float baseStep = 7.5f, step, shade;
			// Slices run from 90 - sliceAngle to 270 - sliceAngle. Example: sliceAngle 20 starts
			// at 70 with a first step of 20 % 7.5 = 5, so current reaches 75. From there it stays
			// on multiples of 7.5 from 90, which lets the exact 30/75/120 checks match.
			float current = firstAngle - sliceAngle;
			while (current <= lastAngle - sliceAngle)
			{
				// Adding 360 before the second modulo maps negative angles into 0..359; fractional
				// angles such as 57.5 truncate to key 57.
				int startKey = ((int)(current % 360f) + 360) % 360;
				PointF outerStart = (PointF)startPoints[startKey];
				PointF innerStart = (PointF)endPoints[startKey];
				// The first slice starts at the extreme top points rather than a sampled key.
				if (current == firstAngle - sliceAngle)
				{
					outerStart = startTop;
					innerStart = endTop;
				}
				step = baseStep;
				// At offsets 30 (small slice angles), 75 and 120 (larger ones) the step doubles to
				// 15, merging two slices.
				if ((current - firstAngle == 30f && sliceAngle <= 30)
					|| current - firstAngle == 75f
					|| (current - firstAngle == 120f && sliceAngle > 30))
				{
					step = 2f * baseStep;
				}
				if (current == firstAngle - sliceAngle && sliceAngle % baseStep != 0f)
				{
					step = sliceAngle % baseStep;
				}
				int endKey;
				// The end key is clamped so the last slice never runs past 270 - sliceAngle; a
				// slice reaching that limit ends at the bottom points.
				if (current + step > lastAngle - sliceAngle)
				{
					endKey = ((lastAngle - sliceAngle) % 360 + 360) % 360;
				}
				else
				{
					endKey = ((int)((current + step) % 360f) + 360) % 360;
				}
				PointF outerEnd = (PointF)startPoints[endKey];
				PointF innerEnd = (PointF)endPoints[endKey];
				if (current + step >= lastAngle - sliceAngle)
				{
					outerEnd = startBottom;
					innerEnd = endBottom;
				}
				GraphicsPath segment = new GraphicsPath();
				segment.AddLine(outerStart, outerEnd);
				segment.AddLine(outerEnd, innerEnd);
				segment.AddLine(innerEnd, innerStart);
				segment.AddLine(innerStart, outerStart);
				// The factor rises by 1/360 per degree up to offset 120 (or 30 for sliceAngle
				// 0..30), where it reaches 1, then falls. Example: sliceAngle 40, first slice
				// offset -40 gives 0.6667 - 0.1111 = 0.5556.
				if (sliceAngle < 0 || sliceAngle > 30)
				{
					if (current - firstAngle <= 120f)
					{
						shade = 0.6666667f + 0.5f * ((current - firstAngle) / 180f);
					}
					else
					{
						shade = 1.3333334f - 0.5f * ((current - firstAngle) / 180f);
					}
				}
				else
				{
					if (current - firstAngle <= 30f)
					{
						shade = 0.9166667f + 0.5f * ((current - firstAngle) / 180f);
					}
					else
					{
						shade = 1.0833334f - 0.5f * ((current - firstAngle) / 180f);
					}
				}
				// A result of exactly 1f is lowered by 0.011111111 before it reaches the pen.
				if (shade == 1f)
				{
					shade -= 0.011111111f;
				}
				pen.__n5feceb66ffc86f38d952786c(segment, shade);
				// The two additions net to current += step.
				current += step - baseStep;
				current += baseStep;
			}
		}

		FillBrush brush = point.aoxf();
		// Both tables hold 361 entries, keys 0..360, so indexing by key fills each array in angle
		// order for AddCurve.
		PointF[] startCurve = new PointF[startPoints.Count],
			endCurve = new PointF[endPoints.Count];
		for (int key = 0; key <= 360; key++)
		{
			startCurve[key] = (PointF)startPoints[key];
			endCurve[key] = (PointF)endPoints[key];
		}
		GraphicsPath startPath = new GraphicsPath();
		startPath.AddCurve(startCurve);
		GraphicsPath endPath = new GraphicsPath();
		endPath.AddCurve(endCurve);
		// When the model's value is 0, only straight lines between the top and bottom points are
		// drawn for each section, with no curved cap. Otherwise, delta's sign picks which
		// section's curve is filled and which table goes to amry.
		if (model.__n785f3ec7eb32f30b90cd0fcf() == 0)
		{
			brush.aelg(startTop.X, startTop.Y, startBottom.X, startBottom.Y);
			brush.aelg(endTop.X, endTop.Y, endBottom.X, endBottom.Y);
		}
		else if (delta > 0f)
		{
			pen.__n5feceb66ffc86f38d952786c(endPath, 0.7f);
			brush.aelg(endPath);
			ArcPointCalculator.amry(context, point, startBottomKey, startTopKey, startPoints);
		}
		else if (delta < 0f)
		{
			pen.__n5feceb66ffc86f38d952786c(startPath, 0f);
			brush.aelg(startPath);
			ArcPointCalculator.amry(context, point, endBottomKey, endTopKey, endPoints);
		}
		else
		{
			pen.__n5feceb66ffc86f38d952786c(startPath, 0.7f);
			brush.aelg(startPath);
		}
		// The top points and the bottom points of the two sections are joined, closing the band's
		// outline.
		if (delta != 0f)
		{
			brush.aelg(startTop.X, startTop.Y, endTop.X, endTop.Y);
			brush.aelg(startBottom.X, startBottom.Y, endBottom.X, endBottom.Y);
		}
	}

	/// <summary>
	/// Scans every entry for the largest and smallest Y and returns those points with their keys.
	/// On an empty table both are PointF.Empty with key 0. Ties keep the first entry met in
	/// Hashtable enumeration order.
	/// </summary>
	private static void GetExtremePoints(
		Hashtable table, out PointF maxYPoint, out PointF minYPoint,
		out int maxYKey, out int minYKey)
	{
		maxYPoint = PointF.Empty;
		minYPoint = PointF.Empty;
		maxYKey = 0;
		minYKey = 0;
		IDictionaryEnumerator enumerator = table.GetEnumerator();
		PointF value;
		while (enumerator.MoveNext())
		{
			value = (PointF)enumerator.Value;
			// The first entry seeds both extremes; later entries replace them only on a strictly
			// larger or smaller Y.
			if (maxYPoint == PointF.Empty)
			{
				maxYPoint = value;
				maxYKey = (int)enumerator.Key;
			}
			if (minYPoint == PointF.Empty)
			{
				minYPoint = value;
				minYKey = (int)enumerator.Key;
			}
			if (value.Y > maxYPoint.Y)
			{
				maxYPoint = value;
				maxYKey = (int)enumerator.Key;
			}
			if (value.Y < minYPoint.Y)
			{
				minYPoint = value;
				minYKey = (int)enumerator.Key;
			}
		}
	}
}
