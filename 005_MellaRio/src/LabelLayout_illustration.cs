/*
 * Draws a value axis line and its labels onto a render context. RenderLabels reads the cross scale
 * to find how far along the plot the axis crosses, and draws the axis line shifted by that
 * distance. It then splits the span between the axis end points into equal segments, one per date
 * step between the scale's minimum and maximum. For each label value it works out the text and
 * color, using a matching custom format item if there is one, places a rectangle beside that
 * value's segment according to the axis slope and side, and draws the text. Edge segments are
 * drawn last, using the same offset.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
    private static void RenderLabels(RenderContext3 A_0, AxisScale A_1)
    {
        ChartData2 chartData = A_1.GetChartData();
        chartData.GetPlotArea();
        PointF[] points = EdgePoints.GetEndPoints(chartData);
        // This flag only matters for a negative axis position, where labels are placed only when
        // the axis does not cross at the minimum.
        bool crossesAtMinimum = false;
        if (chartData.GetCrossScale().GetMinimum() == chartData.GetCrossScale().GetCrossesAt())
        {
            crossesAtMinimum = true;
        }

        // Distance from the start of the scale to the crossing value; on a reversed scale it is
        // measured from the maximum instead. For example, with min 0, max 100 and crossing at 25,
        // the distance is 25, or 75 when reversed.
        double distance;
        if (chartData.GetCrossScale().IsReversed())
        {
            distance = chartData.GetCrossScale().GetMaximum() - chartData.GetCrossScale().GetCrossesAt();
        }
        else
        {
            distance = chartData.GetCrossScale().GetCrossesAt() - chartData.GetCrossScale().GetMinimum();
        }
        // Turns the distance into pixels as a fraction of the plot length, so 25/100 of a
        // 400-pixel plot gives 100. The cast truncates toward zero.
        int offset = (int)(distance / (chartData.GetCrossScale().GetMaximum() - chartData.GetCrossScale().GetMinimum()) *
          chartData.GetPlotArea().GetLength());
        // The shifted line is drawn only when the crossing actually moves it away from the end
        // points.
        if (offset != 0)
        {
            LineDrawer.DrawLine(A_0, points[0].X, points[0].Y - offset, points[1].X, points[1].Y - offset, A_1.GetLineFormat());
        }
        if (chartData.GetAxisPosition() >= 0)
        {
            LineDrawer.DrawLine(A_0, points[0].X, points[0].Y, points[1].X, points[1].Y, A_1.GetLineFormat());
        }
        // This shift comes after both lines are drawn, so only label placement uses the shifted
        // end points.
        if (A_1.GetLabelPosition() == LayoutMode2.NextTo)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
        }

        chartData.GetNumberFormats();
        TextStyle style = A_1.GetTextStyle();
        ArrayList formatItems = chartData.GetNumberFormats().GetFormatItems();
        float labelOffset = A_1.GetTextStyle().GetLabelOffset();

        // The absolute slope angle lies between 0 and π/2. A vertical axis is set directly to
        // avoid dividing by a zero width.
        double angle;
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        // An angle at or below the threshold counts as nearly horizontal, and those labels are
        // centered above or below the line rather than pushed sideways.
        int degrees = MathUtil2.Round(180d * angle / Math.PI);
        bool isFlat = false;
        if (degrees <= MathUtil2.AngleThreshold)
        {
            isFlat = true;
        }

        int maximum = (int)A_1.GetMaximum();
        int minimum = (int)A_1.GetMinimum();
        Affine2D baseUnit = A_1.GetBaseUnit();
        // Between tick marks, each value gets its own segment, hence the extra one. On tick marks,
        // values sit on segment boundaries, and the count is kept at least 1 so the step division
        // below never divides by zero.
        bool betweenTicks = A_1.IsBetweenForced() || chartData.IsBetweenTickMarks();

        int segmentCount;
        if (betweenTicks)
        {
            segmentCount = GetDateDifference(baseUnit, maximum, minimum, A_1.GetChartData().IsDate1904()) + 1;
        }
        else
        {
            segmentCount = GetDateDifference(baseUnit, maximum, minimum, A_1.GetChartData().IsDate1904());
            if (segmentCount == 0)
            {
                segmentCount = 1;
            }
        }

        // Per-segment step along the axis. For example, x from 0 to 300 with 3 segments gives
        // stepX 100; label 1 is centered at 150 between ticks, or at 100 once the half step is
        // removed for on-tick placement.
        float stepX = (float)(points[1].X - points[0].X) / segmentCount;
        float stepY = (float)(points[1].Y - points[0].Y) / segmentCount;
        ArrayList values = A_1.LabelValues;
        // A reversed scale reads values from the end of the list, but the position still uses the
        // forward index.
        for (int index = 0; index < values.Count; index++)
        {
            int valueIndex = index;
            if (A_1.IsReversed())
            {
                valueIndex = values.Count - 1 - index;
            }
            object value = A_1.LabelValues[valueIndex];
            string text = "";
            Color color = style.GetColor();
            // The default text and color come from the axis style. The format code may replace the
            // color.
            text = FormatCellValue(A_1, value);
            color = TextFormatter.ApplyFormat(value, style.GetFormatCode(), color);
            // The first custom item whose date serial equals the value, with the value rounded by
            // Convert.ToInt32, overrides both text and color; later matches are ignored.
            if (style.UsesCustomFormats() && chartData.GetNumberFormats().HasCustomFormats)
            {
                string formatCode = "";
                bool linked = false;
                foreach (LabelItem item in formatItems)
                {
                    if (LayoutCalculator.ToDateSerial(item.GetValue(), chartData.IsDate1904()) == Convert.ToInt32(value))
                    {
                        formatCode = item.GetFormatCode();
                        linked = item.IsLinked();
                        text = TextFormatter.ApplyFormat(A_1.GetChartData().GetSourceFormat(), value, formatCode, linked);
                        color = TextFormatter.ApplyFormat(value, formatCode, color);
                        break;
                    }
                }
            }

            // With no label position, the text is still formatted but nothing is drawn.
            if (A_1.GetLabelPosition() == LayoutMode2.None)
            {
                continue;
            }

            RectangleF bounds = RectangleF.Empty;
            TextAlignment horizontal = TextAlignment.Center;
            TextAlignment vertical = TextAlignment.Center;
            // A negative axis position puts labels on the upper side, subtracting height and
            // offset. If the inner condition fails, the bounds stay empty and the size check below
            // skips drawing.
            if (chartData.GetAxisPosition() < 0)
            {
                if (!crossesAtMinimum && A_1.GetLabelPosition() == LayoutMode2.NextTo)
                {
                    // For a horizontal axis, the label is centered horizontally on its segment and
                    // placed just above the line.
                    if (points[0].Y == points[1].Y)
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f - A_1.LabelWidth / 2f;
                        bounds.Y = points[0].Y - A_1.LabelHeight - labelOffset;
                        if (!betweenTicks)
                        {
                            bounds.X -= stepX / 2f;
                        }
                        bounds.Width = A_1.LabelWidth;
                        bounds.Height = A_1.LabelHeight;
                    }
                    else if (isFlat)
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f - A_1.LabelWidth / 2f;
                        bounds.Y = points[0].Y + index * stepY + stepY / 2f;
                        bounds.Y -= labelOffset;
                        bounds.Y -= A_1.LabelHeight;
                        vertical = TextAlignment.Bottom;
                        bounds.Width = A_1.LabelWidth;
                        bounds.Height = A_1.LabelHeight;
                        if (!betweenTicks)
                        {
                            bounds.X -= stepX / 2f;
                            bounds.Y -= stepY / 2f;
                        }
                    }
                    else
                    {
                        // Sideways gap that keeps the label's mid-height clear of a sloped line,
                        // plus the offset measured along the slope. At 90 degrees, tan is huge and
                        // sin is 1, so the shift is about labelOffset.
                        float shift = (float)(A_1.LabelHeight / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
                        // The signs of the steps give the axis direction and choose which side the
                        // label goes on. The text is aligned toward the line.
                        if (stepX > 0f && stepY < 0f)
                        {
                            bounds.X = points[0].X + index * stepX + stepX / 2f - shift - A_1.LabelWidth;
                            horizontal = TextAlignment.Right;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
                            horizontal = TextAlignment.Left;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            bounds.X = points[0].X + index * stepX + stepX / 2f - shift - A_1.LabelWidth;
                            horizontal = TextAlignment.Right;
                        }
                        else
                        {
                            bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
                            horizontal = TextAlignment.Left;
                        }
                        bounds.Y = points[0].Y + index * stepY + stepY / 2f - A_1.LabelHeight / 2f;
                        bounds.Width = A_1.LabelWidth;
                        bounds.Height = A_1.LabelHeight;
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
                // A zero or positive axis position puts labels below the line, adding the offset
                // and aligning text to the top.
                if (points[0].Y == points[1].Y)
                {
                    bounds.X = points[0].X + index * stepX + stepX / 2f - A_1.LabelWidth / 2f;
                    bounds.Y = points[0].Y + labelOffset;
                    vertical = TextAlignment.Top;
                    if (!betweenTicks)
                    {
                        bounds.X -= stepX / 2f;
                    }
                    bounds.Width = A_1.LabelWidth;
                    bounds.Height = A_1.LabelHeight;
                }
                else if (isFlat)
                {
                    bounds.X = points[0].X + index * stepX + stepX / 2f - A_1.LabelWidth / 2f;
                    bounds.Y = points[0].Y + index * stepY + stepY / 2f;
                    bounds.Y += labelOffset;
                    vertical = TextAlignment.Top;
                    bounds.Width = A_1.LabelWidth;
                    bounds.Height = A_1.LabelHeight;
                    if (!betweenTicks)
                    {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                }
                else
                {
                    float shift = (float)(A_1.LabelHeight / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
                    // The sign pairs here are mirrored from the upper branch, so right- and
                    // left-side placement swap for the same direction.
                    if (stepX > 0f && stepY > 0f)
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f - shift - A_1.LabelWidth;
                        horizontal = TextAlignment.Right;
                    }
                    else if (stepX < 0f && stepY > 0f)
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
                        horizontal = TextAlignment.Left;
                    }
                    else if (stepX < 0f && stepY < 0f)
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f - shift - A_1.LabelWidth;
                        horizontal = TextAlignment.Right;
                    }
                    else
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
                        horizontal = TextAlignment.Left;
                    }
                    bounds.Y = points[0].Y + index * stepY + stepY / 2f - A_1.LabelHeight / 2f;
                    bounds.Width = A_1.LabelWidth;
                    bounds.Height = A_1.LabelHeight;
                    if (!betweenTicks)
                    {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                }
            }

            // This skips rectangles that were never set, such as those from the unplaced
            // negative-position case.
            if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f)
            {
                DrawAlignedText(A_0, Rectangle.Round(bounds), text, style.GetRotation(), style.GetFont(), color,
                  horizontal, vertical);
            }
        }
        // Edge segments are drawn after all labels and use the same crossing offset as the axis
        // line.
        DrawEdgeSegments(A_0, A_1, offset);
    }
}
