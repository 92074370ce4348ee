/*
 * Draws and measures the labels and tick marks of a radial (spoke) axis. DrawRadialLabels draws
 * one line per spoke from the rim to the centre of the bounds. It then writes the major values up
 * the vertical spoke and draws short tick bars across every spoke for the major and minor units.
 * MeasureRadialLabels formats each value the same way to find the largest label box, adds room for
 * the tick marks, and stores the result in the axis fields apxh and apxi before returning it. Both
 * methods read the value list axis.apxn, which DrawRadialLabels sorts in place.
 */
using System;

internal partial struct AxisPainter
{
    /// <summary>
    /// Nothing is drawn when MathUtil.adhg(bounds) is true or when the axis flag
    /// __n19581e27de7ced00ff1ce50b is off.
    /// </summary>
    internal static void DrawRadialLabels(RenderContext3 context, ChartSheet chart, AxisRange axis, global::System.Drawing.Rectangle bounds)
    {
        if (!MathUtil.adhg(bounds))
        {
            if (!axis.__n19581e27de7ced00ff1ce50b())
            {
                return;
            }
            CellFormat4 format = chart.oay(0);
            TextMetrics metrics = axis.apyi();
            LabelStyle labelStyle = axis.apyn();
            CellStyle cellStyle = format.afib().gzj(0);
            bool useCellFormat = labelStyle.__n4e07408562bedb8b60ce05c1() && cellStyle != null;
            int spokeCount = AngleMath.awiy(chart.obf());
            // The full circle is split evenly among the spokes, so 5 spokes give a step of about
            // 1.2566 rad (72 degrees).
            double step = 6.283185307179586 / spokeCount;
            double centerX = bounds.X + bounds.Width / 2.0;
            double centerY = bounds.Y + bounds.Height / 2.0;
            global::System.Drawing.PointF center = new global::System.Drawing.PointF((float)centerX, (float)centerY);
            // The loop subtracts the step before each use, so starting one step past pi/2 puts the
            // first spoke straight up. Later spokes follow in decreasing angle.
            double angle = 1.5707963267948966 + step;
            // The half-width uses integer division before the cast, so a width of 101 gives a
            // radius of 50.
            double radius = (double)(bounds.Width / 2);
            for (int i = 0; i < spokeCount; i++)
            {
                angle -= step;
                double spokeX = centerX + radius * global::System.Math.Cos(angle);
                // Screen y grows downward, so the sine term is subtracted to make positive angles
                // point up.
                double spokeY = centerY - radius * global::System.Math.Sin(angle);
                global::System.Drawing.PointF spokeEnd = new global::System.Drawing.PointF((float)spokeX, (float)spokeY);
                axis.apyk().__n5feceb66ffc86f38d952786c(spokeEnd, center);
            }
            // ArrayList.Sort reorders the axis list itself, and values refers to that same list.
            // Later index lookups therefore see ascending order, and the axis keeps the sorted
            // order after this call.
            axis.apxn.Sort();
            double maximum = axis.apyp();
            double minimum = axis.apyq();
            double majorUnit = axis.apyr();
            double minorUnit = axis.apys();
            global::System.Collections.ArrayList values = axis.apxn;
            if (axis.__n6f4b6612125fb3a0daecd279() != LayoutMode2.None)
            {
                for (int i = 0; i < axis.apxn.Count; i++)
                {
                    double value = Convert.ToDouble(values[i]);
                    double labelValue = axis.__ne7f6c011776e8db7cd330b54() ? axis.apyc(value) : value;
                    bool isMajor;
                    // From index 2 on, a value counts as major when its MathUtil.adhh gap to the
                    // previous value equals majorUnit exactly. Indexes 0 and 1 use the next value
                    // instead. A value with no next entry is always treated as major.
                    if (i - 1 > 0)
                    {
                        isMajor = global::System.Math.Abs(MathUtil.adhh(value, Convert.ToDouble(values[i - 1]))) == majorUnit;
                    }
                    else
                    {
                        isMajor = i + 1 >= values.Count || global::System.Math.Abs(MathUtil.adhh(value, Convert.ToDouble(values[i + 1]))) == majorUnit;
                    }
                    if (!isMajor)
                    {
                        continue;
                    }
                    // Distance from the centre grows linearly from minimum to maximum. With
                    // minimum 0, maximum 100, value 25 and radius 80, the label sits 20 units out.
                    double distance = radius * global::System.Math.Abs(value - minimum) / (maximum - minimum);
                    // At angle pi/2 the cosine is practically zero, so every label lies on the
                    // upward spoke and labelX stays at the centre.
                    double labelX = centerX + distance * global::System.Math.Cos(1.5707963267948966);
                    double labelY = centerY - distance * global::System.Math.Sin(1.5707963267948966);
                    string text = FormatCellText(axis, (object)labelValue);
                    global::System.Drawing.Color color = axis.apyn().__n6b86b273ff34fce19d6b804e();
                    color = TextFormatter2.wtg((object)labelValue, axis.apyn().__nd4735e3a265e16eee03f5971(), color);
                    // When the label style asks for cell formatting and a cell style exists, the
                    // cell's format code replaces both the text and the colour chosen above.
                    if (useCellFormat)
                    {
                        text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), (object)labelValue, cellStyle.__n4523540f1504cd17100c4835(), cellStyle.__n4ec9599fc203d176a301536c());
                        color = TextFormatter2.wtg((object)labelValue, cellStyle.__n4523540f1504cd17100c4835(), color);
                    }
                    global::System.Drawing.Font font = axis.apyn().__n5feceb66ffc86f38d952786c();
                    int rotation = axis.apyn().__nef2d127de37b942baad06145();
                    global::System.Drawing.Size size = TextLayoutHelper.MeasureRotatedText(axis.apyi().__n5feceb66ffc86f38d952786c(), text, rotation, font, bounds.Size, TextAlignment.Center, TextAlignment.Center);
                    // The box is shifted left by its full width plus 0.011 times the metrics
                    // value, so its right edge sits just left of the spoke. It is then centred
                    // vertically on the value's point.
                    labelX = labelX - size.Width - axis.apyi().__nd4735e3a265e16eee03f5971() * 0.011;
                    labelY -= size.Height / 2;
                    global::System.Drawing.Rectangle layout = new global::System.Drawing.Rectangle((int)labelX, (int)labelY, size.Width, size.Height);
                    DrawRotatedText(context, layout, text, rotation, font, color, TextAlignment.Center, TextAlignment.Center);
                }
            }
            // When the metrics flag ajmc is set and this axis is the one ajmu returns, the range
            // comes from the stored fields apxb to apxe, transformed by apyh when the axis flag
            // asks for it. Otherwise the accessor values read earlier are used again.
            if (axis.apyi().ajmc && (object)axis == (object)axis.apyi().ajmu())
            {
                maximum = axis.__ne7f6c011776e8db7cd330b54() ? axis.apyh(axis.apxb) : axis.apxb;
                minimum = axis.__ne7f6c011776e8db7cd330b54() ? axis.apyh(axis.apxc) : axis.apxc;
                majorUnit = axis.__ne7f6c011776e8db7cd330b54() ? axis.apyh(axis.apxd) : axis.apxd;
                minorUnit = axis.__ne7f6c011776e8db7cd330b54() ? axis.apyh(axis.apxe) : axis.apxe;
            }
            else
            {
                maximum = axis.apyp();
                minimum = axis.apyq();
                majorUnit = axis.apyr();
                minorUnit = axis.apys();
            }
            // Tick loops run only for a positive unit.
            if (majorUnit > 0.0)
            {
                for (double tick = minimum + majorUnit; tick <= maximum; tick = MathUtil.adhc(tick, majorUnit))
                {
                    double tickRadius = radius * global::System.Math.Abs(tick - minimum) / (maximum - minimum);
                    angle = 1.5707963267948966;
                    for (int j = 0; j < spokeCount; j++)
                    {
                        // A major tick is drawn only when apyl().afjl() and apym().afjl() are both
                        // false, the major edge kind is not None, and the axis flag is on.
                        if (!axis.apyl().afjl() && axis.__n3fdba35f04dc8c462986c992() != EdgeKind.None && !axis.apym().afjl() && axis.__n19581e27de7ced00ff1ce50b())
                        {
                            // The two endpoints lie at distance length and at angle plus and minus
                            // halfAngle. This places them tickRadius along the spoke and apyt to
                            // either side. For tickRadius 40 and apyt 3, halfAngle is about 0.0749
                            // rad and length about 40.11, giving a bar 6 units long across the
                            // spoke.
                            double halfAngle = global::System.Math.Atan(axis.apyt() / tickRadius);
                            double length = global::System.Math.Sqrt(global::System.Math.Pow(tickRadius, 2.0) + global::System.Math.Pow((double)axis.apyt(), 2.0));
                            double x = centerX + length * global::System.Math.Cos(angle + halfAngle);
                            double y = centerY - length * global::System.Math.Sin(angle + halfAngle);
                            global::System.Drawing.PointF start = new global::System.Drawing.PointF((float)x, (float)y);
                            double x2 = centerX + length * global::System.Math.Cos(angle - halfAngle);
                            double y2 = centerY - length * global::System.Math.Sin(angle - halfAngle);
                            global::System.Drawing.PointF end = new global::System.Drawing.PointF((float)x2, (float)y2);
                            axis.apyk().__n5feceb66ffc86f38d952786c(start, end);
                        }
                        // The angle moves on for every spoke even when nothing is drawn, so it
                        // stays aligned with the spokes drawn earlier.
                        angle -= step;
                    }
                }
            }
            if (minorUnit > 0.0)
            {
                // Minor ticks use the same geometry with apyu as the half-length. They are gated
                // by the minor edge kind and apym().afjl() only.
                for (double tick = minimum + minorUnit; tick <= maximum; tick = MathUtil.adhc(tick, minorUnit))
                {
                    double tickRadius = radius * global::System.Math.Abs(tick - minimum) / (maximum - minimum);
                    angle = 1.5707963267948966;
                    for (int j = 0; j < spokeCount; j++)
                    {
                        if (!axis.apym().afjl() && axis.__n4523540f1504cd17100c4835() != EdgeKind.None && axis.__n19581e27de7ced00ff1ce50b())
                        {
                            double halfAngle = global::System.Math.Atan(axis.apyu() / tickRadius);
                            double length = global::System.Math.Sqrt(global::System.Math.Pow(tickRadius, 2.0) + global::System.Math.Pow((double)axis.apyu(), 2.0));
                            double x = centerX + length * global::System.Math.Cos(angle + halfAngle);
                            double y = centerY - length * global::System.Math.Sin(angle + halfAngle);
                            global::System.Drawing.PointF start = new global::System.Drawing.PointF((float)x, (float)y);
                            double x2 = centerX + length * global::System.Math.Cos(angle - halfAngle);
                            double y2 = centerY - length * global::System.Math.Sin(angle - halfAngle);
                            global::System.Drawing.PointF end = new global::System.Drawing.PointF((float)x2, (float)y2);
                            axis.apyk().__n5feceb66ffc86f38d952786c(start, end);
                        }
                        angle -= step;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the largest formatted label size, padded for ticks in one direction, and stores it
    /// in apxh and apxi.
    /// </summary>
    internal static global::System.Drawing.Size MeasureRadialLabels(RenderContext3 context, AxisRange axis, CellFormat4 format, bool padHeight)
    {
        // A zero size is returned when the axis flag is off, the layout mode is None, or the
        // metrics object's ajmt().hax() is true.
        if (!axis.__n19581e27de7ced00ff1ce50b() || axis.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None || axis.apyi().ajmt().hax())
        {
            return new global::System.Drawing.Size(0, 0);
        }
        TextMetrics metrics = axis.apyi();
        CellStyle cellStyle = format.afib().gzj(0);
        TokenKind3 numberFormat = format.__n4a44dc15364204a80fe80e90();
        LabelStyle labelStyle = axis.apyn();
        string formatCode = cellStyle != null ? cellStyle.__n4523540f1504cd17100c4835() : "";
        bool formatFlag = cellStyle != null && cellStyle.__n4ec9599fc203d176a301536c();
        bool useCellFormat = labelStyle.__n4e07408562bedb8b60ce05c1() && cellStyle != null;
        int width = 0;
        int height = 0;
        global::System.Collections.ArrayList values = axis.apxn;
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            axis.apyh(axis.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            axis.__nb17ef6d19c7a5b1ee83b907c();
        }
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            axis.apyh(axis.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            axis.__nf5ca38f748a1d6eaf726b8a4();
        }
        // reference is the value every neighbour gap is compared against below, passed through
        // apyh when the axis flag is set.
        double reference = axis.__ne7f6c011776e8db7cd330b54() ? axis.apyh(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();
        double epsilon = 1E-10;
        for (int i = 0; i < axis.apxn.Count; i++)
        {
            double value = Convert.ToDouble(values[i]);
            double labelValue = axis.__ne7f6c011776e8db7cd330b54() ? axis.apyc(value) : value;
            // Labels are skipped when the scaled MathUtil.adhh mismatch exceeds 1E+10. Index 2
            // onward compare with the previous value, divided by reference. Indexes 0 and 1
            // compare with the next value, divided by epsilon. A single-entry list is never
            // skipped.
            if (i - 1 > 0)
            {
                if (global::System.Math.Abs(MathUtil.adhh(reference, global::System.Math.Abs(MathUtil.adhh(value, Convert.ToDouble(values[i - 1]))))) / reference > 1E+10)
                {
                    continue;
                }
            }
            else if (i + 1 < values.Count)
            {
                if (global::System.Math.Abs(MathUtil.adhh(reference, global::System.Math.Abs(MathUtil.adhh(value, Convert.ToDouble(values[i + 1]))))) / epsilon > 1E+10)
                {
                    continue;
                }
            }
            // For number formats that AngleMath.awiz accepts, the value is divided by 100 and the
            // format code is replaced by one from RecordTableEnumerator.b.
            if (AngleMath.awiz(numberFormat))
            {
                labelValue /= 100.0;
                formatCode = global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            }
            if (!axis.__ne7f6c011776e8db7cd330b54())
            {
                // The exponent is truncated to int before use, so a stored 2.7 scales a value of 3
                // by 10^2 to 300.
                labelValue = labelValue * global::System.Math.Pow(10.0, (double)(int)axis.apyc().__n6b86b273ff34fce19d6b804e());
            }
            global::System.Drawing.Color color = labelStyle.__n6b86b273ff34fce19d6b804e();
            string text;
            // The formatting path here uses the same choice between cell style and label style as
            // DrawRadialLabels.
            if (useCellFormat)
            {
                text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), (object)labelValue, formatCode, formatFlag);
                color = TextFormatter2.wtg((object)labelValue, formatCode, color);
            }
            else
            {
                text = FormatCellText(axis, (object)labelValue);
                color = TextFormatter2.wtg((object)labelValue, labelStyle.__nd4735e3a265e16eee03f5971(), color);
            }
            // Text is measured against the size of the metrics object's ajmt().gzw rectangle, not
            // the draw bounds.
            global::System.Drawing.Size size = TextLayoutHelper.MeasureRotatedText(axis.apyi().__n5feceb66ffc86f38d952786c(), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), axis.apyi().ajmt().gzw.Size, TextAlignment.Center, TextAlignment.Center);
            // Width and height are maximised separately, so the result can combine the widest and
            // the tallest of different labels.
            if (width < size.Width)
            {
                width = size.Width;
            }
            if (height < size.Height)
            {
                height = size.Height;
            }
        }
        // Twice apyt is added and rounded, for example apyt 3.3 gives (int)(6.6 + 0.5) = 7. It is
        // added to the height when padHeight is true and to the width otherwise.
        if (padHeight)
        {
            height += (int)(2 * axis.apyt() + 0.5);
        }
        else
        {
            width += (int)(2 * axis.apyt() + 0.5);
        }
        // The result is cached on the axis as well as returned.
        axis.apxh = width;
        axis.apxi = height;
        return new global::System.Drawing.Size(width, height);
    }
}
