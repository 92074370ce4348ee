/*
 * Draws chart axes: a horizontal value axis and a vertical category axis. RenderParagraphs draws
 * the value axis line, one label per evenly stepped value, and then calls DrawParagraphLines for
 * the major and minor tick marks. LayoutLevels sends date axes to LayoutAxisLabels. For other axes
 * it draws the crossing and base lines, labels every FrameCount-th category, draws the tick marks,
 * and then passes any multi-level labels to Layout. All methods place items using the two points
 * from LayoutHelper.GetAxisPoints, and IsLooping reverses the direction along the axis.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AutoFitLayout
{
    // Horizontal value axis: labels under the axis, then the tick marks.
    internal static void RenderParagraphs(RenderContext context, AnimationEffect6 axis)
    {
        // Returns before anything is drawn when the GetZoomControl object reports it is deleted,
        // so neither the line, the labels nor the ticks appear.
        if (axis.Slide().GetZoomControl().IsDeleted())
        {
            return;
        }

        PrintLayout layout = axis.Slide();
        SymbolSet symbols = layout.GetColorScheme();
        layout.GetPageOneHost();
        PointF[] points = LayoutHelper.GetAxisPoints(layout);
        axis.Timeline().DrawLine(points[0], points[1]);
        ShapeTextFormat textFormat = axis.KeyFrames();
        ChartSeries2 series = layout.GetPageList().GetSeries(0);
        AnimationSequence2 firstPoint = series.Points().Get(0);
        // The first point of series 0 supplies the format string and flag. They fall back to an
        // empty string and false when that series has no point, and source formatting is only used
        // when a point exists.
        string sourceFormat = firstPoint != null ? firstPoint.Title() : "";
        bool sourceFlag = firstPoint != null && firstPoint.IsVisible();
        bool useSourceFormat = false;
        if (textFormat.IsLinkedToSource() && firstPoint != null)
        {
            useSourceFormat = true;
        }

        // Labels start below the axis line by ScaleByZeroPointFour of the font size, the same
        // length RenderParagraphs' tick pass uses for major ticks.
        float labelTop = points[0].Y + ScaleByZeroPointFour(axis.KeyFrames().GetDefaultSpacing().Size);
        ArrayList values = axis.pathPoints;
        // When IsRunning, pathPoints are compared in ComputeLog space, so the bounds and the step
        // are converted into that space too. ComputePow turns each value back for its label.
        double maximum = axis.IsRunning() ? axis.ComputeLog(axis.StartOffset()) : axis.StartOffset();
        double minimum = axis.IsRunning() ? axis.ComputeLog(axis.MoveDistance()) : axis.MoveDistance();
        double step = axis.IsRunning() ? axis.ComputeLog(axis.RepeatCount()) : axis.RepeatCount();

        for (int index = 0; index < axis.pathPoints.Count; index++)
        {
            double rawValue = (double)axis.pathPoints[index];
            double value = axis.IsRunning() ? axis.ComputePow(rawValue) : rawValue;

            bool onStep;
            // Indexes 0 and 1 are compared with the next value and later indexes with the previous
            // one. A value is labelled only when its rounded gap equals the step exactly. Example:
            // values 0, 20, 40, 50 with step 20 label 0, 20 and 40 but skip 50. A single value is
            // always labelled.
            if (index - 1 <= 0)
            {
                onStep = index + 1 >= values.Count
                    || Math.Abs(ShapeLayoutHelper.RoundDifference(rawValue, (double)values[index + 1])) == step;
            }
            else
            {
                onStep = Math.Abs(ShapeLayoutHelper.RoundDifference(rawValue, (double)values[index - 1])) == step;
            }
            if (!onStep)
            {
                continue;
            }

            // Maps the value's fraction of the range onto the plot width. Example: range 0..100,
            // raw value 25 and width 400 give 100 pixels from the starting end.
            float position = (float)((rawValue - minimum) / (maximum - minimum) * layout.GetPageOneHost().Width());
            // A looping axis measures from the right end points[1], which reverses the value
            // order.
            if (axis.IsLooping())
            {
                position = points[1].X - position;
            }
            else
            {
                position = points[0].X + position;
            }

            // With FillMode None no labels are drawn, but the loop still finishes and the tick
            // marks are drawn afterwards.
            if (axis.FillMode() == QuadKind.None)
            {
                continue;
            }

            if (LabelFormatter.IsPercentage(symbols))
            {
                value /= 100d;
                // sourceFormat is declared outside the loop, so once cleared it stays empty for
                // every later label.
                sourceFormat = "";
            }

            if (!axis.IsRunning())
            {
                // Non-log values are scaled by ten to the truncated Exponent. Example: with
                // exponent 3, a value of 5 is shown as 5000.
                value = value * Math.Pow(10d, (int)axis.MotionPath().Exponent());
            }
            Color color = textFormat.ForeColor();
            string text;
            // ParseColorOrDefault may replace the foreground colour for this value based on the
            // format string. Otherwise ForeColor is kept.
            if (useSourceFormat)
            {
                text = TextBlockRenderer.FormatCellValue((object)value, sourceFormat, sourceFlag);
                color = TextBlockRenderer.ParseColorOrDefault((object)value, sourceFormat, color);
            }
            else
            {
                text = FormatCellValue(axis, (object)value);
                color = TextBlockRenderer.ParseColorOrDefault((object)value, textFormat.Caption(), color);
            }

            // The box is centred on the tick position with width scaleX and its top at labelTop.
            RectangleF labelBounds = new RectangleF(position - axis.scaleX / 2f, labelTop, axis.scaleX, axis.scaleY);
            DrawRotatedText(context, Rectangle.Round(labelBounds), text, textFormat.Rotation(), textFormat.GetDefaultSpacing(), color, TextAlignment.Center, TextAlignment.Top);
        }

        DrawParagraphLines(context, axis);
    }

    // Major and minor tick marks along a horizontal axis.
    private static void DrawParagraphLines(RenderContext context, AnimationEffect6 axis)
    {
        PrintLayout layout = axis.Slide();
        layout.GetPageOneHost();
        // No ticks are drawn when neither the major mode nor the minor mode asks for any.
        if (axis.RepeatMode() == Alignment6.None && axis.RestartMode() == Alignment6.None)
        {
            return;
        }
        if (!axis.Timeline().HasLine())
        {
            return;
        }

        PointF[] points = LayoutHelper.GetAxisPoints(layout);
        bool inside = false;
        bool outside = false;
        // Cross draws on both sides of the baseline, In draws above it and Out draws below it. Any
        // other mode leaves both flags false, so the walk below draws nothing.
        switch (axis.RepeatMode())
        {
            case Alignment6.Cross:
                inside = true;
                outside = true;
                break;
            case Alignment6.In:
                inside = true;
                break;
            case Alignment6.Out:
                outside = true;
                break;
        }

        PointF start;
        PointF end;
        // Looping walks from points[1] toward points[0], which makes unitWidth negative.
        // IsWithinAxis accepts either direction.
        if (axis.IsLooping())
        {
            start = points[1];
            end = points[0];
        }
        else
        {
            start = points[0];
            end = points[1];
        }

        // Pixels per value unit. Example: a 400-pixel span over 0..100 gives 4, so a RepeatCount
        // of 20 puts major ticks every 80 pixels: six ticks, at 0, 80, 160, 240, 320 and 400.
        float unitWidth = (float)((end.X - start.X) / (axis.StartOffset() - axis.MoveDistance()));
        float position = start.X;
        float baseline = start.Y;
        float majorLength = ScaleByZeroPointFour(axis.KeyFrames().GetDefaultSpacing().Size);
        while (IsWithinAxis(position, start.X, end.X))
        {
            if (inside)
            {
                axis.Timeline().DrawLine(position, baseline - majorLength, position, baseline);
            }
            if (outside)
            {
                axis.Timeline().DrawLine(position, baseline, position, baseline + majorLength);
            }
            position += unitWidth * (float)axis.RepeatCount();
        }

        inside = false;
        outside = false;
        // Minor ticks use RestartMode with the same side mapping, a shorter length and EndOffset
        // as the step.
        switch (axis.RestartMode())
        {
            case Alignment6.Cross:
                inside = true;
                outside = true;
                break;
            case Alignment6.In:
                inside = true;
                break;
            case Alignment6.Out:
                outside = true;
                break;
        }

        position = start.X;
        baseline = start.Y;
        float minorLength = ScaleByZeroPointTwoEight(axis.KeyFrames().GetDefaultSpacing().Size);
        while (IsWithinAxis(position, start.X, end.X))
        {
            if (inside)
            {
                axis.Timeline().DrawLine(position, baseline - minorLength, position, baseline);
            }
            if (outside)
            {
                axis.Timeline().DrawLine(position, baseline, position, baseline + minorLength);
            }
            position += unitWidth * (float)axis.EndOffset();
        }
    }

    private static bool IsWithinAxis(float position, float start, float end)
    {
        // Accepts positions between the ends in either order. It also accepts positions whose
        // rounded value equals either end, so float drift such as 400.0001 still draws the final
        // tick.
        return (start <= position && position <= end)
            || (start >= position && position >= end)
            || Math.Round((double)position) == Math.Round((double)start)
            || Math.Round((double)position) == Math.Round((double)end);
    }

    // Vertical category axis: crossing line, labels per category and multi-level labels.
    internal static void LayoutLevels(RenderContext context, AnimationEffect6 axis, int categoryCount, Rectangle bounds)
    {
        if (axis.Slide().GetZoomControl().IsDeleted())
        {
            return;
        }
        // Date axes are laid out entirely by LayoutAxisLabels, and nothing below runs for them.
        if (axis.GetAxisKind() == AxisKind.Date)
        {
            LayoutAxisLabels(context, axis);
            return;
        }

        PrintLayout layout = axis.Slide();
        layout.GetPageOneHost();
        PointF[] points = LayoutHelper.GetAxisPoints(layout);
        // The axis is prepared before GetPageThreeView values are read for the crossing position.
        LayoutHelper.PrepareAxis(layout);

        double crossDistance;
        // Distance of the crossing value Duration from the minimum, or from the maximum when that
        // view loops.
        if (layout.GetPageThreeView().IsLooping())
        {
            crossDistance = layout.GetPageThreeView().StartOffset() - layout.GetPageThreeView().Duration();
        }
        else
        {
            crossDistance = layout.GetPageThreeView().Duration() - layout.GetPageThreeView().MoveDistance();
        }
        // The crossing position in whole pixels. It is 0 when the range is empty, which avoids
        // dividing by zero. Example: range 0..100, Duration 25 and width 400 give 100.
        int crossOffset = layout.GetPageThreeView().StartOffset() == layout.GetPageThreeView().MoveDistance() ? 0 : (int)(crossDistance / (layout.GetPageThreeView().StartOffset() - layout.GetPageThreeView().MoveDistance()) * layout.GetPageOneHost().Width());

        if (crossOffset != 0)
        {
            axis.Timeline().DrawLine(points[0].X + crossOffset, points[0].Y, points[0].X + crossOffset, points[0].Y - layout.GetPageOneHost().Height());
        }
        if (layout.MarginValue() >= 0)
        {
            axis.Timeline().DrawLine(points[0].X, points[0].Y, points[0].X, points[0].Y - layout.GetPageOneHost().Height());
        }
        // With NextTo the labels follow the crossing line. Changing points[0] here also shifts
        // labelLeft, levelLeft and axisX later in this method.
        if (axis.FillMode() == QuadKind.NextTo)
        {
            points[0].X += crossOffset;
        }

        // When labels are shown, both tick lengths are added to the offset so the labels clear the
        // major and minor ticks.
        float labelOffset = axis.KeyFrames().GetAlphaLevel();
        if (axis.FillMode() != QuadKind.None)
        {
            float fontSize = axis.KeyFrames().GetDefaultSpacing().Size;
            labelOffset += ScaleByZeroPointFour(fontSize) + ScaleByZeroPointTwoEight(fontSize);
        }

        TextAlignment alignment = TextAlignment.Right;
        float labelLeft = points[0].X - axis.skewX - labelOffset;
        float slotHeight = layout.GetPageOneHost().Height() / categoryCount;
        ShapeTextFormat textFormat = axis.KeyFrames();
        ArrayList labelItems = axis.Slide().GetPageList().GetLabelItems();
        bool useItemFormat = false;
        if (textFormat.IsLinkedToSource() && labelItems.Count > 0)
        {
            useItemFormat = true;
        }

        for (int index = 0; index < categoryCount; index++)
        {
            // Slot centre. Example: a height of 300 with 3 categories gives centres at 50, 150 and
            // 250.
            double center = index * slotHeight;
            center += slotHeight / 2f;
            float labelTop;
            // A looping axis counts down from the top of the plot, otherwise up from points[0].Y.
            // Half of axis.rotation is subtracted to centre the label box on the slot.
            if (axis.IsLooping())
            {
                labelTop = (float)(points[0].Y - layout.GetPageOneHost().Height() + center) - axis.rotation / 2f;
            }
            else
            {
                labelTop = (float)(points[0].Y - center) - axis.rotation / 2f;
            }

            // Only every FrameCount-th category is labelled (FrameCount 3 labels 0, 3, 6 and so
            // on), and only while pathPoints has a value for that index.
            if (axis.FillMode() == QuadKind.None
                || index % axis.FrameCount() != 0
                || index >= axis.pathPoints.Count)
            {
                continue;
            }

            Color color = textFormat.ForeColor();
            string text;
            if (useItemFormat)
            {
                // Categories beyond labelItems fall back to an empty format and a false flag.
                string itemFormat = index < labelItems.Count ? ((LabelItem2)labelItems[index]).FormatCode() : "";
                bool itemFlag = index < labelItems.Count ? ((LabelItem2)labelItems[index]).IsSourceLinked() : false;
                text = TextBlockRenderer.FormatCellValue(axis.pathPoints[index], itemFormat, itemFlag);
                color = TextBlockRenderer.ParseColorOrDefault(axis.pathPoints[index], itemFormat, color);
            }
            else
            {
                text = FormatCellValue(axis, axis.pathPoints[index]);
                color = TextBlockRenderer.ParseColorOrDefault(axis.pathPoints[index], textFormat.Caption(), color);
            }

            // The right-aligned box ends at points[0].X minus labelOffset, which keeps it clear of
            // the ticks.
            RectangleF labelBounds = new RectangleF(labelLeft, labelTop, axis.skewX, axis.rotation);
            DrawRotatedText(context, Rectangle.Round(labelBounds), text, textFormat.Rotation(), textFormat.GetDefaultSpacing(), color, alignment, TextAlignment.Center);
        }

        // Ticks are drawn after the category labels and before the multi-level labels, using the
        // same crossOffset.
        DrawTickMarks(context, axis, crossOffset, categoryCount);
        ArrayList[] levels = layout.GetPageList().GetLabelLevels();
        // Multi-level labels need at least one level and one label item, and labels must not be
        // hidden.
        if (levels == null || levels.Length <= 0 || labelItems.Count <= 0 || axis.FillMode() == QuadKind.None)
        {
            return;
        }

        IList firstLevel = levels[0];
        LabelItem2 firstItem = (LabelItem2)firstLevel[0];
        string sampleText = TextBlockRenderer.FormatCellValue(firstItem.Value(), firstItem.FormatCode(), firstItem.IsSourceLinked());
        TextMeasurer3.MeasureText(axis.Slide().GetRenderer(), sampleText, 0, textFormat.GetDefaultSpacing(), new SizeF((float)bounds.Width, (float)bounds.Height), TextAlignment.Center, TextAlignment.Center);

        float levelTop;
        // Levels start at the top of the plot when looping and at the axis base otherwise,
        // matching the direction of the category labels.
        if (axis.IsLooping())
        {
            levelTop = points[0].Y - layout.GetPageOneHost().Height();
        }
        else
        {
            levelTop = points[0].Y;
        }

        // Moves further left by one labelOffset per level plus one, then by the label width.
        // Example: 2 levels, an offset of 10 and skewX of 50 give points[0].X − 80.
        float levelLeft = points[0].X - labelOffset * (levels.Length + 1) - axis.skewX;
        float axisX = points[0].X;
        bool drawLevels = true;
        Layout(context, levels, drawLevels, axis, textFormat, (double)slotHeight, bounds, labelOffset, axisX, levelLeft, levelTop);
    }
}
