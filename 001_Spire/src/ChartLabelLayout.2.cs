/*
 * Draws the value-axis grid of a radial chart as closed polygons, one ring per major and minor
 * unit step, with one vertex on each of count spokes. Where a grid level is hidden, it draws short
 * tick marks across each spoke instead. LayoutRadially works out the scale and ring radii and
 * walks the spokes clockwise from the top, while DrawSpokeTick places each tick.
 */
using System;
using System.Drawing;

internal partial struct ChartLabelLayout
{
	internal static void LayoutRadially(RenderContext3 context, AxisScale2 axis, Rectangle bounds, int count)
	{
		if (MathHelper3.IsEmptyRect(bounds))
		{
			return;
		}

		float majorTick = GetMajorTickHalfLength(axis.GetTextFormat().GetFont().Size);
		float minorTick = GetMinorTickHalfLength(axis.GetTextFormat().GetFont().Size);
		// Vertices go clockwise from the top (angle π/2) in steps of 2π/count; with count 4 they
		// sit at π/2, 0, -π/2 and -π.
		double step = 2 * Math.PI / count;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		// The division is on integers, so a width of 101 gives a radius of 50.
		double radius = bounds.Width / 2;

		double max;
		double min;
		double majorUnit;
		double minorUnit;
		// Stored limits and units apply only when the plot area has a fixed scale and this axis is
		// its value axis; they are mapped to log scale for a logarithmic axis.
		if (axis.GetPlotArea().HasFixedScale && object.ReferenceEquals(axis, axis.GetPlotArea().GetValueAxis()))
		{
			max = axis.IsLogarithmic() ? axis.ToLogScale(axis.MaxValue) : axis.MaxValue;
			min = axis.IsLogarithmic() ? axis.ToLogScale(axis.MinValue) : axis.MinValue;
			majorUnit = axis.IsLogarithmic() ? axis.ToLogScale(axis.MajorUnit) : axis.MajorUnit;
			minorUnit = axis.IsLogarithmic() ? axis.ToLogScale(axis.MinorUnit) : axis.MinorUnit;
		}
		else
		{
			max = axis.GetComputedMax();
			min = axis.GetComputedMin();
			majorUnit = axis.GetComputedMajorUnit();
			minorUnit = axis.GetComputedMinorUnit();
		}

		if (majorUnit > 0d)
		{
			// Rings start one unit above min, so no ring sits at the centre, and the last ring is
			// the largest step not above max.
			for (double value = min + majorUnit; value <= max; value = MathHelper3.SafeAdd(value, majorUnit))
			{
				// With min 0, max 100 and radius 50, the value 25 gives a ring radius of 12.5.
				double ringRadius = radius * Math.Abs(value - min) / (max - min);
				double angle = Math.PI / 2;
				PointF previous = PointF.Empty;
				for (int index = 0; index < count; index++)
				{
					if (axis.GetMajorGridLines().IsVisible())
					{
						PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
						if (index == 0)
						{
							// The first segment starts from the ring's last vertex, one step
							// counter-clockwise, which closes the polygon.
							previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + step)), (float)(centerY - ringRadius * Math.Sin(angle + step)));
						}
						// Segments shorter than a pixel in both directions are skipped and
						// previous is kept, so the next segment starts from the last drawn vertex.
						if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
						{
							axis.GetMajorGridLines().DrawLine(current, previous);
							previous = current;
						}
					}
					else if (axis.GetMajorTickMark() != FillKind3.None && !axis.GetMinorGridLines().IsVisible() && axis.ShowTickMarks())
					{
						// Major ticks are drawn only when both the major and minor gridlines are
						// hidden.
						DrawSpokeTick(axis, centerX, centerY, ringRadius, angle, majorTick);
					}
					angle -= step;
				}
			}
		}

		// Minor rings follow the same path; minor ticks only need the minor gridlines to be
		// hidden.
		if (minorUnit > 0d)
		{
			for (double value = min + minorUnit; value <= max; value = MathHelper3.SafeAdd(value, minorUnit))
			{
				double ringRadius = radius * Math.Abs(value - min) / (max - min);
				double angle = Math.PI / 2;
				PointF previous = PointF.Empty;
				for (int index = 0; index < count; index++)
				{
					if (axis.GetMinorGridLines().IsVisible())
					{
						PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
						if (index == 0)
						{
							previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + step)), (float)(centerY - ringRadius * Math.Sin(angle + step)));
						}
						if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
						{
							axis.GetMinorGridLines().DrawLine(current, previous);
							previous = current;
						}
					}
					else if (axis.GetMinorTickMark() != FillKind3.None && axis.ShowTickMarks())
					{
						DrawSpokeTick(axis, centerX, centerY, ringRadius, angle, minorTick);
					}
					angle -= step;
				}
			}
		}
	}

	private static void DrawSpokeTick(AxisScale2 axis, double centerX, double centerY, double distance, double angle, float halfLength)
	{
		// Each end lies halfLength to one side of the spoke at distance, at right angles to it.
		// For distance 3 and halfLength 4, both ends are 5 from the centre and atan(4/3) off the
		// spoke.
		double offset = Math.Atan(halfLength / distance);
		double length = Math.Sqrt(Math.Pow(distance, 2d) + Math.Pow((double)halfLength, 2d));
		PointF start = new PointF((float)(centerX + length * Math.Cos(angle + offset)), (float)(centerY - length * Math.Sin(angle + offset)));
		PointF end = new PointF((float)(centerX + length * Math.Cos(angle - offset)), (float)(centerY - length * Math.Sin(angle - offset)));
		axis.GetTickLine().DrawLine(start, end);
	}
}
