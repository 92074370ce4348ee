/*
 * Draws the labels of an axis that steps in equal slots along a straight line, together with the
 * axis line itself. The depth direction goes to a separate renderer. For the other directions, the
 * value axis settings fix how far the line is shifted. Each label then gets a rectangle placed
 * along that line, with a placement rule chosen by the crossing side, the layout mode and the
 * slope of the line. After the loop, a dashed path is drawn, and for a horizontal line any grouped
 * category labels are laid out as columns below it.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
    /// <summary>
    /// The area only gates the work here; label positions come from the axis line. The area's size
    /// is passed on to text measuring and to the column layout.
    /// </summary>
    internal static void FormatValue(RenderContext3 context, AxisScale axis, int count, Rectangle area, bool option)
    {
        if (MathUtil2.IsEmptyRect(area))
        {
            return;
        }
        // Depth axes skip all of the slot geometry below.
        if (axis.GetDirection() == Direction.Depth)
        {
            RenderLabels(context, axis);
            return;
        }

        ChartData2 chartData = axis.GetChartData();
        // The points at indexes 0 and 1 are the two ends of the axis line. Every label position
        // below is measured from point 0.
        PointF[] axisLine = EdgePoints.GetAxisLine(chartData);
        AxisScale valueAxis = chartData.GetValueAxis();
        double maximum = valueAxis.GetMaximum();
        double minimum = valueAxis.GetMinimum();
        double crossValue = valueAxis.GetCrossesAt();
        bool sameCrossMode = valueAxis.GetCrossMode() == valueAxis.GetDefaultCrossMode();
        // The crossing value becomes a distance from the plot bottom. For example, with a reversed
        // axis, max 100 and a crossing at 25, the distance is 100 - 25 = 75. Without reversal and
        // with min 10, the distance is 25 - 10 = 15.
        if (valueAxis.IsReversed())
        {
            crossValue = maximum - crossValue;
        }
        else
        {
            crossValue -= minimum;
        }
        // Pixel shift of the crossing point above the plot bottom. Example: min 0, max 100,
        // crosses at 25, plot height 200 gives (25/100)*200 = 50. If maximum equals minimum the
        // offset is zero.
        int crossOffset = (maximum == minimum) ? 0 : (int)(crossValue / (maximum - minimum) * chartData.GetPlotArea().GetHeight());
        // Subtracting the offset from Y moves this copy of the line up the screen, to where the
        // value axis crosses.
        if (crossOffset != 0)
        {
            LineDrawer.DrawLine(context, axisLine[0].X, axisLine[0].Y - crossOffset, axisLine[1].X, axisLine[1].Y - crossOffset, axis.GetLineFormat());
        }
        // A non-negative crossing side also draws the line at its unshifted position. With a
        // nonzero offset, both lines are drawn.
        if (chartData.GetCrossingSide() >= 0)
        {
            LineDrawer.DrawLine(context, axisLine[0].X, axisLine[0].Y, axisLine[1].X, axisLine[1].Y, axis.GetLineFormat());
        }
        // The endpoints are shifted only after both lines are drawn. The labels, the dashed path's
        // base and baseY then follow the shifted line.
        if (axis.GetLayoutMode() == LayoutMode2.Low)
        {
            axisLine[0].Y -= crossOffset;
            axisLine[1].Y -= crossOffset;
        }

        TextStyle textStyle = axis.GetTextStyle();
        ArrayList items = chartData.GetCategoryLabels().GetItems();
        ArrayList[] groups = chartData.GetCategoryLabels().GetGroups();
        float labelOffset = axis.GetTextStyle().GetLabelOffset();
        bool betweenCategories = axis.IsAxisBetweenCategories() || chartData.IsBetweenCategories();

        // The number of slots the line is cut into. With 5 labels between categories there are 5
        // slots, and each label is centred in one. On tick marks there are 4, and each label sits
        // on a boundary. A single label on tick marks would give 0, so that case is forced to 1 to
        // avoid dividing by zero.
        int divisions;
        if (betweenCategories)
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

        // This is the acute angle between the line and the horizontal, so direction is ignored. A
        // vertical line is set to 90 degrees directly, because its X span is zero. For example, a
        // 100-pixel rise over a 100-pixel run gives atan(1), which is 45 degrees.
        double angle;
        if (axisLine[1].X == axisLine[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((axisLine[0].Y - axisLine[1].Y) / (axisLine[1].X - axisLine[0].X)));
        }
        int angleDegrees = MathUtil2.RoundToInt(angle * 180d / Math.PI);
        bool nearlyFlat = angleDegrees <= MathUtil2.AngleThreshold;

        // The distance from one slot to the next along each axis. For example, a line from X 100
        // to X 500 with 4 divisions gives stepX = 100.
        float stepX = (axisLine[1].X - axisLine[0].X) / divisions;
        float stepY = (axisLine[1].Y - axisLine[0].Y) / divisions;

        for (int index = 0; index < count; index++)
        {
            // A reversed axis reads the labels backwards, but positions still use index. With 4
            // labels, label 3 lands in the first slot.
            int labelIndex = axis.IsReversed() ? count - 1 - index : index;
            string text = "";
            Color color = textStyle.GetColor();
            // Labels beyond the axis's label list keep empty text and the style colour.
            if (labelIndex < axis.Labels.Count)
            {
                text = FormatCellValue(axis, axis.Labels[labelIndex]);
                color = TextFormatter.ApplyFormat(axis.Labels[labelIndex], textStyle.GetNumberFormat(), color);
                // When linked to source, the matching category item's text and link flag replace
                // the plain formatted text. An index past the items uses empty text and no link.
                if (textStyle.IsLinkedToSource() && items.Count > 0)
                {
                    string itemText = labelIndex < items.Count ? ((LabelItem)items[labelIndex]).GetText() : "";
                    bool linked = labelIndex < items.Count && ((LabelItem)items[labelIndex]).IsLinked();
                    text = TextFormatter.ApplyFormat(axis.GetChartData().GetNumberFormat(), axis.Labels[labelIndex], itemText, linked);
                    color = TextFormatter.ApplyFormat(axis.Labels[labelIndex], itemText, color);
                }
            }

            // Text and colour are worked out before this check, so skipped labels still pass
            // through formatting. An interval of 2 keeps only the even label indexes.
            if (axis.GetLayoutMode() == LayoutMode2.None || labelIndex % axis.GetLabelInterval() != 0)
            {
                continue;
            }

            RectangleF labelRect = RectangleF.Empty;
            TextAlignment horizontalAlignment = TextAlignment.Center;
            TextAlignment verticalAlignment = TextAlignment.Center;

            // With a negative crossing side, labels are placed only in the low layout mode with a
            // changed cross mode. Otherwise the rectangle stays empty and the check at the end of
            // the loop draws nothing.
            if (chartData.GetCrossingSide() < 0)
            {
                if (!sameCrossMode && axis.GetLayoutMode() == LayoutMode2.Low)
                {
                    if (axisLine[0].Y == axisLine[1].Y)
                    {
                        // This is the slot centre minus half the label width. For example, with X0
                        // 100, stepX 100, index 2 and width 40, the result is 100 + 200 + 50 - 20
                        // = 330. On tick marks, half a step is taken off, giving 280, so the label
                        // is centred on the boundary at X 300.
                        labelRect.X = axisLine[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
                        // The label sits above the line, its bottom edge a label offset away from
                        // it.
                        labelRect.Y = axisLine[0].Y - axis.LabelHeight - labelOffset;
                        if (!betweenCategories)
                        {
                            labelRect.X -= stepX / 2f;
                        }
                        labelRect.Width = axis.LabelWidth;
                        labelRect.Height = axis.LabelHeight;
                    }
                    else if (nearlyFlat)
                    {
                        labelRect.X = axisLine[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
                        labelRect.Y = axisLine[0].Y + index * stepY + stepY / 2f;
                        labelRect.Y -= labelOffset;
                        labelRect.Y -= axis.LabelHeight;
                        verticalAlignment = TextAlignment.Bottom;
                        labelRect.Width = axis.LabelWidth;
                        labelRect.Height = axis.LabelHeight;
                        if (!betweenCategories)
                        {
                            labelRect.X -= stepX / 2f;
                            labelRect.Y -= stepY / 2f;
                        }
                    }
                    else
                    {
                        // This horizontal gap keeps a label's middle clear of a sloped line. For
                        // example, with label height 20, an angle of 45 degrees and a label offset
                        // of 5, the gap is 10/1 + 5/0.707, about 17.07.
                        float offset = (float)(axis.LabelHeight / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
                        // The signs of the steps give the line's direction. The label goes on the
                        // side away from the plot, so it is right-aligned when placed left of the
                        // line and left-aligned when placed right of it.
                        if (stepX > 0f && stepY < 0f)
                        {
                            labelRect.X = axisLine[0].X + index * stepX + stepX / 2f - offset - axis.LabelWidth;
                            horizontalAlignment = TextAlignment.Right;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            labelRect.X = axisLine[0].X + index * stepX + stepX / 2f + offset;
                            horizontalAlignment = TextAlignment.Left;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            labelRect.X = axisLine[0].X + index * stepX + stepX / 2f - offset - axis.LabelWidth;
                            horizontalAlignment = TextAlignment.Right;
                        }
                        else
                        {
                            labelRect.X = axisLine[0].X + index * stepX + stepX / 2f + offset;
                            horizontalAlignment = TextAlignment.Left;
                        }
                        labelRect.Y = axisLine[0].Y + index * stepY + stepY / 2f - axis.LabelHeight / 2f;
                        labelRect.Width = axis.LabelWidth;
                        labelRect.Height = axis.LabelHeight;
                        if (!betweenCategories)
                        {
                            labelRect.X -= stepX / 2f;
                            labelRect.Y -= stepY / 2f;
                        }
                    }
                }
            }
            else if (axisLine[0].Y == axisLine[1].Y)
            {
                labelRect.X = axisLine[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
                // Below the line, the label's top edge is a label offset away from it.
                labelRect.Y = axisLine[0].Y + labelOffset;
                verticalAlignment = TextAlignment.Top;
                if (!betweenCategories)
                {
                    labelRect.X -= stepX / 2f;
                }
                labelRect.Width = axis.LabelWidth;
                labelRect.Height = axis.LabelHeight;
            }
            else if (nearlyFlat)
            {
                labelRect.X = axisLine[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
                labelRect.Y = axisLine[0].Y + index * stepY + stepY / 2f;
                labelRect.Y += labelOffset;
                verticalAlignment = TextAlignment.Top;
                labelRect.Width = axis.LabelWidth;
                labelRect.Height = axis.LabelHeight;
                if (!betweenCategories)
                {
                    labelRect.X -= stepX / 2f;
                    labelRect.Y -= stepY / 2f;
                }
            }
            else
            {
                // This mirrors the sloped case above, with the label below the line. The sign
                // pairs that pick left or right are therefore swapped.
                float offset = (float)(axis.LabelHeight / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
                if (stepX > 0f && stepY > 0f)
                {
                    labelRect.X = axisLine[0].X + index * stepX + stepX / 2f - offset - axis.LabelWidth;
                    horizontalAlignment = TextAlignment.Right;
                }
                else if (stepX < 0f && stepY > 0f)
                {
                    labelRect.X = axisLine[0].X + index * stepX + stepX / 2f + offset;
                    horizontalAlignment = TextAlignment.Left;
                }
                else if (stepX < 0f && stepY < 0f)
                {
                    labelRect.X = axisLine[0].X + index * stepX + stepX / 2f - offset - axis.LabelWidth;
                    horizontalAlignment = TextAlignment.Right;
                }
                else
                {
                    labelRect.X = axisLine[0].X + index * stepX + stepX / 2f + offset;
                    horizontalAlignment = TextAlignment.Left;
                }
                labelRect.Y = axisLine[0].Y + index * stepY + stepY / 2f - axis.LabelHeight / 2f;
                labelRect.Width = axis.LabelWidth;
                labelRect.Height = axis.LabelHeight;
                if (!betweenCategories)
                {
                    labelRect.X -= stepX / 2f;
                    labelRect.Y -= stepY / 2f;
                }
            }

            // Empty or zero-sized rectangles are skipped. This covers labels that are never given
            // a position.
            if (!labelRect.IsEmpty && labelRect.Width > 0f && labelRect.Height > 0f)
            {
                DrawAlignedText(context, Rectangle.Round(labelRect), text, textStyle.GetRotation(), textStyle.GetFont(), color, horizontalAlignment, verticalAlignment);
            }
        }

        // The dashed path is drawn once, after all labels, using the same crossing offset and
        // label count.
        DrawDashedPath(context, axis, crossOffset, count);
        float baseY = axisLine[0].Y;
        TextAlignment groupAlignment = TextAlignment.Top;

        // Group columns need groups, category items and a layout mode other than None.
        if (groups == null || groups.Length <= 0 || items.Count <= 0 || axis.GetLayoutMode() == LayoutMode2.None)
        {
            return;
        }

        IList firstGroup = groups[0];
        LabelItem firstItem = (LabelItem)firstGroup[0];
        string firstText = TextFormatter.ApplyFormat(axis.GetChartData().GetNumberFormat(), firstItem.GetValue(), firstItem.GetText(), firstItem.IsLinked());
        TextMeasurer.MeasureText(axis.GetChartData().GetMeasureContext(), firstText, 0, textStyle.GetFont(), new SizeF((float)area.Width, (float)area.Height), TextAlignment.Center, TextAlignment.Center);

        float columnX = axis.IsReversed() ? axisLine[1].X : axisLine[0].X;
        // Columns start below the base line. For example, with baseY 300, offset 5, 2 groups and
        // spacing 10, the start is 300 + 5*3 + 10 = 325.
        float columnY = baseY + labelOffset * (groups.Length + 1) + axis.LabelSpacing;

        // Group columns are laid out only when the axis line is horizontal.
        if (axisLine[0].Y != axisLine[1].Y)
        {
            return;
        }
        // stepX is passed as the slot width, so the columns line up with the label slots.
        LayoutColumns(context, groups, columnX, columnY, labelOffset, false, axis, (double)stepX, textStyle, groupAlignment, baseY, area, option);
    }
}
