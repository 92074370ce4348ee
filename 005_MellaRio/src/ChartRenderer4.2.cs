/*
 * Draws axis gridlines and value labels for a chart series. DrawRadarPolygon traces concentric
 * polygon rings, one per major and one per minor unit, around the center of the bounds.
 * DrawSeriesLabels draws a vertical axis line and walks the series values. For each value it
 * keeps, it draws a rotated label beside the axis and a tick at the value's y. It then sizes the
 * layout session to the bounds and passes it to LabelRenderer. Both methods return without drawing
 * when MathHelper.ayjr rejects the bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml.Serialization;
using System.Windows.Forms;




internal partial struct ChartRenderer4
{
    /// <summary>
    /// Draws one ring per major unit, using the paf line style, then one ring per minor unit, using
    /// the pag style. A ring's radius grows linearly from 0 at min to the full radius at max.
    /// Example: min 0, max 100, majorUnit 20 and width 200 give major rings of radius 20, 40, 60,
    /// 80 and 100. No ring is drawn at min itself, because each loop starts at min plus one unit.
    /// </summary>
    internal static void DrawRadarPolygon(RenderContext2 context, ChartSeries2 series, System.Drawing.Rectangle bounds, int sides)
    {
        if (MathHelper.ayjr(bounds))
        {
            return;
        }
        // Each step turns one side of the polygon; for 5 sides the step is 72 degrees.
        double angleStep = 2 * Math.PI / sides;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // Width / 2 is integer division, so an odd width loses half a pixel before the result
        // becomes a double.
        double radius = bounds.Width / 2;
        double max;
        double min;
        double majorUnit;
        double minorUnit;
        // When the series is the one that pab().ahcu() returns and ahcg is set, the scale comes
        // from the oyv to oyy fields. Each field goes through MathHelper.ayjq when the series
        // predicate holds. Any other series uses its pak to pan values.
        if (series.pab().ahcg && (object)series == (object)series.pab().ahcu())
        {
            max = series.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(series.oyv) : series.oyv;
            min = series.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(series.oyw) : series.oyw;
            majorUnit = series.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(series.oyx) : series.oyx;
            minorUnit = series.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(series.oyy) : series.oyy;
        }
        else
        {
            max = series.pak();
            min = series.pal();
            majorUnit = series.pam();
            minorUnit = series.pan();
        }
        if (majorUnit > 0d)
        {
            for (double value = min + majorUnit; value <= max; value = MathHelper.ayjm(value, majorUnit))
            {
                double ringRadius = radius * Math.Abs(value - min) / (max - min);
                // The first vertex sits straight up from the center, and subtracting the step from
                // the angle walks the vertices clockwise on screen, because y is subtracted.
                double angle = Math.PI / 2;
                System.Drawing.PointF previous = System.Drawing.PointF.Empty;
                for (int side = 0; side < sides; side++)
                {
                    // The aykw check runs for each side, so each edge is drawn only while it
                    // holds.
                    if (series.paf().aykw())
                    {
                        System.Drawing.PointF current = new System.Drawing.PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
                        if (side == 0)
                        {
                            // On the first side, previous starts at the vertex one step back. That
                            // vertex equals the last vertex (with 5 sides, 90+72 = 162 degrees ≡
                            // 90-4·72), so the closing edge is drawn first.
                            previous = new System.Drawing.PointF((float)(centerX + ringRadius * Math.Cos(angle + angleStep)), (float)(centerY - ringRadius * Math.Sin(angle + angleStep)));
                        }
                        // Edges shorter than a pixel in both directions are skipped, and previous
                        // does not advance, so the next edge starts from the last point actually
                        // drawn.
                        if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                        {
                            LineRenderer.DrawLine(context, current, previous, series.paf());
                            previous = current;
                        }
                    }
                    angle -= angleStep;
                }
            }
        }
        if (minorUnit > 0d)
        {
            // Repeats the major-ring walk with the minor unit and the pag line style.
            for (double value = min + minorUnit; value <= max; value = MathHelper.ayjm(value, minorUnit))
            {
                double ringRadius = radius * Math.Abs(value - min) / (max - min);
                double angle = Math.PI / 2;
                System.Drawing.PointF previous = System.Drawing.PointF.Empty;
                for (int side = 0; side < sides; side++)
                {
                    if (series.pag().aykw())
                    {
                        System.Drawing.PointF current = new System.Drawing.PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
                        if (side == 0)
                        {
                            previous = new System.Drawing.PointF((float)(centerX + ringRadius * Math.Cos(angle + angleStep)), (float)(centerY - ringRadius * Math.Sin(angle + angleStep)));
                        }
                        if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                        {
                            LineRenderer.DrawLine(context, current, previous, series.pag());
                            previous = current;
                        }
                    }
                    angle -= angleStep;
                }
            }
        }
    }

    /// <summary>
    /// Draws the axis line at axisPosition and then, for each series value that passes the spacing
    /// check, a label and a tick at that value's y. The ozi mode sets where labels go: 1 puts
    /// right-aligned labels left of bounds, 2 puts left-aligned labels right of bounds, and 3 puts
    /// them beside the axis on the side given by opposite. With ozi 0, only ticks are drawn.
    /// </summary>
    internal static void DrawSeriesLabels(RenderContext2 context, ChartSeries2 series, bool opposite, float axisPosition, System.Drawing.Rectangle bounds, ChartModel3 model)
    {
        if (MathHelper.ayjr(bounds))
        {
            return;
        }
        TokenKind tokenKind = model.__n4a44dc15364204a80fe80e90();
        TextStyle style = series.pah();
        DataPoint3 dataPoint = model.mvy().oxl(0);
        // Without a first data point the format is empty and sourceLinked is false, and data-point
        // formatting is never chosen.
        string numberFormat = dataPoint != null ? dataPoint.__n4523540f1504cd17100c4835() : "";
        bool sourceLinked = dataPoint != null && dataPoint.__n4ec9599fc203d176a301536c();
        bool useDataPointFormat = false;
        if (style.__n4e07408562bedb8b60ce05c1() && dataPoint != null)
        {
            useDataPointFormat = true;
        }
        LineRenderer.DrawLine(context, axisPosition, bounds.Y, axisPosition, bounds.Bottom, series.pae());
        LayoutState layout = series.ozw();
        TextAlignment alignment = TextAlignment.Far;
        float left = 0f;
        // Twice pao is kept as a gap between the axis edge and the text, and it is taken off the
        // label width.
        float spacing = 2 * series.pao();
        float halfHeight = series.ozc / 2f;
        if (series.ozi == 1)
        {
            left = bounds.X - series.ozb;
            // The session box is placed so that its right edge meets the label column.
            layout.GetSession().agzm.X = (int)left - layout.GetSession().agzm.Width;
        }
        else if (series.ozi == 2)
        {
            alignment = TextAlignment.Near;
            left = bounds.Right;
            left += spacing;
            layout.GetSession().agzm.X = (int)(left + series.ozb);
        }
        else if (series.ozi == 3)
        {
            if (opposite)
            {
                alignment = TextAlignment.Near;
                left = axisPosition;
                left += spacing;
                layout.GetSession().agzm.X = (int)(left + series.ozb);
            }
            else
            {
                left = axisPosition - series.ozb;
                layout.GetSession().agzm.X = (int)left - layout.GetSession().agzm.Width;
            }
        }
        layout.GetSession().agzm.Y = bounds.Y;
        ArrayList values = series.ozh;
        double max = series.pak();
        double min = series.pal();
        double majorUnit = series.pam();
        series.pan();
        double epsilon = 1e-10;
        // When this predicate holds, values run top-down from the __nf5 value toward the __nb17
        // value. Otherwise the walk goes from the last value back, with max at the top.
        if (series.__n44cb730c420480a0477b505a())
        {
            for (int index = 0; index < values.Count; index++)
            {
                double rawValue = Convert.ToDouble(values[index]);
                double value = series.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjr(rawValue) : rawValue;
                // From index 2 on, each value is checked against its predecessor. Indices 0 and 1
                // are checked against the next value instead, if there is one. A value is skipped
                // when the ayjs result for majorUnit and that gap, divided by majorUnit, exceeds
                // 1e-10.
                if (index - 1 > 0)
                {
                    if (Math.Abs(MathHelper.ayjs(majorUnit, Math.Abs(MathHelper.ayjs(rawValue, Convert.ToDouble(values[index - 1]))))) / majorUnit > epsilon)
                    {
                        continue;
                    }
                }
                else if (index + 1 < values.Count && Math.Abs(MathHelper.ayjs(majorUnit, Math.Abs(MathHelper.ayjs(rawValue, Convert.ToDouble(values[index + 1]))))) / majorUnit > epsilon)
                {
                    continue;
                }
                // Linear map onto the bounds height; the __nf5 value lands at bounds.Y.
                float y = (float)(bounds.Y + (rawValue - series.__nf5ca38f748a1d6eaf726b8a4()) / (series.__nb17ef6d19c7a5b1ee83b907c() - series.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height);
                if (series.ozi != 0)
                {
                    if (AxisTickCalculator.IsClosingToken(tokenKind))
                    {
                        // For closing tokens the value is shown as a hundredth and the shared
                        // numberFormat is cleared. The cleared format then stays empty for every
                        // later label in this call.
                        value /= 100d;
                        numberFormat = "";
                    }
                    if (!series.__ne7f6c011776e8db7cd330b54())
                    {
                        // Scales by the power of ten from the layout source. A source of 3 turns
                        // 2.5 into 2500.
                        value = value * Math.Pow(10d, (double)(int)series.ozw().GetSource());
                    }
                    string text;
                    Color color = style.__n6b86b273ff34fce19d6b804e();
                    if (useDataPointFormat)
                    {
                        text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), (object)value, numberFormat, sourceLinked);
                        color = TextFormatter.bbja((object)value, numberFormat, color);
                    }
                    else
                    {
                        text = FormatCellValue(series, (object)value);
                        color = TextFormatter.bbja((object)value, style.__nd4735e3a265e16eee03f5971(), color);
                    }
                    // The label box is centered vertically on the tick (y minus half of ozc) and
                    // is ozb less the gap wide.
                    RectangleF layoutRectangle = new RectangleF(left, y - halfHeight, series.ozb - spacing, series.ozc);
                    DrawRotatedText(context, Rectangle.Round(layoutRectangle), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
                }
                // The tick is drawn even when ozi is 0 and no text is shown.
                DrawSegment(context, series, opposite, axisPosition, y);
            }
        }
        else
        {
            for (int index = values.Count - 1; index >= 0; index--)
            {
                double rawValue = Convert.ToDouble(values[index]);
                double value = series.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjr(rawValue) : rawValue;
                if (index - 1 > 0)
                {
                    if (Math.Abs(MathHelper.ayjs(majorUnit, Math.Abs(MathHelper.ayjs(rawValue, Convert.ToDouble(values[index - 1]))))) / majorUnit > epsilon)
                    {
                        continue;
                    }
                }
                else if (index + 1 < values.Count && Math.Abs(MathHelper.ayjs(majorUnit, Math.Abs(MathHelper.ayjs(rawValue, Convert.ToDouble(values[index + 1]))))) / majorUnit > epsilon)
                {
                    continue;
                }
                // Max maps to the top and min to the bottom. Example: min 0, max 100, Y 10 and
                // height 200 give 25 → 10 + 0.75·200 = 160.
                float y = (float)(bounds.Y + (max - rawValue) / (max - min) * bounds.Height);
                if (series.ozi != 0)
                {
                    if (AxisTickCalculator.IsClosingToken(tokenKind))
                    {
                        value /= 100d;
                        numberFormat = "";
                    }
                    if (!series.__ne7f6c011776e8db7cd330b54())
                    {
                        value = value * Math.Pow(10d, (double)(int)series.ozw().GetSource());
                    }
                    string text;
                    Color color = style.__n6b86b273ff34fce19d6b804e();
                    if (useDataPointFormat)
                    {
                        text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), (object)value, numberFormat, sourceLinked);
                        color = TextFormatter.bbja((object)value, numberFormat, color);
                    }
                    else
                    {
                        text = FormatCellValue(series, (object)value);
                        color = TextFormatter.bbja((object)value, style.__nd4735e3a265e16eee03f5971(), color);
                    }
                    RectangleF layoutRectangle = new RectangleF(left, y - halfHeight, series.ozb - spacing, series.ozc);
                    DrawRotatedText(context, Rectangle.Round(layoutRectangle), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
                }
                DrawSegment(context, series, opposite, axisPosition, y);
            }
        }
        // Draws a segment over the full axis span from top to bottom, using the overload that
        // takes two positions.
        DrawSegment(context, series, opposite, axisPosition, (float)bounds.Y, (float)bounds.Bottom);
        // The session takes the bounds size before the label layout is rendered with it.
        layout.GetSession().ahaf(bounds.Width);
        layout.GetSession().__n6b86b273ff34fce19d6b804e(bounds.Height);
        LabelRenderer.RenderLabelLayout(series.pab(), layout);
    }
}
