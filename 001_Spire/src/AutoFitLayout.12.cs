/*
 * Lays out and draws labels for rows of items along an axis, and draws rotated text through the
 * render context. LayoutItems walks rows of items and measures one text size per row. It centres
 * each label on its item's span (summed counts times unitWidth), draws it through
 * DrawVerticalText, and hands child lists to RenderItemList, moving the running position left when
 * the effect loops and right otherwise. The Draw*Text methods share one sequence: at angle 0 they
 * draw straight into the bounds; otherwise they pass the rectangle centre to the context, rotate
 * by -angle, draw in a rectangle centred on that point, then make the matching zero-argument call.
 * ResetAutoFitState marks views Hidden under margin and timing rules, and MeasureItemSize returns
 * zero for a Hidden effect, otherwise the largest label size.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Web;
using Spire.Presentation;
using Spire.Presentation.Collections;


using LanvoDex;

using System.Windows.Forms;

internal partial struct AutoFitLayout
{
    /// <summary>
    /// Rows are stacked from startY, each one a line further down or up by spacing plus that row's
    /// text height. Within a row the position restarts at startX and moves by each item's width.
    /// Timeline().wng receives the vertical segment from (position, baseY) to (position, top) at
    /// each item's start edge and once more after the row's last item.
    /// </summary>
    private static void LayoutItems(RenderContext context, ArrayList[] rows, float startX, float startY, float spacing, bool downward, AnimationEffect6 effect, double unitWidth, ShapeTextFormat format, TextAlignment lineAlignment, float baseY, Rectangle bounds, bool vertical)
    {
        var items = default(IList);
        var cellSize = default(SizeF);
        var textSize = new Size();

        var position = 0F;
        var index = default(int);

        var item = default(LabelItem2);

        var text = default(string);

        var itemWidth = default(float);
        var left = default(float);

        int angle = 0;
        float top = startY;
        for (int row = 0; row < rows.Length; row++)
        {
            items = rows[row];
            cellSize = new SizeF(0, 0);

            if (!vertical)
            {
                // Integer division before conversion: a 301-wide bounds with 4 items gives 75, not
                // 75.25.
                cellSize.Width = bounds.Width / items.Count;
                cellSize.Height = bounds.Height * 0.5f;
            }
            else
            {
                cellSize.Height = bounds.Height / items.Count;
                cellSize.Width = bounds.Width * 0.5f;
            }

            // One size per row, measured with angle 0, so every label in the row gets the same
            // box, and DrawVerticalText below takes its unrotated branch.
            textSize = MeasureTextBlock(context, items, angle, format, cellSize);
            position = startX;
            index = 0;
            while (index < items.Count)
            {
                item = (LabelItem2)items[index];
                text = TextBlockRenderer.FormatCellValue(item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(),
                    item.__n6b86b273ff34fce19d6b804e());
                int count = SumItemCounts((EffectEntry)item);
                // An item's width is its summed count times unitWidth, e.g. 3 × 10 = 30.
                itemWidth = (float)(count * unitWidth);

                // The label is centred on the midpoint of the item's span, which lies left of
                // position when looping and right otherwise. With position 100, itemWidth 30 and
                // text width 20: looping gives left 65, otherwise 105.
                if (effect.IsLooping())
                {
                    left = position - itemWidth / 2f - textSize.Width / 2;
                }
                else
                {
                    left = position + itemWidth / 2f - textSize.Width / 2;
                }

                // Downward rows hang the text below top; upward rows place it so its bottom edge
                // sits on top.
                var textTop = downward ? top : top - textSize.Height;
                var textBounds = new RectangleF(left, textTop, textSize.Width, textSize.Height);
                DrawVerticalText(context, Rectangle.Round(textBounds), text, angle, format.GetDefaultSpacing(),
                    format.ForeColor(), TextAlignment.Near, lineAlignment);
                effect.Timeline().wng(position, baseY, position, top);

                // Child items are drawn one line beyond this row, and are skipped when RepeatMode
                // is Descending or the item has no child list.
                if (effect.RepeatMode() != Alignment6.Descending && item.__nef2d127de37b942baad06145() != null)
                {
                    var childTop = downward ? top + (spacing + textSize.Height) : top - (spacing + textSize.Height);
                    RenderItemList(context, item.__nef2d127de37b942baad06145(), position, baseY, childTop, downward, effect, unitWidth);
                }

                // The step direction must match the centring choice above, or labels would sit
                // over the neighbouring span.
                if (effect.IsLooping())
                {
                    position -= itemWidth;
                }
                else
                {
                    position += itemWidth;
                }

                index++;
            }

            // Closes the row with a segment at the end edge of its last item.
            effect.Timeline().wng(position, baseY, position, top);

            if (downward)
            {
                top += spacing + textSize.Height;
            }
            else
            {
                top -= spacing + textSize.Height;
            }
        }
    }

    /// <summary>
    /// The parent already made the call at startX, so the position advances before each call,
    /// placing segments at each child's end edge: children of widths 20 and 30 from x = 100 give
    /// calls at 120 and 150 (or 80 and 50 when looping).
    /// </summary>
    private static void RenderItemList(RenderContext context, ItemList items, float startX, float baseY, float top, bool downward,
        AnimationEffect6 effect, double unitWidth)
    {
        float itemWidth;
        float position = startX;
        for (int index = 0; index < items.get_Count(); index++)
        {
            var item = (LabelItem2)(object)items.__n5feceb66ffc86f38d952786c(index);
            int count = SumItemCounts((EffectEntry)item);
            itemWidth = (float)(count * unitWidth);
            if (effect.IsLooping())
            {
                position -= itemWidth;
            }
            else
            {
                position += itemWidth;
            }

            effect.Timeline().wng(position, baseY, position, top);
        }
    }

    /// <summary>
    /// Maps the effect's Kind to one of four slide views; any other Kind yields null, which callers
    /// must handle.
    /// </summary>
    internal static AnimationEffect6 FindAncestorFrame(AnimationEffect6 effect)
    {
        AnimationEffect6 frame;
        if (effect.Kind() == AxisDirection.box_Sld)
        {
            frame = effect.Slide().GetPageThreeView();
        }
        else if (effect.Kind() == AxisDirection.blinds_EffectProperties)
        {
            frame = effect.Slide().GetPageTwoView();
        }
        else if (effect.Kind() == AxisDirection.box_EffectProperties)
        {
            frame = effect.Slide().GetPageFourView();
        }
        else if (effect.Kind() == AxisDirection.blinds_Sld)
        {
            frame = effect.Slide().GetPageOneView();
        }
        else
        {
            frame = null;
        }

        return frame;
    }

    /// <summary>
    /// Uses a default StringFormat, unlike the sibling methods that start from GenericTypographic.
    /// </summary>
    public static void DrawRotatedText(RenderContext context, Rectangle bounds, string text, int angle, Font font, Color color,
        TextAlignment alignment, TextAlignment lineAlignment)
    {
        var format = new StringFormat();
        format.Alignment = TextMeasurer3.tst(alignment);
        format.LineAlignment = TextMeasurer3.tst(lineAlignment);
        int absAngle = Math.Abs(angle);
        if (absAngle == 0)
        {
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
        }
        else if (absAngle == 90)
        {
            // For ±90 the context is centred on the bounds; e.g. bounds (10, 20, 40, 100) give
            // centre (30, 70).
            context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);

            context.__n5feceb66ffc86f38d952786c(-angle);
            // Width and height swap because the text runs along the rotated axis: the example
            // becomes (-50, -20, 100, 40) around the new origin.
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
            context.__n4e07408562bedb8b60ce05c1();
        }
        else
        {
            // Other angles measure the text without wrapping, limited to the diagonal (30 × 40
            // bounds give 50), and centre the measured box on the bounds centre.
            var diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2d) + Math.Pow(bounds.Height, 2d));
            format.FormatFlags = StringFormatFlags.NoWrap;
            var size = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, format);
            context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            context.__n5feceb66ffc86f38d952786c(-angle);
            var textBounds = new RectangleF(-size.Width / 2, -size.Height / 2, size.Width, size.Height);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), textBounds, format);
            context.__n4e07408562bedb8b60ce05c1();
        }
    }

    /// <summary>
    /// Same steps as DrawRotatedText, but with GenericTypographic formatting, which leaves out the
    /// default padding around measured text.
    /// </summary>
    public static void DrawVerticalText(RenderContext context, Rectangle bounds, string text, int angle, Font font, Color color,
        TextAlignment alignment, TextAlignment lineAlignment)
    {
        var format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = TextMeasurer3.tst(alignment);
        format.LineAlignment = TextMeasurer3.tst(lineAlignment);

        int absAngle = Math.Abs(angle);
        if (absAngle == 0)
        {
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
        }
        else if (absAngle == 90)
        {
            context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);

            context.__n5feceb66ffc86f38d952786c(-angle);
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
            context.__n4e07408562bedb8b60ce05c1();
        }
        else
        {
            var diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2d) + Math.Pow(bounds.Height, 2d));
            format.FormatFlags = StringFormatFlags.NoWrap;
            var size = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, format);
            context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            context.__n5feceb66ffc86f38d952786c(-angle);
            var textBounds = new RectangleF(-size.Width / 2, -size.Height / 2, size.Width, size.Height);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), textBounds, format);
            context.__n4e07408562bedb8b60ce05c1();
        }
    }

    /// <summary>
    /// Draws a single trimmed label rotated about origin, anchored by placement on one side of that
    /// point.
    /// </summary>
    [ToggleAttribute(true)]
    internal static void DrawAngledText(RenderContext context, string text, PointF origin, SizeF area, int angle, Font font, Color color,
        SaveOption placement)
    {
        var brush = default(Brush);
        var format = default(StringFormat);
        var textSize = default(SizeF);
        var radians = default(double);
        float rotatedWidth = default(float), fitWidth = default(float), offset = default(float);
        var layout = default(RectangleF);

        int messageKey = 15;

        // Only angles from -90 to -1 and from 1 to 90 are accepted; 0 and anything beyond ±90
        // throw.
        if (angle > 90 || angle < -90 || angle == 0)
        {
            throw new Exception(AnimationEffectCollection.b("", messageKey));
        }

        brush = new SolidBrush(color);
        format = new StringFormat(StringFormat.GenericTypographic);
        format.Trimming = StringTrimming.EllipsisCharacter;
        // Measured with a fresh typographic format, so the trimming set on format does not shorten
        // the measurement.
        textSize = context.__n5feceb66ffc86f38d952786c(text, font, origin, new StringFormat(StringFormat.GenericTypographic));
        radians = Math.Abs(angle) / 180d * Math.PI;

        // Horizontal extent of the rotated text box: at 60° a 100 × 20 box gives 100 × 0.5 + 20 ×
        // 0.866 ≈ 67.3.
        rotatedWidth = (float)(textSize.Width * Math.Cos(radians) + textSize.Height * Math.Sin(radians));
        fitWidth = 0;

        if (rotatedWidth <= area.Width)
        {
            fitWidth = textSize.Width;
        }
        else
        {
            // Solves w·cos + h·sin = area.Width for w; with area width 50 the example gives (50 −
            // 17.3) / 0.5 ≈ 65.4, and the ellipsis trimming shortens the text to fit.
            fitWidth = (float)((area.Width - textSize.Height * Math.Sin(radians)) / Math.Cos(radians));
        }

        // Half the vertical rise of the text height, 20 × 0.866 / 2 ≈ 8.66 in the example, used to
        // nudge the anchor along the rotated baseline.
        offset = (float)(textSize.Height * Math.Sin(radians)) / 2;
        context.__n4e07408562bedb8b60ce05c1(origin.X, origin.Y);
        context.__n5feceb66ffc86f38d952786c(-angle);
        layout = RectangleF.Empty;

        switch (placement)
        {
            // Top with a positive angle ends the text at the origin (Far, box left of it); a
            // negative angle starts it there.
            case SaveOption.Top:
                if (angle > 0)
                {
                    layout = new RectangleF(-fitWidth, 0, fitWidth, textSize.Height);
                    format.Alignment = StringAlignment.Far;
                    context.__n4e07408562bedb8b60ce05c1(-offset, 0);
                }
                else
                {
                    layout = new RectangleF(0, 0, fitWidth, textSize.Height);
                    format.Alignment = StringAlignment.Near;
                    context.__n4e07408562bedb8b60ce05c1(offset, 0);
                }

                // Centres the single line vertically on the origin.
                layout.Y -= textSize.Height / 2;
                break;
            // Bottom mirrors Top: positive angles start at the origin and negative ones end there.
            case SaveOption.Bottom:
                if (angle >= 0)
                {
                    layout = new RectangleF(0, 0, fitWidth, textSize.Height);
                    format.Alignment = StringAlignment.Near;
                    context.__n4e07408562bedb8b60ce05c1(offset, 0);
                }
                else
                {
                    layout = new RectangleF(-fitWidth, 0, fitWidth, textSize.Height);
                    format.Alignment = StringAlignment.Far;
                    context.__n4e07408562bedb8b60ce05c1(-offset, 0);
                }

                layout.Y -= textSize.Height / 2;
                break;
            // Right ends the text at the origin; any other placement starts it there.
            case SaveOption.Right:
                layout = new RectangleF(-fitWidth, -textSize.Height / 2, fitWidth, textSize.Height);
                format.Alignment = StringAlignment.Far;
                context.__n4e07408562bedb8b60ce05c1(-offset, 0);
                break;
            default:
                layout = new RectangleF(0, -textSize.Height / 2, fitWidth, textSize.Height);
                format.Alignment = StringAlignment.Near;
                context.__n4e07408562bedb8b60ce05c1(offset, 0);
                break;
        }

        layout.Height += 1;
        context.__n5feceb66ffc86f38d952786c(text, font, brush, layout, format);
        context.__n4e07408562bedb8b60ce05c1();
    }

    /// <summary>
    /// Like DrawVerticalText, but LineLimit lays out only whole lines and EllipsisCharacter trims
    /// what does not fit within the bounds.
    /// </summary>
    public static void DrawWrappedRotatedText(RenderContext context, Rectangle bounds, string text, int angle, Font font, Color color,
        TextAlignment alignment, TextAlignment lineAlignment)
    {
        var format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = TextMeasurer3.tst(alignment);
        format.LineAlignment = TextMeasurer3.tst(lineAlignment);
        format.FormatFlags |= StringFormatFlags.LineLimit;
        format.Trimming = StringTrimming.EllipsisCharacter;
        int absAngle = Math.Abs(angle);
        if (absAngle == 0)
        {
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
        }
        else if (absAngle == 90)
        {
            context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);

            context.__n5feceb66ffc86f38d952786c(-angle);
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
            context.__n4e07408562bedb8b60ce05c1();
        }
        else
        {
            var diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2d) + Math.Pow(bounds.Height, 2d));
            // This assignment replaces every format flag, so LineLimit does not apply to angled
            // text.
            format.FormatFlags = StringFormatFlags.NoWrap;
            var size = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, format);
            context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            context.__n5feceb66ffc86f38d952786c(-angle);
            var textBounds = new RectangleF(-size.Width / 2, -size.Height / 2, size.Width, size.Height);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), textBounds, format);
            context.__n4e07408562bedb8b60ce05c1();
        }
    }

    /// <summary>
    /// Returns without changes when GetZoomControl().htu() is true or MarginValue is zero or
    /// positive, so the views only change when the margin is negative.
    /// </summary>
    internal static void ResetAutoFitState(PrintLayout layout)
    {
        if (layout.GetZoomControl().htu())
        {
            return;
        }

        var fitted = false;
        // Counts as fitted when page three's MoveDistance equals its Duration.
        if (layout.GetPageThreeView().MoveDistance() == layout.GetPageThreeView().Duration())
        {
            fitted = true;
        }

        if (layout.MarginValue() >= 0)
        {
            return;
        }

        // When fitted, pages one and five are hidden and their IsPreserved flag is cleared.
        if (fitted)
        {
            layout.GetPageOneView().FillMode(QuadKind.Hidden);
            layout.GetPageFiveView().FillMode(QuadKind.Hidden);
            layout.GetPageOneView().IsPreserved(false);
            layout.GetPageFiveView().IsPreserved(false);
            return;
        }

        // When not fitted, they are hidden only if page one has no fill mode or page three is not
        // looping, and IsPreserved stays as it was.
        if (layout.GetPageOneView().FillMode() == QuadKind.None || !layout.GetPageThreeView().IsLooping())
        {
            layout.GetPageOneView().FillMode(QuadKind.Hidden);
            layout.GetPageFiveView().FillMode(QuadKind.Hidden);
        }
    }

    /// <summary>
    /// Returns the largest label width and height over items, measured in cells of a fraction of
    /// the bounds.
    /// </summary>
    internal static Size MeasureItemSize(RenderContext context, AnimationEffect6 effect, ArrayList items, Rectangle bounds)
    {
        ShapeTextFormat format;
        int scale;
        var cellSize = new SizeF(0, 0);
        int maxWidth, maxHeight, index;
        var textSize = new Size();
        // A view set to Hidden, for instance by ResetAutoFitState, measures as zero.
        if (effect.FillMode() == QuadKind.Hidden)
        {
            return new Size(0, 0);
        }

        // An empty list returns zero before the division by items.Count below.
        if (items.Count == 0)
        {
            return new Size(0, 0);
        }

        format = effect.KeyFrames();
        scale = 250;

        // Integer division comes first: a 300-wide bounds with 4 items and FrameCount 2 gives 75 ×
        // 2 = 150.
        cellSize.Width = bounds.Width / items.Count * effect.FrameCount();

        cellSize.Height = bounds.Height * 0.5f;
        maxWidth = 0;
        maxHeight = 0;

        for (index = 0; index < items.Count; index++)
        {
            var text = "";
            // Labels are taken from effect.pathPoints by the same index, so that list needs at
            // least items.Count entries.
            text = FormatCellValue(effect, effect.pathPoints[index]);
            textSize = TextMeasurer3.tsv(context, text, format.__nef2d127de37b942baad06145(), format.GetDefaultSpacing(), cellSize,
                TextAlignment.Near, TextAlignment.Near);
            if (textSize.Width > maxWidth)
            {
                maxWidth = textSize.Width;
            }

            if (textSize.Height > maxHeight)
            {
                maxHeight = textSize.Height;
            }

            // Only on the first pass, a sample string is measured against the full bounds, and its
            // width scaled by KeyFrames().Index() / 250 is passed back to KeyFrames; e.g. width
            // 500 and Index 10 give 20.
            if (index == 0)
            {
                var sampleSize =
                    TextMeasurer3.tsu(effect.Slide().GetRenderer(), AnimationEffectCollection.b("", 19),
                        format.__nef2d127de37b942baad06145(),
                        format.GetDefaultSpacing(), bounds.Size, TextAlignment.Near, TextAlignment.Near);

                effect.KeyFrames().__n5feceb66ffc86f38d952786c(sampleSize.Width * effect.KeyFrames().Index() / scale);
            }
        }

        // The maxima are stored on the effect as well as returned.
        effect.scaleX = maxWidth;
        effect.scaleY = maxHeight;
        return new Size(maxWidth, maxHeight);
    }
}
