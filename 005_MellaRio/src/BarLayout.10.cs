/*
 * Samples two ellipse outlines at every whole degree from 0 to 360, passing each sample through
 * ChartLayout2.bbjd and storing it in a table keyed by degree. The outer outline is at the given
 * level and the inner one at level plus depth. FindExtremePoints picks each outline's largest-Y
 * and smallest-Y samples, which anchor the band ends and the connecting edges. When depth is
 * non-zero, the 180 degrees from 90 to 270, shifted by the model's first angle, are filled as
 * shaded bands. Both outlines are then turned into curves and filled or stroked according to a
 * model setting and the sign of depth.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarLayout
{	
	#region Methods

	/// <summary>
	/// Scans every entry once and returns the point with the largest Y as highest and the one with
	/// the smallest Y as lowest, each with its degree key. On an empty table the outputs stay
	/// PointF.Empty and 0.
	/// </summary>
	private static void FindExtremePoints(Hashtable table, out PointF highest, out PointF lowest, out Int32 highestKey, out Int32 lowestKey)
	{
		PointF www;
		highest = PointF.Empty;
		lowest = PointF.Empty;
		highestKey = 0;
		lowestKey = 0;
		IDictionaryEnumerator id = table.GetEnumerator();
		while (id.MoveNext())
		{
			www = (PointF)id.Value;
			// PointF.Empty doubles as the nothing-chosen-yet marker, so the first entry wins both
			// tests.
			if ((highest == PointF.Empty) || (www.Y > highest.Y))
			{
				highest = www;
				highestKey = (Int32)id.Key;
			}
			if ((lowest == PointF.Empty) || (www.Y < lowest.Y))
			{
				lowest = www;
				lowestKey = (Int32)id.Key;
			}
		}
	}	
	private static void DrawSegments(RenderContext2 context, DataPoint3 dataPoint, ChartModel4 model, Single centerY, Single height, Single width, Single level, Single depth, Single innerScale, Single outerScale)
	{
		Single num2;
		Single num3;
		Single num4;
		Single num5;
		Single num6;
		Single num19;
		Double num7;
		BrushModel brushModel = dataPoint.__nd4735e3a265e16eee03f5971();
		Single num17 = level;
		// num19 is twice the gap between the level and num14, and which side of num14 the level is
		// on selects the mode numbers passed to bbjd.
		Single num14 = model.ahcy().hmu();
		Hashtable hashtable1 = new Hashtable();
		Hashtable hashtable2 = new Hashtable();
		// num15 is the shared vertical centre of both outlines, half a height above centerY.
		Single num15 = centerY - height / 2f;
		Int32 num1 = 0;

		// One quarter turn is mirrored into four keys (num1, 180-num1, 180+num1 and 360-num1), so
		// each table ends with the 361 keys 0..360.
		while (num1 <= 90)
		{
			// For example, num1 = 60 gives cos 0.5, so x is half of width*outerScale, and y lies
			// about 0.866 of half the scaled height above num15 (num3) or below it (num4).
			num7 = num1 * 3.1415926535897931 / 180d;
			num2 = (Single)(width * outerScale * Math.Cos(num7));
			num3 = (Single)(num15 - height * outerScale / 2f * Math.Sin(num7));
			num4 = (Single)(num15 + height * outerScale / 2f * Math.Sin(num7));
			if (num17 > num14)
			{
				num19 = 2f * (num17 - num14);
				// Mirrored keys coincide at the ends: at num1 = 0 two keys are 180, and at num1 =
				// 90 two are 90 and two are 270. Hashtable.Add throws on a duplicate, so the first
				// value is kept.
				if (hashtable1.ContainsKey(180 - num1) == false)
				{
					hashtable1.Add(180 - num1, ChartLayout2.bbjd(model, num3, num19, num2, 1));
				}
				if (hashtable1.ContainsKey(180 + num1) == false)
				{
					hashtable1.Add(180 + num1, ChartLayout2.bbjd(model, num4, num19, num2, 1));
				}
				if (hashtable1.ContainsKey(num1) == false)
				{
					hashtable1.Add(num1, ChartLayout2.bbjd(model, num3, num19, num2, 2));
				}
				if (hashtable1.ContainsKey(360 - num1) == false)
				{
					hashtable1.Add(360 - num1, ChartLayout2.bbjd(model, num4, num19, num2, 2));
				}
			}
			else
			{
				num19 = 2f * (num14 - num17);
				if (hashtable1.ContainsKey(180 - num1) == false)
				{
					hashtable1.Add(180 - num1, ChartLayout2.bbjd(model, num3, num19, num2, 0));
				}
				if (hashtable1.ContainsKey(180 + num1) == false)
				{
					hashtable1.Add(180 + num1, ChartLayout2.bbjd(model, num4, num19, num2, 0));
				}
				if (hashtable1.ContainsKey(num1) == false)
				{
					hashtable1.Add(num1, ChartLayout2.bbjd(model, num3, num19, num2, 3));
				}
				if (hashtable1.ContainsKey(360 - num1) == false)
				{
					hashtable1.Add(360 - num1, ChartLayout2.bbjd(model, num4, num19, num2, 3));
				}
			}

			// The inner outline uses innerScale and level plus depth, and its mode choice is made
			// separately from the outer one.
			num5 = num17 + depth;
			num6 = (Single)(width * innerScale * Math.Cos(num7));
			num3 = (Single)(num15 - height * innerScale / 2f * Math.Sin(num7));
			num4 = (Single)(num15 + height * innerScale / 2f * Math.Sin(num7));
			if (num5 > num14)
			{
				num19 = 2f * (num5 - num14);
				if (hashtable2.ContainsKey(180 - num1) == false)
				{
					hashtable2.Add(180 - num1, ChartLayout2.bbjd(model, num3, num19, num6, 1));
				}
				if (hashtable2.ContainsKey(180 + num1) == false)
				{
					hashtable2.Add(180 + num1, ChartLayout2.bbjd(model, num4, num19, num6, 1));
				}
				if (hashtable2.ContainsKey(num1) == false)
				{
					hashtable2.Add(num1, ChartLayout2.bbjd(model, num3, num19, num6, 2));
				}
				if (hashtable2.ContainsKey(360 - num1) == false)
				{
					hashtable2.Add(360 - num1, ChartLayout2.bbjd(model, num4, num19, num6, 2));
				}
			}
			else
			{
				num19 = 2f * (num14 - num5);
				if (hashtable2.ContainsKey(180 - num1) == false)
				{
					hashtable2.Add(180 - num1, ChartLayout2.bbjd(model, num3, num19, num6, 0));
				}
				if (hashtable2.ContainsKey(180 + num1) == false)
				{
					hashtable2.Add(180 + num1, ChartLayout2.bbjd(model, num4, num19, num6, 0));
				}
				if (hashtable2.ContainsKey(num1) == false)
				{
					hashtable2.Add(num1, ChartLayout2.bbjd(model, num3, num19, num6, 3));
				}
				if (hashtable2.ContainsKey(360 - num1) == false)
				{
					hashtable2.Add(360 - num1, ChartLayout2.bbjd(model, num4, num19, num6, 3));
				}
			}
			num1++;
		}
		PointF point1, point2, point3, point4;
		Int32 num21, num22, num23, num24;
		// point1 and point3 are the largest-Y samples, and point2 and point4 the smallest-Y
		// samples, of the outer and inner tables.
		FindExtremePoints(hashtable1, out point1, out point2, out num21, out num22);
		FindExtremePoints(hashtable2, out point3, out point4, out num23, out num24);

		if (depth != 0f)
		{
			Int32 startAngle = 90;
			Int32 endAngle = 270;
			Single tone = 0.5f;
			Int32 firstAngle = model.__n59e19706d51d39f66711c265();
			Single segmentAngle = 7.5f;
			// Bands run from 90 to 270 degrees, shifted by firstAngle. Keys wrap with % 360, so a
			// start that goes below zero maps to the matching key in 0..359.
			Single current = startAngle - firstAngle;
			while (current <= endAngle - firstAngle)
			{
				Int32 startKey = ((Int32)(current % 360f) + 360) % 360;
				PointF outerStart = (PointF)hashtable1[startKey];
				PointF innerStart = (PointF)hashtable2[startKey];
				// The first band starts at the smallest-Y samples rather than at its start key's
				// entries.
				if (current == startAngle - firstAngle)
				{
					outerStart = point2;
					innerStart = point4;
				}
				Single sweep = segmentAngle;
				// At these offsets from startAngle the band is doubled to 15 degrees.
				if ((current - startAngle == 30f && firstAngle <= 30) || current - startAngle == 75f || (current - startAngle == 120f && firstAngle > 30))
				{
					sweep = 2f * segmentAngle;
				}
				// This keeps later bands on the 7.5 grid. For example, firstAngle 10 starts at 80
				// with a 2.5-degree band, then continues at 82.5, 90 and 97.5.
				if (current == startAngle - firstAngle && firstAngle % segmentAngle != 0f)
				{
					sweep = firstAngle % segmentAngle;
				}
				Int32 endKey;
				// A band that would pass the end is clamped to the end key, and the last band ends
				// at the largest-Y samples.
				if (current + sweep > endAngle - firstAngle)
				{
					endKey = ((endAngle - firstAngle) % 360 + 360) % 360;
				}
				else
				{
					endKey = ((Int32)((current + sweep) % 360f) + 360) % 360;
				}
				PointF outerEnd = (PointF)hashtable1[endKey];
				PointF innerEnd = (PointF)hashtable2[endKey];
				if (current + sweep >= endAngle - firstAngle)
				{
					outerEnd = point1;
					innerEnd = point3;
				}

				GraphicsPath path = new GraphicsPath();
				PointF[] outerPoints = new PointF[(Int32)sweep + 1];
				Int32 index = 0;
				Int32 angle = (Int32)current;
				while (angle <= (Int32)current + (Int32)sweep)
				{
					outerPoints[index] = (PointF)hashtable1[(angle % 360 + 360) % 360];
					index++;
					angle++;
				}
				// Each band is a four-sided path running along the outer edge, across to the inner
				// edge, back along it, and closed.
				path.AddLine(outerStart, outerEnd);
				path.AddLine(outerEnd, innerEnd);
				PointF[] innerPoints = new PointF[(Int32)sweep + 1];
				index = 0;
				angle = (Int32)current + (Int32)sweep;
				while (angle >= (Int32)current)
				{
					innerPoints[index] = (PointF)hashtable2[(angle % 360 + 360) % 360];
					index++;
					angle--;
				}
				path.AddLine(innerEnd, innerStart);
				path.AddLine(innerStart, outerStart);

				// The tone peaks near 1 at offset 120 when firstAngle is below 0 or above 30, and
				// otherwise at offset 30. For example, with firstAngle 0 the first band gets
				// 0.9166667.
				if (firstAngle < 0 || firstAngle > 30)
				{
					if (current - startAngle <= 120f)
					{
						tone = 0.6666667f + 0.5f * ((current - startAngle) / 180f);
					}
					else
					{
						tone = 1.3333334f - 0.5f * ((current - startAngle) / 180f);
					}
				}
				else
				{
					if (current - startAngle <= 30f)
					{
						tone = 0.9166667f + 0.5f * ((current - startAngle) / 180f);
					}
					else
					{
						tone = 1.0833334f - 0.5f * ((current - startAngle) / 180f);
					}
				}
				if (tone == 1f)
				{
					tone -= 0.011111111f;
				}
				// A new brush is made and disposed for each band.
				using (Brush brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path), tone))
				{
					context.__n5feceb66ffc86f38d952786c(brush, path);
				}
				current += sweep;
			}
		}

		using (Pen pen = LineRenderer.CreatePen(dataPoint.yep()))
		{
			// Count is 361 after the quarter-turn loop, which matches indices 0..360.
			PointF[] points1 = new PointF[hashtable1.Count];
			PointF[] points2 = new PointF[hashtable2.Count];
			Int32 num8 = 0;
			while (num8 <= 360)
			{
				points1[num8] = (PointF)hashtable1[num8];
				points2[num8] = (PointF)hashtable2[num8];
				num8++;
			}
			GraphicsPath path3 = new GraphicsPath();
			path3.AddCurve(points1);
			GraphicsPath path4 = new GraphicsPath();
			path4.AddCurve(points2);
			// With this setting at 0, only straight lines from each outline's smallest-Y sample to
			// its largest-Y sample are drawn.
			if (model.__nd029fa3a95e174a19934857f() == 0)
			{
				context.__n6b86b273ff34fce19d6b804e(pen, point2.X, point2.Y, point1.X, point1.Y);
				context.__n6b86b273ff34fce19d6b804e(pen, point4.X, point4.Y, point3.X, point3.Y);
			}
			else if (depth > 0f)
			{
				// When depth is positive, the inner outline is filled at tone 0.7 and stroked,
				// then the outer table's curve is drawn between keys num21 and num22.
				using (Brush brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path4), 0.7f))
				{
					context.__n5feceb66ffc86f38d952786c(brush, path4);
				}
				context.__n5feceb66ffc86f38d952786c(pen, path4);
				ChartLayout2.DrawCurveFromTable(context, num21, num22, hashtable1, pen);
			}
			else if (depth < 0f)
			{
				// When depth is negative, the outer outline is filled with a tone-0 brush built
				// from the inner path and stroked, then the inner table's curve is drawn between
				// keys num21 and num22.
				using (Brush brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path4), 0f))
				{
					context.__n5feceb66ffc86f38d952786c(brush, path3);
				}
				context.__n5feceb66ffc86f38d952786c(pen, path3);
				ChartLayout2.DrawCurveFromTable(context, num21, num22, hashtable2, pen);
			}
			else
			{
				using (Brush brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path4), 0.7f))
				{
					context.__n5feceb66ffc86f38d952786c(brush, path3);
				}
				context.__n5feceb66ffc86f38d952786c(pen, path3);
			}
			// The matching extreme samples of the two outlines are joined, closing the ring's
			// sides.
			if (depth != 0f)
			{
				context.__n6b86b273ff34fce19d6b804e(pen, point2.X, point2.Y, point4.X, point4.Y);
				context.__n6b86b273ff34fce19d6b804e(pen, point1.X, point1.Y, point3.X, point3.Y);
			}
		}
	}	
	#endregion
}
