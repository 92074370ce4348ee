/*
 * Draws a vertical axis for a chart layout. LayoutAxisLabels works out where the crossing axis
 * meets it, draws the axis lines, and places one right-aligned label per value in that value's
 * period band. It then hands the crossing offset to DrawBorderLines, which draws tick marks spaced
 * in the axis period units. DrawTickMarks is a variant that spaces ticks evenly by a division
 * count instead. Both tick methods turn RepeatMode (major) and RestartMode (minor) into
 * inside/outside flags, walk from the start Y to the end Y, and can repeat the whole pass once at
 * an origin shifted by a positive shift.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;


internal partial struct AutoFitLayout
{
    /// <summary>
    /// Draws the axis lines and lays out one label per axis value.
    /// </summary>
    private static void LayoutAxisLabels(RenderContext context, AnimationEffect6 axis)
    {
        PrintLayout layout = axis.Slide();
        BoxMetrics box = layout.GetPageOneHost();
        // origin[0] is the anchor for every line and label below. Its X is changed in place when
        // FillMode is NextToAxis, so labelX already includes that shift.
        PointF[] origin = LayoutHelper.kfy(layout);
        LayoutHelper.kga(layout);

        // crossOffset is the distance of Duration from one end of the StartOffset..MoveDistance
        // range. Looping measures it from StartOffset, otherwise from MoveDistance, matching the
        // reversed direction used for the labels.
        double crossOffset;
        if (layout.GetPageThreeView().IsLooping())
        {
            crossOffset = layout.GetPageThreeView().StartOffset() - layout.GetPageThreeView().Duration();
        }
        else
        {
            crossOffset = layout.GetPageThreeView().Duration() - layout.GetPageThreeView().MoveDistance();
        }
        // The fraction of the range is scaled by rca into whole pixels. For example, with
        // StartOffset 100, MoveDistance 0, Duration 25 and rca 400, a non-looping axis gives
        // 25/100*400 = 100 and a looping one gives 300. Equal ends would divide by zero, so they
        // yield 0.
        int crossX = layout.GetPageThreeView().StartOffset() == layout.GetPageThreeView().MoveDistance() ? 0 : (int)(crossOffset / (layout.GetPageThreeView().StartOffset() - layout.GetPageThreeView().MoveDistance()) * layout.GetPageOneHost().rca());

        // The line at the crossing point is drawn only when it differs from the line at the
        // origin, which would otherwise be drawn twice.
        if (crossX != 0)
        {
            axis.Timeline().wng(origin[0].X + crossX, origin[0].Y, origin[0].X + crossX, origin[0].Y - layout.GetPageOneHost().rbz());
        }
        if (layout.MarginValue() >= 0)
        {
            axis.Timeline().wng(origin[0].X, origin[0].Y, origin[0].X, origin[0].Y - layout.GetPageOneHost().rbz());
        }
        if (axis.FillMode() == QuadKind.NextToAxis)
        {
            origin[0].X += crossX;
        }

        ArrayList values = axis.pathPoints;
        float gap = axis.KeyFrames().GetAlphaLevel();
        float halfHeight = axis.scaleY / 2f;
        TextAlignment alignment = TextAlignment.Right;
        // The label box lies left of the axis: its right edge sits gap pixels from origin X and it
        // is scaleX wide. Right alignment keeps the text against the axis.
        float labelX = origin[0].X - axis.scaleX - gap;
        ShapeTextFormat format = axis.KeyFrames();
        ArrayList customLabels = axis.Slide().GetPageList().sre();
        bool useCustomLabels = false;
        // Custom labels need both the format flag and at least one entry. An empty list falls back
        // to the default formatting.
        if (format.__n4e07408562bedb8b60ce05c1() && customLabels.Count > 0)
        {
            useCustomLabels = true;
        }

        int maxValue = (int)axis.StartOffset();
        int minValue = (int)axis.MoveDistance();
        CropMode baseUnit = axis.Easing();
        // The +1 gives both end values a band. For example, if min and max are 4 periods apart
        // there are 5 bands, and an rbz of 500 makes each band 100 high.
        int periodCount = DiffInPeriodUnits(baseUnit, maxValue, minValue, axis.Slide().IsModifiedFlag()) + 1;
        float periodHeight = box.rbz() / periodCount;

        for (int index = 0; index < values.Count; index++)
        {
            int value = Convert.ToInt32(axis.pathPoints[index]);
            // Both the value and the minimum are truncated to int before the period difference is
            // taken.
            int periods = DiffInPeriodUnits(baseUnit, value, minValue, axis.Slide().IsModifiedFlag());
            float offset = periodHeight * periods;
            // The extra half band centres the label. A value 2 periods above the minimum with
            // bands 100 high lands 250 from the start.
            offset += periodHeight / 2f;

            float labelY;
            // A looping axis measures down from the top edge (origin Y minus rbz), so values grow
            // downward; otherwise they grow upward from the origin.
            if (axis.IsLooping())
            {
                labelY = (float)(origin[0].Y - layout.GetPageOneHost().rbz() + offset);
            }
            else
            {
                labelY = (float)(origin[0].Y - offset);
            }

            // A label is emitted only for every FrameCount-th value (index 0, FrameCount,
            // 2*FrameCount, ...). FillMode None suppresses all labels, although labelY is still
            // computed.
            if (axis.FillMode() == QuadKind.None || index % axis.FrameCount() != 0 || index >= axis.pathPoints.Count)
            {
                continue;
            }

            string text;
            Color color = format.ForeColor();
            if (useCustomLabels)
            {
                string numberFormat;
                // Custom entries are matched to values by position. Values past the end of the
                // list get an empty number format and no source link.
                if (index < customLabels.Count)
                {
                    numberFormat = ((LabelItem2)customLabels[index]).__nd4735e3a265e16eee03f5971();
                }
                else
                {
                    numberFormat = "";
                }
                bool sourceLinked;
                if (index < customLabels.Count)
                {
                    sourceLinked = ((LabelItem2)customLabels[index]).__n6b86b273ff34fce19d6b804e();
                }
                else
                {
                    sourceLinked = false;
                }
                text = TextBlockRenderer.FormatCellValue(axis.pathPoints[index], numberFormat, sourceLinked);
                color = TextBlockRenderer.ParseColorOrDefault(axis.pathPoints[index], numberFormat, color);
            }
            else
            {
                text = FormatCellValue(axis, axis.pathPoints[index]);
                // Without custom labels, the format's Caption is used as the number format when
                // choosing the text colour.
                color = TextBlockRenderer.ParseColorOrDefault(axis.pathPoints[index], format.Caption(), color);
            }

            // The box is centred vertically on labelY, and Rectangle.Round snaps it to whole
            // pixels before drawing.
            RectangleF bounds = new RectangleF(labelX, labelY - halfHeight, axis.scaleX, axis.scaleY);
            DrawRotatedText(context, Rectangle.Round(bounds), text, format.__nef2d127de37b942baad06145(), format.GetDefaultSpacing(), color, alignment, TextAlignment.Middle);
        }

        // crossX is passed as the shift, so the ticks are drawn again at the crossing line when it
        // lies at a positive offset.
        DrawBorderLines(context, crossX, axis);
    }

    /// <summary>
    /// Draws evenly spaced major and minor tick marks along the axis.
    /// </summary>
    private static void DrawTickMarks(RenderContext context, AnimationEffect6 axis, int shift, int divisions)
    {
        PrintLayout layout = axis.Slide();
        BoxMetrics box = layout.GetPageOneHost();
        // With neither major nor minor mode set there is nothing to draw. A false wnh also stops
        // before any geometry is computed.
        if (axis.RepeatMode() == Alignment6.None && axis.RestartMode() == Alignment6.None)
        {
            return;
        }
        if (!axis.Timeline().wnh())
        {
            return;
        }
        PointF[] origin = LayoutHelper.kfy(layout);

        // The loop body runs at most twice: once at origin, and once more at origin shifted by
        // shift. Zeroing shift after the move ends the second pass.
        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            switch (axis.RepeatMode())
            {
                case Alignment6.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case Alignment6.Inside:
                    majorInside = true;
                    break;
                case Alignment6.Outside:
                    majorOutside = true;
                    break;
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (axis.RestartMode())
            {
                case Alignment6.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case Alignment6.Inside:
                    minorInside = true;
                    break;
                case Alignment6.Outside:
                    minorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            // Looping swaps the ends so the walk runs from top to bottom instead of from the
            // origin upward.
            if (axis.IsLooping())
            {
                start = new PointF(origin[0].X, origin[0].Y - box.rbz());
                end = new PointF(origin[0].X, origin[0].Y);
            }
            else
            {
                start = new PointF(origin[0].X, origin[0].Y);
                end = new PointF(origin[0].X, origin[0].Y - box.rbz());
            }

            // interval is negative when walking upward. For example, an rbz of 200 with 4
            // divisions gives -50, so with LoopLimit 1 the majors fall at Y, Y-50, ... Y-200.
            float interval = (end.Y - start.Y) / divisions;
            float tickX = start.X;
            float position = start.Y;
            float tickLength = ScaleByZeroPointFour(axis.KeyFrames().GetDefaultSpacing().Size);

            // The range test accepts either direction of travel, and the rounded endpoint checks
            // keep the last tick when float drift pushes the position just past the end.
            while ((start.Y <= position && position <= end.Y)
                || (start.Y >= position && position >= end.Y)
                || Math.Round(position) == Math.Round(start.Y)
                || Math.Round(position) == Math.Round(end.Y))
            {
                if (majorInside)
                {
                    // Inside ticks extend to the right of the axis and outside ticks to the left.
                    axis.Timeline().wng(tickX, position, tickX + tickLength, position);
                }
                if (majorOutside)
                {
                    axis.Timeline().wng(tickX - tickLength, position, tickX, position);
                }

                // A minor tick sits half a major step back from each major. The first one, half a
                // step before the start, fails the range test and is skipped.
                float minorPosition = position - axis.LoopLimit() * interval / 2f;
                if ((start.Y <= minorPosition && minorPosition <= end.Y)
                    || (start.Y >= minorPosition && minorPosition >= end.Y)
                    || Math.Round(minorPosition) == Math.Round(start.Y)
                    || Math.Round(minorPosition) == Math.Round(end.Y))
                {
                    if (minorInside)
                    {
                        axis.Timeline().wng(tickX, minorPosition, tickX + tickLength, minorPosition);
                    }
                    if (minorOutside)
                    {
                        axis.Timeline().wng(tickX - tickLength, minorPosition, tickX, minorPosition);
                    }
                }

                position += axis.LoopLimit() * interval;
            }

            // This checks whether one major step exceeds end.Y minus start.Y. If so, one more
            // minor is tried half a step back from the position that ended the loop.
            if (axis.LoopLimit() * interval > end.Y - start.Y)
            {
                float lastMinor = position - axis.LoopLimit() * interval / 2f;
                if ((start.Y <= lastMinor && lastMinor <= end.Y)
                    || (start.Y >= lastMinor && lastMinor >= end.Y)
                    || Math.Round(lastMinor) == Math.Round(start.Y)
                    || Math.Round(lastMinor) == Math.Round(end.Y))
                {
                    if (minorInside)
                    {
                        axis.Timeline().wng(tickX, lastMinor, tickX + tickLength, lastMinor);
                    }
                    if (minorOutside)
                    {
                        axis.Timeline().wng(tickX - tickLength, lastMinor, tickX, lastMinor);
                    }
                }
            }

            // A shift of zero or less means no second pass.
            if (shift <= 0)
            {
                return;
            }
            origin[0].X += shift;
            shift = 0;
        }
    }

    /// <summary>
    /// Draws major and minor tick marks spaced by the axis period units.
    /// </summary>
    private static void DrawBorderLines(RenderContext context, int shift, AnimationEffect6 axis)
    {
        PrintLayout layout = axis.Slide();
        BoxMetrics box = layout.GetPageOneHost();
        if (axis.RepeatMode() == Alignment6.None && axis.RestartMode() == Alignment6.None)
        {
            return;
        }
        if (!axis.Timeline().wnh())
        {
            return;
        }
        PointF[] origin = LayoutHelper.kfy(layout);

        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            switch (axis.RepeatMode())
            {
                case Alignment6.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case Alignment6.Inside:
                    majorInside = true;
                    break;
                case Alignment6.Outside:
                    majorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            if (axis.IsLooping())
            {
                start = new PointF(origin[0].X, origin[0].Y - box.rbz());
                end = new PointF(origin[0].X, origin[0].Y);
            }
            else
            {
                start = new PointF(origin[0].X, origin[0].Y);
                end = new PointF(origin[0].X, origin[0].Y - box.rbz());
            }

            CropMode baseUnit = axis.Easing();
            double span;
            // Date axes of Kind 0 measure the span in base-unit periods plus one, as the labels
            // do. Other axes use the raw numeric range.
            if ((int)axis.Kind() == 0 && axis.__n4e07408562bedb8b60ce05c1() == AxisKind.Date)
            {
                span = DiffInPeriodUnits(baseUnit, (int)axis.StartOffset(), (int)axis.MoveDistance(), axis.Slide().IsModifiedFlag()) + 1;
            }
            else
            {
                span = axis.StartOffset() - axis.MoveDistance();
            }

            // unitLength is pixels per axis unit and is negative when walking upward. For example,
            // a span of 10 over -200 pixels gives -20.
            float unitLength = (float)((end.Y - start.Y) / span);
            float tickX = start.X;
            float position = start.Y;
            float majorLength = ScaleByZeroPointFour(axis.KeyFrames().GetDefaultSpacing().Size);

            while ((start.Y <= position && position <= end.Y)
                || (start.Y >= position && position >= end.Y)
                || Math.Round(position) == Math.Round(start.Y)
                || Math.Round(position) == Math.Round(end.Y))
            {
                if (majorInside)
                {
                    axis.Timeline().wng(tickX, position, tickX + majorLength, position);
                }
                if (majorOutside)
                {
                    axis.Timeline().wng(tickX - majorLength, position, tickX, position);
                }
                // The major step is unitLength times the number of base-unit periods between
                // MoveDistance and AddPeriods applied with FadeEase and RepeatCount. Its arguments
                // do not change inside the loop, so the step is the same every time.
                position += unitLength * DiffInPeriodUnits(baseUnit, AddPeriods(axis.Easing(), axis.FadeEase(), (int)axis.RepeatCount(), (int)axis.MoveDistance(), axis.Slide().IsModifiedFlag()), (int)axis.MoveDistance(), axis.Slide().IsModifiedFlag());
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (axis.RestartMode())
            {
                case Alignment6.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case Alignment6.Inside:
                    minorInside = true;
                    break;
                case Alignment6.Outside:
                    minorOutside = true;
                    break;
            }

            // The minor pass restarts from the same start point, independent of where the major
            // pass stopped.
            tickX = start.X;
            position = start.Y;
            // Minor ticks use 0.28 of the font size, shorter than the 0.4 used for majors.
            float minorLength = ScaleByZeroPointTwoEight(axis.KeyFrames().GetDefaultSpacing().Size);

            while ((start.Y <= position && position <= end.Y)
                || (start.Y >= position && position >= end.Y)
                || Math.Round(position) == Math.Round(start.Y)
                || Math.Round(position) == Math.Round(end.Y))
            {
                if (minorInside)
                {
                    axis.Timeline().wng(tickX, position, tickX + minorLength, position);
                }
                if (minorOutside)
                {
                    axis.Timeline().wng(tickX - minorLength, position, tickX, position);
                }
                // The minor step is built the same way from MoveEase and EndOffset.
                float minorStep = unitLength * DiffInPeriodUnits(baseUnit, AddPeriods(axis.Easing(), axis.MoveEase(), (int)axis.EndOffset(), (int)axis.MoveDistance(), axis.Slide().IsModifiedFlag()), (int)axis.MoveDistance(), axis.Slide().IsModifiedFlag());
                // A zero step would never advance the position, so the minor pass ends after
                // drawing the tick at the start.
                if (minorStep == 0)
                {
                    break;
                }
                position += minorStep;
            }

            // As in DrawTickMarks, a positive shift repeats both tick passes once at the shifted
            // origin.
            if (shift <= 0)
            {
                return;
            }
            origin[0].X += shift;
            shift = 0;
        }
    }
}
