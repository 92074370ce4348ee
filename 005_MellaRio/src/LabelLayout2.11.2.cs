/*
 * Draws chart axis labels and their separator lines with GDI+ text and lines. LayoutColumns walks
 * the category levels one row at a time. For each row it measures one text box with
 * MeasureTextBlock, centres each label over its span with DrawRotatedString, and hands nested
 * child separators to DrawNodeList. Both step along the axis by CountNestedItems times unitWidth,
 * moving leftward when the range is reversed. The text helpers translate and rotate the context
 * and then call ResetTransform, which clears any transform that was set before they ran.
 * ResetDisplayState switches the value axes to manual layout depending on the category range.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Lays out and draws axis labels for charts.
/// </summary>
internal partial struct LabelLayout2
{
    /// <summary>
    /// Draws multi-level category labels, one row per level, with separator lines between the items.
    /// </summary>
    private static void LayoutColumns(RenderContext context, ArrayList[] levels, float startX, float startY, float spacing, bool downward, ValueRange range, double unitWidth, TextStyle style, TextAlignment lineAlignment, float lineTop, Rectangle bounds, bool vertical)
    {
        // The angle stays 0, so MeasureTextBlock measures horizontal text and DrawRotatedString
        // always takes its unrotated branch here.
        int angle = 0;
        // y is the row's edge nearest the axis line; after each level it moves by spacing plus
        // that row's text height, down when downward is true and up otherwise.
        float y = startY;
        for (int level = 0; level < levels.Length; level++)
        {
            IList items = levels[level];
            SizeF maxSize = new SizeF(0f, 0f);
            if (vertical)
            {
                // Each item gets an equal share of the bounds along the axis, found by integer
                // division before the cast, and half the bounds across it. For example, a height
                // of 401 split over 4 items gives 100.
                maxSize.Height = (float)(bounds.Height / items.Count);
                maxSize.Width = bounds.Width * 0.5f;
            }
            else
            {
                maxSize.Width = (float)(bounds.Width / items.Count);
                maxSize.Height = bounds.Height * 0.5f;
            }

            // One size is measured for the whole row, so every label in a level shares the same
            // box, and the row advances by that height.
            Size textSize = MeasureTextBlock(context, items, angle, style, maxSize);
            float x = startX;
            for (int index = 0; index < items.Count; index++)
            {
                SeriesItem item = (SeriesItem)items[index];
                string text = TextFormatter.FormatValue(range.GetChart().GetNumberFormat(), item.GetValue(), item.GetNumberFormat(), item.GetText());
                // The item covers as many axis units as CountNestedItems returns; for example, 3
                // units at a unitWidth of 20 give a span of 60.
                int count = CountNestedItems(item);
                float width = (float)(count * unitWidth);

                float left;
                // This centres the label on the middle of its span. With x = 100, a span of 60 and
                // a text width of 40, the forward case gives left = 110 and the reversed case
                // gives left = 50, because reversed spans extend leftward from x.
                if (range.IsReversed())
                {
                    left = x - width / 2f - textSize.Width / 2;
                }
                else
                {
                    left = x + width / 2f - textSize.Width / 2;
                }

                float top;
                // Downward rows hang below y; otherwise the text box sits above y.
                if (downward)
                {
                    top = y;
                }
                else
                {
                    top = y - textSize.Height;
                }

                RectangleF textRect = new RectangleF(left, top, textSize.Width, textSize.Height);
                // The rectangle is rounded to whole pixels. Labels are always centred
                // horizontally, and vertical placement comes from lineAlignment.
                DrawRotatedString(context, Rectangle.Round(textRect), text, angle, style.GetFont(), style.GetColor(), TextAlignment.Center, lineAlignment);
                // Draws a separator at the item's starting edge, from lineTop to the current row's
                // y.
                PenFactory.DrawLine(context, x, lineTop, x, y, range.GetLinePen());

                // Child separators are drawn only when labels are not collapsed and the item has
                // children; those lines reach one row past y.
                if (range.GetLabelPosition() != LabelPosition4.Collapsed && item.GetChildren() != null)
                {
                    float childBottom;
                    if (downward)
                    {
                        childBottom = y + (spacing + textSize.Height);
                    }
                    else
                    {
                        childBottom = y - (spacing + textSize.Height);
                    }
                    DrawNodeList(context, item.GetChildren(), x, lineTop, childBottom, downward, range, unitWidth);
                }

                // Moves x to the start of the next item, where the next pass draws its starting
                // separator.
                if (range.IsReversed())
                {
                    x -= width;
                }
                else
                {
                    x += width;
                }
            }

            // After the loop, x is the far edge of the last item, so this closes the row with a
            // final separator.
            PenFactory.DrawLine(context, x, lineTop, x, y, range.GetLinePen());
            if (downward)
            {
                y += spacing + textSize.Height;
            }
            else
            {
                y -= spacing + textSize.Height;
            }
        }
    }

    /// <summary>
    /// Draws the separator lines for the children of a label.
    /// </summary>
    private static void DrawNodeList(RenderContext context, NodeList2 nodes, float startX, float top, float bottom, bool downward, ValueRange range, double unitWidth)
    {
        // x is advanced before each line, so the lines mark each child's ending edge; the parent's
        // starting edge was already drawn by LayoutColumns.
        float x = startX;
        for (int index = 0; index < nodes.Count; index++)
        {
            SeriesItem item = (SeriesItem)nodes.GetItem(index);
            int count = CountNestedItems(item);
            float width = (float)(count * unitWidth);
            if (range.IsReversed())
            {
                x -= width;
            }
            else
            {
                x += width;
            }
            PenFactory.DrawLine(context, x, top, x, bottom, range.GetLinePen());
        }
    }

    /// <summary>
    /// Returns the axis of the chart that matches the display mode of the given range.
    /// </summary>
    internal static ValueRange ResolveChildItem(ValueRange range)
    {
        // A display mode not listed in the switch leaves the result null, and that null is
        // returned.
        ValueRange result = null;
        switch (range.GetDisplayMode())
        {
            case DisplayMode.Category:
                result = range.GetChart().GetCategoryAxis();
                break;
            case DisplayMode.Value:
                result = range.GetChart().GetValueAxis();
                break;
            case DisplayMode.SecondaryCategory:
                result = range.GetChart().GetSecondaryCategoryAxis();
                break;
            case DisplayMode.Series:
                result = range.GetChart().GetSeriesAxis();
                break;
        }
        return result;
    }

    /// <summary>
    /// Draws a string rotated about the centre of the given rectangle.
    /// </summary>
    public static void DrawRotatedString(RenderContext context, Rectangle rect, string text, int angle, Font font, Color color, TextAlignment alignment, TextAlignment lineAlignment)
    {
        StringFormat format = new StringFormat();
        format.Alignment = TextMeasurer.ToStringAlignment(alignment);
        format.LineAlignment = TextMeasurer.ToStringAlignment(lineAlignment);
        int absAngle = Math.Abs(angle);

        // At 0 degrees the text is drawn straight into rect, with normal wrapping.
        if (absAngle == 0)
        {
            context.DrawString(text, font, new SolidBrush(color), rect, format);
            return;
        }

        // At plus or minus 90 degrees the origin moves to the centre of rect and is rotated by
        // -angle. Width and height are swapped so the text lays out along the turned axis while
        // keeping the same footprint; a 40x100 rect becomes a 100x40 box centred on the origin.
        if (absAngle == 90)
        {
            context.TranslateTransform((float)(rect.Left + rect.Width / 2), (float)(rect.Top + rect.Height / 2));
            context.RotateTransform((float)(-angle));
            rect = new Rectangle(-rect.Height / 2, -rect.Width / 2, rect.Height, rect.Width);
            context.DrawString(text, font, new SolidBrush(color), rect, format);
            // ResetTransform clears the whole transform, not only this rotation.
            context.ResetTransform();
            return;
        }

        // For any other angle the text is measured on one line, with the rect's diagonal as the
        // width limit, then drawn in a box of the measured size centred on rect. A 30x40 rect
        // allows 50.
        double diagonal = Math.Sqrt(Math.Pow((double)rect.Width, 2d) + Math.Pow((double)rect.Height, 2d));
        // This assignment replaces every other format flag.
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF textSize = context.MeasureString(text, font, (int)diagonal, format);
        context.TranslateTransform((float)(rect.Left + rect.Width / 2), (float)(rect.Top + rect.Height / 2));
        context.RotateTransform((float)(-angle));
        RectangleF textRect = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
        context.DrawString(text, font, new SolidBrush(color), textRect, format);
        context.ResetTransform();
    }

    /// <summary>
    /// Draws text at an angle from the given point, trimmed to fit the available width.
    /// </summary>
    internal static void DrawAngledText(RenderContext context, string text, PointF location, SizeF maxSize, int angle, Font font, Color color, AlignmentMode alignment)
    {
        // The using block disposes the brush; the transform is reset before the block ends.
        using (Brush brush = new SolidBrush(color))
        {
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.Trimming = StringTrimming.EllipsisCharacter;
            // The text is measured with a fresh typographic format, without the trimming set
            // above, so this is its full untrimmed size.
            SizeF textSize = context.MeasureString(text, font, location, new StringFormat(StringFormat.GenericTypographic));
            double radians = Math.Abs(angle) / 180d * Math.PI;
            // Gives the horizontal extent of the rotated text box, w·cos + h·sin. For example, w =
            // 100 and h = 10 at 30 degrees give 86.6 + 5 = 91.6.
            float rotatedWidth = (float)(textSize.Width * Math.Cos(radians) + textSize.Height * Math.Sin(radians));

            float width = 0f;
            // If the text fits, it keeps its full width. Otherwise the width is solved from w·cos
            // + h·sin = maxSize.Width: a maximum of 60 at 30 degrees gives (60 − 5) / 0.866, about
            // 63.5, and the ellipsis trimming shortens the text to that width.
            if (rotatedWidth <= maxSize.Width)
            {
                width = textSize.Width;
            }
            else
            {
                width = (float)((maxSize.Width - textSize.Height * Math.Sin(radians)) / Math.Cos(radians));
            }

            // Half the height's horizontal projection; it shifts the box along the rotated x axis,
            // away from the anchor point.
            float offset = (float)(textSize.Height * Math.Sin(radians)) / 2f;
            // The later translations run in the rotated coordinate system, because they come after
            // RotateTransform.
            context.TranslateTransform(location.X, location.Y);
            context.RotateTransform((float)(-angle));
            RectangleF rect = RectangleF.Empty;

            // For Top, the box starts at the anchor and is near-aligned when the angle is 0 or
            // negative; otherwise it ends at the anchor and is far-aligned.
            if (alignment == AlignmentMode.Top)
            {
                if (angle <= 0)
                {
                    rect = new RectangleF(0f, 0f, width, textSize.Height);
                    format.Alignment = StringAlignment.Near;
                    context.TranslateTransform(offset, 0f);
                }
                else
                {
                    rect = new RectangleF(-width, 0f, width, textSize.Height);
                    format.Alignment = StringAlignment.Far;
                    context.TranslateTransform(-offset, 0f);
                }
                // Centres the box vertically on the rotated line through the anchor.
                rect.Y -= textSize.Height / 2f;
            }
            else if (alignment == AlignmentMode.Bottom)
            {
                // For Bottom, the sign test is reversed compared with Top: 0 or positive angles
                // extend from the anchor.
                if (angle >= 0)
                {
                    rect = new RectangleF(0f, 0f, width, textSize.Height);
                    format.Alignment = StringAlignment.Near;
                    context.TranslateTransform(offset, 0f);
                }
                else
                {
                    rect = new RectangleF(-width, 0f, width, textSize.Height);
                    format.Alignment = StringAlignment.Far;
                    context.TranslateTransform(-offset, 0f);
                }
                rect.Y -= textSize.Height / 2f;
            }
            else if (alignment == AlignmentMode.Left)
            {
                // For Left, the box always ends at the anchor; any other alignment falls through
                // to a box that starts at it.
                rect = new RectangleF(-width, -textSize.Height / 2f, width, textSize.Height);
                format.Alignment = StringAlignment.Far;
                context.TranslateTransform(-offset, 0f);
            }
            else
            {
                rect = new RectangleF(0f, -textSize.Height / 2f, width, textSize.Height);
                format.Alignment = StringAlignment.Near;
                context.TranslateTransform(offset, 0f);
            }

            rect.Height += 3f;
            context.DrawString(text, font, brush, rect, format);
            context.ResetTransform();
        }
    }

    /// <summary>
    /// Draws a string with ellipsis trimming, rotated about the centre of the given rectangle.
    /// </summary>
    public static void DrawTrimmedText(RenderContext context, Rectangle rect, string text, int angle, Font font, Color color, TextAlignment alignment, TextAlignment lineAlignment)
    {
        // This mirrors DrawRotatedString, but uses typographic layout, LineLimit and ellipsis
        // trimming in the 0 and 90 degree branches.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = TextMeasurer.ToStringAlignment(alignment);
        format.LineAlignment = TextMeasurer.ToStringAlignment(lineAlignment);
        format.FormatFlags |= StringFormatFlags.LineLimit;
        format.Trimming = StringTrimming.EllipsisCharacter;
        int absAngle = Math.Abs(angle);

        if (absAngle == 0)
        {
            context.DrawString(text, font, new SolidBrush(color), rect, format);
            return;
        }

        if (absAngle == 90)
        {
            context.TranslateTransform((float)(rect.Left + rect.Width / 2), (float)(rect.Top + rect.Height / 2));
            context.RotateTransform((float)(-angle));
            rect = new Rectangle(-rect.Height / 2, -rect.Width / 2, rect.Height, rect.Width);
            context.DrawString(text, font, new SolidBrush(color), rect, format);
            context.ResetTransform();
            return;
        }

        double diagonal = Math.Sqrt(Math.Pow((double)rect.Width, 2d) + Math.Pow((double)rect.Height, 2d));
        // Here the flags are replaced by NoWrap, so LineLimit is dropped, and the box is sized
        // from the measured text instead of from rect.
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF textSize = context.MeasureString(text, font, (int)diagonal, format);
        context.TranslateTransform((float)(rect.Left + rect.Width / 2), (float)(rect.Top + rect.Height / 2));
        context.RotateTransform((float)(-angle));
        RectangleF textRect = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
        context.DrawString(text, font, new SolidBrush(color), textRect, format);
        context.ResetTransform();
    }

    /// <summary>
    /// Resets the layout of the value axes when the category range has no span.
    /// </summary>
    internal static void ResetDisplayState(ChartModel2 chart)
    {
        // Charts with a custom format are left unchanged.
        if (chart.GetChartFormat().IsCustom())
        {
            return;
        }

        bool isFlat = false;
        // The category axis counts as flat when its minimum equals its maximum.
        if (chart.GetCategoryAxis().GetMinimum() == chart.GetCategoryAxis().GetMaximum())
        {
            isFlat = true;
        }

        // A non-negative active index returns before any axis changes, even when the axis is flat.
        if (chart.GetActiveIndex() >= 0)
        {
            return;
        }

        // When flat, both value axes switch to manual layout and are hidden.
        if (isFlat)
        {
            chart.GetValueAxis().SetLayoutMode(LayoutMode2.Manual);
            chart.GetSecondaryValueAxis().SetLayoutMode(LayoutMode2.Manual);
            chart.GetValueAxis().SetVisible(false);
            chart.GetSecondaryValueAxis().SetVisible(false);
            return;
        }

        // Otherwise both value axes switch to manual layout only when the primary one is Auto; the
        // secondary axis's mode is not checked.
        if (chart.GetValueAxis().GetLayoutMode() == LayoutMode2.Auto)
        {
            chart.GetValueAxis().SetLayoutMode(LayoutMode2.Manual);
            chart.GetSecondaryValueAxis().SetLayoutMode(LayoutMode2.Manual);
        }
    }
}
