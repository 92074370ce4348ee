/*
 * Lays out and draws text labels inside a rectangle, with rotation and anchor-based placement.
 * ApplyLabelTransform builds a TransformStack and a LabelPainter from the ShapeStyle values. For
 * quarter-turn orientations it also hands the render context a Matrix rotated about the box centre
 * and offset by the vertical and horizontal anchors, then lets the painter draw. DrawRotatedText
 * draws one string at any angle, turning the box into a narrow column for Stacked orientation.
 * ToStringAlignment and the integer rounding helpers serve both paths.
 */
using Spire.License;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct DrawingHelper
{
    // Methods
    private static void ApplyLabelTransform(RenderContext3 context, ShapeStyle style, RectangleF bounds)
    {
        LabelPainter painter;
        Matrix matrix;
        TransformStack transforms;
        SizeF textSize;
        transforms = new TransformStack();
        transforms.wpw(style.apqz());
        transforms.wpx(ToStringAlignment(style.apqw()));
        transforms.wpw(style.apra());
        transforms.wpw(ToStringAlignment(style.apqy()));
        // For CounterClockwise the box keeps its position and height, but its width becomes the
        // measured text width. The measuring limit is int.MaxValue on both axes, so wrapping
        // should not shrink the result.
        if (style.apra() == Orientation2.CounterClockwise)
        {
            textSize = BrushFactory2.gvu(context, style.aprg(), style.apqu(), new SizeF(int.MaxValue, int.MaxValue));
            bounds = new RectangleF(bounds.X, bounds.Y, textSize.Width, bounds.Height);
        }
        // The painter is built after the possible narrowing, so it receives the adjusted bounds.
        painter = new LabelPainter(bounds, transforms, style.aprh(), style.apqu());
        AnchorMode vertical = style.apqy();
        AnchorMode horizontal = style.apqw();
        if (style.apra() == Orientation2.CounterClockwise || style.apra() == Orientation2.Clockwise)
        {
            // The angle is -90 for CounterClockwise and +90 for Clockwise.
            float rotation = -90f;
            if (style.apra() == Orientation2.Clockwise)
            {
                rotation = 90f;
            }
            // The centre is truncated to whole units by the int casts. For bounds (10, 20, 100,
            // 40) it is (60, 40).
            Point center = new Point((int)(bounds.Left + bounds.Width / 2f), (int)(bounds.Top + bounds.Height / 2f));
            matrix = new Matrix();
            matrix.RotateAt(rotation, new PointF((float)center.X, (float)center.Y));
            // Each vertical/horizontal anchor pair picks its own Translate offset. A pair with no
            // case leaves the matrix with only the rotation. Matrix.Translate prepends by default,
            // so the offsets are applied in the rotated frame, before the rotation.
            switch (vertical)
            {
                case AnchorMode.Center:
                    switch (horizontal)
                    {
                        case AnchorMode.Center:
                            // With the example bounds and apqk() of 40, the Y offset is -(60 - 20)
                            // = -40.
                            matrix.Translate(0f, -(center.X - style.apqk() / 2f));
                            break;
                        case AnchorMode.Left:
                            // With bounds (10, 20, 100, 40) the Y offset is -(60 - 10) = -50.
                            matrix.Translate(0f, -(center.X - bounds.Left));
                            break;
                        case AnchorMode.Right:
                            matrix.Translate(0f, -(center.X - style.apqk() + bounds.Left));
                            break;
                        case AnchorMode.Justify:
                            matrix.Translate(0f, -(center.X - bounds.Left));
                            break;
                    }
                    break;

                case AnchorMode.Top:
                    switch (horizontal)
                    {
                        case AnchorMode.Center:
                            matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, bounds.Height / 2f - (center.X - style.apqk() / 2f) - 5f);
                            break;
                        case AnchorMode.Left:
                            matrix.Translate(bounds.Height / 2f - bounds.Width / 4f, bounds.Height / 2f - center.X - 5f);
                            break;
                        case AnchorMode.Right:
                            // The sign of the apqk()/2 term flips depending on whether apqk() is
                            // larger than the box width.
                            if (style.apqk() > bounds.Width)
                            {
                                matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, style.apql() / 2f + style.apqk() / 2f);
                            }
                            else
                            {
                                matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, style.apql() / 2f - style.apqk() / 2f);
                            }
                            break;
                        case AnchorMode.Justify:
                            matrix.Translate(bounds.Height / 2f - bounds.Width / 4f, bounds.Height / 2f - center.X - 5f);
                            break;
                    }
                    break;

                case AnchorMode.Bottom:
                    switch (horizontal)
                    {
                        case AnchorMode.Left:
                            // The Bottom cases branch on whether the box is wider than apqk(),
                            // choosing between an apqk()-based and a width-based Y offset.
                            if (bounds.Width > style.apqk())
                            {
                                matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + style.apqk()));
                            }
                            else
                            {
                                matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + bounds.Width / 2f - bounds.Left));
                            }
                            break;
                        case AnchorMode.Center:
                            if (bounds.Width > style.apqk())
                            {
                                matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + style.apqk() / 2f - bounds.Left));
                            }
                            else
                            {
                                matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f - (style.apqk() / 2f - bounds.Width / 2f) - bounds.Left));
                            }
                            break;
                        case AnchorMode.Right:
                            if (bounds.Width > style.apqk())
                            {
                                matrix.Translate(-(bounds.Height / 2f - style.apqk()), -(bounds.Height / 2f + style.apqk() / 2f + bounds.Left));
                            }
                            else
                            {
                                // When apqk() is not smaller than the width, the X offset includes
                                // the excess plus a constant 10. For apqk() 140 and width 100 that
                                // term is 50.
                                matrix.Translate(-(bounds.Height / 2f - (style.apqk() - bounds.Width + 10f)), -(bounds.Height / 2f - style.apqk() / 2f - bounds.Left));
                            }
                            break;
                        case AnchorMode.Justify:
                            if (bounds.Width > style.apqk())
                            {
                                matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + style.apqk()));
                            }
                            else
                            {
                                matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + bounds.Width / 2f - bounds.Left));
                            }
                            break;
                    }
                    break;

                case AnchorMode.Justify:
                    switch (horizontal)
                    {
                        case AnchorMode.Left:
                            matrix.Translate(center.X - bounds.Height / 2f, center.Y - bounds.Width / 2f);
                            break;
                        case AnchorMode.Center:
                            if (style.apqk() < bounds.Width)
                            {
                                matrix.Translate(center.X - bounds.Height / 2f, center.Y - style.apqk() / 2f);
                            }
                            else
                            {
                                // Only the amount by which apqk() exceeds the width is used, split
                                // four ways. For 140 against 100 the shift is 10, moving X by -10
                                // and Y by +10.
                                float shift = (style.apqk() - bounds.Width) / 4f;
                                matrix.Translate(center.X - bounds.Height / 2f - shift, center.Y + shift);
                            }
                            break;
                        case AnchorMode.Right:
                            if (style.apqk() < bounds.Width)
                            {
                                matrix.Translate(center.X - bounds.Height / 2f, bounds.Height / 2f - bounds.Width / 2f + style.apqk() / 2f);
                            }
                            else
                            {
                                // For apqk() 140 and width 100 the overflow is 40, and X is
                                // shifted back by that full amount.
                                float overflow = style.apqk() - bounds.Width;
                                matrix.Translate(center.X - bounds.Height / 2f - overflow, center.Y + style.apqk() / 2f);
                            }
                            break;
                        case AnchorMode.Justify:
                            matrix.Translate(center.X - bounds.Height / 2f, center.Y - bounds.Width / 2f);
                            break;
                    }
                    break;
            }
            // The finished rotation-plus-offset matrix is passed to the context before the painter
            // draws.
            context.__n6b86b273ff34fce19d6b804e(matrix);
        }
        // The flag is true when apqq() is a multiple of 90. C# remainder keeps the sign, so -90,
        // 0, 90 and 180 all give 0.
        painter.awcl(context, (style.apqq() % 90) == 0);
    }

    /// <summary>
    /// The result depends on the angle's magnitude: 0 draws straight into bounds, 90 draws into a
    /// swapped box, and any other angle draws into a box measured against the diagonal. The sign of
    /// angle is kept for the rotation itself.
    /// </summary>
    private static void DrawRotatedText(RenderContext3 context, ShapeStyle style, RectangleF bounds, string text, int angle, Font font, Color color, AnchorMode horizontal, AnchorMode vertical)
    {
        StringFormat format;
        SizeF textSize;

        format = new StringFormat(StringFormat.GenericTypographic);
        // LineLimit is added on top of the typographic defaults. The general-angle path replaces
        // all flags later.
        format.FormatFlags |= StringFormatFlags.LineLimit;
        textSize = MeasureText(context, text, font, new SizeF(int.MaxValue, int.MaxValue));
        // Stacked text is placed in a 12-unit column that keeps the box height. Its position comes
        // from the anchors, and the StringFormat alignment stays at its Near defaults.
        if (style.apra() == Orientation2.Stacked)
        {
            float columnWidth = 12f;
            int length = text.Length;
            // A string of n characters gets 2n - 1 character slots. For "ABC" measured 30 wide
            // that gives 5 slots of 10, so stackHeight is 50.
            int slotCount = (length * 2) - 1;
            float stackHeight = (textSize.Width / length) * slotCount;
            switch (vertical)
            {
                case AnchorMode.Center:
                    switch (horizontal)
                    {
                        case AnchorMode.Center:
                            // The column is centred both ways. For a box at (0, 0, 100, 100) and
                            // stackHeight 50 it starts at (44, 25).
                            bounds = new RectangleF(bounds.X + bounds.Width / 2f - columnWidth / 2f, bounds.Y + bounds.Height / 2f - stackHeight / 2f, columnWidth, bounds.Height);
                            break;
                        case AnchorMode.Left:
                            bounds = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - stackHeight / 2f, columnWidth, bounds.Height);
                            break;
                        case AnchorMode.Right:
                            // Right places the column at X + W - 6 and Justify at X + W - 12. For
                            // a width of 100 these are 94 and 88.
                            bounds = new RectangleF(bounds.X + bounds.Width - columnWidth / 2f, bounds.Y + bounds.Height / 2f - stackHeight / 2f, columnWidth, bounds.Height);
                            break;
                        case AnchorMode.Justify:
                            bounds = new RectangleF(bounds.X + bounds.Width - columnWidth, bounds.Y + bounds.Height / 2f - stackHeight / 2f, columnWidth, bounds.Height);
                            break;
                    }
                    break;

                // Top and Justify share the same placement: the column starts at the top edge of
                // the box.
                case AnchorMode.Top:
                case AnchorMode.Justify:
                    switch (horizontal)
                    {
                        case AnchorMode.Left:
                            bounds = new RectangleF(bounds.X, bounds.Y, columnWidth, bounds.Height);
                            break;
                        case AnchorMode.Center:
                            bounds = new RectangleF(bounds.X + bounds.Width / 2f - columnWidth / 2f, bounds.Y, columnWidth, bounds.Height);
                            break;
                        case AnchorMode.Right:
                            bounds = new RectangleF(bounds.X + bounds.Width - columnWidth / 2f, bounds.Y, columnWidth, bounds.Height);
                            break;
                        case AnchorMode.Justify:
                            bounds = new RectangleF(bounds.X + bounds.Width - columnWidth, bounds.Y, columnWidth, bounds.Height);
                            break;
                    }
                    break;

                case AnchorMode.Bottom:
                    switch (horizontal)
                    {
                        case AnchorMode.Left:
                            // Bottom cases start the column at the box's vertical midpoint rather
                            // than at an offset based on stackHeight.
                            bounds = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f, columnWidth, bounds.Height);
                            break;
                        case AnchorMode.Center:
                            bounds = new RectangleF(bounds.X + bounds.Width / 2f - columnWidth / 2f, bounds.Y + bounds.Height / 2f, columnWidth, bounds.Height);
                            break;
                        case AnchorMode.Right:
                            bounds = new RectangleF(bounds.X + bounds.Width - columnWidth / 2f, bounds.Y + bounds.Height / 2f, columnWidth, bounds.Height);
                            break;
                        case AnchorMode.Justify:
                            bounds = new RectangleF(bounds.X + bounds.Width - columnWidth, bounds.Y + bounds.Height / 2f, columnWidth, bounds.Height);
                            break;
                    }
                    break;
            }
        }
        else
        {
            // Only non-stacked text gets its alignment from the anchors.
            format.Alignment = ToStringAlignment(horizontal);
            format.LineAlignment = ToStringAlignment(vertical);
        }

        int absoluteAngle = Math.Abs(angle);
        // An angle of 0 draws straight into bounds with no coordinate changes.
        if (absoluteAngle == 0)
        {
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
            return;
        }

        // Both 90 and -90 take this branch. The box is rebuilt around the origin with width and
        // height swapped: 100 by 40 becomes (-20, -50, 40, 100). The two
        // __n4e07408562bedb8b60ce05c1 calls enclose the rotated draw.
        if (absoluteAngle == 90)
        {
            context.__n4e07408562bedb8b60ce05c1(bounds.Left + (bounds.Width / 2f), bounds.Top + (bounds.Height / 2f));
            context.__n5feceb66ffc86f38d952786c((float) -angle);
            bounds = new RectangleF(-bounds.Height / 2f, -bounds.Width / 2f, bounds.Height, bounds.Width);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
            context.__n4e07408562bedb8b60ce05c1();
            return;
        }

        // The box diagonal is used as the measuring width, so a 30 by 40 box gives 50.
        double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2) + Math.Pow((double)bounds.Height, 2));
        // This assignment replaces every flag, including LineLimit, with NoWrap only.
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF measured = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, format);
        context.__n4e07408562bedb8b60ce05c1(bounds.Left + (bounds.Width / 2f), bounds.Top + (bounds.Height / 2f));
        context.__n5feceb66ffc86f38d952786c((float) -angle);
        // The measured text is centred on the origin. A 60 by 12 result gives (-30, -6, 60, 12).
        RectangleF textBounds = new RectangleF(-measured.Width / 2f, -measured.Height / 2f, measured.Width, measured.Height);
        context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), textBounds, format);
        context.__n4e07408562bedb8b60ce05c1();
    }

    /// <summary>
    /// Left and Top map to Near, Right and Bottom to Far, and Center to Center. Justify and any
    /// other value fall to Near through the default branch.
    /// </summary>
    public static StringAlignment ToStringAlignment(AnchorMode anchor)
    {
        switch (anchor)
        {
            case AnchorMode.Center:
                return StringAlignment.Center;
            case AnchorMode.Left:
            case AnchorMode.Top:
                return StringAlignment.Near;
            case AnchorMode.Bottom:
            case AnchorMode.Right:
                return StringAlignment.Far;
            default:
                return StringAlignment.Near;
        }
    }

    /// <summary>
    /// CeilingToInt rounds up before the cast, so 2.1 gives 3 and -2.1 gives -2.
    /// </summary>
    internal static int CeilingToInt(double value)
    {
        return (int) Math.Ceiling(value);
    }

    /// <summary>
    /// FloorToInt rounds down before the cast, so 2.9 gives 2 and -2.1 gives -3.
    /// </summary>
    internal static int FloorToInt(double value)
    {
        return (int) Math.Floor(value);
    }

    /// <summary>
    /// RoundToInt adds 0.5 and lets the cast truncate toward zero, so 2.4 gives 2 and 2.5 gives 3.
    /// </summary>
    internal static int RoundToInt(double value)
    {
        return (int) (value + 0.5);
    }

}
