/*
 * Draws a polar chart's concentric polygon rings and a value axis with its labels.
 * DrawRadialSeries turns each major and minor step between an axis minimum and maximum into a
 * closed polygon of count vertices centred in bounds, and hands each edge to afxf on the object
 * the axis returns for that step kind. DrawSeriesLabels draws a vertical axis line at position and
 * picks the label side and alignment from aqmj. It then walks the values in aqmi forward or
 * backward, filtering, formatting and drawing each label, and calls LayoutRun for each kept value
 * and once more for the whole span. Both methods return at once when MathHelper.aduu(bounds)
 * holds.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct GridRenderer
{
    /// <summary>
    /// Draws one polygon ring per step value, with ring radius growing linearly from zero at the
    /// minimum to half the bounds width at the maximum. With count 0 the angle step becomes
    /// infinite, but the vertex loop never runs, so nothing is drawn.
    /// </summary>
    internal static void DrawRadialSeries(RenderContext context, AxisRange axis, Rectangle bounds, int count)
    {
        if (MathHelper.aduu(bounds))
        {
            return;
        }
        // A full turn in radians (2π) split into count equal angles; for example, count 6 gives
        // about 1.047 per vertex.
        double angleStep = 6.283185307179586 / count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        double radius = bounds.Width / 2;
        double angle;

        // When the area flag akai is set and the area's akbb() is this very axis, the axis's own
        // aqlw, aqlx, aqly and aqlz (maximum, minimum, major, minor) supply the range, passed
        // through aqng when __n3fdba35f04dc8c462986c992 is true. The return at the end of this
        // block keeps the fallback range below from also being drawn.
        if (axis.aqnd().akai && object.ReferenceEquals(axis, axis.aqnd().akbb()))
        {
            double maximum = axis.__n3fdba35f04dc8c462986c992() ? axis.aqng(axis.aqlw) : axis.aqlw;
            double minimum = axis.__n3fdba35f04dc8c462986c992() ? axis.aqng(axis.aqlx) : axis.aqlx;
            double majorUnit = axis.__n3fdba35f04dc8c462986c992() ? axis.aqng(axis.aqly) : axis.aqly;
            double minorUnit = axis.__n3fdba35f04dc8c462986c992() ? axis.aqng(axis.aqlz) : axis.aqlz;

            // A major unit of zero or less draws no major rings.
            if (majorUnit > 0d)
            {
                // Rings start one unit above the minimum because the minimum itself has radius
                // zero; values advance through MathHelper.aduq until they pass the maximum.
                for (double value = minimum + majorUnit; value <= maximum; value = MathHelper.aduq(value, majorUnit))
                {
                    // Example: minimum 0, maximum 100, radius 100 and value 25 give a ring radius
                    // of 100 * 25 / 100 = 25.
                    double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
                    // The first vertex sits at the top (π/2). The angle then decreases, and
                    // because y is subtracted from the centre, the vertices run clockwise on
                    // screen.
                    angle = 1.5707963267948966;
                    PointF previous = PointF.Empty;
                    for (int index = 0; index < count; index++)
                    {
                        // A vertex for which afxg() is false is skipped, but the angle still
                        // advances and previous is kept, so the next emitted edge spans the gap.
                        if (axis.aqmx().afxg())
                        {
                            double x = centerX + ringRadius * Math.Cos(angle);
                            double y = centerY - ringRadius * Math.Sin(angle);
                            PointF current = new PointF((float)x, (float)y);
                            // At the first vertex, previous is seeded with the point one step back
                            // in angle, which is the ring's last vertex, so the first edge closes
                            // the polygon. With count 4 that is angle π, the same point as the
                            // fourth vertex at -π.
                            if (index == 0)
                            {
                                double startX = centerX + ringRadius * Math.Cos(angle + angleStep);
                                double startY = centerY - ringRadius * Math.Sin(angle + angleStep);
                                previous = new PointF((float)startX, (float)startY);
                            }
                            // Edges shorter than one pixel in both x and y are not emitted and
                            // previous is not advanced, so short edges merge into the next longer
                            // one instead of leaving holes.
                            if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                            {
                                axis.aqmx().afxf(current, previous);
                                previous = current;
                            }
                        }
                        angle -= angleStep;
                    }
                }
            }

            // The minor pass repeats the major one using the object from
            // __n4a44dc15364204a80fe80e90 instead of aqmx(). Nothing here skips minor values that
            // equal major ones.
            if (minorUnit > 0d)
            {
                for (double value = minimum + minorUnit; value <= maximum; value = MathHelper.aduq(value, minorUnit))
                {
                    double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
                    angle = 1.5707963267948966;
                    PointF previous = PointF.Empty;
                    for (int index = 0; index < count; index++)
                    {
                        if (axis.__n4a44dc15364204a80fe80e90().afxg())
                        {
                            double x = centerX + ringRadius * Math.Cos(angle);
                            double y = centerY - ringRadius * Math.Sin(angle);
                            PointF current = new PointF((float)x, (float)y);
                            if (index == 0)
                            {
                                double startX = centerX + ringRadius * Math.Cos(angle + angleStep);
                                double startY = centerY - ringRadius * Math.Sin(angle + angleStep);
                                previous = new PointF((float)startX, (float)startY);
                            }
                            if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                            {
                                axis.__n4a44dc15364204a80fe80e90().afxf(current, previous);
                                previous = current;
                            }
                        }
                        angle -= angleStep;
                    }
                }
            }
            return;
        }

        // This fallback range comes from axis getters, and no aqng transform is applied to it
        // here.
        double rangeMaximum = axis.aqnj();
        double rangeMinimum = axis.aqnk();
        double rangeMajorUnit = axis.aqnl();
        double rangeMinorUnit = axis.aqnm();

        // Same major ring pass as above, using the fallback range.
        if (rangeMajorUnit > 0d)
        {
            for (double value = rangeMinimum + rangeMajorUnit; value <= rangeMaximum; value = MathHelper.aduq(value, rangeMajorUnit))
            {
                double ringRadius = radius * Math.Abs(value - rangeMinimum) / (rangeMaximum - rangeMinimum);
                angle = 1.5707963267948966;
                PointF previous = PointF.Empty;
                for (int index = 0; index < count; index++)
                {
                    if (axis.aqmx().afxg())
                    {
                        double x = centerX + ringRadius * Math.Cos(angle);
                        double y = centerY - ringRadius * Math.Sin(angle);
                        PointF current = new PointF((float)x, (float)y);
                        if (index == 0)
                        {
                            double startX = centerX + ringRadius * Math.Cos(angle + angleStep);
                            double startY = centerY - ringRadius * Math.Sin(angle + angleStep);
                            previous = new PointF((float)startX, (float)startY);
                        }
                        if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                        {
                            axis.aqmx().afxf(current, previous);
                            previous = current;
                        }
                    }
                    angle -= angleStep;
                }
            }
        }

        // Same minor ring pass as above, using the fallback range.
        if (rangeMinorUnit > 0d)
        {
            for (double value = rangeMinimum + rangeMinorUnit; value <= rangeMaximum; value = MathHelper.aduq(value, rangeMinorUnit))
            {
                double ringRadius = radius * Math.Abs(value - rangeMinimum) / (rangeMaximum - rangeMinimum);
                angle = 1.5707963267948966;
                PointF previous = PointF.Empty;
                for (int index = 0; index < count; index++)
                {
                    if (axis.__n4a44dc15364204a80fe80e90().afxg())
                    {
                        double x = centerX + ringRadius * Math.Cos(angle);
                        double y = centerY - ringRadius * Math.Sin(angle);
                        PointF current = new PointF((float)x, (float)y);
                        if (index == 0)
                        {
                            double startX = centerX + ringRadius * Math.Cos(angle + angleStep);
                            double startY = centerY - ringRadius * Math.Sin(angle + angleStep);
                            previous = new PointF((float)startX, (float)startY);
                        }
                        if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                        {
                            axis.__n4a44dc15364204a80fe80e90().afxf(current, previous);
                            previous = current;
                        }
                    }
                    angle -= angleStep;
                }
            }
        }
    }

    /// <summary>
    /// Draws the axis line at x = position and one label per value in aqmi that survives the
    /// neighbour filter; isSecondary only matters when aqmj is 3.
    /// </summary>
    internal static void DrawSeriesLabels(RenderContext context, AxisRange axis, bool isSecondary, float position, Rectangle bounds, DataSeries2 series)
    {
        if (MathHelper.aduu(bounds))
        {
            return;
        }
        ChartArea area = axis.aqnd();
        ElementKind2 kind = series.afwe();
        TextStyle2 style = axis.__ne7f6c011776e8db7cd330b54();
        // Only the series' first data point supplies the number format and the linked flag;
        // without a point the format is empty and linked is false.
        DataPoint2 point = series.afvs().hgz(0);
        string numberFormat = point != null ? point.__n4523540f1504cd17100c4835() : "";
        bool linked = point != null && point.__n4ec9599fc203d176a301536c();
        bool useSourceFormat = false;
        // Source formatting is used only when the style asks for it and a first point exists.
        if (style.__n4e07408562bedb8b60ce05c1() && point != null)
        {
            useSourceFormat = true;
        }

        // The vertical axis line runs from the top to the bottom of bounds at x = position.
        axis.aqnf().afxf(position, bounds.Y, position, bounds.Bottom);
        LabelShape2 label = axis.__n4b227777d4dd1fc61c6f884f();
        TextAlignment alignment = TextAlignment.Right;
        float left = 0f;
        // Padding is twice aqng(), and halfHeight centres each aqmd-high label box on its y.
        float padding = 2 * axis.aqng();
        float halfHeight = axis.aqmd / 2f;

        // For aqmj 1, right-aligned text ends aqmc before position; for 2, left-aligned text
        // starts padding past bounds.Right; for 3, isSecondary picks one of those layouts. Any
        // other value leaves left at 0 and the alignment Right, and does not set the label shape's
        // X.
        if (axis.aqmj == 1)
        {
            left = position - axis.aqmc;
            // Example: position 200, aqmc 50 and label width 30 give left 150 and label X 120.
            label.aqix().hhm.X = (int)left - label.aqix().hhm.Width;
        }
        else if (axis.aqmj == 2)
        {
            alignment = TextAlignment.Left;
            left = bounds.Right;
            left += padding;
            label.aqix().hhm.X = (int)(left + axis.aqmc);
        }
        else if (axis.aqmj == 3)
        {
            if (isSecondary)
            {
                alignment = TextAlignment.Left;
                left = position;
                left += padding;
                label.aqix().hhm.X = (int)(left + axis.aqmc);
            }
            else
            {
                left = position - axis.aqmc;
                label.aqix().hhm.X = (int)left - label.aqix().hhm.Width;
            }
        }

        label.aqix().hhm.Y = bounds.Y;
        ArrayList values = axis.aqmi;
        double maximum = axis.__n3fdba35f04dc8c462986c992() ? axis.aqng(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
        double minimum = axis.__n3fdba35f04dc8c462986c992() ? axis.aqng(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
        double span = axis.__n3fdba35f04dc8c462986c992() ? axis.aqng(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();
        double tolerance = 1e-10;
        if (style.__nef2d127de37b942baad06145() == 1000)
        {
            style.__n6b86b273ff34fce19d6b804e(0);
        }

        // The forward order maps the axis minimum to bounds.Y and grows downward; the else branch
        // walks the values backward and maps the maximum to the top.
        if (axis.__n2c624232cdd221771294dfbb())
        {
            for (int index = 0; index < values.Count; index++)
            {
                double raw = Convert.ToDouble(values[index]);
                double value = axis.__n3fdba35f04dc8c462986c992() ? axis.aqnh(raw) : raw;
                // Indexes 0 and 1 compare with the next value, later ones with the previous value.
                // A value is skipped, with no label and no LayoutRun, when the aduv-based measure
                // divided by span exceeds 1e-10; a lone value has no neighbour and is always kept.
                if (index - 1 <= 0)
                {
                    if (index + 1 < values.Count
                        && Math.Abs(MathHelper.aduv(span, Math.Abs(MathHelper.aduv(raw, Convert.ToDouble(values[index + 1]))))) / span > tolerance)
                    {
                        continue;
                    }
                }
                else if (Math.Abs(MathHelper.aduv(span, Math.Abs(MathHelper.aduv(raw, Convert.ToDouble(values[index - 1]))))) / span > tolerance)
                {
                    continue;
                }

                // Uses the untransformed getters. Example: bounds.Y 10, height 200, minimum 0,
                // maximum 100 and raw 25 give 10 + 0.25 * 200 = 60.
                float labelY = (float)(bounds.Y + (raw - axis.__nf5ca38f748a1d6eaf726b8a4()) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height);
                // When aqmj is 0 no text is drawn, but LayoutRun below still receives the y.
                if (axis.aqmj != 0)
                {
                    // For kinds that awyi accepts, the value is divided by 100 and the format is
                    // replaced; the new format stays for every later label in this call.
                    if (ListBuilder.awyi(kind))
                    {
                        value /= 100d;
                        numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                    }
                    string text;
                    // Without the transform, the value is scaled by a power of ten taken from the
                    // label shape; a power of 3 turns 2.5 into 2500.
                    if (!axis.__n3fdba35f04dc8c462986c992())
                    {
                        value = value * Math.Pow(10d, (int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
                    }
                    // The colour starts from the style and is passed to xfv along with the same
                    // value and format used for the text, and xfv's result is the colour drawn.
                    Color color = style.__n6b86b273ff34fce19d6b804e();
                    if (useSourceFormat)
                    {
                        text = TextFormatter2.xfv(area.__n3d914f9348c9cc0ff8a79716(), (object)value, numberFormat, linked);
                        color = TextFormatter2.xfv((object)value, numberFormat, color);
                    }
                    else
                    {
                        text = FormatCellValue(axis, value);
                        color = TextFormatter2.xfv((object)value, style.__nd4735e3a265e16eee03f5971(), color);
                    }
                    // Example: labelY 60 and aqmd 20 give a box top of 50; the width is aqmc less
                    // the padding.
                    RectangleF textBounds = new RectangleF(left, labelY - halfHeight, axis.aqmc - padding, axis.aqmd);
                    DrawRotatedText(context, Rectangle.Round(textBounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, alignment, TextAlignment.Center);
                }
                // Runs for each kept value, whether or not its text was drawn.
                LayoutRun(context, axis, isSecondary, position, labelY);
            }
        }
        else
        {
            // The neighbour filter below is the same as in the forward loop and still works by
            // index, not by walking direction.
            for (int index = values.Count - 1; index >= 0; index--)
            {
                double raw = Convert.ToDouble(values[index]);
                double value = axis.__n3fdba35f04dc8c462986c992() ? axis.aqnh(raw) : raw;
                if (index - 1 <= 0)
                {
                    if (index + 1 < values.Count
                        && Math.Abs(MathHelper.aduv(span, Math.Abs(MathHelper.aduv(raw, Convert.ToDouble(values[index + 1]))))) / span > tolerance)
                    {
                        continue;
                    }
                }
                else if (Math.Abs(MathHelper.aduv(span, Math.Abs(MathHelper.aduv(raw, Convert.ToDouble(values[index - 1]))))) / span > tolerance)
                {
                    continue;
                }

                // Uses maximum and minimum, which went through aqng when the transform is on.
                // Example: maximum 100, minimum 0, raw 25, bounds.Y 10 and height 200 give 10 +
                // 0.75 * 200 = 160.
                float labelY = (float)(bounds.Y + (maximum - raw) / (maximum - minimum) * bounds.Height);
                if (axis.aqmj != 0)
                {
                    if (ListBuilder.awyi(kind))
                    {
                        value /= 100d;
                        numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                    }
                    string text;
                    if (!axis.__n3fdba35f04dc8c462986c992())
                    {
                        value = value * Math.Pow(10d, (int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
                    }
                    Color color = style.__n6b86b273ff34fce19d6b804e();
                    if (useSourceFormat)
                    {
                        text = TextFormatter2.xfv(area.__n3d914f9348c9cc0ff8a79716(), (object)value, numberFormat, linked);
                        color = TextFormatter2.xfv((object)value, numberFormat, color);
                    }
                    else
                    {
                        text = FormatCellValue(axis, value);
                        color = TextFormatter2.xfv((object)value, style.__nd4735e3a265e16eee03f5971(), color);
                    }
                    RectangleF textBounds = new RectangleF(left, labelY - halfHeight, axis.aqmc - padding, axis.aqmd);
                    DrawRotatedText(context, Rectangle.Round(textBounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, alignment, TextAlignment.Center);
                }
                LayoutRun(context, axis, isSecondary, position, labelY);
            }
        }

        // After all values, LayoutRun gets the full top-to-bottom span, and then aqiy() is called
        // on the label shape.
        LayoutRun(context, axis, isSecondary, position, bounds.Y, bounds.Bottom);
        label.aqiy();
    }
}
