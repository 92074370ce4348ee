/*
 * Places a series' values around a circle and draws them as a closed smoothed line or a filled
 * area. ComputeRadarPoints walks pointCount points clockwise from the top in steps of 2π /
 * pointCount. It returns label tuples that DrawRadarLabels later hands to
 * BarLayout.PositionPointLabel. A missing point leaves a null gap in the line but puts the center
 * into the area polygon, which FillRadarArea turns into a path.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;


internal struct RadarChartHelper
{
	// Methods
	internal static ArrayList ComputeRadarPoints(IGraphicsCanvas canvas, ChartSeries series, Rectangle plotArea, int pointCount)
	{
		ChartArea chartArea = series.method_2();
		AccessLevel axisGroup = series.method_22();
		// method_22 of the series picks the axis pair: AccessLevel.Value0 uses method_1 and
		// method_9, and anything else uses method_2 and method_10.
		ChartAxis valueAxis, labelAxis;
		if (axisGroup == AccessLevel.Value0)
		{
			labelAxis = chartArea.method_1();
			valueAxis = chartArea.method_9();
		}
		else
		{
			labelAxis = chartArea.method_2();
			valueAxis = chartArea.method_10();
		}
		ArrayList labels = new ArrayList();
		double centerX = plotArea.X + (((double) plotArea.Width) / 2.0);
		double centerY = plotArea.Y + (((double) plotArea.Height) / 2.0);
		// The radius is half the plot width using integer division, regardless of height.
		double radius = plotArea.Width / 2;
		double angleStep = 6.2831853071795862 / ((double) pointCount);
		int seriesIndex = series.method_30();
		ArrayList linePoints = new ArrayList();
		ArrayList areaPoints = new ArrayList();
		DataPointCollection points = series.method_11();
		double angle = 1.5707963267948966;
		for (int i = 0; i < pointCount; i++)
		{
			DataPoint point = points.method_1(i);
			if (point != null)
			{
				// Distance is the value's offset from the axis minimum, as a share of the axis
				// span, times the radius. Example: value 50 on a 0 to 100 axis with radius 100
				// lies 50 from the center.
				double offset = Math.Abs(point.__na85700f27edee9e1be1fc1c1() - valueAxis.__n56e1a10eef361a7de3ba7295());
				double distance = (radius * offset) / (valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295());
				double x = centerX + (distance * Math.Cos(angle));
				double y = centerY - (distance * Math.Sin(angle));
				PointF item = new PointF((float) x, (float) y);
				linePoints.Add(item);
				areaPoints.Add(item);
				series.method_9().method_8((float) x, (float) y, series.method_9().__n6648c30e96b6009b6d393b84());
				// Labels sit on the same ray at 1.2 times the point's distance. DrawRadarLabels
				// reads the tuple by position.
				double labelX = centerX + ((distance * 1.2) * Math.Cos(angle));
				double labelY = centerY - ((distance * 1.2) * Math.Sin(angle));
				object[] label = new object[5];
				label[0] = seriesIndex;
				label[1] = i;
				label[2] = new PointF((float) labelX, (float) labelY);
				label[3] = labelAxis;
				label[4] = radius;
				labels.Add(label);
			}
			else
			{
				linePoints.Add(null);
				areaPoints.Add(new PointF((float) centerX, (float) centerY));
			}
			// After the last point, the first point is repeated at the top angle to close the
			// line.
			if (i == (pointCount - 1))
			{
				point = points.method_1(0);
				if (point != null)
				{
					double offset = Math.Abs(point.__na85700f27edee9e1be1fc1c1() - valueAxis.__n56e1a10eef361a7de3ba7295());
					double distance = (radius * offset) / (valueAxis.__nd3d27c4a5258b3c1648283f7() - valueAxis.__n56e1a10eef361a7de3ba7295());
					double closeX = centerX + (distance * Math.Cos(1.5707963267948966));
					double closeY = centerY - (distance * Math.Sin(1.5707963267948966));
					PointF closingPoint = new PointF((float) closeX, (float) closeY);
					linePoints.Add(closingPoint);
				}
				else
				{
					linePoints.Add(null);
				}
			}
			angle -= angleStep;
		}
		// Kinds other than ChartKind.const_59 get a smoothed line when more than one vertex
		// exists; const_59 is filled as an area.
		if (series.method_24() != ChartKind.const_59)
		{
			if (linePoints.Count > 1)
			{
				BarLayout.DrawSmoothedLine(canvas, series, linePoints, plotArea);
			}
		}
		else
		{
			FillRadarArea(canvas, areaPoints, series);
		}
		return labels;
	}

	internal static void DrawRadarLabels(IGraphicsCanvas canvas, ChartArea chartArea, ArrayList labels)
	{
		for (int i = 0; i < labels.Count; i++)
		{
			object[] label = (object[])labels[i];
			int seriesIndex = (int)label[0];
			int pointIndex = (int)label[1];
			PointF position = (PointF)label[2];
			ChartAxis axis = (ChartAxis)label[3];
			int radius = Convert.ToInt32(label[4]);
			BarLayout.PositionPointLabel(canvas, axis, seriesIndex, pointIndex, position, radius);
		}
	}

	private static void FillRadarArea(IGraphicsCanvas canvas, IList areaPoints, ChartSeries series)
	{
		// Area points are never null, so the cast to PointF holds for every entry.
		PointF[] polygon = new PointF[areaPoints.Count];
		for (int i = 0; i < areaPoints.Count; i++)
		{
			PointF point = (PointF)areaPoints[i];
			polygon[i] = point;
		}
		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(polygon);
		series.method_8().method_11(path);
		series.method_7().method_17(path);
	}
}
