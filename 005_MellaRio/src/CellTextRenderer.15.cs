/*
 * Draws the text labels along one axis of a chart cell. A flag check can stop it at once, and
 * vertical orientation is handed to DrawDataLabels. Otherwise it takes the axis endpoints from
 * Geometry.ajxe, draws the axis line, and shifts the endpoints by the crossing offset. It then
 * splits the axis into equal steps and builds a rectangle for each label. The rectangle depends on
 * the label mode (between ticks or on ticks), the side chosen by area.__n59e19706d51d39f66711c265
 * or the Low kind, and the axis slope (flat, at most 45 degrees, or steeper). After the loop it
 * calls DrawHatching and, on a flat axis with item rows, hands those rows to LayoutItemColumns.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellTextRenderer
{
    /// <summary>
    /// count is the number of label slots on the axis. bounds and clip are used only after the
    /// label loop, for the caption measurement and LayoutItemColumns.
    /// </summary>
    internal static void DrawTickLabels(RenderContext context, CellContext2 cell, int count, System.Drawing.Rectangle bounds, bool clip)
    {
        if (cell.aqni().akbf().his())
        {
            return;
        }
        // Vertical orientation is drawn entirely by DrawDataLabels, so none of the geometry below
        // runs for it.
        if (cell.__n4e07408562bedb8b60ce05c1() == Orientation3.Vertical)
        {
            DrawDataLabels(context, cell);
            return;
        }

        ChartArea area = cell.aqni();
        area.akbk();
        System.Drawing.PointF[] points = Geometry.ajxe(area);
        CellContext2 axis = area.akbg();
        double maximum = axis.aqno();
        double minimum = axis.aqnp();
        double crossing = axis.aqnm();

        bool sameBounds = false;
        // sameBounds is set when the two axis values match. It later stops the Low-side branches
        // from placing labels when area.__n59e19706d51d39f66711c265 is negative.
        if (axis.__nf5ca38f748a1d6eaf726b8a4() == axis.__n5f9c4ab08cac7457e9111a30())
        {
            sameBounds = true;
        }

        // With the __n2c624232cdd221771294dfbb flag set, the crossing is measured from the
        // maximum, otherwise from the minimum. Example: maximum 10, minimum 0 and crossing 3 give
        // 7 in the first case and 3 in the second.
        if (axis.__n2c624232cdd221771294dfbb())
        {
            crossing = maximum - crossing;
        }
        else
        {
            crossing -= minimum;
        }

        // Converts the crossing point into pixels along the axis length. Example: maximum 10,
        // minimum 0, crossing 2.5 and a length of 200 give an offset of 50. Equal maximum and
        // minimum give an offset of zero.
        int offset = (maximum == minimum) ? 0 : (int)(crossing / (maximum - minimum) * area.akbk().afti());
        // Screen Y grows downward, so subtracting offset moves the drawn line up by that many
        // pixels. A zero offset draws no shifted line.
        if (offset != 0)
        {
            cell.aqnk().afxi(points[0].X, points[0].Y - offset, points[1].X, points[1].Y - offset);
        }
        if (area.__n59e19706d51d39f66711c265() >= 0)
        {
            cell.aqnk().afxi(points[0].X, points[0].Y, points[1].X, points[1].Y);
        }
        // For the Low kind the endpoints follow the shifted line, so every label position computed
        // later sits against it rather than the unshifted one.
        if (cell.__n6f4b6612125fb3a0daecd279() == AxisKind2.Low)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
        }

        area.akbe();
        LabelStyle style = cell.__ne7f6c011776e8db7cd330b54();
        System.Collections.ArrayList items = area.akbe().omk();
        // spacing is the style gap plus aqnl and aqns when the kind is not None. It separates
        // labels from the line and is reused for the item rows at the end.
        float spacing = cell.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        if (cell.__n6f4b6612125fb3a0daecd279() != AxisKind2.None)
        {
            spacing += cell.aqnl() + cell.aqns();
        }

        bool betweenTicks = cell.__n5feceb66ffc86f38d952786c() || area.__ne29c9c180c6279b0b02abd6a();

        // Between-tick labels each fill one slot, so there are count slots. On-tick labels sit on
        // count points with count - 1 gaps between them. Example: count 5 on a 200 px axis gives
        // steps of 50 with labels at 0, 50, 100, 150 and 200. A count of 1 would give zero gaps
        // and a division by zero, so it is raised to 1.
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

        // angle is the axis slope from horizontal, in the range 0 to pi/2. A vertical axis is set
        // to pi/2 directly to avoid dividing by a zero width. Example: dx 100 and dy 100 give
        // pi/4, which still takes the shallow branches below.
        double angle;
        if (points[1].X == points[0].X)
        {
            angle = System.Math.PI / 2;
        }
        else
        {
            angle = System.Math.Atan(System.Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }

        // stepX and stepY are negative when points[1] lies left of or above points[0]. The
        // branches below test their signs to find the left or top edge of each slot.
        float stepX = (points[1].X - points[0].X) / divisions;
        float stepY = (points[1].Y - points[0].Y) / divisions;
        System.Drawing.PointF anchor = System.Drawing.PointF.Empty;

        for (int index = 0; index < count; index++)
        {
            int itemIndex = index;
            // With the flag set, the items are read in reverse while positions still advance by
            // index, so the last item lands at the first position.
            if (cell.__n2c624232cdd221771294dfbb())
            {
                itemIndex = count - 1 - index;
            }

            // When itemIndex is beyond aqmn, text stays empty and color keeps the style default.
            string text = "";
            System.Drawing.Color color = style.__n6b86b273ff34fce19d6b804e();
            if (itemIndex < cell.aqmn.Count)
            {
                text = FormatCellValue(cell, cell.aqmn[itemIndex]);
                color = TextFormatter3.xfy(cell.aqmn[itemIndex], style.__nd4735e3a265e16eee03f5971(), color);
                if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
                {
                    // Missing entries in items fall back to an empty format and false.
                    string format = itemIndex < items.Count ? ((Item)items[itemIndex]).__nd4735e3a265e16eee03f5971() : "";
                    bool linked = itemIndex < items.Count ? ((Item)items[itemIndex]).__n6b86b273ff34fce19d6b804e() : false;
                    text = TextFormatter3.xfy(area.__n3d914f9348c9cc0ff8a79716(), cell.aqmn[itemIndex], format, linked);
                    color = TextFormatter3.xfy(cell.aqmn[itemIndex], format, color);
                }
            }

            // Text is computed before this skip test. Only indices divisible by
            // __n535fa30d7e25dd8a49f15367 are drawn, so a value of 3 draws 0, 3, 6 and so on.
            if (cell.__n6f4b6612125fb3a0daecd279() == AxisKind2.None || itemIndex % cell.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }

            // labelBounds stays zero-sized when none of the side branches below match.
            System.Drawing.RectangleF labelBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            bool centered = false;

            if (betweenTicks)
            {
                if (area.__n59e19706d51d39f66711c265() >= 0)
                {
                    if (points[0].Y == points[1].Y)
                    {
                        // The slot runs from index to index + 1 steps, and its left edge is
                        // whichever end is smaller. Example: X 0 and stepX 50 at index 2 give X
                        // 100, width 50 and anchor 125. stepX -50 gives X -150 and anchor -125.
                        // Only this flat between-ticks case sets centered and anchor.
                        labelBounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
                        labelBounds.Y = points[0].Y + spacing;
                        labelBounds.Width = System.Math.Abs(stepX);
                        labelBounds.Height = cell.aqmj;
                        centered = true;
                        anchor.X = stepX < 0f ? labelBounds.X - stepX / 2f : labelBounds.X + stepX / 2f;
                        anchor.Y = labelBounds.Y;
                    }
                    else if (angle <= System.Math.PI / 4)
                    {
                        labelBounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
                        labelBounds.Y = stepY > 0f ? points[0].Y + (index + 1) * stepY : points[0].Y + index * stepY;
                        labelBounds.Width = System.Math.Abs(stepX);
                        labelBounds.Height = cell.aqmj;
                    }
                    else
                    {
                        // On steep axes the label sits beside the line, pushed out by spacing *
                        // sin(angle). The sign of stepX * stepY picks the side: it moves right
                        // when the product is at most 0, otherwise left, also losing the width
                        // aqmk. Y is centered within the slot's vertical extent.
                        labelBounds.X = stepY > 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
                        labelBounds.X = stepX * stepY <= 0f ? labelBounds.X + spacing * (float)System.Math.Sin(angle) : labelBounds.X - spacing * (float)System.Math.Sin(angle) - cell.aqmk;
                        labelBounds.Y = stepY > 0f ? points[0].Y + index * stepY : points[0].Y + (index + 1) * stepY;
                        labelBounds.Y += (System.Math.Abs(stepY) - cell.aqmj) * (float)System.Math.Sin(angle) / 2f;
                        labelBounds.Width = cell.aqmk;
                        labelBounds.Height = cell.aqmj;
                    }
                }
                else if (!sameBounds && cell.__n6f4b6612125fb3a0daecd279() == AxisKind2.Low)
                {
                    // On the Low side labels go above the line, so Y subtracts the label height as
                    // well as spacing.
                    if (points[0].Y == points[1].Y)
                    {
                        labelBounds.X = stepX > 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
                        labelBounds.Y = points[0].Y - cell.aqmj - spacing;
                        labelBounds.Width = System.Math.Abs(stepX);
                        labelBounds.Height = cell.aqmj;
                    }
                    else if (angle <= System.Math.PI / 4)
                    {
                        labelBounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
                        labelBounds.Y = stepY < 0f ? points[0].Y + (index + 1) * stepY : points[0].Y + index * stepY;
                        labelBounds.Y -= cell.aqmj;
                        labelBounds.Width = System.Math.Abs(stepX);
                        labelBounds.Height = cell.aqmj;
                    }
                    else
                    {
                        labelBounds.X = stepY < 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
                        labelBounds.X = stepX * stepY >= 0f ? labelBounds.X + spacing * (float)System.Math.Sin(angle) : labelBounds.X - spacing * (float)System.Math.Sin(angle) - cell.aqmk;
                        labelBounds.Y = stepY < 0f ? points[0].Y + index * stepY : points[0].Y + (index + 1) * stepY;
                        labelBounds.Y -= (System.Math.Abs(stepY) - cell.aqmj) * (float)System.Math.Sin(angle) / 2f;
                        labelBounds.Y -= cell.aqmj;
                        labelBounds.Width = cell.aqmk;
                        labelBounds.Height = cell.aqmj;
                    }
                }
            }
            else
            {
                if (area.__n59e19706d51d39f66711c265() >= 0)
                {
                    if (points[0].Y == points[1].Y)
                    {
                        // On-tick labels are centered on the tick point itself. Example: X 0 and
                        // stepX 50 at index 2 span 75 to 125, around 100. stepX -50 spans -125 to
                        // -75, around -100.
                        labelBounds.X = stepX < 0f ? points[0].X + index * stepX + stepX / 2f : points[0].X + index * stepX - stepX / 2f;
                        labelBounds.Y = points[0].Y + spacing;
                        labelBounds.Width = System.Math.Abs(stepX);
                        labelBounds.Height = cell.aqmj;
                    }
                    else if (angle <= System.Math.PI / 4)
                    {
                        labelBounds.X = points[0].X + index * stepX - System.Math.Abs(stepX) / 2f;
                        labelBounds.Y = points[0].Y + index * stepY + spacing;
                        labelBounds.Width = System.Math.Abs(stepX);
                        labelBounds.Height = cell.aqmj;
                    }
                    else
                    {
                        labelBounds.X = points[0].X + index * stepX;
                        labelBounds.X = stepX * stepY <= 0f ? labelBounds.X + spacing * (float)System.Math.Sin(angle) : labelBounds.X - spacing * (float)System.Math.Sin(angle) - cell.aqmk;
                        // Steep on-tick labels are centered vertically on the tick by subtracting
                        // half of aqmj.
                        labelBounds.Y = points[0].Y + index * stepY - cell.aqmj / 2f;
                        labelBounds.Width = cell.aqmk;
                        labelBounds.Height = cell.aqmj;
                    }
                }
                else if (!sameBounds && cell.__n6f4b6612125fb3a0daecd279() == AxisKind2.Low)
                {
                    if (points[0].Y == points[1].Y)
                    {
                        labelBounds.X = stepX > 0f ? points[0].X + index * stepX - stepX / 2f : points[0].X + index * stepX + stepX / 2f;
                        labelBounds.Y = points[0].Y - cell.aqmj - spacing;
                        labelBounds.Width = System.Math.Abs(stepX);
                        labelBounds.Height = cell.aqmj;
                    }
                    else if (angle <= System.Math.PI / 4)
                    {
                        labelBounds.X = points[0].X + index * stepX - System.Math.Abs(stepX) / 2f;
                        labelBounds.Y = points[0].Y + index * stepY;
                        labelBounds.Y -= cell.aqmj + spacing;
                        labelBounds.Width = System.Math.Abs(stepX);
                        labelBounds.Height = cell.aqmj;
                    }
                    else
                    {
                        labelBounds.X = points[0].X + index * stepX;
                        labelBounds.X = stepX * stepY >= 0f ? labelBounds.X + spacing * (float)System.Math.Sin(angle) : labelBounds.X - spacing * (float)System.Math.Sin(angle) - cell.aqmk;
                        labelBounds.Y = points[0].Y + index * stepY - cell.aqmj / 2f;
                        labelBounds.Width = cell.aqmk;
                        labelBounds.Height = cell.aqmj;
                    }
                }
            }

            // Rotations of 0, 90 or -90, and any label not flagged centered, are drawn inside the
            // rectangle. Only centered labels at other angles are drawn at anchor by
            // DrawAngledText.
            if (style.__nef2d127de37b942baad06145() == 0 ||
                style.__nef2d127de37b942baad06145() == 90 ||
                style.__nef2d127de37b942baad06145() == -90 ||
                !centered)
            {
                System.Drawing.Size textSize = TextMeasurer2.afsm(context, text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(),
                    labelBounds.Size, Alignment4.Center, Alignment4.Center);
                TextMeasurer2.afsl(context, text, style.__n19581e27de7ced00ff1ce50b(),
                    new System.Drawing.SizeF(labelBounds.Height, labelBounds.Width));
                // The rectangle height is replaced by the measured text height before drawing.
                labelBounds.Height = (float)textSize.Height;
                DrawRotatedText(context, System.Drawing.Rectangle.Round(labelBounds), text, style.__nef2d127de37b942baad06145(),
                    style.__n19581e27de7ced00ff1ce50b(), color, Alignment4.Center, Alignment4.Center);
            }
            else
            {
                DrawAngledText(context, text, anchor, new System.Drawing.SizeF(cell.aqmk, cell.aqmj),
                    style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(),
                    color, cell.aqnb());
            }
        }

        // Hatching runs after all labels and takes the same offset and count.
        DrawHatching(context, cell, offset, count);
        System.Collections.ArrayList[] seriesItems = area.akbe().omo();
        area.akbg().__n2c624232cdd221771294dfbb();
        float baseline = points[0].Y;
        Alignment4 alignment = Alignment4.BottomCenter;

        // Item rows need at least one series row, at least one item, and a kind other than None.
        if (seriesItems == null || seriesItems.Length <= 0 || items.Count <= 0 ||
            cell.__n6f4b6612125fb3a0daecd279() == AxisKind2.None)
        {
            return;
        }

        System.Collections.IList firstRow = seriesItems[0];
        Item firstItem = (Item)firstRow[0];
        // The caption is formatted from the first item of the first series row.
        string caption = TextFormatter3.xfy(area.__n3d914f9348c9cc0ff8a79716(), firstItem.__n5feceb66ffc86f38d952786c(),
            firstItem.__nd4735e3a265e16eee03f5971(), firstItem.__n6b86b273ff34fce19d6b804e());
        TextMeasurer2.afsm(cell.aqni().__n5feceb66ffc86f38d952786c(), caption, 0, style.__n19581e27de7ced00ff1ce50b(),
            new System.Drawing.SizeF((float)bounds.Width, (float)bounds.Height), Alignment4.Center, Alignment4.Center);

        // Columns start at points[1] when the reverse flag is set. The top allows one spacing per
        // row plus one, plus aqmi. Example: baseline 300, spacing 10, two rows and aqmi 4 give
        // 334.
        float left = cell.__n2c624232cdd221771294dfbb() ? points[1].X : points[0].X;
        float top = baseline + spacing * (seriesItems.Length + 1) + cell.aqmi;
        bool wrap = false;

        // Item columns are laid out only on a flat axis. Sloped axes end here.
        if (points[0].Y != points[1].Y)
        {
            return;
        }
        // stepX is passed as the column step, so columns line up with the label slots.
        LayoutItemColumns(context, seriesItems, left, top, spacing, wrap, cell, (double)stepX, style, alignment, baseline, bounds, clip);
    }
}
