/*
 * Lays out and draws hierarchical axis labels and the text helpers they use. LayoutColumns walks
 * groups of LabelItem rows and centres each label over a span of its nested item count times
 * unitWidth. It draws the label through DrawAlignedText, calls LineDrawer.wtv at each item
 * boundary, and hands child lists to LayoutItems, which only draws boundary lines. DrawAlignedText
 * and DrawWrappedText branch on angle 0, ±90 or any other angle, while DrawTruncatedText shrinks
 * rotated text to fit an available width. GetChildNode picks a related AxisScale by CellKind2, and
 * UpdateSelectionState may set two chart members' LayoutMode2 to None.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
    /// <summary>
    /// Each group is one row; x restarts at startX for every row while rowY keeps stepping by
    /// spacing plus that row's measured text height. When axis.__n44cb730c420480a0477b505a() is
    /// true, x moves toward smaller values, otherwise toward larger ones.
    /// </summary>
    private static void LayoutColumns(RenderContext3 context, ArrayList[] groups, float startX, float startY, float spacing, bool upward, AxisScale axis, double unitWidth, TextStyle style, TextAlignment verticalAlignment, float lineTop, Rectangle bounds, bool vertical)
    {
        // The angle stays 0, so every label here goes through DrawAlignedText's unrotated branch.
        int angle = 0;
        float rowY = startY;
        for (int groupIndex = 0; groupIndex < groups.Length; groupIndex++)
        {
            IList group = groups[groupIndex];
            SizeF maxSize = new SizeF(0f, 0f);
            if (!vertical)
            {
                // Both operands are int, so the share is truncated before the cast, e.g. 250 / 4
                // gives 62, not 62.5; a group with Count 0 would throw DivideByZeroException here.
                maxSize.Width = (float)(bounds.Width / group.Count);
                maxSize.Height = bounds.Height * 0.5f;
            }
            else
            {
                maxSize.Height = (float)(bounds.Height / group.Count);
                maxSize.Width = bounds.Width * 0.5f;
            }
            // One size is measured for the whole group, so every label box in the row has the same
            // size and the row advances by that one height.
            Size textSize = LabelLayout.MeasureTextBlock(context, group, angle, style, maxSize);
            float x = startX;
            for (int itemIndex = 0; itemIndex < group.Count; itemIndex++)
            {
                LabelItem item = (LabelItem)group[itemIndex];
                string text = TextFormatter.ApplyFormat(axis.oen().__n3d914f9348c9cc0ff8a79716(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
                int count = LabelLayout.CountNestedItems(item);
                // The label's span grows with its nested items, e.g. count 3 and unitWidth 20 give
                // a width of 60.
                float width = (float)(count * unitWidth);
                float left;
                if (axis.__n44cb730c420480a0477b505a())
                {
                    // Reversed direction: the span lies to the left of x, so the label is centred
                    // on x - width/2.
                    left = x - width / 2f - textSize.Width / 2;
                }
                else
                {
                    // With x = 100, width 60 and text width 40, the centre is 130 and left = 110.
                    left = x + width / 2f - textSize.Width / 2;
                }
                // When upward, the box starts at rowY and rows grow toward larger y; otherwise the
                // box ends at rowY and rows move toward smaller y.
                float top = upward ? rowY : rowY - textSize.Height;
                RectangleF rect = new RectangleF(left, top, (float)textSize.Width, (float)textSize.Height);
                LabelLayout.DrawAlignedText(context, Rectangle.Round(rect), text, angle, style.__n5feceb66ffc86f38d952786c(), style.__n6b86b273ff34fce19d6b804e(), TextAlignment.LEFT, verticalAlignment);
                // The line is drawn before x advances, so it marks each item's leading edge; the
                // call after the loop adds the trailing edge of the last item.
                LineDrawer.wtv(context, x, lineTop, x, rowY, axis.oeq());
                // Children are laid out only when the axis isn't Collapsed and the item has a
                // child list; their lines reach down to the next row position.
                if (axis.__n3fdba35f04dc8c462986c992() != EdgeKind.Collapsed && item.__nef2d127de37b942baad06145() != null)
                {
                    float childY = upward ? rowY + (spacing + textSize.Height) : rowY - (spacing + textSize.Height);
                    LabelLayout.LayoutItems(context, item.__nef2d127de37b942baad06145(), x, lineTop, childY, upward, axis, unitWidth);
                }
                if (axis.__n44cb730c420480a0477b505a())
                {
                    x -= width;
                }
                else
                {
                    x += width;
                }
            }
            LineDrawer.wtv(context, x, lineTop, x, rowY, axis.oeq());
            if (upward)
            {
                rowY += spacing + textSize.Height;
            }
            else
            {
                rowY -= spacing + textSize.Height;
            }
        }
    }

    /// <summary>
    /// Draws only boundary lines, no text: x advances by each child's span before the line, so
    /// lines fall on trailing edges, e.g. startX 100, unitWidth 10 and child counts 1 and 2 give
    /// lines at 110 and 130. The leading edge is the line the caller already drew.
    /// </summary>
    private static void LayoutItems(RenderContext3 context, ItemList2 items, float startX, float lineTop, float lineBottom, bool upward, AxisScale axis, double unitWidth)
    {
        float x = startX;
        for (int index = 0; index < items.get_Count(); index++)
        {
            LabelItem item = (LabelItem)items.__n5feceb66ffc86f38d952786c(index);
            int count = LabelLayout.CountNestedItems(item);
            float width = (float)(count * unitWidth);
            if (axis.__n44cb730c420480a0477b505a())
            {
                x -= width;
            }
            else
            {
                x += width;
            }
            LineDrawer.wtv(context, x, lineTop, x, lineBottom, axis.oeq());
        }
    }

    /// <summary>
    /// Any CellKind2 other than the four handled ones returns null, so callers must handle a null
    /// result.
    /// </summary>
    internal static AxisScale GetChildNode(AxisScale axis)
    {
        AxisScale result = null;
        if (axis.oeo() == CellKind2.PrimaryCategory)
        {
            result = axis.oen().afnj();
        }
        else if (axis.oeo() == CellKind2.SecondaryCategory)
        {
            result = axis.oen().afnk();
        }
        else if (axis.oeo() == CellKind2.PrimaryValue)
        {
            result = axis.oen().__n4a44dc15364204a80fe80e90();
        }
        else if (axis.oeo() == CellKind2.SecondaryValue)
        {
            result = axis.oen().afnd();
        }
        return result;
    }

    public static void DrawAlignedText(RenderContext3 context, Rectangle bounds, string text, int angle, Font font, Color color, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
    {
        StringFormat stringFormat = new StringFormat();
        stringFormat.Alignment = TextMeasurer.lyw(horizontalAlignment);
        stringFormat.LineAlignment = TextMeasurer.lyw(verticalAlignment);
        // Only the magnitude picks the branch; the signed angle is still passed on, negated, in
        // the rotated branches.
        int num = Math.Abs(angle);
        if (num == 0)
        {
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
            return;
        }
        if (num == 90)
        {
            context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.__n5feceb66ffc86f38d952786c((float)(-(float)angle));
            // The box is rebuilt around the origin with width and height swapped, e.g. 100×20 at
            // (10,30) becomes 20×100 at (-10,-50), and the call above received its centre (60,40).
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
            // The no-argument call closes each branch that began with the centre-point call.
            context.__n4e07408562bedb8b60ce05c1();
            return;
        }
        // The diagonal is the measuring width, e.g. a 30×40 box gives 50. Assigning NoWrap
        // replaces all earlier flags.
        double val = Math.Sqrt(Math.Pow((double)bounds.Width, 2.0) + Math.Pow((double)bounds.Height, 2.0));
        stringFormat.FormatFlags = StringFormatFlags.NoWrap;
        SizeF sizeF = context.__n5feceb66ffc86f38d952786c(text, font, (int)val, stringFormat);
        context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
        context.__n5feceb66ffc86f38d952786c((float)(-(float)angle));
        // The measured text is centred on the origin rather than fitted to bounds.
        RectangleF rect = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
        context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), rect, stringFormat);
        context.__n4e07408562bedb8b60ce05c1();
    }

    /// <summary>
    /// The rotated text's horizontal extent is w·cosθ + h·sinθ. If it exceeds available.Width, the
    /// layout width is cut so the extent fits, and ellipsis trimming shortens the text. Example:
    /// 100×10 at 30° gives 86.6 + 5 = 91.6; with 60 available the width becomes (60 - 5) / 0.866 ≈
    /// 63.5.
    /// </summary>
    internal static void DrawTruncatedText(RenderContext3 context, string text, PointF location, SizeF available, int angle, Font font, Color color, ContentMode mode)
    {
        Brush brush = new SolidBrush(color);
        try
        {
            StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
            stringFormat.Trimming = StringTrimming.EllipsisCharacter;
            // Measuring uses a fresh typographic format without the ellipsis trimming set above.
            SizeF sizeF = context.__n5feceb66ffc86f38d952786c(text, font, location, new StringFormat(StringFormat.GenericTypographic));
            // Degrees are converted to radians from the absolute angle, so +θ and -θ get the same
            // width.
            double d = Math.Abs(angle) / 180.0 * 3.141592653589793;
            float num = (float)(sizeF.Width * Math.Cos(d) + sizeF.Height * Math.Sin(d));
            float num2 = 0f;
            if (num > available.Width)
            {
                num2 = (float)(((double)available.Width - (double)sizeF.Height * Math.Sin(d)) / Math.Cos(d));
            }
            else
            {
                num2 = sizeF.Width;
            }
            // Half of h·sinθ is applied as a sideways shift, toward negative x when the box lies
            // on the negative side and positive x otherwise.
            float offset = (float)(sizeF.Height * Math.Sin(d)) / 2f;
            context.__n4e07408562bedb8b60ce05c1(location.X, location.Y);
            context.__n5feceb66ffc86f38d952786c((float)(-(float)angle));
            RectangleF rectangleF = RectangleF.Empty;
            // Outside puts the box on the negative side, right-aligned, for positive angles.
            // Inside mirrors this, and angle 0 goes to the positive side in both modes.
            if (mode == ContentMode.Outside)
            {
                if (angle > 0)
                {
                    rectangleF = new RectangleF(-num2, 0f, num2, sizeF.Height);
                    stringFormat.Alignment = StringAlignment.Far;
                    context.__n4e07408562bedb8b60ce05c1(-offset, 0f);
                }
                else
                {
                    rectangleF = new RectangleF(0f, 0f, num2, sizeF.Height);
                    stringFormat.Alignment = StringAlignment.Near;
                    context.__n4e07408562bedb8b60ce05c1(offset, 0f);
                }
                // Moving Y up by half the height centres the box vertically on the anchor.
                rectangleF.Y -= sizeF.Height / 2f;
            }
            else if (mode == ContentMode.Inside)
            {
                if (angle >= 0)
                {
                    rectangleF = new RectangleF(0f, 0f, num2, sizeF.Height);
                    stringFormat.Alignment = StringAlignment.Near;
                    context.__n4e07408562bedb8b60ce05c1(offset, 0f);
                }
                else
                {
                    rectangleF = new RectangleF(-num2, 0f, num2, sizeF.Height);
                    stringFormat.Alignment = StringAlignment.Far;
                    context.__n4e07408562bedb8b60ce05c1(-offset, 0f);
                }
                rectangleF.Y -= sizeF.Height / 2f;
            }
            else if (mode == ContentMode.Before)
            {
                rectangleF = new RectangleF(-num2, -sizeF.Height / 2f, num2, sizeF.Height);
                stringFormat.Alignment = StringAlignment.Far;
                context.__n4e07408562bedb8b60ce05c1(-offset, 0f);
            }
            else
            {
                rectangleF = new RectangleF(0f, -sizeF.Height / 2f, num2, sizeF.Height);
                stringFormat.Alignment = StringAlignment.Near;
                context.__n4e07408562bedb8b60ce05c1(offset, 0f);
            }
            rectangleF.Height += 3f;
            context.__n5feceb66ffc86f38d952786c(text, font, brush, rectangleF, stringFormat);
            context.__n4e07408562bedb8b60ce05c1();
        }
        finally
        {
            // The brush is released in finally, so it is disposed even if measuring or drawing
            // throws.
            if (brush != null)
            {
                brush.Dispose();
            }
        }
    }

    /// <summary>
    /// Uses the same three angle branches as DrawAlignedText, but starts from the typographic
    /// format with LineLimit and ellipsis trimming. For angles 0 and ±90, only whole lines that fit
    /// are shown and cut text ends in an ellipsis.
    /// </summary>
    public static void DrawWrappedText(RenderContext3 context, Rectangle bounds, string text, int angle, Font font, Color color, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
    {
        StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
        stringFormat.Alignment = TextMeasurer.lyw(horizontalAlignment);
        stringFormat.LineAlignment = TextMeasurer.lyw(verticalAlignment);
        stringFormat.FormatFlags |= StringFormatFlags.LineLimit;
        stringFormat.Trimming = StringTrimming.EllipsisCharacter;
        int num = Math.Abs(angle);
        if (num == 0)
        {
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
            return;
        }
        if (num == 90)
        {
            context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.__n5feceb66ffc86f38d952786c((float)(-(float)angle));
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
            context.__n4e07408562bedb8b60ce05c1();
            return;
        }
        double val = Math.Sqrt(Math.Pow((double)bounds.Width, 2.0) + Math.Pow((double)bounds.Height, 2.0));
        // This assignment drops LineLimit, so for other angles the text is measured and drawn on
        // one line.
        stringFormat.FormatFlags = StringFormatFlags.NoWrap;
        SizeF sizeF = context.__n5feceb66ffc86f38d952786c(text, font, (int)val, stringFormat);
        context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
        context.__n5feceb66ffc86f38d952786c((float)(-(float)angle));
        RectangleF rect = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
        context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), rect, stringFormat);
        context.__n4e07408562bedb8b60ce05c1();
    }

    internal static void UpdateSelectionState(ChartData2 chart)
    {
        // Nothing changes when chart.afni().aflb() is true.
        if (chart.afni().aflb())
        {
            return;
        }
        bool flag = false;
        // The flag is computed before the next early return but is only used after it.
        if (chart.afnj().__nf5ca38f748a1d6eaf726b8a4() == chart.afnj().__n4b227777d4dd1fc61c6f884f())
        {
            flag = true;
        }
        // A non-negative value leaves both members untouched.
        if (chart.__n59e19706d51d39f66711c265() >= 0)
        {
            return;
        }
        if (flag)
        {
            // When afnj's two values are equal, both members get LayoutMode2.None and
            // __n2c624232cdd221771294dfbb(false).
            chart.__n4a44dc15364204a80fe80e90().oei(LayoutMode2.None);
            chart.afnl().oei(LayoutMode2.None);
            chart.__n4a44dc15364204a80fe80e90().__n2c624232cdd221771294dfbb(false);
            chart.afnl().__n2c624232cdd221771294dfbb(false);
            return;
        }
        // Otherwise only the first member's mode is checked; Low sends both members to None, and
        // any other mode leaves them unchanged.
        if (chart.__n4a44dc15364204a80fe80e90().__n6f4b6612125fb3a0daecd279() == LayoutMode2.Low)
        {
            chart.__n4a44dc15364204a80fe80e90().oei(LayoutMode2.None);
            chart.afnl().oei(LayoutMode2.None);
        }
    }
}
