/*
 * Works out the screen outlines of chart segments placed around a centre and hands them to drawing
 * helpers. FillSegmentPoints builds an eight-corner box from an outer and an inner face and passes
 * it to DrawCube. BuildRadialSegments samples two half-ellipses, one per degree, into hashtables
 * keyed by degree and passes them to RenderSliceBand. Both methods use the same index mirroring,
 * flipped test and base angle, and turn angles the way the flip says. RenderSegmentList walks
 * entries of [point, corner pair], where a null entry breaks the strip, and FillQuadStrip fills
 * and outlines the quad between each two neighbouring pairs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartRenderer2
{
	/// <summary>
	/// The outer face goes into corners 0–3 and the inner face, moved down by offsetY, into corners
	/// 4–7. Pass one fills 0, 3, 4 and 7, and pass two fills 1, 2, 5 and 6, so each face runs in
	/// order around its outline.
	/// </summary>
	private static void FillSegmentPoints(RenderContext context, DataPoint3 point, ChartModel2 model, float centerX, float offsetY, float start, float width, float radius, int index, int count, float ratio)
	{
		float gap = radius * model.__n5f9c4ab08cac7457e9111a30() / 100f;
		PointF[] corners = new PointF[8];
		float middle = model.ahcd().hlz();
		ValueRange range = model.ahcb();
		float outer = start;
		// This centres the inner span inside the outer one. For width 10 and ratio 0.6, inner
		// starts 2 units in and later spans 6 units (inner += width * ratio).
		float inner = start + width * (1f - ratio) / 2f;
		float step = model.ahcd().hlx() / count;
		float half = count / 2f;
		if (range.__n44cb730c420480a0477b505a())
		{
			// This mirrors the index. With count 4, index 1 becomes 4 and index 3 becomes 2.
			index = count + 1 - index;
		}
		bool flipped = false;
		// For count 4, half is 2, so only indexes 1 and 2 flip, and only when the range flag is
		// false.
		if (index <= half && !range.__n44cb730c420480a0477b505a())
		{
			flipped = true;
		}
		// The base angle is measured from the middle slot and pulled back by half the gap plus the
		// radius. The same expression is rebuilt at each reset further down.
		float angle = ((index - half) * step - gap / 2f - radius) * 2f;
		int nearSide;
		int farSide;
		if (flipped)
		{
			angle = -angle;
			nearSide = 0;
			farSide = 1;
		}
		else
		{
			nearSide = 3;
			farSide = 2;
		}
		int offset = 3;
		PointF corner = PointF.Empty;
		for (int side = 0; side < 2; side++)
		{
			float distance;
			int outerSide;
			// The distance is twice the absolute offset from middle. Whether the value lies before
			// or after middle picks nearSide or farSide.
			if (outer <= middle)
			{
				distance = 2f * (middle - outer);
				outerSide = nearSide;
			}
			else
			{
				distance = 2f * (outer - middle);
				outerSide = farSide;
			}
			corners[side] = GetLabelCorner(model, centerX, distance, angle, outerSide);
			if (flipped)
			{
				angle -= radius * 2f;
			}
			else
			{
				angle += radius * 2f;
			}
			corners[side + offset] = GetLabelCorner(model, centerX, distance, angle, outerSide);
			// The angle is reset here because the outer corner before it moved it forward.
			angle = ((index - half) * step - gap / 2f - radius) * 2f;
			if (flipped)
			{
				angle = -angle;
			}
			int innerSide;
			if (inner <= middle)
			{
				distance = 2f * (middle - inner);
				innerSide = nearSide;
			}
			else
			{
				distance = 2f * (inner - middle);
				innerSide = farSide;
			}
			corner = GetLabelCorner(model, centerX, distance, ApplyAngleOffset(angle, flipped, radius, ratio), innerSide);
			corners[side + 4].X = corner.X;
			corners[side + 4].Y = corner.Y + offsetY;
			// The far inner corner advances by radius * 2 scaled by ratio, and ApplyAngleOffset
			// centres the narrowed inner face.
			if (ratio != 0f)
			{
				if (flipped)
				{
					angle -= radius * 2f * ratio;
				}
				else
				{
					angle += radius * 2f * ratio;
				}
			}
			corner = GetLabelCorner(model, centerX, distance, ApplyAngleOffset(angle, flipped, radius, ratio), innerSide);
			corners[side + offset + 4].X = corner.X;
			corners[side + offset + 4].Y = corner.Y + offsetY;
			// From the second pass on, the far corners go into slots 1 and 2 (and 5 and 6) instead
			// of 3 and 7.
			offset = 1;
			outer += width;
			inner += width * ratio;
			angle = ((index - half) * step - gap / 2f - radius) * 2f;
			if (flipped)
			{
				angle = -angle;
			}
		}
		DrawCube(context, model, point, corners, offsetY);
	}

	private static void BuildRadialSegments(RenderContext context, DataPoint3 point, ChartModel2 model, float centerX, float offsetY, float start, float width, float radius, int index, int count, float ratio)
	{
		float middle = model.ahcd().hlz();
		// Both tables use integer degree keys from 0 to 360. Each loop step adds the key degree
		// and its mirror 360 - degree.
		Hashtable outerPoints = new Hashtable();
		Hashtable innerPoints = new Hashtable();
		float center = start + width / 2f;
		float gap = radius * model.__n5f9c4ab08cac7457e9111a30() / 100f;
		ValueRange range = model.ahcb();
		float step = model.ahcd().hlx() / count;
		float half = count / 2f;
		if (range.__n44cb730c420480a0477b505a())
		{
			index = count + 1 - index;
		}
		bool flipped = false;
		if (index <= half && !range.__n44cb730c420480a0477b505a())
		{
			flipped = true;
		}
		float angle = ((index - half) * step - gap / 2f - radius / 2f) * 2f;
		int nearSide;
		int farSide;
		if (flipped)
		{
			angle = -angle;
			nearSide = 0;
			farSide = 1;
		}
		else
		{
			nearSide = 3;
			farSide = 2;
		}
		// The loop includes 180. At degree 0 it adds keys 0 and 360, and at 180 both keys are 180.
		// The ContainsKey guards stop a second Add, which Hashtable would reject with an
		// exception.
		for (int degree = 0; degree <= 180; degree++)
		{
			double radians = degree * Math.PI / 180d;
			float sweep = (float)(radius * Math.Sin(radians));
			// Position runs from center + width/2 at 0° to center - width/2 at 180°. Sweep is
			// largest, equal to radius, at 90°.
			float position = (float)(center + width / 2f * Math.Cos(radians));
			float distance;
			int side;
			if (position <= middle)
			{
				distance = 2f * (middle - position);
				side = nearSide;
			}
			else
			{
				distance = 2f * (position - middle);
				side = farSide;
			}
			if (!outerPoints.ContainsKey(360 - degree))
			{
				outerPoints.Add(360 - degree, GetLabelCorner(model, centerX, distance, ResolveAngleOffset(360 - degree, flipped, angle, sweep), side));
			}
			if (!outerPoints.ContainsKey(degree))
			{
				outerPoints.Add(degree, GetLabelCorner(model, centerX, distance, ResolveAngleOffset(degree, flipped, angle, sweep), side));
			}
			// The inner curve uses the same sampling scaled by ratio, so it is narrower and
			// shorter than the outer one.
			position = (float)(center + width / 2f * ratio * Math.Cos(radians));
			sweep = (float)(radius * ratio * Math.Sin(radians));
			if (position <= middle)
			{
				distance = 2f * (middle - position);
				side = nearSide;
			}
			else
			{
				distance = 2f * (position - middle);
				side = farSide;
			}
			if (!innerPoints.ContainsKey(360 - degree))
			{
				PointF mirrored = GetLabelCorner(model, centerX, distance, ResolveAngleOffset(360 - degree, flipped, angle, sweep), side);
				mirrored.Y += offsetY;
				innerPoints.Add(360 - degree, mirrored);
			}
			if (!innerPoints.ContainsKey(degree))
			{
				PointF current = GetLabelCorner(model, centerX, distance, ResolveAngleOffset(degree, flipped, angle, sweep), side);
				current.Y += offsetY;
				innerPoints.Add(degree, current);
			}
		}
		RenderSliceBand(context, point, outerPoints, innerPoints, offsetY);
	}

	/// <summary>
	/// Keys up to 180 turn one way and higher keys the other, which mirrors the half-ellipse. The
	/// flip swaps the two directions.
	/// </summary>
	private static float ResolveAngleOffset(int degree, bool flipped, float angle, float sweep)
	{
		if (flipped)
		{
			if (degree <= 180)
			{
				return angle - sweep;
			}
			return angle + sweep;
		}
		if (degree <= 180)
		{
			return angle + sweep;
		}
		return angle - sweep;
	}

	/// <summary>
	/// This moves the angle by the radius share that the narrowed face leaves out. For radius 10
	/// and ratio 0.6, it moves by 4.
	/// </summary>
	private static float ApplyAngleOffset(float angle, bool flipped, float radius, float ratio)
	{
		if (flipped)
		{
			angle -= radius * (1f - ratio);
		}
		else
		{
			angle += radius * (1f - ratio);
		}
		return angle;
	}

	private static void RenderSegmentList(RenderContext context, ChartModel2 model, IList segments)
	{
		// With fewer than two entries, no pair of neighbours exists to make a quad.
		if (segments.Count <= 1)
		{
			return;
		}
		PointF[] previous = null;
		int first = 0;
		// Leading null entries are skipped. The first real entry only supplies the starting edge.
		while (first < segments.Count && segments[first] == null)
		{
			first++;
		}
		if (first < segments.Count)
		{
			object[] firstEntry = (object[])segments[first];
			previous = (PointF[])firstEntry[1];
			first++;
		}
		for (int i = first; i < segments.Count; i++)
		{
			if (segments[i] == null)
			{
				// A null entry breaks the strip. The next entry then draws nothing, because
				// FillQuadStrip returns when previous is null, and it only becomes the new
				// starting edge.
				previous = null;
				continue;
			}
			object[] entry = (object[])segments[i];
			DataPoint3 point = (DataPoint3)entry[0];
			PointF[] current = (PointF[])entry[1];
			FillQuadStrip(context, model, point, previous, current);
			previous = current;
		}
	}

	private static void FillQuadStrip(RenderContext context, ChartModel2 model, DataPoint3 point, PointF[] previous, PointF[] current)
	{
		if (previous == null || current == null || point == null)
		{
			return;
		}
		ColorSource colors = point.__nd4735e3a265e16eee03f5971();
		using (GraphicsPath graphicsPath = new GraphicsPath())
		{
			// The quad goes from the previous edge to the current edge and back: p0, c0, c1, p1.
			graphicsPath.AddPolygon(new PointF[4]
			{
				previous[0],
				current[0],
				current[1],
				previous[1]
			});
			graphicsPath.CloseAllFigures();
			Brush brush = null;
			using (Pen pen = PenFactory.ycc(point.ydu()))
			{
				// The brush depends on the model value compared with 0, 90, 180, 270 and 360. The
				// 2/3 brush marks one side and the plain brush the other.
				if (model.__nd029fa3a95e174a19934857f() == 0 || model.__nd029fa3a95e174a19934857f() == 360 || model.__nd029fa3a95e174a19934857f() == 180)
				{
					bool level = model.__nd029fa3a95e174a19934857f() == 0 || model.__nd029fa3a95e174a19934857f() == 360;
					if (current[1].Y > current[0].Y)
					{
						// In GDI+, a larger Y is lower on screen. With value 0 or 360, a current
						// edge whose second point is lower gets the 2/3 brush; with 180 the choice
						// is reversed.
						brush = level ? BrushPainter.CreateBrush(colors, PathBounds.adsg(graphicsPath), 2f / 3f) : BrushPainter.CreateBrush(colors, PathBounds.adsg(graphicsPath));
					}
					else
					{
						brush = level ? BrushPainter.CreateBrush(colors, PathBounds.adsg(graphicsPath)) : BrushPainter.CreateBrush(colors, PathBounds.adsg(graphicsPath), 2f / 3f);
					}
				}
				else if (model.__nd029fa3a95e174a19934857f() == 90 || model.__nd029fa3a95e174a19934857f() == 270)
				{
					if (current[0].Y > previous[0].Y)
					{
						brush = BrushPainter.CreateBrush(colors, PathBounds.adsg(graphicsPath));
					}
					else
					{
						brush = BrushPainter.CreateBrush(colors, PathBounds.adsg(graphicsPath), 2f / 3f);
					}
				}
				else if (previous[1].X != current[1].X && previous[1].Y != current[1].Y)
				{
					float origin = 0f;
					// The Y values are negated so the line through previous[1] and current[1] is
					// in y-up form. Comparing pointY with lineY tells which side of that line
					// current[0] is on.
					float slope = (origin - previous[1].Y - (origin - current[1].Y)) / (previous[1].X - current[1].X);
					float intercept = origin - current[1].Y - slope * current[1].X;
					float pointY = origin - current[0].Y;
					float lineY = slope * current[0].X + intercept;
					if ((model.__nd029fa3a95e174a19934857f() > 0 && model.__nd029fa3a95e174a19934857f() < 90) || (model.__nd029fa3a95e174a19934857f() > 270 && model.__nd029fa3a95e174a19934857f() < 360))
					{
						if (pointY > lineY)
						{
							brush = BrushPainter.CreateBrush(colors, PathBounds.adsg(graphicsPath), 2f / 3f);
						}
						else
						{
							brush = BrushPainter.CreateBrush(colors, PathBounds.adsg(graphicsPath));
						}
					}
					else if (model.__nd029fa3a95e174a19934857f() > 90 && model.__nd029fa3a95e174a19934857f() < 270)
					{
						if (pointY < lineY)
						{
							brush = BrushPainter.CreateBrush(colors, PathBounds.adsg(graphicsPath), 2f / 3f);
						}
						else
						{
							brush = BrushPainter.CreateBrush(colors, PathBounds.adsg(graphicsPath));
						}
					}
				}
				// This is the fallback when no branch set a brush. For example, value 45 with a
				// vertical or horizontal edge, or a value outside 0–360.
				if (brush == null)
				{
					brush = BrushPainter.CreateBrush(colors, PathBounds.adsg(graphicsPath));
				}
				context.__n5feceb66ffc86f38d952786c(brush, graphicsPath);
				// The outline is drawn after the fill so the edges stay visible on top of it.
				context.__n5feceb66ffc86f38d952786c(pen, previous[0], current[0]);
				context.__n5feceb66ffc86f38d952786c(pen, current[0], current[1]);
				context.__n5feceb66ffc86f38d952786c(pen, current[1], previous[1]);
				context.__n5feceb66ffc86f38d952786c(pen, previous[1], previous[0]);
				// The brush is not inside a using block, so it is disposed here. The pen and the
				// path are released by their using blocks.
				brush.Dispose();
			}
		}
	}
}
