/*
 * Lays out, measures and draws category-axis labels and their divider lines through a
 * RenderContext3. LayoutColumns walks rows of ListItems and places each label on a running offset
 * that advances by the item's indent level times indentWidth. It hands nested item lists to
 * LayoutChildren, which draws only lines. The DrawText, DrawTextRotated and DrawTextClipped
 * methods share one scheme: draw straight at angle 0, swap the box at 90 degrees, or centre a
 * measured single-line size at other angles. MeasureItems records the largest label size on the
 * axis, and UpdateVisibility resets the ChartKind of two model members.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Collections;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal partial struct ChartLabelLayout
{
    /// <summary>
    /// Returns the depth of the first-child chain, not a child count. Each step follows
    /// __nef2d127de37b942baad06145 and takes element 0 until that list is null. An item with no
    /// list returns 0, and one whose first child has no list returns 1.
    /// </summary>
    private static int CountChildren(ListItem item)
    {
        int depth = 0;
        while (item.__nef2d127de37b942baad06145() != null)
        {
            depth++;
            item = (ListItem)item.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
        }
        return depth;
    }

    /// <summary>
    /// Each array entry is one row of labels. Rows stack from top, moving down or up by spacing
    /// plus the row's label height, depending on downward. The x offset restarts at startOffset for
    /// every row.
    /// </summary>
    private static void LayoutColumns(RenderContext3 context, ArrayList[] columns, float startOffset, float top, float spacing, bool downward, AxisScale2 axis, double indentWidth, TextStyle3 style, TextAlignment chartDirection_arg, float lineStart, Rectangle bounds, bool vertical)
    {
        // Rotation stays 0 here, so DrawTextRotated always takes its unrotated branch from this
        // method.
        int rotation = 0;
        float currentTop = top;
        for (int j = 0; j < columns.Length; ++j)
        {
            IList dataColum = columns[j];
            SizeF finalSize = new SizeF(0f, 0f);
            if (!vertical)
            {
                // Horizontal rows split the width evenly across the row's items and allow half the
                // height. For example, bounds of 400x60 with 4 items give a 100x30 box.
                finalSize.Width = bounds.Width / dataColum.Count;
                finalSize.Height = bounds.Height * 0.5f;
            }
            else
            {
                finalSize.Height = bounds.Height / dataColum.Count;
                finalSize.Width = bounds.Width * 0.5f;
            }

            // One size is computed per row from the whole column, so every label in a row gets the
            // same width and height.
            var esize = pad(context, dataColum, rotation, style, finalSize);
            float repeat_groupOffset = startOffset;

            for (int k = 0; k < dataColum.Count; ++k)
            {
                ListItem f = (ListItem)dataColum[k];
                string labelText = TextLayoutHelper.FormatValue(f.__n5feceb66ffc86f38d952786c(), f.__nd4735e3a265e16eee03f5971(), f.__n6b86b273ff34fce19d6b804e());

                int valueIndentLevel = pad((IValueHolder)f);

                // The item's span along the axis: indent level 2 with indentWidth 30 gives 60.
                float paddingWidth = (float)(valueIndentLevel * indentWidth);
                float position = 0;

                // Centres the label in the middle of its span, on the side the offset is moving.
                // With offset 100, span 60 and label width 40, the reversed case gives
                // 100-30-20=50 and the normal case gives 100+30-20=110.
                if (axis.__n2c624232cdd221771294dfbb())
                    position = repeat_groupOffset - paddingWidth / 2 - esize.Width / 2;
                else
                    position = repeat_groupOffset + paddingWidth / 2 - esize.Width / 2;

                float newTop;
                // Going downward, the label hangs below currentTop; otherwise its bottom edge sits
                // on currentTop.
                if (downward)
                    newTop = currentTop;
                else
                    newTop = currentTop - esize.Height;

                RectangleF dataLabelRegion = new RectangleF(position, newTop, esize.Width, esize.Height);
                DrawTextRotated(context, Rectangle.Round(dataLabelRegion), labelText, rotation, style.__n5feceb66ffc86f38d952786c(), style.__n6b86b273ff34fce19d6b804e(), TextAlignment.Center, chartDirection_arg);

                // The line is drawn at the offset before it advances, so it marks the leading edge
                // of this item's span.
                axis.ahxs().__n5feceb66ffc86f38d952786c(repeat_groupOffset, lineStart, repeat_groupOffset,
                    currentTop);

                // Nested items are skipped when __n3fdba35f04dc8c462986c992 is Gradient. Otherwise
                // their lines reach one row further out than this row.
                if (axis.__n3fdba35f04dc8c462986c992() != FillKind3.Gradient && f.__nef2d127de37b942baad06145() != null)
                {
                    float childTop;
                    if (downward)
                        childTop = currentTop + (spacing + esize.Height);
                    else
                        childTop = currentTop - (spacing + esize.Height);
                    LayoutChildren(context, f.__nef2d127de37b942baad06145(), repeat_groupOffset, lineStart, childTop, downward, axis, indentWidth);
                }

                if (axis.__n2c624232cdd221771294dfbb())
                    repeat_groupOffset -= paddingWidth;
                else
                    repeat_groupOffset += paddingWidth;
            }

            // One closing line at the final offset, so a row of n items gets n+1 lines.
            axis.ahxs().__n5feceb66ffc86f38d952786c(repeat_groupOffset, lineStart, repeat_groupOffset,
                currentTop);

            if (!downward)
                currentTop -= spacing + esize.Height;
            else
                currentTop += spacing + esize.Height;
        }
    }

    /// <summary>
    /// Draws only divider lines for nested items, with no text, from lineStart to lineEnd. Unlike
    /// LayoutColumns, the offset advances before each line, so line i sits at the far edge of item
    /// i's span.
    /// </summary>
    private static void LayoutChildren(RenderContext3 context, IItemList items, float startOffset, float lineStart, float lineEnd, bool downward, AxisScale2 axis, double indentWidth)
    {
        int index = 0;
        float repeat_seriesOffset = startOffset;
        for (index = 0; index < items.get_Count(); index++)
        {
            ListItem item = (ListItem)items.__n5feceb66ffc86f38d952786c(index);

            int indentLevel = pad((IValueHolder)item);
            float paddingWidth = (float)(indentLevel * indentWidth);

            if (axis.__n2c624232cdd221771294dfbb())
                repeat_seriesOffset -= paddingWidth;
            else
                repeat_seriesOffset += paddingWidth;

            axis.ahxs().__n5feceb66ffc86f38d952786c(repeat_seriesOffset, lineStart, repeat_seriesOffset,
                lineEnd);
        }
    }

    /// <summary>
    /// Chooses one of four members of ahxq() by the value of ahxr(). Any other value returns null,
    /// which callers must handle.
    /// </summary>
    internal static AxisScale2 GetRootOwner(AxisScale2 axis)
    {
        if (axis.ahxr() == Weekday.Sunday)
        {
            return axis.ahxq().agha();
        }
        else if (axis.ahxr() == Weekday.Tuesday)
        {
            return axis.ahxq().aghb();
        }
        else if (axis.ahxr() == Weekday.Monday)
        {
            return axis.ahxq().__n6b51d431df5d7f141cbececc();
        }
        else if (axis.ahxr() == Weekday.Wednesday)
        {
            return axis.ahxq().aggt();
        }
        return null;
    }

    public static void DrawText(RenderContext3 context, RectangleF bounds, string text, int rotation, Font font, Color color,
        TextAlignment alignment, TextAlignment chartDirection_arg)
    {
        StringFormat format = new StringFormat();
        format.Alignment = TextMeasurer2.aemo(alignment);
        format.LineAlignment = TextMeasurer2.aemo(chartDirection_arg);
        // Only the magnitude selects the branch; the signed value is still negated when passed on,
        // so 90 and -90 turn opposite ways.
        int angle = Math.Abs(rotation);

        if (angle == 0)
        {
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
        }
        else if (angle == 90)
        {
            context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            context.__n5feceb66ffc86f38d952786c(-rotation);
            // Rebuilds the box around the origin with width and height swapped. For example,
            // 100x40 becomes (-20,-50,40,100).
            bounds = new RectangleF(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
            context.__n4e07408562bedb8b60ce05c1();
        }
        else
        {
            // The box diagonal serves as the width limit for measuring: a 30x40 box gives 50.
            double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2) + Math.Pow(bounds.Height, 2));

            // NoWrap makes the measured size a single line. The drawn rectangle uses that size,
            // not the bounds, so it can extend past the original box.
            format.FormatFlags = StringFormatFlags.NoWrap;
            SizeF textSize = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, format);

            context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            context.__n5feceb66ffc86f38d952786c(-rotation);
            RectangleF textBounds = new RectangleF(-textSize.Width / 2, -textSize.Height / 2, textSize.Width, textSize.Height);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), textBounds, format);
            context.__n4e07408562bedb8b60ce05c1();
        }
    }

    /// <summary>
    /// Same steps as DrawText, but with an integer Rectangle and GenericTypographic formatting. The
    /// centre uses integer division, so a width of 5 gives an offset of 2.
    /// </summary>
    public static void DrawTextRotated(RenderContext3 context, Rectangle bounds, string text, int rotation, Font font, Color color, TextAlignment alignment, TextAlignment chartDirection_arg)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = TextMeasurer2.aemo(alignment);
        format.LineAlignment = TextMeasurer2.aemo(chartDirection_arg);
        int angle = Math.Abs(rotation);

        if (angle == 0)
        {
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
        }
        else if (angle == 90)
        {
            context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            context.__n5feceb66ffc86f38d952786c(-rotation);
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
            context.__n4e07408562bedb8b60ce05c1();
        }
        else
        {
            double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2) + Math.Pow(bounds.Height, 2));

            format.FormatFlags = StringFormatFlags.NoWrap;
            SizeF textSize = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, format);

            context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            context.__n5feceb66ffc86f38d952786c(-rotation);
            RectangleF textBounds = new RectangleF(-textSize.Width / 2, -textSize.Height / 2, textSize.Width, textSize.Height);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), textBounds, format);
            context.__n4e07408562bedb8b60ce05c1();
        }
    }

    /// <summary>
    /// Draws text anchored at origin rather than centred in a box. The text width is limited so the
    /// rotated footprint fits within bounds.Width.
    /// </summary>
    [Toggle(true)]
    internal static void DrawRotatedText(RenderContext3 context, string text, PointF origin, SizeF bounds,
        int rotation, Font font, Color color, LineJoin join)
    {
        float length = 0;

        RectangleF textBounds;
        Brush brush = new SolidBrush(color);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);

        format.Trimming = StringTrimming.EllipsisCharacter;
        // Measures with a fresh typographic format, not the trimming format used for drawing.
        SizeF textSize = context.__n5feceb66ffc86f38d952786c(text, font, origin, new StringFormat(StringFormat.GenericTypographic));
        double angle = (Math.Abs(rotation) / 180.0) * Math.PI;
        // Horizontal extent of the rotated text. A 100x20 text at 30 degrees gives
        // 100*0.866+20*0.5≈96.6.
        float rotatedWidth = (float)(textSize.Width * Math.Cos(angle) + textSize.Height * Math.Sin(angle));
        float width = 0;
        if (rotatedWidth <= bounds.Width)
        {
            width = textSize.Width;
        }
        else
        {
            // Solves for the width whose rotated extent equals bounds.Width. With 80 available,
            // (80-10)/0.866≈80.8; ellipsis trimming then shortens the text to fit.
            width = (float)((bounds.Width - textSize.Height * Math.Sin(angle)) / Math.Cos(angle));
        }

        // Half of the vertical component of the text height, 5 in the example above. It shifts the
        // box away from the anchor.
        length = (float)(textSize.Height * Math.Sin(angle)) / 2;
        context.__n4e07408562bedb8b60ce05c1(origin.X, origin.Y);
        context.__n5feceb66ffc86f38d952786c(-rotation);

        bool alignFar;
        // Miter aligns far only for positive rotation, and MiterClipped only for negative. Bevel
        // always aligns far, and any other join aligns near.
        if (join == LineJoin.Miter)
            alignFar = rotation > 0;
        else if (join == LineJoin.MiterClipped)
            alignFar = rotation < 0;
        else
            alignFar = join == LineJoin.Bevel;

        if (alignFar)
        {
            // The far case places the box to the left of the anchor with right-aligned text,
            // shifted back by length. The near case mirrors it.
            textBounds = new RectangleF(-width, -textSize.Height / 2, width, textSize.Height);
            format.Alignment = StringAlignment.Far;
            context.__n4e07408562bedb8b60ce05c1(-length, 0);
        }
        else
        {
            textBounds = new RectangleF(0, -textSize.Height / 2, width, textSize.Height);
            format.Alignment = StringAlignment.Near;
            context.__n4e07408562bedb8b60ce05c1(length, 0);
        }

        textBounds.Height += 1;
        context.__n5feceb66ffc86f38d952786c(text, font, brush, textBounds, format);

        context.__n4e07408562bedb8b60ce05c1();
    }

    /// <summary>
    /// Like DrawTextRotated, but LineLimit and ellipsis trimming keep only whole lines inside the
    /// box. In the angled branch, FormatFlags is replaced by NoWrap, so LineLimit no longer applies
    /// there.
    /// </summary>
    public static void DrawTextClipped(RenderContext3 context, Rectangle bounds, string text, int rotation, Font font, Color color, TextAlignment alignment, TextAlignment chartDirection_arg)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = TextMeasurer2.aemo(alignment);
        format.LineAlignment = TextMeasurer2.aemo(chartDirection_arg);
        format.FormatFlags |= System.Drawing.StringFormatFlags.LineLimit;
        format.Trimming = StringTrimming.EllipsisCharacter;
        int angle = Math.Abs(rotation);

        if (angle == 0)
        {
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
        }
        else if (angle == 90)
        {
            context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            context.__n5feceb66ffc86f38d952786c(-rotation);
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
            context.__n4e07408562bedb8b60ce05c1();
        }
        else
        {
            double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2) + Math.Pow(bounds.Height, 2));

            format.FormatFlags = StringFormatFlags.NoWrap;
            SizeF textSize = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, format);

            context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            context.__n5feceb66ffc86f38d952786c(-rotation);
            RectangleF textBounds = new RectangleF(-textSize.Width / 2, -textSize.Height / 2, textSize.Width, textSize.Height);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), textBounds, format);
            context.__n4e07408562bedb8b60ce05c1();
        }
    }

    internal static void UpdateVisibility(ChartModel model)
    {
        // Leaves the model untouched when aggz().atii() is true, or when
        // __n5f9c4ab08cac7457e9111a30 is zero or more, so only negative values reach the changes
        // below.
        if (model.aggz().atii())
            return;

        bool sameRange = model.agha().__nf5ca38f748a1d6eaf726b8a4() == model.agha().__n4b227777d4dd1fc61c6f884f();
        if (model.__n5f9c4ab08cac7457e9111a30() >= 0)
            return;

        // When the two agha() values are equal, both members get ChartKind.None and false.
        // Otherwise only their kind is cleared, and only when the first member's kind is Low or
        // agha()'s flag is false.
        if (sameRange)
        {
            model.__n6b51d431df5d7f141cbececc().ahxl(ChartKind.None);
            model.aghc().ahxl(ChartKind.None);
            model.__n6b51d431df5d7f141cbececc().__n4e07408562bedb8b60ce05c1(false);
            model.aghc().__n4e07408562bedb8b60ce05c1(false);
        }
        else if (model.__n6b51d431df5d7f141cbececc().__n6f4b6612125fb3a0daecd279() == ChartKind.Low || !model.agha().__n2c624232cdd221771294dfbb())
        {
            model.__n6b51d431df5d7f141cbececc().ahxl(ChartKind.None);
            model.aghc().ahxl(ChartKind.None);
        }
    }

    internal static Size MeasureItems(RenderContext3 context, AxisScale2 axis,
        ArrayList items, Rectangle bounds)
    {
        // Returns a zero size without touching ahwv and ahww when the axis kind is None or there
        // are no items.
        if (axis.__n6f4b6612125fb3a0daecd279() == ChartKind.None)
            return new Size(0, 0);
        if (items.Count == 0)
            return new Size(0, 0);

        TextStyle3 style = axis.ahxw();
        int referenceWidth = 250;

        SizeF maxSize = new SizeF(0, 0);

        axis.ahxq();
        int count = items.Count;

        // Integer division first: 400 wide with 3 items gives 133, which is then scaled by
        // __n535fa30d7e25dd8a49f15367.
        maxSize.Width = (bounds.Width / count) * axis.__n535fa30d7e25dd8a49f15367();
        maxSize.Height = bounds.Height * 0.5f;

        int maxWidth = 0;
        int maxHeight = 0;
        for (int index = 0; index < items.Count; index++)
        {
            string labelText = "";
            // items supplies only the count; the text comes from axis.ahxb by the same index, so
            // ahxb needs at least items.Count entries.
            labelText = pad(axis, axis.ahxb[index]);
            Size labelSize = TextMeasurer2.aemq(context, labelText, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), maxSize, TextAlignment.Center, TextAlignment.Center);
            // Tracks the largest width and height separately, so the result can combine dimensions
            // from two different labels.
            if (maxWidth <= labelSize.Width)
                maxWidth = labelSize.Width;
            if (maxHeight <= labelSize.Height)
                maxHeight = labelSize.Height;
            if (index == 0)
            {
                Size sampleSize = TextMeasurer2.aemp(axis.ahxq().__n0b918943df0962bc7a1824c0(), TextLineFormatCollection.b("", 14), style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), bounds.Size, TextAlignment.Center, TextAlignment.Center);
                // Runs once, on the first item. It rescales a style value by the sample text width
                // relative to the fixed reference of 250.
                axis.ahxw().__n6b86b273ff34fce19d6b804e(sampleSize.Width * axis.ahxw().__n4b227777d4dd1fc61c6f884f() / referenceWidth);
            }
        }
        // The maxima are stored on the axis as well as returned.
        axis.ahwv = maxWidth;
        axis.ahww = maxHeight;
        return new Size(maxWidth, maxHeight);
    }
}
