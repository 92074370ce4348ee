/*
 * Draws the grid of a radar chart and measures its value labels. DrawRadarSeries draws one spoke
 * per category, then value labels along the upward spoke, then short tick marks where each major
 * and minor ring crosses each spoke. DrawDataLabel draws nothing: it measures every value's label
 * text and returns the largest width and height plus padding, also storing them on the series.
 * Both methods read the same value list, series.ozh, which DrawRadarSeries sorts in place, so a
 * later DrawDataLabel call sees the values in sorted order.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer4
{
    internal static void DrawRadarSeries(RenderContext2 context, SeriesCollection seriesCollection, ChartSeries2 series, Rectangle bounds)
    {
        if (MathHelper.ayjr(bounds))
        {
            return;
        }
        if (!series.__n19581e27de7ced00ff1ce50b())
        {
            return;
        }

        // The first data point of the first model supplies an alternative number format;
        // useLinkedFormat only turns on when the text style flag is set and that point exists.
        ChartModel3 model = seriesCollection.aryl(0);
        TextStyle textStyle = series.pah();
        DataPoint3 dataPoint = model.mvy().oxl(0);
        bool useLinkedFormat = false;
        if (textStyle.__n4e07408562bedb8b60ce05c1() && dataPoint != null)
        {
            useLinkedFormat = true;
        }

        // Spokes are spread evenly over a full turn, so with 5 categories stepAngle is 2π/5 ≈
        // 1.2566 rad, or 72°.
        int categoryCount = AxisTickCalculator.GetLargestCount((IList)seriesCollection.arys());
        double stepAngle = 6.283185307179586 / categoryCount;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        PointF center = new PointF((float)centerX, (float)centerY);
        // Starting one step past π/2 makes the first decrement in the loop put spoke 0 straight
        // up. Later spokes run clockwise, because the angle falls and Y is subtracted on screen,
        // where Y grows downward. With 4 categories the spokes point top, right, bottom and left.
        double angle = 1.5707963267948966 + stepAngle;
        // Width / 2 is integer division before the conversion, so a width of 201 gives a radius of
        // 100.
        double radius = bounds.Width / 2;

        for (int spoke = 0; spoke < categoryCount; spoke++)
        {
            angle -= stepAngle;
            double spokeX = centerX + radius * Math.Cos(angle);
            double spokeY = centerY - radius * Math.Sin(angle);
            PointF spokeEnd = new PointF((float)spokeX, (float)spokeY);
            LineRenderer.DrawLine(context, spokeEnd, center, series.pae());
        }

        // The sort reorders the series' own list, not a copy, and that order persists for every
        // later reader of ozh.
        series.ozh.Sort();
        double maxValue = series.pak();
        double minValue = series.pal();
        double majorUnit = series.pam();
        double minorUnit = series.pan();
        ArrayList values = series.ozh;

        if (series.__n19581e27de7ced00ff1ce50b() && series.__n6f4b6612125fb3a0daecd279() != ValueKind8.None)
        {
            for (int index = 0; index < series.ozh.Count; index++)
            {
                double value = Convert.ToDouble(values[index]);
                double labelValue = series.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjr(value) : value;

                // A value gets a label only when its ayjs result against a neighbour has an
                // absolute value exactly equal to majorUnit. From index 2 on, the previous value
                // is used. Index 0 and 1 use the next value, unless no next value exists, in which
                // case the label is always drawn.
                bool isOnMajorUnit;
                if (index - 1 > 0)
                {
                    isOnMajorUnit = Math.Abs(MathHelper.ayjs(value, Convert.ToDouble(values[index - 1]))) == majorUnit;
                }
                else if (index + 1 >= values.Count)
                {
                    isOnMajorUnit = true;
                }
                else
                {
                    isOnMajorUnit = Math.Abs(MathHelper.ayjs(value, Convert.ToDouble(values[index + 1]))) == majorUnit;
                }
                if (!isOnMajorUnit)
                {
                    continue;
                }

                double distance = Math.Abs(value - minValue);
                // The distance from minValue is scaled into the radius. With min 0, max 100,
                // radius 100 and value 50, labelRadius is 50.
                double labelRadius = radius * distance / (maxValue - minValue);
                // At π/2 the cosine is 0 and the sine is 1, so the label point lies on the
                // vertical spoke, labelRadius pixels above the centre.
                double labelX = centerX + labelRadius * Math.Cos(1.5707963267948966);
                double labelY = centerY - labelRadius * Math.Sin(1.5707963267948966);
                string text = FormatCellValue(series, (object)labelValue);
                Color textColor = series.pah().__n6b86b273ff34fce19d6b804e();
                textColor = TextFormatter.bbja((object)labelValue, series.pah().__nd4735e3a265e16eee03f5971(), textColor);
                if (useLinkedFormat)
                {
                    text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), (object)labelValue, dataPoint.__n4523540f1504cd17100c4835(), dataPoint.__n4ec9599fc203d176a301536c());
                    textColor = TextFormatter.bbja((object)labelValue, dataPoint.__n4523540f1504cd17100c4835(), textColor);
                }

                Font font = series.pah().__n5feceb66ffc86f38d952786c();
                int rotation = series.pah().__nef2d127de37b942baad06145();
                Size textSize = TextMeasurer.msy(series.pab().__n5feceb66ffc86f38d952786c(), text, rotation, font, new SizeF((float)bounds.Width, (float)bounds.Height), TextAlignment.Center, TextAlignment.Center);
                // The label's right edge ends just left of the spoke, with a small gap
                // proportional to the pab() value, and the label is centred vertically on the ring
                // point.
                labelX = labelX - textSize.Width - series.pab().__nd4735e3a265e16eee03f5971() * 0.011;
                labelY -= textSize.Height / 2;
                Rectangle labelBounds = new Rectangle((int)labelX, (int)labelY, textSize.Width, textSize.Height);
                DrawRotatedText(context, labelBounds, text, rotation, font, textColor, TextAlignment.Center, TextAlignment.Center);
                angle = 1.5707963267948966;
            }
        }

        // When the pab() flag is set and this series is the one pab().ahcu() returns, the ring
        // limits come from the stored fields oyv to oyy, converted through ayjq when the series
        // flag is set. Otherwise they are read again from the accessor methods.
        if (series.pab().ahcg && object.ReferenceEquals(series, series.pab().ahcu()))
        {
            bool logarithmic = series.__ne7f6c011776e8db7cd330b54();
            maxValue = logarithmic ? MathHelper.ayjq(series.oyv) : series.oyv;
            minValue = logarithmic ? MathHelper.ayjq(series.oyw) : series.oyw;
            majorUnit = logarithmic ? MathHelper.ayjq(series.oyx) : series.oyx;
            minorUnit = logarithmic ? MathHelper.ayjq(series.oyy) : series.oyy;
        }
        else
        {
            maxValue = series.pak();
            minValue = series.pal();
            majorUnit = series.pam();
            minorUnit = series.pan();
        }

        // A positive unit is required here, because a zero step would never pass maxValue. Rings
        // start one unit above minValue, so no ring is drawn at the centre, and each step goes
        // through ayjm.
        if (majorUnit > 0d)
        {
            for (double majorValue = minValue + majorUnit; majorValue <= maxValue; majorValue = MathHelper.ayjm(majorValue, majorUnit))
            {
                // With min 0, max 100, radius 100 and majorUnit 20, rings fall at radii 20, 40,
                // 60, 80 and 100.
                double ringRadius = radius * Math.Abs(majorValue - minValue) / (maxValue - minValue);
                // The angle restarts at π/2 for each ring, so ticks follow the same spoke order as
                // the spoke loop above.
                angle = 1.5707963267948966;
                for (int spoke = 0; spoke < categoryCount; spoke++)
                {
                    if (!series.paf().aykw()
                        && series.__n3fdba35f04dc8c462986c992() != BorderStyle8.None
                        && !series.pag().aykw()
                        && series.__n19581e27de7ced00ff1ce50b())
                    {
                        // The tick is a short segment across the spoke. In spoke-aligned terms,
                        // its ends are the points (ringRadius, ±pao), whose polar form is radius
                        // √(r²+h²) at angle ±atan(h/r). For r = 40 and h = 3 this gives about
                        // 40.11 px at ±0.0749 rad, a 6 px tick centred on the spoke.
                        double tickAngle = Math.Atan(series.pao() / ringRadius);
                        double tickRadius = Math.Sqrt(Math.Pow(ringRadius, 2d) + Math.Pow((double)series.pao(), 2d));
                        double startX = centerX + tickRadius * Math.Cos(angle + tickAngle);
                        double startY = centerY - tickRadius * Math.Sin(angle + tickAngle);
                        PointF tickStart = new PointF((float)startX, (float)startY);
                        double endX = centerX + tickRadius * Math.Cos(angle - tickAngle);
                        double endY = centerY - tickRadius * Math.Sin(angle - tickAngle);
                        PointF tickEnd = new PointF((float)endX, (float)endY);
                        LineRenderer.DrawLine(context, tickStart, tickEnd, series.pae());
                    }
                    angle -= stepAngle;
                }
            }
        }

        if (minorUnit > 0d)
        {
            // Minor ticks repeat the major pass with minorUnit and pap() as the half-length, under
            // one fewer condition, since paf() is not checked.
            for (double minorValue = minValue + minorUnit; minorValue <= maxValue; minorValue = MathHelper.ayjm(minorValue, minorUnit))
            {
                double ringRadius = radius * Math.Abs(minorValue - minValue) / (maxValue - minValue);
                angle = 1.5707963267948966;
                for (int spoke = 0; spoke < categoryCount; spoke++)
                {
                    if (!series.pag().aykw()
                        && series.__n4523540f1504cd17100c4835() != BorderStyle8.None
                        && series.__n19581e27de7ced00ff1ce50b())
                    {
                        double tickAngle = Math.Atan(series.pap() / ringRadius);
                        double tickRadius = Math.Sqrt(Math.Pow(ringRadius, 2d) + Math.Pow((double)series.pap(), 2d));
                        double startX = centerX + tickRadius * Math.Cos(angle + tickAngle);
                        double startY = centerY - tickRadius * Math.Sin(angle + tickAngle);
                        PointF tickStart = new PointF((float)startX, (float)startY);
                        double endX = centerX + tickRadius * Math.Cos(angle - tickAngle);
                        double endY = centerY - tickRadius * Math.Sin(angle - tickAngle);
                        PointF tickEnd = new PointF((float)endX, (float)endY);
                        LineRenderer.DrawLine(context, tickStart, tickEnd, series.pae());
                    }
                    angle -= stepAngle;
                }
            }
        }
    }

    /// <summary>
    /// Returns a zero size when the series flag is off, the value kind is None, or the pab().ahct()
    /// check succeeds. Otherwise it measures each value's label and pads the result by twice pao(),
    /// the same half-length used for the major ticks.
    /// </summary>
    internal static Size DrawDataLabel(RenderContext2 context, ChartSeries2 series, ChartModel3 model, bool vertical)
    {
        int percentFormatIndex = 14;
        if (!series.__n19581e27de7ced00ff1ce50b())
        {
            return new Size(0, 0);
        }
        if (series.__n6f4b6612125fb3a0daecd279() == ValueKind8.None)
        {
            return new Size(0, 0);
        }
        if (series.pab().ahct().aham())
        {
            return new Size(0, 0);
        }

        DataPoint3 dataPoint = model.mvy().oxl(0);
        TokenKind tokenKind = model.__n4a44dc15364204a80fe80e90();
        TextStyle textStyle = series.pah();
        string numberFormat = dataPoint != null ? dataPoint.__n4523540f1504cd17100c4835() : null;
        bool sourceLinked = dataPoint != null && dataPoint.__n4ec9599fc203d176a301536c();
        bool useLinkedFormat = false;
        if (textStyle.__n4e07408562bedb8b60ce05c1() && dataPoint != null)
        {
            useLinkedFormat = true;
        }

        int width = 0;
        int height = 0;
        ArrayList values = series.ozh;
        if (series.__ne7f6c011776e8db7cd330b54())
        {
            MathHelper.ayjq(series.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            series.__nb17ef6d19c7a5b1ee83b907c();
        }
        if (series.__ne7f6c011776e8db7cd330b54())
        {
            MathHelper.ayjq(series.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            series.__nf5ca38f748a1d6eaf726b8a4();
        }
        // referenceValue goes through ayjq under the same series flag as the limits in
        // DrawRadarSeries.
        double referenceValue = series.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(series.__n8527a891e224136950ff32ca()) : series.__n8527a891e224136950ff32ca();
        double tolerance = 1e-10;

        for (int index = 0; index < series.ozh.Count; index++)
        {
            double rawValue = Convert.ToDouble(values[index]);
            double value = series.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjr(rawValue) : rawValue;

            // Each value is compared with a neighbour against referenceValue, using the previous
            // value from index 2 on and the next value otherwise. A skipped value adds nothing to
            // the measured size.
            if (index - 1 > 0)
            {
                if (Math.Abs(MathHelper.ayjs(referenceValue, Math.Abs(MathHelper.ayjs(rawValue, Convert.ToDouble(values[index - 1]))))) / referenceValue > 1e+10)
                {
                    continue;
                }
            }
            else if (index + 1 < values.Count)
            {
                if (Math.Abs(MathHelper.ayjs(referenceValue, Math.Abs(MathHelper.ayjs(rawValue, Convert.ToDouble(values[index + 1]))))) / tolerance > 1e+10)
                {
                    continue;
                }
            }

            // For this token kind the value is divided by 100, so 25 becomes 0.25. The format is
            // also replaced, and that replacement stays in force for the remaining values.
            if (AxisTickCalculator.IsClosingToken(tokenKind))
            {
                value /= 100d;
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", percentFormatIndex);
            }

            if (!series.__ne7f6c011776e8db7cd330b54())
            {
                // The exponent is the ozw() value truncated toward zero, so 2.7 gives ×100, and -3
                // turns 5000 into 5.
                value = value * Math.Pow(10d, (double)(int)series.ozw().__n6b86b273ff34fce19d6b804e());
            }

            Color textColor = textStyle.__n6b86b273ff34fce19d6b804e();
            string text;
            if (useLinkedFormat)
            {
                text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), (object)value, numberFormat, sourceLinked);
                textColor = TextFormatter.bbja((object)value, numberFormat, textColor);
            }
            else
            {
                text = FormatCellValue(series, (object)value);
                textColor = TextFormatter.bbja((object)value, textStyle.__nd4735e3a265e16eee03f5971(), textColor);
            }

            // The text is measured against the size of pab().ahct().agzm, which acts as the
            // available layout box.
            Size textSize = TextMeasurer.msy(series.pab().__n5feceb66ffc86f38d952786c(), text, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), new SizeF((float)series.pab().ahct().agzm.Width, (float)series.pab().ahct().agzm.Height), TextAlignment.Center, TextAlignment.Center);
            // Width and height are kept as separate maximums, so the result may combine one
            // label's width with another label's height.
            if (textSize.Width > width)
            {
                width = textSize.Width;
            }
            if (textSize.Height > height)
            {
                height = textSize.Height;
            }
        }

        // The padding goes on width when vertical is false and on height when it is true. It is 2
        // × pao() rounded to the nearest pixel, so a pao() of 2.3 adds 5.
        if (!vertical)
        {
            width += (int)(2 * series.pao() + 0.5);
        }
        else
        {
            height += (int)(2 * series.pao() + 0.5);
        }
        // The result is stored on the series as well as returned, so later code can read it
        // without measuring again.
        series.ozb = width;
        series.ozc = height;
        return new Size(width, height);
    }
}
