/*
 * Draws a value axis line and the labels along it. It takes the two-point axis line, moves it by
 * the point where the cross axis crosses, and draws the line. It then splits the line into equal
 * steps, using the date difference between the axis maximum and minimum. For each axis value it
 * formats text and color, which a matching source format entry may override. It then picks a label
 * rectangle beside the line from the orientation and slope, and draws it. Last, the shift is
 * handed to RasterizeLine.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout3
{
    private static void DrawTextAlongPath(RenderContext3 context, ValueAxis axis)
    {
        ChartModel2 chart = axis.GetChart();
        chart.GetPlotArea();
        PointF[] line = ChartLayout3.GetPieSliceOutline(chart);

        // When orientation is negative, this flag being true stops every label from getting
        // bounds, so none is drawn.
        bool crossesAtMinimum = false;
        if (chart.GetCrossAxis().GetMinimum() == chart.GetCrossAxis().GetCrossesAt())
        {
            crossesAtMinimum = true;
        }

        double crossDistance;
        // On a reversed cross axis, the crossing distance is measured from the maximum instead of
        // the minimum.
        if (chart.GetCrossAxis().IsReversed())
        {
            crossDistance = chart.GetCrossAxis().GetMaximum() - chart.GetCrossAxis().GetCrossesAt();
        }
        else
        {
            crossDistance = chart.GetCrossAxis().GetCrossesAt() - chart.GetCrossAxis().GetMinimum();
        }
        // Converts the crossing point into pixels across the plot height. Example: cross axis
        // 0..100 crossing at 25 on a 200 px plot gives shift 50. If maximum equals minimum the
        // line is left unshifted.
        int shift = chart.GetCrossAxis().GetMaximum() == chart.GetCrossAxis().GetMinimum() ? 0 : (int)(crossDistance / (chart.GetCrossAxis().GetMaximum() - chart.GetCrossAxis().GetMinimum()) * chart.GetPlotArea().GetHeight());

        // A shifted copy is drawn only when the crossing is away from the start of the line. The
        // line at its own place is drawn only for non-negative orientation, so a negative
        // orientation with shift 0 draws no line here.
        if (shift != 0)
        {
            PenFactory.DrawLine(context, line[0].X, line[0].Y - shift, line[1].X, line[1].Y - shift, axis.GetLineFormat());
        }
        if (chart.GetOrientation() >= 0)
        {
            PenFactory.DrawLine(context, line[0].X, line[0].Y, line[1].X, line[1].Y, axis.GetLineFormat());
        }
        // Only category axes move the label baseline onto the shifted line; other kinds keep it at
        // the unshifted position.
        if (axis.GetKind() == ChartKind.Category)
        {
            line[0].Y -= shift;
            line[1].Y -= shift;
        }

        chart.GetFormatSource();
        TextStyle2 style = axis.GetTextStyle();
        ArrayList formatEntries = chart.GetFormatSource().GetFormatEntries();
        float margin = axis.GetTextStyle().GetMargin();

        // The angle is the line's slope folded into 0 to π/2. A vertical line is given π/2
        // directly to avoid dividing by zero. Example: points (0,100) and (100,0) give atan(1),
        // which is 45 degrees.
        double angle;
        if (line[1].X == line[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((line[0].Y - line[1].Y) / (line[1].X - line[0].X)));
        }
        int degrees = MathUtil.RoundToInt(180d * angle / Math.PI);
        bool nearlyHorizontal = false;
        // At or below the threshold, the label is laid out as on a level line, stepped along both
        // axes, instead of being pushed sideways.
        if (degrees <= MathUtil.AngleThreshold)
        {
            nearlyHorizontal = true;
        }

        int maximum = (int)axis.GetMaximum();
        int minimum = (int)axis.GetMinimum();
        PairedIndex baseUnit = axis.GetBaseUnit();
        bool betweenTicks;
        if (axis.ForcesBetweenTicks())
        {
            betweenTicks = true;
        }
        else
        {
            betweenTicks = chart.IsBetweenTicks();
        }

        int intervals;
        // Between ticks, each label takes the middle of an interval, so there is one more interval
        // than the date difference. Example: a difference of 4 gives 5 intervals here and 4
        // otherwise.
        if (betweenTicks)
        {
            intervals = CalculateDateDifference(baseUnit, maximum, minimum, chart.Uses1904Dates()) + 1;
        }
        else
        {
            intervals = CalculateDateDifference(baseUnit, maximum, minimum, chart.Uses1904Dates());
            // A zero count would divide the step sizes by zero, so it is raised to 1.
            if (intervals == 0)
            {
                intervals = 1;
            }
        }

        // Label i is centered at line[0] + i*step + step/2 on each axis.
        float stepX = (line[1].X - line[0].X) / intervals;
        float stepY = (line[1].Y - line[0].Y) / intervals;
        ArrayList values = axis.Values;

        for (int index = 0; index < values.Count; index++)
        {
            int valueIndex = index;
            // A reversed axis reads values from the end, but the position still uses index, so the
            // last value takes the first slot.
            if (axis.IsReversed())
            {
                valueIndex = values.Count - 1 - index;
            }

            object value = axis.Values[valueIndex];
            Color color = style.GetColor();
            string text = FormatAxisValue(axis, value);
            // The style color is the fallback, and the value and number format may replace it.
            color = TableCellPainter.ParseColorValue(value, style.GetNumberFormat(), color);

            // The first format entry whose value, converted to an integer, equals this value sets
            // the text and color; the break keeps that first match.
            if (style.IsLinkedToSource() && chart.GetFormatSource().UseSourceFormats)
            {
                foreach (ChartDataPoint2 point in formatEntries)
                {
                    if (ChartLayoutHelper.ConvertToInt32(point.GetValue(), chart.Uses1904Dates()) == Convert.ToInt32(value))
                    {
                        string numberFormat = point.GetNumberFormat();
                        bool sourceLinked = point.IsLinkedToSource();
                        text = TableCellPainter.FormatValue(value, numberFormat, sourceLinked);
                        color = TableCellPainter.ParseColorValue(value, numberFormat, color);
                        break;
                    }
                }
            }

            // Series axes compute text but never get a label rectangle.
            if (axis.GetKind() == ChartKind.Series)
            {
                continue;
            }

            RectangleF bounds = RectangleF.Empty;
            TextAlignment horizontal = TextAlignment.Center;
            TextAlignment vertical = TextAlignment.Center;

            // In negative orientation, labels sit above the line. Only category axes that do not
            // cross at the minimum are placed; all others leave bounds empty.
            if (chart.GetOrientation() < 0)
            {
                if (!crossesAtMinimum && axis.GetKind() == ChartKind.Category)
                {
                    if (line[0].Y == line[1].Y)
                    {
                        bounds.X = line[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
                        bounds.Y = line[0].Y - axis.LabelHeight - margin;
                        // Without between-ticks, the label moves back half a step so it sits on
                        // the tick mark.
                        if (!betweenTicks)
                        {
                            bounds.X -= stepX / 2f;
                        }
                        bounds.Width = axis.LabelWidth;
                        bounds.Height = axis.LabelHeight;
                    }
                    else if (nearlyHorizontal)
                    {
                        bounds.X = line[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
                        bounds.Y = line[0].Y + index * stepY + stepY / 2f;
                        bounds.Y -= margin;
                        bounds.Y -= axis.LabelHeight;
                        vertical = TextAlignment.Bottom;
                        bounds.Width = axis.LabelWidth;
                        bounds.Height = axis.LabelHeight;
                        if (!betweenTicks)
                        {
                            bounds.X -= stepX / 2f;
                            bounds.Y -= stepY / 2f;
                        }
                    }
                    else
                    {
                        // The offset moves the label sideways so that its vertical middle clears
                        // the slanted line by the margin. Example: angle 60°, label height 20,
                        // margin 5 gives 10/1.732 + 5/0.866 ≈ 11.5.
                        float offset = (float)(axis.LabelHeight / 2f / Math.Tan(angle) + margin / Math.Sin(angle));
                        float center = line[0].X + index * stepX + stepX / 2f;
                        // The signs of the steps give the line's direction. They choose the side:
                        // a right-aligned label goes left of the center, and a left-aligned label
                        // goes right of it.
                        if (stepX > 0f && stepY < 0f)
                        {
                            bounds.X = center - offset - axis.LabelWidth;
                            horizontal = TextAlignment.Right;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            bounds.X = center + offset;
                            horizontal = TextAlignment.Left;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            bounds.X = center - offset - axis.LabelWidth;
                            horizontal = TextAlignment.Right;
                        }
                        else
                        {
                            bounds.X = center + offset;
                            horizontal = TextAlignment.Left;
                        }
                        bounds.Y = line[0].Y + index * stepY + stepY / 2f - axis.LabelHeight / 2f;
                        bounds.Width = axis.LabelWidth;
                        bounds.Height = axis.LabelHeight;
                        if (!betweenTicks)
                        {
                            bounds.X -= stepX / 2f;
                            bounds.Y -= stepY / 2f;
                        }
                    }
                }
            }
            else
            {
                // Non-negative orientation mirrors the layout. Labels go below the line at Y plus
                // the margin, top-aligned, and the sign pairs for choosing a side are flipped.
                if (line[0].Y == line[1].Y)
                {
                    bounds.X = line[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
                    bounds.Y = line[0].Y + margin;
                    vertical = TextAlignment.Top;
                    if (!betweenTicks)
                    {
                        bounds.X -= stepX / 2f;
                    }
                    bounds.Width = axis.LabelWidth;
                    bounds.Height = axis.LabelHeight;
                }
                else if (nearlyHorizontal)
                {
                    bounds.X = line[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
                    bounds.Y = line[0].Y + index * stepY + stepY / 2f;
                    bounds.Y += margin;
                    vertical = TextAlignment.Top;
                    bounds.Width = axis.LabelWidth;
                    bounds.Height = axis.LabelHeight;
                    if (!betweenTicks)
                    {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                }
                else
                {
                    float offset = (float)(axis.LabelHeight / 2f / Math.Tan(angle) + margin / Math.Sin(angle));
                    float center = line[0].X + index * stepX + stepX / 2f;
                    // Same side choice as above, but with the stepY sign inverted, because labels
                    // sit on the other side of the line.
                    if (stepX > 0f && stepY > 0f)
                    {
                        bounds.X = center - offset - axis.LabelWidth;
                        horizontal = TextAlignment.Right;
                    }
                    else if (stepX < 0f && stepY > 0f)
                    {
                        bounds.X = center + offset;
                        horizontal = TextAlignment.Left;
                    }
                    else if (stepX < 0f && stepY < 0f)
                    {
                        bounds.X = center - offset - axis.LabelWidth;
                        horizontal = TextAlignment.Right;
                    }
                    else
                    {
                        bounds.X = center + offset;
                        horizontal = TextAlignment.Left;
                    }
                    bounds.Y = line[0].Y + index * stepY + stepY / 2f - axis.LabelHeight / 2f;
                    bounds.Width = axis.LabelWidth;
                    bounds.Height = axis.LabelHeight;
                    if (!betweenTicks)
                    {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                }
            }

            // Empty or zero-size bounds are skipped. This covers values that no placement branch
            // reached and labels with no measured size.
            if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f)
            {
                // The float rectangle is rounded to whole pixels before drawing.
                DrawLabel(context, Rectangle.Round(bounds), text, style.GetRotation(), style.GetFont(), color, horizontal, vertical);
            }
        }

        // The same shift is passed on so the rasterized line matches the crossing offset used
        // above.
        RasterizeLine(context, axis, shift);
    }
}
