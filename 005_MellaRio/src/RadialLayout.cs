/*
 * Lays out one series as a radar chart. BuildRadialPoints places each data point on a spoke around
 * the centre of the bounds, then draws either a filled polygon or an outline path. It returns one
 * label record per drawn point, and DrawSegments later unpacks those records to place data labels.
 * Both methods depend on the same slot order inside each record.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct RadialLayout
{
	internal static ArrayList BuildRadialPoints(RenderContext2 context, DataSeries series, Rectangle bounds, int pointCount)
	{
		ChartModel chart = series.agxe();
		LegendPosition position = series.agxv();
		AxisScale labelScale;
		AxisScale valueScale;
		if (position == LegendPosition.Secondary)
		{
			labelScale = chart.__n3fdba35f04dc8c462986c992();
			valueScale = chart.alfd();
		}
		else
		{
			labelScale = chart.alex();
			valueScale = chart.alfe();
		}
		ArrayList labels = new ArrayList();
		double centerX = (double)bounds.X + (double)bounds.Width / 2.0;
		double centerY = (double)bounds.Y + (double)bounds.Height / 2.0;
		// Integer division happens before the conversion, so a width of 201 gives a radius of 100.
		double radius = (double)(bounds.Width / 2);
		double step = 6.2831853071795862 / (double)pointCount;
		int seriesIndex = series.agxx();
		ArrayList outline = new ArrayList();
		ArrayList polygon = new ArrayList();
		DataPointCollection points = series.agxm();
		// Starts at π/2, the top of the circle, and drops by step each pass; with four points they
		// fall at top, right, bottom and left.
		double angle = 1.5707963267948966;
		for (int i = 0; i < pointCount; i++)
		{
			DataPoint2 point = points.GetPoint(i);
			// A missing point leaves a gap in the outline but pulls the filled polygon in to the
			// centre.
			if (point == null)
			{
				outline.Add(null);
				polygon.Add(new PointF((float)centerX, (float)centerY));
			}
			else
			{
				double minimum = valueScale.__nf5ca38f748a1d6eaf726b8a4();
				double maximum = valueScale.__nb17ef6d19c7a5b1ee83b907c();
				double offset = Math.Abs(point.__n8527a891e224136950ff32ca() - minimum);
				// Scales the value's offset into the radius: with radius 100 and bounds 0 and 50,
				// a value of 25 lands 50 pixels out.
				double distance = radius * offset / (maximum - minimum);
				double x = centerX + distance * Math.Cos(angle);
				double y = centerY - distance * Math.Sin(angle);
				PointF location = new PointF((float)x, (float)y);
				outline.Add(location);
				polygon.Add(location);
				series.agxk().aewx((float)x, (float)y, (float)series.agxk().__nd4735e3a265e16eee03f5971());
				// Labels sit 20% further out than their point, along the same spoke.
				double labelX = centerX + distance * 1.2 * Math.Cos(angle);
				double labelY = centerY - distance * 1.2 * Math.Sin(angle);
				// The slot order here must match the casts in DrawSegments.
				object[] label = new object[]
				{
					seriesIndex,
					i,
					new PointF((float)labelX, (float)labelY),
					labelScale,
					radius
				};
				labels.Add(label);
			}
			// On the last pass the first point is appended again so the outline closes; the
			// polygon skips this because AddPolygon closes the figure itself.
			if (i == pointCount - 1)
			{
				DataPoint2 first = points.GetPoint(0);
				if (first == null)
				{
					outline.Add(null);
				}
				else
				{
					double minimum = valueScale.__nf5ca38f748a1d6eaf726b8a4();
					double maximum = valueScale.__nb17ef6d19c7a5b1ee83b907c();
					double offset = Math.Abs(first.__n8527a891e224136950ff32ca() - minimum);
					double distance = radius * offset / (maximum - minimum);
					double x = centerX + distance * Math.Cos(1.5707963267948966);
					double y = centerY - distance * Math.Sin(1.5707963267948966);
					outline.Add(new PointF((float)x, (float)y));
				}
			}
			angle -= step;
		}
		if (series.__n4a44dc15364204a80fe80e90() == TokenKind.RadarFilled)
		{
			FillPolygon(context, polygon, series);
		}
		else if (outline.Count > 1)
		{
			ChartLayout.RenderPath(context, series, outline, bounds);
		}
		return labels;
	}

	internal static void DrawSegments(RenderContext2 context, ChartModel chart, ArrayList labels)
	{
		for (int i = 0; i < labels.Count; i++)
		{
			object[] label = (object[])labels[i];
			int seriesIndex = (int)label[0];
			int pointIndex = (int)label[1];
			PointF location = (PointF)label[2];
			AxisScale scale = (AxisScale)label[3];
			// The radius was stored as a double, so it is converted back to an int here.
			int radius = Convert.ToInt32(label[4]);
			ChartLayout.PlaceDataLabel(context, scale, seriesIndex, pointIndex, location, radius);
		}
	}

	private static void FillPolygon(RenderContext2 context, IList points, DataSeries series)
	{
		PointF[] array = new PointF[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			PointF point = (PointF)points[i];
			array[i] = point;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(array);
		series.agxj().__n5feceb66ffc86f38d952786c(graphicsPath);
		series.agxi().__n5feceb66ffc86f38d952786c(graphicsPath);
	}
}
