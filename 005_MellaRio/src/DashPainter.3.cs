internal partial struct DashPainter
{
    /// <summary>
    /// Draws one major tick as a horizontal segment at (x, y). Cross draws on both sides of x.
    /// Outside and Inside each draw on one side. A mark value not listed in the switch leaves both
    /// flags false, so nothing is drawn.
    /// </summary>
    private static void DrawDashes(RenderContext context, ValueAxis axis, bool mirrored, float x, float y)
    {
        ValueAxis format = ResolveCellFormat(axis);
        bool drawAfter = false;
        bool drawBefore = false;
        switch (axis.GetMajorTickMark())
        {
            case Alignment3.Cross:
                drawAfter = true;
                drawBefore = true;
                break;
            case Alignment3.Outside:
                // Outside extends toward +x when mirrored matches ReversePlotOrder; Inside uses
                // the opposite test, so the two marks always point to opposite sides.
                drawAfter = mirrored == format.ReversePlotOrder;
                drawBefore = !drawAfter;
                break;
            case Alignment3.Inside:
                drawAfter = mirrored != format.ReversePlotOrder;
                drawBefore = !drawAfter;
                break;
        }

        if (drawAfter)
        {
            StrokeDrawer.DrawLineSegment(context, x, y, x + axis.GetMajorTickLength(), y, axis.GetLineFormat());
        }
        if (drawBefore)
        {
            StrokeDrawer.DrawLineSegment(context, x - axis.GetMajorTickLength(), y, x, y, axis.GetLineFormat());
        }
    }

    /// <summary>
    /// Draws minor ticks at x along the vertical span from start to end, spaced by the axis minor
    /// unit.
    /// </summary>
    private static void DrawDashes(RenderContext context, ValueAxis axis, bool mirrored, float x, float start, float end)
    {
        if (axis.GetMinorTickMark() == Alignment3.None)
        {
            return;
        }

        ValueAxis format = ResolveCellFormat(axis);
        bool drawAfter = false;
        bool drawBefore = false;
        switch (axis.GetMinorTickMark())
        {
            case Alignment3.Cross:
                drawAfter = true;
                drawBefore = true;
                break;
            case Alignment3.Outside:
                drawAfter = mirrored == format.ReversePlotOrder;
                drawBefore = !drawAfter;
                break;
            case Alignment3.Inside:
                drawAfter = mirrored != format.ReversePlotOrder;
                drawBefore = !drawAfter;
                break;
        }

        // Converts the minor unit from axis values to pixels. For example, a unit of 5 on a 0–100
        // axis over a 200-pixel span gives a step of 10.
        float step = (float)(axis.GetMinorUnit() / (axis.GetMaximum() - axis.GetMinimum()) * (end - start));
        float current;
        // Reversed axes walk upward from start. Otherwise the walk begins at end and moves
        // downward with a negative step.
        if (axis.IsReverseOrder())
        {
            current = start;
        }
        else
        {
            current = end;
            step = -step;
        }

        // The loop body runs before the range test, so the first tick is drawn even when start is
        // greater than end.
        do
        {
            if (drawAfter)
            {
                StrokeDrawer.DrawLineSegment(context, x, current, x + axis.GetMinorTickLength(), current, axis.GetLineFormat());
            }
            if (drawBefore)
            {
                StrokeDrawer.DrawLineSegment(context, x - axis.GetMinorTickLength(), current, x, current, axis.GetLineFormat());
            }
            float next = current + step;
            // A zero step, or one too small to change the float, would otherwise loop forever.
            if (next == current)
            {
                break;
            }
            current = next;
        }
        while (start <= current && current <= end);
    }
}
