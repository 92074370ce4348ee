/*
 * Draws a date category axis: the axis line, a text label for each listed value, major tick marks
 * at the values, and a second series of tick marks at a finer step. LayoutNodes places everything
 * by converting dates into a count of base units from the axis minimum, using UnitsBetween and
 * AdvanceDate against the plot area's date system. The label row's vertical position comes from
 * the canvas Placement setting. DrawConnector draws a single tick at an x position, and the
 * reversal and flip flags decide which side of the axis it extends to.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelPainter
{
    /// <summary>
    /// Draws one vertical tick of TickLength at x. "Before" is the segment from y - TickLength down
    /// to y, and "after" is the segment from y to y + TickLength. Cross draws both segments. Any
    /// position not listed in the switch draws nothing. The context and bounds arguments are not
    /// read.
    /// </summary>
    private static void DrawConnector(RenderContext context, ChartCanvas canvas, bool reversed, float x, float y, Rectangle bounds)
    {
        ChartCanvas subobject = ResolveSubobject(canvas);
        bool drawBefore = false;
        bool drawAfter = false;
        switch (canvas.Position())
        {
            case LabelPosition.Cross:
                drawBefore = true;
                drawAfter = true;
                break;
            // Inside defaults to the before side, and reversed moves it to the after side. A
            // flipped subobject then swaps that result again, so reversed together with flipped
            // ends up back on the before side.
            case LabelPosition.Inside:
                drawBefore = true;
                if (reversed)
                {
                    drawBefore = false;
                    drawAfter = true;
                }
                if (subobject.IsFlipped)
                {
                    if (reversed)
                    {
                        drawBefore = true;
                        drawAfter = false;
                    }
                    else
                    {
                        drawBefore = false;
                        drawAfter = true;
                    }
                }
                break;
            // Outside mirrors Inside exactly. It defaults to the after side, reversed moves it to
            // before, and a flipped subobject swaps the result once more.
            case LabelPosition.Outside:
                drawAfter = true;
                if (reversed)
                {
                    drawAfter = false;
                    drawBefore = true;
                }
                if (subobject.IsFlipped)
                {
                    if (reversed)
                    {
                        drawBefore = false;
                        drawAfter = true;
                    }
                    else
                    {
                        drawBefore = true;
                        drawAfter = false;
                    }
                }
                break;
        }
        if (drawBefore)
        {
            canvas.LineDrawer().DrawLine(x, y - canvas.TickLength(), x, y);
        }
        if (drawAfter)
        {
            canvas.LineDrawer().DrawLine(x, y, x, y + canvas.TickLength());
        }
    }

    /// <summary>
    /// Draws the axis line, the labels and the ticks at each value, and then the finer tick series.
    /// Its x positions depend on the unit width derived from the span between the minimum and
    /// maximum dates.
    /// </summary>
    private static void LayoutNodes(RenderContext context, ChartCanvas canvas, bool reversed, float axisY, Rectangle bounds)
    {
        ArrayList values = canvas.Values;
        PlotArea2 plotArea = canvas.PlotArea();
        canvas.LineDrawer().DrawLine((float)bounds.X, axisY, (float)bounds.Right, axisY);
        float top = 0f;
        float distance = canvas.LabelStyle().Distance();
        // Placement 0 means no labels are drawn, so the extra offset applies only when labels are
        // shown.
        if (canvas.Placement != 0)
        {
            distance += canvas.ExtraOffset();
        }
        float textY = 0f;
        // Placement 1 puts labels below the bounds, 2 puts them above, and 3 puts them beside the
        // axis line on the side chosen by reversed. top is the rectangle's upper edge, and textY
        // is the anchor used for rotated text. Any other non-zero Placement leaves both values at
        // 0.
        if (canvas.Placement == 1)
        {
            top = bounds.Bottom + distance;
            textY = bounds.Bottom + distance;
        }
        else if (canvas.Placement == 2)
        {
            top = bounds.Y - distance - canvas.LabelHeight;
            textY = bounds.Y - distance;
        }
        else if (canvas.Placement == 3)
        {
            if (reversed)
            {
                top = axisY - distance - canvas.LabelHeight;
                textY = axisY - distance;
            }
            else
            {
                top = axisY + distance;
                textY = axisY + distance;
            }
        }

        ChartLabelStyle style = canvas.LabelStyle();
        ArrayList items;
        ArrayList[] levels;
        if (canvas.LabelSource() == 0)
        {
            items = plotArea.LabelCache().SecondaryLabels();
            levels = plotArea.LabelCache().SecondaryLabelLevels();
        }
        else
        {
            items = plotArea.LabelCache().Labels();
            levels = plotArea.LabelCache().LabelLevels();
        }

        // Item text is used when the style requests cell text or when label levels exist. In
        // either case at least one item must be present.
        bool useItems = false;
        if (style.UseCellText() && items.Count > 0)
        {
            useItems = true;
        }
        if (levels != null && levels.Length > 0 && items.Count > 0)
        {
            useItems = true;
        }

        int maximum = (int)canvas.Maximum();
        int minimum = (int)canvas.Minimum();
        DateUnit unit = canvas.BaseUnit();
        int unitCount;
        // With cross-between or bars, each date occupies a whole slot, so the count includes both
        // endpoints. Otherwise it is clamped to at least 1 so the division below never divides by
        // zero.
        if (plotArea.CategoryAxis().CrossBetween() || plotArea.HasBars())
        {
            unitCount = UnitsBetween(unit, maximum, minimum, canvas.PlotArea().DateSystem()) + 1;
        }
        else
        {
            unitCount = UnitsBetween(unit, maximum, minimum, canvas.PlotArea().DateSystem());
            if (unitCount == 0)
            {
                unitCount = 1;
            }
        }

        // For example, a width of 400 with 10 units gives 40 per unit.
        double unitWidth = (double)bounds.Width / (double)unitCount;
        float span = 0f;
        float labelX = 0f;
        float tickX = canvas.ReverseOrder() ? bounds.X + bounds.Width : bounds.X;
        SizeF labelSize = new SizeF(canvas.LabelWidth, canvas.LabelHeight);

        for (int index = 0; index < values.Count; index++)
        {
            // A value 3 units after the minimum starts at 3 × 40 = 120. Centering adds half a
            // unit, so the label's centre lands at 140.
            int value = Convert.ToInt32(canvas.Values[index]);
            int offset = UnitsBetween(unit, value, minimum, canvas.PlotArea().DateSystem());
            float start = (float)(unitWidth * offset);
            // span is the width of one base step measured from this value. tickX accumulates these
            // spans, so each tick falls where the next step begins.
            span = (float)(unitWidth * UnitsBetween(unit, AdvanceDate(canvas.BaseUnit(), canvas.BaseStep(), (int)canvas.BaseStepUnit(), value, canvas.PlotArea().DateSystem()), value, canvas.PlotArea().DateSystem()));
            if (canvas.CenterLabels() || plotArea.HasBars())
            {
                start += (float)(unitWidth / 2d);
            }
            if (canvas.ReverseOrder())
            {
                labelX = bounds.X + bounds.Width - start;
                tickX -= span;
            }
            else
            {
                labelX = bounds.X + start;
                tickX += span;
            }

            // Labels are drawn only when a placement is set and only on every LabelInterval-th
            // value.
            if (canvas.Placement != 0 && index % canvas.LabelInterval() == 0)
            {
                string text = "";
                Color color = style.Color();
                if (useItems)
                {
                    // Values past the end of the item list fall back to empty text that is not
                    // linked.
                    string itemText = index < items.Count ? ((LabelItem)items[index]).Text() : "";
                    bool linked = index < items.Count ? ((LabelItem)items[index]).SourceLinked() : false;
                    text = TextFormatter.FormatLabel(plotArea.FormatSource(), canvas.Values[index], itemText, linked);
                    color = TextFormatter.ResolveColor(canvas.Values[index], itemText, color);
                }
                else
                {
                    text = FormatValue(canvas, canvas.Values[index]);
                    color = TextFormatter.ResolveColor(canvas.Values[index], style.Label(), color);
                }

                float height = canvas.LabelHeight;
                Size measured = TextMeasurer.MeasureText(context, text, style.Rotation(), style.Font(), labelSize, Alignment.Center, Alignment.Center);
                // The label box shrinks to the measured text height but never grows beyond
                // LabelHeight.
                if (measured.Height < canvas.LabelHeight)
                {
                    height = measured.Height;
                }
                RectangleF labelRect = new RectangleF(labelX - canvas.LabelWidth / 2f, top, canvas.LabelWidth, height);
                // Upright and quarter-turn text is fitted and ellipsized inside the box. Any other
                // angle is drawn around the anchor point (labelX, textY).
                if (style.Rotation() == 0 || style.Rotation() == 90 || style.Rotation() == -90)
                {
                    DrawEllipsizedText(context, Rectangle.Round(labelRect), text, style.Rotation(), style.Font(), color, Alignment.Center, Alignment.Center);
                }
                else
                {
                    DrawAngledText(context, text, new PointF(labelX, textY), new SizeF(canvas.LabelWidth, height), style.Rotation(), style.Font(), color, canvas.TextOrientation());
                }
            }

            // Ticks at the values go through DrawConnectorLines and are drawn only on every
            // TickInterval-th value, and only while they fall within the bounds.
            if (index % canvas.TickInterval() == 0 && tickX >= bounds.X && tickX <= bounds.X + bounds.Width)
            {
                DrawConnectorLines(context, canvas, reversed, tickX, axisY, bounds);
            }
        }

        // The second pass starts at the minimum and walks forward by MajorStep. nextLabel tracks
        // the next base-step position.
        float position = canvas.ReverseOrder() ? bounds.X + bounds.Width : bounds.X;
        int current = minimum;
        int nextLabel = AdvanceDate(canvas.BaseUnit(), canvas.BaseStep(), (int)canvas.BaseStepUnit(), minimum, canvas.PlotArea().DateSystem());
        do
        {
            bool drawTick = true;
            int next = AdvanceDate(canvas.BaseUnit(), canvas.MajorStep(), (int)canvas.MajorStepUnit(), current, canvas.PlotArea().DateSystem());
            // When a major step lands exactly on a base-step position, no tick is drawn there and
            // nextLabel moves on one base step.
            if (next == nextLabel)
            {
                drawTick = false;
                nextLabel = AdvanceDate(canvas.BaseUnit(), canvas.BaseStep(), (int)canvas.BaseStepUnit(), nextLabel, canvas.PlotArea().DateSystem());
            }
            // This advances nextLabel by at most one base step per iteration, so it keeps pace as
            // the walk passes it.
            if (next >= nextLabel)
            {
                nextLabel = AdvanceDate(canvas.BaseUnit(), canvas.BaseStep(), (int)canvas.BaseStepUnit(), nextLabel, canvas.PlotArea().DateSystem());
            }
            float step = (float)(unitWidth * UnitsBetween(unit, next, current, canvas.PlotArea().DateSystem()));
            // A zero-width step would never move position, so the loop stops here to avoid
            // spinning forever.
            if (step == 0f)
            {
                break;
            }
            if (canvas.ReverseOrder())
            {
                position -= step;
            }
            else
            {
                position += step;
            }
            // Because this is a do-while loop, the first step is always taken. The loop then stops
            // once position leaves the bounds, and the last out-of-range position is not drawn.
            if (drawTick && position >= bounds.X && position <= bounds.X + bounds.Width)
            {
                DrawConnector(context, canvas, reversed, position, axisY, bounds);
            }
            current = next;
        }
        while (position >= bounds.X && position <= bounds.X + bounds.Width);
    }
}
