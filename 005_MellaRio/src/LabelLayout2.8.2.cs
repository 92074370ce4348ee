/*
 * Draws a radar chart's value axis into a rectangle: one spoke from the centre per category, value
 * labels beside the upward spoke, and short tick marks crossing every spoke at each major and
 * minor step. A companion method measures the largest value label so layout can reserve room for
 * it. Both read the axis value list oym and its label style. The drawing method sorts oym in
 * place. The measuring method reads the list without sorting it, keeps the widest and tallest
 * label, and stores the result in oyg and oyh before returning it.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Lays out and draws the labels of the chart.
/// </summary>
internal partial struct LabelLayout2
{
    #region Methods

    /// <summary>
    /// Draws the spokes, value labels and tick marks of the radar chart.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <param name="seriesCollection">The series of the chart.</param>
    /// <param name="axis">The value axis.</param>
    /// <param name="area">The area.</param>
    internal static void DrawRadarLabels(RenderContext context, SeriesCollection seriesCollection, ValueRange axis, Rectangle area)
    {
        // Returns before anything is drawn when the area check passes or the axis flag is off;
        // that same flag is checked again before labels and ticks.
        if (MathHelper2.ayiw(area))
            return;
        if (!axis.__n19581e27de7ced00ff1ce50b())
            return;

        DataSeries firstSeries = seriesCollection.arxq(0);
        TextStyle labelStyle = axis.ozm();
        DataPoint3 firstPoint = firstSeries.mvd().owq(0);
        // Linked formatting takes the number format and flag of the first point of the first
        // series, so it is only enabled when such a point exists; otherwise firstPoint would be
        // dereferenced as null below.
        bool useLinkedFormat = false;
        if (labelStyle.__n4e07408562bedb8b60ce05c1() && firstPoint != null)
        {
            useLinkedFormat = true;
        }

        // The spoke count comes from the series list, and the angle between spokes is a full turn
        // divided by it; for example, 6 categories give 60 degrees each.
        int num = ChartLayoutHelper.FindMaxOffset((IList)seriesCollection.arxx());
        double angle = 2 * Math.PI / num;
        double centerX = area.X + area.Width / 2d;
        double centerY = area.Y + area.Height / 2d;
        PointF center = new PointF((float)centerX, (float)centerY);
        // Starts one step past straight up because the loop subtracts the step before use, so the
        // first spoke points up (pi/2) and later ones go clockwise.
        double angle1 = Math.PI / 2 + angle;
        // Integer division on the int width, so an odd width of 201 gives a radius of 100.
        double radius = area.Width / 2;

        for (int i = 0; i < num; i++)
        {
            angle1 -= angle;
            double x = centerX + radius * Math.Cos(angle1);
            // Screen y grows downward, so the sine term is subtracted to keep positive angles
            // above the centre.
            double y = centerY - radius * Math.Sin(angle1);
            PointF outer = new PointF((float)x, (float)y);
            PenFactory.ycc(context, outer, center, axis.ozj());
        }

        // The value list is sorted in place so that neighbouring entries are adjacent values when
        // their spacing is compared below.
        axis.oym.Sort();
        double maximum = axis.ozp();
        double minimum = axis.ozq();
        double majorUnit = axis.ozr();
        double minorUnit = axis.ozs();
        ArrayList values = axis.oym;

        if (axis.__n19581e27de7ced00ff1ce50b() && axis.__n6f4b6612125fb3a0daecd279() != LayoutMode2.None)
        {
            for (int index = 0; index < values.Count; index++)
            {
                double value = Convert.ToDouble(values[index]);
                double displayValue = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper2.ayiw(value) : value;

                bool isMajor;
                // Entries from index 2 on compare with the previous value; indexes 0 and 1 compare
                // with the next one, and a value with no next entry counts as major. Only values
                // whose spacing exactly equals the major unit get a label.
                if (index - 1 > 0)
                {
                    isMajor = Math.Abs(MathHelper2.ayix(value, Convert.ToDouble(values[index - 1]))) == majorUnit;
                }
                else
                {
                    isMajor = index + 1 >= values.Count
                        || Math.Abs(MathHelper2.ayix(value, Convert.ToDouble(values[index + 1]))) == majorUnit;
                }
                if (!isMajor)
                    continue;

                // Places the label at the value's share of the radius; for example, radius 100,
                // minimum 0, maximum 50 and value 25 give a distance of 50.
                double distance = radius * Math.Abs(value - minimum) / (maximum - minimum);
                // With angle pi/2 the cosine is about zero and the sine is one, so every label
                // sits on the upward spoke above the centre.
                double labelX = centerX + distance * Math.Cos(Math.PI / 2);
                double labelY = centerY - distance * Math.Sin(Math.PI / 2);
                string text = FormatCellText(axis, (object)displayValue);
                Color color = axis.ozm().__n6b86b273ff34fce19d6b804e();
                color = TextFormatter.bbif((object)displayValue, axis.ozm().__nd4735e3a265e16eee03f5971(), color);
                // With linked formatting, both the text and the colour are rebuilt from the first
                // point's format, replacing the axis-format results just computed.
                if (useLinkedFormat)
                {
                    text = TextFormatter.bbif(axis.ozg().__n3d914f9348c9cc0ff8a79716(), (object)displayValue, firstPoint.__n4523540f1504cd17100c4835(), firstPoint.__n4ec9599fc203d176a301536c());
                    color = TextFormatter.bbif((object)displayValue, firstPoint.__n4523540f1504cd17100c4835(), color);
                }

                Font font = axis.ozm().__n5feceb66ffc86f38d952786c();
                int rotation = axis.ozm().__nef2d127de37b942baad06145();
                Size textSize = TextMeasurer.msb(axis.ozg().__n5feceb66ffc86f38d952786c(), text, rotation, font, new SizeF((float)area.Width, (float)area.Height), TextAlignment.Center, TextAlignment.Center);
                // Moves the label box fully to the left of the spoke, with an extra gap of 1.1
                // percent of that ozg value, and centres it vertically on the value's height.
                labelX = labelX - textSize.Width - axis.ozg().__nd4735e3a265e16eee03f5971() * 0.011;
                labelY -= textSize.Height / 2;
                Rectangle labelArea = new Rectangle((int)labelX, (int)labelY, textSize.Width, textSize.Height);
                DrawRotatedString(context, labelArea, text, rotation, font, color, TextAlignment.Center, TextAlignment.Center);
            }
        }

        // When the axis is the one returned by ozg().ahbz() and ahbl is set, the range and units
        // come from the oya to oyd fields, passed through ayiv when the axis flag is set;
        // otherwise the same getters used for the labels are read again.
        if (axis.ozg().ahbl && object.ReferenceEquals(axis, axis.ozg().ahbz()))
        {
            maximum = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper2.ayiv(axis.oya) : axis.oya;
            minimum = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper2.ayiv(axis.oyb) : axis.oyb;
            majorUnit = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper2.ayiv(axis.oyc) : axis.oyc;
            minorUnit = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper2.ayiv(axis.oyd) : axis.oyd;
        }
        else
        {
            maximum = axis.ozp();
            minimum = axis.ozq();
            majorUnit = axis.ozr();
            minorUnit = axis.ozs();
        }

        // Ticks are only drawn for a positive unit; with zero or a negative step the loop bound
        // would not be reached by stepping.
        if (majorUnit > 0d)
        {
            for (double tick = minimum + majorUnit; tick <= maximum; tick = MathHelper2.ayir(tick, majorUnit))
            {
                double len = radius * Math.Abs(tick - minimum) / (maximum - minimum);
                angle1 = Math.PI / 2;
                for (int i = 0; i < num; i++)
                {
                    // Major ticks are drawn only if both ozk() and ozl() report false on aykb, the
                    // major position is not None and the axis flag is on.
                    if (!axis.ozk().aykb()
                        && axis.__n3fdba35f04dc8c462986c992() != LabelPosition4.None
                        && !axis.ozl().aykb()
                        && axis.__n19581e27de7ced00ff1ce50b())
                    {
                        // Builds a segment crossing the spoke at right angles: both ends lie at
                        // distance sqrt(len squared plus ozt squared), rotated plus and minus
                        // atan(ozt / len). Each end therefore projects to len along the spoke and
                        // ozt to the side. For example, len 40 and ozt 3 give a length of about
                        // 40.11 and an offset of about 0.075 radians.
                        double angle2 = Math.Atan(axis.ozt() / len);
                        double length = Math.Sqrt(Math.Pow(len, 2d) + Math.Pow((double)axis.ozt(), 2d));
                        double newX = centerX + length * Math.Cos(angle1 + angle2);
                        double newY = centerY - length * Math.Sin(angle1 + angle2);
                        PointF pt1 = new PointF((float)newX, (float)newY);
                        double oldX = centerX + length * Math.Cos(angle1 - angle2);
                        double oldY = centerY - length * Math.Sin(angle1 - angle2);
                        PointF pt2 = new PointF((float)oldX, (float)oldY);
                        PenFactory.ycc(context, pt1, pt2, axis.ozj());
                    }
                    angle1 -= angle;
                }
            }
        }

        // Minor ticks follow the same geometry, using ozu as the half-length and their own
        // position setting, and they ignore the ozk() check.
        if (minorUnit > 0d)
        {
            for (double tick = minimum + minorUnit; tick <= maximum; tick = MathHelper2.ayir(tick, minorUnit))
            {
                double len = radius * Math.Abs(tick - minimum) / (maximum - minimum);
                angle1 = Math.PI / 2;
                for (int i = 0; i < num; i++)
                {
                    if (!axis.ozl().aykb()
                        && axis.__n4523540f1504cd17100c4835() != LabelPosition4.None
                        && axis.__n19581e27de7ced00ff1ce50b())
                    {
                        double angle2 = Math.Atan(axis.ozu() / len);
                        double length = Math.Sqrt(Math.Pow(len, 2d) + Math.Pow((double)axis.ozu(), 2d));
                        double newX = centerX + length * Math.Cos(angle1 + angle2);
                        double newY = centerY - length * Math.Sin(angle1 + angle2);
                        PointF pt1 = new PointF((float)newX, (float)newY);
                        double oldX = centerX + length * Math.Cos(angle1 - angle2);
                        double oldY = centerY - length * Math.Sin(angle1 - angle2);
                        PointF pt2 = new PointF((float)oldX, (float)oldY);
                        PenFactory.ycc(context, pt1, pt2, axis.ozj());
                    }
                    angle1 -= angle;
                }
            }
        }
    }

    /// <summary>
    /// Measures the largest value label of the radar chart.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <param name="axis">The value axis.</param>
    /// <param name="series">The first series.</param>
    /// <param name="vertical">Whether the tick length is added to the height.</param>
    /// <returns>The size needed by the labels.</returns>
    internal static Size MeasureRadarLabels(RenderContext context, ValueRange axis, DataSeries series, bool vertical)
    {
        // Any of these three conditions means no labels will be drawn, so no space is reserved.
        if (!axis.__n19581e27de7ced00ff1ce50b())
            return new Size(0, 0);
        if (axis.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
            return new Size(0, 0);
        if (axis.ozg().ahby().agzr())
            return new Size(0, 0);

        DataPoint3 firstPoint = series.mvd().owq(0);
        TokenKind kind = series.__n4a44dc15364204a80fe80e90();
        TextStyle labelStyle = axis.ozm();
        // The first point's format and flag are read once; both stay null or false when the series
        // has no first point.
        string linkedFormat = firstPoint != null ? firstPoint.__n4523540f1504cd17100c4835() : null;
        bool linkedFlag = firstPoint != null && firstPoint.__n4ec9599fc203d176a301536c();
        bool useLinkedFormat = false;
        if (labelStyle.__n4e07408562bedb8b60ce05c1() && firstPoint != null)
        {
            useLinkedFormat = true;
        }

        int width = 0;
        int height = 0;
        ArrayList values = axis.oym;
        // The reference spacing gets the same ayiv conversion as the axis values when the axis
        // flag is set, so the two can be compared.
        double reference = axis.__ne7f6c011776e8db7cd330b54()
            ? MathHelper2.ayiv(axis.__n8527a891e224136950ff32ca())
            : axis.__n8527a891e224136950ff32ca();
        double tolerance = 1e-10;

        for (int index = 0; index < axis.oym.Count; index++)
        {
            double raw = Convert.ToDouble(values[index]);
            double value = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper2.ayiw(raw) : raw;

            // Index 2 and above are compared with the previous value using the reference as
            // divisor. Index 0 and 1 use the next value and divide by the 1e-10 tolerance, so any
            // ayix result whose size exceeds 1 (1 divided by 1e-10 is 1e10) skips that entry.
            if (index - 1 > 0)
            {
                if (Math.Abs(MathHelper2.ayix(reference, Math.Abs(MathHelper2.ayix(raw, Convert.ToDouble(values[index - 1]))))) / reference > 1e+10)
                    continue;
            }
            else if (index + 1 < values.Count)
            {
                if (Math.Abs(MathHelper2.ayix(reference, Math.Abs(MathHelper2.ayix(raw, Convert.ToDouble(values[index + 1]))))) / tolerance > 1e+10)
                    continue;
            }

            // For this series kind the value is divided by 100, and the linked format is replaced
            // by the string returned by the RecordTableEnumerator call.
            if (ChartLayoutHelper.hlg(kind))
            {
                value /= 100d;
                linkedFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            }

            // When the axis flag is off, the value is scaled by a power of ten from ozb(),
            // truncated to an int. For example, an exponent of 3 turns 2.5 into 2500.
            if (!axis.__ne7f6c011776e8db7cd330b54())
            {
                value = value * Math.Pow(10d, (double)(int)axis.ozb().__n6b86b273ff34fce19d6b804e());
            }

            string text;
            if (useLinkedFormat)
            {
                text = TextFormatter.bbif(axis.ozg().__n3d914f9348c9cc0ff8a79716(), (object)value, linkedFormat, linkedFlag);
            }
            else
            {
                text = FormatCellText(axis, (object)value);
            }

            // Measures with the label style's rotation and font, constrained to the size of
            // ozg().ahby().agyr; only the largest width and height are kept.
            Size textSize = TextMeasurer.msb(axis.ozg().__n5feceb66ffc86f38d952786c(), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), new SizeF((float)axis.ozg().ahby().agyr.Width, (float)axis.ozg().ahby().agyr.Height), TextAlignment.Center, TextAlignment.Center);
            if (textSize.Width > width)
                width = textSize.Width;
            if (textSize.Height > height)
                height = textSize.Height;
        }

        // Reserves the full tick length on both sides of the spoke, 2 * ozt, rounded by adding 0.5
        // and truncating; for example, ozt 3.2 gives 6.9, which becomes 6.
        if (vertical)
            height += (int)(2 * axis.ozt() + 0.5);
        else
            width += (int)(2 * axis.ozt() + 0.5);

        // The measured size is stored on the axis as well as returned, so it can be read later
        // without measuring again.
        axis.oyg = width;
        axis.oyh = height;
        return new Size(width, height);
    }

    #endregion
}
