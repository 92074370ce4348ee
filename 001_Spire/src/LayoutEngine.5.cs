internal partial struct LayoutEngine
{
    /// <summary>
    /// Draws the minor tick marks of one axis. Each tick is a short segment from (current,
    /// position) toward smaller or larger second coordinates. It returns at once when the axis has
    /// no minor tick mark. Which side gets ticks depends on the tick-mark kind, the vertical flag
    /// and CrossesAtMax on the axis that ResolveStyle returns.
    /// </summary>
    private static void DrawNode(RenderContext context, AxisRange axis, bool vertical, float position, float start, float end, System.Drawing.Rectangle bounds)
    {
        if (axis.GetMinorTickMark() == Alignment6.None)
        {
            return;
        }
        AxisRange crossAxis = ResolveStyle(axis);
        bool drawBefore = false;
        bool drawAfter = false;
        Alignment6 tickMark = axis.GetMinorTickMark();
        // Cross draws both sides. Outside starts on the before side, vertical flips it to after,
        // and CrossesAtMax flips it once more for either orientation. For example, Outside with
        // vertical and CrossesAtMax ends with before only. Inside is the mirror image. Any other
        // kind leaves both flags false, so the loop strokes nothing.
        switch (tickMark)
        {
            case Alignment6.Cross:
                drawBefore = true;
                drawAfter = true;
                break;
            case Alignment6.Outside:
                drawBefore = true;
                if (vertical)
                {
                    drawBefore = false;
                    drawAfter = true;
                }
                if (crossAxis.CrossesAtMax)
                {
                    if (vertical)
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
            case Alignment6.Inside:
                drawAfter = true;
                if (vertical)
                {
                    drawAfter = false;
                    drawBefore = true;
                }
                if (crossAxis.CrossesAtMax)
                {
                    if (vertical)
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
        // Converts the minor unit from axis values to pixels. For example, minimum 0, maximum 100,
        // minor unit 10, start 50 and end 250 give a step of 0.1 × 200 = 20, so ticks fall at 50,
        // 70 … 250.
        float step = (float)(axis.GetMinorUnit() / (axis.GetMaximum() - axis.GetMinimum()) * (end - start));
        float current;
        // A reversed axis walks from end back toward start with a negated step. The loop condition
        // checks both limits, so the same test ends either direction.
        if (axis.IsReversed())
        {
            current = end;
            step = -step;
        }
        else
        {
            current = start;
        }
        // Tick length is derived from the size of the axis label font, so ticks grow with the
        // label text.
        float tickLength = ScaleTo28Percent(axis.GetTextFormat().GetDefaultSpacing().Size);
        // The loop body runs at least once, so one tick is drawn even when the step leaves the
        // range at once. A zero step, from a zero minor unit, stops after that one tick.
        do
        {
            if (drawBefore)
            {
                StrokeDrawing.DrawSegment(context, current, position, current, position - tickLength, axis.GetLineFormat());
            }
            if (drawAfter)
            {
                StrokeDrawing.DrawSegment(context, current, position, current, position + tickLength, axis.GetLineFormat());
            }
            current += step;
        }
        while (step != 0f && start <= current && current <= end);
    }

    /// <summary>
    /// Draws a category axis that runs along the height of bounds. It strokes the axis line at the
    /// x coordinate position, places one label per category and calls DrawTextRun and LayoutBlock
    /// at tick boundaries. It finishes with multi-level group labels through DrawColumns. Date axes
    /// go to LayoutRows instead, and nothing is drawn when CheckRectangleSize reports bounds as
    /// unusable.
    /// </summary>
    internal static void DrawRows(RenderContext context, AxisRange axis, bool vertical, float position, System.Drawing.Rectangle bounds, int count)
    {
        if (GeometryHelper.CheckRectangleSize(bounds))
        {
            return;
        }
        if (axis.GetAxisKind() == AxisKind.Date)
        {
            LayoutRows(context, axis, vertical, position, bounds);
            return;
        }
        StrokeDrawing.DrawSegment(context, position, bounds.Y, position, bounds.Bottom, axis.GetLineFormat());
        ChartModel2 chartData = axis.GetChartData();
        float labelLeft = 0f;
        float textLeft = 0f;
        float fontSize = axis.GetTextFormat().GetDefaultSpacing().Size;
        // Gap between the axis line and the labels, built from two scaled parts of the font size
        // plus the text format's alpha level.
        float offset = ScaleTo40Percent(fontSize) + ScaleTo28Percent(fontSize) + axis.GetTextFormat().GetAlphaLevel();
        float halfHeight = axis.LabelHeight / 2f;
        TextAlignment horizontalAlignment = TextAlignment.Right;
        float labelExtent = 0f;
        // The label extent is LabelHeight at rotation 0 and LabelWidth at ±90. Any other angle
        // gives 0, which keeps right alignment. Labels taller than 1.5 font heights are centered;
        // with a font height of 12, a label extent of 20 passes the threshold of 18.
        if (axis.GetTextFormat().GetRotation() == 0)
        {
            labelExtent = axis.LabelHeight;
        }
        else if (System.Math.Abs(axis.GetTextFormat().GetRotation()) == 90)
        {
            labelExtent = axis.LabelWidth;
        }
        if (labelExtent > axis.GetTextFormat().GetDefaultSpacing().Height * 1.5f)
        {
            horizontalAlignment = TextAlignment.Center;
        }
        // Position 1 puts labels left of bounds, ending offset pixels before it. Position 2 puts
        // them right of bounds, left aligned. Position 3 places them beside the line at position,
        // on its right when vertical. Position 0 leaves both coordinates at 0, but labels are
        // skipped for it below.
        if (axis.Position == 1)
        {
            labelLeft = bounds.X - axis.LabelAreaWidth - offset;
            textLeft = bounds.X - offset;
        }
        else if (axis.Position == 2)
        {
            labelLeft = bounds.Right + offset;
            textLeft = bounds.Right + offset;
            horizontalAlignment = TextAlignment.Left;
        }
        else if (axis.Position == 3)
        {
            if (vertical)
            {
                labelLeft = position + offset;
                textLeft = position + offset;
                horizontalAlignment = TextAlignment.Left;
            }
            else
            {
                labelLeft = position - offset - axis.LabelAreaWidth;
                textLeft = position - offset;
            }
        }
        // With labels between categories, or with bar series, each category owns a full row.
        // Otherwise categories sit on boundaries, so count points need count − 1 gaps. That is
        // clamped to 1 so a single category still divides the height. For example, a height of 300
        // and 4 categories give rows of 75 in the first case and 100 in the second.
        int divisions;
        if (axis.IsBetweenCategories() || chartData.HasBarSeries())
        {
            divisions = count;
        }
        else
        {
            divisions = count - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        double rowHeight = (double)bounds.Height / (double)divisions;
        TextFormat textFormat = axis.GetTextFormat();
        System.Collections.ArrayList entries;
        System.Collections.ArrayList[] levels;
        if (axis.GetAxisType() == 0)
        {
            entries = chartData.GetCategoryData().GetPrimaryLabels();
            levels = chartData.GetCategoryData().GetPrimaryLevels();
        }
        else
        {
            entries = chartData.GetCategoryData().GetSecondaryLabels();
            levels = chartData.GetCategoryData().GetSecondaryLevels();
        }
        // Label text comes from the category entries only when the format is linked to the source
        // and there is at least one entry.
        bool useEntryText = false;
        if (textFormat.IsSourceLinked() && entries.Count > 0)
        {
            useEntryText = true;
        }
        for (int index = 0; index < count; index++)
        {
            // rowEnd is the far edge of the row, pushed half a row further when categories own
            // rows. The label coordinate then becomes the row centre. For example, with Y = 0,
            // height 300, rowHeight 75 and index 0, rowEnd is 112.5 and labelY is 300 − 112.5 + 75
            // = 262.5, the middle of 225–300. tickY is 225, the row's upper boundary.
            double rowEnd = (index + 1) * rowHeight;
            if (axis.IsBetweenCategories() || axis.GetChartData().HasBarSeries())
            {
                rowEnd += rowHeight / 2d;
            }
            float tickY;
            float labelY;
            float textY;
            if (axis.IsReversed())
            {
                tickY = (float)(bounds.Y + (index + 1) * rowHeight);
                labelY = (float)(bounds.Y + rowEnd - rowHeight);
                textY = (float)(bounds.Y + rowEnd - rowHeight);
            }
            else
            {
                tickY = (float)(bounds.Y + bounds.Height - (index + 1) * rowHeight);
                labelY = (float)(bounds.Y + bounds.Height - rowEnd + rowHeight);
                textY = (float)(bounds.Y + bounds.Height - rowEnd + rowHeight);
            }
            // A label is drawn only when the axis has a position, the index is a multiple of the
            // label interval and a label value exists for it.
            if (axis.Position != 0 && index % axis.GetLabelInterval() == 0 && index < axis.LabelValues.Count)
            {
                string text;
                System.Drawing.Color color = textFormat.ForeColor();
                if (useEntryText)
                {
                    // Indexes beyond the entry list fall back to empty text and no format, so
                    // LabelValues may be longer than the entries.
                    string entryText = index < entries.Count ? ((LabelEntry)entries[index]).GetText() : "";
                    bool entryFlag = index < entries.Count ? ((LabelEntry)entries[index]).HasFormat() : false;
                    text = TextLayoutHelper.FormatValue(axis.LabelValues[index], entryText, entryFlag);
                    color = TextLayoutHelper.ParseColorOrDefault(axis.LabelValues[index], entryText, color);
                }
                else
                {
                    text = FormatCellValue(axis, axis.LabelValues[index]);
                    color = TextLayoutHelper.ParseColorOrDefault(axis.LabelValues[index], textFormat.Caption(), color);
                }
                // The box is centered vertically on labelY by subtracting half of LabelHeight.
                // Only rotations 0 and 90 use the boxed path with the chosen horizontal alignment.
                // Both −90 and any other angle go to the point-based call with the axis overflow
                // setting.
                System.Drawing.RectangleF labelRectangle = new System.Drawing.RectangleF(labelLeft, labelY - halfHeight, axis.LabelAreaWidth, axis.LabelAreaHeight);
                if (textFormat.GetRotation() == 0 || textFormat.GetRotation() == 90)
                {
                    DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRectangle), text, textFormat.GetRotation(), textFormat.GetDefaultSpacing(), color, horizontalAlignment, TextAlignment.Center);
                }
                else
                {
                    DrawEllipsizedText(context, text, new System.Drawing.PointF(textLeft, textY), new System.Drawing.SizeF(axis.LabelWidth, axis.LabelHeight), textFormat.GetRotation(), textFormat.GetDefaultSpacing(), color, axis.GetTextOverflow());
                }
            }
            // Tick positions are the far boundary of each row, so the starting edge (the bottom,
            // or the top when reversed) is only reached here, on the first pass.
            if (index == 0)
            {
                float firstY;
                if (axis.IsReversed())
                {
                    firstY = bounds.Y;
                }
                else
                {
                    firstY = bounds.Bottom;
                }
                if (firstY >= bounds.Y && firstY <= bounds.Y + bounds.Height)
                {
                    DrawTextRun(context, axis, vertical, position, firstY);
                }
                float firstMiddle = firstY;
                if (axis.IsReversed())
                {
                    // The middle point is half a tick interval away from the boundary; the range
                    // checks drop any point that falls outside bounds.
                    firstMiddle -= (float)(rowHeight * axis.GetTickInterval() / 2d);
                }
                else
                {
                    firstMiddle += (float)(rowHeight * axis.GetTickInterval() / 2d);
                }
                if (firstMiddle >= bounds.Y && firstMiddle <= bounds.Y + bounds.Height)
                {
                    LayoutBlock(context, axis, vertical, position, firstMiddle, bounds);
                }
            }
            // Only every tickInterval-th boundary gets a tick. With an interval of 2, ticks follow
            // rows 2, 4 and so on. The middle point is then rowHeight × 2 / 2 = one row back
            // toward the starting edge.
            if ((index + 1) % axis.GetTickInterval() == 0)
            {
                if (tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
                {
                    DrawTextRun(context, axis, vertical, position, tickY);
                }
                float middleY = tickY;
                if (axis.IsReversed())
                {
                    middleY -= (float)(rowHeight * axis.GetTickInterval() / 2d);
                }
                else
                {
                    middleY += (float)(rowHeight * axis.GetTickInterval() / 2d);
                }
                if (middleY >= bounds.Y && middleY <= bounds.Y + bounds.Height)
                {
                    LayoutBlock(context, axis, vertical, position, middleY, bounds);
                }
            }
        }
        // Group levels are drawn only when both levels and entries are non-empty and the axis has
        // a position.
        if (levels == null || levels.Length <= 0 || entries.Count <= 0 || axis.Position == 0)
        {
            return;
        }
        // Group columns start levelOffset plus one label width beyond the labels on the outer
        // side. forward says whether later columns move right (true) or left (false) toward the
        // axis. lineStart is the x coordinate where each separator line begins.
        float levelOffset = offset * (levels.Length + 1);
        bool forward = false;
        float lineStart = bounds.X;
        if (axis.Position == 1)
        {
            labelLeft = bounds.X - axis.LabelWidth - levelOffset;
            forward = true;
            lineStart = bounds.X;
        }
        else if (axis.Position == 2)
        {
            labelLeft = bounds.Right + levelOffset + axis.LabelWidth;
            forward = false;
            lineStart = bounds.Right;
        }
        else if (axis.Position == 3)
        {
            if (vertical)
            {
                labelLeft = position + levelOffset + axis.LabelWidth;
                forward = false;
            }
            else
            {
                labelLeft = position - levelOffset - axis.LabelWidth;
                forward = true;
            }
            lineStart = position;
        }
        float rowStart;
        // Groups are stacked from the edge where the first category sits.
        if (axis.IsReversed())
        {
            rowStart = bounds.Y;
        }
        else
        {
            rowStart = bounds.Bottom;
        }
        DrawColumns(context, levels, forward, axis, textFormat, rowHeight, bounds, offset, lineStart, labelLeft, rowStart);
    }

    /// <summary>
    /// Draws each level as a column of labels rotated by 90, one per entry, and each entry covers
    /// CountNodes(entry) rows. A separator runs from lineStart to the column at the leading edge of
    /// every entry, and one more follows the last entry. rowY is reset for every level. The column
    /// then moves by the width of the last measured label plus spacing, or by spacing alone for an
    /// empty level.
    /// </summary>
    private static void DrawColumns(RenderContext context, System.Collections.ArrayList[] levels, bool forward, AxisRange axis, TextFormat textFormat, double rowHeight, System.Drawing.Rectangle bounds, float spacing, float lineStart, float columnX, float rowY)
    {
        float startY = rowY;
        for (int level = 0; level < levels.Length; level++)
        {
            System.Drawing.Size textSize = new System.Drawing.Size(0, 0);
            System.Collections.IList entries = levels[level];
            for (int index = 0; index < entries.Count; index++)
            {
                LabelEntry entry = (LabelEntry)entries[index];
                int span = CountNodes(entry);
                // For example, an entry spanning 3 rows of 40 pixels covers 120 pixels, and its
                // label is centered 60 pixels from rowY.
                float height = (float)(span * rowHeight);
                string text = TextLayoutHelper.FormatValue(entry.GetValue(), entry.GetText(), entry.HasFormat());
                RenderContext measureContext = axis.GetChartData().GetRenderContext();
                System.Drawing.Font font = textFormat.GetDefaultSpacing();
                System.Drawing.Size boundsSize = bounds.Size;
                // Text is measured at 90 degrees within the size of bounds, so textSize is the
                // rotated footprint used for placement and column advance.
                textSize = TextMeasurer.MeasureRotatedText(measureContext, text, 90, font, new System.Drawing.SizeF(boundsSize.Width, boundsSize.Height), TextAlignment.Center, TextAlignment.Center);
                float textX;
                if (forward)
                {
                    textX = columnX;
                }
                else
                {
                    // Columns that move leftward anchor the label at its right edge, so the text
                    // sits inside the column on the axis side.
                    textX = columnX - textSize.Width;
                }
                float textY;
                if (axis.IsReversed())
                {
                    textY = rowY + height / 2f - textSize.Height / 2;
                }
                else
                {
                    textY = rowY - height / 2f - textSize.Height / 2;
                }
                System.Drawing.RectangleF textRectangle = new System.Drawing.RectangleF(textX, textY, (float)textSize.Width, (float)textSize.Height);
                DrawRotatedText(context, System.Drawing.Rectangle.Round(textRectangle), text, 90, textFormat.GetDefaultSpacing(), textFormat.ForeColor(), TextAlignment.Center, TextAlignment.Middle);
                StrokeDrawing.DrawSegment(context, lineStart, rowY, columnX, rowY, axis.GetLineFormat());
                // Child entries are passed to LayoutItems, one column further along by the spacing
                // and this label's width. This happens only when major tick marks are on.
                if (axis.GetMajorTickMark() != Alignment6.None && entry.GetChildren() != null)
                {
                    float childX;
                    if (forward)
                    {
                        childX = columnX + (spacing + textSize.Width);
                    }
                    else
                    {
                        childX = columnX - (spacing + textSize.Width);
                    }
                    LayoutItems(context, entry.GetChildren(), lineStart, childX, rowY, axis, rowHeight);
                }
                // The cursor moves past this entry's span, downward on reversed axes and upward
                // otherwise, to the next entry's edge.
                if (axis.IsReversed())
                {
                    rowY += height;
                }
                else
                {
                    rowY -= height;
                }
            }
            // Closes the level with a separator at the far edge of its last entry.
            StrokeDrawing.DrawSegment(context, lineStart, rowY, columnX, rowY, axis.GetLineFormat());
            rowY = startY;
            if (forward)
            {
                columnX = columnX + textSize.Width + spacing;
            }
            else
            {
                columnX = columnX - textSize.Width - spacing;
            }
        }
    }
}
