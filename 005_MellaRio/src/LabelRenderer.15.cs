/*
 * Draws an axis line and its tick labels, placing each label beside the line according to the
 * line's slope and which side of the plot the series sits on. The cross axis's crossing value
 * becomes a pixel shift. That shift draws a second copy of the line and, for category axes, also
 * moves the label anchor points. Label text and color come from the node's label values, or from
 * per-item number formats when the style is source-linked. After the single row of labels, dashes
 * are drawn, and on a horizontal line any multi-level label data is handed to LayoutColumns below
 * the base line.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer
{
    /// <summary>
    /// Vertical axes are delegated whole to LayoutLabels. count is the number of label slots along
    /// the line, and clip is only passed through to LayoutColumns.
    /// </summary>
    internal static void DrawLabelsAlongLine(RenderContext context, LayoutNode node, int count, Rectangle bounds, bool clip)
    {
        // An empty bounds rectangle means nothing is drawn at all, not even the axis line.
        if (MathHelper3.IsEmpty(bounds))
        {
            return;
        }
        if (node.GetOrientation() == Orientation3.Vertical)
        {
            LayoutLabels(context, node);
            return;
        }

        ChartSeries series = node.GetSeries();
        series.GetPlotArea();
        PointF[] points = GeometryHelper.GetAxisLinePoints(series);
        LayoutNode crossAxis = series.GetCrossAxis();
        double maximum = crossAxis.GetMaximum();
        double minimum = crossAxis.GetMinimum();
        double crossValue = crossAxis.GetCrossesAt();
        bool crossesAtMaximum = false;
        if (crossAxis.GetCrossPosition() == crossAxis.GetMaxPosition())
        {
            crossesAtMaximum = true;
        }
        // Turns the crossing value into a distance from the axis start: measured from the maximum
        // when the cross axis is reversed, otherwise from the minimum.
        if (crossAxis.IsReversed())
        {
            crossValue = maximum - crossValue;
        }
        else
        {
            crossValue -= minimum;
        }
        // Scales that distance to pixels of plot height, with the cast truncating toward zero. For
        // example, minimum 0, maximum 100, crossing at 25 and a 200-pixel plot give (25/100)*200 =
        // 50, so the shifted line sits 50 pixels higher.
        int shift = (int)(crossValue / (maximum - minimum) * series.GetPlotArea().GetHeight());
        // The shifted copy is drawn only for a nonzero shift. The unshifted line is drawn only
        // when the series side is not negative.
        if (shift != 0)
        {
            LineRenderer.DrawLine(context, points[0].X, points[0].Y - shift, points[1].X, points[1].Y - shift, node.GetLineFormat());
        }
        if (series.GetSide() >= 0)
        {
            LineRenderer.DrawLine(context, points[0].X, points[0].Y, points[1].X, points[1].Y, node.GetLineFormat());
        }
        // Only category axes move their label anchors onto the shifted line. Later slot positions
        // and baseY therefore follow the crossing, while other axis kinds keep labels at the
        // original line.
        if (node.GetAxisKind() == AxisKind2.Category)
        {
            points[0].Y -= shift;
            points[1].Y -= shift;
        }

        series.GetCategoryData();
        TextStyle style = node.GetTextStyle();
        ArrayList items = series.GetCategoryData().GetLabelItems();
        ArrayList[] levels = series.GetCategoryData().GetLabelLevels();
        float offset = node.GetTextStyle().GetLabelOffset();
        bool betweenTicks = node.IsLabelBetweenTicks() || series.IsBetweenCategories();

        // Labels between ticks get one slot each. Labels on ticks span count-1 gaps, forced to at
        // least one so a single label does not divide by zero. For example, count 5 gives 5 or 4
        // divisions.
        int divisions;
        if (betweenTicks)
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

        double angle;
        // Angle of the line from horizontal, from 0 to π/2, taken from the absolute slope. An
        // exactly vertical line is set straight to π/2 because its slope would divide by zero.
        if (points[1].X == points[0].X)
        {
            angle = 1.5707963267948966;
        }
        else
        {
            angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        int degrees = MathHelper3.Round(angle * 180d / Math.PI);
        // The angle is rounded to whole degrees before comparing it with the threshold.
        bool nearlyHorizontal = degrees <= MathHelper3.AngleThreshold;

        // Signed per-slot steps in pixels; their signs later choose which side of a sloped line a
        // label goes on.
        float stepX = (float)(points[1].X - points[0].X) / divisions;
        float stepY = (float)(points[1].Y - points[0].Y) / divisions;
        Alignment4 horizontalAlignment = Alignment4.Center;
        Alignment4 verticalAlignment = Alignment4.Center;

        for (int index = 0; index < count; index++)
        {
            int labelIndex = index;
            // A reversed axis takes label text from the opposite end, while the slot position
            // still uses index.
            if (node.IsReversed())
            {
                labelIndex = count - 1 - index;
            }

            string text = "";
            Color color = style.GetColor();
            // Indices past the stored labels keep empty text and the style color.
            if (labelIndex < node.Labels.Count)
            {
                text = FormatCellText(node, node.Labels[labelIndex]);
                color = TextFormatter2.GetColor(node.Labels[labelIndex], style.GetNumberFormat(), color);
                // When source-linked, each item's own number format replaces the style's. Items
                // beyond the item list fall back to an empty format with linking off.
                if (style.IsSourceLinked() && items.Count > 0)
                {
                    string format = labelIndex < items.Count ? ((CellValue3)items[labelIndex]).GetNumberFormat() : "";
                    bool linked = labelIndex < items.Count ? ((CellValue3)items[labelIndex]).IsFormatLinked() : false;
                    text = TextFormatter2.Format(node.GetSeries().GetFormatProvider(), node.Labels[labelIndex], format, linked);
                    color = TextFormatter2.GetColor(node.Labels[labelIndex], format, color);
                }
            }

            // Series-kind axes never draw labels here. Otherwise only labels whose labelIndex is a
            // multiple of the interval are drawn, so a reversed axis counts the interval from the
            // far end.
            if (node.GetAxisKind() == AxisKind2.Series || labelIndex % node.GetLabelInterval() != 0)
            {
                continue;
            }

            // rect is filled only by the two placement branches below; in any other case it stays
            // empty and the label is skipped.
            RectangleF rect = RectangleF.Empty;
            horizontalAlignment = Alignment4.Center;
            verticalAlignment = Alignment4.Center;

            // A non-negative side places labels below the line, at larger Y.
            if (series.GetSide() >= 0)
            {
                if (points[0].Y == points[1].Y)
                {
                    // Centres the label in its slot. For example, x 0, stepX 50, index 2 and width
                    // 40 give 0+100+25-20 = 105, and the on-tick adjustment moves it to 80,
                    // centring it on x 100.
                    rect.X = points[0].X + index * stepX + stepX / 2f - node.LabelWidth / 2f;
                    rect.Y = points[0].Y + offset;
                    verticalAlignment = Alignment4.Top;
                    if (!betweenTicks)
                    {
                        rect.X -= stepX / 2f;
                    }
                    rect.Width = node.LabelWidth;
                    rect.Height = node.LabelHeight;
                }
                else
                {
                    // A slight slope still centres the label horizontally at the slot midpoint,
                    // with its top offset pixels below the line there.
                    if (nearlyHorizontal)
                    {
                        rect.X = points[0].X + index * stepX + stepX / 2f - node.LabelWidth / 2f;
                        rect.Y = points[0].Y + index * stepY + stepY / 2f;
                        rect.Y += offset;
                        verticalAlignment = Alignment4.Top;
                        rect.Width = node.LabelWidth;
                        rect.Height = node.LabelHeight;
                    }
                    else
                    {
                        // This is the horizontal gap at which the label's vertical centre clears
                        // the sloped line by offset pixels. For example, 45°, height 20 and offset
                        // 4 give 10 + 4/0.707, about 15.66 pixels.
                        float distance = (float)(node.LabelHeight / 2f / Math.Tan(angle) + offset / Math.Sin(angle));
                        // Left-side placements subtract the label width so the label ends at that
                        // gap and are right-aligned. Right-side placements start at the gap and
                        // are left-aligned.
                        if (stepX > 0f && stepY > 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f - distance - node.LabelWidth;
                            horizontalAlignment = Alignment4.Right;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f + distance;
                            horizontalAlignment = Alignment4.Left;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f - distance - node.LabelWidth;
                            horizontalAlignment = Alignment4.Right;
                        }
                        else
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f + distance;
                            horizontalAlignment = Alignment4.Left;
                        }
                        rect.Y = points[0].Y + index * stepY + stepY / 2f - node.LabelHeight / 2f;
                        rect.Width = node.LabelWidth;
                        rect.Height = node.LabelHeight;
                    }
                    // For on-tick labels, the anchor moves back half a step along both axes so it
                    // sits at a tick point rather than a slot midpoint.
                    if (!betweenTicks)
                    {
                        rect.X -= stepX / 2f;
                        rect.Y -= stepY / 2f;
                    }
                }
            }
            else if (!crossesAtMaximum && node.GetAxisKind() == AxisKind2.Category)
            {
                // Reached for a negative side on category axes not crossing at the cross axis's
                // maximum position. Here labels sit above the line, their bottom edge offset
                // pixels above it.
                if (points[0].Y == points[1].Y)
                {
                    rect.X = points[0].X + index * stepX + stepX / 2f - node.LabelWidth / 2f;
                    rect.Y = points[0].Y - node.LabelHeight - offset;
                    if (!betweenTicks)
                    {
                        rect.X -= stepX / 2f;
                    }
                    rect.Width = node.LabelWidth;
                    rect.Height = node.LabelHeight;
                }
                else
                {
                    if (nearlyHorizontal)
                    {
                        rect.X = points[0].X + index * stepX + stepX / 2f - node.LabelWidth / 2f;
                        rect.Y = points[0].Y + index * stepY + stepY / 2f;
                        rect.Y -= offset;
                        rect.Y -= node.LabelHeight;
                        verticalAlignment = Alignment4.Bottom;
                        rect.Width = node.LabelWidth;
                        rect.Height = node.LabelHeight;
                    }
                    else
                    {
                        float distance = (float)(node.LabelHeight / 2f / Math.Tan(angle) + offset / Math.Sin(angle));
                        // These step-sign cases mirror the below-line branch with the sign of
                        // stepY flipped, since the label is now on the other side of the line.
                        if (stepX > 0f && stepY < 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f - distance - node.LabelWidth;
                            horizontalAlignment = Alignment4.Right;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f + distance;
                            horizontalAlignment = Alignment4.Left;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f - distance - node.LabelWidth;
                            horizontalAlignment = Alignment4.Right;
                        }
                        else
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f + distance;
                            horizontalAlignment = Alignment4.Left;
                        }
                        rect.Y = points[0].Y + index * stepY + stepY / 2f - node.LabelHeight / 2f;
                        rect.Width = node.LabelWidth;
                        rect.Height = node.LabelHeight;
                    }
                    if (!betweenTicks)
                    {
                        rect.X -= stepX / 2f;
                        rect.Y -= stepY / 2f;
                    }
                }
            }

            // Only a rect with positive size is drawn, rounded to whole pixels.
            if (!rect.IsEmpty && rect.Width > 0f && rect.Height > 0f)
            {
                DrawAlignedText(context, Rectangle.Round(rect), text, style.GetRotation(), style.GetFont(), color, horizontalAlignment, verticalAlignment);
            }
        }

        // Dashes use the same pixel shift and slot count as the labels.
        DrawDashes(context, node, shift, count);
        series.GetCrossAxis().IsReversed();
        // For category axes, baseY already includes the crossing shift.
        float baseY = points[0].Y;
        verticalAlignment = Alignment4.Top;
        // Extra label levels need level data, at least one label item and a non-series axis.
        if (levels == null || levels.Length <= 0 || items.Count <= 0 || node.GetAxisKind() == AxisKind2.Series)
        {
            return;
        }

        IList firstLevel = levels[0];
        CellValue3 firstItem = (CellValue3)firstLevel[0];
        string sample = TextFormatter2.Format(node.GetSeries().GetFormatProvider(), firstItem.GetValue(), firstItem.GetNumberFormat(), firstItem.IsFormatLinked());
        TextMeasure.MeasureString(node.GetSeries().GetGraphics(), sample, 0, style.GetFont(), new SizeF((float)bounds.Width, (float)bounds.Height), Alignment4.Center, Alignment4.Center);

        float startX;
        if (node.IsReversed())
        {
            startX = points[1].X;
        }
        else
        {
            startX = points[0].X;
        }
        // The levels start below the single row of labels. For example, baseY 300, offset 4, two
        // levels and TopOffset 20 give 300 + 12 + 20 = 332.
        float top = baseY + offset * (levels.Length + 1) + node.TopOffset;
        // Only a horizontal line gets the extra levels; sloped lines stop after the first row.
        if (points[0].Y != points[1].Y)
        {
            return;
        }
        // The signed stepX is passed as a double along with the start point, top, base line and
        // bounds, with the false flag and Top alignment fixed by this caller.
        LayoutColumns(context, levels, startX, top, offset, false, node, (double)stepX, style, verticalAlignment, baseY, bounds, clip);
    }
}
