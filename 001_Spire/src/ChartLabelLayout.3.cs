/*
 * Draws a vertical value axis: the axis line, a label and major tick at each kept scale value,
 * minor ticks over the whole plot height, and finally the display-unit label. LayoutDataLabels
 * picks the label column and alignment from LabelPosition and flipped. It walks the scale values
 * in an order set by reversal and skips values whose gap to a neighbour does not fit the major
 * unit. Each label is formatted with either the axis format or the source number format. Both
 * DrawPadding overloads choose tick sides the same way: Cross draws both sides, Inside and Outside
 * start on opposite sides and swap when flipped, and a mirrored root owner swaps them back.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout
{
	/// <summary>
	/// Lays out and draws the value labels and tick marks of an axis.
	/// </summary>
	internal static void LayoutDataLabels(RenderContext3 context, AxisScale2 scale, bool flipped, float axisX, Rectangle plotArea, ChartSeries2 series)
	{
		// With an empty plot area nothing is drawn, not even the axis line or the display-unit
		// label.
		if (MathHelper3.IsEmpty(plotArea))
		{
			return;
		}

		ChartType_Chart chartType = series.GetChartType();
		TextStyle3 textStyle = scale.GetTextStyle();
		DataPoint firstPoint = series.GetDataPoints().Get(0);
		// With no first point the format stays null and formatOption false, and useSourceFormat
		// below cannot become true.
		string numberFormat = firstPoint != null ? firstPoint.GetNumberFormat() : null;
		bool formatOption = firstPoint != null && firstPoint.GetFormatOption();
		bool useSourceFormat = false;
		if (textStyle.IsLinkedToSource() && firstPoint != null)
		{
			useSourceFormat = true;
		}

		scale.GetAxisLine().DrawLine(axisX, (float)plotArea.Y, axisX, (float)plotArea.Bottom);
		Cell4 displayUnitLabel = scale.GetDisplayUnitLabel();
		TextAlignment horizontalAlignment = TextAlignment.Right;
		float labelX = 0f;
		// Twice the major tick length is kept as a gap between the axis and the label text; it is
		// also taken off the label width when the label rectangle is built.
		float tickSpace = 2f * MajorTickLength(scale.GetTextStyle().GetFont().Size);
		float halfLabelHeight = scale.LabelHeight / 2f;

		// Position 1 puts right-aligned labels left of the plot area, 2 puts left-aligned labels
		// right of it, and 3 puts them beside the axis on a side set by flipped. Any other value
		// leaves labelX at 0; position 0 skips labels in the loops but still draws ticks.
		switch (scale.LabelPosition)
		{
			case 1:
				labelX = plotArea.X - scale.LabelWidth;
				// Places the display-unit label's right edge at the label column; for example,
				// labelX 40 and width 30 give X 10.
				displayUnitLabel.GetFrame().Bounds.X = (int)labelX - displayUnitLabel.GetFrame().Bounds.Width;
				break;
			case 2:
				horizontalAlignment = TextAlignment.Left;
				labelX = plotArea.Right;
				labelX += tickSpace;
				displayUnitLabel.GetFrame().Bounds.X = (int)(labelX + scale.LabelWidth);
				break;
			case 3:
				if (!flipped)
				{
					labelX = axisX - scale.LabelWidth;
					displayUnitLabel.GetFrame().Bounds.X = (int)labelX - displayUnitLabel.GetFrame().Bounds.Width;
				}
				else
				{
					horizontalAlignment = TextAlignment.Left;
					labelX = axisX;
					labelX += tickSpace;
					displayUnitLabel.GetFrame().Bounds.X = (int)(labelX + scale.LabelWidth);
				}
				break;
		}

		displayUnitLabel.GetFrame().Bounds.Y = plotArea.Y;
		ArrayList values = scale.Values;
		// On a log scale the extremes and major unit are converted so positions are computed in
		// log units, and tick values are converted back with FromLogScale for display.
		double maximum = scale.IsLogScale() ? scale.ToLogScale(scale.GetMaximum()) : scale.GetMaximum();
		double minimum = scale.IsLogScale() ? scale.ToLogScale(scale.GetMinimum()) : scale.GetMinimum();
		double majorUnit = scale.IsLogScale() ? scale.ToLogScale(scale.GetMajorUnit()) : scale.GetMajorUnit();
		double tolerance = 1e-06;

		// Reversed axes walk values first to last and measure Y down from the minimum, so the
		// minimum is at the top; otherwise values go last to first and the maximum is at the top.
		if (scale.IsReversed())
		{
			for (int index = 0; index < values.Count; index++)
			{
				double tickValue = (double)values[index];
				double labelValue = scale.IsLogScale() ? scale.FromLogScale(tickValue) : tickValue;
				// Indices 0 and 1 are checked against the next value and later ones against the
				// previous value. When the remainder test, relative to majorUnit, exceeds the 1e-6
				// tolerance, the value gets neither a label nor a tick.
				if (index - 1 <= 0)
				{
					if (index + 1 < values.Count
						&& Math.Abs(MathHelper3.Remainder(majorUnit, Math.Abs(MathHelper3.Remainder(tickValue, (double)values[index + 1])))) / majorUnit > tolerance)
					{
						continue;
					}
				}
				else if (Math.Abs(MathHelper3.Remainder(majorUnit, Math.Abs(MathHelper3.Remainder(tickValue, (double)values[index - 1])))) / majorUnit > tolerance)
				{
					continue;
				}

				// Linear map onto the plot height: with Y 100, Height 200, range 0 to 10 and tick
				// 2.5, labelY is 150.
				float labelY = (float)(plotArea.Y + (tickValue - minimum) / (maximum - minimum) * plotArea.Height);
				if (scale.LabelPosition != 0)
				{
					if (AxisLabelLayout.IsPercentStacked(chartType))
					{
						// A maximum above 1.1 is read as percent units, so 50 becomes 0.5.
						// Clearing numberFormat affects every later label, because the variable
						// lives outside the loop.
						if (maximum > 1.1)
						{
							labelValue /= 100d;
						}
						numberFormat = "";
					}

					string text;
					// Multiplies by 10 raised to the display unit's integer value; a value of 3
					// turns 2.5 into 2500. Log-scale labels are left unscaled.
					labelValue = scale.IsLogScale() ? labelValue : labelValue * Math.Pow(10d, (int)scale.GetDisplayUnitLabel().GetDisplayUnit());
					Color textColor = textStyle.GetColor();
					// The text colour comes from the same format code that produced the text.
					if (!useSourceFormat)
					{
						text = FormatAxisValue(scale, (object)labelValue);
						textColor = TextLayoutHelper.ResolveColor((object)labelValue, textStyle.GetFormatCode(), textColor);
					}
					else
					{
						text = TextLayoutHelper.FormatValue((object)labelValue, numberFormat, formatOption);
						textColor = TextLayoutHelper.ResolveColor((object)labelValue, numberFormat, textColor);
					}

					// The box is centred vertically on the tick and narrowed by the tick gap.
					RectangleF labelRect = new RectangleF(labelX, labelY - halfLabelHeight, scale.LabelWidth - tickSpace, scale.LabelHeight);
					DrawText(context, Rectangle.Round(labelRect), text, textStyle.GetRotation(), textStyle.GetFont(), textColor, horizontalAlignment, TextAlignment.Middle);
				}
				DrawPadding(context, scale, flipped, axisX, labelY);
			}
		}
		else
		{
			for (int index = values.Count - 1; index >= 0; index--)
			{
				double tickValue = (double)values[index];
				double labelValue = scale.IsLogScale() ? scale.FromLogScale(tickValue) : tickValue;
				if (index - 1 <= 0)
				{
					if (index + 1 < values.Count
						&& Math.Abs(MathHelper3.Remainder(majorUnit, Math.Abs(MathHelper3.Remainder(tickValue, (double)values[index + 1])))) / majorUnit > tolerance)
					{
						continue;
					}
				}
				else if (Math.Abs(MathHelper3.Remainder(majorUnit, Math.Abs(MathHelper3.Remainder(tickValue, (double)values[index - 1])))) / majorUnit > tolerance)
				{
					continue;
				}

				// With Y 100, Height 200, range 0 to 10 and tick 2.5, labelY is 250, so larger
				// values sit higher.
				float labelY = (float)(plotArea.Y + (maximum - tickValue) / (maximum - minimum) * plotArea.Height);
				if (scale.LabelPosition != 0)
				{
					if (AxisLabelLayout.IsPercentStacked(chartType))
					{
						if (maximum > 1.1)
						{
							labelValue /= 100d;
						}
						numberFormat = "";
					}

					string text;
					labelValue = scale.IsLogScale() ? labelValue : labelValue * Math.Pow(10d, (int)scale.GetDisplayUnitLabel().GetDisplayUnit());
					Color textColor = textStyle.GetColor();
					if (!useSourceFormat)
					{
						text = FormatAxisValue(scale, (object)labelValue);
						textColor = TextLayoutHelper.ResolveColor((object)labelValue, textStyle.GetFormatCode(), textColor);
					}
					else
					{
						text = TextLayoutHelper.FormatValue((object)labelValue, numberFormat, formatOption);
						textColor = TextLayoutHelper.ResolveColor((object)labelValue, numberFormat, textColor);
					}

					float labelTop = labelY - halfLabelHeight;
					// A label top in the range 0 to below 1 is moved to 1; only the non-reversed
					// loop does this.
					if (labelTop >= 0f && Math.Abs(labelTop) < 1f)
					{
						labelTop = 1f;
					}

					RectangleF labelRect = new RectangleF(labelX, labelTop, scale.LabelWidth - tickSpace, scale.LabelHeight);
					DrawText(context, Rectangle.Round(labelRect), text, textStyle.GetRotation(), textStyle.GetFont(), textColor, horizontalAlignment, TextAlignment.Middle);
				}
				DrawPadding(context, scale, flipped, axisX, labelY);
			}
		}

		// Minor ticks are drawn after every label and major tick, across the full plot height.
		DrawPadding(context, scale, flipped, axisX, (float)plotArea.Y, (float)plotArea.Bottom);
		displayUnitLabel.Render();
	}

	/// <summary>
	/// Draws the major tick mark at the given position.
	/// </summary>
	private static void DrawPadding(RenderContext3 context, AxisScale2 scale, bool flipped, float x, float y)
	{
		// Mirroring is read from the root owner, not from this scale.
		AxisScale2 owner = GetRootOwner(scale);
		bool drawRight = false;
		bool drawLeft = false;
		switch (scale.GetMajorTickMark())
		{
			case FillKind3.Cross:
				drawRight = true;
				drawLeft = true;
				break;
			case FillKind3.Inside:
				drawRight = true;
				if (flipped)
				{
					drawRight = false;
					drawLeft = true;
				}
				if (owner.IsMirrored)
				{
					if (flipped)
					{
						drawRight = true;
						drawLeft = false;
					}
					else
					{
						drawRight = false;
						drawLeft = true;
					}
				}
				break;
			case FillKind3.Outside:
				drawLeft = true;
				if (flipped)
				{
					drawLeft = false;
					drawRight = true;
				}
				if (owner.IsMirrored)
				{
					if (flipped)
					{
						drawRight = false;
						drawLeft = true;
					}
					else
					{
						drawRight = true;
						drawLeft = false;
					}
				}
				break;
		}

		// Tick length follows the axis font size, so the ticks scale with the label text.
		float tickLength = MajorTickLength(scale.GetTextStyle().GetFont().Size);
		if (drawRight)
		{
			scale.GetAxisLine().DrawLine(x, y, x + tickLength, y);
		}
		if (drawLeft)
		{
			scale.GetAxisLine().DrawLine(x - tickLength, y, x, y);
		}
	}

	/// <summary>
	/// Draws the minor tick marks between the given top and bottom.
	/// </summary>
	private static void DrawPadding(RenderContext3 context, AxisScale2 scale, bool flipped, float x, float top, float bottom)
	{
		if (scale.GetMinorTickMark() == FillKind3.None)
		{
			return;
		}

		AxisScale2 owner = GetRootOwner(scale);
		bool drawRight = false;
		bool drawLeft = false;
		switch (scale.GetMinorTickMark())
		{
			case FillKind3.Cross:
				drawRight = true;
				drawLeft = true;
				break;
			case FillKind3.Inside:
				drawRight = true;
				if (flipped)
				{
					drawRight = false;
					drawLeft = true;
				}
				if (owner.IsMirrored)
				{
					if (flipped)
					{
						drawRight = true;
						drawLeft = false;
					}
					else
					{
						drawRight = false;
						drawLeft = true;
					}
				}
				break;
			case FillKind3.Outside:
				drawLeft = true;
				if (flipped)
				{
					drawLeft = false;
					drawRight = true;
				}
				if (owner.IsMirrored)
				{
					if (flipped)
					{
						drawRight = false;
						drawLeft = true;
					}
					else
					{
						drawRight = true;
						drawLeft = false;
					}
				}
				break;
		}

		// Minor spacing in pixels is the minor unit's share of the range, using the raw rather
		// than log-converted values; a minor unit of 1 over a range of 10 and a height of 200
		// gives 20.
		float step = (float)(scale.GetMinorUnit() / (scale.GetMaximum() - scale.GetMinimum()) * (bottom - top));
		float start;
		// Non-reversed axes start at the bottom and step upward with a negative step.
		if (scale.IsReversed())
		{
			start = top;
		}
		else
		{
			start = bottom;
			step = -step;
		}

		float position = start;
		float tickLength = MinorTickLength(scale.GetTextStyle().GetFont().Size);
		// The first tick is always drawn at the start. The loop stops when the step is zero or the
		// position leaves the range from top to bottom, so the 20-pixel example yields up to 11
		// ticks.
		do
		{
			if (drawRight)
			{
				scale.GetAxisLine().DrawLine(x, position, x + tickLength, position);
			}
			if (drawLeft)
			{
				scale.GetAxisLine().DrawLine(x - tickLength, position, x, position);
			}
			position += step;
		}
		while (step != 0f && top <= position && position <= bottom);
	}
}
