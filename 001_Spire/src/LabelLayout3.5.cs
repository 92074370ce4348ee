/*
 * Lays out and draws tick labels and tick marks along a horizontal chart axis, in two overloads.
 * The private overload handles axes whose values are counted in base units through CountUnits and
 * AddUnits. It spaces labels by unit width, looks up per-value label items, and then walks the
 * minor positions in a separate loop. The internal overload maps numeric values linearly between
 * the axis minimum and maximum and keeps only values one major unit from a neighbour. It formats
 * them from the first data point or the axis format, and positions the display unit label before
 * placing it. Both overloads draw the axis line first and pass each major x position to
 * RenderLeftLabel.
 */
#region Using Directives

using System;
using System.Collections;
using System.Drawing;

#endregion

internal partial struct LabelLayout3
{
	/// <summary>
	/// Draws the axis line at height position across bounds, then a label every LabelInterval
	/// values, a RenderLeftLabel call every TickInterval values, and finally the minor positions
	/// through RenderRightLabel. TickLabelPosition 1 puts labels under bounds, 2 above bounds, and
	/// 3 next to the line on the side chosen by placeAbove; 0 draws no labels.
	/// </summary>
	private static void ArrangeChartLabels(RenderContext2 context, ValueAxis axis, bool placeAbove, float position, Rectangle bounds)
	{
		ArrayList values = axis.Values;
		ChartModel2 source = axis.GetDataSource();
		LineDrawer.DrawLine(context, bounds.X, position, bounds.Right, position, axis.GetLinePen());
		float top = 0f;
		float offset = axis.GetTextFormat().GetOffset();
		// Any visible label position adds a font-derived gap to the format offset.
		if (axis.TickLabelPosition != 0)
		{
			offset += ScaleTo40Percent(axis.GetTextFormat().GetFont().Size);
		}

		float anchorY = 0f;
		if (axis.TickLabelPosition == 1)
		{
			top = bounds.Bottom + offset;
			anchorY = bounds.Bottom + offset;
		}
		else if (axis.TickLabelPosition == 2)
		{
			// top is the upper edge of the label box, so labels placed above subtract LabelHeight,
			// while anchorY stays at the near edge for angled text.
			top = bounds.Y - offset - axis.LabelHeight;
			anchorY = bounds.Y - offset;
		}
		else if (axis.TickLabelPosition == 3)
		{
			if (placeAbove)
			{
				top = position - offset - axis.LabelHeight;
				anchorY = position - offset;
			}
			else
			{
				top = position + offset;
				anchorY = position + offset;
			}
		}

		TextFormat format = axis.GetTextFormat();
		ArrayList labels;
		ArrayList[] labelGroups;
		bool linked;
		// A nonzero axis group reads the secondary label settings; otherwise the primary ones are
		// used.
		if ((int)axis.GetAxisGroup() != 0)
		{
			labels = source.GetLabelSettings().GetSecondaryLabels();
			labelGroups = source.GetLabelSettings().GetSecondaryLabelGroups();
			linked = source.GetLabelSettings().SecondaryLinked;
		}
		else
		{
			labels = source.GetLabelSettings().GetPrimaryLabels();
			labelGroups = source.GetLabelSettings().GetPrimaryLabelGroups();
			linked = source.GetLabelSettings().PrimaryLinked;
		}

		// Per-item label lookups need a nonempty label list plus either a source-linked format or
		// at least one label group.
		bool hasLabels = false;
		if (format.IsLinkedToSource() && labels.Count > 0)
		{
			hasLabels = true;
		}
		if (labelGroups != null && labelGroups.Length > 0 && labels.Count > 0)
		{
			hasLabels = true;
		}

		int unitCount;
		int maximum = (int)axis.GetMaximum();
		int minimum = (int)axis.GetMinimum();
		SeriesRange range = axis.GetRange();
		// Between-category layouts reserve one extra unit so each category gets a full slot;
		// otherwise a zero count is raised to one so the width division below never divides by
		// zero.
		if (source.GetCategoryAxis().IsCrossBetween() || source.IsBetweenCategories())
		{
			unitCount = CountUnits(range, maximum, minimum, axis.GetDataSource().GetBaseUnit()) + 1;
		}
		else
		{
			unitCount = CountUnits(range, maximum, minimum, axis.GetDataSource().GetBaseUnit());
			if (unitCount == 0)
			{
				unitCount = 1;
			}
		}

		// Example: an area 300 pixels wide with six units gives a unitWidth of 50.
		double unitWidth = (double)bounds.Width / (double)unitCount;
		float step = 0f;
		float labelX = 0f;
		float anchorX = 0f;
		float tickX = axis.IsReversed() ? bounds.X + bounds.Width : bounds.X;
		SizeF labelSize = new SizeF(axis.LabelWidth, axis.LabelHeight);
		string text = null;
		Color color = Color.Empty;

		for (int index = 0; index < values.Count; index++)
		{
			// Values are parsed back to integers so they can be measured in base units from
			// minimum. With unitWidth 50, a value three units past minimum sits 150 pixels in, or
			// 175 when the half-unit shift below applies.
			int value = int.Parse(axis.Values[index].ToString());
			int units = CountUnits(range, value, minimum, axis.GetDataSource().GetBaseUnit());
			float labelOffset = (float)(unitWidth * units);
			// step is the pixel width of one major unit starting at this value, so tickX advances
			// by one major unit per value; it starts at the axis edge and moves before it is used.
			step = (float)(unitWidth * CountUnits(range, AddUnits(axis.GetRange(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), value, axis.GetDataSource().GetBaseUnit()), value, axis.GetDataSource().GetBaseUnit()));
			if (axis.IsCrossBetween() || source.IsBetweenCategories())
			{
				labelOffset += (float)(unitWidth / 2d);
			}

			// A reversed axis measures from the right edge, so in the example the label lands at
			// bounds.X + 300 - 175.
			if (axis.IsReversed())
			{
				labelX = bounds.X + bounds.Width - labelOffset;
				anchorX = labelX;
				tickX -= step;
			}
			else
			{
				labelX = bounds.X + labelOffset;
				anchorX = labelX;
				tickX += step;
			}

			if (axis.TickLabelPosition != 0 && index % axis.GetLabelInterval() == 0)
			{
				text = "";
				color = format.GetColor();
				// When labels are linked, the default text is replaced by the first label item
				// whose serial number equals this value; with no match the axis format is kept.
				if (hasLabels && linked)
				{
					text = FormatValue(axis, axis.Values[index]);
					color = TextFormatter2.ApplyFormat(axis.Values[index], format.GetNumberFormat(), color);
					foreach (LabelItem item in labels)
					{
						if (ListHelper.ToSerialNumber(item.GetValue(), source.GetBaseUnit()) == Convert.ToInt32(axis.Values[index]))
						{
							string itemFormat = item.GetNumberFormat();
							bool itemLinked = item.IsSourceLinked();
							text = TextFormatter2.ApplyFormat(axis.Values[index], itemFormat, itemLinked);
							color = TextFormatter2.ApplyFormat(axis.Values[index], itemFormat, color);
							break;
						}
					}
				}
				else
				{
					text = FormatValue(axis, axis.Values[index]);
					color = TextFormatter2.ApplyFormat(axis.Values[index], format.GetNumberFormat(), color);
				}

				// The label box shrinks to the measured text height when the text is shorter than
				// LabelHeight.
				float height = axis.LabelHeight;
				Size textSize = TextMeasurer.MeasureText(context, text, format.GetRotation(), format.GetFont(), labelSize, Alignment.Center, Alignment.Center);
				if (textSize.Height < axis.LabelHeight)
				{
					height = textSize.Height;
				}

				RectangleF labelRect = new RectangleF((float)(labelX - axis.LabelWidth / 2f), top, axis.LabelWidth, height);
				// Upright and quarter-turn text is drawn centred in a box; text at other angles is
				// drawn from the anchor point with the axis label alignment.
				if (format.GetRotation() == 0 || format.GetRotation() == 90 || format.GetRotation() == -90)
				{
					DrawRotatedText(context, Rectangle.Round(labelRect), text, format.GetRotation(), format.GetFont(), color, Alignment.Center, Alignment.Center);
				}
				else
				{
					DrawAngledText(context, text, new PointF(anchorX, anchorY), new SizeF(axis.LabelWidth, height), format.GetRotation(), format.GetFont(), color, axis.GetLabelAlignment());
				}
			}

			// Positions beyond either end of bounds are skipped, and tickX can reach them as it
			// accumulates.
			if (index % axis.GetTickInterval() == 0 && tickX >= bounds.X && tickX <= bounds.X + bounds.Width)
			{
				RenderLeftLabel(context, axis, placeAbove, tickX, position, bounds);
			}
		}

		// Minor positions are walked from minimum in minor units. A step that lands on the next
		// major position counts as major, is not passed to RenderRightLabel, and moves nextMajor
		// on by one major unit.
		float minorX = axis.IsReversed() ? bounds.X + bounds.Width : bounds.X;
		int current = minimum;
		int nextMajor = AddUnits(axis.GetRange(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), minimum, axis.GetDataSource().GetBaseUnit());
		do
		{
			bool isMinorOnly = true;
			int nextMinor = AddUnits(axis.GetRange(), axis.GetMinorUnitScale(), (int)axis.GetMinorUnit(), current, axis.GetDataSource().GetBaseUnit());
			if (nextMinor == nextMajor)
			{
				isMinorOnly = false;
				nextMajor = AddUnits(axis.GetRange(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), nextMajor, axis.GetDataSource().GetBaseUnit());
			}
			// When the minor position has reached or passed nextMajor, nextMajor moves one more
			// major unit ahead.
			if (nextMinor >= nextMajor)
			{
				nextMajor = AddUnits(axis.GetRange(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), nextMajor, axis.GetDataSource().GetBaseUnit());
			}

			float minorStep = (float)(unitWidth * CountUnits(range, nextMinor, current, axis.GetDataSource().GetBaseUnit()));
			// A zero-width step would never leave bounds, so the walk stops here instead of
			// looping forever.
			if (minorStep == 0f)
			{
				break;
			}
			if (axis.IsReversed())
			{
				minorX -= minorStep;
			}
			else
			{
				minorX += minorStep;
			}

			if (isMinorOnly && minorX >= bounds.X && minorX <= bounds.X + bounds.Width)
			{
				RenderRightLabel(context, axis, placeAbove, minorX, position, bounds);
			}
			current = nextMinor;
		}
		while (minorX >= bounds.X && minorX <= bounds.X + bounds.Width);
	}

	/// <summary>
	/// Does nothing for empty bounds. Otherwise it draws the axis line, positions the display unit
	/// label, labels each major value and passes its x to RenderLeftLabel, then runs
	/// PaintRowsHorizontal and PlaceDisplayUnitLabel.
	/// </summary>
	internal static void ArrangeChartLabels(RenderContext2 context, ValueAxis axis, bool placeAbove, float position, Rectangle bounds, ChartSeries2 series)
	{
		if (MathUtil.IsEmpty(bounds))
		{
			return;
		}

		Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType = series.GetChartType();
		TextFormat format = axis.GetTextFormat();
		// The number format and source link come from the series' first point; they are used only
		// when the axis format is linked to source and that point exists.
		DataPoint2 firstPoint = series.GetPoints().GetAt(0);
		string numberFormat = null;
		bool sourceLinked = false;
		if (firstPoint != null)
		{
			numberFormat = firstPoint.GetNumberFormat();
			sourceLinked = firstPoint.IsSourceLinked();
		}
		bool usePointFormat = false;
		if (format.IsLinkedToSource() && firstPoint != null)
		{
			usePointFormat = true;
		}

		LineDrawer.DrawLine(context, bounds.X, position, bounds.Right, position, axis.GetLinePen());
		LabelBox unitLabel = axis.GetDisplayUnitLabel();
		float top = 0f;
		// gap pads labels away from the line and is taken off the label box height below.
		float gap = 2f * ScaleTo40Percent(axis.GetTextFormat().GetFont().Size);
		float halfWidth = axis.LabelWidth / 2f;

		// The display unit label goes below the label row when labels sit below the line, and
		// above it, less its layout offset, when they sit above; its X then right-aligns it with
		// bounds.
		if (axis.TickLabelPosition == 1)
		{
			top = bounds.Bottom;
			top += gap;
			unitLabel.GetLayout().Bounds.Y = (int)(top + axis.LabelAreaHeight);
		}
		else if (axis.TickLabelPosition == 2)
		{
			top = bounds.Y - axis.LabelAreaHeight;
			unitLabel.GetLayout().Bounds.Y = (int)top - unitLabel.GetLayout().GetOffset();
		}
		else if (axis.TickLabelPosition == 3)
		{
			if (placeAbove)
			{
				top = position - axis.LabelAreaHeight;
				unitLabel.GetLayout().Bounds.Y = (int)top - unitLabel.GetLayout().GetOffset();
			}
			else
			{
				top = position;
				top += gap;
				unitLabel.GetLayout().Bounds.Y = (int)(top + axis.LabelAreaHeight);
			}
		}
		unitLabel.GetLayout().Bounds.X = bounds.Right - unitLabel.GetLayout().Bounds.Width;

		if (axis.IsReversed())
		{
			for (int index = axis.Values.Count - 1; index >= 0; index--)
			{
				double value = (double)axis.Values[index];
				bool isMajor;
				// A value counts as major when it differs from a neighbour by exactly the major
				// unit. From index 2 on, the previous value is compared; at indices 0 and 1 the
				// next value is compared, and a last value with no next one always counts.
				if (index - 1 > 0)
				{
					isMajor = Math.Abs(MathUtil.Difference(value, (double)axis.Values[index - 1])) == axis.GetMajorUnit();
				}
				else
				{
					isMajor = index + 1 >= axis.Values.Count || Math.Abs(MathUtil.Difference(value, (double)axis.Values[index + 1])) == axis.GetMajorUnit();
				}
				if (!isMajor)
				{
					continue;
				}

				// Reversed axes map the maximum to the left edge. Example: with minimum 0, maximum
				// 100 and width 200, value 25 lands 150 pixels from bounds.X, or 50 pixels on a
				// forward axis.
				float tickX = (float)(bounds.X + (axis.GetMaximum() - value) / (axis.GetMaximum() - axis.GetMinimum()) * bounds.Width);
				if (axis.TickLabelPosition != 0)
				{
					// Percent chart types show values divided by 100 and clear the point format.
					if (ListHelper.IsPercentType(chartType))
					{
						value /= 100d;
						numberFormat = "";
					}

					string text = "";
					Color color = format.GetColor();
					// Values are scaled by ten to the power of the display unit label's exponent
					// before formatting.
					value *= Math.Pow(10d, (double)(int)axis.GetDisplayUnitLabel().GetExponent());
					if (usePointFormat)
					{
						text = TextFormatter2.ApplyFormat((object)value, numberFormat, sourceLinked);
						color = TextFormatter2.ApplyFormat((object)value, numberFormat, color);
					}
					else
					{
						text = FormatValue(axis, (object)value);
						color = TextFormatter2.ApplyFormat((object)value, format.GetNumberFormat(), color);
					}

					RectangleF labelRect = new RectangleF(tickX - halfWidth, top, axis.LabelWidth, axis.LabelAreaHeight - gap);
					DrawRotatedText(context, Rectangle.Round(labelRect), text, format.GetRotation(), format.GetFont(), color, Alignment.Center, Alignment.Center);
				}
				// RenderLeftLabel runs for every major value, even when TickLabelPosition is 0.
				RenderLeftLabel(context, axis, placeAbove, tickX, position, bounds);
			}
		}
		else
		{
			for (int index = 0; index < axis.Values.Count; index++)
			{
				double value = (double)axis.Values[index];
				bool isMajor;
				if (index - 1 > 0)
				{
					isMajor = Math.Abs(MathUtil.Difference(value, (double)axis.Values[index - 1])) == axis.GetMajorUnit();
				}
				else
				{
					isMajor = index + 1 >= axis.Values.Count || Math.Abs(MathUtil.Difference(value, (double)axis.Values[index + 1])) == axis.GetMajorUnit();
				}
				if (!isMajor)
				{
					continue;
				}

				// Forward mapping from the minimum; see the reversed example above.
				float tickX = (float)(bounds.X + (value - axis.GetMinimum()) / (axis.GetMaximum() - axis.GetMinimum()) * bounds.Width);
				if (axis.TickLabelPosition != 0)
				{
					if (ListHelper.IsPercentType(chartType))
					{
						value /= 100d;
						numberFormat = "";
					}

					string text = "";
					Color color = format.GetColor();
					value *= Math.Pow(10d, (double)(int)axis.GetDisplayUnitLabel().GetExponent());
					if (usePointFormat)
					{
						text = TextFormatter2.ApplyFormat((object)value, numberFormat, sourceLinked);
						color = TextFormatter2.ApplyFormat((object)value, numberFormat, color);
					}
					else
					{
						text = FormatValue(axis, (object)value);
						color = TextFormatter2.ApplyFormat((object)value, format.GetNumberFormat(), color);
					}

					RectangleF labelRect = new RectangleF(tickX - halfWidth, top, axis.LabelWidth, axis.LabelAreaHeight - gap);
					DrawRotatedText(context, Rectangle.Round(labelRect), text, format.GetRotation(), format.GetFont(), color, Alignment.Center, Alignment.Center);
				}
				RenderLeftLabel(context, axis, placeAbove, tickX, position, bounds);
			}
		}

		// Runs after all values; the display unit label is placed last, using the bounds set
		// above.
		PaintRowsHorizontal(context, axis, placeAbove, position, (float)bounds.X, (float)bounds.Right, bounds);
		ChartRenderer.PlaceDisplayUnitLabel(axis.GetDataSource(), unitLabel);
	}
}
