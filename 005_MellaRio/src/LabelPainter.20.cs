/*
 * Draws the labels and tick marks of a vertical date axis onto a chart canvas. DrawDateAxis draws
 * the cross lines, centres each value's label in its date-unit slot along the axis height, and
 * then passes the crossing offset to DrawDateTickMarks as a shift. Both tick-mark methods, and
 * DrawEvenTickMarks for evenly divided axes, walk in signed steps from the start edge toward the
 * end edge and stop once IsOnAxis says the position has left the axis. A positive shift makes them
 * repeat the pass once at the shifted X. Unreversed axes run upward from the bottom point.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelPainter
{
    private static void DrawDateAxis(RenderContext context, ChartCanvas canvas)
    {
        PlotArea2 plotArea = canvas.PlotArea();
        ChartAxis axis = plotArea.Axis();
        PointF[] points = GeometryHelper.GetAxisPoints(plotArea);
        GeometryHelper.Prepare(plotArea);

        // Crossing distance is measured from the edge the scale starts at, so a reversed scale
        // measures from Maximum.
        double crossDistance;
        if (!plotArea.Scale().IsReversed())
        {
            crossDistance = plotArea.Scale().CrossesAt() - plotArea.Scale().Minimum();
        }
        else
        {
            crossDistance = plotArea.Scale().Maximum() - plotArea.Scale().CrossesAt();
        }
        // Converts the crossing distance into pixels as a fraction of the value range times the
        // axis width, truncated to int; for Minimum 0, Maximum 100, CrossesAt 25 and width 400
        // this gives 100, or 300 when reversed.
        int crossOffset = (int)(crossDistance / (plotArea.Scale().Maximum() - plotArea.Scale().Minimum()) * plotArea.Axis().Width());
        // A zero offset would draw the same line as the one at points[0].X, so the extra line is
        // only drawn when the crossing point is away from the origin.
        if (crossOffset != 0)
        {
            canvas.AxisPen().DrawLine(points[0].X + crossOffset, points[0].Y, points[0].X + crossOffset, points[0].Y - plotArea.Axis().Height());
        }
        if (plotArea.CrossIndex() >= 0)
        {
            canvas.AxisPen().DrawLine(points[0].X, points[0].Y, points[0].X, points[0].Y - plotArea.Axis().Height());
        }
        // Only the Shifted layout moves the label anchor, so later label positions are measured
        // from the crossing line instead of the axis origin.
        if (canvas.Layout() == LayoutMode.Shifted)
        {
            points[0].X += crossOffset;
        }

        ArrayList values = canvas.Values;
        float padding = canvas.LabelStyle().Padding();
        float halfHeight = canvas.LabelHeight / 2f;
        Alignment alignment = Alignment.Right;
        // Labels sit to the left of the axis line, one label width plus padding away, and are
        // right-aligned so they end next to the axis.
        float left = points[0].X - canvas.LabelWidth - padding;
        ChartLabelStyle style = canvas.LabelStyle();
        ArrayList items = canvas.PlotArea().Source().Items();
        bool useItems = false;
        // Source items replace the formatted value only when the style is linked and there is at
        // least one item; otherwise FormatLabel is used.
        if (style.LinkedToSource() && items.Count > 0)
        {
            useItems = true;
        }

        int maximum = (int)canvas.Maximum();
        int minimum = (int)canvas.Minimum();
        DateUnit unit = canvas.BaseUnit();
        // The axis is split into one slot per date unit from Minimum to Maximum inclusive, hence
        // the +1; Minimum 0 and Maximum 9 give 10 slots, and a 200-pixel axis makes each slot 20
        // high.
        int slots = CountUnits(unit, maximum, minimum, canvas.PlotArea().DateOrigin()) + 1;
        float slotHeight = axis.Height() / slots;

        for (int index = 0; index < values.Count; index++)
        {
            int value = Convert.ToInt32(canvas.Values[index]);
            // The slot index is the number of base units between Minimum and this value, so labels
            // land by date distance and not by list position.
            int slot = CountUnits(unit, value, minimum, canvas.PlotArea().DateOrigin());
            float offset = slotHeight * slot;
            // Adding half a slot centres the label in its slot; slot 3 with 20-pixel slots gives
            // offset 70.
            offset += slotHeight / 2f;

            float top;
            // Unreversed labels count up from the bottom point; reversed ones count down from the
            // top edge.
            if (!canvas.IsReversed())
            {
                top = points[0].Y - offset;
            }
            else
            {
                top = points[0].Y - plotArea.Axis().Height() + offset;
            }

            // Labels that are hidden or fall between LabelInterval steps are skipped after their
            // position is worked out, so the interval thins labels without moving the rest.
            if (canvas.Layout() == LayoutMode.Hidden
                || index % canvas.LabelInterval() != 0
                || index >= canvas.Values.Count)
            {
                continue;
            }

            string text = "";
            Color color = style.Color();
            if (useItems)
            {
                // Items beyond the item count give an empty label and are treated as not linked,
                // so a shorter item list than value list still formats each value.
                string itemText = index < items.Count ? ((LabelItem)items[index]).Label() : "";
                bool linked = index < items.Count && ((LabelItem)items[index]).Linked();
                text = TextFormatter.Format(plotArea.NumberFormat(), canvas.Values[index], itemText, linked);
                color = TextFormatter.ResolveColor(canvas.Values[index], itemText, color);
            }
            else
            {
                text = FormatLabel(canvas, canvas.Values[index]);
                color = TextFormatter.ResolveColor(canvas.Values[index], style.Label(), color);
            }

            // The bounds are centred vertically on top by subtracting half the label height.
            RectangleF bounds = new RectangleF(left, top - halfHeight, canvas.LabelWidth, canvas.LabelHeight);
            DrawRotatedText(context, Rectangle.Round(bounds), text, style.Rotation(), style.Font(), color, alignment, Alignment.Center);
        }

        // The crossing offset goes through as the shift, so tick marks are drawn a second time at
        // the crossing line when it is to the right of the origin.
        DrawDateTickMarks(context, crossOffset, canvas);
    }

    /// <summary>
    /// Draws major ticks every TickSpacing divisions and minor ticks halfway between them, with the
    /// axis height split into divisions equal steps.
    /// </summary>
    private static void DrawEvenTickMarks(RenderContext context, ChartCanvas canvas, int shift, int divisions)
    {
        PlotArea2 plotArea = canvas.PlotArea();
        ChartAxis axis = plotArea.Axis();
        // Nothing is drawn when neither tick kind is wanted or the axis pen is invisible.
        if (canvas.MajorTickMark() == LabelPosition.None && canvas.MinorTickMark() == LabelPosition.None)
        {
            return;
        }
        if (!canvas.AxisPen().IsVisible())
        {
            return;
        }

        PointF[] points = GeometryHelper.GetAxisPoints(plotArea);
        // Runs at most twice: once at the original X and, if shift is positive, once more at X
        // plus shift, after which shift is zeroed so the loop returns.
        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            // Cross sets both flags; inside ticks go from x to the right, outside ticks from x to
            // the left, and None leaves both false.
            switch (canvas.MajorTickMark())
            {
                case LabelPosition.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case LabelPosition.Inside:
                    majorInside = true;
                    break;
                case LabelPosition.Outside:
                    majorOutside = true;
                    break;
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (canvas.MinorTickMark())
            {
                case LabelPosition.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case LabelPosition.Inside:
                    minorInside = true;
                    break;
                case LabelPosition.Outside:
                    minorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            if (!canvas.IsReversed())
            {
                start = new PointF(points[0].X, points[0].Y);
                end = new PointF(points[0].X, points[0].Y - axis.Height());
            }
            else
            {
                start = new PointF(points[0].X, points[0].Y - axis.Height());
                end = new PointF(points[0].X, points[0].Y);
            }

            // Step is signed: unreversed axes run from the bottom point upward, so step is
            // negative there and positive when reversed.
            float step = (end.Y - start.Y) / divisions;
            float x = start.X;
            float position = start.Y;
            while (true)
            {
                if (!IsOnAxis(position, start.Y, end.Y))
                {
                    // After the walk overshoots the end, this compares one tick spacing with the
                    // whole signed span and may add one final minor tick halfway back from the
                    // overshot position, as long as that point is still on the axis.
                    if (canvas.TickSpacing() * step > end.Y - start.Y)
                    {
                        float lastMinor = position - canvas.TickSpacing() * step / 2f;
                        if (IsOnAxis(lastMinor, start.Y, end.Y))
                        {
                            if (minorInside)
                            {
                                canvas.AxisPen().DrawLine(x, lastMinor, x + canvas.MajorTickLength(), lastMinor);
                            }
                            if (minorOutside)
                            {
                                canvas.AxisPen().DrawLine(x - canvas.MajorTickLength(), lastMinor, x, lastMinor);
                            }
                        }
                    }
                    break;
                }

                if (majorInside)
                {
                    canvas.AxisPen().DrawLine(x, position, x + canvas.MajorTickLength(), position);
                }
                if (majorOutside)
                {
                    canvas.AxisPen().DrawLine(x - canvas.MajorTickLength(), position, x, position);
                }

                // The minor tick sits halfway back toward the previous major tick; on the first
                // pass this point lies before the start edge, so IsOnAxis usually rejects it.
                float minor = position - canvas.TickSpacing() * step / 2f;
                if (IsOnAxis(minor, start.Y, end.Y))
                {
                    if (minorInside)
                    {
                        canvas.AxisPen().DrawLine(x, minor, x + canvas.MajorTickLength(), minor);
                    }
                    if (minorOutside)
                    {
                        canvas.AxisPen().DrawLine(x - canvas.MajorTickLength(), minor, x, minor);
                    }
                }

                position += canvas.TickSpacing() * step;
            }

            if (shift <= 0)
            {
                return;
            }
            points[0].X += shift;
            shift = 0;
        }
    }

    /// <summary>
    /// Draws major and minor ticks on a date axis, spacing them by the number of base units in one
    /// major or minor interval.
    /// </summary>
    private static void DrawDateTickMarks(RenderContext context, int shift, ChartCanvas canvas)
    {
        PlotArea2 plotArea = canvas.PlotArea();
        ChartAxis axis = plotArea.Axis();
        if (canvas.MajorTickMark() == LabelPosition.None && canvas.MinorTickMark() == LabelPosition.None)
        {
            return;
        }
        if (!canvas.AxisPen().IsVisible())
        {
            return;
        }

        PointF[] points = GeometryHelper.GetAxisPoints(plotArea);
        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            switch (canvas.MajorTickMark())
            {
                case LabelPosition.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case LabelPosition.Inside:
                    majorInside = true;
                    break;
                case LabelPosition.Outside:
                    majorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            if (!canvas.IsReversed())
            {
                start = new PointF(points[0].X, points[0].Y);
                end = new PointF(points[0].X, points[0].Y - axis.Height());
            }
            else
            {
                start = new PointF(points[0].X, points[0].Y - axis.Height());
                end = new PointF(points[0].X, points[0].Y);
            }

            DateUnit unit = canvas.BaseUnit();
            double span;
            // A horizontal-orientation date field uses the same inclusive unit count as the label
            // slots, so ticks line up with slot edges; otherwise the raw value range is the span.
            if ((int)canvas.Orientation() == 0 && canvas.BaseField() == DateField.Date)
            {
                span = CountUnits(unit, (int)canvas.Maximum(), (int)canvas.Minimum(), canvas.PlotArea().DateOrigin()) + 1;
            }
            else
            {
                span = canvas.Maximum() - canvas.Minimum();
            }

            float step = (float)((end.Y - start.Y) / span);
            float x = start.X;
            float position = start.Y;
            while (IsOnAxis(position, start.Y, end.Y))
            {
                if (majorInside)
                {
                    canvas.AxisPen().DrawLine(x, position, x + canvas.MajorTickLength(), position);
                }
                if (majorOutside)
                {
                    canvas.AxisPen().DrawLine(x - canvas.MajorTickLength(), position, x, position);
                }
                // Each major step is the pixel step times the base units covered by adding one
                // major interval to Minimum, so intervals of uneven length such as months are
                // measured from Minimum and not assumed constant.
                position += step * CountUnits(unit, AddUnits(canvas.BaseUnit(), canvas.MajorUnitScale(), (int)canvas.MajorUnit(), (int)canvas.Minimum(), canvas.PlotArea().DateOrigin()), (int)canvas.Minimum(), canvas.PlotArea().DateOrigin());
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (canvas.MinorTickMark())
            {
                case LabelPosition.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case LabelPosition.Inside:
                    minorInside = true;
                    break;
                case LabelPosition.Outside:
                    minorOutside = true;
                    break;
            }

            // Minor ticks restart from the start edge in their own pass and use the minor tick
            // length.
            x = start.X;
            position = start.Y;
            while (IsOnAxis(position, start.Y, end.Y))
            {
                if (minorInside)
                {
                    canvas.AxisPen().DrawLine(x, position, x + canvas.MinorTickLength(), position);
                }
                if (minorOutside)
                {
                    canvas.AxisPen().DrawLine(x - canvas.MinorTickLength(), position, x, position);
                }
                position += step * CountUnits(unit, AddUnits(canvas.BaseUnit(), canvas.MinorUnitScale(), (int)canvas.MinorUnit(), (int)canvas.Minimum(), canvas.PlotArea().DateOrigin()), (int)canvas.Minimum(), canvas.PlotArea().DateOrigin());
            }

            if (shift <= 0)
            {
                return;
            }
            points[0].X += shift;
            shift = 0;
        }
    }

    /// <summary>
    /// Returns true when value lies between from and to in either order, or rounds to the same
    /// whole number as either end; with from 300 and to 100, 99.6 rounds to 100 and still counts as
    /// on the axis, which keeps the final tick despite float drift.
    /// </summary>
    private static bool IsOnAxis(float value, float from, float to)
    {
        return (from <= value && value <= to)
            || (from >= value && value >= to)
            || Math.Round((double)value) == Math.Round((double)from)
            || Math.Round((double)value) == Math.Round((double)to);
    }
}
