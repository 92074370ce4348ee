/*
 * Draws one data point as a solid that runs from a position to that position plus an offset, with
 * each end scaled by its own factor of the given width and height. DrawWedgeSegments builds two
 * quadrilateral ends from eight corners obtained through ChartLayoutEngine.GetCornerPoint, then
 * paints the side, top and end faces. DrawSliceShading samples two ellipses at each whole degree
 * into Hashtables keyed 0 to 360. It then uses FindExtremePoints to find their highest and lowest
 * points, which anchor the shaded bands, outlines and connecting lines. All painting goes through
 * the RenderContext3, using brushes from BrushFactory.ahyg built from the point's fill and a shade
 * factor, and a pen from the point's ajue value.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
	private static void DrawWedgeSegments(RenderContext3 context, DataPoint2 dataPoint, ChartModel2 model, float top, float height, float width, float position, float offset, float secondScale, float firstScale)
	{
		ChartFill fill = dataPoint.ajud();
		// Corners 0 and 3 are the base of the end at position and corners 1 and 2 the base of the
		// end at position plus offset; each raised copy sits at index plus 4.
		PointF[] corners = new PointF[8];
		float center = model.cxr().axsp();
		float current = position;
		// The first pass writes indices 0 and 3, the second writes 1 and 2, so step changes from 3
		// to 1 after the first pass.
		int step = 3;
		float scaledWidth = width * firstScale;
		float scaledHeight = height * firstScale;
		// Centers the scaled end inside the full height: with top 100, height 40 and scale 0.5, y
		// is 90 and the raised corners land at 70, so the end is centered on 80, top minus half
		// the height.
		float y = top - height * (1f - firstScale) / 2f;
		for (int index = 0; index < 2; index++)
		{
			float span;
			// The selector pair depends on which side of the axis value the end lies; span is
			// always twice the non-negative distance from it.
			if (current <= center)
			{
				span = 2f * (center - current);
				corners[index] = ChartLayoutEngine.GetCornerPoint(model, y, span, scaledWidth, 0);
				corners[index + step] = ChartLayoutEngine.GetCornerPoint(model, y, span, scaledWidth, 3);
			}
			else
			{
				span = 2f * (current - center);
				corners[index] = ChartLayoutEngine.GetCornerPoint(model, y, span, scaledWidth, 1);
				corners[index + step] = ChartLayoutEngine.GetCornerPoint(model, y, span, scaledWidth, 2);
			}
			corners[index + 4].X = corners[index].X;
			corners[index + 4].Y = corners[index].Y - scaledHeight;
			corners[index + step + 4].X = corners[index + step].X;
			corners[index + step + 4].Y = corners[index + step].Y - scaledHeight;
			step = 1;
			// Switches to the second end's position and scale before the second pass runs.
			current += offset;
			y = top - height * (1f - secondScale) / 2f;
			scaledWidth = width * secondScale;
			scaledHeight = height * secondScale;
		}
		Pen pen = PenFactory.amig(dataPoint.ajue());
		// With zero offset both ends share one position, so the side and top faces are skipped and
		// only an end face is drawn.
		if (offset != 0f)
		{
			GraphicsPath sidePath = new GraphicsPath();
			sidePath.AddPolygon(new PointF[]
			{
				corners[0],
				corners[1],
				corners[5],
				corners[4]
			});
			Brush sideBrush = BrushFactory.ahyg(fill, PathConverter.amfa(sidePath));
			context.__n5feceb66ffc86f38d952786c(sideBrush, sidePath);
			GraphicsPath topPath = new GraphicsPath();
			topPath.AddPolygon(new PointF[]
			{
				corners[4],
				corners[5],
				corners[6],
				corners[7]
			});
			Brush topBrush = BrushFactory.ahyg(fill, PathConverter.amfa(topPath), 0.6666667f);
			context.__n5feceb66ffc86f38d952786c(topBrush, topPath);
			context.__n5feceb66ffc86f38d952786c(pen, sidePath);
			context.__n5feceb66ffc86f38d952786c(pen, topPath);
		}
		GraphicsPath facePath = new GraphicsPath();
		float shade;
		// A positive offset draws the end at position plus offset with shade 0.5; a negative
		// offset draws the end at position with shade 0, and zero offset uses that same end with
		// 0.5.
		if (offset > 0f)
		{
			facePath.AddPolygon(new PointF[]
			{
				corners[1],
				corners[2],
				corners[6],
				corners[5]
			});
			shade = 0.5f;
		}
		else
		{
			facePath.AddPolygon(new PointF[]
			{
				corners[0],
				corners[3],
				corners[7],
				corners[4]
			});
			shade = offset < 0f ? 0f : 0.5f;
		}
		Brush faceBrush = BrushFactory.ahyg(fill, PathConverter.amfa(facePath), shade);
		context.__n5feceb66ffc86f38d952786c(faceBrush, facePath);
		context.__n5feceb66ffc86f38d952786c(pen, facePath);
	}

	private static void DrawSliceShading(RenderContext3 context, DataPoint2 dataPoint, ChartModel2 model, float top, float height, float width, float position, float offset, float secondScale, float firstScale)
	{
		ChartFill fill = dataPoint.ajud();
		float center = model.cxr().axsp();
		// Each table maps a whole-degree key to a point on one ellipse: firstEdge for the end at
		// position, secondEdge for the end at position plus offset.
		Hashtable firstEdge = new Hashtable();
		Hashtable secondEdge = new Hashtable();
		float middle = top - height / 2f;
		// Each degree d from 0 to 90 fills the mirrored keys d, 180 - d, 180 + d and 360 - d, so
		// together they cover every key from 0 to 360 inclusive, 361 entries.
		for (int degree = 0; degree <= 90; degree++)
		{
			double radians = degree * 3.141592653589793 / 180d;
			// At degree 0, cos is 1 and sin is 0, so the point lies at the full scaled width on
			// the middle line; at 90 the width falls to about 0 and the height offset reaches half
			// the scaled height.
			float halfWidth = (float)(width * firstScale * Math.Cos(radians));
			float upper = (float)(middle - height * firstScale / 2f * Math.Sin(radians));
			float lower = (float)(middle + height * firstScale / 2f * Math.Sin(radians));
			float span;
			if (position <= center)
			{
				span = 2f * (center - position);
				// The ContainsKey guards keep the first point stored for a key. At degree 0, key
				// 180 is added twice and at 90 keys 90 and 270 repeat, so the later duplicate is
				// dropped.
				if (!firstEdge.ContainsKey(180 - degree))
				{
					firstEdge.Add(180 - degree, ChartLayoutEngine.GetCornerPoint(model, upper, span, halfWidth, 0));
				}
				if (!firstEdge.ContainsKey(180 + degree))
				{
					firstEdge.Add(180 + degree, ChartLayoutEngine.GetCornerPoint(model, lower, span, halfWidth, 0));
				}
				if (!firstEdge.ContainsKey(degree))
				{
					firstEdge.Add(degree, ChartLayoutEngine.GetCornerPoint(model, upper, span, halfWidth, 3));
				}
				if (!firstEdge.ContainsKey(360 - degree))
				{
					firstEdge.Add(360 - degree, ChartLayoutEngine.GetCornerPoint(model, lower, span, halfWidth, 3));
				}
			}
			else
			{
				span = 2f * (position - center);
				if (!firstEdge.ContainsKey(180 - degree))
				{
					firstEdge.Add(180 - degree, ChartLayoutEngine.GetCornerPoint(model, upper, span, halfWidth, 1));
				}
				if (!firstEdge.ContainsKey(180 + degree))
				{
					firstEdge.Add(180 + degree, ChartLayoutEngine.GetCornerPoint(model, lower, span, halfWidth, 1));
				}
				if (!firstEdge.ContainsKey(degree))
				{
					firstEdge.Add(degree, ChartLayoutEngine.GetCornerPoint(model, upper, span, halfWidth, 2));
				}
				if (!firstEdge.ContainsKey(360 - degree))
				{
					firstEdge.Add(360 - degree, ChartLayoutEngine.GetCornerPoint(model, lower, span, halfWidth, 2));
				}
			}
			float secondPosition = position + offset;
			float secondHalfWidth = (float)(width * secondScale * Math.Cos(radians));
			upper = (float)(middle - height * secondScale / 2f * Math.Sin(radians));
			lower = (float)(middle + height * secondScale / 2f * Math.Sin(radians));
			if (secondPosition <= center)
			{
				span = 2f * (center - secondPosition);
				if (!secondEdge.ContainsKey(180 - degree))
				{
					secondEdge.Add(180 - degree, ChartLayoutEngine.GetCornerPoint(model, upper, span, secondHalfWidth, 0));
				}
				if (!secondEdge.ContainsKey(180 + degree))
				{
					secondEdge.Add(180 + degree, ChartLayoutEngine.GetCornerPoint(model, lower, span, secondHalfWidth, 0));
				}
				if (!secondEdge.ContainsKey(degree))
				{
					secondEdge.Add(degree, ChartLayoutEngine.GetCornerPoint(model, upper, span, secondHalfWidth, 3));
				}
				if (!secondEdge.ContainsKey(360 - degree))
				{
					secondEdge.Add(360 - degree, ChartLayoutEngine.GetCornerPoint(model, lower, span, secondHalfWidth, 3));
				}
			}
			else
			{
				span = 2f * (secondPosition - center);
				if (!secondEdge.ContainsKey(180 - degree))
				{
					secondEdge.Add(180 - degree, ChartLayoutEngine.GetCornerPoint(model, upper, span, secondHalfWidth, 1));
				}
				if (!secondEdge.ContainsKey(180 + degree))
				{
					secondEdge.Add(180 + degree, ChartLayoutEngine.GetCornerPoint(model, lower, span, secondHalfWidth, 1));
				}
				if (!secondEdge.ContainsKey(degree))
				{
					secondEdge.Add(degree, ChartLayoutEngine.GetCornerPoint(model, upper, span, secondHalfWidth, 2));
				}
				if (!secondEdge.ContainsKey(360 - degree))
				{
					secondEdge.Add(360 - degree, ChartLayoutEngine.GetCornerPoint(model, lower, span, secondHalfWidth, 2));
				}
			}
		}
		PointF firstBottom;
		PointF firstTop;
		int firstBottomKey;
		int firstTopKey;
		PointF secondBottom;
		PointF secondTop;
		int secondBottomKey;
		int secondTopKey;
		FindExtremePoints(firstEdge, out firstBottom, out firstTop, out firstBottomKey, out firstTopKey);
		FindExtremePoints(secondEdge, out secondBottom, out secondTop, out secondBottomKey, out secondTopKey);
		if (offset != 0f)
		{
			float step = 7.5f;
			// The sweep runs over half the ellipse, from 90 - tilt to 270 - tilt degrees.
			int tilt = model.__n5f9c4ab08cac7457e9111a30();
			float angle = 90 - tilt;
			while (angle <= 270 - tilt)
			{
				// Normalizes the angle into 0 to 359 so it can index the tables, which also
				// handles negative angles.
				int startKey = (int)((angle % 360f + 360f) % 360f);
				PointF firstStart = (PointF)firstEdge[startKey];
				PointF secondStart = (PointF)secondEdge[startKey];
				// The first band starts exactly at the topmost points rather than at a table
				// entry.
				if (angle == 90 - tilt)
				{
					firstStart = firstTop;
					secondStart = secondTop;
				}
				float sweep = step;
				float delta = angle - 90;
				// These three angles produce a double-width band of 15 degrees.
				if ((delta == 30f && tilt <= 30) || delta == 75f || (delta == 120f && tilt > 30))
				{
					sweep = 2f * step;
				}
				// When the tilt is not a multiple of 7.5, the first band is shortened so later
				// angles land on multiples of 7.5. With tilt 20 the start is 70, the first sweep
				// 5, and the next angle 75.
				if (angle == 90 - tilt && tilt % step != 0f)
				{
					sweep = tilt % step;
				}
				// The end is clamped to 270 - tilt, and the int cast truncates fractional angles:
				// 75 + 7.5 gives key 82.
				int endKey = angle + sweep > 270 - tilt ? ((270 - tilt) % 360 + 360) % 360 : (int)(((angle + sweep) % 360f + 360f) % 360f);
				PointF firstEnd = (PointF)firstEdge[endKey];
				PointF secondEnd = (PointF)secondEdge[endKey];
				// The last band ends exactly at the bottommost points.
				if (angle + sweep >= 270 - tilt)
				{
					firstEnd = firstBottom;
					secondEnd = secondBottom;
				}
				GraphicsPath bandPath = new GraphicsPath();
				bandPath.AddLine(firstStart, firstEnd);
				bandPath.AddLine(firstEnd, secondEnd);
				bandPath.AddLine(secondEnd, secondStart);
				bandPath.AddLine(secondStart, firstStart);
				float shade;
				if (tilt < 0 || tilt > 30)
				{
					// The shade rises linearly to 1 at delta 120 and then falls. At delta 0 it is
					// 2/3 and at 120 it is 2/3 + 1/3 = 1.
					shade = delta <= 120f ? 0.6666667f + 0.5f * (delta / 180f) : 1.3333334f - 0.5f * (delta / 180f);
				}
				else
				{
					// For tilt 0 to 30 the peak moves to delta 30, where 11/12 + 1/12 = 1.
					shade = delta <= 30f ? 0.9166667f + 0.5f * (delta / 180f) : 1.0833334f - 0.5f * (delta / 180f);
				}
				// A shade of exactly 1 is lowered by 1/90 before it reaches the brush.
				if (shade == 1f)
				{
					shade -= 0.011111111f;
				}
				Brush bandBrush = BrushFactory.ahyg(fill, PathConverter.amfa(bandPath), shade);
				context.__n5feceb66ffc86f38d952786c(bandBrush, bandPath);
				angle += sweep;
			}
		}
		Pen pen = PenFactory.amig(dataPoint.ajue());
		// Both tables hold exactly 361 entries keyed 0 to 360, so the arrays are that size and the
		// loop reads every key in angle order.
		PointF[] firstCurve = new PointF[firstEdge.Count];
		PointF[] secondCurve = new PointF[secondEdge.Count];
		for (int index = 0; index <= 360; index++)
		{
			firstCurve[index] = (PointF)firstEdge[index];
			secondCurve[index] = (PointF)secondEdge[index];
		}
		GraphicsPath firstPath = new GraphicsPath();
		firstPath.AddCurve(firstCurve);
		GraphicsPath secondPath = new GraphicsPath();
		secondPath.AddCurve(secondCurve);
		// When this model value is 0, only a line from top to bottom is drawn on each ellipse
		// instead of a filled curve.
		if (model.__n785f3ec7eb32f30b90cd0fcf() == 0)
		{
			context.__n6b86b273ff34fce19d6b804e(pen, firstTop.X, firstTop.Y, firstBottom.X, firstBottom.Y);
			context.__n6b86b273ff34fce19d6b804e(pen, secondTop.X, secondTop.Y, secondBottom.X, secondBottom.Y);
		}
		else if (offset > 0f)
		{
			Brush brush = BrushFactory.ahyg(fill, PathConverter.amfa(secondPath), 0.7f);
			context.__n5feceb66ffc86f38d952786c(brush, secondPath);
			context.__n5feceb66ffc86f38d952786c(pen, secondPath);
			// With a positive offset the far ellipse is filled and the near one is drawn only as a
			// segment between its bottom and top keys.
			ChartLayoutEngine.DrawSegment(context, firstBottomKey, firstTopKey, firstEdge, pen);
		}
		else if (offset < 0f)
		{
			Brush brush = BrushFactory.ahyg(fill, PathConverter.amfa(secondPath), 0f);
			context.__n5feceb66ffc86f38d952786c(brush, firstPath);
			context.__n5feceb66ffc86f38d952786c(pen, firstPath);
			ChartLayoutEngine.DrawSegment(context, firstBottomKey, firstTopKey, secondEdge, pen);
		}
		else
		{
			Brush brush = BrushFactory.ahyg(fill, PathConverter.amfa(secondPath), 0.7f);
			context.__n5feceb66ffc86f38d952786c(brush, firstPath);
			context.__n5feceb66ffc86f38d952786c(pen, firstPath);
		}
		// The top points and the bottom points of the two ellipses are joined to close the outline
		// of the slice.
		if (offset != 0f)
		{
			context.__n6b86b273ff34fce19d6b804e(pen, firstTop.X, firstTop.Y, secondTop.X, secondTop.Y);
			context.__n6b86b273ff34fce19d6b804e(pen, firstBottom.X, firstBottom.Y, secondBottom.X, secondBottom.Y);
		}
	}

	/// <summary>
	/// Screen Y grows downward, so the point with the largest Y is returned as bottom and the
	/// smallest Y as top, each with its table key.
	/// </summary>
	private static void FindExtremePoints(Hashtable points, out PointF bottom, out PointF top, out int bottomKey, out int topKey)
	{
		bottom = PointF.Empty;
		top = PointF.Empty;
		bottomKey = 0;
		topKey = 0;
		IDictionaryEnumerator enumerator = points.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PointF point = (PointF)enumerator.Value;
			// PointF.Empty marks that no point has been taken yet. Strict comparisons keep the
			// first point seen among equal Y values, and the order of that first point follows the
			// Hashtable's enumeration.
			if (bottom == PointF.Empty || point.Y > bottom.Y)
			{
				bottom = point;
				bottomKey = (int)enumerator.Key;
			}
			if (top == PointF.Empty || point.Y < top.Y)
			{
				top = point;
				topKey = (int)enumerator.Key;
			}
		}
	}
}
