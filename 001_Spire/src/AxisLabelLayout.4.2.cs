/*
 * Lays out a horizontal category axis: it draws the axis segment, places one label per category
 * (or every Nth), adds tick marks and column dividers at interval boundaries, and finally hands
 * any multi-row column labels to LayoutColumns. Vertical axes are passed to LayoutTextBlock
 * instead. The ahxi mode decides where labels sit: 1 puts them below bounds, 2 above bounds, and 3
 * beside axisY on the side chosen by flipped. ArrangeItems calls ArrangeHeader for each tick and
 * LayoutColumn for each divider, and ArrangeHeader picks the tick direction from the axis layout
 * mode, flipped and the resolved text body.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisLabelLayout
{
    internal static void ArrangeItems(RenderContext2 context, AxisScale axis, bool flipped, float axisY, Rectangle bounds, int categoryCount, bool layoutFlag)
    {
        if (MathHelper.rch(bounds))
        {
            return;
        }
        if (axis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Vertical)
        {
            LayoutTextBlock(context, axis, flipped, axisY, bounds);
            return;
        }

        // The call gets a horizontal segment at axisY that spans the full width of bounds, before
        // any label or tick is placed.
        axis.ahxy().__n5feceb66ffc86f38d952786c((float)bounds.X, axisY, (float)bounds.Right, axisY);
        float labelTop = 0f;
        Alignment alignment = Alignment.Far;
        float lineHeight = axis.ahyc().tcr();
        // When labels are shown (ahxi not 0), the row height grows by the tick length that
        // ArrangeHeader uses (ScaleByPointFour of the font size) plus a second font-based gap, so
        // labels start clear of the ticks.
        if (axis.ahxi != 0)
        {
            float fontSize = axis.ahyc().__n5feceb66ffc86f38d952786c().Size;
            lineHeight += ScaleByPointFour(fontSize) + ScaleByPointTwoEight(fontSize);
        }

        float textY = 0f;
        // Modes 1 and 3 (not flipped) keep Far alignment and place text below the reference line.
        // Modes 2 and 3 (flipped) switch to Near and also subtract ahxd from labelTop, so the
        // whole label box sits above the line.
        if (axis.ahxi == 1)
        {
            labelTop = bounds.Bottom + lineHeight;
            textY = bounds.Bottom + lineHeight;
        }
        else if (axis.ahxi == 2)
        {
            alignment = Alignment.Near;
            labelTop = bounds.Y - lineHeight - axis.ahxd;
            textY = bounds.Y - lineHeight;
        }
        else if (axis.ahxi == 3)
        {
            if (flipped)
            {
                labelTop = axisY - lineHeight - axis.ahxd;
                textY = axisY - lineHeight;
                alignment = Alignment.Near;
            }
            else
            {
                labelTop = axisY + lineHeight;
                textY = axisY + lineHeight;
            }
        }

        ChartModel2 chart = axis.ahxw();
        chart.aghe();
        TextStyle2 style = axis.ahyc();
        bool allNumeric = true;
        double parsed;
        // allNumeric stays true only if the style's format string is non-empty and parses as a
        // double, and every entry of ahxh also parses. One failure, or an empty format, makes it
        // false for every label passed to pag.
        if (axis.ahyc().__nd4735e3a265e16eee03f5971() != string.Empty && double.TryParse(axis.ahyc().__nd4735e3a265e16eee03f5971(), out parsed))
        {
            for (int i = 0; i < axis.ahxh.Count; i++)
            {
                if (!double.TryParse(axis.ahxh[i].ToString(), out parsed))
                {
                    allNumeric = false;
                    break;
                }
            }
        }
        else
        {
            allNumeric = false;
        }

        ArrayList items;
        ArrayList[] columns;
        if (axis.ahxx() != 0)
        {
            items = chart.aghe().avlx();
            columns = chart.aghe().avma();
        }
        else
        {
            items = chart.aghe().avlv();
            columns = chart.aghe().avlz();
        }

        // Labels are suppressed for the whole axis when the first item has a null or empty value,
        // the interval is positive and the axis flag checked here is false.
        bool showLabels = true;
        if (items != null && items.Count > 0)
        {
            Item firstItem = (Item)items[0];
            if (!axis.__nc2356069e9d1e79ca9243781() && axis.__n535fa30d7e25dd8a49f15367() > 0
                && (firstItem.__n5feceb66ffc86f38d952786c() == null || firstItem.__n5feceb66ffc86f38d952786c().Equals("")))
            {
                showLabels = false;
            }
        }

        // Per-item formats replace the style format whenever items exist and either the style flag
        // is set or there are column lists.
        bool useItemFormat = false;
        if (style.__n4e07408562bedb8b60ce05c1() && items != null && items.Count > 0)
        {
            useItemFormat = true;
        }
        if (columns != null && columns.Length > 0 && items != null && items.Count > 0)
        {
            useItemFormat = true;
        }

        int divisions;
        // With either flag set, each category gets its own band (divisions = count). Otherwise
        // categories sit on the division points (count - 1 gaps), and a single category is forced
        // to 1 so the width is not divided by zero.
        if (axis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            divisions = categoryCount;
        }
        else
        {
            divisions = categoryCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        // Example with width 400 and 4 categories: with a flag set, step is 100 and label 1
        // centers at X+150, the middle of its band. Without a flag, step is 133.3 and label 1
        // centers at X+133.3, on a division point.
        double step = (double)bounds.Width / (double)divisions;
        SizeF labelSize = new SizeF(axis.ahxe, axis.ahxd);
        // These start at -1 so the first tick and divider are never treated as duplicates.
        float lastHeaderX = -1f;
        float lastColumnX = -1f;
        for (int index = 0; index < categoryCount; index++)
        {
            double offset = (index + 1) * step;
            // Pulling offset back by half a step is what moves labels from band centers onto
            // division points. labelX and textX below both derive from it.
            if (!axis.__n5feceb66ffc86f38d952786c() && !axis.ahxw().__n624b60c58c9d8bfb6ff1886c())
            {
                offset -= step / 2d;
            }

            float tickX;
            float labelX;
            float textX;
            // When this axis flag is set, every x is mirrored from the right edge, so category 0
            // appears at the right.
            if (axis.__n2c624232cdd221771294dfbb())
            {
                tickX = (float)(bounds.X + bounds.Width - (index + 1) * step);
                labelX = (float)(bounds.X + bounds.Width - offset);
                textX = (float)(bounds.X + bounds.Width - offset + step / 2d);
            }
            else
            {
                tickX = (float)(bounds.X + (index + 1) * step);
                labelX = (float)(bounds.X + offset - step);
                textX = (float)(bounds.X + offset - step / 2d);
            }

            // Only every Nth category is labelled, N being the interval. For example, interval 2
            // labels indexes 0, 2 and 4, and indexes beyond ahxh.Count get none.
            if (axis.ahxi != 0 && index % axis.__n535fa30d7e25dd8a49f15367() == 0 && index < axis.ahxh.Count && showLabels)
            {
                string text;
                Color color = style.__n6b86b273ff34fce19d6b804e();
                if (useItemFormat)
                {
                    string format = index < items.Count ? ((Item)items[index]).__nd4735e3a265e16eee03f5971() : "";
                    bool showNumber = index < items.Count && ((Item)items[index]).__n6b86b273ff34fce19d6b804e();
                    text = TextFormatter.cud(axis.ahxh[index], format, showNumber);
                    color = TextFormatter.cud(axis.ahxh[index], format, color);
                }
                else
                {
                    text = pag(axis, axis.ahxh[index], allNumeric);
                    color = TextFormatter.cud(axis.ahxh[index], style.__nd4735e3a265e16eee03f5971(), color);
                }

                float height = axis.ahxd;
                Size measured = TextMeasurer2.aemw(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), labelSize, Alignment.Center, Alignment.Center);
                // The label height is the measured text height, capped at ahxd.
                if (measured.Height < axis.ahxd)
                {
                    height = measured.Height;
                }
                // This clamp keeps the label's bottom inside the chart height. Because it
                // overwrites labelTop, later labels keep the raised position too.
                if (labelTop + height > chart.__n7a61b53701befdae0eeeffae().Height)
                {
                    labelTop = chart.__n7a61b53701befdae0eeeffae().Height - height;
                }

                RectangleF labelBounds = new RectangleF((float)(labelX + step / 2d - axis.ahxe / 2f), labelTop, axis.ahxe, height);
                // Only 0, 90 and -90 degrees are drawn inside a centered rectangle. Any other
                // angle goes to DrawWrappedText anchored at (textX, textY).
                if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90 || style.__nef2d127de37b942baad06145() == -90)
                {
                    Alignment horizontal = Alignment.Center;
                    Alignment vertical = Alignment.Center;
                    if (style.__nef2d127de37b942baad06145() == 90 || style.__nef2d127de37b942baad06145() == -90)
                    {
                        Size rotatedSize = TextMeasurer2.aemw(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), labelBounds.Size, horizontal, vertical);
                        // The unrotated text is measured with width and height swapped. The
                        // rotated box is then shifted up by half the difference between its height
                        // and that text width, and widened to the text height plus 1 if it is
                        // narrower than it is tall.
                        SizeF textSize = TextMeasurer2.aemu(context, text, style.__n5feceb66ffc86f38d952786c(), new SizeF(labelBounds.Height, labelBounds.Width));
                        RectangleF rotatedBounds = new RectangleF((float)(labelX + step / 2d - rotatedSize.Width / 2), labelTop, rotatedSize.Width, rotatedSize.Height);
                        rotatedBounds.Y -= (rotatedSize.Height - textSize.Width) / 2f;
                        if (rotatedBounds.Width < rotatedSize.Height)
                        {
                            rotatedBounds.Width = textSize.Height + 1f;
                        }
                        DrawRotatedRectText(context, Rectangle.Round(rotatedBounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, horizontal, vertical);
                    }
                    else
                    {
                        DrawRotatedRectText(context, Rectangle.Round(labelBounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, horizontal, vertical);
                    }
                }
                else
                {
                    DrawWrappedText(chart.__n0b918943df0962bc7a1824c0(), text, new PointF(textX, textY), new SizeF(axis.ahxe, height), style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, axis.ahxq());
                }
            }

            // On the first category, a tick is drawn at the starting edge (inclusive of the
            // bounds). A divider is drawn half an interval's width before or after that edge, but
            // only if it lands strictly inside the bounds.
            if (index == 0)
            {
                float startX = axis.__n2c624232cdd221771294dfbb() ? bounds.Right : bounds.X;
                if (startX >= bounds.X && startX <= bounds.X + bounds.Width)
                {
                    ArrangeHeader(context, axis, flipped, startX, axisY, bounds);
                }
                float columnX = startX;
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    columnX += (float)(step * axis.__nb7a56873cd771f2c446d369b() / 2d);
                }
                else
                {
                    columnX -= (float)(step * axis.__nb7a56873cd771f2c446d369b() / 2d);
                }
                if (columnX > bounds.X && columnX < bounds.X + bounds.Width)
                {
                    LayoutColumn(context, axis, flipped, columnX, axisY, bounds);
                }
            }

            // At the end of each interval of categories, a tick and a divider are drawn. Each is
            // skipped if it falls within half of axis.ahxy().tdf() of the previous one, which
            // prevents doubled lines when positions coincide. The start tick drawn for index 0
            // does not update lastHeaderX.
            if ((index + 1) % axis.__nb7a56873cd771f2c446d369b() == 0)
            {
                if (tickX >= bounds.X && tickX <= bounds.X + bounds.Width
                    && Math.Abs(lastHeaderX - tickX) > (float)axis.ahxy().tdf() / 2f)
                {
                    ArrangeHeader(context, axis, flipped, tickX, axisY, bounds);
                    lastHeaderX = tickX;
                }
                float columnX = tickX;
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    columnX += (float)(step * axis.__nb7a56873cd771f2c446d369b() / 2d);
                }
                else
                {
                    columnX -= (float)(step * axis.__nb7a56873cd771f2c446d369b() / 2d);
                }
                if (columnX > bounds.X && columnX < bounds.X + bounds.Width
                    && Math.Abs(lastColumnX - columnX) > (float)axis.ahxy().tdf() / 2f)
                {
                    LayoutColumn(context, axis, flipped, columnX, axisY, bounds);
                    lastColumnX = columnX;
                }
            }
        }

        // Column rows are only laid out when there are both column lists and items, and labels are
        // enabled.
        if (columns == null || columns.Length <= 0 || items == null || items.Count <= 0 || axis.ahxi == 0)
        {
            return;
        }

        // The stacked column block is one row taller than the number of column lists. For example,
        // 2 lists with a lineHeight of 12 give 36.
        float columnsHeight = (columns.Length + 1) * lineHeight;
        IList firstColumn = columns[0];
        Item firstCell = (Item)firstColumn[0];
        string firstText = TextFormatter.cud(firstCell.__n5feceb66ffc86f38d952786c(), firstCell.__nd4735e3a265e16eee03f5971(), firstCell.__n6b86b273ff34fce19d6b804e());
        Size firstSize = TextMeasurer2.aemv(axis.ahxw().__n0b918943df0962bc7a1824c0(), firstText, 0, style.__n5feceb66ffc86f38d952786c(), bounds.Size, Alignment.Center, Alignment.Center);
        float baseline = 0f;
        bool above = true;
        if (axis.ahxi == 1)
        {
            labelTop = bounds.Bottom + columnsHeight + axis.ahxc;
            baseline = bounds.Bottom;
            above = false;
        }
        else if (axis.ahxi == 2)
        {
            labelTop = bounds.Y - columnsHeight - axis.ahxc;
            baseline = bounds.Y;
            above = true;
        }
        else if (axis.ahxi == 3)
        {
            // In mode 3, the first cell's measured height is subtracted from the block offset
            // (added back when flipped), so the block overlaps the label row by that height. The
            // baseline is axisY itself rather than a bounds edge.
            if (flipped)
            {
                labelTop = axisY - columnsHeight - axis.ahxc + firstSize.Height;
                above = true;
            }
            else
            {
                labelTop = axisY + columnsHeight + axis.ahxc - firstSize.Height;
                above = false;
            }
            baseline = axisY;
        }

        // Columns start from the same edge as the tick that ArrangeItems draws for index 0.
        float columnsX = axis.__n2c624232cdd221771294dfbb() ? bounds.Right : bounds.X;
        LayoutColumns(context, columns, columnsX, labelTop, lineHeight, above, axis, step, style, alignment, baseline, bounds, layoutFlag);
    }

    /// <summary>
    /// Draws one tick at (x, y). The direction is up, down or both, and the length is
    /// ScaleByPointFour of the axis font size.
    /// </summary>
    private static void ArrangeHeader(RenderContext2 context, AxisScale axis, bool flipped, float x, float y, Rectangle bounds)
    {
        AxisScale textBody = ResolveTextBody(axis);
        bool drawUp = false;
        bool drawDown = false;
        // A layout mode not matched by any case leaves both flags false, so no tick is drawn.
        switch (axis.__n3fdba35f04dc8c462986c992())
        {
            // Cross draws both directions. Inside defaults to up, or down when flipped. Outside
            // defaults to down, or up when flipped. When the resolved text body's ahxk() is true,
            // Inside and Outside each swap to the opposite of their default.
            case LayoutMode.Cross:
                drawUp = true;
                drawDown = true;
                break;
            case LayoutMode.Inside:
                drawUp = true;
                if (flipped)
                {
                    drawUp = false;
                    drawDown = true;
                }
                if (textBody.ahxk())
                {
                    if (flipped)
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
            case LayoutMode.Outside:
                drawDown = true;
                if (flipped)
                {
                    drawDown = false;
                    drawUp = true;
                }
                if (textBody.ahxk())
                {
                    if (flipped)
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

        float tickLength = ScaleByPointFour(axis.ahyc().__n5feceb66ffc86f38d952786c().Size);
        if (drawUp)
        {
            axis.ahxy().__n5feceb66ffc86f38d952786c(x, y - tickLength, x, y);
        }
        if (drawDown)
        {
            axis.ahxy().__n5feceb66ffc86f38d952786c(x, y, x, y + tickLength);
        }
    }
}
