internal partial struct LabelLayout
{
/// <summary>
/// Draws one horizontal tick at (x, y). The side is chosen from the canvas's position value: Cross
/// draws both sides and None draws nothing. Inside and Outside each pick one side, which mirrored
/// swaps and target.artq swaps back.
/// </summary>
private static void WrapSegment(RenderContext context, Canvas2 canvas, bool mirrored, float x, float y)
{
    Canvas2 target;
    bool drawForward;
    bool drawBackward;
    LabelPosition4 position;
    target = SelectRangeTarget(canvas);
    drawForward = false;
    drawBackward = false;
    position = canvas.__n3fdba35f04dc8c462986c992();
    switch (position)
    {
        case LabelPosition4.Cross:
            drawForward = true;
            drawBackward = true;
            break;
        case LabelPosition4.Inside:
            drawForward = true;
            if (mirrored)
            {
                drawForward = false;
                drawBackward = true;
            }
            // When artq is set, the choice made by mirrored is inverted, so Inside with artq draws
            // backward when not mirrored and forward when mirrored.
            if (target.artq)
            {
                if (mirrored)
                {
                    drawForward = true;
                    drawBackward = false;
                }
                else
                {
                    drawForward = false;
                    drawBackward = true;
                }
            }
            break;
        case LabelPosition4.None:
            break;
        case LabelPosition4.Outside:
            drawBackward = true;
            if (mirrored)
            {
                drawBackward = false;
                drawForward = true;
            }
            // Outside uses the same inversion as Inside, so Outside with artq and no mirroring
            // ends up drawing forward.
            if (target.artq)
            {
                if (mirrored)
                {
                    drawForward = false;
                    drawBackward = true;
                }
                else
                {
                    drawForward = true;
                    drawBackward = false;
                }
            }
            break;
    }
    // Forward spans x to x + arut() and backward spans x - arut() to x, so with Cross both ticks
    // meet at x and form one line centred on it.
    if (drawForward)
    {
        canvas.aruk().__n5feceb66ffc86f38d952786c(x, y, x + canvas.arut(), y);
    }
    if (drawBackward)
    {
        canvas.aruk().__n5feceb66ffc86f38d952786c(x - canvas.arut(), y, x, y);
    }
}

/// <summary>
/// Draws a series of ticks at x between start and end. It uses the same side rules as the
/// single-tick overload, with aruu() as the tick length and its own position value.
/// </summary>
private static void WrapSegment(RenderContext context, Canvas2 canvas, bool mirrored, float x, float start, float end)
{
    Canvas2 target;
    bool drawForward;
    bool drawBackward;
    float current;
    float step;
    float tickY;
    LabelPosition4 position;
    // Returns before any drawing when the position is None.
    if (canvas.__n4523540f1504cd17100c4835() == LabelPosition4.None)
    {
        return;
    }
    target = SelectRangeTarget(canvas);
    drawForward = false;
    drawBackward = false;
    position = canvas.__n4523540f1504cd17100c4835();
    switch (position)
    {
        case LabelPosition4.Cross:
            drawForward = true;
            drawBackward = true;
            break;
        case LabelPosition4.Inside:
            drawForward = true;
            if (mirrored)
            {
                drawForward = false;
                drawBackward = true;
            }
            if (target.artq)
            {
                if (mirrored)
                {
                    drawForward = true;
                    drawBackward = false;
                }
                else
                {
                    drawForward = false;
                    drawBackward = true;
                }
            }
            break;
        case LabelPosition4.None:
            break;
        case LabelPosition4.Outside:
            drawBackward = true;
            if (mirrored)
            {
                drawBackward = false;
                drawForward = true;
            }
            if (target.artq)
            {
                if (mirrored)
                {
                    drawForward = false;
                    drawBackward = true;
                }
                else
                {
                    drawForward = true;
                    drawBackward = false;
                }
            }
            break;
    }
    // Scales the canvas interval into the start..end span. For example, an interval of 10 over a
    // range difference of 100, with end - start = 200, gives a step of 20.
    step = (float)(canvas.__n4ec9599fc203d176a301536c() / (canvas.__nb17ef6d19c7a5b1ee83b907c() - canvas.__nf5ca38f748a1d6eaf726b8a4()) * (end - start));
    // Ticks run upward from start, or downward from end with the step negated.
    if (canvas.__n73475cb40a568e8da8a045ce())
    {
        current = start;
    }
    else
    {
        current = end;
        step = -step;
    }
    tickY = current;
    // The do-while draws the first tick even if the loop condition fails straight away.
    do
    {
        if (drawForward)
        {
            canvas.aruk().__n5feceb66ffc86f38d952786c(x, tickY, x + canvas.aruu(), tickY);
        }
        if (drawBackward)
        {
            canvas.aruk().__n5feceb66ffc86f38d952786c(x - canvas.aruu(), tickY, x, tickY);
        }
        // Stepping stops once tickY leaves start..end. A zero step would never leave that range,
        // so the condition ends the loop after one tick. With a step of 20, ticks fall at start,
        // start + 20 and so on while they stay within end.
        tickY += step;
    }
    while (step != 0 && start <= tickY && tickY <= end);
}
}
