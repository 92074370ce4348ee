/*
 * Draws a solid bounded by two closed outlines, a front one and a back one, each sampled at every
 * whole degree. GrowBranches fills two Hashtables keyed by degree with points from GetLabelCorner,
 * adds depth to each back point's Y, and passes both tables to DrawOutline. DrawOutline finds each
 * outline's leftmost and rightmost points with FindBounds, shades the side between the outlines as
 * strips, fills and outlines one outline, traces part of the other with DrawArcCurve, and joins
 * the extremes with two edges. GetBranchEndpoint gives the point for one angle by the same rule
 * used to fill the tables.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
	private static void GrowBranches(RenderContext context, DataPoint2 point, ChartArea area, float left, float width, float radius, float anchor, float depth, float backScale, float frontScale)
	{
		float baseline = area.akbf().afth();
		Hashtable front = new Hashtable();
		Hashtable back = new Hashtable();
		float center = left + width / 2f;
		// Each angle fills two keys, angle and 360 - angle, so keys 0 through 360 all get a point
		// (361 entries). Key 180 is produced twice, and the ContainsKey checks keep the first one,
		// which is the 360 - angle entry using variant 1 or 0.
		for (int angle = 0; angle <= 180; angle++)
		{
			double radians = angle * Math.PI / 180.0;
			float sine = (float)(radius * Math.Sin(radians));
			float x = (float)(center + width * frontScale / 2f * Math.Cos(radians));
			float offset;
			// Offset is twice the distance of x from baseline. Keys above 180 take variant 1 or 0
			// and keys up to 180 take 2 or 3, the same split GetBranchEndpoint uses.
			if (x > baseline)
			{
				offset = 2f * (x - baseline);
				if (!front.ContainsKey(360 - angle))
				{
					front.Add(360 - angle, GetLabelCorner(area, anchor, offset, sine * frontScale, 1));
				}
				if (!front.ContainsKey(angle))
				{
					front.Add(angle, GetLabelCorner(area, anchor, offset, sine * frontScale, 2));
				}
			}
			else
			{
				offset = 2f * (baseline - x);
				if (!front.ContainsKey(360 - angle))
				{
					front.Add(360 - angle, GetLabelCorner(area, anchor, offset, sine * frontScale, 0));
				}
				if (!front.ContainsKey(angle))
				{
					front.Add(angle, GetLabelCorner(area, anchor, offset, sine * frontScale, 3));
				}
			}
			// The back outline repeats the front computation with backScale, and every one of its
			// points is shifted by depth in Y.
			x = (float)(center + width * backScale / 2f * Math.Cos(radians));
			if (x > baseline)
			{
				offset = 2f * (x - baseline);
				if (!back.ContainsKey(360 - angle))
				{
					PointF pointF = GetLabelCorner(area, anchor, offset, sine * backScale, 1);
					pointF.Y += depth;
					back.Add(360 - angle, pointF);
				}
				if (!back.ContainsKey(angle))
				{
					PointF pointF2 = GetLabelCorner(area, anchor, offset, sine * backScale, 2);
					pointF2.Y += depth;
					back.Add(angle, pointF2);
				}
			}
			else
			{
				offset = 2f * (baseline - x);
				if (!back.ContainsKey(360 - angle))
				{
					PointF pointF3 = GetLabelCorner(area, anchor, offset, sine * backScale, 0);
					pointF3.Y += depth;
					back.Add(360 - angle, pointF3);
				}
				if (!back.ContainsKey(angle))
				{
					PointF pointF4 = GetLabelCorner(area, anchor, offset, sine * backScale, 3);
					pointF4.Y += depth;
					back.Add(angle, pointF4);
				}
			}
		}
		DrawOutline(context, point, front, back, depth);
	}

	/// <summary>
	/// The radius argument is scaled by the sine of the angle, as in GrowBranches. Angles from
	/// 180 to 360 use the upper corner variants (1 or 0), and all other
	/// angles use the lower ones (2 or 3).
	/// </summary>
	private static PointF GetBranchEndpoint(RenderContext context, DataPoint2 point, ChartArea area, float left, float width, float radius, float anchor, float depth, float backScale, float scale, double angle)
	{
		float baseline = area.akbf().afth();
		float center = left + width / 2f;
		double radians = angle * Math.PI / 180.0;
		radius = (float)(radius * Math.Sin(radians));
		float x = (float)(center + width * scale / 2f * Math.Cos(radians));
		float offset;
		if (x > baseline)
		{
			offset = 2f * (x - baseline);
			// Angle 180 counts as upper here, matching the key 180 entry that GrowBranches keeps.
			if (angle >= 180.0 && angle <= 360.0)
			{
				return GetLabelCorner(area, anchor, offset, radius * scale, 1);
			}
			return GetLabelCorner(area, anchor, offset, radius * scale, 2);
		}
		offset = 2f * (baseline - x);
		if (angle >= 180.0 && angle <= 360.0)
		{
			return GetLabelCorner(area, anchor, offset, radius * scale, 0);
		}
		return GetLabelCorner(area, anchor, offset, radius * scale, 3);
	}

	private static void DrawOutline(RenderContext context, DataPoint2 point, Hashtable front, Hashtable back, float depth)
	{
		point.aqkh().hgz();
		ChartArea area = point.aqki();
		CellBackground background = point.aqkj();
		int rotation = area.__nc2356069e9d1e79ca9243781();
		PointF frontRight;
		PointF frontLeft;
		int frontRightKey;
		int frontLeftKey;
		FindBounds(front, out frontRight, out frontLeft, out frontRightKey, out frontLeftKey);
		PointF backRight;
		PointF backLeft;
		int backRightKey;
		int backLeftKey;
		FindBounds(back, out backRight, out backLeft, out backRightKey, out backLeftKey);
		// Side strips exist only when the outlines are apart. With zero depth, only the outline
		// drawing below runs.
		if (depth != 0f)
		{
			int start = 180;
			int full = 360;
			float shade = 0.5f;
			float step = 7.5f;
			// The sweep covers 180 degrees, from 180 + rotation to 360 + rotation, and table keys
			// wrap modulo 360. Because start is subtracted, relative begins at rotation rather
			// than 0.
			float position = start + rotation;
			while (position <= full + rotation)
			{
				int key = (int)(position % 360f);
				PointF frontStart = (PointF)front[key];
				PointF backStart = (PointF)back[key];
				// The first strip starts at the leftmost points from FindBounds instead of the
				// table entries at its key.
				if (position == start + rotation)
				{
					frontStart = frontLeft;
					backStart = backLeft;
				}
				float span = step;
				float relative = position - start;
				// Strips double to 15 degrees at relative multiples of 90 and at the one 45 + 90k
				// position where the current rotation band's shade peaks.
				if ((relative == 45f && rotation <= 30) || (relative == 135f && rotation > 30) || relative == 90f || relative == 180f || (relative == 225f && rotation > 120) || relative == 270f || (relative == 315f && rotation > 210) || relative == 360f || (relative == 405f && rotation > 300) || relative == 450f)
				{
					span = 2f * step;
				}
				// The first span is shortened so that later positions fall on multiples of 7.5.
				// For example, rotation 10 gives 7.5 - 2.5 = 5, which moves position from 190 to
				// 195.
				if (position == start + rotation)
				{
					span = step - rotation % step;
				}
				int endKey;
				// The last strip is clamped to 360 + rotation and ends at the rightmost points
				// rather than at a table entry.
				if (position + span > full + rotation)
				{
					endKey = (full + rotation) % 360;
				}
				else
				{
					endKey = (int)((position + span) % 360f);
				}
				PointF frontEnd = (PointF)front[endKey];
				PointF backEnd = (PointF)back[endKey];
				if (position + span >= full + rotation)
				{
					frontEnd = frontRight;
					backEnd = backRight;
				}
				GraphicsPath face = new GraphicsPath();
				face.AddLine(frontStart, frontEnd);
				face.AddLine(frontEnd, backEnd);
				face.AddLine(backEnd, backStart);
				face.AddLine(backStart, frontStart);
				// In each band, shade rises linearly to 1.0 at the peak relative angle (45, 135,
				// 225, 315 or 405) and then falls. For rotation 0, relative 0 gives 0.75, 45 gives
				// 1.0, and 180 gives 0.625. Rotations outside 0..360 keep the previous strip's
				// shade, which starts at 0.5.
				if (rotation >= 0)
				{
					if (rotation <= 30)
					{
						if (relative < 45f)
						{
							shade = 0.75f + 0.5f * (relative / 90f);
						}
						else
						{
							shade = 1.125f - 0.5f * (relative / 180f);
						}
					}
					else if (rotation <= 120)
					{
						if (relative < 135f)
						{
							shade = 0.625f + 0.5f * (relative / 180f);
						}
						else
						{
							shade = 1.375f - 0.5f * (relative / 180f);
						}
					}
					else if (rotation <= 210)
					{
						if (relative < 225f)
						{
							shade = 0.625f + 0.5f * ((relative - 90f) / 180f);
						}
						else
						{
							shade = 1.375f - 0.5f * ((relative - 90f) / 180f);
						}
					}
					else if (rotation <= 300)
					{
						if (relative < 315f)
						{
							shade = 0.625f + 0.5f * ((relative - 180f) / 180f);
						}
						else
						{
							shade = 1.375f - 0.5f * ((relative - 180f) / 180f);
						}
					}
					else if (rotation <= 360)
					{
						if (relative < 405f)
						{
							shade = 0.625f + 0.5f * ((relative - 270f) / 180f);
						}
						else
						{
							shade = 1.375f - 0.5f * ((relative - 270f) / 180f);
						}
					}
				}
				// An exact 1 is lowered by 1/90, so the peak strip is passed about 0.9889.
				if (shade == 1f)
				{
					shade -= 0.011111111f;
				}
				background.__n5feceb66ffc86f38d952786c(face, shade);
				// Together these two steps advance position by span.
				position += span - step;
				position += step;
			}
		}
		GraphicsPath frontPath = new GraphicsPath();
		GraphicsPath backPath = new GraphicsPath();
		// Both arrays are sized from front.Count and filled for keys 0..360, so both tables need
		// all 361 keys, which GrowBranches supplies. A missing key would unbox null here and
		// throw.
		PointF[] frontCurve = new PointF[front.Count];
		PointF[] backCurve = new PointF[front.Count];
		for (int index = 0; index <= 360; index++)
		{
			frontCurve[index] = (PointF)front[index];
			backCurve[index] = (PointF)back[index];
		}
		frontPath.AddCurve(frontCurve);
		backPath.AddCurve(backCurve);
		// The sign of this area value picks the style. When it is positive, depth's sign picks one
		// outline to fill at 0.7 and outline fully, and the other outline gets only the arc from
		// its leftmost key to its rightmost key.
		if (area.__n59e19706d51d39f66711c265() > 0)
		{
			if (depth < 0f)
			{
				background.__n5feceb66ffc86f38d952786c(backPath, 0.7f);
				point.aqkk().afxf(backPath);
				DrawArcCurve(context, point, frontRightKey, frontLeftKey, front);
			}
			else if (depth > 0f)
			{
				background.__n5feceb66ffc86f38d952786c(frontPath, 0.7f);
				point.aqkk().afxf(frontPath);
				DrawArcCurve(context, point, backRightKey, backLeftKey, back);
			}
			else
			{
				background.__n5feceb66ffc86f38d952786c(frontPath, 0.7f);
				point.aqkk().afxf(frontPath);
			}
		}
		else if (area.__n59e19706d51d39f66711c265() >= 0)
		{
			// When the value is zero, each outline becomes one straight line between its leftmost
			// and rightmost points.
			GraphicsPath flat = new GraphicsPath();
			flat.AddLine(frontLeft.X, frontLeft.Y, frontRight.X, frontRight.Y);
			flat.AddLine(backLeft.X, backLeft.Y, backRight.X, backRight.Y);
			point.aqkk().afxf(flat);
		}
		else if (depth < 0f)
		{
			// When the value is negative, the fill is 1/3 and the roles of the two outlines are
			// swapped compared with the positive case.
			background.__n5feceb66ffc86f38d952786c(frontPath, 0.33333334f);
			point.aqkk().afxf(frontPath);
			DrawArcCurve(context, point, backRightKey, backLeftKey, back);
		}
		else if (depth > 0f)
		{
			background.__n5feceb66ffc86f38d952786c(backPath, 0.33333334f);
			point.aqkk().afxf(backPath);
			DrawArcCurve(context, point, frontRightKey, frontLeftKey, front);
		}
		else
		{
			background.__n5feceb66ffc86f38d952786c(frontPath, 0.33333334f);
			point.aqkk().afxf(frontPath);
		}
		if (depth != 0f)
		{
			// Separate figures keep the two connecting edges from being joined into one line.
			GraphicsPath edges = new GraphicsPath();
			edges.StartFigure();
			edges.AddLine(frontLeft.X, frontLeft.Y, backLeft.X, backLeft.Y);
			edges.StartFigure();
			edges.AddLine(frontRight.X, frontRight.Y, backRight.X, backRight.Y);
			point.aqkk().afxf(edges);
		}
	}

	private static void FindBounds(Hashtable points, out PointF rightmost, out PointF leftmost, out int rightmostKey, out int leftmostKey)
	{
		// PointF.Empty marks "not found yet", so a real point at (0,0) is replaced by the next
		// point seen. An empty table yields Empty points and keys 0. On ties, the first point
		// enumerated wins, and Hashtable order is not key order.
		rightmost = PointF.Empty;
		leftmost = PointF.Empty;
		rightmostKey = 0;
		leftmostKey = 0;
		IDictionaryEnumerator enumerator = points.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PointF pointF = (PointF)enumerator.Value;
			if (rightmost == PointF.Empty || pointF.X > rightmost.X)
			{
				rightmost = pointF;
				rightmostKey = (int)enumerator.Key;
			}
			if (leftmost == PointF.Empty || pointF.X < leftmost.X)
			{
				leftmost = pointF;
				leftmostKey = (int)enumerator.Key;
			}
		}
	}

	internal static void DrawArcCurve(RenderContext context, DataPoint2 point, int endKey, int startKey, Hashtable points)
	{
		// Wrapping lets an arc cross key 0. For start 350 and end 10, the end becomes 370 and keys
		// 350..359 then 0..10 are used.
		if (startKey > endKey)
		{
			endKey += 360;
		}
		// This holds end - start + 1 points, one per degree including both ends, which is 21 in
		// the example above.
		PointF[] array = new PointF[Math.Abs(endKey - startKey + 1)];
		int index = 0;
		for (int key = startKey; key <= endKey; key++)
		{
			array[index] = (PointF)points[key % 360];
			index++;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddCurve(array);
		point.aqkk().afxf(graphicsPath);
	}
}
