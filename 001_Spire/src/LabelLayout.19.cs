/*
 * Builds and draws the 3D geometry for chart markers and the connecting bands between series
 * points. LayoutLeftLabels computes eight corners of a box whose back face can be narrowed by
 * factor, and passes them to DrawShadedCube. LayoutRightLabels samples an ellipse for a front and
 * a factor-scaled back outline, and passes both to DrawPolarCurve. Both map a horizontal position
 * to a distance from the plot centre plus a side code before calling GetCornerPoint.
 * DrawSeriesPolygons walks point entries in order and has DrawConnectorLines fill a quadrilateral
 * between each consecutive pair, picking a brush from the chart rotation.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class LabelLayout
{
	private static void LayoutLeftLabels(RenderContext5 context, DataPoint2 point, ChartData chart, float originX, float offsetY, float start, float thickness, float size, int index, int count, float factor)
	{
		float barSize = size * chart.GetGapPercent() / 100f;
		PointF[] corners = new PointF[8];
		float center = chart.GetPlotArea().GetCenterX();
		AxisRange axis = chart.GetValueAxis();
		float front = start;
		// The back face is inset by thickness*(1-factor)/2 and later steps by thickness*factor, so
		// its midpoint stays at start + thickness/2; with thickness 20 and factor 0.5 it starts at
		// start+5 and spans 10.
		float back = start + thickness * (1f - factor) / 2f;
		float rowHeight = chart.GetPlotArea().GetHeight() / count;
		float middle = count / 2f;

		// Mirrors the index on a reversed axis, for example index 1 of count 4 becomes 4.
		if (axis.IsReversed())
		{
			index = count + 1 - index;
		}

		// flipped can only be set on a non-reversed axis, for indexes in the lower half of the
		// rows.
		bool flipped = false;
		if (index <= middle && !axis.IsReversed())
		{
			flipped = true;
		}

		// With plot height 400, count 4, index 1, size 10 and gap 50 (barSize 5): rowHeight 100
		// and middle 2, so level = (-100 - 2.5 - 10)*2 = -225, negated to 225 because index 1 is
		// flipped.
		float level = ((index - middle) * rowHeight - barSize / 2f - size) * 2f;
		int nearSide;
		int farSide;
		if (flipped)
		{
			level = -level;
			nearSide = 0;
			farSide = 1;
		}
		else
		{
			nearSide = 3;
			farSide = 2;
		}

		// Front corners of one edge lie 2*size apart, in the direction matching flipped.
		float step = flipped ? -size * 2f : size * 2f;
		int shift = 3;
		PointF corner = PointF.Empty;
		float x;
		int side;

		// Pass 0 fills corners 0 and 3 at x = start; pass 1 fills corners 1 and 2 at x = start +
		// thickness. Back corners go in the same slots plus 4 and are shifted down by offsetY.
		for (int row = 0; row < 2; row++)
		{
			if (front <= center)
			{
				// GetCornerPoint receives twice the distance from the plot centre, plus a side
				// code telling which side of centre the edge is on.
				x = 2f * (center - front);
				side = nearSide;
			}
			else
			{
				x = 2f * (front - center);
				side = farSide;
			}
			corners[row] = GetCornerPoint(chart, originX, x, level, side);
			level += step;
			corners[row + shift] = GetCornerPoint(chart, originX, x, level, side);

			// level was advanced by step above and must be reset before the back corners are
			// placed.
			level = ((index - middle) * rowHeight - barSize / 2f - size) * 2f;
			if (flipped)
			{
				level = -level;
			}

			if (back <= center)
			{
				x = 2f * (center - back);
				side = nearSide;
			}
			else
			{
				x = 2f * (back - center);
				side = farSide;
			}
			corner = GetCornerPoint(chart, originX, x, AdjustLabelCoordinate(level, flipped, size, factor), side);
			corners[row + 4] = new PointF(corner.X, corner.Y + offsetY);
			// With factor 1 the back face repeats the front span. Otherwise both back corners
			// share one level, shifted by size*(1-factor). With factor 0 all four back corners
			// meet at the front's horizontal and vertical midpoint.
			if (factor == 1f)
			{
				level += step;
			}
			corner = GetCornerPoint(chart, originX, x, AdjustLabelCoordinate(level, flipped, size, factor), side);
			corners[row + shift + 4] = new PointF(corner.X, corner.Y + offsetY);

			// After pass 0 the second corner goes one slot on, so the corners run 0,1,2,3 around
			// the face.
			shift = 1;
			front += thickness;
			back += thickness * factor;
			level = ((index - middle) * rowHeight - barSize / 2f - size) * 2f;
			if (flipped)
			{
				level = -level;
			}
		}

		DrawShadedCube(context, chart, point, corners, offsetY);
	}

	private static void LayoutRightLabels(RenderContext5 context, DataPoint2 point, ChartData chart, float originX, float offsetY, float start, float thickness, float size, int index, int count, float factor)
	{
		float center = chart.GetPlotArea().GetCenterX();
		Hashtable frontPoints = new Hashtable();
		Hashtable backPoints = new Hashtable();
		float middleX = start + thickness / 2f;
		float barSize = size * chart.GetGapPercent() / 100f;
		AxisRange axis = chart.GetValueAxis();
		float rowHeight = chart.GetPlotArea().GetHeight() / count;
		float middle = count / 2f;

		if (axis.IsReversed())
		{
			index = count + 1 - index;
		}

		bool flipped = false;
		if (index <= middle && !axis.IsReversed())
		{
			flipped = true;
		}

		// Uses size/2 where the box layout uses size, because the ellipse extends ±size around
		// this level.
		float level = ((index - middle) * rowHeight - barSize / 2f - size / 2f) * 2f;
		int nearSide;
		int farSide;
		if (flipped)
		{
			level = -level;
			nearSide = 0;
			farSide = 1;
		}
		else
		{
			nearSide = 3;
			farSide = 2;
		}

		// Sampling 0..180 degrees and storing each point under both angle and 360-angle covers the
		// whole ellipse. The ContainsKey checks skip the repeated key 180, so each table ends with
		// keys 0 through 360.
		for (int angle = 0; angle <= 180; angle++)
		{
			double radians = angle * Math.PI / 180d;
			float offset = (float)(size * Math.Sin(radians));
			float edge = (float)(middleX + thickness / 2f * Math.Cos(radians));
			float x;
			int side;
			if (edge <= center)
			{
				x = 2f * (center - edge);
				side = nearSide;
			}
			else
			{
				x = 2f * (edge - center);
				side = farSide;
			}
			if (!frontPoints.ContainsKey(360 - angle))
			{
				frontPoints.Add(360 - angle, GetCornerPoint(chart, originX, x, ComputeLabelOffset(360 - angle, flipped, level, offset), side));
			}
			if (!frontPoints.ContainsKey(angle))
			{
				frontPoints.Add(angle, GetCornerPoint(chart, originX, x, ComputeLabelOffset(angle, flipped, level, offset), side));
			}

			// The back outline scales both the horizontal radius and the vertical extent by
			// factor, and its points are shifted down by offsetY.
			edge = (float)(middleX + thickness / 2f * factor * Math.Cos(radians));
			offset = (float)(size * factor * Math.Sin(radians));
			if (edge <= center)
			{
				x = 2f * (center - edge);
				side = nearSide;
			}
			else
			{
				x = 2f * (edge - center);
				side = farSide;
			}
			if (!backPoints.ContainsKey(360 - angle))
			{
				PointF corner = GetCornerPoint(chart, originX, x, ComputeLabelOffset(360 - angle, flipped, level, offset), side);
				corner.Y += offsetY;
				backPoints.Add(360 - angle, corner);
			}
			if (!backPoints.ContainsKey(angle))
			{
				PointF corner = GetCornerPoint(chart, originX, x, ComputeLabelOffset(angle, flipped, level, offset), side);
				corner.Y += offsetY;
				backPoints.Add(angle, corner);
			}
		}

		DrawPolarCurve(context, point, frontPoints, backPoints, offsetY);
	}

	/// <summary>
	/// Angles above 180 take the opposite sign of offset from angles at or below 180, and flipped
	/// swaps both signs. For example, value 50, offset 4, not flipped: angle 90 gives 54 and angle
	/// 270 gives 46.
	/// </summary>
	private static float ComputeLabelOffset(int angle, bool flipped, float value, float offset)
	{
		if (flipped)
		{
			if (angle > 180)
			{
				return value + offset;
			}
			return value - offset;
		}
		if (angle > 180)
		{
			return value - offset;
		}
		return value + offset;
	}

	/// <summary>
	/// Pushes the coordinate by size*(1-factor), down when flipped and up otherwise. Factor 1
	/// leaves it unchanged; size 10 and factor 0.5 give ±5.
	/// </summary>
	private static float AdjustLabelCoordinate(float value, bool flipped, float size, float factor)
	{
		if (flipped)
		{
			value -= size * (1f - factor);
		}
		else
		{
			value += size * (1f - factor);
		}
		return value;
	}

	/// <summary>
	/// Each item is either null or an object array of a DataPoint2 and its PointF edge. Fewer than
	/// two items can form no band.
	/// </summary>
	private static void DrawSeriesPolygons(RenderContext5 context, ChartData chart, IList items)
	{
		if (items.Count <= 1)
		{
			return;
		}

		PointF[] previous = null;
		int first = 0;
		// Skips leading nulls so the first real entry becomes the starting edge.
		while (first < items.Count)
		{
			if (items[first] != null)
			{
				object[] entry = (object[])items[first];
				previous = (PointF[])entry[1];
				first++;
				break;
			}
			first++;
		}

		for (int loop = first; loop < items.Count; loop++)
		{
			// A null breaks the chain, so the next entry gets a null previous edge and
			// DrawConnectorLines draws nothing for it.
			if (items[loop] == null)
			{
				previous = null;
				continue;
			}
			object[] entry = (object[])items[loop];
			DataPoint2 point = (DataPoint2)entry[0];
			PointF[] points = (PointF[])entry[1];
			DrawConnectorLines(context, chart, point, previous, points);
			previous = points;
		}
	}

	private static void DrawConnectorLines(RenderContext5 context, ChartData chart, DataPoint2 point, PointF[] previous, PointF[] current)
	{
		if (previous == null || current == null || point == null)
		{
			return;
		}

		Angles fill = point.GetFill();
		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(new PointF[] { previous[0], current[0], current[1], previous[1] });
		path.CloseAllFigures();
		Brush brush = BrushFactory.CreateBrush(fill, PathHelper.GetBounds(path));
		Pen pen = Painter.CreatePen(point.GetLine());

		// At 0, 180 and 360 degrees the brush depends on whether current[1] lies below current[0];
		// at 180 the choice is inverted. Other rotations keep the plain brush unless a branch
		// below replaces it.
		int rotation = chart.GetRotation();
		if (rotation == 0 || rotation == 360 || rotation == 180)
		{
			bool shaded = current[1].Y > current[0].Y ? rotation != 180 : rotation == 180;
			brush = shaded
				? BrushFactory.CreateBrush(fill, PathHelper.GetBounds(path), 0.6666667f)
				: BrushFactory.CreateBrush(fill, PathHelper.GetBounds(path));
		}
		else if (rotation == 90 || rotation == 270)
		{
			brush = current[0].Y > previous[0].Y
				? BrushFactory.CreateBrush(fill, PathHelper.GetBounds(path))
				: BrushFactory.CreateBrush(fill, PathHelper.GetBounds(path), 0.6666667f);
		}
		else if (previous[1].X != current[1].X && previous[1].Y != current[1].Y)
		{
			float baseLine = 0f;
			// Y values are negated about baseLine 0 so that up is positive. slope and intercept
			// describe the line through previous[1] and current[1], and projected is that line's
			// height at current[0].X.
			float slope = (baseLine - previous[1].Y - (baseLine - current[1].Y)) / (previous[1].X - current[1].X);
			float intercept = baseLine - current[1].Y - slope * current[1].X;
			float top = baseLine - current[0].Y;
			float projected = slope * current[0].X + intercept;

			// Between 0 and 90 or between 270 and 360, the brush with the 0.6666667 argument is
			// used when current[0] is above the line. Between 90 and 270 it is used when
			// current[0] is below it.
			if ((rotation > 0 && rotation < 90) || (rotation > 270 && rotation < 360))
			{
				brush = top > projected
					? BrushFactory.CreateBrush(fill, PathHelper.GetBounds(path), 0.6666667f)
					: BrushFactory.CreateBrush(fill, PathHelper.GetBounds(path));
			}
			else if (rotation > 90 && rotation < 270)
			{
				brush = top < projected
					? BrushFactory.CreateBrush(fill, PathHelper.GetBounds(path), 0.6666667f)
					: BrushFactory.CreateBrush(fill, PathHelper.GetBounds(path));
			}
		}

		// The quadrilateral is filled first and then outlined edge by edge with the point's line
		// pen.
		context.FillPath(brush, path);
		context.DrawLine(pen, previous[0], current[0]);
		context.DrawLine(pen, current[0], current[1]);
		context.DrawLine(pen, current[1], previous[1]);
		context.DrawLine(pen, previous[1], previous[0]);
	}
}
