internal partial struct LabelLayout2
{
    /// <summary>
    /// Draws one major tick as a horizontal segment at height y: "after" runs from x to x plus the
    /// major tick length, "before" from x minus that length to x. The side comes from the tick mark
    /// setting, then mirroring swaps it, then a reversed child swaps it again; for example, Outside
    /// with mirrored true and a reversed child ends up on the after side.
    /// </summary>
    private static void LayoutSegments(RenderContext context, ValueRange range, bool mirrored, float x, float y)
    {
        // Only IsReversed is read from the resolved child, and only in the Outside and Inside
        // cases.
        ValueRange child = ResolveChildItem(range);
        bool drawAfter = false;
        bool drawBefore = false;
        switch (range.GetMajorTickMark())
        {
            case LabelPosition4.Cross:
                drawAfter = true;
                drawBefore = true;
                break;
            case LabelPosition4.Outside:
                drawAfter = true;
                if (mirrored)
                {
                    drawAfter = false;
                    drawBefore = true;
                }
                if (child.IsReversed)
                {
                    if (!mirrored)
                    {
                        drawAfter = false;
                        drawBefore = true;
                    }
                    else
                    {
                        drawAfter = true;
                        drawBefore = false;
                    }
                }
                break;
            // None, and any value with no case here, leaves both flags false, so nothing is drawn.
            case LabelPosition4.None:
                break;
            case LabelPosition4.Inside:
                drawBefore = true;
                if (mirrored)
                {
                    drawBefore = false;
                    drawAfter = true;
                }
                if (child.IsReversed)
                {
                    if (mirrored)
                    {
                        drawAfter = false;
                        drawBefore = true;
                    }
                    else
                    {
                        drawAfter = true;
                        drawBefore = false;
                    }
                }
                break;
        }

        // The two draws are independent, so Cross draws both halves: one segment twice the tick
        // length, centred on x.
        if (drawAfter)
        {
            PenFactory.DrawLine(context, x, y, x + range.GetMajorTickLength(), y, range.GetTickPen());
        }
        if (drawBefore)
        {
            PenFactory.DrawLine(context, x - range.GetMajorTickLength(), y, x, y, range.GetTickPen());
        }
    }

    /// <summary>
    /// Draws minor ticks along the vertical span from start to end at column x, using the same side
    /// rules as the major tick but with the minor tick mark, length and spacing.
    /// </summary>
    private static void LayoutSegmentsClipped(RenderContext context, ValueRange range, bool mirrored, float x, float start, float end)
    {
        // With no minor tick mark there is nothing to draw, so the spacing calculation below is
        // skipped.
        if (range.GetMinorTickMark() == LabelPosition4.None)
        {
            return;
        }

        ValueRange child = ResolveChildItem(range);
        bool drawAfter = false;
        bool drawBefore = false;
        switch (range.GetMinorTickMark())
        {
            case LabelPosition4.Cross:
                drawAfter = true;
                drawBefore = true;
                break;
            case LabelPosition4.Outside:
                drawAfter = true;
                if (mirrored)
                {
                    drawAfter = false;
                    drawBefore = true;
                }
                if (child.IsReversed)
                {
                    if (!mirrored)
                    {
                        drawAfter = false;
                        drawBefore = true;
                    }
                    else
                    {
                        drawAfter = true;
                        drawBefore = false;
                    }
                }
                break;
            case LabelPosition4.None:
                break;
            case LabelPosition4.Inside:
                drawBefore = true;
                if (mirrored)
                {
                    drawBefore = false;
                    drawAfter = true;
                }
                if (child.IsReversed)
                {
                    if (mirrored)
                    {
                        drawAfter = false;
                        drawBefore = true;
                    }
                    else
                    {
                        drawAfter = true;
                        drawBefore = false;
                    }
                }
                break;
        }

        // Converts the minor unit from value space to pixels; for example, unit 5 over values 0 to
        // 100 drawn from 0 to 200 gives a step of 10.
        float step = (float)(range.GetMinorUnit() / (range.GetMaximumValue() - range.GetMinimumValue()) * (end - start));
        float first;
        // A forward range places its first tick at start and moves down the span; otherwise ticks
        // begin at end and the step is negated to walk back toward start.
        if (range.IsForward())
        {
            first = start;
        }
        else
        {
            first = end;
            step = -step;
        }

        float position = first;
        // The do-while always draws the first tick, even when the step is zero. The zero check in
        // the condition stops what would otherwise repeat at one position forever. Each further
        // tick is drawn only while the position stays within start to end inclusive, so the 0 to
        // 200 example draws ticks at 0, 10 and so on up to 200.
        do
        {
            if (drawAfter)
            {
                PenFactory.DrawLine(context, x, position, x + range.GetMinorTickLength(), position, range.GetTickPen());
            }
            if (drawBefore)
            {
                PenFactory.DrawLine(context, x - range.GetMinorTickLength(), position, x, position, range.GetTickPen());
            }
            position += step;
        }
        while (step != 0 && start <= position && position <= end);
    }
}
