/*
 * Renders a vertical value axis: the axis line, a label at each tick whose spacing matches the
 * major unit, a major tick mark at each tick that is not skipped, and minor tick marks along the
 * whole axis. DrawCellText drives the work. It places each tick by its fraction of the
 * minimum-to-maximum range, scaled to the plot height. It calls the four-argument DrawUnderline
 * for each tick and the five-argument one once after the loop. Both helpers pick the side of the
 * axis line to draw on by comparing the axis x with the plot's horizontal center.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
	internal static void DrawCellText(RenderContext context, ValueRange axis)
	{
		if (axis.GetChart().GetOptions().IsHidden())
		{
			return;
		}
		ChartModel2 chart = axis.GetChart();
		TokenKind chartType = chart.GetChartType();
		IBoxMetrics plotBounds = chart.GetPlotBounds();
		PointF origin = ChartLabelLayout.ComputeLabelAnchor(chart);
		PenFactory.DrawLine(context, origin.X, origin.Y, origin.X, origin.Y - plotBounds.GetHeight(), axis.GetLineFormat());
		TextStyle textStyle = axis.GetTextStyle();
		DataSeries series = chart.GetSeries().GetItem(0);
		DataPoint3 point = series.GetPoints().GetItem(0);
		// The first point of the first series supplies the number format. Without a point, the
		// format is empty and not source-linked.
		string numberFormat = point != null ? point.GetNumberFormat() : "";
		bool sourceLinked = point != null && point.IsSourceLinked();
		bool usePointFormat = false;
		if (textStyle.IsLinkedToSource() && point != null)
		{
			usePointFormat = true;
		}
		float labelX = 0f;
		TextAlignment alignment = TextAlignment.Right;
		// An axis right of the plot center gets left-aligned labels starting one major tick length
		// to its right. Otherwise labels are right-aligned and end one tick length to its left.
		if (origin.X > chart.GetPlotBounds().GetCenterX())
		{
			alignment = TextAlignment.Left;
			labelX = origin.X;
			labelX += axis.GetMajorTickLength();
		}
		else
		{
			labelX = origin.X - axis.LabelWidth;
			labelX -= axis.GetMajorTickLength();
		}
		ArrayList tickValues = axis.TickValues;
		double maximum = axis.IsLogScale() ? MathHelper2.ToLogScale(axis.GetMaximum()) : axis.GetMaximum();
		double minimum = axis.IsLogScale() ? MathHelper2.ToLogScale(axis.GetMinimum()) : axis.GetMinimum();
		double majorUnit = axis.IsLogScale() ? MathHelper2.ToLogScale(axis.GetMajorUnit()) : axis.GetMajorUnit();
		for (int index = 0; index < axis.TickValues.Count; index++)
		{
			double tick = (double)axis.TickValues[index];
			double value = axis.IsLogScale() ? MathHelper2.ToLogValue(tick) : tick;
			// From index 2 on, a tick is compared with the previous one, and indices 0 and 1 with
			// the next one. If the gap is not exactly the major unit, both the label and the major
			// tick mark are skipped.
			if (index - 1 > 0)
			{
				if (Math.Abs(MathHelper2.TickDistance(tick, Convert.ToDouble(tickValues[index - 1]))) != majorUnit)
				{
					continue;
				}
			}
			else if (index + 1 < tickValues.Count)
			{
				if (Math.Abs(MathHelper2.TickDistance(tick, Convert.ToDouble(tickValues[index + 1]))) != majorUnit)
				{
					continue;
				}
			}
			// Example: minimum 0, maximum 100, tick 25 and height 200 give 50. Not reversed, that
			// is origin.Y - 50, counted up from the bottom. Reversed, it is origin.Y - 200 + 50,
			// counted down from the top.
			float labelY = (float)((tick - minimum) / (maximum - minimum) * chart.GetPlotBounds().GetHeight());
			if (axis.IsReversed())
			{
				labelY = origin.Y - plotBounds.GetHeight() + labelY;
			}
			else
			{
				labelY = origin.Y - labelY;
			}
			// Only the label depends on the label mode; the major tick mark below is still drawn
			// when labels are off.
			if (axis.GetTickLabelMode() != LayoutMode2.None)
			{
				if (ChartLayoutHelper.Arrange(chartType))
				{
					// When Arrange is true for the chart type, the value is divided by 100 and the
					// point format is dropped, so 50 becomes 0.5.
					value /= 100d;
					numberFormat = "";
				}
				if (!axis.IsLogScale())
				{
					// Scales by ten to the display unit's exponent; an exponent of 3 turns 2 into
					// 2000. Log axes skip this step.
					value = value * Math.Pow(10d, (double)(int)axis.GetDisplayUnit().GetExponent());
				}
				Color color = textStyle.GetColor();
				string text;
				if (usePointFormat)
				{
					text = TextFormatter.FormatValue(axis.GetChart().GetWorkbook(), value, numberFormat, sourceLinked);
					color = TextFormatter.ResolveColor(value, numberFormat, color);
				}
				else
				{
					text = FormatCellText(axis, value);
					color = TextFormatter.ResolveColor(value, textStyle.GetNumberFormat(), color);
				}
				// The label box spans the label width and is centered vertically on the tick's y.
				RectangleF bounds = new RectangleF(labelX, labelY - axis.LabelHeight / 2f, axis.LabelWidth, axis.LabelHeight);
				DrawRotatedString(context, Rectangle.Round(bounds), text, textStyle.GetRotation(), textStyle.GetFont(), color, alignment, TextAlignment.Center);
			}
			DrawUnderline(context, axis, origin.X, labelY);
		}
		DrawUnderline(context, axis, origin.X, origin.Y - plotBounds.GetHeight(), origin.Y);
	}

	private static void DrawUnderline(RenderContext context, ValueRange axis, float x, float y)
	{
		if (axis.GetMajorTickMark() == LabelPosition4.None)
		{
			return;
		}
		if (!axis.GetLineFormat().IsVisible())
		{
			return;
		}
		ChartModel2 chart = axis.GetChart();
		bool drawRight = false;
		bool drawLeft = false;
		// Cross draws on both sides. Inside draws toward the plot: right for an axis on the left
		// half, left otherwise. Outside draws the opposite way.
		switch (axis.GetMajorTickMark())
		{
		case LabelPosition4.Cross:
			drawRight = true;
			drawLeft = true;
			break;
		case LabelPosition4.Inside:
			drawRight = true;
			if (x > chart.GetPlotBounds().GetCenterX())
			{
				drawRight = false;
				drawLeft = true;
			}
			break;
		case LabelPosition4.Outside:
			drawLeft = true;
			if (x > chart.GetPlotBounds().GetCenterX())
			{
				drawLeft = false;
				drawRight = true;
			}
			break;
		}
		if (drawRight)
		{
			PenFactory.DrawLine(context, x, y, x + axis.GetMajorTickLength(), y, axis.GetLineFormat());
		}
		if (drawLeft)
		{
			PenFactory.DrawLine(context, x - axis.GetMajorTickLength(), y, x, y, axis.GetLineFormat());
		}
	}

	private static void DrawUnderline(RenderContext context, ValueRange axis, float x, float top, float bottom)
	{
		if (axis.GetMinorTickMark() == LabelPosition4.None)
		{
			return;
		}
		if (!axis.GetLineFormat().IsVisible())
		{
			return;
		}
		ChartModel2 chart = axis.GetChart();
		bool drawRight = false;
		bool drawLeft = false;
		switch (axis.GetMinorTickMark())
		{
		case LabelPosition4.Cross:
			drawRight = true;
			drawLeft = true;
			break;
		case LabelPosition4.Inside:
			drawRight = true;
			if (x > chart.GetPlotBounds().GetCenterX())
			{
				drawRight = false;
				drawLeft = true;
			}
			break;
		case LabelPosition4.Outside:
			drawLeft = true;
			if (x > chart.GetPlotBounds().GetCenterX())
			{
				drawLeft = false;
				drawRight = true;
			}
			break;
		}
		// Converts the minor unit to pixels. A minor unit of 5 over a range of 0 to 100 across a
		// 200-pixel span gives a step of 10.
		float step = (float)(axis.GetMinorUnit() / (axis.GetMaximum() - axis.GetMinimum()) * (bottom - top));
		float position;
		// A normal axis starts at the bottom and steps upward with a negative step; a reversed
		// axis starts at the top and steps down.
		if (axis.IsReversed())
		{
			position = top;
		}
		else
		{
			position = bottom;
			step = -step;
		}
		// The do-while always draws at least the tick at the start end. It stops when the step is
		// zero or the position leaves the top-to-bottom span.
		do
		{
			if (drawRight)
			{
				PenFactory.DrawLine(context, x, position, x + axis.GetMinorTickLength(), position, axis.GetLineFormat());
			}
			if (drawLeft)
			{
				PenFactory.DrawLine(context, x - axis.GetMinorTickLength(), position, x, position, axis.GetLineFormat());
			}
			position += step;
		}
		while (step != 0 && top <= position && position <= bottom);
	}
}
