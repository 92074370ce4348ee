/*
 * Lays out and draws rows of labels for an AxisScale, together with the separator lines between
 * them, and measures the largest label size for an axis. LayoutColumns walks each row of items,
 * works out one cell size for the row from the bounds, centres each label over the span its depth
 * gives it, draws lines through axis.ahxy(), and hands any children to RenderNodes for their own
 * separators. DrawRotatedText, DrawRotatedRectText and DrawClippedText follow one pattern: angle 0
 * draws straight into the rectangle, ±90 swaps width and height around the rectangle's centre, and
 * any other angle measures the text on one line and centres it. DrawWrappedText fits a rotated
 * label into an available width. ApplyAutoFitState resets orientations on a ChartModel2, and
 * MeasureTextBlock stores the largest label width and height back on the axis.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Counts how many times __nef2d127de37b942baad06145 yields a non-null list while the walk
    /// always descends into element 0. For example, an item whose first child has a first child
    /// with no list returns 2, and an item with no list returns 0.
    /// </summary>
    private static int GetNestingDepth(Item item)
    {
        int depth = 0;
        while (item.__nef2d127de37b942baad06145() != null)
        {
            depth++;
            item = (Item)item.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
        }
        return depth;
    }

    private static void LayoutColumns(RenderContext2 context, ArrayList[] columns, float left, float top, float rowSpacing,
        bool downward, AxisScale axis, double unitWidth, TextStyle2 style, Alignment lineAlignment, float lineTop,
        Rectangle bounds, bool vertical)
    {
        // Stays 0 throughout, so labels here are measured and drawn unrotated.
        int rotation = 0;
        float y = top;
        for (int c = 0; c < columns.Length; c++)
        {
            ArrayList column = columns[c];
            // One cell size serves the whole row. Both axes use integer division (bounds.Width /
            // column.Count), so 100 wide over 3 items gives 33. An empty row would divide by zero.
            SizeF cellSize = new SizeF(0f, 0f);
            if (!vertical)
            {
                cellSize.Width = (float)(bounds.Width / column.Count);
                cellSize.Height = bounds.Height * 0.5f;
            }
            else
            {
                cellSize.Height = (float)(bounds.Height / column.Count);
                cellSize.Width = bounds.Width * 0.5f;
            }

            // Measured once per row, so every label in the row uses the same box size, and the row
            // advance at the end uses this height.
            Size labelSize = pag(context, column, rotation, style, cellSize);
            float x = left;
            for (int k = 0; k < column.Count; k++)
            {
                Item item = (Item)column[k];
                string text = TextFormatter.cud(item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
                int depth = pag((ChartElement2)item);
                // Each item claims depth * unitWidth along the axis. With unitWidth 10 and depth 3
                // the span is 30.
                float width = (float)(depth * unitWidth);

                float labelX;
                // When __n2c624232cdd221771294dfbb() is true, spans run toward smaller x, so the
                // label centre sits half a span to the left. With x = 100, span 30 and a label
                // width of 20, labelX is 100 - 15 - 10 = 75 in this branch and 100 + 15 - 10 = 105
                // in the other.
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    labelX = x - width / 2f - labelSize.Width / 2;
                }
                else
                {
                    labelX = x + width / 2f - labelSize.Width / 2;
                }

                float labelY;
                // Going downward, the label hangs below y. Otherwise it sits above y, so its
                // bottom edge touches y.
                if (downward)
                {
                    labelY = y;
                }
                else
                {
                    labelY = y - labelSize.Height;
                }

                RectangleF labelRect = new RectangleF(labelX, labelY, (float)labelSize.Width, (float)labelSize.Height);
                DrawRotatedRectText(context, Rectangle.Round(labelRect), text, rotation, style.__n5feceb66ffc86f38d952786c(), style.__n6b86b273ff34fce19d6b804e(), Alignment.Center, lineAlignment);
                // Draws the separator at the start of this item's span, from lineTop to the
                // current row position.
                axis.ahxy().__n5feceb66ffc86f38d952786c(x, lineTop, x, y);

                // Children get their own separators only outside LayoutMode.Stacked. Those
                // separators reach one row further (rowSpacing plus label height) past the current
                // row.
                if (axis.__n3fdba35f04dc8c462986c992() != LayoutMode.Stacked && item.__nef2d127de37b942baad06145() != null)
                {
                    float lineBottom;
                    if (downward)
                    {
                        lineBottom = y + (rowSpacing + labelSize.Height);
                    }
                    else
                    {
                        lineBottom = y - (rowSpacing + labelSize.Height);
                    }
                    RenderNodes(context, item.__nef2d127de37b942baad06145(), x, lineTop, lineBottom, downward, axis, unitWidth);
                }

                // The step must match the direction used for labelX above, otherwise labels and
                // separators drift apart.
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    x -= width;
                }
                else
                {
                    x += width;
                }
            }

            // After the last item, x is the end of the final span, so this closes the row with a
            // trailing separator.
            axis.ahxy().__n5feceb66ffc86f38d952786c(x, lineTop, x, y);
            // Rows stack away from top in the chosen direction, each taking the row's label height
            // plus rowSpacing.
            if (!downward)
            {
                y -= rowSpacing + labelSize.Height;
            }
            else
            {
                y += rowSpacing + labelSize.Height;
            }
        }
    }

    /// <summary>
    /// The caller has already drawn the line at left. x advances before each draw, so lines fall at
    /// the end of each child's span. With unitWidth 10 and child depths 1 and 2 from x = 100, lines
    /// land at 110 and 130, or at 90 and 70 when the axis runs the other way.
    /// </summary>
    private static void RenderNodes(RenderContext2 context, ItemList items, float left, float top, float bottom,
        bool downward, AxisScale axis, double unitWidth)
    {
        float x = left;
        for (int k = 0; k < items.Count; k++)
        {
            Item item = (Item)items.__n5feceb66ffc86f38d952786c(k);
            int depth = pag((ChartElement2)item);
            float width = (float)(depth * unitWidth);
            if (axis.__n2c624232cdd221771294dfbb())
            {
                x -= width;
            }
            else
            {
                x += width;
            }
            axis.ahxy().__n5feceb66ffc86f38d952786c(x, top, x, bottom);
        }
    }

    /// <summary>
    /// Maps each of the four AxisKind values to the matching axis on ahxw(). Any other kind returns
    /// null, so callers must handle a null result.
    /// </summary>
    internal static AxisScale ResolveTextBody(AxisScale axis)
    {
        AxisScale result = null;
        if (axis.ahxx() == AxisKind.PrimaryCategory)
        {
            result = axis.ahxw().aghg();
        }
        else if (axis.ahxx() == AxisKind.SecondaryCategory)
        {
            result = axis.ahxw().aghh();
        }
        else if (axis.ahxx() == AxisKind.PrimaryValue)
        {
            result = axis.ahxw().__n6b51d431df5d7f141cbececc();
        }
        else if (axis.ahxx() == AxisKind.SecondaryValue)
        {
            result = axis.ahxw().aggz();
        }
        return result;
    }

    public static void DrawRotatedText(RenderContext2 context, RectangleF bounds, string text, int angle, Font font,
        Color color, Alignment horizontal, Alignment vertical)
    {
        StringFormat format = new StringFormat();
        format.Alignment = TextMeasurer2.aemu(horizontal);
        format.LineAlignment = TextMeasurer2.aemu(vertical);
        // The sign of the angle matters only through the negated value passed on. 0 and 90 are
        // special-cased on the absolute value.
        int absAngle = Math.Abs(angle);
        if (absAngle == 0)
        {
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
            return;
        }
        if (absAngle == 90)
        {
            context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
            context.__n5feceb66ffc86f38d952786c((float)(-angle));
            // The rectangle is rebuilt around the origin with width and height exchanged, so after
            // a quarter turn about the centre it covers the original area. For example, 40×20
            // becomes (-10, -20, 20, 40).
            bounds = new RectangleF(-bounds.Height / 2f, -bounds.Width / 2f, bounds.Height, bounds.Width);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
            context.__n4e07408562bedb8b60ce05c1();
            return;
        }
        // For other angles the text is measured on a single line, limited to the rectangle's
        // diagonal, then centred on the rectangle's centre. For example, 30×40 gives a limit of
        // 50.
        double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF textSize = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, format);
        context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
        context.__n5feceb66ffc86f38d952786c((float)(-angle));
        RectangleF textRect = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
        context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), textRect, format);
        context.__n4e07408562bedb8b60ce05c1();
    }

    public static void DrawRotatedRectText(RenderContext2 context, Rectangle bounds, string text, int angle, Font font,
        Color color, Alignment horizontal, Alignment vertical)
    {
        // Same as DrawRotatedText but on an integer Rectangle with typographic formatting. The
        // centre uses integer division, so a width of 31 yields an offset of 15.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = TextMeasurer2.aemu(horizontal);
        format.LineAlignment = TextMeasurer2.aemu(vertical);
        int absAngle = Math.Abs(angle);
        if (absAngle == 0)
        {
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
            return;
        }
        if (absAngle == 90)
        {
            context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.__n5feceb66ffc86f38d952786c((float)(-angle));
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
            context.__n4e07408562bedb8b60ce05c1();
            return;
        }
        double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF textSize = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, format);
        context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
        context.__n5feceb66ffc86f38d952786c((float)(-angle));
        RectangleF textRect = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
        context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), textRect, format);
        context.__n4e07408562bedb8b60ce05c1();
    }

    [ToggleAttribute(true)]
    internal static void DrawWrappedText(RenderContext2 context, string text, PointF anchor, SizeF area, int angle,
        Font font, Color color, HorizontalAlignment position)
    {
        Brush brush = new SolidBrush(color);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Trimming = StringTrimming.EllipsisCharacter;
        SizeF textSize = context.__n5feceb66ffc86f38d952786c(text, font, anchor, new StringFormat(StringFormat.GenericTypographic));
        // For example, with a 100×20 measured text at 45°, cos and sin are about 0.707. The
        // rotated footprint is then about 70.7 + 14.1 = 84.9. If area.Width is 60, the line is cut
        // to (60 - 14.1) / 0.707 ≈ 64.9, and the ellipsis trimming shows the overflow.
        double radians = Math.Abs(angle) / 180d * Math.PI;
        float projectedWidth = (float)(textSize.Width * Math.Cos(radians) + textSize.Height * Math.Sin(radians));
        float lineWidth;
        if (projectedWidth <= area.Width)
        {
            lineWidth = textSize.Width;
        }
        else
        {
            lineWidth = (float)((area.Width - textSize.Height * Math.Sin(radians)) / Math.Cos(radians));
        }

        // Half the height's projection along the axis. The layout is nudged by this amount toward
        // the text's side so its rotated corner stays clear of the anchor.
        float shift = (float)(textSize.Height * Math.Sin(radians)) / 2f;
        context.__n4e07408562bedb8b60ce05c1(anchor.X, anchor.Y);
        context.__n5feceb66ffc86f38d952786c((float)(-angle));
        RectangleF layout = RectangleF.Empty;

        // For Bottom, non-positive angles grow from the anchor and positive ones end at it. Top
        // reverses which sign of angle grows from the anchor. Left always ends at the anchor, and
        // the final branch covers every other value and always starts there.
        if (position == HorizontalAlignment.Bottom)
        {
            if (angle <= 0)
            {
                layout = new RectangleF(0f, 0f, lineWidth, textSize.Height);
                format.Alignment = StringAlignment.Near;
                context.__n4e07408562bedb8b60ce05c1(shift, 0f);
            }
            else
            {
                layout = new RectangleF(-lineWidth, 0f, lineWidth, textSize.Height);
                format.Alignment = StringAlignment.Far;
                context.__n4e07408562bedb8b60ce05c1(-shift, 0f);
            }
            // Centres the line vertically on the anchor, matching the Left and right-hand
            // branches, which build this offset in directly.
            layout.Y -= textSize.Height / 2f;
        }
        else if (position == HorizontalAlignment.Top)
        {
            if (angle >= 0)
            {
                layout = new RectangleF(0f, 0f, lineWidth, textSize.Height);
                format.Alignment = StringAlignment.Near;
                context.__n4e07408562bedb8b60ce05c1(shift, 0f);
            }
            else
            {
                layout = new RectangleF(-lineWidth, 0f, lineWidth, textSize.Height);
                format.Alignment = StringAlignment.Far;
                context.__n4e07408562bedb8b60ce05c1(-shift, 0f);
            }
            layout.Y -= textSize.Height / 2f;
        }
        else if (position == HorizontalAlignment.Left)
        {
            layout = new RectangleF(-lineWidth, -textSize.Height / 2f, lineWidth, textSize.Height);
            format.Alignment = StringAlignment.Far;
            context.__n4e07408562bedb8b60ce05c1(-shift, 0f);
        }
        else
        {
            layout = new RectangleF(0f, -textSize.Height / 2f, lineWidth, textSize.Height);
            format.Alignment = StringAlignment.Near;
            context.__n4e07408562bedb8b60ce05c1(shift, 0f);
        }

        // One extra unit of height keeps the last line from being dropped by the layout rectangle.
        layout.Height += 1f;
        context.__n5feceb66ffc86f38d952786c(text, font, brush, layout, format);
        context.__n4e07408562bedb8b60ce05c1();
    }

    public static void DrawClippedText(RenderContext2 context, Rectangle bounds, string text, int angle, Font font,
        Color color, Alignment horizontal, Alignment vertical)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = TextMeasurer2.aemu(horizontal);
        format.LineAlignment = TextMeasurer2.aemu(vertical);
        // LineLimit and ellipsis trimming apply to the 0 and ±90 cases. The general-angle path
        // below assigns NoWrap outright, which replaces these flags while keeping the trimming.
        format.FormatFlags |= StringFormatFlags.LineLimit;
        format.Trimming = StringTrimming.EllipsisCharacter;
        int absAngle = Math.Abs(angle);
        if (absAngle == 0)
        {
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
            return;
        }
        if (absAngle == 90)
        {
            context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.__n5feceb66ffc86f38d952786c((float)(-angle));
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
            context.__n4e07408562bedb8b60ce05c1();
            return;
        }
        double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF textSize = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, format);
        context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
        context.__n5feceb66ffc86f38d952786c((float)(-angle));
        RectangleF textRect = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
        context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), textRect, format);
        context.__n4e07408562bedb8b60ce05c1();
    }

    internal static void ApplyAutoFitState(ChartModel2 chart)
    {
        // Nothing changes when chart.aghf().atin() is true, or when __n5f9c4ab08cac7457e9111a30()
        // is zero or more.
        if (chart.aghf().atin())
        {
            return;
        }

        bool sameRange = false;
        if (chart.aghg().__nf5ca38f748a1d6eaf726b8a4() == chart.aghg().__n4b227777d4dd1fc61c6f884f())
        {
            sameRange = true;
        }

        if (chart.__n5f9c4ab08cac7457e9111a30() >= 0)
        {
            return;
        }

        // When the two aghg() values compare equal, both axes lose their orientation and get
        // false. Otherwise only the orientations are cleared, and only for Orientation.Low or when
        // aghg().__n2c624232cdd221771294dfbb() is false.
        if (sameRange)
        {
            chart.__n6b51d431df5d7f141cbececc().ahxr(Orientation.None);
            chart.aghi().ahxr(Orientation.None);
            chart.__n6b51d431df5d7f141cbececc().__n4e07408562bedb8b60ce05c1(false);
            chart.aghi().__n4e07408562bedb8b60ce05c1(false);
            return;
        }

        if (chart.__n6b51d431df5d7f141cbececc().__n6f4b6612125fb3a0daecd279() == Orientation.Low
            || !chart.aghg().__n2c624232cdd221771294dfbb())
        {
            chart.__n6b51d431df5d7f141cbececc().ahxr(Orientation.None);
            chart.aghi().ahxr(Orientation.None);
        }
    }

    internal static Size MeasureTextBlock(RenderContext2 context, AxisScale axis, ArrayList labels, Rectangle bounds)
    {
        // A zero size is returned without touching ahxb and ahxc, so they keep whatever they held
        // before.
        if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.None)
        {
            return new Size(0, 0);
        }
        if (labels.Count == 0)
        {
            return new Size(0, 0);
        }

        TextStyle2 style = axis.ahyc();
        int referenceWidth = 250;
        SizeF cellSize = new SizeF(0f, 0f);
        axis.ahxw();
        int count = labels.Count;
        // bounds.Width / count is integer division done before the multiply, so 500 over 3 labels
        // gives 166, and then the factor is applied.
        cellSize.Width = (float)(bounds.Width / count * axis.__n535fa30d7e25dd8a49f15367());
        cellSize.Height = bounds.Height * 0.5f;

        int maxWidth = 0;
        int maxHeight = 0;
        for (int k = 0; k < labels.Count; k++)
        {
            // Only the count comes from labels. The text itself is read from axis.ahxh by the same
            // index.
            string text = pag(axis, axis.ahxh[k]);
            Size size = TextMeasurer2.aemw(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), cellSize, Alignment.Center, Alignment.Center);
            // Width and height are tracked separately, so the result may combine the widest label
            // with the tallest one.
            if (size.Width > maxWidth)
            {
                maxWidth = size.Width;
            }
            if (size.Height > maxHeight)
            {
                maxHeight = size.Height;
            }
            // On the first label only, a style value is rescaled by a measured reference width
            // over 250. A reference width of 500 and a current value of 10 give 500 * 10 / 250 =
            // 20.
            if (k == 0)
            {
                Size reference = TextMeasurer2.aemv(axis.ahxw().__n0b918943df0962bc7a1824c0(), Spire.Presentation.Collections.TextLineFormatCollection.b("", 1), style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), bounds.Size, Alignment.Center, Alignment.Center);
                axis.ahyc().__n6b86b273ff34fce19d6b804e(reference.Width * axis.ahyc().__n4b227777d4dd1fc61c6f884f() / referenceWidth);
            }
        }

        // Results are cached on the axis as well as returned.
        axis.ahxb = maxWidth;
        axis.ahxc = maxHeight;
        return new Size(maxWidth, maxHeight);
    }
}
