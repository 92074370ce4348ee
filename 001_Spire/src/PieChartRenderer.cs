/*
 * Renders pie and doughnut style charts for a series, drawing once per group of series that share
 * an axis group and chart type. DrawPieChart picks the drawing routine by chart type. For Pie and
 * PieExploded, AdjustPlotArea first shrinks the rectangle, writes it back as the plot area bounds
 * and draws that area, and then the slices are drawn. DrawPieSlices makes three passes over the
 * data points: it fills the slices while collecting their outlines into one path, then strokes the
 * outlines, then places the labels and draws leader lines against that collected path.
 */
using System;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using System.Collections;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using LanvoDex;
using System.Drawing.Text;
using Spire.Presentation.Converter.Cells.Charts.Interface;

internal partial struct PieChartRenderer
{
	private static float ExplodeScale;
	private static float Gap;

	// Methods
	internal static void DrawPieChart(RenderContext3 context, Rectangle bounds, ChartSeries2 series)
	{
		ChartModel2 data = series.GetChartModel();
		// Gathers every series with the same axis group and chart type, so the doughnut routines
		// can draw the whole group in one call.
		IList c = data.GetSeriesCollection().GetSeries(series.GetAxisGroup(), new ChartType_Chart[] { series.GetChartType() });
		int index = data.GetSeriesCollection().IndexOfSeries(series, series.GetAxisGroup(), new ChartType_Chart[] { series.GetChartType() });
		// Only the first series of the group draws, so that later series in the group do not paint
		// the chart again.
		if (index != 0)
		{
			return;
		}
		switch (series.GetChartType())
		{
			case ChartType_Chart.Doughnut:
				DrawDoughnut(context, data, bounds, c);
				return;

			case ChartType_Chart.DoughnutExploded:
				DrawExplodedDoughnut(context, data, bounds, c);
				return;

			case ChartType_Chart.Pie:
				AdjustPlotArea(data, ref bounds, series);
				data.GetPlotArea().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
				ChartBoundsHelper.Draw(context, data.GetPlotArea());
				DrawPieSlices(context, data, bounds, series);
				return;

			case ChartType_Chart.PiePie:
				DrawPieSlices3(context, data, bounds, series);
				return;

			case ChartType_Chart.PieExploded:
				AdjustPlotArea(data, ref bounds, series);
				data.GetPlotArea().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
				ChartBoundsHelper.Draw(context, data.GetPlotArea());
				DrawPieSlices2(context, data, bounds, series);
				return;

			case ChartType_Chart.PieBar:
				DrawPieSlices4(context, data, bounds, series);
				return;
		}
	}

	internal static void AdjustPlotArea(ChartModel2 model, ref Rectangle bounds, ChartSeries2 series)
	{
		if (bounds.Width <= 0)
		{
			return;
		}
		if (bounds.Height <= 0)
		{
			return;
		}
		if (!series.HasDataLabels())
		{
			return;
		}
		if (!model.GetPlotArea().IsAutoLayout())
		{
			return;
		}
		// Changes bounds only when labels are shown and the layout is automatic, leaving room for
		// the labels.
		int border = 9;
		bounds.X += border;
		bounds.Y += border;
		bounds.Width -= 2 * border;
		bounds.Height -= 2 * border;
		int small = 0;
		// The margin depends on the shorter side. For 300x200, the 9 pixel border leaves 282x182,
		// so size is 182 and small is Floor(102/100*7) = 7, giving 268x168. For size 250, small is
		// Ceiling(11.9) = 12. For size 50, small is -Ceiling(1.8) = -2, which enlarges the
		// rectangle by 2 pixels on each side.
		int size = bounds.Width;
		if (bounds.Width > bounds.Height)
		{
			size = bounds.Height;
		}
		if (size >= 80)
		{
			if (size >= 200)
			{
				small = MathUtil.Ceiling((size - 80) / 100f * 7f);
			}
			else
			{
				small = MathUtil.Floor((size - 80) / 100f * 7f);
			}
		}
		else
		{
			small = -MathUtil.Ceiling((80 - size) / 100f * 6f);
		}
		bounds.X += small;
		bounds.Y += small;
		bounds.Width -= 2 * small;
		bounds.Height -= 2 * small;
		// Clamps each side to at least 10 so later drawing never gets an empty or negative
		// rectangle.
		int minSize = 10;
		if (bounds.Width < minSize)
		{
			bounds.Width = minSize;
		}
		if (bounds.Height < minSize)
		{
			bounds.Height = minSize;
		}
	}

	private static void DrawPieSlices(RenderContext3 context, ChartModel2 model, Rectangle bounds, ChartSeries2 series)
	{
		int seriesIndex = series.GetIndex();
		double num = 0.0;
		PointCollection data = series.GetDataPoints();
		for (int i = 0; i < data.Count; i++)
		{
			// The total uses absolute values, so negative points still take up a share of the pie.
			num += Math.Abs(data.GetItem(i).GetValue());
		}
		// GDI+ measures angles clockwise from the x-axis, so subtracting 90 starts the first slice
		// at the top. The sweep variable tracks the same edge as a counterclockwise angle for
		// PolarToPoint.
		double start = series.GetFirstSliceAngle() - 90f;
		double num4 = 0.0;
		double sweep = 90 - series.GetFirstSliceAngle();
		GraphicsPath path = new GraphicsPath();
		for (int num5 = 0; num5 < data.Count; num5++)
		{
			DataPoint2 data2 = data.GetPoint(num5);
			num4 = ToSweepAngle(data.GetItem(num5).GetValue(), num);
			GraphicsPath path3 = new GraphicsPath();
			// A zero sweep is replaced by 0.01 so the pie and bounds calls still receive a slice
			// with some width.
			path3.AddPie(bounds, (float)start, (float)((num4 == 0.0) ? 0.01 : num4));
			RectangleF rec = GetSliceBounds(bounds, (float)start, (double)(float)((num4 == 0.0) ? 0.01 : num4));
			Brush b = BrushFactory.CreateBrush(data2.GetFill(), rec);
			if (data2.GetExplosion() > 0)
			{
				PositionLabel(data2, bounds, start, (double)(float)((num4 == 0.0) ? 0.01 : num4), sweep);
				context.FillPath(b, path3);
				path.AddPath(path3, false);
				// Resets the context transform after an exploded slice so the slices drawn after
				// it do not inherit it.
				context.ResetTransform();
			}
			else
			{
				context.FillPath(b, path3);
				path.AddPath(path3, false);
			}
			start += num4;
			sweep -= num4;
		}

		double num10 = bounds.X + (bounds.Width / 2.0);
		double num11 = bounds.Y + (bounds.Height / 2.0);
		double num6 = bounds.Width / 2.0;
		start = series.GetFirstSliceAngle() - 90f;
		num4 = 0.0;
		PointF point = PointF.Empty;
		PointF empty = PointF.Empty;
		PointF point3 = new PointF((float)num10, (float)num11);
		sweep = 90 - series.GetFirstSliceAngle();
		bool flag2 = false;
		for (int num5 = 0; num5 < data.Count; num5++)
		{
			DataPoint2 data3 = data.GetPoint(num5);
			Pen pen = PenFactory.CreatePen(data3.GetLine());
			num4 = ToSweepAngle(data.GetItem(num5).GetValue(), num);
			// point holds the previous slice's end edge, which becomes the start edge of the next
			// outline. It is seeded from the first slice's start angle.
			if (num5 == 0)
			{
				point = PolarToPoint(num10, num11, sweep, num6);
			}
			empty = PolarToPoint(num10, num11, sweep - num4, num6);
			if (data3.GetExplosion() > 0)
			{
				PositionLabel(data3, bounds, start, (double)(float)((num4 == 0.0) ? 0.01 : num4), sweep);
			}
			if ((num4 == 0.0) && data3.GetLine().IsVisible())
			{
				context.DrawLine(pen, point3.X, point3.Y, empty.X, empty.Y);
			}
			else if (data3.GetLine().IsVisible())
			{
				GraphicsPath path2 = new GraphicsPath();
				// A single slice of 360 degrees is drawn as a plain arc, with no radial lines to
				// the center.
				if (num4 == 360.0)
				{
					path2.AddArc(bounds, (float)start, (float)num4);
				}
				else
				{
					path2.AddLine(point3, point);
					path2.AddArc(bounds, (float)start, (float)num4);
					path2.AddLine(empty, point3);
				}
				context.DrawPath(pen, path2);
			}
			// A one pixel black dot is drawn at the center just once, for the first non-exploded
			// point with a visible outline.
			if (!flag2 && data3.GetLine().IsVisible() && (data3.GetExplosion() <= 0))
			{
				context.FillPie(new SolidBrush(Color.Black), point3.X - 0.5f, point3.Y - 0.5f, 1f, 1f, 0f, 360f);
				flag2 = true;
			}
			if (data3.GetExplosion() > 0)
			{
				context.ResetTransform();
			}
			start += num4;
			sweep -= num4;
			point = empty;
		}

		// Labels walk the circle counterclockwise from the first edge, so each slice's middle
		// angle is start minus half its sweep.
		start = 90f - series.GetFirstSliceAngle();
		num4 = 0.0;
		float single4 = (float)(num6 * ExplodeScale);
		for (int num13 = 0; num13 < data.Count; num13++)
		{
			BoundsHolder data5 = data.GetPoint(num13).GetLabel();
			num4 = ToSweepAngle(data.GetItem(num13).GetValue(), num);
			if (data5.IsShown())
			{
				double num21;
				// This is the point's fraction of the total. For values -1 and 3 the total is 4,
				// so the first point gets 0.25. When the total is zero, every point gets 0.01.
				if (num == 0.0)
				{
					num21 = 0.01;
				}
				else
				{
					num21 = Math.Abs(data.GetItem(num13).GetValue()) / num;
				}
				double num7 = num21;
				double num8 = ((start - (num4 / 2.0)) * 3.1415926535897931) / 180.0;
				num8 %= 6.2831853071795862;
				double num9 = num6 * Math.Cos(num8);
				double num12 = num6 * Math.Sin(num8);
				// Screen y grows downward, so the sine term is subtracted to place the anchor on
				// the circle.
				data5.Anchor = new PointF((float)(num10 + num9), (float)(num11 - num12));
				RectangleF ef4 = data5.Bounds;
				DrawText(context, model, seriesIndex, num13, num7, ef4, 0.0);
				// A connector is drawn only when both leader endpoints are set. It uses the
				// collected slice outlines and a radius scaled by ExplodeScale.
				if ((series.HasLeaderLines() && !data5.LeaderStart.IsEmpty) && !data5.LeaderEnd.IsEmpty)
				{
					DrawConnector(context, series.GetLeaderLines(), path, ef4, data5.Anchor, single4);
				}
			}
			start -= num4;
		}
	}
}
