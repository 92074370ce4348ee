/*
 * Paints a vertical value axis for a chart: the axis line, the category labels, the category ticks
 * and extra horizontal marks between them. PaintColumn turns axis values into vertical pixel
 * positions by multiplying a per-unit height by the unit counts that CalculateDateDifference
 * returns, and uses AddDateUnits to step a value forward by an interval. Each label is formatted
 * from the category value and may be replaced by a matching chart item's text. PaintColumn calls
 * PaintSegment for each intermediate mark, and PaintSegment picks which side of the axis line the
 * mark extends to.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct DashPainter
{

    /// <summary>
    /// Draws a horizontal stroke of length oqh at height y, to the right of x, to the left of x, on
    /// both sides or on neither. The choice depends on the axis alignment, isReversed and the
    /// resolved format's opf flag.
    /// </summary>
    private static void PaintSegment(RenderContext context, ValueAxis axis, bool isReversed, float x, float y, Rectangle bounds)
    {
        Alignment3 tickMark;
        bool drawAfter;
        bool drawBefore;
        ValueAxis format;

        // The opf flag on the resolved format flips the side chosen for alignments 1 and 3, on top
        // of any flip already made by isReversed.
        format = ResolveCellFormat(axis);
        drawAfter = false;
        drawBefore = false;
        tickMark = axis.__n4523540f1504cd17100c4835();
        switch (tickMark)
        {
            // Alignment 0 draws on both sides, whatever the reversal or format flag.
            case (Alignment3)0:
                {
                    drawAfter = true;
                    drawBefore = true;
                    break;
                }
            // Alignment 1 defaults to the right. isReversed moves it to the left, and opf flips
            // the result again, so with both set it is back on the right.
            case (Alignment3)1:
                {
                    drawAfter = true;
                    if (isReversed)
                    {
                        drawAfter = false;
                        drawBefore = true;
                    }
                    if (format.opf)
                    {
                        if (isReversed)
                        {
                            drawAfter = true;
                            drawBefore = false;
                        }
                        else
                        {
                            drawAfter = false;
                            drawBefore = true;
                        }
                    }
                    break;
                }
            // Alignment 2, like any value not listed, draws nothing.
            case (Alignment3)2:
                {
                    break;
                }
            // Alignment 3 mirrors alignment 1: it defaults to the left, isReversed moves it right,
            // and opf flips the result again.
            case (Alignment3)3:
                {
                    drawBefore = true;
                    if (isReversed)
                    {
                        drawBefore = false;
                        drawAfter = true;
                    }
                    if (format.opf)
                    {
                        if (isReversed)
                        {
                            drawAfter = false;
                            drawBefore = true;
                        }
                        else
                        {
                            drawAfter = true;
                            drawBefore = false;
                        }
                    }
                    break;
                }
        }
        if (drawAfter)
        {
            // The right-hand stroke runs from x to x + oqh.
            StrokeDrawer.DrawLineSegment(context, x, y, x + axis.oqh(), y, axis.oqa());
        }
        if (drawBefore)
        {
            // The left-hand stroke runs from x - oqh to x.
            StrokeDrawer.DrawLineSegment(context, x - axis.oqh(), y, x, y, axis.oqa());
        }
    }

    /// <summary>
    /// Draws the axis line at x across the full height of bounds. It then walks the categories to
    /// draw labels and ticks, and finally steps through the value range to draw intermediate marks
    /// with PaintSegment.
    /// </summary>
    private static void PaintColumn(RenderContext context, ValueAxis axis, bool isReversed, float x, Rectangle bounds)
    {
        CellStyle5 style;
        ArrayList items;
        ArrayList[] groups;
        bool useItemText;
        bool hasItems;
        int unitCount;
        int minValue;
        int baseValue;
        AxisScale scale;
        double unitHeight;
        float stepHeight;
        float labelY;
        float tickY;
        float labelX;
        float labelOffset;
        TextAlignment labelAlign;
        string text;
        Color color = default(Color);
        float majorY;
        bool drawMajor;
        int current;
        int next;
        int step;
        float delta;
        RectangleF labelRect;

        ArrayList categories = axis.opc;
        ChartModel chart = axis.opx();
        StrokeDrawer.DrawLineSegment(context, x, bounds.Y, x, bounds.Bottom, axis.oqa());
        labelX = 0f;
        labelOffset = axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        labelAlign = (TextAlignment)8;
        // opd picks where labels go. With 1 they sit left of bounds, with 2 right of bounds and
        // left-aligned, and with 3 beside the axis line, on a side set by isReversed. With 0,
        // labelX stays 0 and no labels are drawn.
        if (axis.opd == 1)
        {
            labelX = bounds.X - axis.oow - labelOffset;
        }
        else if (axis.opd == 2)
        {
            labelX = bounds.Right + labelOffset;
            labelAlign = (TextAlignment)7;
        }
        else if (axis.opd == 3)
        {
            if (isReversed)
            {
                labelX = x + labelOffset;
                labelAlign = (TextAlignment)7;
            }
            else
            {
                // When not reversed, the label box of width oow ends labelOffset to the left of
                // the axis line.
                labelX = x - labelOffset - axis.oow;
            }
        }

        style = axis.__ne7f6c011776e8db7cd330b54();
        // opy selects which of two item lists, group arrays and text flags the chart supplies for
        // this axis.
        if ((int)(axis.opy()) != 0)
        {
            items = chart.agbb().aqqk();
            groups = chart.agbb().aqql();
            useItemText = chart.agbb().aqqe;
        }
        else
        {
            items = chart.agbb().aqqi();
            groups = chart.agbb().aqqm();
            useItemText = chart.agbb().aqqd;
        }
        hasItems = false;
        // Item lookup is enabled when items are non-empty and either the style flag is set or a
        // non-empty group array exists.
        if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
        {
            hasItems = true;
        }
        if (groups != null && groups.Length > 0 && items.Count > 0)
        {
            hasItems = true;
        }

        minValue = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
        baseValue = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
        scale = axis.__n86e50149658661312a9e0b35();
        // In this branch the range counts one extra unit, so the first and last values each get a
        // full slot. The other branch only raises a zero count to 1, which keeps the division
        // below finite.
        if (chart.agaw().__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            unitCount = CalculateDateDifference(scale, minValue, baseValue, axis.opx().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            unitCount = CalculateDateDifference(scale, minValue, baseValue, axis.opx().__n7a61b53701befdae0eeeffae());
            if (unitCount == 0)
            {
                unitCount = 1;
            }
        }
        // Pixels per unit; for example, a height of 300 over 6 units gives 50.
        unitHeight = (double)bounds.Height / (double)unitCount;
        stepHeight = 0f;
        labelY = 0f;
        // This flag sets whether positions grow downward from the top edge or upward from the
        // bottom edge. The same choice is repeated for labelY and majorY.
        if (axis.__n2c624232cdd221771294dfbb())
        {
            tickY = bounds.Y;
        }
        else
        {
            tickY = bounds.Y + bounds.Height;
        }

        for (int index = 0; index < categories.Count; index++)
        {
            // Each category is read back as an int through its string form, so the entries must be
            // integer text.
            int categoryValue = int.Parse(axis.opc[index].ToString());
            int diff = CalculateDateDifference(scale, categoryValue, baseValue, axis.opx().__n7a61b53701befdae0eeeffae());
            float offset = (float)(unitHeight * diff);
            // stepHeight is the pixel height of one interval starting at this category. tickY
            // advances by it once per category, so ticks are spaced by the interval and not placed
            // at the category's own offset.
            stepHeight = (float)(unitHeight * CalculateDateDifference(scale, AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), categoryValue, axis.opx().__n7a61b53701befdae0eeeffae()), categoryValue, axis.opx().__n7a61b53701befdae0eeeffae()));
            // Centred mode moves the label by half a unit into the middle of its slot; with
            // unitHeight 50 it moves down 25.
            if (axis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
            {
                offset += (float)(unitHeight / 2d);
            }
            if (axis.__n2c624232cdd221771294dfbb())
            {
                tickY += stepHeight;
                labelY = bounds.Y + offset;
            }
            else
            {
                tickY -= stepHeight;
                labelY = bounds.Y + bounds.Height - offset;
            }
            // Subtracting half the label height oox centres the label box on labelY.
            labelY -= axis.oox / 2f;

            // Only every n-th category is labelled, where n comes from the axis.
            if (axis.opd != 0 && index % axis.__n535fa30d7e25dd8a49f15367() == 0)
            {
                color = style.__n6b86b273ff34fce19d6b804e();
                // The default text and colour are set first. The first item whose converted value
                // equals the category replaces them, and if no item matches the defaults stay.
                if (hasItems && useItemText)
                {
                    string itemText = "";
                    bool itemFlag = false;
                    text = FormatCellValue(axis, axis.opc[index]);
                    color = TextFormatter.azyd(axis.opc[index], style.__nd4735e3a265e16eee03f5971(), color);
                    foreach (LabelItem2 item in items)
                    {
                        if (LayoutEngine2.ConvertToInt(item.__n5feceb66ffc86f38d952786c(), chart.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(axis.opc[index]))
                        {
                            itemText = item.__nd4735e3a265e16eee03f5971();
                            itemFlag = item.__n6b86b273ff34fce19d6b804e();
                            text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), axis.opc[index], itemText, itemFlag);
                            color = TextFormatter.azyd(axis.opc[index], itemText, color);
                            break;
                        }
                    }
                }
                else
                {
                    text = FormatCellValue(axis, axis.opc[index]);
                    color = TextFormatter.azyd(axis.opc[index], style.__nd4735e3a265e16eee03f5971(), color);
                }
                labelRect = new RectangleF(labelX, labelY, axis.oow, axis.oox);
                DrawRotatedText(context, Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, labelAlign, (TextAlignment)1);
            }

            // Ticks are drawn every m-th category, and only while tickY lies within the vertical
            // span of bounds.
            if (index % axis.__nb7a56873cd771f2c446d369b() == 0 && tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
            {
                DrawDashes(context, axis, isReversed, x, tickY);
            }
        }

        if (axis.__n2c624232cdd221771294dfbb())
        {
            majorY = bounds.Y;
        }
        else
        {
            majorY = bounds.Y + bounds.Height;
        }
        // current walks the value range by one interval, while next tracks the boundaries of the
        // interval that the category ticks use.
        current = baseValue;
        next = AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), baseValue, axis.opx().__n7a61b53701befdae0eeeffae());
        do
        {
            drawMajor = true;
            step = AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), current, axis.opx().__n7a61b53701befdae0eeeffae());
            // A step that lands exactly on next is not drawn, because that spot belongs to the
            // category ticks; next then moves on.
            if (step == next)
            {
                drawMajor = false;
                next = AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), next, axis.opx().__n7a61b53701befdae0eeeffae());
            }
            if (step >= next)
            {
                next = AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), next, axis.opx().__n7a61b53701befdae0eeeffae());
            }
            delta = (float)(unitHeight * CalculateDateDifference(scale, step, current, axis.opx().__n7a61b53701befdae0eeeffae()));
            // A zero step would make no progress, so the loop stops instead of repeating forever.
            if (delta == 0f)
            {
                break;
            }
            if (axis.__n2c624232cdd221771294dfbb())
            {
                majorY += delta;
            }
            else
            {
                majorY -= delta;
            }
            // Marks are painted only inside bounds, and the do-while ends after the first step
            // that leaves them.
            if (drawMajor && majorY >= bounds.Y && majorY <= bounds.Y + bounds.Height)
            {
                PaintSegment(context, axis, isReversed, x, majorY, bounds);
            }
            current = step;
        }
        while (majorY >= bounds.Y && majorY <= bounds.Y + bounds.Height);
    }
}
