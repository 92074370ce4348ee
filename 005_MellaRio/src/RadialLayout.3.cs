/*
 * Lays out one radar-chart series and draws its line or filled area. Points start at the top
 * (angle π/2) and go clockwise by 2π/count, each at a distance from the center that scales its
 * value's offset from the scale minimum to the scale range. Missing points leave a null gap in the
 * line list and put the center in the fill list. LayoutPoints returns one object[] {seriesIndex,
 * pointIndex, location, axisNode, radius} per plotted point, which DrawPoints later unpacks in
 * that same order.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
	internal static ArrayList LayoutPoints(RenderContext context, CellItem item, Rectangle bounds, int count)
	{
		ChartSeries series = item.mmv();
		Orientation2 orientation = item.mno();
		LayoutNode axisNode;
		LayoutNode scaleNode;
		// The item's orientation picks which pair of series nodes supplies the axis and the scale.
		if (orientation == Orientation2.Primary)
		{
			axisNode = series.agaz();
			scaleNode = series.agbg();
		}
		else
		{
			axisNode = series.agba();
			scaleNode = series.agbh();
		}
		double maximum = scaleNode.__n3fdba35f04dc8c462986c992()
			? MathHelper3.axad(scaleNode.__nb17ef6d19c7a5b1ee83b907c())
			: scaleNode.__nb17ef6d19c7a5b1ee83b907c();
		double minimum = scaleNode.__n3fdba35f04dc8c462986c992()
			? MathHelper3.axad(scaleNode.__nf5ca38f748a1d6eaf726b8a4())
			: scaleNode.__nf5ca38f748a1d6eaf726b8a4();
		ArrayList result = new ArrayList();
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		// Integer division before widening, so a width of 201 gives a radius of 100.
		double radius = bounds.Width / 2;
		// With count 4 the step is π/2, so the angles are π/2, 0, -π/2 and -π: top, right, bottom,
		// left.
		double step = 2 * Math.PI / count;
		int seriesIndex = item.mnr();
		Pen pen = null;
		ArrayList linePoints = new ArrayList();
		ArrayList fillPoints = new ArrayList();
		ColumnInfo2 column = item.mnd();
		double angle = Math.PI / 2;
		for (int i = 0; i < count; i++)
		{
			DataPoint2 point = column.oni(i);
			if (point == null || point.__n5feceb66ffc86f38d952786c() || point.xil())
			{
				linePoints.Add(null);
				fillPoints.Add(new PointF((float)centerX, (float)centerY));
			}
			else
			{
				// Each plotted point makes a new pen and disposes the previous one, so the line is
				// drawn with the pen of the last plotted point.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = LineRenderer.xgo(point.xig());
				// Example: minimum 0, maximum 100, value 50 and radius 100 give a distance of 50;
				// at angle π/2 that is 50 pixels straight above the center.
				double distance = radius * Math.Abs(point.__n8527a891e224136950ff32ca() - minimum) / (maximum - minimum);
				double x = centerX + distance * Math.Cos(angle);
				// Sine is subtracted because screen y grows downward.
				double y = centerY - distance * Math.Sin(angle);
				PointF location = new PointF((float)x, (float)y);
				linePoints.Add(location);
				fillPoints.Add(location);
				BorderPainter.mkp(context, (float)x, (float)y, item.mnb(), (float)item.mnb().__nd4735e3a265e16eee03f5971(), false);
				result.Add(new object[] { seriesIndex, i, location, axisNode, radius });
			}
			// After the last point, the first point is appended again at angle π/2 so the line
			// closes back to the top.
			if (i == count - 1)
			{
				DataPoint2 first = column.oni(0);
				if (first == null || first.__n5feceb66ffc86f38d952786c())
				{
					linePoints.Add(null);
				}
				else
				{
					double distance = radius * Math.Abs(first.__n8527a891e224136950ff32ca() - minimum) / (maximum - minimum);
					double x = centerX + distance * Math.Cos(Math.PI / 2);
					double y = centerY - distance * Math.Sin(Math.PI / 2);
					linePoints.Add(new PointF((float)x, (float)y));
				}
			}
			angle -= step;
		}
		if (item.mnp() == CellKind4.RadarFilled)
		{
			FillPolygon(context, fillPoints, item);
		}
		else
		{
			// If no point was plotted, the item's own pen is used for the line.
			if (pen == null)
			{
				pen = LineRenderer.xgo(item.mmz());
			}
			ChartRenderer.azyo(context, item, linePoints, pen, bounds);
		}
		if (pen != null)
		{
			pen.Dispose();
		}
		return result;
	}

	/// <summary>
	/// Draws each entry that LayoutPoints returned.
	/// </summary>
	internal static void DrawPoints(RenderContext context, ChartSeries series, ArrayList points)
	{
		for (int i = 0; i < points.Count; i++)
		{
			object[] entry = (object[])points[i];
			int seriesIndex = (int)entry[0];
			int pointIndex = (int)entry[1];
			PointF location = (PointF)entry[2];
			LayoutNode node = (LayoutNode)entry[3];
			// The radius is stored as a boxed double, so Convert.ToInt32 is used here; a direct
			// (int) cast would throw.
			int radius = Convert.ToInt32(entry[4]);
			ChartRenderer.azyo(context, node, seriesIndex, pointIndex, location, radius);
		}
	}

	/// <summary>
	/// Copies the points into an array, fills the polygon with a brush sized to its bounds, then
	/// draws its outline.
	/// </summary>
	private static void FillPolygon(RenderContext context, IList points, CellItem item)
	{
		PointF[] polygon = new PointF[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			polygon[i] = (PointF)points[i];
		}
		RectangleF area = BoundsCalculator.kbf(polygon);
		Brush brush = BrushFactory.ucw(item.mna(), area);
		try
		{
			context.__n6b86b273ff34fce19d6b804e(brush, polygon);
		}
		finally
		{
			if (brush != null)
			{
				brush.Dispose();
			}
		}
		context.__n4b227777d4dd1fc61c6f884f(LineRenderer.xgo(item.mmz()), polygon);
	}
}
