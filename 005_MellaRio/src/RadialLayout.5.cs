/*
 * Places one point per chart element around a circle inside the bounds, scaling each value's
 * distance from the center between the range minimum and maximum. It then either fills the
 * resulting polygon or draws its outline. ComputePoints returns per-point entries that DrawPoints
 * later unpacks by position, so both methods must agree on the entry layout.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
	internal static ArrayList ComputePoints(RenderContext2 context, sprᾪ chart, Rectangle bounds, int count)
	{
		SeriesSource source = chart.ᜰ();
		AxisKind2 axisKind = chart.ᝃ();
		sprᩩ labelSource;
		sprᩩ rangeSource;
		if (axisKind == AxisKind2.None2)
		{
			labelSource = source.ᜑ();
			rangeSource = source.ᜰ();
		}
		else
		{
			labelSource = source.ᜱ();
			rangeSource = source.ᜣ();
		}
		// When ᜍ() is true, both limits pass through ChartRenderer.Log10Value before scaling.
		double maxValue;
		if (rangeSource.ᜍ())
		{
			maxValue = ChartRenderer.Log10Value(rangeSource.__n7d47d6f177ecfcc035affa0d());
		}
		else
		{
			maxValue = rangeSource.__n7d47d6f177ecfcc035affa0d();
		}
		double minValue;
		if (rangeSource.ᜍ())
		{
			minValue = ChartRenderer.Log10Value(rangeSource.__n9ba8e90e2376b82eff7294a5());
		}
		else
		{
			minValue = rangeSource.__n9ba8e90e2376b82eff7294a5();
		}
		ArrayList result = new ArrayList();
		double centerX = bounds.X + bounds.Width / 2.0;
		double centerY = bounds.Y + bounds.Height / 2.0;
		// This is integer division, so a width of 201 gives a radius of 100.
		double radius = bounds.Width / 2;
		double step = 6.2831853071795862 / count;
		int seriesIndex = chart.his();
		Pen pen = null;
		ArrayList outline = new ArrayList();
		ArrayList area = new ArrayList();
		sprẲ elements = chart.ᜐ();
		// Starts at the top (π/2) and steps clockwise because Y is subtracted; with a count of 4
		// the points fall at the top, right, bottom and left.
		double angle = 1.5707963267948966;
		for (int i = 0; i < count; i++)
		{
			ChartElement2 element = elements.ᜁ(i);
			if (element == null || element.__n956e6de7a9f35b6174829277() || element.GetTopBorderExplicit())
			{
				// A skipped element breaks the outline with null but pins the filled area to the
				// center.
				outline.Add(null);
				area.Add(new PointF((float)centerX, (float)centerY));
			}
			else
			{
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = LineDrawer.ᜀ(element.GetAxis());
				double offset = Math.Abs(element.__n31947bfb9e0da96472aaac41() - minValue);
				// For example, a minimum of 0, a maximum of 100, a value of 50 and a radius of 100
				// give a distance of 50, so the first point sits 50 above the center.
				double distance = radius * offset / (maxValue - minValue);
				double x = centerX + distance * Math.Cos(angle);
				double y = centerY - distance * Math.Sin(angle);
				PointF point = new PointF((float)x, (float)y);
				outline.Add(point);
				area.Add(point);
				AxisLabelLayout.DrawMarker(context, (float)x, (float)y, chart.hik(), (float)chart.hik().ᜄ(), false);
				result.Add(new object[5]
				{
					seriesIndex,
					i,
					point,
					labelSource,
					radius
				});
			}
			// After the last element, the first point is appended again to close the outline, or
			// null is appended if the first element is null or excluded.
			if (i == count - 1)
			{
				ChartElement2 first = elements.ᜁ(0);
				if (first == null || first.__n956e6de7a9f35b6174829277())
				{
					outline.Add(null);
				}
				else
				{
					double firstOffset = Math.Abs(first.__n31947bfb9e0da96472aaac41() - minValue);
					double firstDistance = radius * firstOffset / (maxValue - minValue);
					double firstX = centerX + firstDistance * Math.Cos(1.5707963267948966);
					double firstY = centerY - firstDistance * Math.Sin(1.5707963267948966);
					outline.Add(new PointF((float)firstX, (float)firstY));
				}
			}
			angle -= step;
		}
		if (chart.hiq() == (TokenKind)59)
		{
			FillArea(context, area, chart);
		}
		else
		{
			// The pen from the last drawn element outlines the whole series, because earlier pens
			// are disposed as they are replaced; chart.ᜬ() supplies a pen only when no element was
			// drawn.
			if (pen == null)
			{
				pen = LineDrawer.ᜀ(chart.ᜬ());
			}
			CurvePoints.ᜀ(context, chart, outline, pen, bounds);
		}
		if (pen != null)
		{
			pen.Dispose();
		}
		return result;
	}

	internal static void DrawPoints(RenderContext2 context, SeriesSource source, ArrayList points)
	{
		for (int i = 0; i < points.Count; i++)
		{
			object[] entry = (object[])points[i];
			int seriesIndex = (int)entry[0];
			int pointIndex = (int)entry[1];
			PointF center = (PointF)entry[2];
			sprᩩ labelSource = (sprᩩ)entry[3];
			// Convert.ToInt32 rounds the stored double radius to the nearest integer.
			int radius = Convert.ToInt32(entry[4]);
			CurvePoints.ᜀ(context, labelSource, seriesIndex, pointIndex, center, radius);
		}
	}

	private static void FillArea(RenderContext2 context, IList points, sprᾪ chart)
	{
		PointF[] array = new PointF[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			PointF pointF = (PointF)points[i];
			array[i] = pointF;
		}
		RectangleF rectangle = LineGroupBuilder.ᜀ(array);
		Brush brush = BrushFactory.ᜀ(chart.ᜏ(), rectangle);
		// The brush is disposed even if the fill throws; the outline is then drawn with a pen from
		// chart.ᜬ().
		try
		{
			context.ᜁ(brush, array);
		}
		finally
		{
			if (brush != null)
			{
				brush.Dispose();
			}
		}
		context.ᜆ(LineDrawer.ᜀ(chart.ᜬ()), array);
	}
}
