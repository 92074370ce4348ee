internal partial struct LabelLayout2
{
    /// <summary>
    /// Draws one major tick at (x, y) as a horizontal line of major tick length. Which sides get a
    /// line depends on the axis's major tick style, on isOpposite, and on whether the owner from
    /// ResolveOwnerCell is mirrored. Any style other than Cross, Inside or Outside leaves both
    /// flags false, so nothing is drawn.
    /// </summary>
    private static void ArrangeSegment(RenderContext2 context, AxisScale axis, bool isOpposite, float x, float y)
    {
        AxisScale owner;
        bool drawRight;
        bool drawLeft;
        BorderStyle8 tickMark;
        owner = ResolveOwnerCell(axis);
        drawRight = false;
        drawLeft = false;
        tickMark = axis.GetMajorTickMark();
        // Inside points right by default and Outside points left. isOpposite flips that side, and
        // a mirrored owner flips it back. For example, Inside that is not opposite and not
        // mirrored draws right, while Inside with a mirrored owner draws left. Cross ignores both
        // flags.
        switch (tickMark)
        {
            case BorderStyle8.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case BorderStyle8.Inside:
                drawRight = true;
                if (isOpposite)
                {
                    drawRight = false;
                    drawLeft = true;
                }
                if (owner.IsMirrored)
                {
                    if (isOpposite)
                    {
                        drawRight = true;
                        drawLeft = false;
                    }
                    else
                    {
                        drawRight = false;
                        drawLeft = true;
                    }
                }
                break;
            case BorderStyle8.Outside:
                drawLeft = true;
                if (isOpposite)
                {
                    drawLeft = false;
                    drawRight = true;
                }
                if (owner.IsMirrored)
                {
                    if (isOpposite)
                    {
                        drawRight = false;
                        drawLeft = true;
                    }
                    else
                    {
                        drawRight = true;
                        drawLeft = false;
                    }
                }
                break;
        }
        // The right line runs from x to x plus the length, and the left line runs from x minus the
        // length to x. So Cross yields one continuous line twice the tick length, centred on x.
        if (drawRight)
        {
            axis.GetGraphics().DrawLine(x, y, x + axis.GetMajorTickLength(), y);
        }
        if (drawLeft)
        {
            axis.GetGraphics().DrawLine(x - axis.GetMajorTickLength(), y, x, y);
        }
    }

    /// <summary>
    /// Draws minor ticks at column x along the vertical span from top to bottom. It uses the same
    /// side rules as ArrangeSegment, but applied to the minor tick style and minor tick length.
    /// </summary>
    private static void ArrangeSegmentWithGap(RenderContext2 context, AxisScale axis, bool isOpposite, float x, float top, float bottom)
    {
        AxisScale owner;
        bool drawRight;
        bool drawLeft;
        float start;
        float step;
        float position;
        BorderStyle8 tickMark;
        // With no minor tick style there is nothing to draw, so the method returns before any
        // layout work.
        if (axis.GetMinorTickMark() == BorderStyle8.None)
        {
            return;
        }
        owner = ResolveOwnerCell(axis);
        drawRight = false;
        drawLeft = false;
        tickMark = axis.GetMinorTickMark();
        switch (tickMark)
        {
            case BorderStyle8.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case BorderStyle8.Inside:
                drawRight = true;
                if (isOpposite)
                {
                    drawRight = false;
                    drawLeft = true;
                }
                if (owner.IsMirrored)
                {
                    if (isOpposite)
                    {
                        drawRight = true;
                        drawLeft = false;
                    }
                    else
                    {
                        drawRight = false;
                        drawLeft = true;
                    }
                }
                break;
            case BorderStyle8.Outside:
                drawLeft = true;
                if (isOpposite)
                {
                    drawLeft = false;
                    drawRight = true;
                }
                if (owner.IsMirrored)
                {
                    if (isOpposite)
                    {
                        drawRight = false;
                        drawLeft = true;
                    }
                    else
                    {
                        drawRight = true;
                        drawLeft = false;
                    }
                }
                break;
        }
        // Converts the minor unit from axis units into pixels. For example, a minor unit of 5 on a
        // 0 to 100 axis spanning top 0 to bottom 200 gives 5 / 100 * 200 = 10.
        step = (float)(axis.GetMinorUnit() / (axis.GetMaximum() - axis.GetMinimum()) * (bottom - top));
        // A reversed axis starts at top and moves down the screen (increasing y). Otherwise ticks
        // start at bottom and climb with a negative step.
        if (axis.IsReversed())
        {
            start = top;
        }
        else
        {
            start = bottom;
            step = -step;
        }
        position = start;
        // The first tick at start is always drawn before any check. With bottom 200 and step -10,
        // ticks land at 200, 190, down to 0, and the next position, -10, fails top <= position and
        // ends the loop. A zero step stops after one tick.
        do
        {
            if (drawRight)
            {
                axis.GetGraphics().DrawLine(x, position, x + axis.GetMinorTickLength(), position);
            }
            if (drawLeft)
            {
                axis.GetGraphics().DrawLine(x - axis.GetMinorTickLength(), position, x, position);
            }
            position += step;
        }
        while (step != 0 && top <= position && position <= bottom);
    }
}
