/*
 * Draws axis value labels and tick marks along a horizontal axis line, and places labels evenly
 * around a circle. PaintLabels draws the axis line and sets the frame's position next to the plot
 * according to axis.odu. It then maps each axis value to an x coordinate between the scale minimum
 * and maximum, walking the values in reverse when the axis flag is set. Each kept value gets a
 * formatted, centered label and tick marks, and the frame goes to ChartLegend.jql at the end.
 * PaintNestedLabels spreads count labels clockwise from the top of the circle inscribed in bounds,
 * shifting each measured box so it sits outside the circle.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
    /// <summary>
    /// linePosition is the y of the axis line. above only matters when axis.odu is 3, and chooses
    /// the side of the line the labels go on.
    /// </summary>
    internal static void PaintLabels(RenderContext3 context, AxisScale axis, bool above,
                             float linePosition, Rectangle bounds, ChartSeries2 series)
    {
        if (MathUtil2.awkn(bounds))
        {
            return;
        }

        // The axis line is drawn first, so labels and ticks drawn later paint over it.
        LineDrawer.wtv(context, bounds.X, linePosition, bounds.Right, linePosition, axis.oeq());
        LabelFrame frame = axis.oei();

        // top is the y of every label rectangle and stays 0 when axis.odu is not 1, 2 or 3.
        float top = 0f;
        float gap = axis.oet().hcx();
        // Mode 1 puts labels below bounds. For example, with Bottom 200, gap 4 and odo 14, top is
        // 204 and the frame Y is 218, just under the label row.
        if (axis.odu == 1)
        {
            top = bounds.Bottom + gap;
            frame.atgv().afkb.Y = (int)(top
                                      + axis.odo);
        }
        else if (axis.odu == 2)
        {
            // Mode 2 ends the label row gap pixels above the plot, and the frame's bottom edge
            // sits on top of that row.
            top = bounds.Y - gap - axis.odo;
            frame.atgv().afkb.Y = (int)top - frame.atgv().afkb.Height;
        }
        else if (axis.odu == 3)
        {
            if (above)
            {
                top = linePosition - gap - axis.odo;
                frame.atgv().afkb.Y = (int)top - frame.atgv().afkb.Height;
            }
            else
            {
                top = linePosition + gap;
                frame.atgv().afkb.Y = (int)(top + axis.odo);
            }
        }

        // The frame is right-aligned to bounds in every mode.
        frame.atgv().afkb.X = bounds.Right - frame.atgv().afkb.Width;

        TextStyle style = axis.oet();
        // The number format and linked flag come from the series' first point. With no point they
        // are empty and false.
        DataPoint point = series.mbw().obx(0);
        string format = point != null ? point.__n6b51d431df5d7f141cbececc() : "";
        bool linked = point != null && point.__n3fdba35f04dc8c462986c992();
        bool useSeriesFormat = false;
        // The series number format is used only when the style asks for it.
        if (style.__n4e07408562bedb8b60ce05c1() && point != null)
        {
            useSeriesFormat = true;
        }

        ArrayList values = axis.odt;
        // When that axis flag is set, the maximum, minimum and step all pass through
        // MathUtil2.awkm before use. The loops still compare raw values against them.
        double maxValue = axis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil2.awkm(axis.__nb17ef6d19c7a5b1ee83b907c())
            : axis.__nb17ef6d19c7a5b1ee83b907c();
        double minValue = axis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil2.awkm(axis.__nf5ca38f748a1d6eaf726b8a4())
            : axis.__nf5ca38f748a1d6eaf726b8a4();
        double step = axis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil2.awkm(axis.__n8527a891e224136950ff32ca())
            : axis.__n8527a891e224136950ff32ca();

        // Reversed branch: it walks from the last value back, and the maximum maps to the left
        // edge.
        if (axis.__n44cb730c420480a0477b505a())
        {
            for (int index = values.Count - 1; index >= 0; index--)
            {
                double rawValue = System.Convert.ToDouble(values[index]);
                double value = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil2.awkn(rawValue) : rawValue;
                // A value is skipped, with no label and no tick, when its awko distance to the
                // previous value is not exactly step. Indexes 0 and 1 are checked against the next
                // value instead.
                if (index - 1 > 0)
                {
                    if (Math.Abs(MathUtil2.awko(rawValue, System.Convert.ToDouble(values[index - 1]))) != step)
                    {
                        continue;
                    }
                }
                else if (index + 1 < values.Count
                         && Math.Abs(MathUtil2.awko(rawValue, System.Convert.ToDouble(values[index + 1]))) != step)
                {
                    continue;
                }

                // For example, with X 10, Width 200, min 0, max 100 and raw 25, x is 10 +
                // 75/100*200 = 160.
                float x = (float)(bounds.X + (maxValue - rawValue) / (maxValue - minValue)
                                  * bounds.Width);
                // When axis.odu is 0 no text is drawn, but ticks still are.
                if (axis.odu != 0)
                {
                    Color color = style.__n6b86b273ff34fce19d6b804e();
                    if (!axis.__ne7f6c011776e8db7cd330b54())
                    {
                        // The value is scaled by 10 to the integer power read from the frame. For
                        // example, 2.5 with power 3 becomes 2500.
                        value = value * Math.Pow(10d, (int)axis.oei().__n6b86b273ff34fce19d6b804e());
                    }

                    string text;
                    // The series format path and the style format path can both replace the
                    // style's color through ApplyFormat.
                    if (useSeriesFormat)
                    {
                        text = TextFormatter.ApplyFormat(axis.oen().__n3d914f9348c9cc0ff8a79716(), (object)value, format, linked);
                        color = TextFormatter.ApplyFormat((object)value, format, color);
                    }
                    else
                    {
                        text = FormatCellValue(axis, (object)value);
                        color = TextFormatter.ApplyFormat((object)value, style.__nd4735e3a265e16eee03f5971(), color);
                    }

                    // The box is odn wide and centered on x. For example, x 60 with odn 40 gives a
                    // left edge of 40.
                    RectangleF labelRect = new RectangleF(x - axis.odn / 2f, top,
                                                          axis.odn, axis.odo);
                    DrawAlignedText(context, Rectangle.Round(labelRect),
                                    text, style.__nef2d127de37b942baad06145(),
                                    style.__n5feceb66ffc86f38d952786c(),
                                    color, TextAlignment.Center, TextAlignment.Center);
                }

                // Ticks are drawn for every value that passed the spacing check.
                DrawTickMarks(context, axis, above, x, linePosition, bounds);
            }
        }
        else
        {
            // Forward branch: the same steps as above, with the minimum at the left edge.
            for (int index = 0; index < values.Count; index++)
            {
                double rawValue = System.Convert.ToDouble(values[index]);
                double value = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil2.awkn(rawValue) : rawValue;
                if (index - 1 > 0)
                {
                    if (Math.Abs(MathUtil2.awko(rawValue, System.Convert.ToDouble(values[index - 1]))) != step)
                    {
                        continue;
                    }
                }
                else if (index + 1 < values.Count
                         && Math.Abs(MathUtil2.awko(rawValue, System.Convert.ToDouble(values[index + 1]))) != step)
                {
                    continue;
                }

                // With the same numbers as the reversed case, raw 25 gives x = 10 + 25/100*200 =
                // 60.
                float x = (float)(bounds.X + (rawValue - minValue) / (maxValue - minValue)
                                  * bounds.Width);
                if (axis.odu != 0)
                {
                    Color color = style.__n6b86b273ff34fce19d6b804e();
                    if (!axis.__ne7f6c011776e8db7cd330b54())
                    {
                        value = value * Math.Pow(10d, (int)axis.oei().__n6b86b273ff34fce19d6b804e());
                    }

                    string text;
                    if (useSeriesFormat)
                    {
                        text = TextFormatter.ApplyFormat(axis.oen().__n3d914f9348c9cc0ff8a79716(), (object)value, format, linked);
                        color = TextFormatter.ApplyFormat((object)value, format, color);
                    }
                    else
                    {
                        text = FormatCellValue(axis, (object)value);
                        color = TextFormatter.ApplyFormat((object)value, style.__nd4735e3a265e16eee03f5971(), color);
                    }

                    RectangleF labelRect = new RectangleF(x - axis.odn / 2f, top,
                                                          axis.odn, axis.odo);
                    DrawAlignedText(context, Rectangle.Round(labelRect),
                                    text, style.__nef2d127de37b942baad06145(),
                                    style.__n5feceb66ffc86f38d952786c(),
                                    color, TextAlignment.Center, TextAlignment.Center);
                }

                DrawTickMarks(context, axis, above, x, linePosition, bounds);
            }
        }

        // The row is drawn after all labels and ticks, then the frame is passed along with the
        // chart data.
        DrawRow(context, axis, above, linePosition, bounds.X, bounds.Right, bounds);
        ChartLegend.jql(axis.oen(), frame);
    }

    /// <summary>
    /// Labels are taken from axis.odt by index, so it needs at least count entries.
    /// </summary>
    internal static void PaintNestedLabels(RenderContext3 context, SeriesCollection seriesCollection, AxisScale axis, Rectangle bounds)
    {
        if (MathUtil2.awkn(bounds))
        {
            return;
        }

        // A hidden axis draws nothing.
        if (axis.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Hidden)
        {
            return;
        }

        ChartData2 data = axis.oen();
        TextStyle style = axis.oet();
        seriesCollection.aqbq(0);
        ArrayList items;
        // axis.oeo picks which list of label items to read, and its matching call on the same
        // object follows.
        if ((int)axis.oeo() != 0)
        {
            items = data.afnh().aqbr();
            data.afnh().aqbu();
        }
        else
        {
            items = data.afnh().aqbp();
            data.afnh().aqbt();
        }

        float gap = axis.oet().hcx();
        // With count 0 the loop never runs. With count 4, angleStep is π/2.
        int count = LayoutCalculator.MaxChildCount((IList)seriesCollection.aqbx());
        double angleStep = 6.2831853071795862 / count;
        double centerX = bounds.X + bounds.Width / 2.0;
        double centerY = bounds.Y + bounds.Height / 2.0;
        // The angle starts one step past π/2 and drops at the loop top, so the first label is at
        // π/2. Since y is flipped later, that is the top, and labels then go clockwise.
        double angle = 1.5707963267948966 + angleStep;
        // Integer division, so a width of 201 gives radius 100.
        double radius = bounds.Width / 2;
        int index = 0;
        while (index < count)
        {
            angle -= angleStep;
            string text;
            Color color = style.__n6b86b273ff34fce19d6b804e();
            SizeF maxSize = new SizeF(axis.odn, axis.odo);
            // Each label uses its own item's format and linked flag. An index past the item list
            // gets an empty format and false.
            if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
            {
                string format = index < items.Count
                    ? ((LabelItem)items[index]).__nd4735e3a265e16eee03f5971()
                    : "";
                bool linked = index < items.Count
                    ? ((LabelItem)items[index]).__n6b86b273ff34fce19d6b804e()
                    : false;
                text = TextFormatter.ApplyFormat(axis.oen().__n3d914f9348c9cc0ff8a79716(), axis.odt[index], format, linked);
                color = TextFormatter.ApplyFormat(axis.odt[index], format, color);
            }
            else
            {
                text = FormatCellValue(axis, axis.odt[index]);
                color = TextFormatter.ApplyFormat(axis.odt[index], style.__nd4735e3a265e16eee03f5971(), color);
            }

            Font font = style.__n5feceb66ffc86f38d952786c();
            int textOptions = style.__nef2d127de37b942baad06145();
            // The measured size is capped by maxSize, which is odn by odo.
            Size textSize = TextMeasurer.MeasureText(axis.oen().__n5feceb66ffc86f38d952786c(), text, textOptions, font,
                                                     maxSize, TextAlignment.Center, TextAlignment.Center);
            // The anchor point lies gap pixels outside the circle.
            double offsetX = (radius + gap) * Math.Cos(angle);
            double offsetY = (radius + gap) * Math.Sin(angle);
            // The degrees run from 90 down toward -270, so the ranges below cover the whole
            // circle, and the first matching range wins.
            double degrees = angle / 3.1415926535897931 * 180.0;

            // At the bottom (-135 to -45) the box slides left by up to its width. At -90 the shift
            // is (-45)*w/90 = -w/2, centering it under the point.
            if (degrees >= -135.0 && degrees <= -45.0)
            {
                offsetX = (float)(offsetX + (degrees - -45.0) * textSize.Width / 90.0);
            }
            else if (degrees <= -225.0 && degrees >= -270.0)
            {
                // From -270 to -225 the shift grows from half the width at -270 to the full width
                // at -225.
                offsetX = (float)(offsetX - (degrees - -315.0) * textSize.Width / 90.0);
            }
            else if (degrees <= 90.0 && degrees >= 45.0)
            {
                // At the top (45 to 90) the shift reaches -w/2 at 90, centering the box.
                offsetX = (float)(offsetX - (degrees - 45.0) * textSize.Width / 90.0);
            }
            else if (degrees <= -135.0 && degrees >= -225.0)
            {
                // On the left side the whole box sits left of the point.
                offsetX -= textSize.Width;
            }

            // Adding to offsetY raises the box, because y is flipped when the rectangle is built.
            // On the left side the lift runs from 0 at -135 to h/2 at -180 and to the full height
            // at -225.
            if (degrees >= -225.0 && degrees <= -135.0)
            {
                offsetY = (float)(offsetY - (degrees - -135.0) * textSize.Height / 90.0);
            }
            else if (degrees >= -45.0 && degrees <= 45.0)
            {
                // On the right side the lift is 0 at -45 and h/2 at 0, centering the box
                // vertically on the point.
                offsetY = (float)(offsetY + (degrees - -45.0) * textSize.Height / 90.0);
            }
            else if (degrees <= -225.0 && degrees >= -270.0)
            {
                offsetY += textSize.Height;
            }
            else if (degrees <= 90.0 && degrees >= 45.0)
            {
                offsetY += textSize.Height;
            }

            // This converts to screen coordinates, where y grows downward, hence the subtraction.
            offsetX = centerX + offsetX;
            offsetY = centerY - offsetY;

            // The position is truncated to whole pixels.
            Rectangle rectangle = new Rectangle((int)offsetX, (int)offsetY,
                                                textSize.Width, textSize.Height);
            DrawAlignedText(context, rectangle, text,
                       textOptions,
                       font,
                       color, TextAlignment.Center, TextAlignment.Center);
            index++;
        }
    }
}
