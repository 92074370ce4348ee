/*
 * Paints a vertical value axis whose scale is counted in date units: the axis line, a second line
 * where the cross axis crosses, right-aligned labels and tick marks. PaintRow turns the cross axis
 * "crosses at" value into a pixel offset, draws the lines and labels, then passes that offset to
 * the date-aware PaintBranch overload. That overload draws ticks along the axis and, when the
 * offset is positive, draws them again at the crossing line. The other PaintBranch overload spaces
 * ticks from a fixed division count. All three methods measure from the first rotated plot corner,
 * moving up by subtracting plot height from its Y.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct DashPainter
{
    #region Methods
    /// <summary>
    /// Draws the axis lines and one label per label value, each centred in its own date slot, then
    /// draws ticks through the date-aware PaintBranch.
    /// </summary>
    private static void PaintRow(RenderContext context, ValueAxis axis)
    {
        ChartModel chart = axis.GetChart();
        FontMetrics plotSize = chart.GetPlotSize();
        PointF[] corners = PageLayout2.GetRotatedCorners(chart);
        PageLayout2.GetAnchorPoint(chart);
        double crossDistance;
        // The distance is measured from whichever cross axis end sits at the left edge, which is
        // the maximum when that axis is reversed.
        if (chart.GetCrossAxis().IsReversed())
        {
            crossDistance = chart.GetCrossAxis().GetMaximum() - chart.GetCrossAxis().GetCrossesAt();
        }
        else
        {
            crossDistance = chart.GetCrossAxis().GetCrossesAt() - chart.GetCrossAxis().GetMinimum();
        }
        // Converts the distance to pixels as a fraction of the cross axis range. For example, min
        // 0, max 10, crosses at 5 and width 200 give 5 / 10 * 200 = 100.
        int crossOffset = (int)(crossDistance / (chart.GetCrossAxis().GetMaximum() - chart.GetCrossAxis().GetMinimum()) * chart.GetPlotSize().GetWidth());
        // Draws the axis line up from the plot corner for the full plot height.
        StrokeDrawer.DrawLineSegment(context, corners[0].X, corners[0].Y, corners[0].X, corners[0].Y - chart.GetPlotSize().GetHeight(), axis.GetLinePen());
        // A second vertical line is drawn only when the crossing point lies right of the left
        // edge.
        if (crossOffset > 0)
        {
            StrokeDrawer.DrawLineSegment(context, corners[0].X + crossOffset, corners[0].Y, corners[0].X + crossOffset, corners[0].Y - chart.GetPlotSize().GetHeight(), axis.GetLinePen());
        }
        // Moving the corner makes the labels, and the ticks drawn afterwards, follow the crossing
        // line instead of the plot edge.
        if (axis.GetLabelPosition() == ItemKind.NextToAxis)
        {
            corners[0].X += crossOffset;
        }
        ArrayList values = axis.LabelValues;
        float padding = axis.GetLabelStyle().GetPadding();
        float halfHeight = axis.LabelHeight / 2f;
        TextAlignment alignment = TextAlignment.Right;
        // Labels end one padding width left of the axis line and are right-aligned, so their text
        // sits against the line.
        float labelX = corners[0].X - axis.LabelWidth - padding;
        CellStyle5 style = axis.GetLabelStyle();
        ArrayList labelItems = axis.GetChart().GetCategoryData().GetLabelItems();
        int maximum = (int)axis.GetMaximum();
        int minimum = (int)axis.GetMinimum();
        AxisScale baseUnit = axis.GetBaseUnit();
        // Adding 1 gives both the minimum and the maximum a slot. For example, a difference of 4
        // units gives 5 slots, so a height of 250 gives slots of 50.
        int unitCount = CalculateDateDifference(baseUnit, maximum, minimum, axis.GetChart().Use1904DateSystem()) + 1;
        float unitHeight = plotSize.GetHeight() / unitCount;
        for (int index = 0; index < values.Count; index++)
        {
            int value = int.Parse(axis.LabelValues[index].ToString());
            int position = CalculateDateDifference(baseUnit, value, minimum, axis.GetChart().Use1904DateSystem());
            // Each label is centred in its slot. Position 2 with slots of 50 gives an offset of
            // 100 + 25 = 125.
            float offset = unitHeight * position;
            offset += unitHeight / 2f;
            float labelY;
            // On a reversed axis, offsets run down from the top of the plot instead of up from the
            // bottom.
            if (axis.IsReversed())
            {
                labelY = corners[0].Y - chart.GetPlotSize().GetHeight() + offset;
            }
            else
            {
                labelY = corners[0].Y - offset;
            }
            if (axis.GetLabelPosition() == ItemKind.None)
            {
                continue;
            }
            // Only every label-interval-th value gets drawn. The slot maths above still runs for
            // the skipped values.
            if (index % axis.GetLabelInterval() != 0)
            {
                continue;
            }
            if (index >= axis.LabelValues.Count)
            {
                continue;
            }
            string text = "";
            Color color = style.GetColor();
            text = FormatCellValue(axis, value);
            color = TextFormatter.GetValueColor(value, style.GetNumberFormat(), color);
            // When labels follow the source data, the first category label item with the same
            // integer date value supplies its own number format and colour. If no item matches,
            // the axis style's text and colour are kept.
            if (style.IsLinkedToSource() && chart.GetCategoryData().HasLabelItems)
            {
                string format = "";
                bool localFormat = false;
                foreach (LabelItem2 item in labelItems)
                {
                    if (LayoutEngine2.ConvertToInt(item.GetValue(), chart.Use1904DateSystem()) != value)
                    {
                        continue;
                    }
                    format = item.GetNumberFormat();
                    localFormat = item.IsLocalFormat();
                    text = TextFormatter.FormatValue(axis.GetChart().GetWorkbook(), value, format, localFormat);
                    color = TextFormatter.GetValueColor(value, format, color);
                    break;
                }
            }
            RectangleF bounds = new RectangleF(labelX, labelY - halfHeight, axis.LabelWidth, axis.LabelHeight);
            DrawRotatedText(context, Rectangle.Round(bounds), text, style.GetRotation(), style.GetFont(), color, alignment, TextAlignment.Middle);
        }
        // The crossing offset is passed on so ticks are also drawn at the crossing line.
        PaintBranch(context, crossOffset, axis);
    }

    /// <summary>
    /// Draws ticks spaced by a fixed count of divisions. A major tick falls every MajorStep
    /// divisions, and a minor tick falls halfway between major ticks. The outer loop runs twice
    /// when offset is positive: first at the axis, then again at the shifted corner.
    /// </summary>
    private static void PaintBranch(RenderContext context, ValueAxis axis, int offset, int divisions)
    {
        ChartModel chart = axis.GetChart();
        FontMetrics plotSize = chart.GetPlotSize();
        if (axis.GetMajorTickMark() == Alignment3.None && axis.GetMinorTickMark() == Alignment3.None)
        {
            return;
        }
        if (!axis.GetLinePen().IsVisible())
        {
            return;
        }
        PointF[] corners = PageLayout2.GetRotatedCorners(chart);
        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            switch (axis.GetMajorTickMark())
            {
                case Alignment3.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case Alignment3.Inside:
                    majorInside = true;
                    break;
                case Alignment3.Outside:
                    majorOutside = true;
                    break;
            }
            bool minorInside = false;
            bool minorOutside = false;
            switch (axis.GetMinorTickMark())
            {
                case Alignment3.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case Alignment3.Inside:
                    minorInside = true;
                    break;
                case Alignment3.Outside:
                    minorOutside = true;
                    break;
            }
            PointF start;
            PointF end;
            if (axis.IsReversed())
            {
                start = new PointF(corners[0].X, corners[0].Y - plotSize.GetHeight());
                end = new PointF(corners[0].X, corners[0].Y);
            }
            else
            {
                start = new PointF(corners[0].X, corners[0].Y);
                end = new PointF(corners[0].X, corners[0].Y - plotSize.GetHeight());
            }
            // The step is signed: it is negative when ticks walk upward from the bottom and
            // positive when a reversed axis walks downward from the top.
            float step = (end.Y - start.Y) / divisions;
            float x = start.X;
            float y = start.Y;
            // IsWithinSpan works in either direction and forgives rounding, so the last tick still
            // draws if float drift leaves y just past the end.
            while (IsWithinSpan(y, start.Y, end.Y))
            {
                if (majorInside)
                {
                    StrokeDrawer.DrawLineSegment(context, x, y, x + axis.GetMajorTickLength(), y, axis.GetLinePen());
                }
                if (majorOutside)
                {
                    StrokeDrawer.DrawLineSegment(context, x - axis.GetMajorTickLength(), y, x, y, axis.GetLinePen());
                }
                // The minor tick sits half a major step behind the current major tick, so at the
                // first major tick it falls before the start and is skipped.
                float minorY = y - axis.GetMajorStep() * step / 2f;
                if (IsWithinSpan(minorY, start.Y, end.Y))
                {
                    if (minorInside)
                    {
                        StrokeDrawer.DrawLineSegment(context, x, minorY, x + axis.GetMajorTickLength(), minorY, axis.GetLinePen());
                    }
                    if (minorOutside)
                    {
                        StrokeDrawer.DrawLineSegment(context, x - axis.GetMajorTickLength(), minorY, x, minorY, axis.GetLinePen());
                    }
                }
                y += axis.GetMajorStep() * step;
            }
            // After the loop, y is one step past the end. This adds the minor tick halfway between
            // the last major tick and that overshoot, if it still lies on the axis.
            if (axis.GetMajorStep() * step > end.Y - start.Y)
            {
                float lastMinorY = y - axis.GetMajorStep() * step / 2f;
                if (IsWithinSpan(lastMinorY, start.Y, end.Y))
                {
                    if (minorInside)
                    {
                        StrokeDrawer.DrawLineSegment(context, x, lastMinorY, x + axis.GetMajorTickLength(), lastMinorY, axis.GetLinePen());
                    }
                    if (minorOutside)
                    {
                        StrokeDrawer.DrawLineSegment(context, x - axis.GetMajorTickLength(), lastMinorY, x, lastMinorY, axis.GetLinePen());
                    }
                }
            }
            // Setting offset to zero after the shift means the second pass returns here, so ticks
            // are drawn at most twice.
            if (offset <= 0)
            {
                return;
            }
            corners[0].X += offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Draws ticks for date-scaled axes. The spacing comes from how many base units one major or
    /// minor unit covers, starting from the axis minimum. Major and minor ticks each walk the full
    /// span in separate loops.
    /// </summary>
    private static void PaintBranch(RenderContext context, int offset, ValueAxis axis)
    {
        ChartModel chart = axis.GetChart();
        FontMetrics plotSize = chart.GetPlotSize();
        if (axis.GetMajorTickMark() == Alignment3.None && axis.GetMinorTickMark() == Alignment3.None)
        {
            return;
        }
        if (!axis.GetLinePen().IsVisible())
        {
            return;
        }
        PointF[] corners = PageLayout2.GetRotatedCorners(chart);
        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            switch (axis.GetMajorTickMark())
            {
                case Alignment3.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case Alignment3.Inside:
                    majorInside = true;
                    break;
                case Alignment3.Outside:
                    majorOutside = true;
                    break;
            }
            PointF start;
            PointF end;
            if (axis.IsReversed())
            {
                start = new PointF(corners[0].X, corners[0].Y - plotSize.GetHeight());
                end = new PointF(corners[0].X, corners[0].Y);
            }
            else
            {
                start = new PointF(corners[0].X, corners[0].Y);
                end = new PointF(corners[0].X, corners[0].Y - plotSize.GetHeight());
            }
            AxisScale baseUnit = axis.GetBaseUnit();
            double span;
            // A date axis gets one slot per base unit, ends included, matching the label slots in
            // PaintRow. Any other axis uses its plain numeric range.
            if (axis.GetAxisKind() == 0 && axis.GetAxisType() == Orientation3.Date)
            {
                span = CalculateDateDifference(baseUnit, (int)axis.GetMaximum(), (int)axis.GetMinimum(), chart.Use1904DateSystem()) + 1;
            }
            else
            {
                span = axis.GetMaximum() - axis.GetMinimum();
            }
            // This is the signed pixel length of one unit, negative when walking upward.
            float unitLength = (float)((end.Y - start.Y) / span);
            float x = start.X;
            float y = start.Y;
            while (IsWithinSpan(y, start.Y, end.Y))
            {
                if (majorInside)
                {
                    StrokeDrawer.DrawLineSegment(context, x, y, x + axis.GetMajorTickLength(), y, axis.GetLinePen());
                }
                if (majorOutside)
                {
                    StrokeDrawer.DrawLineSegment(context, x - axis.GetMajorTickLength(), y, x, y, axis.GetLinePen());
                }
                // The step is measured from the minimum on every pass, so all major ticks are
                // equally spaced. For example, if the major unit covers 31 base units, each step
                // is 31 * unitLength.
                int majorSpan = CalculateDateDifference(baseUnit, AddDateUnits(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), (int)axis.GetMinimum(), chart.Use1904DateSystem()), (int)axis.GetMinimum(), chart.Use1904DateSystem());
                // A zero or negative step would never leave the span, so the walk stops after
                // drawing the first tick.
                if (majorSpan <= 0)
                {
                    break;
                }
                y += unitLength * majorSpan;
            }
            bool minorInside = false;
            bool minorOutside = false;
            switch (axis.GetMinorTickMark())
            {
                case Alignment3.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case Alignment3.Inside:
                    minorInside = true;
                    break;
                case Alignment3.Outside:
                    minorOutside = true;
                    break;
            }
            x = start.X;
            y = start.Y;
            // Minor ticks restart from the axis start and use the minor tick length, so they can
            // overlap major tick positions.
            while (IsWithinSpan(y, start.Y, end.Y))
            {
                if (minorInside)
                {
                    StrokeDrawer.DrawLineSegment(context, x, y, x + axis.GetMinorTickLength(), y, axis.GetLinePen());
                }
                if (minorOutside)
                {
                    StrokeDrawer.DrawLineSegment(context, x - axis.GetMinorTickLength(), y, x, y, axis.GetLinePen());
                }
                int minorSpan = CalculateDateDifference(baseUnit, AddDateUnits(axis.GetBaseUnit(), axis.GetMinorUnitScale(), (int)axis.GetMinorUnit(), (int)axis.GetMinimum(), chart.Use1904DateSystem()), (int)axis.GetMinimum(), chart.Use1904DateSystem());
                if (minorSpan <= 0)
                {
                    break;
                }
                y += unitLength * minorSpan;
            }
            // As in the other overload, a positive offset triggers one more pass at the crossing
            // line, and the reset ends the loop after it.
            if (offset <= 0)
            {
                return;
            }
            corners[0].X += offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Returns true when value lies between the two bounds in either order, or when it rounds to
    /// the same whole number as either bound. For example, 99.6 with bounds 0 and 100 counts as
    /// inside, so accumulated float error does not drop the final tick.
    /// </summary>
    private static bool IsWithinSpan(float value, float from, float to)
    {
        return (from <= value && value <= to)
            || (from >= value && value >= to)
            || Math.Round((double)value) == Math.Round((double)from)
            || Math.Round((double)value) == Math.Round((double)to);
    }
    #endregion
}
