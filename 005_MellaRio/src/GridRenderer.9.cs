/*
 * Draws and measures the value labels and tick marks of a radial chart axis. DrawRadialLabels
 * draws one spoke per category from the centre of the bounds to the rim. It then places labels for
 * the axis's sorted values along the upward spoke, and draws major and minor tick segments across
 * each spoke at each tick distance. MeasureRadialLabels filters the same value list by neighbour
 * spacing, finds the widest and tallest label, and pads one dimension by twice the major tick
 * length. It stores the result on the axis as LabelWidth and LabelHeight.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct GridRenderer
{
    /// <summary>
    /// Empty bounds or a hidden axis end the call before anything is painted. The radius comes from
    /// the bounds width alone.
    /// </summary>
    internal static void DrawRadialLabels(RenderContext context, LayoutEngine layout, AxisRange axis, Rectangle bounds)
    {
        if (MathHelper.IsEmpty(bounds))
        {
            return;
        }

        if (!axis.IsVisible())
        {
            return;
        }

        DataSeries2 series = layout.GetSeries(0);
        ChartArea chartArea = axis.GetChartArea();
        TextStyle2 textStyle = axis.GetTextStyle();
        DataPoint2 firstPoint = series.Points().Get(0);
        bool useSourceFormat = false;
        // useSourceFormat is set only when the style is linked to the source and the first series
        // has a first point. In that case that point's number format replaces the axis format for
        // label text and colour.
        if (textStyle.LinkedToSource() && firstPoint != null)
        {
            useSourceFormat = true;
        }

        int count = ListBuilder.Count(layout.Categories());
        // Step is the angle between neighbouring spokes; for example, 5 categories give 2π/5,
        // about 1.2566 radians (72 degrees).
        double step = 2 * Math.PI / count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        PointF center = new PointF((float)centerX, (float)centerY);
        // Angle starts one step past π/2 because the loop subtracts the step before use. The first
        // spoke therefore points straight up, and later spokes advance clockwise.
        double angle = Math.PI / 2 + step;
        double radius = bounds.Width / 2;

        for (int i = 0; i < count; i++)
        {
            angle -= step;
            double rimX = centerX + radius * Math.Cos(angle);
            // Sine is subtracted because screen y grows downward.
            double rimY = centerY - radius * Math.Sin(angle);
            PointF rim = new PointF((float)rimX, (float)rimY);
            axis.Painter().DrawLine(rim, center);
        }

        // Values is sorted in place so neighbouring entries are adjacent ticks, which the spacing
        // test below relies on.
        axis.Values.Sort();
        double maximum = axis.GetMaximum();
        double minimum = axis.GetMinimum();
        double majorUnit = axis.GetMajorUnit();
        double minorUnit = axis.GetMinorUnit();
        ArrayList values = axis.Values;

        if (axis.IsVisible() && axis.LabelPosition() != ItemKind.None)
        {
            for (int index = 0; index < values.Count; index++)
            {
                double value = Convert.ToDouble(values[index]);
                double displayValue = axis.IsLogScale() ? axis.FromScale(value) : value;

                // A value is labelled only if its gap to the previous entry equals majorUnit
                // exactly. Entries at index 0 and 1 compare with the following value instead.
                // Example: with values 0, 20, 40 and majorUnit 20, index 0 sees a gap of 20 and is
                // kept.
                if (index - 1 > 0)
                {
                    if (Math.Abs(MathHelper.Subtract(value, Convert.ToDouble(values[index - 1]))) != majorUnit)
                    {
                        continue;
                    }
                }
                else if (index + 1 < values.Count && Math.Abs(MathHelper.Subtract(value, Convert.ToDouble(values[index + 1]))) != majorUnit)
                {
                    continue;
                }

                // Distance scales the value's share of the range to the radius: with minimum 0,
                // maximum 100, radius 150 and value 40, the label sits 60 from the centre.
                double distance = radius * Math.Abs(value - minimum) / (maximum - minimum);
                // Cos(π/2) is about 0 and sin(π/2) is 1, so labels sit directly above the centre
                // on the upward spoke.
                double labelX = centerX + distance * Math.Cos(Math.PI / 2);
                double labelY = centerY - distance * Math.Sin(Math.PI / 2);
                string text = FormatCellValue(axis, displayValue);
                Color color = textStyle.FontColor();
                color = TextFormatter2.ResolveColor(displayValue, textStyle.NumberFormat(), color);
                if (useSourceFormat)
                {
                    text = TextFormatter2.Format(chartArea.Culture(), displayValue, firstPoint.NumberFormat(), firstPoint.IsSourceLinked());
                    color = TextFormatter2.ResolveColor(displayValue, firstPoint.NumberFormat(), color);
                }

                Font font = textStyle.GetFont();
                int rotation = textStyle.GetRotation();
                Size size = TextMeasurer2.MeasureText(chartArea.MeasureGraphics(), text, rotation, font, bounds.Size, TextAlignment.Center, TextAlignment.Center);
                // The label is moved left by its full width plus a gap proportional to the chart
                // scale, so the text ends just left of the spoke. It is then centred vertically on
                // the tick position.
                labelX = labelX - size.Width - chartArea.Scale() * 0.011;
                labelY -= size.Height / 2;
                Rectangle labelBounds = new Rectangle((int)labelX, (int)labelY, size.Width, size.Height);
                DrawRotatedText(context, labelBounds, text, rotation, font, color, TextAlignment.Center, TextAlignment.Center);
            }
        }

        // With a manual scale on this exact axis, the tick range comes from the axis's stored
        // MaxValue, MinValue and units, passed through ToScale on log axes. Otherwise the computed
        // getters are read again.
        if (axis.GetChartArea().HasManualScale && ReferenceEquals(axis, axis.GetChartArea().ScaledAxis()))
        {
            maximum = axis.IsLogScale() ? axis.ToScale(axis.MaxValue) : axis.MaxValue;
            minimum = axis.IsLogScale() ? axis.ToScale(axis.MinValue) : axis.MinValue;
            majorUnit = axis.IsLogScale() ? axis.ToScale(axis.MajorUnit) : axis.MajorUnit;
            minorUnit = axis.IsLogScale() ? axis.ToScale(axis.MinorUnit) : axis.MinorUnit;
        }
        else
        {
            maximum = axis.GetMaximum();
            minimum = axis.GetMinimum();
            majorUnit = axis.GetMajorUnit();
            minorUnit = axis.GetMinorUnit();
        }

        if (majorUnit > 0)
        {
            // Ticks start one unit above the minimum, so none is drawn at the centre. Values are
            // accumulated through MathHelper.Add.
            for (double tick = minimum + majorUnit; tick <= maximum; tick = MathHelper.Add(tick, majorUnit))
            {
                double length = radius * Math.Abs(tick - minimum) / (maximum - minimum);
                // Angle resets to π/2 for each ring and then steps per spoke in the same order the
                // spokes were drawn.
                angle = Math.PI / 2;
                for (int i = 0; i < count; i++)
                {
                    // Major ticks need visible major gridlines, a tick mark other than Outside, a
                    // shown axis line and a visible axis.
                    if (!axis.MajorGridLines().IsHidden() && axis.MajorTickMark() != Alignment3.Outside && !axis.AxisLine().IsHidden() && axis.IsVisible())
                    {
                        // Each tick is a short chord across the spoke. halfAngle is the angle the
                        // tick length subtends at this distance, and reach is the hypotenuse.
                        // Example: length 60 and tick length 5 give halfAngle atan(5/60) ≈ 0.0831
                        // and reach ≈ 60.21.
                        double halfAngle = Math.Atan(axis.MajorTickLength() / length);
                        double reach = Math.Sqrt(Math.Pow(length, 2d) + Math.Pow(axis.MajorTickLength(), 2d));
                        PointF start = new PointF((float)(centerX + reach * Math.Cos(angle + halfAngle)), (float)(centerY - reach * Math.Sin(angle + halfAngle)));
                        PointF end = new PointF((float)(centerX + reach * Math.Cos(angle - halfAngle)), (float)(centerY - reach * Math.Sin(angle - halfAngle)));
                        axis.Painter().DrawLine(start, end);
                    }

                    angle -= step;
                }
            }
        }

        if (minorUnit > 0)
        {
            for (double tick = minimum + minorUnit; tick <= maximum; tick = MathHelper.Add(tick, minorUnit))
            {
                double length = radius * Math.Abs(tick - minimum) / (maximum - minimum);
                angle = Math.PI / 2;
                for (int i = 0; i < count; i++)
                {
                    // Unlike major ticks, minor ticks do not depend on gridline visibility.
                    if (!axis.AxisLine().IsHidden() && axis.MinorTickMark() != Alignment3.Outside && axis.IsVisible())
                    {
                        double halfAngle = Math.Atan(axis.MinorTickLength() / length);
                        double reach = Math.Sqrt(Math.Pow(length, 2d) + Math.Pow(axis.MinorTickLength(), 2d));
                        PointF start = new PointF((float)(centerX + reach * Math.Cos(angle + halfAngle)), (float)(centerY - reach * Math.Sin(angle + halfAngle)));
                        PointF end = new PointF((float)(centerX + reach * Math.Cos(angle - halfAngle)), (float)(centerY - reach * Math.Sin(angle - halfAngle)));
                        axis.Painter().DrawLine(start, end);
                    }

                    angle -= step;
                }
            }
        }
    }

    /// <summary>
    /// Returns a zero size when the axis is hidden, has no label position, or its plot area is
    /// empty. The vertical flag chooses which dimension receives the tick padding.
    /// </summary>
    internal static Size MeasureRadialLabels(RenderContext context, AxisRange axis, DataSeries2 series, bool vertical)
    {
        int stringKey = 19;
        if (!axis.IsVisible())
        {
            return new Size(0, 0);
        }

        if (axis.LabelPosition() == ItemKind.None)
        {
            return new Size(0, 0);
        }

        if (axis.GetChartArea().PlotArea().IsEmpty())
        {
            return new Size(0, 0);
        }

        ChartArea chartArea = axis.GetChartArea();
        DataPoint2 firstPoint = series.Points().Get(0);
        ElementKind2 kind = series.Kind();
        TextStyle2 textStyle = axis.GetTextStyle();
        // Without a first point, the number format is empty and source linking is off.
        string numberFormat = firstPoint != null ? firstPoint.NumberFormat() : "";
        bool sourceLinked = firstPoint != null && firstPoint.IsSourceLinked();
        bool useSourceFormat = false;
        if (textStyle.LinkedToSource() && firstPoint != null)
        {
            useSourceFormat = true;
        }

        int width = 0;
        int height = 0;
        ArrayList values = axis.Values;
        // Spacing here is checked against the automatic major unit, converted with ToScale on log
        // axes, rather than the GetMajorUnit value used when drawing.
        double majorUnit = axis.IsLogScale() ? axis.ToScale(axis.GetAutoMajorUnit()) : axis.GetAutoMajorUnit();
        double epsilon = 1e-10;

        for (int index = 0; index < axis.Values.Count; index++)
        {
            double value = Convert.ToDouble(values[index]);
            double displayValue = axis.IsLogScale() ? axis.FromScale(value) : value;

            // Values whose spacing to a neighbour departs from majorUnit beyond the thresholds
            // below are skipped, so only labels that will be drawn are measured.
            if (index - 1 > 0)
            {
                if (Math.Abs(MathHelper.Subtract(majorUnit, Math.Abs(MathHelper.Subtract(value, Convert.ToDouble(values[index - 1]))))) / majorUnit > 1e10)
                {
                    continue;
                }
            }
            else if (index + 1 < values.Count && Math.Abs(MathHelper.Subtract(majorUnit, Math.Abs(MathHelper.Subtract(value, Convert.ToDouble(values[index + 1]))))) / epsilon > 1e10)
            {
                continue;
            }

            // For percent-stacked series, the value is divided by 100 and the number format is
            // replaced by the string decoded from the table entry at stringKey.
            if (ListBuilder.IsPercentStacked(kind))
            {
                displayValue /= 100d;
                numberFormat = RecordTableEnumerator.Decode("", stringKey);
            }

            // Non-log values are multiplied by 10 to the display-unit exponent (truncated to int);
            // for example, exponent 3 turns 2 into 2000.
            displayValue = axis.IsLogScale() ? displayValue : displayValue * Math.Pow(10d, (int)axis.DisplayUnit().Exponent());

            string text;
            if (!useSourceFormat)
            {
                text = FormatCellValue(axis, displayValue);
            }
            else
            {
                text = TextFormatter2.Format(chartArea.Culture(), displayValue, numberFormat, sourceLinked);
            }

            Size size = TextMeasurer2.MeasureText(axis.GetChartArea().MeasureGraphics(), text, textStyle.GetRotation(), textStyle.GetFont(), axis.GetChartArea().PlotArea().Bounds.Size, TextAlignment.Center, TextAlignment.Center);
            // Width and height maxima are tracked separately and may come from different labels.
            if (size.Width > width)
            {
                width = size.Width;
            }

            if (size.Height > height)
            {
                height = size.Height;
            }
        }

        // The padding is twice the major tick length, rounded: a tick length of 2.3 gives 4.6 +
        // 0.5 = 5.1, which truncates to 5.
        if (!vertical)
        {
            width += (int)(2 * axis.MajorTickLength() + 0.5);
        }
        else
        {
            height += (int)(2 * axis.MajorTickLength() + 0.5);
        }

        // The measured size is stored on the axis as well as returned.
        axis.LabelWidth = width;
        axis.LabelHeight = height;
        return new Size(width, height);
    }
}
