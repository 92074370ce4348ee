/*
 * Lays out and draws the category-axis labels of a chart area, then its tick marks and any
 * multi-level category labels. A vertical axis is handed to DrawLabels2. Otherwise the axis
 * endpoints from GeometryHelper are moved by the value axis's crossing point and split into equal
 * slots. Each slot's text comes from axis.Values, or from the category items when the style is
 * source-linked. The label box depends on whether labels sit between ticks or on them, above or
 * below the line, and whether the axis is flat, shallow or steep.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct GridRenderer
{
    /// <summary>
    /// Draws labels for count slots. bounds and isPrimary are used only by the multi-level pass at
    /// the end; an area with no series draws nothing.
    /// </summary>
    internal static void RenderNode(RenderContext context, AxisRange axis, int count, System.Drawing.Rectangle bounds, bool isPrimary)
    {
        if (axis.GetChartArea().GetSeries().IsEmpty())
        {
            return;
        }
        switch (axis.GetOrientation())
        {
            case Orientation3.Vertical:
                DrawLabels2(context, axis);
                return;
        }
        ChartArea area = axis.GetChartArea();
        area.GetPlotArea();
        System.Drawing.PointF[] points = GeometryHelper.GetAxisPoints(area);
        AxisRange valueAxis = area.GetValueAxis();
        double maximum = valueAxis.GetMaximum();
        double minimum = valueAxis.GetMinimum();
        double crossValue = valueAxis.GetCrossValue();
        bool autoCross = false;
        int offset = 0;
        // autoCross matters only later: it blocks the branches that put High labels above the
        // axis.
        if (valueAxis.GetCrossMode() == valueAxis.GetAutoCrossMode())
        {
            autoCross = true;
        }
        // Turns crossValue into a distance from the axis's starting edge. A reversed axis measures
        // it from the maximum: minimum 0, maximum 100 and cross 25 give 75 reversed and 25
        // otherwise.
        if (valueAxis.IsReversed())
        {
            crossValue = maximum - crossValue;
        }
        else
        {
            crossValue -= minimum;
        }
        // Converts the crossing value into a pixel shift within the plot height. Example: minimum
        // 0, maximum 100, cross 25 and a plot height of 200 give an offset of 50. If maximum
        // equals minimum the offset is zero.
        offset = (maximum == minimum) ? 0 : (int)(crossValue / (maximum - minimum) * (double)area.GetPlotArea().GetHeight());
        // Moves the axis line up by offset, since screen Y grows downward. The check that follows
        // runs later, so a non-negative cross position puts the line back on the unshifted
        // endpoints.
        if (offset != 0)
        {
            axis.GetAxisLine().SetLine(points[0].X, (float)(points[0].Y - offset), points[1].X, (float)(points[1].Y - offset));
        }
        if (area.GetCrossPosition() >= 0)
        {
            axis.GetAxisLine().SetLine(points[0].X, points[0].Y, points[1].X, points[1].Y);
        }
        // For High labels the endpoints themselves move up by offset, so the labels, baseY and the
        // stacked levels follow the moved line. The check at 49 does not affect this shift.
        switch (axis.GetLabelKind())
        {
            case ItemKind.High:
                {
                    PointF value = points[0];
                    value.Y -= offset;
                    points[0] = value;
                    value = points[1];
                    value.Y -= offset;
                    points[1] = value;
                    break;
                }
        }
        area.GetCategoryData();
        TextStyle2 style = axis.GetTextStyle();
        ArrayList categoryItems = area.GetCategoryData().GetItems();
        float margin = axis.GetTextStyle().GetMargin();
        // Unless labels are hidden, the gap from the line to the text also includes the tick
        // length and the label spacing.
        switch (axis.GetLabelKind())
        {
            case ItemKind.None:
                break;
            default:
                margin += axis.GetTickLength() + axis.GetLabelSpacing();
                break;
        }
        bool exp;
        if (axis.HasFixedSpacing())
        {
            exp = true;
        }
        else
        {
            exp = area.IsCrossBetween();
        }
        bool betweenTicks = exp;
        // Between-ticks layout gives each label its own slot, so 5 labels need 5 intervals.
        // On-tick layout puts labels on the boundaries, so 5 labels need 4. A single on-tick label
        // is given 1 interval so the division below does not divide by zero.
        int intervals;
        if (betweenTicks)
        {
            intervals = count;
        }
        else
        {
            intervals = count - 1;
            if (intervals == 0)
            {
                intervals = 1;
            }
        }
        // angle is the axis's absolute slope from the horizontal, in radians. A vertical line gets
        // the right-angle value at once, because the Atan form would divide by zero there.
        double slope;
        if (points[1].X == points[0].X)
        {
            slope = 1.5707963267948966;
        }
        else
        {
            slope = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        double angle = slope;
        // Slot size along each screen axis. Endpoints at X 100 and 500 with 4 intervals give stepX
        // 100. Either step can be negative when the line runs right to left or upward.
        float stepX = (float)(points[1].X - points[0].X) / (float)intervals;
        float stepY = (float)(points[1].Y - points[0].Y) / (float)intervals;
        PointF anchor = PointF.Empty;
        for (int index = 0; index < count; index++)
        {
            // A reversed axis reads the values from the end, while index still sets the screen
            // position, so the last value lands in the first slot.
            int itemIndex = index;
            if (axis.IsReversed())
            {
                itemIndex = count - 1 - index;
            }
            // A slot with no entry in axis.Values keeps empty text and the style colour, but a box
            // is still laid out and drawn for it.
            string text = "";
            Color color = style.GetColor();
            if (itemIndex < axis.Values.Count)
            {
                text = FormatCellValue(axis, axis.Values[itemIndex]);
                color = TextFormatter2.ResolveColor(axis.Values[itemIndex], style.GetNumberFormat(), color);
                // Source-linked labels replace the axis formatting with each category item's own
                // number format and date flag. Items beyond the category list fall back to an
                // empty format and are not treated as dates.
                if (style.IsSourceLinked() && categoryItems.Count > 0)
                {
                    string format;
                    if (itemIndex < categoryItems.Count)
                    {
                        format = ((LabelItem)categoryItems[itemIndex]).GetNumberFormat();
                    }
                    else
                    {
                        format = "";
                    }
                    bool isDate;
                    if (itemIndex < categoryItems.Count)
                    {
                        isDate = ((LabelItem)categoryItems[itemIndex]).IsDateValue();
                    }
                    else
                    {
                        isDate = false;
                    }
                    text = TextFormatter2.FormatValue(area.GetWorkbook(), axis.Values[itemIndex], format, isDate);
                    color = TextFormatter2.ResolveColor(axis.Values[itemIndex], format, color);
                }
            }
            // Text and colour are worked out before these checks, so skipped slots still cost a
            // formatting call. The interval test uses itemIndex, so with interval 2 the shown
            // labels are data items 0, 2, 4 even on a reversed axis.
            if (axis.GetLabelKind() == ItemKind.None)
            {
                continue;
            }
            if (itemIndex % axis.GetLabelInterval() != 0)
            {
                continue;
            }
            // If no placement branch below applies, the box stays at the origin with zero size.
            // angled is set only for flat, between-ticks labels below the line.
            RectangleF rectangleF = new RectangleF(0f, 0f, 0f, 0f);
            bool angled = false;
            if (betweenTicks)
            {
                if (area.GetCrossPosition() >= 0)
                {
                    // The 1/0 switch picks the flat-axis case when both endpoints share a Y.
                    switch ((points[0].Y == points[1].Y) ? 1 : 0)
                    {
                        case 1:
                            // The box takes the slot's left edge whichever way the axis runs. X0
                            // 500, stepX -100 and index 0 give X 400 with width 100.
                            rectangleF.X = ((stepX < 0f) ? (points[0].X + (float)(index + 1) * stepX) : (points[0].X + (float)index * stepX));
                            rectangleF.Y = points[0].Y + margin;
                            rectangleF.Width = Math.Abs(stepX);
                            rectangleF.Height = axis.LabelHeight;
                            angled = true;
                            // anchor is the slot's centre on the label line (450 in that example).
                            // It is used only when the label is drawn angled.
                            anchor.X = ((stepX < 0f) ? (rectangleF.X - stepX / 2f) : (rectangleF.X + stepX / 2f));
                            anchor.Y = rectangleF.Y;
                            break;
                        default:
                            if (angle <= Math.PI / 4.0)
                            {
                                rectangleF.X = ((stepX < 0f) ? (points[0].X + (float)(index + 1) * stepX) : (points[0].X + (float)index * stepX));
                                // On a shallow slope the box sits under the lower end of the slot,
                                // the larger of its two Y values.
                                rectangleF.Y = ((stepY > 0f) ? (points[0].Y + (float)(index + 1) * stepY) : (points[0].Y + (float)index * stepY));
                                rectangleF.Width = Math.Abs(stepX);
                                rectangleF.Height = axis.LabelHeight;
                            }
                            else
                            {
                                // On a steep slope X is taken from the slot's upper end.
                                rectangleF.X = ((stepY > 0f) ? (points[0].X + (float)index * stepX) : (points[0].X + (float)(index + 1) * stepX));
                                // A positive stepX*stepY means the line falls to the right, and
                                // the box goes left of it, shifted by its own width. Otherwise the
                                // box goes to the right. Either way the gap is scaled by
                                // sin(angle).
                                rectangleF.X = ((!(stepX * stepY <= 0f)) ? (rectangleF.X - margin * (float)Math.Sin(angle) - axis.LabelWidth) : (rectangleF.X + margin * (float)Math.Sin(angle)));
                                rectangleF.Y = ((stepY > 0f) ? (points[0].Y + (float)index * stepY) : (points[0].Y + (float)(index + 1) * stepY));
                                // Centres the box along the slot. With |stepY| 60, LabelHeight 20
                                // and a vertical axis, it moves down 20.
                                rectangleF.Y += (Math.Abs(stepY) - axis.LabelHeight) * (float)Math.Sin(angle) / 2f;
                                rectangleF.Width = axis.LabelWidth;
                                rectangleF.Height = axis.LabelHeight;
                            }
                            break;
                    }
                }
                else if (!autoCross && axis.GetLabelKind() == ItemKind.High)
                {
                    switch ((points[0].Y == points[1].Y) ? 1 : 0)
                    {
                        case 1:
                            rectangleF.X = ((stepX > 0f) ? (points[0].X + (float)index * stepX) : (points[0].X + (float)(index + 1) * stepX));
                            rectangleF.Y = points[0].Y - axis.LabelHeight - margin;
                            rectangleF.Width = Math.Abs(stepX);
                            rectangleF.Height = axis.LabelHeight;
                            break;
                        default:
                            if (angle <= Math.PI / 4.0)
                            {
                                rectangleF.X = ((stepX < 0f) ? (points[0].X + (float)(index + 1) * stepX) : (points[0].X + (float)index * stepX));
                                // Here the slot's upper end is used, and the box is then raised by
                                // its own height.
                                rectangleF.Y = ((stepY < 0f) ? (points[0].Y + (float)(index + 1) * stepY) : (points[0].Y + (float)index * stepY));
                                rectangleF.Y -= axis.LabelHeight;
                                rectangleF.Width = Math.Abs(stepX);
                                rectangleF.Height = axis.LabelHeight;
                            }
                            else
                            {
                                rectangleF.X = ((stepY < 0f) ? (points[0].X + (float)index * stepX) : (points[0].X + (float)(index + 1) * stepX));
                                // The side test is the mirror of the one at 187: the box goes left
                                // when the product is negative.
                                rectangleF.X = ((!(stepX * stepY >= 0f)) ? (rectangleF.X - margin * (float)Math.Sin(angle) - axis.LabelWidth) : (rectangleF.X + margin * (float)Math.Sin(angle)));
                                rectangleF.Y = ((stepY < 0f) ? (points[0].Y + (float)index * stepY) : (points[0].Y + (float)(index + 1) * stepY));
                                rectangleF.Y -= (Math.Abs(stepY) - axis.LabelHeight) * (float)Math.Sin(angle) / 2f;
                                rectangleF.Y -= axis.LabelHeight;
                                rectangleF.Width = axis.LabelWidth;
                                rectangleF.Height = axis.LabelHeight;
                            }
                            break;
                    }
                }
            }
            else if (area.GetCrossPosition() >= 0)
            {
                switch ((points[0].Y == points[1].Y) ? 1 : 0)
                {
                    case 1:
                        // On-tick labels are centred on tick index*stepX whichever way the axis
                        // runs. X0 100, stepX 100 and index 2 put the tick at 300 and the box from
                        // 250 to 350.
                        rectangleF.X = ((stepX < 0f) ? (points[0].X + (float)index * stepX + stepX / 2f) : (points[0].X + (float)index * stepX - stepX / 2f));
                        rectangleF.Y = points[0].Y + margin;
                        rectangleF.Width = Math.Abs(stepX);
                        rectangleF.Height = axis.LabelHeight;
                        break;
                    default:
                        if (angle <= Math.PI / 4.0)
                        {
                            rectangleF.X = points[0].X + (float)index * stepX - Math.Abs(stepX) / 2f;
                            rectangleF.Y = points[0].Y + (float)index * stepY + margin;
                            rectangleF.Width = Math.Abs(stepX);
                            rectangleF.Height = axis.LabelHeight;
                        }
                        else
                        {
                            rectangleF.X = ((stepX < 0f) ? (points[0].X + (float)index * stepX) : (points[0].X + (float)index * stepX));
                            // This uses the same left-or-right rule as 187, but measured from the
                            // tick itself.
                            rectangleF.X = ((!(stepX * stepY <= 0f)) ? (rectangleF.X - margin * (float)Math.Sin(angle) - axis.LabelWidth) : (rectangleF.X + margin * (float)Math.Sin(angle)));
                            // Centres the box vertically on the tick point.
                            rectangleF.Y = points[0].Y + (float)index * stepY - axis.LabelHeight / 2f;
                            rectangleF.Width = axis.LabelWidth;
                            rectangleF.Height = axis.LabelHeight;
                        }
                        break;
                }
            }
            else if (!autoCross && axis.GetLabelKind() == ItemKind.High)
            {
                switch ((points[0].Y == points[1].Y) ? 1 : 0)
                {
                    case 1:
                        // This is the on-tick form of the above-the-line placement: the box is
                        // centred on the tick and ends margin above the line.
                        rectangleF.X = ((stepX > 0f) ? (points[0].X + (float)index * stepX - stepX / 2f) : (points[0].X + (float)index * stepX + stepX / 2f));
                        rectangleF.Y = points[0].Y - axis.LabelHeight - margin;
                        rectangleF.Width = Math.Abs(stepX);
                        rectangleF.Height = axis.LabelHeight;
                        break;
                    default:
                        if (angle <= Math.PI / 4.0)
                        {
                            rectangleF.X = points[0].X + (float)index * stepX - Math.Abs(stepX) / 2f;
                            rectangleF.Y = points[0].Y + (float)index * stepY;
                            rectangleF.Y -= axis.LabelHeight + margin;
                            rectangleF.Width = Math.Abs(stepX);
                            rectangleF.Height = axis.LabelHeight;
                        }
                        else
                        {
                            rectangleF.X = ((stepY < 0f) ? (points[0].X + (float)index * stepX) : (points[0].X + (float)index * stepX));
                            rectangleF.X = ((!(stepX * stepY >= 0f)) ? (rectangleF.X - margin * (float)Math.Sin(angle) - axis.LabelWidth) : (rectangleF.X + margin * (float)Math.Sin(angle)));
                            rectangleF.Y = points[0].Y + (float)index * stepY - axis.LabelHeight / 2f;
                            rectangleF.Width = axis.LabelWidth;
                            rectangleF.Height = axis.LabelHeight;
                        }
                        break;
                }
            }
            // A flat between-ticks label with a rotation other than 0 or ±90 is drawn around its
            // anchor. All other labels are drawn inside their box.
            if (!angled || style.GetRotation() == 0 || style.GetRotation() == 90 || style.GetRotation() == -90)
            {
                // The height measured for the rotated text replaces the box height before drawing,
                // so the box grows or shrinks to fit the text.
                Size size = TextMeasurer2.MeasureRotated(context, text, style.GetRotation(), style.GetFont(), rectangleF.Size, TextAlignment.Center, TextAlignment.Center);
                TextMeasurer2.MeasureText(context, text, style.GetFont(), new SizeF(rectangleF.Height, rectangleF.Width));
                rectangleF.Height = size.Height;
                DrawRotatedText(context, Rectangle.Round(rectangleF), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
            }
            else
            {
                DrawAngledLabel(context, text, anchor, new SizeF(axis.LabelWidth, axis.LabelHeight), style.GetRotation(), style.GetFont(), color, axis.GetLabelAnchor());
            }
        }
        // Tick marks are drawn after the labels, using the same offset and slot count.
        DrawTickMarks(context, axis, offset, count);
        ArrayList[] levels = area.GetCategoryData().GetLevels();
        area.GetValueAxis().IsReversed();
        // baseY already includes the High-label shift applied earlier.
        float baseY = points[0].Y;
        if (levels != null && levels.Length != 0 && categoryItems.Count > 0 && axis.GetLabelKind() != ItemKind.None)
        {
            IList firstLevel = levels[0];
            LabelItem firstItem = (LabelItem)firstLevel[0];
            string firstText = TextFormatter2.FormatValue(area.GetWorkbook(), firstItem.GetValue(), firstItem.GetNumberFormat(), firstItem.IsDateValue());
            TextMeasurer2.MeasureRotated(axis.GetChartArea().GetRenderContext(), firstText, 0, style.GetFont(), new SizeF((float)bounds.Width, (float)bounds.Height), TextAlignment.Center, TextAlignment.Center);
            float startX = 0f;
            // A reversed axis starts the level rows from the opposite endpoint.
            startX = ((!axis.IsReversed()) ? points[0].X : points[1].X);
            float startY = 0f;
            // The level rows start below the axis. baseY 300, margin 10, 2 levels and LabelOffset
            // 5 give 335.
            startY = baseY + margin * (float)(levels.Length + 1) + axis.LabelOffset;
            float lineY = baseY;
            bool centered = false;
            // Level rows are laid out only on a flat axis, with centered always false and
            // justified alignment.
            if (points[0].Y == points[1].Y)
            {
                LayoutStackedItems(context, levels, startX, startY, margin, centered, axis, stepX, style, TextAlignment.Justify, lineY, bounds, isPrimary);
            }
        }
    }
}
