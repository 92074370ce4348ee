/*
 * Draws a vertical date-based value axis: its line, its labels placed in date slots, and its tick
 * marks. RenderContent finds how far the cross axis's crossing value lies into that axis's range
 * and turns it into a pixel offset. It draws the axis line at the first outline point, plus a
 * second line shifted by that offset when the offset is positive. It then places each label in the
 * middle of its date slot and passes the same offset to RasterizeLine for the ticks. RenderRows
 * and RasterizeLine each draw ticks on the base line, then shift outline[0].X by the offset and
 * repeat once.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout3
{
    #region Methods

    private static void RenderContent(RenderContext3 context, ValueAxis axis)
    {
        ChartModel2 chart = axis.GetChart();
        ChartAxis3 plotArea = chart.GetPlotArea();
        PointF[] outline = ChartLayout3.GetPieSliceOutline(chart);
        ChartLayout3.GetLabelAnchor(chart);

        // Value distance from the cross axis's starting end to its crossing point; a reversed
        // cross axis starts at its maximum, so the distance is measured from there.
        double crossDistance;
        if (chart.GetCrossAxis().IsReversed())
        {
            crossDistance = chart.GetCrossAxis().GetMaximum() - chart.GetCrossAxis().GetCrossesAt();
        }
        else
        {
            crossDistance = chart.GetCrossAxis().GetCrossesAt() - chart.GetCrossAxis().GetMinimum();
        }
        // Scales the distance to plot width and truncates to int, e.g. min 0, max 10, crossesAt 4,
        // width 200 gives 4/10*200 = 80; equal min and max give 0 instead of dividing by zero.
        int crossOffset = chart.GetCrossAxis().GetMaximum() == chart.GetCrossAxis().GetMinimum() ? 0 : (int)(crossDistance / (chart.GetCrossAxis().GetMaximum() - chart.GetCrossAxis().GetMinimum()) * chart.GetPlotArea().GetWidth());
        // Y grows downward, so the line runs from outline[0] up by the full plot height.
        PenFactory.DrawLine(context, outline[0].X, outline[0].Y, outline[0].X, outline[0].Y - chart.GetPlotArea().GetHeight(), axis.GetLineFormat());
        if (crossOffset > 0)
        {
            PenFactory.DrawLine(context, outline[0].X + crossOffset, outline[0].Y, outline[0].X + crossOffset, outline[0].Y - chart.GetPlotArea().GetHeight(), axis.GetLineFormat());
        }
        if (axis.GetChartKind() == ChartKind.Bar)
        {
            outline[0].X += crossOffset;
        }

        ArrayList labelIndices = axis.LabelIndices;
        float margin = axis.GetTextStyle().GetMargin();
        float halfHeight = axis.LabelHeight / 2f;
        TextAlignment horizontalAlignment = TextAlignment.Right;
        // Labels are right-aligned in a box whose right edge sits one margin left of the axis
        // line.
        float left = outline[0].X - axis.LabelWidth - margin;
        TextStyle2 textStyle = axis.GetTextStyle();
        ArrayList dataPoints = axis.GetChart().GetSeriesData().GetDataPoints();
        int maximum = (int)axis.GetMaximum();
        int minimum = (int)axis.GetMinimum();
        PairedIndex baseUnit = axis.GetBaseUnit();
        // Slot count is the date difference from minimum to maximum plus one, e.g. a difference of
        // 4 gives 5 slots, and a plot height of 250 gives slotHeight 50.
        int slotCount = CalculateDateDifference(baseUnit, maximum, minimum, axis.GetChart().IsDate1904()) + 1;
        float slotHeight = plotArea.GetHeight() / slotCount;

        for (int index = 0; index < labelIndices.Count; index++)
        {
            int value = int.Parse(axis.LabelIndices[index].ToString());
            // Each label's slot is its own date difference from the minimum, so labels line up
            // with the slots counted above.
            int slot = CalculateDateDifference(baseUnit, value, minimum, axis.GetChart().IsDate1904());
            float distance = (float)(slotHeight * slot);
            // Adds half a slot so the label sits mid-slot: slot 2 with slotHeight 50 gives 2*50+25
            // = 125 px from the axis end.
            distance += slotHeight / 2f;
            float center;
            // A reversed axis measures down from the top of the plot area; otherwise it measures
            // up from outline[0].Y.
            if (axis.IsReversed())
            {
                center = (float)(outline[0].Y - chart.GetPlotArea().GetHeight() + distance);
            }
            else
            {
                center = (float)(outline[0].Y - distance);
            }
            // Radar charts get no labels here, though the position is still computed before the
            // skip.
            if (axis.GetChartKind() == ChartKind.Radar)
            {
                continue;
            }
            // Keeps only every label-interval-th index, e.g. interval 3 draws indices 0, 3, 6.
            if (index % axis.GetLabelInterval() != 0)
            {
                continue;
            }
            if (index >= axis.LabelIndices.Count)
            {
                continue;
            }

            Color color = textStyle.GetColor();
            string text = FormatAxisValue(axis, value);
            // The number format may replace the text style's colour for this value.
            color = TableCellPainter.ParseColorValue(value, textStyle.GetNumberFormat(), color);
            // With source-linked text and custom labels, the first data point whose index converts
            // to this value supplies the format and colour; break stops at that first match.
            if (textStyle.IsLinkedToSource() && chart.GetSeriesData().HasCustomLabels)
            {
                foreach (ChartDataPoint2 dataPoint in dataPoints)
                {
                    if (ChartLayoutHelper.ConvertToInt32(dataPoint.GetIndex(), chart.IsDate1904()) == Convert.ToInt32(value))
                    {
                        string numberFormat = dataPoint.GetNumberFormat();
                        bool sourceLinked = dataPoint.IsSourceLinked();
                        text = TableCellPainter.FormatValue(value, numberFormat, sourceLinked);
                        color = TableCellPainter.ParseColorValue(value, numberFormat, color);
                        break;
                    }
                }
            }

            // The box is centred vertically on the slot centre using half the label height.
            RectangleF bounds = new RectangleF(left, center - halfHeight, axis.LabelWidth, axis.LabelHeight);
            DrawLabel(context, Rectangle.Round(bounds), text, textStyle.GetRotation(), textStyle.GetFont(), color, horizontalAlignment, TextAlignment.Center);
        }

        // Ticks are drawn after the labels and get the same offset, so the crossing line gets
        // ticks too.
        RasterizeLine(context, crossOffset, axis);
    }

    /// <summary>
    /// Spaces ticks evenly by dividing the plot height into divisions steps, with a major tick
    /// every GetTickInterval steps.
    /// </summary>
    private static void RenderRows(RenderContext3 context, ValueAxis axis, int offset, int divisions)
    {
        ChartModel2 chart = axis.GetChart();
        ChartAxis3 plotArea = chart.GetPlotArea();
        // Nothing is drawn when both tick kinds are None or the axis line is hidden.
        if (axis.GetMajorTickMark() == FillKind3.None && axis.GetMinorTickMark() == FillKind3.None)
        {
            return;
        }
        if (!axis.GetLineFormat().IsVisible())
        {
            return;
        }
        PointF[] outline = ChartLayout3.GetPieSliceOutline(chart);

        // Runs once for the base line and, if offset is positive, once more for the shifted line;
        // offset is then reset to 0, so there are at most two passes.
        while (true)
        {
            // Cross marks set both flags, so the tick is drawn on both sides of the line.
            bool majorInside = false;
            bool majorOutside = false;
            switch (axis.GetMajorTickMark())
            {
                case FillKind3.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case FillKind3.Inside:
                    majorInside = true;
                    break;
                case FillKind3.Outside:
                    majorOutside = true;
                    break;
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (axis.GetMinorTickMark())
            {
                case FillKind3.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case FillKind3.Inside:
                    minorInside = true;
                    break;
                case FillKind3.Outside:
                    minorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            // start is the end where values begin: the top when reversed, the bottom otherwise.
            if (axis.IsReversed())
            {
                start = new PointF(outline[0].X, outline[0].Y - plotArea.GetHeight());
                end = new PointF(outline[0].X, outline[0].Y);
            }
            else
            {
                start = new PointF(outline[0].X, outline[0].Y);
                end = new PointF(outline[0].X, outline[0].Y - plotArea.GetHeight());
            }

            // The step is signed; with height 200 and 4 divisions it is -50 px when not reversed
            // (moving upward) and +50 when reversed.
            float step = (end.Y - start.Y) / divisions;
            float x = start.X;
            float position = start.Y;
            float tickLength = GetMajorTickLength(axis.GetTextStyle().GetFont().Size);

            // Accepts positions between start and end in either direction, and positions that
            // round to either end, so float drift at the edges does not drop the end ticks.
            while ((start.Y <= position && position <= end.Y) || (start.Y >= position && position >= end.Y)
                || Math.Round(position) == Math.Round(start.Y) || Math.Round(position) == Math.Round(end.Y))
            {
                if (majorInside)
                {
                    PenFactory.DrawLine(context, x, position, x + tickLength, position, axis.GetLineFormat());
                }
                if (majorOutside)
                {
                    PenFactory.DrawLine(context, x - tickLength, position, x, position, axis.GetLineFormat());
                }

                // The minor tick sits half an interval behind the current major; behind the first
                // major it falls outside the range and is skipped.
                float minorPosition = position - axis.GetTickInterval() * step / 2f;
                if ((start.Y <= minorPosition && minorPosition <= end.Y) || (start.Y >= minorPosition && minorPosition >= end.Y)
                    || Math.Round(minorPosition) == Math.Round(start.Y) || Math.Round(minorPosition) == Math.Round(end.Y))
                {
                    if (minorInside)
                    {
                        PenFactory.DrawLine(context, x, minorPosition, x + tickLength, minorPosition, axis.GetLineFormat());
                    }
                    if (minorOutside)
                    {
                        PenFactory.DrawLine(context, x - tickLength, minorPosition, x, minorPosition, axis.GetLineFormat());
                    }
                }

                // Moves on by a whole interval of steps.
                position += axis.GetTickInterval() * step;
            }

            // The loop never draws the minor tick after the last major, so this tries half an
            // interval back from the overshot position. With signed values, e.g. -50 > -200 when
            // not reversed, the test passes.
            if (axis.GetTickInterval() * step > end.Y - start.Y)
            {
                float lastMinor = position - axis.GetTickInterval() * step / 2f;
                if ((start.Y <= lastMinor && lastMinor <= end.Y) || (start.Y >= lastMinor && lastMinor >= end.Y)
                    || Math.Round(lastMinor) == Math.Round(start.Y) || Math.Round(lastMinor) == Math.Round(end.Y))
                {
                    if (minorInside)
                    {
                        PenFactory.DrawLine(context, x, lastMinor, x + tickLength, lastMinor, axis.GetLineFormat());
                    }
                    if (minorOutside)
                    {
                        PenFactory.DrawLine(context, x - tickLength, lastMinor, x, lastMinor, axis.GetLineFormat());
                    }
                }
            }

            // A second pass only happens for a positive offset.
            if (offset <= 0)
            {
                return;
            }
            outline[0].X += offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Draws ticks spaced by date units: majors in one pass and minors in a second pass, each
    /// starting again from the axis start.
    /// </summary>
    private static void RasterizeLine(RenderContext3 context, int offset, ValueAxis axis)
    {
        ChartModel2 chart = axis.GetChart();
        ChartAxis3 plotArea = chart.GetPlotArea();
        if (axis.GetMajorTickMark() == FillKind3.None && axis.GetMinorTickMark() == FillKind3.None)
        {
            return;
        }
        if (!axis.GetLineFormat().IsVisible())
        {
            return;
        }
        PointF[] outline = ChartLayout3.GetPieSliceOutline(chart);

        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            switch (axis.GetMajorTickMark())
            {
                case FillKind3.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case FillKind3.Inside:
                    majorInside = true;
                    break;
                case FillKind3.Outside:
                    majorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            if (axis.IsReversed())
            {
                start = new PointF(outline[0].X, outline[0].Y - plotArea.GetHeight());
                end = new PointF(outline[0].X, outline[0].Y);
            }
            else
            {
                start = new PointF(outline[0].X, outline[0].Y);
                end = new PointF(outline[0].X, outline[0].Y - plotArea.GetHeight());
            }

            PairedIndex baseUnit = axis.GetBaseUnit();
            double range;
            // Axis type 0 with date categories counts date slots (difference plus one); any other
            // axis uses the plain numeric span.
            if (axis.GetAxisType() == 0 && axis.GetCategoryType() == LabelPosition.Date)
            {
                range = CalculateDateDifference(baseUnit, (int)axis.GetMaximum(), (int)axis.GetMinimum(), axis.GetChart().IsDate1904()) + 1;
            }
            else
            {
                range = axis.GetMaximum() - axis.GetMinimum();
            }

            // Signed pixels per unit, e.g. height 200 over range 100 gives -2 when not reversed.
            float unitLength = (float)((end.Y - start.Y) / range);
            float x = start.X;
            float position = start.Y;
            float majorLength = GetMajorTickLength(axis.GetTextStyle().GetFont().Size);

            while ((start.Y <= position && position <= end.Y) || (start.Y >= position && position >= end.Y)
                || Math.Round(position) == Math.Round(start.Y) || Math.Round(position) == Math.Round(end.Y))
            {
                if (majorInside)
                {
                    PenFactory.DrawLine(context, x, position, x + majorLength, position, axis.GetLineFormat());
                }
                if (majorOutside)
                {
                    PenFactory.DrawLine(context, x - majorLength, position, x, position, axis.GetLineFormat());
                }
                // The major step is the pixel length of the date difference between the minimum
                // and the minimum advanced by the major unit, e.g. 7 days at -2 px per day gives
                // -14. It is always measured from the minimum, so every step is the same length.
                position += unitLength * CalculateDateDifference(baseUnit, AddDateUnits(axis.GetBaseUnit(), axis.GetMajorTimeUnit(), (int)axis.GetMajorUnit(), (int)axis.GetMinimum(), axis.GetChart().IsDate1904()), (int)axis.GetMinimum(), axis.GetChart().IsDate1904());
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (axis.GetMinorTickMark())
            {
                case FillKind3.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case FillKind3.Inside:
                    minorInside = true;
                    break;
                case FillKind3.Outside:
                    minorOutside = true;
                    break;
            }

            // Minor ticks restart at the axis start and use their own, shorter tick length.
            x = start.X;
            position = start.Y;
            float minorLength = GetMinorTickLength(axis.GetTextStyle().GetFont().Size);

            while ((start.Y <= position && position <= end.Y) || (start.Y >= position && position >= end.Y)
                || Math.Round(position) == Math.Round(start.Y) || Math.Round(position) == Math.Round(end.Y))
            {
                if (minorInside)
                {
                    PenFactory.DrawLine(context, x, position, x + minorLength, position, axis.GetLineFormat());
                }
                if (minorOutside)
                {
                    PenFactory.DrawLine(context, x - minorLength, position, x, position, axis.GetLineFormat());
                }
                // The minor step is measured from the minimum with the minor unit and time unit,
                // in the same way as the major step.
                float minorStep = unitLength * CalculateDateDifference(baseUnit, AddDateUnits(axis.GetBaseUnit(), axis.GetMinorTimeUnit(), (int)axis.GetMinorUnit(), (int)axis.GetMinimum(), axis.GetChart().IsDate1904()), (int)axis.GetMinimum(), axis.GetChart().IsDate1904());
                // A zero step would never advance the position, so the pass stops after the tick
                // at the start.
                if (minorStep == 0)
                {
                    break;
                }
                position += minorStep;
            }

            // Like RenderRows, a positive offset repeats both tick passes once along the shifted
            // line.
            if (offset <= 0)
            {
                return;
            }
            outline[0].X += offset;
            offset = 0;
        }
    }

    #endregion
}
