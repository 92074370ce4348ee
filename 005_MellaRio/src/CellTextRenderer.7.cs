/*
 * Draws a run of evenly spaced labels over a rectangle, with their separator lines and short tick
 * segments; when the cell reports Orientation3.Vertical the work is handed to PaintRows instead.
 * The public DrawLabels splits bounds.Height into equal steps, places each label's text from the
 * cell's aqmn values, and calls LayoutLine and the tick overload at group boundaries. When grouped
 * items exist, it then passes the level lists to the level overload. That overload draws each
 * group's text rotated 90 degrees, stepping outward one column per level, and calls the
 * nested-line overload for sub-items. The tick overload picks the side or sides from the cell's
 * EdgeKind.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellTextRenderer
{
    internal static void DrawLabels(RenderContext context, CellContext2 cell, bool reverse, float axisX, Rectangle bounds, int count)
    {
        // An early return here skips all drawing, including the level groups.
        if (MathHelper.adux(bounds))
        {
            return;
        }

        if (cell.__n4e07408562bedb8b60ce05c1() == Orientation3.Vertical)
        {
            PaintRows(context, cell, reverse, axisX, bounds);
            return;
        }

        // The main line runs the full height of bounds at axisX, before any label or tick is
        // placed.
        cell.aqnk().afxi(axisX, bounds.Y, axisX, bounds.Bottom);
        ChartArea area = cell.aqni();
        float textX = 0F;
        float anchorX = 0F;
        // This offset is the gap between the line and the text; it is reused below for the level
        // columns and as the spacing between them.
        float offset = cell.aqnl() + cell.aqns() + cell.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        // Half of aqmi; it is subtracted from textY so the text box is centred on the label
        // position rather than hanging below it.
        float halfGap = cell.aqmi / 2f;
        Alignment4 alignment = Alignment4.Right;
        // extent stays 0 for any angle other than 0 or ±90, so such labels keep Right alignment
        // unless a later branch changes it.
        float extent = 0F;
        if (cell.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 0)
        {
            extent = cell.aqmi;
        }
        else if (Math.Abs(cell.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145()) == 90)
        {
            extent = cell.aqmh;
        }

        // Example: with a Height of 12, an extent above 18 switches the text to Center alignment.
        // The aqmo == 2 branch and the reversed aqmo == 3 branch still override this with Left.
        if (extent > cell.__ne7f6c011776e8db7cd330b54().__n19581e27de7ced00ff1ce50b().Height * 1.5f)
        {
            alignment = Alignment4.Center;
        }

        // aqmo 1 puts the text box left of bounds.X, 2 right of bounds.Right, and 3 beside axisX
        // on a side set by reverse. Any other value leaves textX and anchorX at 0, and aqmo 0 also
        // suppresses text and level groups further down.
        if (cell.aqmo == 1)
        {
            textX = bounds.X - cell.aqmk - offset;
            anchorX = bounds.X - offset;
        }
        else if (cell.aqmo == 2)
        {
            textX = bounds.Right + offset;
            anchorX = bounds.Right + offset;
            alignment = Alignment4.Left;
        }
        else if (cell.aqmo == 3)
        {
            if (reverse)
            {
                textX = axisX + offset;
                anchorX = axisX + offset;
                alignment = Alignment4.Left;
            }
            else
            {
                textX = axisX - offset - cell.aqmk;
                anchorX = axisX - offset;
            }
        }

        int divisions;
        // With either flag set, each label sits in the middle of its own band, so there are count
        // bands. Otherwise labels sit on the count − 1 interval edges.
        if (cell.__n5feceb66ffc86f38d952786c() || area.__ne29c9c180c6279b0b02abd6a())
        {
            divisions = count;
        }
        else
        {
            divisions = count - 1;
            if (divisions == 0)
            {
                // With a single non-centred label, count − 1 is 0. Forcing it to 1 keeps step
                // finite and equal to the whole height.
                divisions = 1;
            }
        }

        // Example: a Height of 200 with 5 labels gives step 50 in edge mode, or 40 in centred
        // mode.
        double step = (double)bounds.Height / (double)divisions;
        LabelStyle style = cell.__ne7f6c011776e8db7cd330b54();
        ArrayList items;
        ArrayList[] levels;
        // The cell's aqnj value chooses which pair of lists from area.akbe() supplies the
        // per-index items and the grouped levels.
        if ((int)cell.aqnj() != 0)
        {
            items = area.akbe().omm();
            levels = area.akbe().omn();
        }
        else
        {
            items = area.akbe().omk();
            levels = area.akbe().omo();
        }

        bool useItems = false;
        if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
        {
            useItems = true;
        }

        for (int index = 0; index < count; index++)
        {
            // labelPos is one step ahead of the slot, and step is subtracted again below. Example,
            // edge mode, step 50: index 0 gives textY = bounds.Y. In centred mode with step 40,
            // labelPos is 60 and textY is bounds.Y + 20, the middle of the first band.
            double labelPos = (index + 1) * step;
            if (cell.__n5feceb66ffc86f38d952786c() || cell.aqni().__ne29c9c180c6279b0b02abd6a())
            {
                labelPos += step / 2d;
            }

            float lineY;
            float textY;
            float angledY;
            // The __n2c624232cdd221771294dfbb flag fixes the direction: true counts down from
            // bounds.Y, false counts up from the bottom edge.
            if (cell.__n2c624232cdd221771294dfbb())
            {
                lineY = (float)(bounds.Y + (index + 1) * step);
                textY = (float)(bounds.Y + labelPos - step);
                angledY = (float)(bounds.Y + labelPos - step);
            }
            else
            {
                lineY = (float)(bounds.Y + bounds.Height - (index + 1) * step);
                textY = (float)(bounds.Y + bounds.Height - labelPos + step);
                angledY = (float)(bounds.Y + bounds.Height - labelPos + step);
            }

            // Text is drawn only for every __n535fa30d7e25dd8a49f15367-th index that also has an
            // aqmn entry, so the other slots still get their lines and ticks but no text.
            if (cell.aqmo != 0 && index % cell.__n535fa30d7e25dd8a49f15367() == 0 && index < cell.aqmn.Count)
            {
                string text;
                Color color = style.__n6b86b273ff34fce19d6b804e();
                if (useItems)
                {
                    // When items run out before count, an empty string and false stand in for the
                    // item's values.
                    string itemText = index < items.Count ? ((Item)items[index]).__nd4735e3a265e16eee03f5971() : "";
                    bool itemFlag = index < items.Count ? ((Item)items[index]).__n6b86b273ff34fce19d6b804e() : false;
                    text = TextFormatter3.xfy(area.__n3d914f9348c9cc0ff8a79716(), cell.aqmn[index], itemText, itemFlag);
                    color = TextFormatter3.xfy(cell.aqmn[index], itemText, color);
                }
                else
                {
                    text = FormatCellValue(cell, cell.aqmn[index]);
                    color = TextFormatter3.xfy(cell.aqmn[index], style.__nd4735e3a265e16eee03f5971(), color);
                }

                RectangleF textBounds = new RectangleF(textX, textY - halfGap, cell.aqmk, cell.aqmj);
                // Angles 0 and 90 are drawn inside the fixed text box. Every other angle,
                // including −90, is drawn by DrawAngledText around the anchor point at angledY.
                if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90)
                {
                    DrawRotatedText(context, Rectangle.Round(textBounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, alignment, Alignment4.Center);
                }
                else
                {
                    DrawAngledText(context, text, new PointF(anchorX, angledY), new SizeF(cell.aqmk, cell.aqmj), style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, cell.aqnb());
                }
            }

            // The first slot also gets a line at the starting edge, so the line count is one more
            // than the number of groups.
            if (index == 0)
            {
                float startY = cell.__n2c624232cdd221771294dfbb() ? bounds.Y : bounds.Bottom;
                if (startY >= bounds.Y && startY <= bounds.Y + bounds.Height)
                {
                    LayoutLine(context, cell, reverse, axisX, startY);
                }

                float markY = startY;
                if (cell.__n2c624232cdd221771294dfbb())
                {
                    // The tick goes half a group away from the line, the middle of the group.
                    // Example: step 50 with a group size of 2 puts it 50 units from the line.
                    markY -= (float)(step * cell.__nb7a56873cd771f2c446d369b() / 2d);
                }
                else
                {
                    markY += (float)(step * cell.__nb7a56873cd771f2c446d369b() / 2d);
                }

                if (markY >= bounds.Y && markY <= bounds.Y + bounds.Height)
                {
                    DrawLabels(context, cell, reverse, axisX, markY, bounds);
                }
            }

            // A separator line follows every __nb7a56873cd771f2c446d369b labels, with its tick
            // centred on that group.
            if ((index + 1) % cell.__nb7a56873cd771f2c446d369b() == 0)
            {
                if (lineY >= bounds.Y && lineY <= bounds.Y + bounds.Height)
                {
                    LayoutLine(context, cell, reverse, axisX, lineY);
                }

                float markY = lineY;
                if (cell.__n2c624232cdd221771294dfbb())
                {
                    markY -= (float)(step * cell.__nb7a56873cd771f2c446d369b() / 2d);
                }
                else
                {
                    markY += (float)(step * cell.__nb7a56873cd771f2c446d369b() / 2d);
                }

                if (markY >= bounds.Y && markY <= bounds.Y + bounds.Height)
                {
                    DrawLabels(context, cell, reverse, axisX, markY, bounds);
                }
            }
        }

        // The level groups are drawn only when both the level array and the per-index items are
        // non-empty and aqmo is not 0.
        if (levels == null || levels.Length <= 0 || items.Count <= 0 || cell.aqmo == 0)
        {
            return;
        }

        // The level columns start beyond the width of all levels. Example: offset 4 with 2 levels
        // gives 12.
        float levelOffset = offset * (levels.Length + 1);
        bool levelReverse = false;
        float lineX = bounds.X;
        if (cell.aqmo == 1)
        {
            textX = bounds.X - cell.aqmh - levelOffset;
            levelReverse = true;
            lineX = bounds.X;
        }
        else if (cell.aqmo == 2)
        {
            textX = bounds.Right + levelOffset + cell.aqmh;
            levelReverse = false;
            lineX = bounds.Right;
        }
        else if (cell.aqmo == 3)
        {
            if (reverse)
            {
                textX = axisX + levelOffset + cell.aqmh;
                levelReverse = false;
            }
            else
            {
                textX = axisX - levelOffset - cell.aqmh;
                levelReverse = true;
            }

            lineX = axisX;
        }

        float levelStartY = cell.__n2c624232cdd221771294dfbb() ? bounds.Y : bounds.Bottom;
        DrawLabels(context, levels, levelReverse, cell, style, step, bounds, offset, lineX, textX, levelStartY);
    }

    /// <summary>
    /// Draws one column per level. Each item fills a band of SumNestedCounts(item) × step and gets
    /// its text rotated 90 degrees, centred in that band. A line runs from lineX to textX at the
    /// start of each band, and another closes the last band.
    /// </summary>
    private static void DrawLabels(RenderContext context, ArrayList[] levels, bool reverse, CellContext2 cell, LabelStyle style, double step, Rectangle bounds, float spacing, float lineX, float textX, float y)
    {
        ChartArea area = cell.aqni();
        float startY = y;
        for (int level = 0; level < levels.Length; level++)
        {
            Size size = new Size(0, 0);
            IList entries = levels[level];
            for (int index = 0; index < entries.Count; index++)
            {
                Item item = (Item)entries[index];
                int span = SumNestedCounts(item);
                float height = (float)(span * step);
                string text = TextFormatter3.xfy(area.__n3d914f9348c9cc0ff8a79716(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
                RenderContext measureContext = cell.aqni().__n5feceb66ffc86f38d952786c();
                // Measuring happens with the area's own context, and the result is reused to move
                // the column after the loop.
                size = TextMeasurer2.afsm(measureContext, text, 90, style.__n19581e27de7ced00ff1ce50b(), new SizeF(bounds.Size.Width, bounds.Size.Height), Alignment4.Center, Alignment4.Center);
                float left = reverse ? textX : textX - size.Width;
                float top;
                if (cell.__n2c624232cdd221771294dfbb())
                {
                    top = y + height / 2f - size.Height / 2;
                }
                else
                {
                    top = y - height / 2f - size.Height / 2;
                }

                RectangleF textBounds = new RectangleF(left, top, size.Width, size.Height);
                DrawRotatedText(context, Rectangle.Round(textBounds), text, 90, style.__n19581e27de7ced00ff1ce50b(), style.__n6b86b273ff34fce19d6b804e(), Alignment4.Center, Alignment4.Top);
                cell.aqnk().afxi(lineX, y, textX, y);
                if (cell.__n3fdba35f04dc8c462986c992() != EdgeKind.None && item.__nef2d127de37b942baad06145() != null)
                {
                    // Nested lines start one column beyond this text, on the side set by reverse.
                    float nestedX = reverse ? textX + (spacing + size.Width) : textX - (spacing + size.Width);
                    DrawLabels(context, item.__nef2d127de37b942baad06145(), lineX, nestedX, y, cell, step);
                }

                if (cell.__n2c624232cdd221771294dfbb())
                {
                    y += height;
                }
                else
                {
                    y -= height;
                }
            }

            cell.aqnk().afxi(lineX, y, textX, y);
            // y goes back to the start so every level spans the same range. textX then moves
            // outward by the width measured for the level's last item plus spacing; an empty level
            // moves it by spacing alone.
            y = startY;
            if (reverse)
            {
                textX = textX + size.Width + spacing;
            }
            else
            {
                textX = textX - size.Width - spacing;
            }
        }
    }

    /// <summary>
    /// Draws only lines, one at the far end of each nested item's band, from startX to endX. The
    /// bands accumulate from y in the direction set by the cell flag.
    /// </summary>
    private static void DrawLabels(RenderContext context, ItemList2 items, float startX, float endX, float y, CellContext2 cell, double step)
    {
        float height = 0;
        float lineY = y;
        for (int index = 0; index < items.Count; index++)
        {
            Item item = (Item)(object)items.__n5feceb66ffc86f38d952786c(index);
            int span = SumNestedCounts(item);
            height = (float)(span * step);
            if (cell.__n2c624232cdd221771294dfbb())
            {
                lineY = lineY + height;
            }
            else
            {
                lineY = lineY - height;
            }

            cell.aqnk().afxi(startX, lineY, endX, lineY);
        }
    }

    /// <summary>
    /// Draws a tick of length aqns() at (x, y). Both puts one on each side of x. Inside puts it on
    /// the right, or the left when reverse is set, and Outside does the opposite. The style's aqmq
    /// flag swaps the side in both of those cases. Any other EdgeKind draws nothing.
    /// </summary>
    private static void DrawLabels(RenderContext context, CellContext2 cell, bool reverse, float x, float y, Rectangle bounds)
    {
        CellContext2 style = ResolveCellStyle(cell);
        bool drawRight = false;
        bool drawLeft = false;
        EdgeKind kind = cell.__n4523540f1504cd17100c4835();
        switch (kind)
        {
            case EdgeKind.Both:
                drawRight = true;
                drawLeft = true;
                break;
            case EdgeKind.Inside:
                drawRight = true;
                if (reverse)
                {
                    drawRight = false;
                    drawLeft = true;
                }

                if (style.aqmq)
                {
                    if (reverse)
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
            case EdgeKind.Outside:
                drawLeft = true;
                if (reverse)
                {
                    drawLeft = false;
                    drawRight = true;
                }

                if (style.aqmq)
                {
                    if (reverse)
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

        if (drawRight)
        {
            cell.aqnk().afxi(x, y, x + cell.aqns(), y);
        }

        if (drawLeft)
        {
            cell.aqnk().afxi(x - cell.aqns(), y, x, y);
        }
    }
}
