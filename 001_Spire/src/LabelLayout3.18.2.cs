/*
 * Builds 3D-looking segment shapes for a data point by turning positions along a horizontal run
 * into arc vertices with ComputeArcVertex, then hands the points to drawing helpers.
 * PlaceOuterLabels computes eight corners of a box whose back face is narrowed by ratio and passes
 * them to DrawCubeFaces. PlaceLabelsByAngle samples front and back ellipses degree by degree into
 * hashtables for DrawAngleFaces. Both methods reverse the index when the range flag is set, and
 * otherwise mirror the angle for indices in the first half. DrawSegmentList walks a list of
 * point/array pairs and asks DrawBandQuad to fill a shaded quad between each consecutive pair,
 * choosing the brush from the chart rotation.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout3
{
	private static void PlaceOuterLabels(RenderContext context, DataPoint point, ChartModel2 chart, float originX, float offsetY, float start, float span, float depth, int index, int count, float ratio)
	{
		// The gap is a percentage of depth; depth 10 with a chart value of 20 gives a gap of 2.
		float gap = depth * chart.__nc2356069e9d1e79ca9243781() / 100f;
		PointF[] corners = new PointF[8];
		float axis = chart.msh().fly();
		AxisRange range = chart.msf();
		float front = start;
		// The back face starts inset by half the width it loses to ratio; start 0, span 40 and
		// ratio 0.5 give back 10, so a 20-wide back face sits centred behind the front.
		float back = start + span * (1f - ratio) / 2f;
		float step = chart.msh().flx() / count;
		float middle = count / 2f;

		// Reversing maps index 1 of 5 to 5; with the flag set, mirrored can never become true.
		if (range.__n2c624232cdd221771294dfbb())
		{
			index = count + 1 - index;
		}
		bool mirrored = false;
		// Mirroring applies to the first half, e.g. indices 1 and 2 when count is 4.
		if (index <= middle && !range.__n2c624232cdd221771294dfbb())
		{
			mirrored = true;
		}

		// Worked case: middle 2, index 3, step 10, gap 2 and depth 3 give ((3-2)*10 - 1 - 3)*2 =
		// 12.
		float angle = ((index - middle) * step - gap / 2f - depth) * 2f;
		int lowerQuadrant;
		int upperQuadrant;
		if (mirrored)
		{
			angle = -angle;
			lowerQuadrant = 0;
			upperQuadrant = 1;
		}
		else
		{
			lowerQuadrant = 3;
			upperQuadrant = 2;
		}

		// Offset 3 on the first pass and 1 on the second places the front corners at [0],[3] and
		// [1],[2], with the back corners 4 slots later at [4],[7] and [5],[6].
		int offset = 3;
		float distance;
		PointF vertex;
		for (int side = 0; side < 2; side++)
		{
			// Distance is twice the gap to the axis, and the side of the axis picks which quadrant
			// code ComputeArcVertex receives.
			if (front <= axis)
			{
				distance = 2f * (axis - front);
				corners[side] = ComputeArcVertex(chart, originX, distance, angle, lowerQuadrant);
				// The second vertex of the edge moves the angle by 2*depth, in the opposite
				// direction when mirrored.
				if (mirrored)
					angle -= depth * 2f;
				else
					angle += depth * 2f;
				corners[side + offset] = ComputeArcVertex(chart, originX, distance, angle, lowerQuadrant);
			}
			else
			{
				distance = 2f * (front - axis);
				corners[side] = ComputeArcVertex(chart, originX, distance, angle, upperQuadrant);
				if (mirrored)
					angle -= depth * 2f;
				else
					angle += depth * 2f;
				corners[side + offset] = ComputeArcVertex(chart, originX, distance, angle, upperQuadrant);
			}

			// The angle is reset because the front branch advanced it.
			angle = ((index - middle) * step - gap / 2f - depth) * 2f;
			if (mirrored)
				angle = -angle;

			if (back <= axis)
			{
				distance = 2f * (axis - back);
				vertex = ComputeArcVertex(chart, originX, distance, ApplyLeaderShift(angle, mirrored, depth, ratio), lowerQuadrant);
				corners[side + 4].X = vertex.X;
				corners[side + 4].Y = vertex.Y + offsetY;
				// The back face takes the front's angular step scaled by ratio, and ApplyLeaderShift
				// centres the narrower face.
				if (ratio != 0f)
				{
					if (mirrored)
						angle -= depth * 2f * ratio;
					else
						angle += depth * 2f * ratio;
				}
				vertex = ComputeArcVertex(chart, originX, distance, ApplyLeaderShift(angle, mirrored, depth, ratio), lowerQuadrant);
				corners[side + offset + 4].X = vertex.X;
				corners[side + offset + 4].Y = vertex.Y + offsetY;
			}
			else
			{
				distance = 2f * (back - axis);
				vertex = ComputeArcVertex(chart, originX, distance, ApplyLeaderShift(angle, mirrored, depth, ratio), upperQuadrant);
				corners[side + 4].X = vertex.X;
				corners[side + 4].Y = vertex.Y + offsetY;
				if (ratio != 0f)
				{
					if (mirrored)
						angle -= depth * 2f * ratio;
					else
						angle += depth * 2f * ratio;
				}
				vertex = ComputeArcVertex(chart, originX, distance, ApplyLeaderShift(angle, mirrored, depth, ratio), upperQuadrant);
				corners[side + offset + 4].X = vertex.X;
				corners[side + offset + 4].Y = vertex.Y + offsetY;
			}

			// The second pass uses the far edges: front moves by span, back by the narrowed
			// span*ratio.
			offset = 1;
			front += span;
			back += span * ratio;
			angle = ((index - middle) * step - gap / 2f - depth) * 2f;
			if (mirrored)
				angle = -angle;
		}

		DrawCubeFaces(context, chart, point, corners, offsetY);
	}

	private static void PlaceLabelsByAngle(RenderContext context, DataPoint point, ChartModel2 chart, float originX, float offsetY, float start, float span, float depth, int index, int count, float ratio)
	{
		float axis = chart.msh().fly();
		Hashtable frontPoints = new Hashtable();
		Hashtable backPoints = new Hashtable();
		// The ellipse is centred on the middle of the span, with span/2 as its horizontal radius.
		float centerX = start + span / 2f;
		float gap = depth * chart.__nc2356069e9d1e79ca9243781() / 100f;
		AxisRange range = chart.msf();
		float step = chart.msh().flx() / count;
		float middle = count / 2f;

		if (range.__n2c624232cdd221771294dfbb())
		{
			index = count + 1 - index;
		}
		bool mirrored = false;
		if (index <= middle && !range.__n2c624232cdd221771294dfbb())
		{
			mirrored = true;
		}

		// Unlike PlaceOuterLabels, only half of depth is subtracted here.
		float angle = ((index - middle) * step - gap / 2f - depth / 2f) * 2f;
		int lowerQuadrant;
		int upperQuadrant;
		if (mirrored)
		{
			angle = -angle;
			lowerQuadrant = 0;
			upperQuadrant = 1;
		}
		else
		{
			lowerQuadrant = 3;
			upperQuadrant = 2;
		}

		// Each degree yields keys degree and 360-degree, so keys 0 to 360 cover the whole ellipse;
		// degree 180 produces key 180 twice, and the ContainsKey guards stop Add from throwing on
		// that duplicate.
		for (int degree = 0; degree <= 180; degree++)
		{
			double radians = degree * Math.PI / 180d;
			float lift = (float)(depth * Math.Sin(radians));
			float x = (float)(centerX + span / 2f * Math.Cos(radians));
			float distance;

			if (x <= axis)
			{
				distance = 2f * (axis - x);
				if (!frontPoints.ContainsKey(360 - degree))
					frontPoints.Add(360 - degree, ComputeArcVertex(chart, originX, distance, OffsetForQuadrant(360 - degree, mirrored, angle, lift), lowerQuadrant));
				if (!frontPoints.ContainsKey(degree))
					frontPoints.Add(degree, ComputeArcVertex(chart, originX, distance, OffsetForQuadrant(degree, mirrored, angle, lift), lowerQuadrant));
			}
			else
			{
				distance = 2f * (x - axis);
				if (!frontPoints.ContainsKey(360 - degree))
					frontPoints.Add(360 - degree, ComputeArcVertex(chart, originX, distance, OffsetForQuadrant(360 - degree, mirrored, angle, lift), upperQuadrant));
				if (!frontPoints.ContainsKey(degree))
					frontPoints.Add(degree, ComputeArcVertex(chart, originX, distance, OffsetForQuadrant(degree, mirrored, angle, lift), upperQuadrant));
			}

			// The back ellipse shrinks both its width and its lift by ratio and is shifted down by
			// offsetY.
			x = (float)(centerX + span / 2f * ratio * Math.Cos(radians));
			lift = (float)(depth * ratio * Math.Sin(radians));

			if (x <= axis)
			{
				distance = 2f * (axis - x);
				if (!backPoints.ContainsKey(360 - degree))
				{
					PointF vertex = ComputeArcVertex(chart, originX, distance, OffsetForQuadrant(360 - degree, mirrored, angle, lift), lowerQuadrant);
					vertex.Y += offsetY;
					backPoints.Add(360 - degree, vertex);
				}
				if (!backPoints.ContainsKey(degree))
				{
					PointF vertex = ComputeArcVertex(chart, originX, distance, OffsetForQuadrant(degree, mirrored, angle, lift), lowerQuadrant);
					vertex.Y += offsetY;
					backPoints.Add(degree, vertex);
				}
			}
			else
			{
				distance = 2f * (x - axis);
				if (!backPoints.ContainsKey(360 - degree))
				{
					PointF vertex = ComputeArcVertex(chart, originX, distance, OffsetForQuadrant(360 - degree, mirrored, angle, lift), upperQuadrant);
					vertex.Y += offsetY;
					backPoints.Add(360 - degree, vertex);
				}
				if (!backPoints.ContainsKey(degree))
				{
					PointF vertex = ComputeArcVertex(chart, originX, distance, OffsetForQuadrant(degree, mirrored, angle, lift), upperQuadrant);
					vertex.Y += offsetY;
					backPoints.Add(degree, vertex);
				}
			}
		}

		DrawAngleFaces(context, point, frontPoints, backPoints, offsetY);
	}

	/// <summary>
	/// Points above 180 degrees take lift on the other side of angle, so the two halves of the
	/// ellipse open in opposite directions; mirroring swaps the signs. Angle 12 and lift 3,
	/// unmirrored: degree 90 gives 15, degree 270 gives 9.
	/// </summary>
	private static float OffsetForQuadrant(int degree, bool mirrored, float angle, float lift)
	{
		if (mirrored)
		{
			if (degree > 180)
				return angle + lift;
			return angle - lift;
		}
		if (degree > 180)
			return angle - lift;
		return angle + lift;
	}

	/// <summary>
	/// The shift depth*(1-ratio) plus the back face's narrowed step keeps both faces centred on
	/// angle+depth; depth 3 and ratio 0.5 shift by 1.5 and cover 1.5 to 4.5 around the centre 3.
	/// Ratio 1 leaves the angle unchanged.
	/// </summary>
	private static float ApplyLeaderShift(float angle, bool mirrored, float depth, float ratio)
	{
		if (mirrored)
			angle -= depth * (1f - ratio);
		else
			angle += depth * (1f - ratio);
		return angle;
	}

	private static void DrawSegmentList(RenderContext context, ChartModel2 chart, IList segments)
	{
		// At least two entries are needed to form a band.
		if (segments.Count <= 1)
			return;

		// The first non-null entry only seeds previous; nothing is drawn for it.
		PointF[] previous = null;
		int first = 0;
		while (first < segments.Count && segments[first] == null)
			first++;
		if (first < segments.Count)
		{
			object[] entry = (object[])segments[first];
			previous = (PointF[])entry[1];
			first++;
		}

		for (int i = first; i < segments.Count; i++)
		{
			// A null entry breaks the chain, so no quad bridges the gap, and the next entry just
			// becomes the new previous.
			if (segments[i] == null)
			{
				previous = null;
				continue;
			}
			object[] item = (object[])segments[i];
			DataPoint point = (DataPoint)item[0];
			PointF[] current = (PointF[])item[1];
			DrawBandQuad(context, chart, point, previous, current);
			previous = current;
		}
	}

	/// <summary>
	/// The quad runs from[0], to[0], to[1], from[1] and uses only the first two points of each
	/// array. Any null input draws nothing.
	/// </summary>
	private static void DrawBandQuad(RenderContext context, ChartModel2 chart, DataPoint point, PointF[] from, PointF[] to)
	{
		if (from == null || to == null || point == null)
			return;

		Bounds2 fill = point.clt();
		GraphicsPath path = new GraphicsPath();
		PointF[] quad = new PointF[4];
		quad[0] = from[0];
		quad[1] = to[0];
		quad[2] = to[1];
		quad[3] = from[1];
		path.AddPolygon(quad);
		path.CloseAllFigures();
		// This default brush stays in place when no rotation case below matches.
		Brush brush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(path));
		Pen pen = StrokeDrawing.CreatePen(point.clu());

		var rotation = chart.__n785f3ec7eb32f30b90cd0fcf();
		// Rotations 0/360 and 180 apply the 0.6666667 brush to opposite orientations of the to
		// edge.
		if (rotation == 0 || rotation == 360 || rotation == 180)
		{
			bool flat = rotation == 0 || rotation == 360;
			if (to[1].Y > to[0].Y)
			{
				if (flat)
					brush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(path), 0.6666667f);
				else
					brush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(path));
			}
			else
			{
				if (flat)
					brush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(path));
				else
					brush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(path), 0.6666667f);
			}
		}
		else if (rotation == 90 || rotation == 270)
		{
			// At 90 or 270 the choice depends only on whether to[0] lies below from[0] in screen
			// Y.
			if (to[0].Y > from[0].Y)
				brush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(path));
			else
				brush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(path), 0.6666667f);
		}
		else if (from[1].X != to[1].X && from[1].Y != to[1].Y)
		{
			float baseLine = 0f;
			// The line through from[1] and to[1] is built with Y negated, since baseLine is 0, so
			// the comparisons below test which side of that line to[0] falls in flipped Y.
			float slope = (baseLine - from[1].Y - (baseLine - to[1].Y)) / (from[1].X - to[1].X);
			float intercept = baseLine - to[1].Y - slope * to[1].X;
			float pointY = baseLine - to[0].Y;
			float lineY = slope * to[0].X + intercept;

			// The two rotation ranges pick opposite sides of the line for the 0.6666667 brush;
			// exact multiples of 90 never reach here.
			if ((rotation > 0 && rotation < 90) || (rotation > 270 && rotation < 360))
			{
				if (pointY > lineY)
					brush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(path), 0.6666667f);
				else
					brush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(path));
			}
			else if (rotation > 90 && rotation < 270)
			{
				if (pointY < lineY)
					brush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(path), 0.6666667f);
				else
					brush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(path));
			}
		}

		// The quad is filled first and then outlined edge by edge, so the outline is drawn over
		// the fill.
		context.__n5feceb66ffc86f38d952786c(brush, path);
		context.__n5feceb66ffc86f38d952786c(pen, from[0], to[0]);
		context.__n5feceb66ffc86f38d952786c(pen, to[0], to[1]);
		context.__n5feceb66ffc86f38d952786c(pen, to[1], from[1]);
		context.__n5feceb66ffc86f38d952786c(pen, from[1], from[0]);
	}
}
