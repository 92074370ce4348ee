/*
 * Draws a chart's value axes. LayoutBars handles a vertical axis: it draws the axis line, then
 * walks the effect's pathPoints to place labels and major ticks, then walks forward from the unit
 * value in minor steps to place the remaining tick lines. LayoutBarLabels handles a horizontal
 * axis. It scales each point linearly between a minimum and a maximum, which are optionally
 * log-transformed. It labels only the points that sit one step from a neighbour, then places the
 * axis ticks and refreshes the label layout. Both methods read all positions, sizes and formatting
 * from the AnimationEffect6 they are given and draw through helpers on the same struct.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AutoFitLayout
{
    /// <summary>
    /// The vertical position of each label and tick comes from dividing rect.Height into equal
    /// period units. Each point's offset is its period distance from the unit value, so the values
    /// are placed through DiffInPeriodUnits rather than by linear value scaling.
    /// </summary>
    private static void LayoutBars(RenderContext context, AnimationEffect6 effect, bool flag, float position, Rectangle rect)
    {
        ArrayList points = effect.pathPoints;
        PrintLayout layout = effect.Slide();
        // The axis line is vertical at x = position and spans the full height of the rectangle.
        effect.Timeline().DrawLine(position, (float)rect.Y, position, (float)rect.Bottom);
        float labelX = 0f;
        float gap = effect.KeyFrames().GetAlphaLevel();
        TextAlignment alignment = TextAlignment.Far;

        // A pointCount of 1 puts labels left of the rectangle with far alignment. A value of 2
        // puts them right of it with near alignment. A value of 3 puts them beside the axis line,
        // on the side chosen by flag. Any other value leaves labelX at 0, and the labels are drawn
        // only when pointCount is not zero.
        if (effect.pointCount == 1)
        {
            labelX = rect.X - effect.scaleX - gap;
        }
        else if (effect.pointCount == 2)
        {
            labelX = rect.Right + gap;
            alignment = TextAlignment.Near;
        }
        else if (effect.pointCount == 3)
        {
            if (flag)
            {
                labelX = position + gap;
                alignment = TextAlignment.Near;
            }
            else
            {
                labelX = position - gap - effect.scaleX;
            }
        }

        ShapeTextFormat format = effect.KeyFrames();
        ArrayList linkedItems;
        ArrayList[] itemGroups;
        // A nonzero Kind takes the secondary item lists and zero takes the primary ones, so the
        // same code serves either axis.
        if ((int)effect.Kind() != 0)
        {
            linkedItems = layout.GetPageList().GetSecondaryItems();
            itemGroups = layout.GetPageList().GetSecondaryGroups();
        }
        else
        {
            linkedItems = layout.GetPageList().GetPrimaryItems();
            itemGroups = layout.GetPageList().GetPrimaryGroups();
        }

        bool useLinkedFormat = false;
        if (format.IsLinkedToSource() && linkedItems.Count > 0)
        {
            useLinkedFormat = true;
        }
        // Either condition alone switches to per-item format codes. Both conditions require at
        // least one linked item.
        if (itemGroups != null && itemGroups.Length > 0 && linkedItems.Count > 0)
        {
            useLinkedFormat = true;
        }

        int startValue = (int)effect.StartOffset();
        int unitValue = (int)effect.MoveDistance();
        CropMode mode = effect.Easing();
        int periodCount;
        // A centered or modified layout gets one extra period so each value can sit in the middle
        // of its slot. In the other branch a zero count is raised to one so the division below
        // never divides by zero.
        if (layout.GetPageOneView().IsCentered() || layout.IsModified())
        {
            periodCount = DiffInPeriodUnits(mode, startValue, unitValue, effect.Slide().IsModifiedFlag()) + 1;
        }
        else
        {
            periodCount = DiffInPeriodUnits(mode, startValue, unitValue, effect.Slide().IsModifiedFlag());
            if (periodCount == 0)
            {
                periodCount = 1;
            }
        }

        // For example, a height of 300 with 6 periods gives 50 per period. A point 2 periods from
        // the unit value is then offset by 100, or by 125 when centered.
        double unitHeight = (double)rect.Height / periodCount;
        float stepHeight = 0f;
        float labelY = 0f;
        float tickY;
        if (effect.IsLooping())
        {
            tickY = rect.Y;
        }
        else
        {
            tickY = rect.Y + rect.Height;
        }

        for (int index = 0; index < points.Count; index++)
        {
            int value = Convert.ToInt32(effect.pathPoints[index]);
            int periodIndex = DiffInPeriodUnits(mode, value, unitValue, effect.Slide().IsModifiedFlag());
            float offset = (float)(unitHeight * periodIndex);
            // stepHeight is the height of one major interval that starts at this value. The
            // interval ends at the value advanced by AddPeriods with FadeEase and RepeatCount.
            stepHeight = (float)(unitHeight * DiffInPeriodUnits(mode, AddPeriods(effect.Easing(), effect.FadeEase(), (int)effect.RepeatCount(), value, effect.Slide().IsModifiedFlag()), value, effect.Slide().IsModifiedFlag()));

            if (effect.IsCentered() || layout.IsModified())
            {
                offset += (float)(unitHeight / 2d);
            }

            // Looping runs the axis top-down from rect.Y, and the non-looping case runs bottom-up
            // from the bottom edge. Ticks accumulate stepHeight while labels use the absolute
            // offset.
            if (effect.IsLooping())
            {
                tickY += stepHeight;
                labelY = rect.Y + offset;
            }
            else
            {
                tickY -= stepHeight;
                labelY = rect.Y + rect.Height - offset;
            }
            // Shifting up by half the label height centres the text vertically on the computed
            // position.
            labelY -= effect.scaleY / 2f;

            if (effect.pointCount != 0 && index % effect.FrameCount() == 0)
            {
                string text;
                Color textColor = format.ForeColor();
                if (useLinkedFormat)
                {
                    // A point beyond the end of linkedItems falls back to an empty format code and
                    // to not being source-linked.
                    string formatCode = index < linkedItems.Count ? ((LabelItem2)linkedItems[index]).GetFormatCode() : "";
                    bool sourceLinked = index < linkedItems.Count ? ((LabelItem2)linkedItems[index]).IsSourceLinked() : false;
                    text = TextBlockRenderer.FormatCellValue(effect.pathPoints[index], formatCode, sourceLinked);
                    textColor = TextBlockRenderer.ParseColorOrDefault(effect.pathPoints[index], formatCode, textColor);
                }
                else
                {
                    text = FormatCellValue(effect, effect.pathPoints[index]);
                    textColor = TextBlockRenderer.ParseColorOrDefault(effect.pathPoints[index], format.Caption(), textColor);
                }

                RectangleF labelBounds = new RectangleF(labelX, labelY, effect.scaleX, effect.scaleY);
                DrawRotatedText(context, Rectangle.Round(labelBounds), text, format.GetRotation(), format.GetDefaultSpacing(), textColor, alignment, TextAlignment.Center);
            }

            // A tick is drawn only when its accumulated position is still inside the rectangle,
            // inclusive of both edges.
            if (index % effect.LoopLimit() == 0 && tickY >= rect.Y && tickY <= rect.Y + rect.Height)
            {
                DrawUnderline(context, effect, flag, position, tickY);
            }
        }

        float lineY;
        if (effect.IsLooping())
        {
            lineY = rect.Y;
        }
        else
        {
            lineY = rect.Y + rect.Height;
        }

        // This loop advances from the unit value by minor steps (MoveEase, EndOffset) and tracks
        // the next major boundary (FadeEase, RepeatCount). A minor line is skipped when it lands
        // exactly on a major boundary, since a major tick already marks that position.
        int previous = unitValue;
        int nextMajor = AddPeriods(effect.Easing(), effect.FadeEase(), (int)effect.RepeatCount(), unitValue, effect.Slide().IsModifiedFlag());
        do
        {
            bool drawLine = true;
            int current = AddPeriods(effect.Easing(), effect.MoveEase(), (int)effect.EndOffset(), previous, effect.Slide().IsModifiedFlag());
            if (current == nextMajor)
            {
                drawLine = false;
                nextMajor = AddPeriods(effect.Easing(), effect.FadeEase(), (int)effect.RepeatCount(), nextMajor, effect.Slide().IsModifiedFlag());
            }
            // A minor step that passes the boundary without hitting it exactly moves nextMajor one
            // more interval ahead.
            if (current >= nextMajor)
            {
                nextMajor = AddPeriods(effect.Easing(), effect.FadeEase(), (int)effect.RepeatCount(), nextMajor, effect.Slide().IsModifiedFlag());
            }

            float step = (float)(unitHeight * DiffInPeriodUnits(mode, current, previous, effect.Slide().IsModifiedFlag()));
            // A zero step means AddPeriods did not advance, and without this break the loop would
            // repeat forever at the same position.
            if (step == 0f)
            {
                break;
            }
            if (effect.IsLooping())
            {
                lineY += step;
            }
            else
            {
                lineY -= step;
            }

            // The loop draws only inside the rectangle and stops after the first line that falls
            // outside it.
            if (drawLine && lineY >= rect.Y && lineY <= rect.Y + rect.Height)
            {
                Layout(context, effect, flag, position, lineY, rect);
            }
            previous = current;
        }
        while (lineY >= rect.Y && lineY <= rect.Y + rect.Height);
    }

    /// <summary>
    /// Horizontal-axis variant. Labels sit above or below the line and are centred on x positions
    /// interpolated between the minimum and maximum values.
    /// </summary>
    internal static void LayoutBarLabels(RenderContext context, AnimationEffect6 effect, bool flag, float position, Rectangle rect, ChartSeries2 series)
    {
        // Nothing is drawn for a degenerate rectangle.
        if (ShapeLayoutHelper.IsDegenerateRectangle(rect))
        {
            return;
        }

        effect.Timeline().DrawLine((float)rect.X, position, (float)rect.Right, position);
        LabelPosition labelPosition = effect.MotionPath();
        float labelY = 0f;
        float gap = effect.KeyFrames().GetAlphaLevel();

        // labelY follows the same pointCount and flag rules as the vertical axis. In addition, the
        // separate layout returned by MotionPath is placed beyond the label row, below it or above
        // it by its own height.
        if (effect.pointCount == 1)
        {
            labelY = rect.Bottom + gap;
            labelPosition.GetLayout().Bounds.Y = (int)(labelY + effect.scaleY);
        }
        else if (effect.pointCount == 2)
        {
            labelY = rect.Y - gap - effect.scaleY;
            labelPosition.GetLayout().Bounds.Y = (int)labelY - labelPosition.GetLayout().Bounds.Height;
        }
        else if (effect.pointCount == 3)
        {
            if (flag)
            {
                labelY = position - gap - effect.scaleY;
                labelPosition.GetLayout().Bounds.Y = (int)labelY - labelPosition.GetLayout().Bounds.Height;
            }
            else
            {
                labelY = position + gap;
                labelPosition.GetLayout().Bounds.Y = (int)(labelY + effect.scaleY);
            }
        }

        // That layout is right-aligned to the rectangle's right edge.
        labelPosition.GetLayout().Bounds.X = rect.Right - labelPosition.GetLayout().Bounds.Width;
        ShapeTextFormat format = effect.KeyFrames();
        // The format code and source-linked flag come from the series' first sequence. Without
        // that sequence the value formatter is used instead.
        AnimationSequence2 dataPoint = series.GetSequences().GetAt(0);
        string formatCode = dataPoint != null ? dataPoint.Label() : null;
        bool sourceLinked = dataPoint != null && dataPoint.IsLinked();
        bool useLinkedFormat = false;
        if (format.IsLinkedToSource() && dataPoint != null)
        {
            useLinkedFormat = true;
        }

        ArrayList points = effect.pathPoints;
        // When IsRunning is true, the minimum, maximum and step are all moved into log space so
        // they are comparable with the stored points. ComputePow later turns each point back into
        // a display value.
        double maxValue = effect.IsRunning() ? effect.ComputeLog(effect.StartOffset()) : effect.StartOffset();
        double minValue = effect.IsRunning() ? effect.ComputeLog(effect.MoveDistance()) : effect.MoveDistance();
        double step = effect.IsRunning() ? effect.ComputeLog(effect.RepeatCount()) : effect.RepeatCount();

        // The looping case iterates backwards and mirrors the x mapping so the maximum sits at the
        // left edge.
        if (effect.IsLooping())
        {
            for (int index = points.Count - 1; index >= 0; index--)
            {
                double value = (double)points[index];
                double labelValue = effect.IsRunning() ? effect.ComputePow(value) : value;

                bool onStep;
                // Points at index 0 and 1 are tested against the following point, and later points
                // against the preceding one. A point with no follower in that branch counts as on
                // step. Points that are not exactly one step apart draw neither a label nor a
                // guide line.
                if (index - 1 > 0)
                {
                    onStep = Math.Abs(ShapeLayoutHelper.RoundDifference(value, (double)points[index - 1])) == step;
                }
                else
                {
                    onStep = index + 1 >= points.Count || Math.Abs(ShapeLayoutHelper.RoundDifference(value, (double)points[index + 1])) == step;
                }
                if (!onStep)
                {
                    continue;
                }

                // For example, with min 0, max 100, value 25, rect.X 10 and width 400, the result
                // is 10 + 0.75 × 400 = 310. The non-looping branch gives 110.
                float labelX = (float)(rect.X + (maxValue - value) / (maxValue - minValue) * rect.Width);
                if (effect.pointCount != 0)
                {
                    Color textColor = format.ForeColor();
                    // Linear values are scaled by ten to the display unit. A display unit of 3,
                    // for instance, turns 2.5 into a label of 2500.
                    if (!effect.IsRunning())
                    {
                        labelValue = labelValue * Math.Pow(10d, (int)effect.MotionPath().GetDisplayUnit());
                    }

                    string text;
                    if (useLinkedFormat)
                    {
                        text = TextBlockRenderer.FormatCellValue((object)labelValue, formatCode, sourceLinked);
                        textColor = TextBlockRenderer.ParseColorOrDefault((object)labelValue, formatCode, textColor);
                    }
                    else
                    {
                        text = FormatCellValue(effect, (object)labelValue);
                        textColor = TextBlockRenderer.ParseColorOrDefault((object)labelValue, format.Caption(), textColor);
                    }

                    // Subtracting half the label width centres the text on labelX.
                    RectangleF labelBounds = new RectangleF(labelX - effect.scaleX / 2f, labelY, effect.scaleX, effect.scaleY);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), text, format.GetRotation(), format.GetDefaultSpacing(), textColor, TextAlignment.Center, TextAlignment.Center);
                }
                // The guide line is drawn for every on-step point, even when labels are turned off
                // by a pointCount of zero.
                DrawGuideLine(context, effect, flag, labelX, position, rect);
            }
        }
        else
        {
            for (int index = 0; index < points.Count; index++)
            {
                double value = (double)points[index];
                double labelValue = effect.IsRunning() ? effect.ComputePow(value) : value;

                bool onStep;
                if (index - 1 > 0)
                {
                    onStep = Math.Abs(ShapeLayoutHelper.RoundDifference(value, (double)points[index - 1])) == step;
                }
                else
                {
                    onStep = index + 1 >= points.Count || Math.Abs(ShapeLayoutHelper.RoundDifference(value, (double)points[index + 1])) == step;
                }
                if (!onStep)
                {
                    continue;
                }

                // This is the same interpolation without the mirroring, so the minimum sits at the
                // left edge.
                float labelX = (float)(rect.X + (value - minValue) / (maxValue - minValue) * rect.Width);
                if (effect.pointCount != 0)
                {
                    Color textColor = format.ForeColor();
                    if (!effect.IsRunning())
                    {
                        labelValue = labelValue * Math.Pow(10d, (int)effect.MotionPath().GetDisplayUnit());
                    }

                    string text;
                    if (useLinkedFormat)
                    {
                        text = TextBlockRenderer.FormatCellValue((object)labelValue, formatCode, sourceLinked);
                        textColor = TextBlockRenderer.ParseColorOrDefault((object)labelValue, formatCode, textColor);
                    }
                    else
                    {
                        text = FormatCellValue(effect, (object)labelValue);
                        textColor = TextBlockRenderer.ParseColorOrDefault((object)labelValue, format.Caption(), textColor);
                    }

                    RectangleF labelBounds = new RectangleF(labelX - effect.scaleX / 2f, labelY, effect.scaleX, effect.scaleY);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), text, format.GetRotation(), format.GetDefaultSpacing(), textColor, TextAlignment.Center, TextAlignment.Center);
                }
                DrawGuideLine(context, effect, flag, labelX, position, rect);
            }
        }

        // Ticks are placed after all the labels, and the label layout is refreshed last so it sees
        // the bounds set above.
        PlaceAxisTicks(context, effect, flag, position, (float)rect.X, (float)rect.Right, rect);
        labelPosition.Refresh();
    }
}
