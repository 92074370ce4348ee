/*
 * Draws a vertical value axis for a chart: the axis line, one label and tick per accepted value in
 * effect.pathPoints, then evenly spaced minor ticks. DrawTextRuns places the label column and its
 * text frame according to effect.pointCount and reversed, and when IsRunning it maps the range to
 * a log scale (ComputeLog) and labels back (ComputePow). Each accepted value gets a y position,
 * formatted text and color, and a major tick from DrawUnderline. DrawUnderlineAligned then steps
 * minor ticks across bounds, and position.Update() runs last, after the text frame has been moved.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AutoFitLayout
{
    internal static void DrawTextRuns(RenderContext context, AnimationEffect6 effect, bool reversed, float axisX, Rectangle bounds, ChartSeries2 series)
    {
        int stringKey = 17;
        // An empty or degenerate area draws nothing, not even the axis line, and leaves the label
        // frame unchanged.
        if (ShapeLayoutHelper.IsDegenerateRectangle(bounds))
        {
            return;
        }

        SymbolSet symbols = series.GetSymbolSet();
        ShapeTextFormat format = effect.KeyFrames();
        AnimationSequence2 sequence = series.GetSequences().GetAt(0);
        // Without a first sequence the format code is empty, linked is false and the series format
        // is never used.
        string formatCode = sequence != null ? sequence.Title() : "";
        bool linked = sequence != null && sequence.IsVisible();
        bool useSequenceFormat = false;
        if (format.UsesSeriesFormat() && sequence != null)
        {
            useSequenceFormat = true;
        }

        // The axis line spans the full height of bounds at axisX, before any label or tick is
        // drawn.
        effect.Timeline().DrawLine(axisX, bounds.Y, axisX, bounds.Bottom);
        LabelPosition position = effect.MotionPath();
        TextAlignment alignment = TextAlignment.Right;
        float left = 0f;
        // indent is twice the tick length that DrawUnderline uses, so labels clear the major
        // ticks.
        float indent = 2f * ScaleByZeroPointFour(effect.KeyFrames().GetDefaultSpacing().Size);
        float halfHeight = effect.scaleY / 2f;

        // pointCount picks the label column: 1 puts it left of bounds, right aligned; 2 puts it
        // right of bounds, left aligned; 3 puts it beside the axis itself, on the left unless
        // reversed. Other values keep left at 0 and leave the text frame's X as it is.
        if (effect.pointCount == 1)
        {
            left = bounds.X - effect.scaleX;
            position.GetTextFrame().Bounds.X = (int)left - position.GetTextFrame().Bounds.Width;
        }
        else if (effect.pointCount == 2)
        {
            alignment = TextAlignment.Left;
            left = bounds.Right;
            left += indent;
            position.GetTextFrame().Bounds.X = (int)(left + effect.scaleX);
        }
        else if (effect.pointCount == 3)
        {
            if (!reversed)
            {
                left = axisX - effect.scaleX;
                position.GetTextFrame().Bounds.X = (int)left - position.GetTextFrame().Bounds.Width;
            }
            else
            {
                alignment = TextAlignment.Left;
                left = axisX;
                left += indent;
                position.GetTextFrame().Bounds.X = (int)(left + effect.scaleX);
            }
        }

        // The text frame is aligned with the top of the plot area in every case.
        position.GetTextFrame().Bounds.Y = bounds.Y;
        ArrayList values = effect.pathPoints;

        double maximum;
        // In log mode the range ends and the major unit are converted with ComputeLog so they
        // match the converted spacing used in the loops below.
        if (effect.IsRunning())
        {
            maximum = effect.ComputeLog(effect.StartOffset());
        }
        else
        {
            maximum = effect.StartOffset();
        }

        double minimum;
        if (effect.IsRunning())
        {
            minimum = effect.ComputeLog(effect.MoveDistance());
        }
        else
        {
            minimum = effect.MoveDistance();
        }

        double majorUnit;
        if (effect.IsRunning())
        {
            majorUnit = effect.ComputeLog(effect.RepeatCount());
        }
        else
        {
            majorUnit = effect.RepeatCount();
        }

        // This relative tolerance decides whether a value's gap to its neighbour matches
        // majorUnit; values that fail are skipped with no label or tick.
        double tolerance = 1e-06;

        // IsLooping walks the values forward and maps them top-down from MoveDistance; otherwise
        // they are walked backward and mapped from maximum down to minimum.
        if (effect.IsLooping())
        {
            for (int index = 0; index < values.Count; index++)
            {
                double value = (double)values[index];
                double labelValue;
                if (effect.IsRunning())
                {
                    labelValue = effect.ComputePow(value);
                }
                else
                {
                    labelValue = value;
                }

                // Indexes 0 and 1 are checked against the next value and later indexes against the
                // previous one. A lone value has no neighbour and is always drawn.
                if (index - 1 <= 0)
                {
                    if (index + 1 < values.Count
                        && Math.Abs(ShapeLayoutHelper.RoundDifference(majorUnit, Math.Abs(ShapeLayoutHelper.RoundDifference(value, (double)values[index + 1])))) / majorUnit > tolerance)
                    {
                        continue;
                    }
                }
                else if (Math.Abs(ShapeLayoutHelper.RoundDifference(majorUnit, Math.Abs(ShapeLayoutHelper.RoundDifference(value, (double)values[index - 1])))) / majorUnit > tolerance)
                {
                    continue;
                }

                // Example: Y=100, Height=200, MoveDistance=0, StartOffset=10, value=4 gives 100 +
                // 4/10*200 = 180.
                float y = (float)(bounds.Y + (value - effect.MoveDistance()) / (effect.StartOffset() - effect.MoveDistance()) * bounds.Height);
                // With pointCount 0 the label is skipped, but the tick below is still drawn.
                if (effect.pointCount != 0)
                {
                    // Percentage symbols divide the label by 100 and swap the format code for a
                    // pooled string, so later labels use that code too.
                    if (LabelFormatter.IsPercentage(symbols))
                    {
                        labelValue /= 100d;
                        formatCode = Spire.Presentation.Collections.AnimationEffectCollection.GetPooledString("", stringKey);
                    }

                    // Outside log mode the label is scaled by the display unit power; power 3
                    // turns 2.5 into 2500.
                    if (!effect.IsRunning())
                    {
                        labelValue = labelValue * Math.Pow(10d, (int)effect.MotionPath().GetDisplayUnitPower());
                    }

                    Color color = format.ForeColor();
                    string text;
                    // Without the series format, text comes from this struct's FormatCellValue and
                    // color from the format caption; with it, both come from the sequence's format
                    // code and linked flag.
                    if (!useSequenceFormat)
                    {
                        text = FormatCellValue(effect, labelValue);
                        color = TextBlockRenderer.ParseColorOrDefault(labelValue, format.Caption(), color);
                    }
                    else
                    {
                        text = TextBlockRenderer.FormatCellValue(labelValue, formatCode, linked);
                        color = TextBlockRenderer.ParseColorOrDefault(labelValue, formatCode, color);
                    }

                    // The label box is centred on y, one scaleY tall, and narrowed by indent so it
                    // stays clear of the ticks.
                    RectangleF labelBounds = new RectangleF(left, y - halfHeight, effect.scaleX - indent, effect.scaleY);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), text, format.GetRotation(), format.GetDefaultSpacing(), color, alignment, TextAlignment.Center);
                }

                DrawUnderline(context, effect, reversed, axisX, y);
            }
        }
        else
        {
            // Same steps as the forward loop, but in reverse order, and y is measured down from
            // maximum so larger values sit higher.
            for (int index = values.Count - 1; index >= 0; index--)
            {
                double value = (double)values[index];
                double labelValue;
                if (effect.IsRunning())
                {
                    labelValue = effect.ComputePow(value);
                }
                else
                {
                    labelValue = value;
                }

                if (index - 1 <= 0)
                {
                    if (index + 1 < values.Count
                        && Math.Abs(ShapeLayoutHelper.RoundDifference(majorUnit, Math.Abs(ShapeLayoutHelper.RoundDifference(value, (double)values[index + 1])))) / majorUnit > tolerance)
                    {
                        continue;
                    }
                }
                else if (Math.Abs(ShapeLayoutHelper.RoundDifference(majorUnit, Math.Abs(ShapeLayoutHelper.RoundDifference(value, (double)values[index - 1])))) / majorUnit > tolerance)
                {
                    continue;
                }

                // Example: Y=100, Height=200, maximum=10, minimum=0, value=4 gives 100 + 6/10*200
                // = 220.
                float y = (float)(bounds.Y + (maximum - value) / (maximum - minimum) * bounds.Height);
                if (effect.pointCount != 0)
                {
                    if (LabelFormatter.IsPercentage(symbols))
                    {
                        labelValue /= 100d;
                        formatCode = Spire.Presentation.Collections.AnimationEffectCollection.GetPooledString("", stringKey);
                    }

                    if (!effect.IsRunning())
                    {
                        labelValue = labelValue * Math.Pow(10d, (int)effect.MotionPath().GetDisplayUnitPower());
                    }

                    Color color = format.ForeColor();
                    string text;
                    if (!useSequenceFormat)
                    {
                        text = FormatCellValue(effect, labelValue);
                        color = TextBlockRenderer.ParseColorOrDefault(labelValue, format.Caption(), color);
                    }
                    else
                    {
                        text = TextBlockRenderer.FormatCellValue(labelValue, formatCode, linked);
                        color = TextBlockRenderer.ParseColorOrDefault(labelValue, formatCode, color);
                    }

                    RectangleF labelBounds = new RectangleF(left, y - halfHeight, effect.scaleX - indent, effect.scaleY);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), text, format.GetRotation(), format.GetDefaultSpacing(), color, alignment, TextAlignment.Center);
                }

                DrawUnderline(context, effect, reversed, axisX, y);
            }
        }

        // Minor ticks come after the labels and major ticks, and use RestartMode rather than
        // RepeatMode.
        DrawUnderlineAligned(context, effect, reversed, axisX, bounds.Y, bounds.Bottom);
        position.Update();
    }

    /// <summary>
    /// Draws one major tick at height y. RepeatMode picks the side: Cross draws both, Inside draws
    /// right, Outside draws left, and None draws nothing.
    /// </summary>
    private static void DrawUnderline(RenderContext context, AnimationEffect6 effect, bool reversed, float axisX, float y)
    {
        AnimationEffect6 frame = FindAncestorFrame(effect);
        bool drawRight = false;
        bool drawLeft = false;
        switch (effect.RepeatMode())
        {
            case Alignment6.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case Alignment6.Inside:
                drawRight = true;
                // Reversal mirrors the side; for an Inside tick, for example, it moves it from
                // right to left.
                if (reversed)
                {
                    drawRight = false;
                    drawLeft = true;
                }
                // When the ancestor frame needs a refresh the side flips again. Not reversed,
                // Inside ends on the left; reversed, it ends on the right.
                if (frame.needsRefresh)
                {
                    if (reversed)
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
            case Alignment6.None:
                break;
            case Alignment6.Outside:
                drawLeft = true;
                if (reversed)
                {
                    drawLeft = false;
                    drawRight = true;
                }
                if (frame.needsRefresh)
                {
                    if (reversed)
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

        // Major ticks are drawn with ScaleByZeroPointFour of the default font size, while minor
        // ticks use ScaleByZeroPointTwoEight.
        float length = ScaleByZeroPointFour(effect.KeyFrames().GetDefaultSpacing().Size);
        if (drawRight)
        {
            effect.Timeline().DrawLine(axisX, y, axisX + length, y);
        }
        if (drawLeft)
        {
            effect.Timeline().DrawLine(axisX - length, y, axisX, y);
        }
    }

    private static void DrawUnderlineAligned(RenderContext context, AnimationEffect6 effect, bool reversed, float axisX, float top, float bottom)
    {
        // With RestartMode None there are no minor ticks, and FindAncestorFrame is not called.
        if (effect.RestartMode() == Alignment6.None)
        {
            return;
        }

        AnimationEffect6 frame = FindAncestorFrame(effect);
        bool drawRight = false;
        bool drawLeft = false;
        // The side is chosen with the same rules as DrawUnderline, applied to RestartMode.
        switch (effect.RestartMode())
        {
            case Alignment6.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case Alignment6.Inside:
                drawRight = true;
                if (reversed)
                {
                    drawRight = false;
                    drawLeft = true;
                }
                if (frame.needsRefresh)
                {
                    if (reversed)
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
            case Alignment6.None:
                break;
            case Alignment6.Outside:
                drawLeft = true;
                if (reversed)
                {
                    drawLeft = false;
                    drawRight = true;
                }
                if (frame.needsRefresh)
                {
                    if (reversed)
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

        // The step is EndOffset as a share of the StartOffset-to-MoveDistance span, times the
        // pixel height. Example: EndOffset=1, span 10, height 200 gives 20.
        float step = (float)(effect.EndOffset() / (effect.StartOffset() - effect.MoveDistance()) * (bottom - top));
        float start;
        // Looping starts at top and moves down; otherwise it starts at bottom with a negative step
        // and moves up.
        if (effect.IsLooping())
        {
            start = top;
        }
        else
        {
            start = bottom;
            step = -step;
        }

        float y = start;
        float length = ScaleByZeroPointTwoEight(effect.KeyFrames().GetDefaultSpacing().Size);
        // The do-while draws at least one tick at the start edge. It stops when step is zero or y
        // leaves [top, bottom]; with step 20 over 0..200 that gives 11 ticks.
        do
        {
            if (drawRight)
            {
                effect.Timeline().DrawLine(axisX, y, axisX + length, y);
            }
            if (drawLeft)
            {
                effect.Timeline().DrawLine(axisX - length, y, axisX, y);
            }
            y += step;
        }
        while (step != 0f && top <= y && y <= bottom);
    }
}
