/*
 * Draws a vertical value axis: the axis line, a label and major tick at each qualifying value in
 * axis.Values, then minor ticks along the full axis height. Labels go to the right of the anchor
 * when it lies right of the chart's centre X, otherwise to the left, with alignment set to match.
 * On a log scale the minimum, maximum and major unit are taken as log10 values, the same space the
 * loop's values are read in, and each label value is raised back with Pow10. The text format comes
 * from the first point of the first series when the label style is linked to source.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct DashPainter
{
	internal static void RenderCell(RenderContext context, ValueAxis axis)
	{
		if (axis.GetChart().GetLayout().IsHidden())
		{
			return;
		}
		ChartModel chart = axis.GetChart();
		ElementKind2 kind = chart.GetElementKind();
		FontMetrics metrics = chart.GetMetrics();
		PointF anchor = PageLayout2.GetAnchorPoint(chart);
		StrokeDrawer.DrawLineSegment(context, anchor.X, anchor.Y, anchor.X, anchor.Y - metrics.GetHeight(), axis.GetStroke());
		CellStyle5 style = axis.GetLabelStyle();
		DataSeries series = chart.GetSeriesCollection().GetItem(0);
		DataPoint3 point = series.GetPoints().GetItem(0);
		// With no first point, the format is empty and the label is not treated as source-linked.
		string numberFormat = point != null ? point.GetNumberFormat() : "";
		bool sourceLinked = point != null && point.IsSourceLinked();
		bool usePointFormat = false;
		if (style.IsLinkedToSource() && point != null)
		{
			usePointFormat = true;
		}

		float labelX = 0f;
		TextAlignment alignment = TextAlignment.Right;
		if (anchor.X > chart.GetMetrics().GetCenterX())
		{
			alignment = TextAlignment.Left;
			labelX = anchor.X;
			labelX += axis.GetMajorTickLength();
		}
		else
		{
			// On the left side the label box ends one tick length short of the axis, so the box's
			// left edge is the anchor minus label width minus tick length.
			labelX = anchor.X - axis.LabelWidth;
			labelX -= axis.GetMajorTickLength();
		}

		ArrayList values = axis.Values;
		double maximum = axis.IsLogScale() ? MathUtil.Log10(axis.GetMaximum()) : axis.GetMaximum();
		double minimum = axis.IsLogScale() ? MathUtil.Log10(axis.GetMinimum()) : axis.GetMinimum();
		double majorUnit = axis.IsLogScale() ? MathUtil.Log10(axis.GetMajorUnit()) : axis.GetMajorUnit();

		for (int index = 0; index < axis.Values.Count; index++)
		{
			double value = (double)axis.Values[index];
			double labelValue = axis.IsLogScale() ? MathUtil.Pow10(value) : value;
			bool onMajorUnit;
			// Index 0 and 1 both compare with the next value and later indexes compare with the
			// previous one; a lone value always qualifies. The gap must equal the major unit
			// exactly, so other values get no label and no major tick.
			if (index - 1 <= 0)
			{
				onMajorUnit = index + 1 >= values.Count
					|| Math.Abs(MathUtil.Subtract(value, Convert.ToDouble(values[index + 1]))) == majorUnit;
			}
			else
			{
				onMajorUnit = Math.Abs(MathUtil.Subtract(value, Convert.ToDouble(values[index - 1]))) == majorUnit;
			}
			if (!onMajorUnit)
			{
				continue;
			}

			// Maps the value to a pixel offset from the bottom: with minimum 0, maximum 100,
			// height 200 and value 25 the offset is 50. The label then sits 50 above the anchor,
			// or 50 below the axis top when reversed.
			float labelY = (float)((value - minimum) / (maximum - minimum) * chart.GetMetrics().GetHeight());
			if (axis.IsReversed())
			{
				labelY = anchor.Y - metrics.GetHeight() + labelY;
			}
			else
			{
				labelY = anchor.Y - labelY;
			}

			if (axis.GetLabelPosition() != ItemKind.None)
			{
				if (LayoutEngine2.IsDelimiter(kind))
				{
					// For this chart kind the value is divided by 100 and the point's format is
					// replaced by one returned from the enumerator helper.
					labelValue /= 100d;
					numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
				}
				if (!axis.IsLogScale())
				{
					// The display-unit exponent is truncated to an int, and the value is
					// multiplied by ten to that power.
					labelValue = labelValue * Math.Pow(10d, (double)(int)axis.GetDisplayUnits().GetExponent());
				}
				string text;
				Color textColor = style.GetFontColor();
				if (!usePointFormat)
				{
					text = FormatCellValue(axis, labelValue);
					textColor = TextFormatter.ResolveColor(labelValue, style.GetNumberFormat(), textColor);
				}
				else
				{
					text = TextFormatter.FormatNumber(axis.GetChart().GetWorkbook(), labelValue, numberFormat, sourceLinked);
					textColor = TextFormatter.ResolveColor(labelValue, numberFormat, textColor);
				}
				// The label box is centred vertically on the tick position.
				RectangleF bounds = new RectangleF(labelX, labelY - axis.LabelHeight / 2f, axis.LabelWidth, axis.LabelHeight);
				DrawRotatedText(context, Rectangle.Round(bounds), text, style.GetRotation(), style.GetFont(), textColor, alignment, TextAlignment.Middle);
			}
			DrawBorder(context, axis, anchor.X, labelY);
		}
		DrawBorder(context, axis, anchor.X, anchor.Y - metrics.GetHeight(), anchor.Y);
	}

	private static void DrawBorder(RenderContext context, ValueAxis axis, float x, float y)
	{
		if (axis.GetMajorTickMark() == Alignment3.None)
		{
			return;
		}
		if (!axis.GetStroke().IsVisible())
		{
			return;
		}
		ChartModel chart = axis.GetChart();
		chart.GetMetrics();
		bool drawRight = false;
		bool drawLeft = false;
		switch (axis.GetMajorTickMark())
		{
			case Alignment3.Cross:
				drawRight = true;
				drawLeft = true;
				break;
			case Alignment3.Inside:
				drawRight = true;
				// Inside and Outside ticks swap sides when the axis is right of the chart centre,
				// so Outside always points away from the plot area and Inside toward it.
				if (x > chart.GetMetrics().GetCenterX())
				{
					drawRight = false;
					drawLeft = true;
				}
				break;
			case Alignment3.None:
				break;
			case Alignment3.Outside:
				drawLeft = true;
				if (x > chart.GetMetrics().GetCenterX())
				{
					drawLeft = false;
					drawRight = true;
				}
				break;
		}
		if (drawRight)
		{
			StrokeDrawer.DrawLineSegment(context, x, y, x + axis.GetMajorTickLength(), y, axis.GetStroke());
		}
		if (drawLeft)
		{
			StrokeDrawer.DrawLineSegment(context, x - axis.GetMajorTickLength(), y, x, y, axis.GetStroke());
		}
	}

	private static void DrawBorder(RenderContext context, ValueAxis axis, float x, float top, float bottom)
	{
		if (axis.GetMinorTickMark() == Alignment3.None)
		{
			return;
		}
		if (!axis.GetStroke().IsVisible())
		{
			return;
		}
		ChartModel chart = axis.GetChart();
		chart.GetMetrics();
		bool drawRight = false;
		bool drawLeft = false;
		switch (axis.GetMinorTickMark())
		{
			case Alignment3.Cross:
				drawRight = true;
				drawLeft = true;
				break;
			case Alignment3.Inside:
				drawRight = true;
				if (x > chart.GetMetrics().GetCenterX())
				{
					drawRight = false;
					drawLeft = true;
				}
				break;
			case Alignment3.None:
				break;
			case Alignment3.Outside:
				drawLeft = true;
				if (x > chart.GetMetrics().GetCenterX())
				{
					drawLeft = false;
					drawRight = true;
				}
				break;
		}

		// Minor step in pixels: with minor unit 5, range 0 to 100 and a height of 200 the step is
		// 10. This uses the raw minimum and maximum, even on a log scale.
		float step = (float)(axis.GetMinorUnit() / (axis.GetMaximum() - axis.GetMinimum()) * (bottom - top));
		float start;
		if (axis.IsReversed())
		{
			start = top;
		}
		else
		{
			start = bottom;
			// Non-reversed axes walk upward from the bottom, so the step is negated.
			step = -step;
		}
		float tickY = start;
		// The first tick is always drawn; the loop ends once the step is zero or the position
		// leaves the span from top to bottom.
		do
		{
			if (drawRight)
			{
				StrokeDrawer.DrawLineSegment(context, x, tickY, x + axis.GetMinorTickLength(), tickY, axis.GetStroke());
			}
			if (drawLeft)
			{
				StrokeDrawer.DrawLineSegment(context, x - axis.GetMinorTickLength(), tickY, x, tickY, axis.GetStroke());
			}
			tickY += step;
		}
		while (step != 0 && top <= tickY && tickY <= bottom);
	}
}
