/*
 * Draws a horizontal chart axis along the line at crossPosition. It places tick labels and tick
 * marks by mapping values onto the bounds rectangle. DrawSeries handles an axis whose values are
 * integer unit counts stepped through AddDateUnits and measured with CountYearsBetween. It draws
 * labels, then major ticks, then a separate walk of minor ticks. DrawAxisLabels handles a linear
 * numeric axis. It positions the range's label box, skips values that break the regular step, and
 * finishes with DrawSegments and RotatedTextRenderer.PaintItem. Both methods read their layout
 * figures (label size, position mode, gaps, intervals) from the ValueRange and draw through the
 * shared RenderContext.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// Lays out a unit-based axis. Each value's x comes from how many base units separate it from
    /// the minimum, times the pixel width of one unit. Major ticks advance by one major unit per
    /// value, and minor ticks are stepped out afterwards until they leave the bounds.
    /// </summary>
    private static void DrawSeries(RenderContext context, ValueRange range, bool crossesAbove, float crossPosition, Rectangle bounds)
    {
        ArrayList values = range.Values;
        ChartModel2 chart = range.GetChart();
        PenFactory.DrawLine(context, bounds.X, crossPosition, bounds.Right, crossPosition, range.GetAxisPen());
        float labelTop = 0f;
        // The text style offset is the base distance between the label and its anchor edge; the
        // label gap is added only when labels are shown at all (LabelPosition 0 draws none).
        float offset = range.GetTextStyle().GetOffset();
        if (range.LabelPosition != 0)
        {
            offset += range.GetLabelGap();
        }

        float textTop = 0f;
        // Position 1 hangs labels below the bounds, 2 stacks them above, and 3 attaches them to
        // the crossing line on whichever side crossesAbove selects. For the "above" cases labelTop
        // is raised by LabelHeight, while textTop stays at the edge nearest the anchor, because
        // angled text is anchored there.
        if (range.LabelPosition == 1)
        {
            labelTop = bounds.Bottom + offset;
            textTop = bounds.Bottom + offset;
        }
        else if (range.LabelPosition == 2)
        {
            labelTop = bounds.Y - offset - range.LabelHeight;
            textTop = bounds.Y - offset;
        }
        else if (range.LabelPosition == 3)
        {
            if (crossesAbove)
            {
                labelTop = crossPosition - offset - range.LabelHeight;
                textTop = crossPosition - offset;
            }
            else
            {
                labelTop = crossPosition + offset;
                textTop = crossPosition + offset;
            }
        }

        TextStyle style = range.GetTextStyle();
        ArrayList items;
        ArrayList[] itemGroups;
        bool itemsLinked;
        // A nonzero axis group takes the secondary items and groups from the data source,
        // otherwise the primary ones, together with that side's linked flag.
        if (range.GetAxisGroup() != 0)
        {
            items = chart.GetDataSource().GetSecondaryItems();
            itemGroups = chart.GetDataSource().GetSecondaryItemGroups();
            itemsLinked = chart.GetDataSource().SecondaryLinked;
        }
        else
        {
            items = chart.GetDataSource().GetPrimaryItems();
            itemGroups = chart.GetDataSource().GetPrimaryItemGroups();
            itemsLinked = chart.GetDataSource().PrimaryLinked;
        }

        // Per-item formats are considered when the style links to the source or item groups exist,
        // and in both cases only if there is at least one item.
        bool useItems = false;
        if (style.IsLinkedToSource() && items.Count > 0)
        {
            useItems = true;
        }

        if (itemGroups != null && itemGroups.Length > 0 && items.Count > 0)
        {
            useItems = true;
        }

        ScaleInfo baseUnit = range.GetBaseUnit();
        int maximum = (int)range.GetMaximum();
        int minimum = (int)range.GetMinimum();
        int unitCount;
        // With between-category placement or a category offset one extra unit is reserved so the
        // last value's centred label still fits; otherwise a zero span is forced to 1 so the
        // division below never divides by zero.
        if (chart.GetCategoryAxis().IsBetweenCategories() || chart.HasCategoryOffset())
        {
            unitCount = CountYearsBetween(baseUnit, maximum, minimum, chart.IsDate1904()) + 1;
        }
        else
        {
            unitCount = CountYearsBetween(baseUnit, maximum, minimum, chart.IsDate1904());
            if (unitCount == 0)
            {
                unitCount = 1;
            }
        }

        // For example, a 600 px wide area spanning 12 units gives 50 px per unit.
        double unitWidth = (double)bounds.Width / (double)unitCount;
        float tickPosition;
        // The major tick cursor starts at the edge the axis grows from, the right edge when
        // reversed, and is moved by one major step per value before it is tested.
        if (range.IsReversed())
        {
            tickPosition = bounds.X + bounds.Width;
        }
        else
        {
            tickPosition = bounds.X;
        }

        SizeF labelSize = new SizeF(range.LabelWidth, range.LabelHeight);
        for (int index = 0; index < values.Count; index++)
        {
            // Each value must print as integer text, or int.Parse throws a FormatException.
            int value = int.Parse(range.Values[index].ToString());
            // Distance from the minimum in pixels, e.g. a value 3 units past the minimum at 50 px
            // per unit gives 150. The step is the pixel length of one major unit counted forward
            // from this value, so uneven units produce uneven steps.
            float labelOffset = (float)(unitWidth * CountYearsBetween(baseUnit, value, minimum, chart.IsDate1904()));
            float step = (float)(unitWidth * CountYearsBetween(baseUnit, AddDateUnits(baseUnit, range.GetMajorUnitScale(), (int)range.GetMajorUnit(), value, chart.IsDate1904()), value, chart.IsDate1904()));
            // Between-category placement centres the label in its unit, e.g. adding 25 px when a
            // unit is 50 px.
            if (range.IsBetweenCategories() || chart.HasCategoryOffset())
            {
                labelOffset += (float)(unitWidth / 2d);
            }

            float labelCenter;
            if (range.IsReversed())
            {
                labelCenter = bounds.X + bounds.Width - labelOffset;
                tickPosition -= step;
            }
            else
            {
                labelCenter = bounds.X + labelOffset;
                tickPosition += step;
            }

            // Only every GetLabelInterval()-th value gets a label: with an interval of 2, indices
            // 0, 2, 4 are labelled.
            if (range.LabelPosition != 0 && index % range.GetLabelInterval() == 0)
            {
                Color color = style.GetColor();
                string text = FormatCellText(range, range.Values[index]);
                color = TextFormatter.GetValueColor(range.Values[index], style.GetNumberFormat(), color);
                // When items are linked, the first item whose key converts to the same integer as
                // the value supplies its own number format and colour, replacing the style's.
                if (useItems && itemsLinked)
                {
                    foreach (SeriesItem item in items)
                    {
                        if (ChartLayoutHelper.ConvertToInt(item.GetKey(), chart.IsDate1904()) == Convert.ToInt32(range.Values[index]))
                        {
                            string itemFormat = item.GetNumberFormat();
                            bool itemFormatLinked = item.IsLinkedToSource();
                            text = TextFormatter.FormatValue(range.GetChart().GetFormatSettings(), range.Values[index], itemFormat, itemFormatLinked);
                            color = TextFormatter.GetValueColor(range.Values[index], itemFormat, color);
                            break;
                        }
                    }
                }

                float textHeight = range.LabelHeight;
                Size textSize = TextMeasurer.MeasureString(context, text, style.GetRotation(), style.GetFont(), labelSize, TextAlignment.Center, TextAlignment.Center);
                // The label box height is trimmed to the measured text height when the text is
                // shorter, so the text is not centred in empty space.
                if (textSize.Height < range.LabelHeight)
                {
                    textHeight = textSize.Height;
                }

                RectangleF labelRect = new RectangleF(labelCenter - range.LabelWidth / 2f, labelTop, range.LabelWidth, textHeight);
                // Right-angle rotations fit into the axis-aligned label rectangle; any other angle
                // is drawn around the point (labelCenter, textTop) instead.
                if (style.GetRotation() == 0 || style.GetRotation() == 90 || style.GetRotation() == -90)
                {
                    DrawRotatedString(context, Rectangle.Round(labelRect), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
                }
                else
                {
                    DrawAngledText(context, text, new PointF(labelCenter, textTop), new SizeF(range.LabelWidth, textHeight), style.GetRotation(), style.GetFont(), color, range.GetTextOptions());
                }
            }

            // A major tick is drawn for every GetTickInterval()-th value, and only while the
            // advanced cursor is still inside the horizontal extent of the bounds.
            if (index % range.GetTickInterval() == 0 && tickPosition >= bounds.X && tickPosition <= bounds.X + bounds.Width)
            {
                PaintTopBorder(context, range, crossesAbove, tickPosition, crossPosition, bounds);
            }
        }

        float minorPosition;
        if (range.IsReversed())
        {
            minorPosition = bounds.X + bounds.Width;
        }
        else
        {
            minorPosition = bounds.X;
        }

        // Minor ticks are walked from the minimum in minor-unit steps while nextMajor tracks the
        // following major boundary, so positions that land on a major tick are not drawn twice.
        int previous = minimum;
        int nextMajor = AddDateUnits(baseUnit, range.GetMajorUnitScale(), (int)range.GetMajorUnit(), minimum, chart.IsDate1904());
        do
        {
            bool isMinor = true;
            int current = AddDateUnits(baseUnit, range.GetMinorUnitScale(), (int)range.GetMinorUnit(), previous, chart.IsDate1904());
            // A minor step that lands exactly on the next major boundary is treated as major: it
            // is not painted here, and the boundary moves one major unit on.
            if (current == nextMajor)
            {
                isMinor = false;
                nextMajor = AddDateUnits(baseUnit, range.GetMajorUnitScale(), (int)range.GetMajorUnit(), nextMajor, chart.IsDate1904());
            }

            // If the minor step overshot the boundary, the boundary is advanced once so later
            // comparisons stay ahead of the walk.
            if (current >= nextMajor)
            {
                nextMajor = AddDateUnits(baseUnit, range.GetMajorUnitScale(), (int)range.GetMajorUnit(), nextMajor, chart.IsDate1904());
            }

            float distance = (float)(unitWidth * CountYearsBetween(baseUnit, current, previous, chart.IsDate1904()));
            // A step that covers no pixels would leave the position unchanged and the loop would
            // never leave the bounds, so the walk stops here.
            if (distance == 0f)
            {
                break;
            }
            if (range.IsReversed())
            {
                minorPosition -= distance;
            }
            else
            {
                minorPosition += distance;
            }

            // The walk runs at least once and continues while the cursor stays within bounds,
            // painting only minor positions that fall inside.
            if (isMinor && minorPosition >= bounds.X && minorPosition <= bounds.X + bounds.Width)
            {
                PaintBottomBorder(context, range, crossesAbove, minorPosition, crossPosition, bounds);
            }

            previous = current;
        }
        while (minorPosition >= bounds.X && minorPosition <= bounds.X + bounds.Width);
    }

    /// <summary>
    /// Draws labels and ticks for a linear numeric axis inside bounds, mapping each value
    /// proportionally between GetMinimum and GetMaximum. Nothing is drawn for an empty rectangle.
    /// </summary>
    internal static void DrawAxisLabels(RenderContext context, ValueRange range, bool crossesAbove, float crossPosition, Rectangle bounds, DataSeries series)
    {
        if (MathHelper2.IsEmpty(bounds))
        {
            return;
        }

        TokenKind valueKind = series.GetValueKind();
        TextStyle style = range.GetTextStyle();
        DataPoint3 firstPoint = series.GetDataPoints().GetItem(0);
        // The first data point's number format and link flag serve as the fallback format for
        // every label; a missing point gives an empty format and no linking.
        string numberFormat = firstPoint != null ? firstPoint.GetNumberFormat() : "";
        bool formatLinked = firstPoint != null && firstPoint.IsLinkedToSource();
        bool usePointFormat = false;
        if (style.IsLinkedToSource() && firstPoint != null)
        {
            usePointFormat = true;
        }

        PenFactory.DrawLine(context, bounds.X, crossPosition, bounds.Right, crossPosition, range.GetAxisPen());
        LabelBox labelBox = range.GetLabelBox();
        float labelTop = 0f;
        // Padding is twice the label gap and is both added below the anchor line and taken off the
        // label height.
        float padding = 2 * range.GetLabelGap();
        float halfWidth = range.LabelWidth / 2f;
        // The label box frame is placed beyond the tick labels: below them for position 1 and when
        // the line is crossed from below, and above them by its own height otherwise.
        if (range.LabelPosition == 1)
        {
            labelTop = bounds.Bottom;
            labelTop += padding;
            labelBox.GetFrame().Bounds.Y = (int)(labelTop + range.LabelAreaHeight);
        }
        else if (range.LabelPosition == 2)
        {
            labelTop = bounds.Y - range.LabelAreaHeight;
            labelBox.GetFrame().Bounds.Y = (int)labelTop - labelBox.GetFrame().GetHeight();
        }
        else if (range.LabelPosition == 3)
        {
            if (crossesAbove)
            {
                labelTop = crossPosition - range.LabelAreaHeight;
                labelBox.GetFrame().Bounds.Y = (int)labelTop - labelBox.GetFrame().GetHeight();
            }
            else
            {
                labelTop = crossPosition;
                labelTop += padding;
                labelBox.GetFrame().Bounds.Y = (int)(labelTop + range.LabelAreaHeight);
            }
        }

        // The frame's right edge is aligned with the right edge of the plot bounds.
        labelBox.GetFrame().Bounds.X = bounds.Right - labelBox.GetFrame().Bounds.Width;
        ArrayList values = range.Values;
        double step = range.GetStep();
        // Relative tolerance used to decide whether two neighbouring values are exactly one step
        // apart despite floating point error.
        double tolerance = 1e-10;
        if (range.IsReversed())
        {
            for (int index = range.Values.Count - 1; index >= 0; index--)
            {
                double value = (double)range.Values[index];
                // From index 2 on, a value is kept only if its distance to the previous value
                // equals the step. Indices 0 and 1 are compared with the next value instead. For
                // example, with step 10 and values 0, 10, 20, 25, the value 25 gives |10 − 5| / 10
                // = 0.5 and is skipped.
                if (index - 1 > 0)
                {
                    if (Math.Abs(MathHelper2.Subtract(step, Math.Abs(MathHelper2.Subtract(value, Convert.ToDouble(values[index - 1]))))) / step > tolerance)
                    {
                        continue;
                    }
                }
                else if (index + 1 < values.Count)
                {
                    if (Math.Abs(MathHelper2.Subtract(step, Math.Abs(MathHelper2.Subtract(value, Convert.ToDouble(values[index + 1]))))) / step > tolerance)
                    {
                        continue;
                    }
                }

                // Reversed axes measure from the maximum: with min 0, max 100 and width 400, the
                // value 25 lands 300 px from bounds.X.
                float position = (float)(bounds.X + (range.GetMaximum() - value) / (range.GetMaximum() - range.GetMinimum()) * bounds.Width);
                if (range.LabelPosition != 0)
                {
                    // Percent values are divided by 100 and the point format is dropped;
                    // numberFormat stays empty for the remaining values too.
                    if (ChartLayoutHelper.IsPercentKind(valueKind))
                    {
                        value /= 100d;
                        numberFormat = "";
                    }

                    string text;
                    Color color = style.GetColor();
                    // The value is scaled by ten to the integer display unit of the label box,
                    // e.g. a unit of 2 turns 1.5 into 150.
                    value *= Math.Pow(10, (int)range.GetLabelBox().GetDisplayUnit());
                    if (usePointFormat)
                    {
                        text = TextFormatter.FormatValue(range.GetChart().GetFormatSettings(), value, numberFormat, formatLinked);
                        color = TextFormatter.GetValueColor(value, numberFormat, color);
                    }
                    else
                    {
                        text = FormatCellText(range, value);
                        color = TextFormatter.GetValueColor(value, style.GetNumberFormat(), color);
                    }

                    // The label is centred on the value's x and is as tall as the label area less
                    // the padding.
                    RectangleF labelRect = new RectangleF(position - halfWidth, labelTop, range.LabelWidth, range.LabelAreaHeight - padding);
                    DrawRotatedString(context, Rectangle.Round(labelRect), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
                }

                // Ticks are drawn for every kept value even when LabelPosition is 0 and no text is
                // drawn.
                PaintTopBorder(context, range, crossesAbove, position, crossPosition, bounds);
            }
        }
        else
        {
            for (int index = 0; index < range.Values.Count; index++)
            {
                double value = (double)range.Values[index];
                if (index - 1 > 0)
                {
                    if (Math.Abs(MathHelper2.Subtract(step, Math.Abs(MathHelper2.Subtract(value, Convert.ToDouble(values[index - 1]))))) / step > tolerance)
                    {
                        continue;
                    }
                }
                else if (index + 1 < values.Count)
                {
                    if (Math.Abs(MathHelper2.Subtract(step, Math.Abs(MathHelper2.Subtract(value, Convert.ToDouble(values[index + 1]))))) / step > tolerance)
                    {
                        continue;
                    }
                }

                // Forward axes measure from the minimum: with min 0, max 100 and width 400, the
                // value 25 lands 100 px from bounds.X.
                float position = (float)(bounds.X + (value - range.GetMinimum()) / (range.GetMaximum() - range.GetMinimum()) * bounds.Width);
                if (range.LabelPosition != 0)
                {
                    if (ChartLayoutHelper.IsPercentKind(valueKind))
                    {
                        value /= 100d;
                        numberFormat = "";
                    }

                    string text;
                    Color color = style.GetColor();
                    value *= Math.Pow(10, (int)range.GetLabelBox().GetDisplayUnit());
                    if (usePointFormat)
                    {
                        text = TextFormatter.FormatValue(range.GetChart().GetFormatSettings(), value, numberFormat, formatLinked);
                        color = TextFormatter.GetValueColor(value, numberFormat, color);
                    }
                    else
                    {
                        text = FormatCellText(range, value);
                        color = TextFormatter.GetValueColor(value, style.GetNumberFormat(), color);
                    }

                    RectangleF labelRect = new RectangleF(position - halfWidth, labelTop, range.LabelWidth, range.LabelAreaHeight - padding);
                    DrawRotatedString(context, Rectangle.Round(labelRect), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
                }

                PaintTopBorder(context, range, crossesAbove, position, crossPosition, bounds);
            }
        }

        // After all values, the full span from bounds.X to bounds.Right goes to DrawSegments. The
        // label box, positioned above, is then painted.
        DrawSegments(context, range, crossesAbove, crossPosition, bounds.X, bounds.Right, bounds);
        RotatedTextRenderer.PaintItem(range.GetChart(), labelBox);
    }
}
