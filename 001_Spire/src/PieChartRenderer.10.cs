/*
 * Renders pie-family series: DrawPieChart refuses a series with invalid values, then dispatches on
 * chart type to the doughnut, pie, exploded pie, pie-of-pie and bar-of-pie routines. For a plain
 * pie, DrawPieSlices walks the points three times from the same first-slice angle. It builds hit
 * regions, a shared outline and label layout items, then slice outline paths, then label positions
 * and leader lines. ArrangeLabel shifts a label rectangle off rectangles already placed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct PieChartRenderer
{
	/// <summary>
	/// Multiplied by the pie radius to give the callout length passed to DrawCalloutLine.
	/// </summary>
	private static float MinStep;
	private static float MaxRatio;

	/// <summary>
	/// Renders a pie or doughnut series according to its chart type
	/// </summary>
	/// <param name="context">Render context of the chart</param>
	/// <param name="bounds">The bounded rectangle for the chart</param>
	/// <param name="series">The series to render</param>
	internal static void DrawPieChart(RenderContext2 context, Rectangle bounds, ChartSeries3 series)
	{
		ChartModel2 model = series.GetModel();
		ChartBuilder builder = model.GetBuilder();
		ChartGrouping grouping = series.GetGrouping();
		// Only the doughnut routines receive this list; the pie routines read points from the
		// series.
		IList seriesValuesList = builder.GetValidValues(grouping, new ChartType_Chart[] { series.GetChartType() });
		int invalidValuesCount = model.GetBuilder().CountInvalidValues(series, series.GetGrouping(), new ChartType_Chart[] { series.GetChartType() });
		// A single invalid value cancels the whole series, so nothing is drawn.
		if (invalidValuesCount != 0)
		{
			return;
		}

		ChartType_Chart chartType = series.GetChartType();
		switch (chartType)
		{
			case ChartType_Chart.Doughnut:
				DrawDoughnutSeries(context, model, bounds, seriesValuesList);
				break;
			case ChartType_Chart.DoughnutExploded:
				DrawDoughnutRing(context, model, bounds, seriesValuesList);
				break;
			case ChartType_Chart.Pie:
				PreparePie(context, model, bounds, series);
				DrawPieSlices(context, model, bounds, series);
				break;
			case ChartType_Chart.PieExploded:
				PreparePie(context, model, bounds, series);
				DrawPieSlices2(context, model, bounds, series);
				break;
			case ChartType_Chart.PiePie:
				DrawPie(context, model, bounds, series);
				break;
			case ChartType_Chart.PieBar:
				LayoutSlices(context, model, bounds, series);
				break;
		}
	}

	/// <summary>
	/// Renders the slices of a pie together with their labels and leader lines
	/// </summary>
	/// <param name="context">Render context of the chart</param>
	/// <param name="model">The chart</param>
	/// <param name="bounds">The rectangle for the pie</param>
	/// <param name="series">The series to render</param>
	private static void DrawPieSlices(RenderContext2 context, ChartModel2 model, Rectangle bounds, ChartSeries3 series)
	{
		int seriesIndex = series.GetIndex();
		// Sweeps are shares of the sum of absolute values, so a negative value takes space by its
		// magnitude.
		double seriesValuesSum = 0;
		PointCollection points = series.GetPoints();
		ArrayList layoutItems = new ArrayList();
		for (int j = 0; j < points.Count; j++)
		{
			seriesValuesSum += Math.Abs(points.GetItem(j).GetValue());
		}

		// GDI+ measures angles clockwise from the x-axis, so subtracting 90 starts a first-slice
		// angle of 0 at twelve o'clock; with 30, angle is -60 while arc, the same edge measured
		// counterclockwise, is 60.
		double angle = series.GetFirstSliceAngle() - 90f;
		double sweep = 0;
		double arc = 90 - series.GetFirstSliceAngle();
		GraphicsPath outline = new GraphicsPath();

		// Slice regions and label layout
		for (int i = 0; i < points.Count; i++)
		{
			DataPoint3 point = points.GetDataPoint(i);
			sweep = ComputeSweepAngle(points.GetItem(i).GetValue(), seriesValuesSum);
			// A zero sweep is drawn as 0.01 degrees so the slice still has a path, while angle
			// advances by the raw sweep.
			float drawnSweep = (float)(sweep == 0 ? 0.01 : sweep);
			if (point.GetExplosion() > 0)
			{
				PlaceLabel(point, bounds, angle, drawnSweep, arc);
			}

			GraphicsPath slicePath = new GraphicsPath();
			slicePath.AddPie(bounds, (float)angle, drawnSweep);
			point.GetHitPath().AddPath(slicePath);
			outline.AddPie(bounds, (float)angle, drawnSweep);
			if (point.GetExplosion() > 0)
			{
				context.Update();
			}

			ChartElement label = point.GetDataLabel();
			layoutItems.Add(new LayoutItem(label.Bounds, bounds, angle, sweep, true));
			angle += sweep;
			arc -= sweep;
		}

		// After arranging, an item may report IsMoved and new bounds, which the label pass uses
		// instead of the label's own bounds.
		LabelLayout2.Arrange(layoutItems);

		// Draw sectors
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		// The radius comes from the width alone.
		double radius = bounds.Width / 2d;
		angle = series.GetFirstSliceAngle() - 90f;
		sweep = 0;
		PointF arcStart = PointF.Empty;
		PointF arcEnd = PointF.Empty;
		PointF center = new PointF((float)centerX, (float)centerY);
		arc = 90 - series.GetFirstSliceAngle();
		for (int i = 0; i < points.Count; i++)
		{
			DataPoint3 point = points.GetDataPoint(i);
			sweep = ComputeSweepAngle(points.GetItem(i).GetValue(), seriesValuesSum);
			if (i == 0)
			{
				// Only the first slice computes its start point; later slices reuse the previous
				// end point, so neighbouring slices share an exact edge.
				arcStart = PolarToPoint(centerX, centerY, arc, radius);
			}
			arcEnd = PolarToPoint(centerX, centerY, arc - sweep, radius);
			if (point.GetExplosion() > 0)
			{
				PlaceLabel(point, bounds, angle, (float)(sweep == 0 ? 0.01 : sweep), arc);
			}
			if (sweep == 0)
			{
				// Unlike the first pass, the 0.01 replacement also advances angle and arc here.
				sweep = 0.01f;
			}

			GraphicsPath slicePath = new GraphicsPath();
			slicePath.AddLine(center, arcStart);
			slicePath.AddArc(bounds, (float)angle, (float)sweep);
			// A 360-degree sweep ends where it began, so the closing line back to the center is
			// skipped.
			if (sweep != 360)
			{
				slicePath.AddLine(arcEnd, center);
			}
			point.GetOutlinePath().AddPath(slicePath);

			if (point.GetExplosion() > 0)
			{
				context.Update();
			}

			// Next point
			angle += sweep;
			arc -= sweep;
			arcStart = arcEnd;
		}

		// Draw labels
		angle = 90f - series.GetFirstSliceAngle();
		// This pass uses the counterclockwise convention, so angle starts at 90 minus the
		// first-slice angle and decreases by each sweep.
		sweep = 0;
		float calloutLength = (float)(radius * MinStep);
		for (int i = 0; i < points.Count; i++)
		{
			DataPoint3 point = points.GetDataPoint(i);
			ChartElement label = point.GetDataLabel();
			if (!label.IsVisible())
			{
				// Hidden labels still advance the angle so later labels stay on their own slices.
				angle -= ComputeSweepAngle(point.GetValue(), seriesValuesSum);
				continue;
			}

			// The percentage is a fraction of one; a zero sum yields 0.01.
			double percentage = seriesValuesSum == 0 ? 0.01 : Math.Abs(point.GetValue()) / seriesValuesSum;
			sweep = ComputeSweepAngle(point.GetValue(), seriesValuesSum);
			// Mid-angle in radians; angle 90 and sweep 90 give 45 degrees, π/4.
			double midAngle = (angle - sweep / 2d) * Math.PI / 180d % (2 * Math.PI);
			double explosion = point.GetExplosion() / 100f;
			// Explosion is a percentage of the radius; 25 places the anchor at 1.25 times the
			// radius.
			double xvalue = (1d + explosion) * radius * Math.Cos(midAngle);
			double yvalue = (1d + explosion) * radius * Math.Sin(midAngle);
			RectangleF labelBounds = label.Bounds;
			bool moved = false;
			LayoutItem layoutItem = layoutItems[i] as LayoutItem;
			if (layoutItem != null && layoutItem.IsMoved())
			{
				moved = true;
				labelBounds = layoutItem.GetBounds();
			}

			FormatParagraph(context, model, seriesIndex, i, percentage, labelBounds, 0d);
			// Y is subtracted because screen y grows downward.
			label.Position = new PointF((float)(centerX + xvalue), (float)(centerY - yvalue));

			// A leader line is drawn unless the label is manually placed on both axes and was not
			// moved by layout.
			if (series.HasLeaderLines() && (!label.GetLayout().IsManualX() || !label.GetLayout().IsManualY() || moved))
			{
				DrawCalloutLine(context, series.GetLeaderLines(), outline, labelBounds, label.Position, calloutLength);
			}

			angle -= sweep;
		}
	}

	/// <summary>
	/// Moves a label rectangle away from the labels already placed
	/// </summary>
	/// <param name="placedLabels">Rectangles of the labels already placed</param>
	/// <param name="bounds">The label rectangle</param>
	/// <param name="angle">The angle of the slice</param>
	/// <param name="index">Index of the label</param>
	/// <returns>Returns the moved label rectangle</returns>
	private static RectangleF ArrangeLabel(ArrayList placedLabels, RectangleF bounds, double angle, int index)
	{
		// Brings the angle into the range up to zero; 45 becomes -315.
		if (angle > 0)
		{
			angle -= 360;
		}

		RectangleF result = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);

		// Reverse works in place, so the caller's list changes order on every call that matches.
		if (index % 2 == 0)
		{
			if ((angle < -90 && angle > -180) || (angle < -270 && angle > -360))
			{
				placedLabels.Reverse();
			}
		}

		if (index % 2 == 1)
		{
			if ((angle < 0 && angle > -90) || (angle < -180 && angle > -270))
			{
				placedLabels.Reverse();
			}
		}

		foreach (RectangleF placed in placedLabels)
		{
			if (!placed.IntersectsWith(result))
			{
				continue;
			}

			// Even indices move vertically, below the obstacle for angles between -180 and 0,
			// otherwise above. Odd indices move horizontally, left for angles between -270 and
			// -90, otherwise right.
			if (index % 2 == 0)
			{
				if (angle < 0 && angle > -180)
				{
					result.Y = placed.Y + placed.Height;
				}
				else
				{
					result.Y = placed.Y - result.Height;
				}
			}
			else
			{
				if (angle < -90 && angle > -270)
				{
					result.X = placed.X - result.Width;
				}
				else
				{
					result.X = placed.X + placed.Width;
				}
			}
		}

		return result;
	}
}
