/*
 * Draws the rings of a radar chart value axis as regular polygons centred in the bounds, first one
 * per major unit and then one per minor unit, each sized by how far its value lies between the
 * axis minimum and maximum. Where gridlines of that kind are hidden, short tick marks across each
 * vertex may be drawn instead in the axis line style. GetPolygonVertex places every vertex and
 * also serves GetTickEnds.
 */
using System;
using System.Drawing;

internal partial struct LayoutEngine
{
	/// <summary>
	/// Draws the polygon rings (or the tick marks standing in for them) of a radar chart value axis.
	/// </summary>
	internal static void DrawRegularPolygon(RenderContext context, AxisRange axis, Rectangle bounds, int sides)
	{
		if (GeometryHelper.CheckRectangleSize(bounds))
		{
			return;
		}

		// Tick half-lengths are scaled from the tick label font size, with different scales for
		// major and minor ticks.
		float majorTickLength = ScaleTo40Percent(axis.GetTickLabelFormat().GetFont().Size);
		float minorTickLength = ScaleTo28Percent(axis.GetTickLabelFormat().GetFont().Size);
		// Angle between neighbouring vertices, for example 72 degrees when sides is 5.
		double step = 2 * Math.PI / sides;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		// Integer division: a width of 101 gives a radius of 50, not 50.5.
		double radius = bounds.Width / 2;

		double maximum;
		double minimum;
		double majorUnit;
		double minorUnit;
		var group = axis.GetChartGroup();
		// A fixed scale on the group's own value axis uses the Scale properties, taken as log10 on
		// a logarithmic axis so the rings are evenly spaced in log space.
		if (group.IsScaleFixed && object.ReferenceEquals(axis, group.GetValueAxis()))
		{
			maximum = axis.IsLogarithmic() ? GeometryHelper.ComputeLog10(axis.ScaleMaximum) : axis.ScaleMaximum;
			minimum = axis.IsLogarithmic() ? GeometryHelper.ComputeLog10(axis.ScaleMinimum) : axis.ScaleMinimum;
			majorUnit = axis.IsLogarithmic() ? GeometryHelper.ComputeLog10(axis.ScaleMajorUnit) : axis.ScaleMajorUnit;
			minorUnit = axis.IsLogarithmic() ? GeometryHelper.ComputeLog10(axis.ScaleMinorUnit) : axis.ScaleMinorUnit;
		}
		else
		{
			maximum = axis.GetMaximum();
			minimum = axis.GetMinimum();
			majorUnit = axis.GetMajorUnit();
			minorUnit = axis.GetMinorUnit();
		}

		if (majorUnit > 0d)
		{
			// Starts one unit above the minimum, so no ring is drawn at the centre; a ring at the
			// maximum is drawn only if the running value reaches it exactly.
			for (double value = minimum + majorUnit; value <= maximum; value = GeometryHelper.RoundedSum(value, majorUnit))
			{
				// Example: minimum 0, maximum 100, value 40 and radius 50 give a ring radius of
				// 20.
				double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
				// Begins at the top vertex; decreasing the angle walks clockwise on screen.
				double angle = Math.PI / 2;
				PointF previous = PointF.Empty;
				for (int side = 0; side < sides; side++)
				{
					if (axis.GetMajorGridlines().IsVisible())
					{
						PointF current = GetPolygonVertex(centerX, centerY, ringRadius, angle);
						if (side == 0)
						{
							// Seeds the vertex one step counterclockwise, the last one the loop
							// reaches, so the first segment closes the polygon.
							previous = GetPolygonVertex(centerX, centerY, ringRadius, angle + step);
						}
						// Segments under one pixel on both axes are skipped without advancing
						// previous, so the next line starts at the last drawn vertex.
						if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
						{
							StrokeDrawing.DrawLine(context, current, previous, axis.GetMajorGridlines());
							previous = current;
						}
					}
					else if (axis.GetMajorTickMark() != Alignment6.None
						&& !axis.GetMinorGridlines().IsVisible()
						&& axis.IsVisible())
					{
						PointF tickStart;
						PointF tickEnd;
						// Major ticks appear only while the minor gridlines are hidden and the
						// axis is visible.
						GetTickEnds(centerX, centerY, ringRadius, angle, majorTickLength, out tickStart, out tickEnd);
						StrokeDrawing.DrawLine(context, tickStart, tickEnd, axis.GetAxisLine());
					}
					angle -= step;
				}
			}
		}

		if (minorUnit > 0d)
		{
			for (double value = minimum + minorUnit; value <= maximum; value = GeometryHelper.RoundedSum(value, minorUnit))
			{
				double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
				double angle = Math.PI / 2;
				PointF previous = PointF.Empty;
				for (int side = 0; side < sides; side++)
				{
					if (axis.GetMinorGridlines().IsVisible())
					{
						PointF current = GetPolygonVertex(centerX, centerY, ringRadius, angle);
						if (side == 0)
						{
							previous = GetPolygonVertex(centerX, centerY, ringRadius, angle + step);
						}
						if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
						{
							StrokeDrawing.DrawLine(context, current, previous, axis.GetMinorGridlines());
							previous = current;
						}
					}
					else if (axis.GetMinorTickMark() != Alignment6.None && axis.IsVisible())
					{
						PointF tickStart;
						PointF tickEnd;
						GetTickEnds(centerX, centerY, ringRadius, angle, minorTickLength, out tickStart, out tickEnd);
						StrokeDrawing.DrawLine(context, tickStart, tickEnd, axis.GetAxisLine());
					}
					angle -= step;
				}
			}
		}
	}

	private static PointF GetPolygonVertex(double centerX, double centerY, double distance, double angle)
	{
		double pointX = centerX + distance * Math.Cos(angle);
		// Subtracted because screen y grows downward.
		double pointY = centerY - distance * Math.Sin(angle);
		return new PointF((float)pointX, (float)pointY);
	}

	private static void GetTickEnds(double centerX, double centerY, double distance, double angle, float tickLength, out PointF start, out PointF end)
	{
		// Both ends sit tickLength to each side of the vertex, perpendicular to its spoke:
		// distance 30 and length 40 give ends 50 from the centre at about 53 degrees either side.
		double halfAngle = Math.Atan(tickLength / distance);
		double tickDistance = Math.Sqrt(Math.Pow(distance, 2d) + Math.Pow((double)tickLength, 2d));
		start = GetPolygonVertex(centerX, centerY, tickDistance, angle + halfAngle);
		end = GetPolygonVertex(centerX, centerY, tickDistance, angle - halfAngle);
	}
}
