/*
 * Lays out a cell's labels and tick marks along the horizontal span of a rectangle. RenderItems
 * returns early on bounds that MathHelper.adux flags, and hands Depth-oriented cells to CountRows.
 * Otherwise it passes the baseline to afxi, picks a label row from placement mode cell.aqmo, and
 * splits bounds.Width into equal slots. It then walks the slots, drawing value labels and calling
 * RenderBorder and RenderRow at group boundaries, and finally hands grouped items to
 * LayoutItemColumns. RenderBorder picks the vertical segments to emit at each boundary from the
 * edge kind, the side flag and the resolved style.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellTextRenderer
{
    internal static void RenderItems(RenderContext context, CellContext2 cell, bool above, float lineY,
        Rectangle bounds, int itemCount, bool groupFlag)
    {
        if (MathHelper.adux(bounds))
        {
            return;
        }
        if (cell.__n4e07408562bedb8b60ce05c1() == Orientation3.Depth)
        {
            CountRows(context, cell, above, lineY, bounds);
            return;
        }

        // Passes a horizontal segment from bounds.X to bounds.Right at lineY to afxi before any
        // label or tick is placed.
        cell.aqnk().afxi((float)bounds.X, lineY, (float)bounds.Right, lineY);
        float labelY = 0f;
        Alignment4 labelAlignment = Alignment4.Auto;
        float labelOffset = cell.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        // Any nonzero placement mode adds cell.aqnl() and cell.aqns() to the style's base offset,
        // so labels clear the tick length.
        if (cell.aqmo != 0)
        {
            labelOffset += cell.aqnl() + cell.aqns();
        }
        float anchorY = 0f;
        if (cell.aqmo == 1)
        {
            // Mode 1 puts the label row's top labelOffset past bounds.Bottom, keeping the default
            // Auto alignment.
            labelY = bounds.Bottom + labelOffset;
            anchorY = bounds.Bottom + labelOffset;
        }
        else if (cell.aqmo == 2)
        {
            labelAlignment = Alignment4.Near;
            // Mode 2 subtracts the label height cell.aqmj as well, so the label's far edge, not
            // its top, sits labelOffset before bounds.Y; alignment becomes Near.
            labelY = bounds.Y - labelOffset - cell.aqmj;
            anchorY = bounds.Y - labelOffset;
        }
        else if (cell.aqmo == 3)
        {
            // Mode 3 places labels relative to lineY on the side chosen by the above flag, using
            // the same rules as modes 2 and 1.
            if (above)
            {
                labelY = lineY - labelOffset - cell.aqmj;
                anchorY = lineY - labelOffset;
                labelAlignment = Alignment4.Near;
            }
            else
            {
                labelY = lineY + labelOffset;
                anchorY = lineY + labelOffset;
            }
        }

        ChartArea area = cell.aqni();
        area.akbe();
        LabelStyle style = cell.__ne7f6c011776e8db7cd330b54();
        ArrayList items;
        ArrayList[] groups;
        // A nonzero cell.aqnj() selects the omm/omn item and group lists; zero selects omk/omo.
        if ((int)cell.aqnj() != 0)
        {
            items = area.akbe().omm();
            groups = area.akbe().omn();
        }
        else
        {
            items = area.akbe().omk();
            groups = area.akbe().omo();
        }

        bool showLabels = true;
        if (items != null && items.Count > 0)
        {
            Item firstItem = (Item)items[0];
            // Labels are suppressed only when __nc2356069e9d1e79ca9243781 is false, the label
            // interval is positive and the first item's text is null or empty.
            if (!cell.__nc2356069e9d1e79ca9243781() && cell.__n535fa30d7e25dd8a49f15367() > 0
                && (firstItem.__n5feceb66ffc86f38d952786c() == null
                    || firstItem.__n5feceb66ffc86f38d952786c().Equals("")))
            {
                showLabels = false;
            }
        }

        bool useItemFormats = false;
        // Item formats are used only when items is present and non-empty and this flag or groups
        // is set.
        if (style.__n4e07408562bedb8b60ce05c1() && items != null && items.Count > 0)
        {
            useItemFormats = true;
        }
        if (groups != null && groups.Length > 0 && items != null && items.Count > 0)
        {
            useItemFormats = true;
        }

        int divisions;
        int count = itemCount;
        // When cell.aqmr is set, the slot count comes from __nb17ef6d19c7a5b1ee83b907c instead of
        // the itemCount argument.
        if (cell.aqmr)
        {
            count = (int)cell.__nb17ef6d19c7a5b1ee83b907c();
        }
        // With either flag set there is one slot per item, giving centered labels; otherwise
        // labels sit on boundaries, so there is one division fewer.
        if (cell.__n5feceb66ffc86f38d952786c() || area.__ne29c9c180c6279b0b02abd6a())
        {
            divisions = count;
        }
        else
        {
            divisions = count - 1;
            // A single item would give zero divisions, so it is raised to 1 to keep step finite.
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        double step = (double)bounds.Width / (double)divisions;
        SizeF cellSize = new SizeF(cell.aqmk, cell.aqmj);
        float lastBorderX = -1f;
        float lastRowX = -1f;
        for (int index = 0; index < count; index++)
        {
            // Example: width 300 and 4 items without the flags gives divisions 3 and step 100. At
            // index 0, slotEnd is 100 - 50 = 50, slotStart is X - 50 and slotCenter is X, so each
            // label is centered on a boundary. With a flag set, step is 75, slotStart is X and
            // slotCenter is X + 37.5.
            double slotEnd = (index + 1) * step;
            if (!cell.__n5feceb66ffc86f38d952786c() && !cell.aqni().__ne29c9c180c6279b0b02abd6a())
            {
                slotEnd -= step / 2d;
            }
            float boundaryX;
            float slotStart;
            float slotCenter;
            // When __n2c624232cdd221771294dfbb is true, all positions are mirrored and measured
            // back from bounds.Right.
            if (cell.__n2c624232cdd221771294dfbb())
            {
                boundaryX = (float)(bounds.X + bounds.Width - (index + 1) * step);
                slotStart = (float)(bounds.X + bounds.Width - slotEnd);
                slotCenter = (float)(bounds.X + bounds.Width - slotEnd + step / 2d);
            }
            else
            {
                boundaryX = (float)(bounds.X + (index + 1) * step);
                slotStart = (float)(bounds.X + slotEnd - step);
                slotCenter = (float)(bounds.X + slotEnd - step / 2d);
            }

            // Only every __n535fa30d7e25dd8a49f15367-th index gets a label, and only while
            // cell.aqmn holds a value for it.
            if (cell.aqmo != 0 && index % cell.__n535fa30d7e25dd8a49f15367() == 0
                && index < cell.aqmn.Count && showLabels)
            {
                string text = "";
                Color textColor = style.__n6b86b273ff34fce19d6b804e();
                if (useItemFormats)
                {
                    // Indexes past the end of items fall back to an empty format and a false flag
                    // instead of reading out of range.
                    string format = index < items.Count
                        ? ((Item)items[index]).__nd4735e3a265e16eee03f5971()
                        : "";
                    bool isLinked = index < items.Count
                        ? ((Item)items[index]).__n6b86b273ff34fce19d6b804e()
                        : false;
                    text = TextFormatter3.xfy(area.__n3d914f9348c9cc0ff8a79716(), cell.aqmn[index], format, isLinked);
                    textColor = TextFormatter3.xfy(cell.aqmn[index], format, textColor);
                }
                else
                {
                    text = FormatCellValue(cell, cell.aqmn[index]);
                    textColor = TextFormatter3.xfy(cell.aqmn[index], style.__nd4735e3a265e16eee03f5971(), textColor);
                }

                // The label box keeps width cell.aqmk but shrinks to the measured text height when
                // that is smaller than cell.aqmj.
                float labelHeight = cell.aqmj;
                Size textSize = TextMeasurer2.afsm(context, text, style.__nef2d127de37b942baad06145(),
                    style.__n19581e27de7ced00ff1ce50b(), cellSize, Alignment4.Center, Alignment4.Center);
                if (textSize.Height < cell.aqmj)
                {
                    labelHeight = textSize.Height;
                }
                RectangleF labelRect = new RectangleF((float)(slotStart + step / 2d - cell.aqmk / 2f), labelY,
                    cell.aqmk, labelHeight);

                // A magnitude above 90 passes 0 for the value 1000, or otherwise the remainder
                // modulo 90, to __n6b86b273ff34fce19d6b804e. For example, 135 gives 45 and -120
                // gives -30.
                if (Math.Abs(style.__nef2d127de37b942baad06145()) > 90)
                {
                    if (style.__nef2d127de37b942baad06145() == 1000)
                    {
                        style.__n6b86b273ff34fce19d6b804e(0);
                    }
                    else
                    {
                        style.__n6b86b273ff34fce19d6b804e(style.__nef2d127de37b942baad06145() % 90);
                    }
                }

                // Values of 0 and ±90 go through DrawTrimmedText with a rectangle; any other value
                // goes to DrawAngledText anchored at the slot center and anchorY.
                if (style.__nef2d127de37b942baad06145() == 0
                    || style.__nef2d127de37b942baad06145() == 90
                    || style.__nef2d127de37b942baad06145() == -90)
                {
                    Alignment4 horizontalAlign = Alignment4.Center;
                    Alignment4 verticalAlign = Alignment4.Center;
                    if (style.__nef2d127de37b942baad06145() == 90 || style.__nef2d127de37b942baad06145() == -90)
                    {
                        // For ±90 the text is measured twice, once rotated and once plain in a box
                        // with width and height swapped. The rectangle is centered on the slot and
                        // moved up by half the difference between the rotated height and the plain
                        // width.
                        Size rotatedSize = TextMeasurer2.afsm(context, text, style.__nef2d127de37b942baad06145(),
                            style.__n19581e27de7ced00ff1ce50b(), labelRect.Size, horizontalAlign, verticalAlign);
                        SizeF plainSize = TextMeasurer2.afsl(context, text, style.__n19581e27de7ced00ff1ce50b(),
                            new SizeF(labelRect.Height, labelRect.Width));
                        RectangleF rotatedRect = new RectangleF((float)(slotStart + step / 2d - rotatedSize.Width / 2),
                            labelY, (float)rotatedSize.Width, (float)rotatedSize.Height);
                        rotatedRect.Y -= (rotatedSize.Height - plainSize.Width) / 2f;
                        // A rectangle narrower than the rotated height is widened to the plain
                        // text height plus one.
                        if (rotatedRect.Width < rotatedSize.Height)
                        {
                            rotatedRect.Width = plainSize.Height + 1f;
                        }
                        DrawTrimmedText(context, Rectangle.Round(rotatedRect), text, style.__nef2d127de37b942baad06145(),
                            style.__n19581e27de7ced00ff1ce50b(), textColor, horizontalAlign, verticalAlign);
                    }
                    else
                    {
                        DrawTrimmedText(context, Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(),
                            style.__n19581e27de7ced00ff1ce50b(), textColor, horizontalAlign, verticalAlign);
                    }
                }
                else
                {
                    DrawAngledText(area.__n5feceb66ffc86f38d952786c(), text, new PointF(slotCenter, anchorY),
                        new SizeF(cell.aqmk, labelHeight), style.__nef2d127de37b942baad06145(),
                        style.__n19581e27de7ced00ff1ce50b(), textColor, cell.aqnb());
                }
            }

            if (index == 0)
            {
                // The start edge gets its own border at bounds.X, or at bounds.Right when
                // mirrored, because later borders are placed only at slot ends.
                float startX = cell.__n2c624232cdd221771294dfbb() ? bounds.Right : bounds.X;
                if (startX >= bounds.X && startX <= bounds.X + bounds.Width)
                {
                    RenderBorder(context, cell, above, startX, lineY, bounds);
                }
                float tickX = startX;
                if (cell.__n2c624232cdd221771294dfbb())
                {
                    tickX += (float)(step * cell.__nb7a56873cd771f2c446d369b() / 2d);
                }
                else
                {
                    tickX -= (float)(step * cell.__nb7a56873cd771f2c446d369b() / 2d);
                }
                if (tickX > bounds.X && tickX < bounds.X + bounds.Width)
                {
                    RenderRow(context, cell, above, tickX, lineY, bounds);
                }
            }

            // Every __nb7a56873cd771f2c446d369b slots a border goes at the slot end. It is skipped
            // if within half of cell.aqnk().__n6b86b273ff34fce19d6b804e() of the last drawn
            // border, which keeps coincident marks from doubling.
            if ((index + 1) % cell.__nb7a56873cd771f2c446d369b() == 0)
            {
                if (boundaryX >= bounds.X && boundaryX <= bounds.X + bounds.Width
                    && Math.Abs(lastBorderX - boundaryX) > cell.aqnk().__n6b86b273ff34fce19d6b804e() / 2f)
                {
                    RenderBorder(context, cell, above, boundaryX, lineY, bounds);
                    lastBorderX = boundaryX;
                }
                // The row mark sits half a group back from the border. For example, with group
                // size 2 and step 100, the border at index 1 is X+200 and the mark is X+100.
                float midX = boundaryX;
                if (cell.__n2c624232cdd221771294dfbb())
                {
                    midX += (float)(step * cell.__nb7a56873cd771f2c446d369b() / 2d);
                }
                else
                {
                    midX -= (float)(step * cell.__nb7a56873cd771f2c446d369b() / 2d);
                }
                if (midX > bounds.X && midX < bounds.X + bounds.Width
                    && Math.Abs(lastRowX - midX) > cell.aqnk().__n6b86b273ff34fce19d6b804e() / 2f)
                {
                    RenderRow(context, cell, above, midX, lineY, bounds);
                    lastRowX = midX;
                }
            }
        }

        // Group labels need nonempty groups and items and a nonzero placement mode.
        if (groups == null || groups.Length <= 0 || items == null || items.Count <= 0 || cell.aqmo == 0)
        {
            return;
        }

        // The group band spans one labelOffset per group plus one. For example, 2 groups with an
        // offset of 10 give 30.
        float groupHeight = (groups.Length + 1) * labelOffset;
        IList firstGroup = groups[0];
        Item groupItem = (Item)firstGroup[0];
        // Only the first item of the first group is formatted and measured, at angle 0. Its height
        // is used only to pull the mode 3 row back toward the line.
        string groupText = TextFormatter3.xfy(area.__n3d914f9348c9cc0ff8a79716(), groupItem.__n5feceb66ffc86f38d952786c(),
            groupItem.__nd4735e3a265e16eee03f5971(), groupItem.__n6b86b273ff34fce19d6b804e());
        Size groupTextSize = TextMeasurer2.afsm(cell.aqni().__n5feceb66ffc86f38d952786c(), groupText, 0,
            style.__n19581e27de7ced00ff1ce50b(), bounds.Size, Alignment4.Center, Alignment4.Center);
        float groupLineY = 0f;
        bool groupAbove = true;
        if (cell.aqmo == 1)
        {
            labelY = bounds.Bottom + groupHeight + cell.aqmi;
            groupLineY = bounds.Bottom;
            groupAbove = false;
        }
        else if (cell.aqmo == 2)
        {
            labelY = bounds.Y - groupHeight - cell.aqmi;
            groupLineY = bounds.Y;
            groupAbove = true;
        }
        else if (cell.aqmo == 3)
        {
            if (above)
            {
                labelY = lineY - groupHeight - cell.aqmi + groupTextSize.Height;
                groupAbove = true;
            }
            else
            {
                labelY = lineY + groupHeight + cell.aqmi - groupTextSize.Height;
                groupAbove = false;
            }
            groupLineY = lineY;
        }

        float groupStartX;
        if (cell.__n2c624232cdd221771294dfbb())
        {
            groupStartX = bounds.Right;
        }
        else
        {
            groupStartX = bounds.X;
        }
        // The same step is passed on so group columns line up with the slots drawn above.
        LayoutItemColumns(context, groups, groupStartX, labelY, labelOffset, groupAbove, cell, step, style,
            labelAlignment, groupLineY, bounds, groupFlag);
    }

    private static void RenderBorder(RenderContext context, CellContext2 cell, bool above, float x, float y,
        Rectangle bounds)
    {
        // The edge kind is read from the cell itself, while the flipping flag aqmq comes from the
        // style returned by ResolveCellStyle.
        CellContext2 resolved = ResolveCellStyle(cell);
        bool drawUp = false;
        bool drawDown = false;
        switch (cell.__n3fdba35f04dc8c462986c992())
        {
            // Cross always emits both segments. Inside emits up, or down when above; Outside does
            // the reverse. A set aqmq swaps the choice for Inside and Outside. Any other kind
            // emits nothing.
            case EdgeKind.Cross:
                drawUp = true;
                drawDown = true;
                break;
            case EdgeKind.Inside:
                drawUp = true;
                if (above)
                {
                    drawUp = false;
                    drawDown = true;
                }
                if (resolved.aqmq)
                {
                    if (above)
                    {
                        drawUp = true;
                        drawDown = false;
                    }
                    else
                    {
                        drawUp = false;
                        drawDown = true;
                    }
                }
                break;
            case EdgeKind.Outside:
                drawDown = true;
                if (above)
                {
                    drawDown = false;
                    drawUp = true;
                }
                if (resolved.aqmq)
                {
                    if (above)
                    {
                        drawUp = false;
                        drawDown = true;
                    }
                    else
                    {
                        drawUp = true;
                        drawDown = false;
                    }
                }
                break;
        }
        if (drawUp)
        {
            // Each segment is cell.aqnl() long, running from y toward smaller y for up and toward
            // larger y for down.
            cell.aqnk().afxi(x, y - cell.aqnl(), x, y);
        }
        if (drawDown)
        {
            cell.aqnk().afxi(x, y, x, y + cell.aqnl());
        }
    }
}
