/*
 * Builds GDI+ brushes and pens from shape and line styles, draws text inside a rectangle at 0, 90
 * or any other angle, measures text width by rendering it into a small bitmap, and computes
 * bounding rectangles for shapes and for lines with arrowheads. The brush factories check
 * style.IsActive() first, then style.HasStyle(), then fall back to a solid fill. CreatePen sets
 * dashes and compound bands, then ApplyArrowCaps attaches start and end caps sized from the same
 * tables that GetArrowSize uses for layout. DrawTextInRect hands off to DrawTextLayout when the
 * shape carries layout runs, and otherwise to DrawAngledText, which relies on MeasureText. The
 * bounds helpers read the shape's coordinates and its adjustment list (ausx.agtn); GetLabelBounds
 * collects corner and arrowhead points and reduces them through ToPointArray and GetBoundingRect.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;

/// <summary>
/// Has only static members and no instance fields, so it serves purely as a container for the
/// drawing helpers.
/// </summary>
internal struct DrawingStyles
{
    /// <summary>
    /// Created once when the type initializes, at 8 points, with the family name returned by
    /// RecordTableEnumerator.b; every caller shares this one instance.
    /// </summary>
    internal static Font DefaultFont = new Font(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 8f);

    /// <summary>
    /// The order of checks matters: an active style wins even if it also has a style, and yields a
    /// brush of Color.Empty, whose alpha is 0, so fills made with it draw nothing. The SolidBrush
    /// results are new objects that the caller must dispose.
    /// </summary>
    internal static Brush CreatePathBrush(ShapeStyle2 style, GraphicsPath path)
    {
        if (style.IsActive())
            return new SolidBrush(Color.Empty);
        if (style.HasStyle())
            return style.Style().mqh(path, (Pen)null, false, 1f);
        return new SolidBrush(style.FillColor());
    }

    /// <summary>
    /// Same decision order as CreatePathBrush, but the styled case goes to the mqh overload that
    /// also takes the style itself and the target width and height.
    /// </summary>
    internal static Brush CreatePathBrushSized(ShapeStyle2 style, GraphicsPath path, float width, float height)
    {
        if (style.IsActive())
            return new SolidBrush(Color.Empty);
        if (style.HasStyle())
            return style.Style().mqh(style, path, width, height);
        return new SolidBrush(style.FillColor());
    }

    /// <summary>
    /// Rectangle counterpart of CreatePathBrush; the styled case passes only the bounds to mqh.
    /// </summary>
    internal static Brush CreateRectBrush(ShapeStyle2 style, RectangleF bounds)
    {
        if (style.IsActive())
            return new SolidBrush(Color.Empty);
        if (style.HasStyle())
            return style.Style().mqh(bounds);
        return new SolidBrush(style.FillColor());
    }

    /// <summary>
    /// The factor and offset only affect the solid fallback through AdjustColor; a styled fill
    /// ignores them and makes the same mqh(bounds) call as CreateRectBrush.
    /// </summary>
    internal static Brush CreateRectBrushSized(ShapeStyle2 style, RectangleF bounds, float factor, float offset)
    {
        if (style.IsActive())
            return new SolidBrush(Color.Empty);
        if (style.HasStyle())
            return style.Style().mqh(bounds);
        return new SolidBrush(AdjustColor(style, factor, offset));
    }

    /// <summary>
    /// Shifts each color channel by the offset, truncated to an int, then scales it by the factor
    /// and clamps the result to 0..255, leaving alpha unchanged. The offset is applied before the
    /// factor: R=200 with offset 10.7 and factor 1.5 gives (200+10)*1.5=315, clamped to 255, while
    /// R=100 with offset -20 and factor 0.5 gives 40.
    /// </summary>
    private static Color AdjustColor(ShapeStyle2 style, float factor, float offset)
    {
        Color color = style.FillColor();
        float alpha = color.A;
        float red = color.R + (int)offset;
        red = Math.Max(0f, Math.Min(red * factor, 255f));
        float green = color.G + (int)offset;
        green = Math.Max(0f, Math.Min(green * factor, 255f));
        float blue = color.B + (int)offset;
        blue = Math.Max(0f, Math.Min(blue * factor, 255f));
        return Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
    }

    /// <summary>
    /// An active node gives a transparent pen. Otherwise the border color goes through
    /// LabelLayout3.BlendWithWhite and the pen width is get_Thickness(). The result is a new Pen,
    /// owned and disposed by the caller.
    /// </summary>
    internal static Pen CreatePen(NodeStyle node)
    {
        if (node.get_Active())
            return new Pen(Color.Empty);
        Color color = LabelLayout3.BlendWithWhite(node.get_BorderColor());
        Pen pen = new Pen(color, node.get_Thickness());
        // Dash settings are applied only when get_Mode() is 0; for any other mode the pen stays
        // solid, though compound bands and caps still apply.
        if (node.get_Mode() == 0)
        {
            // GDI+ measures custom DashPattern entries in multiples of the pen width, so {4,4}
            // means dashes and gaps each four widths long. Kinds with no case here keep the pen's
            // default solid style.
            switch (node.get_Kind())
            {
                case DashCapStyle.Dash:
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = new float[] { 4.0f, 4.0f };
                    break;
                case DashCapStyle.DashDot:
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = new float[] { 4, 3, 1, 3 };
                    break;
                case DashCapStyle.Dot:
                // Dot, LongDash, LongDashDot and SystemDash all share the plain Dot style here.
                case DashCapStyle.LongDash:
                case DashCapStyle.LongDashDot:
                case DashCapStyle.SystemDash:
                    pen.DashStyle = DashStyle.Dot;
                    break;
                case DashCapStyle.LongDashDotDot:
                    pen.DashStyle = DashStyle.Dot;
                    pen.DashCap = DashCap.Round;
                    break;
                case DashCapStyle.Solid:
                    pen.DashStyle = DashStyle.Solid;
                    break;
            }
        }
        // CompoundArray lists start and end fractions across the pen width in pairs. Triple gives
        // bands 0–1/6, 1/3–2/3 and 5/6–1, ThinThick gives 0–0.2 and 0.4–1, ThickThin gives 0–0.6
        // and 0.8–1, and Double gives two thirds with a third gap between them. Other values leave
        // a single band.
        switch (node.get_Fill())
        {
            case CompoundStyle.Triple:
                pen.CompoundArray = new float[] { 0f, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1f };
                break;
            case CompoundStyle.ThinThick:
                pen.CompoundArray = new float[] { 0f, 0.2f, 0.4f, 1f };
                break;
            case CompoundStyle.ThickThin:
                pen.CompoundArray = new float[] { 0f, 0.6f, 0.8f, 1f };
                break;
            case CompoundStyle.Double:
                pen.CompoundArray = new float[] { 0f, 0.33333334f, 0.6666667f, 1f };
                break;
        }
        ApplyArrowCaps(pen, node);
        return pen;
    }

    /// <summary>
    /// The primary port becomes the start cap, sized from get_Content() and get_Header(). The
    /// secondary port becomes the end cap, sized from get_Label() and get_Footer(). A port of None
    /// leaves that end of the pen uncapped.
    /// </summary>
    private static void ApplyArrowCaps(Pen pen, NodeStyle node)
    {
        if (node.get_PrimaryPort() != BorderState.None)
            ApplyArrowCap(pen, node.get_PrimaryPort(), node.get_Content(), node.get_Header(), true, node);
        if (node.get_SecondaryPort() != BorderState.None)
            ApplyArrowCap(pen, node.get_SecondaryPort(), node.get_Label(), node.get_Footer(), false, node);
    }

    /// <summary>
    /// Cap sizes are in GDI+ cap units, which scale with pen width. For pens of thickness 1 or less
    /// the width comes from a fixed table and arrowWidth is ignored; Triangle, Stealth, Diamond and
    /// Oval are 4 wide and Arrow is 8, with the length taken from arrowLength. Thicker pens use 3
    /// or 5 for each dimension, whatever the type.
    /// </summary>
    private static void ApplyArrowCap(Pen pen, BorderState arrowType, LabelBlock arrowWidth, ZoomMode arrowLength, bool isStart, NodeStyle node)
    {
        float width = 0f;
        float length = 0f;
        if (node.get_Thickness() <= 1f)
        {
            switch (arrowType)
            {
                case BorderState.Triangle:
                case BorderState.Stealth:
                case BorderState.Diamond:
                case BorderState.Oval:
                    width = 4f;
                    break;
                case BorderState.Arrow:
                    width = 8f;
                    break;
            }
            // Length table for thin pens: Small gives 8 for Arrow and 4 for the others; Medium
            // gives 6 for Triangle, 10 for Arrow and 4 for the others; any other value gives 10
            // for Arrow and 6 for the others. For example, an Arrow with Medium length on a 0.75
            // pen starts at 8 by 10.
            switch (arrowLength)
            {
                case ZoomMode.Small:
                    length = arrowType == BorderState.Arrow ? 8f : 4f;
                    break;
                case ZoomMode.Medium:
                    if (arrowType == BorderState.Triangle)
                        length = 6f;
                    else if (arrowType == BorderState.Arrow)
                        length = 10f;
                    else
                        length = 4f;
                    break;
                default:
                    length = arrowType == BorderState.Arrow ? 10f : 6f;
                    break;
            }
        }
        else
        {
            // Thick pens: Triangle with Large width and Small length gives width 5 and length 3.
            width = arrowWidth == LabelBlock.Small || arrowWidth == LabelBlock.Medium ? 3f : 5f;
            length = arrowLength == ZoomMode.Small || arrowLength == ZoomMode.Medium ? 3f : 5f;
        }

        CustomLineCap cap;
        switch (arrowType)
        {
            // AdjustableArrowCap takes the width across the line and the length along it as its
            // two arguments.
            case BorderState.Triangle:
                cap = new AdjustableArrowCap(width, length);
                break;
            case BorderState.Stealth:
                AdjustableArrowCap stealthCap = new AdjustableArrowCap(width, length);
                // A MiddleInset of 0.9 pulls the base of the triangle back toward the tip,
                // producing the notched stealth shape.
                stealthCap.MiddleInset = 0.9f;
                cap = stealthCap;
                break;
            case BorderState.Diamond:
                GraphicsPath diamondPath = new GraphicsPath();
                // The diamond is centered on the line end: its width points lie across the line
                // and its length points along it, each at half the size.
                diamondPath.AddPolygon(new PointF[]
                {
                    new PointF(-width / 2f, 0f),
                    new PointF(0f, -length / 2f),
                    new PointF(width / 2f, 0f),
                    new PointF(0f, length / 2f)
                });
                // The diamond and the oval are passed as fill paths with no stroke path, so they
                // are drawn as solid shapes.
                cap = new CustomLineCap(diamondPath, (GraphicsPath)null);
                break;
            case BorderState.Oval:
                GraphicsPath ovalPath = new GraphicsPath();
                ovalPath.AddEllipse(new RectangleF(-width / 2f, -length / 2f, width, length));
                cap = new CustomLineCap(ovalPath, (GraphicsPath)null);
                break;
            case BorderState.Arrow:
                // The open arrow grows by half a unit in each dimension, so the thin-pen Medium
                // example above becomes 8.5 by 10.5.
                width += 0.5f;
                length += 0.5f;
                GraphicsPath arrowPath = new GraphicsPath();
                // Two arms meet at the origin, which is the line's end point, and their outer ends
                // lie width apart at distance length back. The path is given as the stroke path,
                // not the fill path, so the head is drawn as an open V with rounded joins and
                // ends.
                arrowPath.AddLine(new PointF(width / 2f, -length), new PointF(0f, 0f));
                arrowPath.AddLine(new PointF(-width / 2f, -length), new PointF(0f, 0f));
                CustomLineCap openCap = new CustomLineCap((GraphicsPath)null, arrowPath);
                openCap.BaseCap = LineCap.Flat;
                openCap.StrokeJoin = LineJoin.Round;
                openCap.SetStrokeCaps(LineCap.Round, LineCap.Round);
                cap = openCap;
                break;
            default:
                // An unlisted type returns before any cap is assigned, so the pen keeps its
                // existing cap at that end.
                return;
        }
        if (isStart)
            pen.CustomStartCap = cap;
        else
            pen.CustomEndCap = cap;
    }

    /// <summary>
    /// When the shape has layout runs (auud().Count &gt; 0), the text, font, color and alignment
    /// arguments are all ignored and the shape's own layout is drawn instead. Null or empty text
    /// draws nothing.
    /// </summary>
    internal static void DrawTextInRect(RenderContext2 context, ShapeStyle shape, RectangleF bounds, string text, FillStyle3 orientation, Font font, Color color, ShapeKind2 horizontalAlignment, ShapeKind2 verticalAlignment)
    {
        if (shape.auud().Count > 0)
        {
            DrawTextLayout(context, shape, bounds);
            return;
        }
        if (text == null || text == "")
            return;
        int angle = 0;
        // Rotated90 maps to -90 and Rotated270 to +90, and every other orientation to 0;
        // DrawAngledText negates this value again when it rotates.
        switch (orientation)
        {
            case FillStyle3.Rotated90:
                angle = -90;
                break;
            case FillStyle3.Rotated270:
                angle = 90;
                break;
        }
        DrawAngledText(context, shape, bounds, text, angle, font, color, horizontalAlignment, verticalAlignment);
    }

    /// <summary>
    /// Builds a TextFormatInfo from the shape and a TextLayout over the bounds. For the two rotated
    /// orientations it prepares a matrix that rotates about the center of the bounds and then
    /// shifts the text according to the vertical and horizontal alignment. The matrix is passed to
    /// the context before layout.uga draws, so that call has to come first.
    /// </summary>
    private static void DrawTextLayout(RenderContext2 context, ShapeStyle shape, RectangleF bounds)
    {
        TextFormatInfo format = new TextFormatInfo();
        format.rty(shape.auty());
        format.rtz(ToStringAlignment(shape.autw()));
        format.rty(shape.autz());
        format.rty(ToStringAlignment(shape.autx()));
        // For Rotated270 the bounds keep their height but take the unwrapped width of shape.auti()
        // in font shape.autu(); the very large layout size keeps MeasureText from wrapping.
        if (shape.autz() == FillStyle3.Rotated270)
        {
            SizeF size = MeasureText(context, shape.auti(), shape.autu(), new SizeF(2.14748365E+09f, 2.14748365E+09f));
            bounds = new RectangleF(bounds.X, bounds.Y, size.Width, bounds.Height);
        }
        TextLayout layout = new TextLayout(bounds, format, shape.auud(), shape.autu());
        ShapeKind2 verticalAlignment = shape.autx();
        ShapeKind2 horizontalAlignment = shape.autw();
        if (shape.autz() == FillStyle3.Rotated270 || shape.autz() == FillStyle3.Rotated90)
        {
            // Rotated90 turns by +90 degrees and Rotated270 by -90, about the center truncated to
            // whole pixels.
            float angle = shape.autz() == FillStyle3.Rotated90 ? 90f : -90f;
            Point center = new Point((int)(bounds.Left + bounds.Width / 2f), (int)(bounds.Top + bounds.Height / 2f));
            Matrix matrix = new Matrix();
            matrix.RotateAt(angle, new PointF((float)center.X, (float)center.Y));
            // Matrix.Translate defaults to MatrixOrder.Prepend, so each offset below is applied
            // before the rotation, along the text's own axes rather than the page's. A Distributed
            // horizontal alignment shares the Left branch, and combinations with no branch get the
            // rotation alone.
            if (verticalAlignment == ShapeKind2.Center)
            {
                if (horizontalAlignment == ShapeKind2.Center)
                    matrix.Translate(0f, -(center.X - shape.auth() / 2f));
                else if (horizontalAlignment == ShapeKind2.Left || horizontalAlignment == ShapeKind2.Distributed)
                    matrix.Translate(0f, -(center.X - bounds.Left));
                else if (horizontalAlignment == ShapeKind2.Right)
                    matrix.Translate(0f, -(center.X - shape.auth() + bounds.Left));
            }
            else if (verticalAlignment == ShapeKind2.Top)
            {
                if (horizontalAlignment == ShapeKind2.Center)
                    matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, bounds.Height / 2f - (center.X - shape.auth() / 2f) - 5f);
                else if (horizontalAlignment == ShapeKind2.Left || horizontalAlignment == ShapeKind2.Distributed)
                    matrix.Translate(bounds.Height / 2f - bounds.Width / 4f, bounds.Height / 2f - center.X - 5f);
                else if (horizontalAlignment == ShapeKind2.Right)
                {
                    if (shape.auth() > bounds.Width)
                        matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, shape.autj() / 2f + shape.auth() / 2f);
                    else
                        matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, shape.autj() / 2f - shape.auth() / 2f);
                }
            }
            else if (verticalAlignment == ShapeKind2.Bottom)
            {
                if (horizontalAlignment == ShapeKind2.Left || horizontalAlignment == ShapeKind2.Distributed)
                {
                    if (bounds.Width > shape.auth())
                        matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + shape.auth()));
                    else
                        matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + bounds.Width / 2f - bounds.Left));
                }
                else if (horizontalAlignment == ShapeKind2.Center)
                {
                    if (bounds.Width > shape.auth())
                        matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + shape.auth() / 2f - bounds.Left));
                    else
                        matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f - (shape.auth() / 2f - bounds.Width / 2f) - bounds.Left));
                }
                else if (horizontalAlignment == ShapeKind2.Right)
                {
                    if (bounds.Width > shape.auth())
                        matrix.Translate(-(bounds.Height / 2f - shape.auth()), -(bounds.Height / 2f + shape.auth() / 2f + bounds.Left));
                    else
                        matrix.Translate(-(bounds.Height / 2f - (shape.auth() - bounds.Width + 10f)), -(bounds.Height / 2f - shape.auth() / 2f - bounds.Left));
                }
            }
            else if (verticalAlignment == ShapeKind2.Distributed)
            {
                if (horizontalAlignment == ShapeKind2.Left || horizontalAlignment == ShapeKind2.Distributed)
                    matrix.Translate(center.X - bounds.Height / 2f, center.Y - bounds.Width / 2f);
                else if (horizontalAlignment == ShapeKind2.Center)
                {
                    if (shape.auth() < bounds.Width)
                    {
                        matrix.Translate(center.X - bounds.Height / 2f, center.Y - shape.auth() / 2f);
                    }
                    else
                    {
                        // When shape.auth() exceeds the bounds width, a quarter of the excess
                        // moves the text back along one axis and forward along the other: auth 120
                        // with a width of 80 gives a shift of 10.
                        float shift = (shape.auth() - bounds.Width) / 4f;
                        matrix.Translate(center.X - bounds.Height / 2f - shift, center.Y + shift);
                    }
                }
                else if (horizontalAlignment == ShapeKind2.Right)
                {
                    if (shape.auth() < bounds.Width)
                    {
                        matrix.Translate(center.X - bounds.Height / 2f, bounds.Height / 2f - bounds.Width / 2f + shape.auth() / 2f);
                    }
                    else
                    {
                        // The whole excess of shape.auth() over the bounds width is subtracted
                        // from the first offset.
                        float overflow = shape.auth() - bounds.Width;
                        matrix.Translate(center.X - bounds.Height / 2f - overflow, center.Y + shape.auth() / 2f);
                    }
                }
            }
            context.__n6b86b273ff34fce19d6b804e(matrix);
        }
        layout.uga(context);
    }

    /// <summary>
    /// Draws plain text in one of three ways: unrotated into the bounds, at a quarter turn about
    /// the center with swapped bounds, or at any other angle as a single unwrapped line centered on
    /// the bounds. The format is a copy of GenericTypographic, so the shared static instance is not
    /// modified.
    /// </summary>
    private static void DrawAngledText(RenderContext2 context, ShapeStyle shape, RectangleF bounds, string text, int angle, Font font, Color color, ShapeKind2 horizontalAlignment, ShapeKind2 verticalAlignment)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        SizeF textSize = MeasureText(context, text, font, new SizeF(2.14748365E+09f, 2.14748365E+09f));
        // Stacked text is laid out as a column 12 units wide. Its height is the average character
        // width times 2n-1, leaving room for a gap between the n characters: "ABC" measured at 24
        // wide gives 8 per character, 5 slots and a height of 40.
        if (shape.autz() == FillStyle3.Stacked)
        {
            float columnWidth = 12f;
            int length = text.Length;
            int slots = length * 2 - 1;
            float columnHeight = textSize.Width / length * slots;
            float left;
            float top;
            bool aligned = true;
            switch (horizontalAlignment)
            {
                case ShapeKind2.Left:
                    left = bounds.X;
                    break;
                case ShapeKind2.Center:
                    left = bounds.Width / 2f - columnWidth / 2f;
                    break;
                case ShapeKind2.Right:
                    left = bounds.Width - columnWidth / 2f;
                    break;
                case ShapeKind2.Distributed:
                    left = bounds.Width - columnWidth;
                    break;
                default:
                    left = 0f;
                    // An alignment with no case clears aligned, which leaves the bounds unchanged.
                    aligned = false;
                    break;
            }
            switch (verticalAlignment)
            {
                case ShapeKind2.Top:
                case ShapeKind2.Distributed:
                    top = bounds.Y;
                    break;
                case ShapeKind2.Center:
                    top = bounds.Height / 2f - columnHeight / 2f;
                    break;
                case ShapeKind2.Bottom:
                    top = bounds.Height / 2f;
                    break;
                default:
                    top = 0f;
                    aligned = false;
                    break;
            }
            if (aligned)
                bounds = new RectangleF(left, top, columnWidth, bounds.Height);
        }
        else
        {
            // Non-stacked text aligns through the StringFormat instead of by moving the bounds.
            format.Alignment = ToStringAlignment(horizontalAlignment);
            format.LineAlignment = ToStringAlignment(verticalAlignment);
        }

        int absoluteAngle = Math.Abs(angle);
        if (absoluteAngle == 0)
        {
            context.__n5feceb66ffc86f38d952786c(text, font, (Brush)new SolidBrush(color), bounds, format);
            return;
        }
        // The context is translated to the integer-truncated center and rotated by -angle. Top and
        // Bottom alignment then shift by bounds.Height minus the text width plus 10 along the
        // rotated x axis.
        if (absoluteAngle == 90)
        {
            Point center = new Point((int)(bounds.Left + bounds.Width / 2f), (int)(bounds.Top + bounds.Height / 2f));
            context.__n4e07408562bedb8b60ce05c1((float)center.X, (float)center.Y);
            context.__n5feceb66ffc86f38d952786c((float)(-angle));
            if (verticalAlignment == ShapeKind2.Bottom)
                context.__n4e07408562bedb8b60ce05c1(-(bounds.Height - textSize.Width + 10f), 0f);
            else if (verticalAlignment == ShapeKind2.Top)
                context.__n4e07408562bedb8b60ce05c1(bounds.Height - textSize.Width + 10f, 0f);
            // Width and height are swapped and the rectangle is centered on the new origin: bounds
            // 100 by 40 become (-20, -50, 40, 100).
            bounds = new RectangleF(-(bounds.Height / 2f), -(bounds.Width / 2f), bounds.Height, bounds.Width);
            context.__n5feceb66ffc86f38d952786c(text, font, (Brush)new SolidBrush(color), bounds, format);
            context.__n4e07408562bedb8b60ce05c1();
            return;
        }
        // For any other angle the diagonal of the bounds sets the measuring width, so 30 by 40
        // bounds allow 50. NoWrap keeps the text on one line, and the measured size is centered on
        // the rotated origin.
        double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF size = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, format);
        context.__n4e07408562bedb8b60ce05c1(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
        context.__n5feceb66ffc86f38d952786c((float)(-angle));
        RectangleF rotated = new RectangleF(-size.Width / 2f, -size.Height / 2f, size.Width, size.Height);
        context.__n5feceb66ffc86f38d952786c(text, font, (Brush)new SolidBrush(color), rotated, format);
        context.__n4e07408562bedb8b60ce05c1();
    }

    /// <summary>
    /// Center maps to Center; Left and Top map to Near; Bottom and Right map to Far. Distributed
    /// and any other value also give Near.
    /// </summary>
    public static StringAlignment ToStringAlignment(ShapeKind2 alignment)
    {
        if (alignment == ShapeKind2.Center)
            return StringAlignment.Center;
        if (alignment == ShapeKind2.Left || alignment == ShapeKind2.Top)
            return StringAlignment.Near;
        if (alignment == ShapeKind2.Bottom || alignment == ShapeKind2.Right)
            return StringAlignment.Far;
        return StringAlignment.Near;
    }

    internal static int CeilingToInt(double value)
    {
        return (int)Math.Ceiling(value);
    }

    internal static int FloorToInt(double value)
    {
        return (int)Math.Floor(value);
    }

    /// <summary>
    /// Adds 0.5 and truncates, so 2.5 gives 3 and 2.4 gives 2. Truncation goes toward zero, so -2.7
    /// gives -2.
    /// </summary>
    internal static int RoundToInt(double value)
    {
        return (int)(value + 0.5);
    }

    /// <summary>
    /// Returns a width taken from the right edge of the rendered ink and a height rounded up to
    /// whole units. Null or empty text gives zero width and the font height that the context
    /// reports, rounded up.
    /// </summary>
    public static SizeF MeasureText(RenderContext2 context, string text, Font font, SizeF layoutArea)
    {
        int fontHeight = CeilingToInt((double)context.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(font));
        if (text == null || text.Length == 0)
            return new SizeF(0f, (float)fontHeight);

        // Text that matches the pattern, either as a whole or in its last character, is measured
        // by padding it on both sides and subtracting the padding.
        Regex regex = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        if (regex.IsMatch(text) || regex.IsMatch(text.Substring(text.Length - 1)))
        {
            SizeF plainSize = context.__n5feceb66ffc86f38d952786c(text, font, new PointF(0f, 0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            // Text taller than one and a half lines is returned as measured, with no padding.
            if (plainSize.Height > fontHeight * 1.5f)
                return plainSize;
            string padding = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            string padded = string.Concat(padding, text, padding);
            SizeF maxSize = new SizeF(2.14748365E+09f, 2.14748365E+09f);
            SizeF paddingSize = MeasureText(context, padding, font, maxSize);
            SizeF paddedSize = MeasureText(context, padded, font, maxSize);
            float textWidth;
            // The padded width minus twice the padding width gives the text's own width. If that
            // is not positive, a fifth of the font height is used instead: 3 for a font height of
            // 15.
            if (paddedSize.Width - 2f * paddingSize.Width > 0f)
                textWidth = paddedSize.Width - 2f * paddingSize.Width;
            else
                textWidth = fontHeight / 5f;
            return new SizeF(textWidth, plainSize.Height);
        }

        // MeasureTrailingSpaces keeps trailing blanks from being dropped from the measured width.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF measured = context.__n5feceb66ffc86f38d952786c(text, font, layoutArea, format);
        bool extended = false;
        // Single-line text gets a suffix appended and the layout width grows by one font height so
        // the longer string still fits. The extended flag then switches the scan below to sample a
        // single row.
        if (measured.Height < fontHeight * 1.5f)
        {
            text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            layoutArea.Width += fontHeight;
            measured = context.__n5feceb66ffc86f38d952786c(text, font, layoutArea, format);
            extended = true;
        }
        int height = CeilingToInt((double)measured.Height);
        if (height < 1 || measured.Width < 1f)
            return measured;

        // The bitmap covers only the rightmost tenth of the measured width, at least 10 columns
        // wide. The text is drawn right-aligned so that its right end falls inside the bitmap.
        int bitmapWidth = (int)(measured.Width * 0.1);
        if (bitmapWidth < 10)
            bitmapWidth = 10;
        Bitmap bitmap = new Bitmap(bitmapWidth, height);
        Graphics graphics = Graphics.FromImage((Image)bitmap);
        // The starting width is the measured width rounded up. Each blank column scanned from the
        // right takes one off it: 200.3 gives 201 in a 20-column bitmap, with the text drawn
        // starting at x = -181.
        float width = CeilingToInt((double)measured.Width);
        if (extended)
        {
            graphics.Clear(Color.White);
            graphics.DrawString(text, font, Brushes.Black, bitmapWidth - width, 0f, format);
            // The extended scan checks one pixel per column at half the font height. It decrements
            // before testing, so the first inked column is also subtracted: three blank columns
            // and then ink turn 201 into 197.
            for (int column = bitmapWidth - 1; column >= 0; column--)
            {
                width--;
                if (bitmap.GetPixel(column, fontHeight / 2).R != 255)
                    break;
            }
        }
        else
        {
            graphics.Clear(Color.White);
            RectangleF layoutRectangle = new RectangleF(bitmapWidth - width, 0f, width, (float)height);
            graphics.DrawString(text, font, Brushes.Black, layoutRectangle, format);
            // Each column is scanned top to bottom until ink is found. The increment on a hit
            // gives back that column, so three blank columns and then ink turn 201 into 198.
            for (int column = bitmapWidth - 1; column >= 0; column--)
            {
                width--;
                int row = 0;
                while (row < height && bitmap.GetPixel(column, row).R == 255)
                    row++;
                if (row < height)
                {
                    width++;
                    break;
                }
            }
        }
        bitmap.Dispose();
        graphics.Dispose();
        return new SizeF(width, (float)height);
    }

    /// <summary>
    /// A quarter of the font size in the font's own units: a 12-point font gives 3.
    /// </summary>
    internal static float GetFontSpacing(Font font)
    {
        return (float)(font.Size / 4f);
    }

    /// <summary>
    /// Starts from four corner points built from autk()/autm() and the Right and Bottom edges of
    /// autr(). An active node returns just their bounding box. Otherwise points are added for the
    /// head and the tail, each as a pair spanning the arrow width across the line at its tip, plus
    /// extra points for diamond and oval ends, and the bounding box of all of them is returned.
    /// </summary>
    internal static RectangleF GetLabelBounds(ShapeStyle shape)
    {
        NodeStyle node = shape.autt();
        ArrayList points = new ArrayList();
        points.Add(new PointF(shape.autk(), shape.autm()));
        points.Add(new PointF(shape.autk(), shape.autr().Bottom));
        points.Add(new PointF(shape.autr().Right, shape.autm()));
        points.Add(new PointF(shape.autr().Right, shape.autr().Bottom));
        if (node.get_Active())
            return GetBoundingRect(ToPointArray(points));

        float lineWidth = node.get_Thickness();
        float headWidth = 0f;
        float headLength = 0f;
        // Head sizes are multiples of the line width: Small 2, Medium 3, Large 5, and 0 for other
        // values.
        switch (node.get_Header())
        {
            case ZoomMode.Small:
                headLength = 2f * lineWidth;
                break;
            case ZoomMode.Medium:
                headLength = 3f * lineWidth;
                break;
            case ZoomMode.Large:
                headLength = 5f * lineWidth;
                break;
        }
        switch (node.get_Content())
        {
            case LabelBlock.Small:
                headWidth = 2f * lineWidth;
                break;
            case LabelBlock.Medium:
                headWidth = 3f * lineWidth;
                break;
            case LabelBlock.Large:
                headWidth = 5f * lineWidth;
                break;
        }
        // An open Arrow head adds 2 more line widths to both sizes: a line width of 2 with Medium
        // length and Large width gives length 10 and width 14.
        if (node.get_PrimaryPort() == BorderState.Arrow)
        {
            headWidth += 2f * lineWidth;
            headLength += 2f * lineWidth;
        }
        // The offset moves headLength along the (auth, autj) direction: auth 30, autj 40 and a
        // length of 10 give offsets of 6 and 8. Diamond, Oval and None heads keep a zero offset.
        double headDiagonal = Math.Sqrt(Math.Pow((double)shape.auth(), 2d) + Math.Pow((double)shape.autj(), 2d));
        double headOffsetX = 0d;
        double headOffsetY = 0d;
        switch (node.get_PrimaryPort())
        {
            case BorderState.Triangle:
            case BorderState.Stealth:
            case BorderState.Arrow:
                headOffsetX = shape.auth() * headLength / headDiagonal;
                headOffsetY = shape.autj() * headLength / headDiagonal;
                break;
        }
        // ausl picks the corner of the head. Values 1 and 2 take x from autk() and the others from
        // the Right edge; values 1 and 4 take y from autm() and the others from the Bottom edge.
        // The tip is moved inward from that corner by the offset.
        double tipX = shape.ausl == 1 || shape.ausl == 2 ? shape.autk() + headOffsetX : shape.autr().Right - headOffsetX;
        double tipY = shape.ausl == 1 || shape.ausl == 4 ? shape.autm() + headOffsetY : shape.autr().Bottom - headOffsetY;
        double startX, startY, endX, endY;
        // These opposite corners of autr() only set the direction of the line for
        // GetPerpendicularPoints. The default case covers ausl 1 and any value outside 2 to 4.
        switch (shape.ausl)
        {
            case 2:
                startX = shape.autr().X;
                startY = shape.autr().Bottom;
                endX = shape.autr().Right;
                endY = shape.autr().Y;
                break;
            case 3:
                startX = shape.autr().Right;
                startY = shape.autr().Bottom;
                endX = shape.autr().X;
                endY = shape.autr().Y;
                break;
            case 4:
                startX = shape.autr().Right;
                startY = shape.autr().Y;
                endX = shape.autr().X;
                endY = shape.autr().Bottom;
                break;
            default:
                startX = shape.autr().X;
                startY = shape.autr().Y;
                endX = shape.autr().Right;
                endY = shape.autr().Bottom;
                break;
        }
        PointF[] headPoints;
        // A head contributes two points spread over its width across the line at the tip. Without
        // a head, the start corner contributes points spread over one line width.
        if (node.get_PrimaryPort() != BorderState.None)
            headPoints = GetPerpendicularPoints(startX, startY, tipX, tipY, headWidth, endX, endY);
        else
            headPoints = GetPerpendicularPoints(startX, startY, startX, startY, (double)lineWidth, endX, endY);
        points.AddRange(headPoints);
        // Diamond and Oval heads reach past the corner, so one more point is placed half the head
        // length outward, which is why the offsets are subtracted here instead of added.
        if (node.get_PrimaryPort() == BorderState.Diamond || node.get_PrimaryPort() == BorderState.Oval)
        {
            float halfLength = headLength / 2f;
            headOffsetX = shape.auth() * halfLength / headDiagonal;
            headOffsetY = shape.autj() * halfLength / headDiagonal;
            double x = shape.ausl == 1 || shape.ausl == 2 ? shape.autk() - headOffsetX : shape.autr().Right + headOffsetX;
            double y = shape.ausl == 1 || shape.ausl == 4 ? shape.autm() - headOffsetY : shape.autr().Bottom + headOffsetY;
            points.Add(new PointF((float)x, (float)y));
        }

        float tailWidth = 0f;
        float tailLength = 0f;
        switch (node.get_Footer())
        {
            case ZoomMode.Small:
                tailLength = 2f * lineWidth;
                break;
            case ZoomMode.Medium:
                tailLength = 3f * lineWidth;
                break;
            case ZoomMode.Large:
                tailLength = 5f * lineWidth;
                break;
        }
        switch (node.get_Label())
        {
            case LabelBlock.Small:
                tailWidth = 2f * lineWidth;
                break;
            case LabelBlock.Medium:
                tailWidth = 3f * lineWidth;
                break;
            case LabelBlock.Large:
                tailWidth = 5f * lineWidth;
                break;
        }
        if (node.get_SecondaryPort() == BorderState.Arrow)
        {
            tailWidth += 2f * lineWidth;
            tailLength += 2f * lineWidth;
        }
        double tailDiagonal = Math.Sqrt(Math.Pow((double)shape.auth(), 2d) + Math.Pow((double)shape.autj(), 2d));
        double tailOffsetX = 0d;
        double tailOffsetY = 0d;
        switch (node.get_SecondaryPort())
        {
            case BorderState.Triangle:
            case BorderState.Stealth:
            case BorderState.Arrow:
                tailOffsetX = shape.auth() * tailLength / tailDiagonal;
                tailOffsetY = shape.autj() * tailLength / tailDiagonal;
                break;
        }
        // The tail uses the mirrored corner rules: x from autk() for ausl 3 or 4, and y from
        // autm() for ausl 3 or 2.
        double tailTipX = shape.ausl == 3 || shape.ausl == 4 ? shape.autk() + tailOffsetX : shape.autr().Right - tailOffsetX;
        double tailTipY = shape.ausl == 3 || shape.ausl == 2 ? shape.autm() + tailOffsetY : shape.autr().Bottom - tailOffsetY;
        double tailX, tailY, otherX, otherY;
        // Corner pairs for the tail: ausl 1 puts the tail at the Right/Bottom corner, 2 at
        // Right/autm, 4 at autk/Bottom, and anything else at autk/autm.
        switch (shape.ausl)
        {
            case 1:
                tailX = shape.autr().Right;
                tailY = shape.autr().Bottom;
                otherX = shape.autk();
                otherY = shape.autm();
                break;
            case 2:
                tailX = shape.autr().Right;
                tailY = shape.autm();
                otherX = shape.autk();
                otherY = shape.autr().Bottom;
                break;
            case 4:
                tailX = shape.autk();
                tailY = shape.autr().Bottom;
                otherX = shape.autr().Right;
                otherY = shape.autm();
                break;
            default:
                tailX = shape.autk();
                tailY = shape.autm();
                otherX = shape.autr().Right;
                otherY = shape.autr().Bottom;
                break;
        }
        PointF[] tailPoints;
        if (node.get_SecondaryPort() != BorderState.None)
            tailPoints = GetPerpendicularPoints(tailX, tailY, tailTipX, tailTipY, tailWidth, otherX, otherY);
        else
            tailPoints = GetPerpendicularPoints(tailX, tailY, tailX, tailY, (double)lineWidth, otherX, otherY);
        points.AddRange(tailPoints);
        if (node.get_SecondaryPort() == BorderState.Diamond || node.get_SecondaryPort() == BorderState.Oval)
        {
            float halfLength = tailLength / 2f;
            tailOffsetX = shape.auth() * halfLength / tailDiagonal;
            tailOffsetY = shape.autj() * halfLength / tailDiagonal;
            double x = shape.ausl == 3 || shape.ausl == 4 ? shape.autk() - tailOffsetX : shape.autr().Right + tailOffsetX;
            double y = shape.ausl == 3 || shape.ausl == 2 ? shape.autm() - tailOffsetY : shape.autr().Bottom + tailOffsetY;
            points.Add(new PointF((float)x, (float)y));
            // An oval tail also adds its four axis-aligned extreme points around the tail corner,
            // so the box covers the ellipse whatever the line's direction.
            if (node.get_SecondaryPort() == BorderState.Oval)
            {
                points.Add(new PointF((float)(tailX - tailLength / 2f), (float)tailY));
                points.Add(new PointF((float)(tailX + tailLength / 2f), (float)tailY));
                points.Add(new PointF((float)tailX, (float)(tailY - tailWidth / 2f)));
                points.Add(new PointF((float)tailX, (float)(tailY + tailWidth / 2f)));
            }
        }
        return GetBoundingRect(ToPointArray(points));
    }

    /// <summary>
    /// Returns the two points at distance length/2 from (centerX, centerY) on the line through it
    /// perpendicular to the start–end direction. A horizontal direction gives a vertical pair and a
    /// vertical direction gives a horizontal pair, which also avoids dividing by zero in the slope.
    /// </summary>
    private static PointF[] GetPerpendicularPoints(double startX, double startY, double centerX, double centerY, double length, double endX, double endY)
    {
        if (endY == startY)
        {
            return new PointF[]
            {
                new PointF((float)centerX, (float)(centerY - length / 2d)),
                new PointF((float)centerX, (float)(centerY + length / 2d))
            };
        }
        if (endX == startX)
        {
            return new PointF[]
            {
                new PointF((float)(centerX - length / 2d), (float)centerY),
                new PointF((float)(centerX + length / 2d), (float)centerY)
            };
        }
        // Substitutes the normal line y = normalSlope·x + intercept into the circle of radius
        // length/2 around the center and solves the quadratic. For a direction of slope 1, a
        // center at (0,0) and a length of 2: qa=2, qb=0, qc=-1, giving about (-0.707, 0.707) and
        // (0.707, -0.707). The smaller x comes first.
        double slope = (endY - startY) / (endX - startX);
        double normalSlope = -1d / slope;
        double intercept = centerY - normalSlope * centerX;
        double qa = 1d + normalSlope * normalSlope;
        double qb = 2d * normalSlope * intercept - 2d * centerX - 2d * centerY * normalSlope;
        double qc = centerX * centerX + centerY * centerY + intercept * intercept - length / 2d * length / 2d - 2d * centerY * intercept;
        double x1 = (-qb - Math.Sqrt(qb * qb - 4d * qa * qc)) / (2d * qa);
        double x2 = (-qb + Math.Sqrt(qb * qb - 4d * qa * qc)) / (2d * qa);
        double y1 = normalSlope * x1 + intercept;
        double y2 = normalSlope * x2 + intercept;
        return new PointF[]
        {
            new PointF((float)x1, (float)y1),
            new PointF((float)x2, (float)y2)
        };
    }

    /// <summary>
    /// Takes its starting extent from the first point, or from zero for an empty array. Later
    /// points equal to PointF.Empty are skipped, but the first one is not.
    /// </summary>
    internal static RectangleF GetBoundingRect(PointF[] points)
    {
        float minX = 0f;
        float maxX = 0f;
        float minY = 0f;
        float maxY = 0f;
        if (points.Length > 0)
        {
            minX = points[0].X;
            maxX = points[0].X;
            minY = points[0].Y;
            maxY = points[0].Y;
        }
        for (int i = 1; i < points.Length; i++)
        {
            PointF point = points[i];
            if (point == PointF.Empty)
                continue;
            if (point.X < minX)
                minX = point.X;
            if (point.X > maxX)
                maxX = point.X;
            if (point.Y < minY)
                minY = point.Y;
            if (point.Y > maxY)
                maxY = point.Y;
        }
        // The origin is truncated toward zero, and each size is the ceiling of the extent measured
        // from that truncated origin, at least 1. Points (2.6, 3.2) and (10.1, 7.9) give (2, 3, 9,
        // 5); an empty array gives (0, 0, 1, 1).
        float left = (int)minX;
        float top = (int)minY;
        float width = (int)Math.Ceiling((double)(maxX - left));
        if (width == 0f)
            width = 1f;
        float height = (int)Math.Ceiling((double)(maxY - top));
        if (height == 0f)
            height = 1f;
        return new RectangleF(left, top, width, height);
    }

    /// <summary>
    /// Removes null entries from the caller's list in place, stepping the index back after each
    /// removal so that adjacent nulls are caught too. It then unboxes each remaining element, so
    /// anything that is not a PointF throws InvalidCastException.
    /// </summary>
    internal static PointF[] ToPointArray(ArrayList list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
            {
                list.RemoveAt(i);
                i--;
            }
        }
        PointF[] result = new PointF[list.Count];
        for (int i = 0; i < list.Count; i++)
            result[i] = (PointF)list[i];
        return result;
    }

    /// <summary>
    /// Writes the head anchor to shape.aust and the tail anchor to shape.ausu; an active node
    /// leaves both unchanged. A port with an arrowhead gets an anchor moved inward along the
    /// diagonal of auul(); a port without one gets the corner moved by half the line width.
    /// </summary>
    internal static void SetLabelAnchors(ShapeStyle shape)
    {
        NodeStyle node = shape.autt();
        if (node.get_Active())
            return;
        float lineWidth = node.get_Thickness();
        // With auul() 30 wide and 40 tall and a line width of 2, the angle is atan(4/3), so edgeX
        // is 1×0.8 = 0.8 and edgeY is 1×0.6 = 0.6.
        double angle = Math.Atan((double)(shape.auul().Height / shape.auul().Width));
        double diagonal = Math.Sqrt(Math.Pow((double)shape.auul().Width, 2d) + Math.Pow((double)shape.auul().Height, 2d));
        double edgeX = lineWidth / 2f * Math.Sin(angle);
        double edgeY = lineWidth / 2f * Math.Cos(angle);

        // Triangle, Stealth, Diamond and Arrow move the anchor in by one line width, and Oval by
        // √2 line widths. Along a diagonal of 50 a move of 2 becomes shifts of 1.2 and 1.6.
        double headExtent = 0d;
        switch (node.get_PrimaryPort())
        {
            case BorderState.Triangle:
            case BorderState.Stealth:
            case BorderState.Diamond:
            case BorderState.Arrow:
                headExtent = lineWidth;
                break;
            case BorderState.Oval:
                headExtent = Math.Sqrt(2d) * lineWidth;
                break;
        }
        double headShiftX = shape.auul().Width * headExtent / diagonal;
        double headShiftY = shape.auul().Height * headExtent / diagonal;
        double headEdgeX, headX, headEdgeY, headY;
        // The corners follow the same ausl rules as the head in GetLabelBounds: X side for ausl 1
        // or 2, Y side for ausl 1 or 4.
        if (shape.ausl == 1 || shape.ausl == 2)
        {
            headEdgeX = shape.auul().X + edgeX;
            headX = shape.auul().X + headShiftX;
        }
        else
        {
            headEdgeX = shape.auul().Right - edgeX;
            headX = shape.auul().Right - headShiftX;
        }
        if (shape.ausl == 1 || shape.ausl == 4)
        {
            headEdgeY = shape.auul().Y + edgeY;
            headY = shape.auul().Y + headShiftY;
        }
        else
        {
            headEdgeY = shape.auul().Bottom - edgeY;
            headY = shape.auul().Bottom - headShiftY;
        }
        if (node.get_PrimaryPort() != BorderState.None)
            shape.aust = new PointF((float)headX, (float)headY);
        else
            shape.aust = new PointF((float)headEdgeX, (float)headEdgeY);

        double tailExtent = 0d;
        switch (node.get_SecondaryPort())
        {
            case BorderState.Triangle:
            case BorderState.Stealth:
            case BorderState.Diamond:
            case BorderState.Arrow:
                tailExtent = lineWidth;
                break;
            case BorderState.Oval:
                tailExtent = Math.Sqrt(2d) * lineWidth;
                break;
        }
        double tailShiftX = shape.auul().Width * tailExtent / diagonal;
        double tailShiftY = shape.auul().Height * tailExtent / diagonal;
        double tailEdgeX, tailX, tailEdgeY, tailY;
        // The tail corner mirrors the head: X side for ausl 3 or 4, Y side for ausl 3 or 2.
        if (shape.ausl == 3 || shape.ausl == 4)
        {
            tailEdgeX = shape.auul().X + edgeX;
            tailX = shape.auul().X + tailShiftX;
        }
        else
        {
            tailEdgeX = shape.auul().Right - edgeX;
            tailX = shape.auul().Right - tailShiftX;
        }
        if (shape.ausl == 3 || shape.ausl == 2)
        {
            tailEdgeY = shape.auul().Y + edgeY;
            tailY = shape.auul().Y + tailShiftY;
        }
        else
        {
            tailEdgeY = shape.auul().Bottom - edgeY;
            tailY = shape.auul().Bottom - tailShiftY;
        }
        if (node.get_SecondaryPort() != BorderState.None)
            shape.ausu = new PointF((float)tailX, (float)tailY);
        else
            shape.ausu = new PointF((float)tailEdgeX, (float)tailEdgeY);
    }

    /// <summary>
    /// Scales the extent of shape.auth()/autj() by two adjustment values divided by 21600, then
    /// chooses between that extent and autr() by sign and by size. The result is inflated by the
    /// line thickness.
    /// </summary>
    internal static RectangleF GetAdjustedBounds(ShapeStyle shape)
    {
        float width;
        float height;
        float horizontal = 1111f;
        float vertical = 26041f;
        ArrayList adjustments = shape.ausx.agtn;
        if (adjustments.Count > 0)
        {
            // Entries with code 327 set the horizontal value and code 328 the vertical one; a
            // later entry with the same code overrides an earlier one. Other codes are ignored,
            // and a missing code keeps its default.
            foreach (ShapeAdjustment adjustment in adjustments)
            {
                if (adjustment.yaa() == 327)
                    horizontal = Convert.ToSingle(adjustment.xzz());
                else if (adjustment.yaa() == 328)
                    vertical = Convert.ToSingle(adjustment.xzz());
            }
            // An auth() of 100 with a horizontal value of 10800 gives a width of 50.
            width = Math.Abs(shape.auth() * (horizontal / 21600f));
            height = Math.Abs(shape.autj() * (vertical / 21600f));
        }
        else
        {
            horizontal = 1111f;
            vertical = 26041f;
            // These factors are the defaults divided by 21600: 1111/21600 ≈ 0.0514352 and
            // 26041/21600 ≈ 1.2056018.
            width = Math.Abs(shape.auth() * 0.051435184f);
            height = Math.Abs(shape.autj() * 1.2056018f);
        }

        RectangleF bounds = default(RectangleF);
        // With both values positive, each dimension takes the scaled extent when it is larger than
        // auth() or autj(), and the autr() size when it is smaller.
        if (horizontal > 0f && vertical > 0f)
        {
            if (width > shape.auth() && height > shape.autj())
                bounds = new RectangleF(shape.autk(), shape.autm(), width, height);
            else if (width > shape.auth() && height < shape.autj())
                bounds = new RectangleF(shape.autk(), shape.autm(), width, shape.autr().Height);
            else if (width < shape.auth() && height > shape.autj())
                bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width, height);
            else if (width < shape.auth() && height < shape.autj())
                bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width, shape.autr().Height);
        }
        else if (horizontal < 0f && vertical > 0f)
        {
            if (height > shape.autj())
                bounds = new RectangleF(shape.autk(), shape.autm(), width + shape.autr().Width + 1f, height);
            else
                bounds = new RectangleF(shape.autk(), shape.autm(), width + shape.autr().Width + 1f, shape.autr().Height);
        }
        else if (horizontal < 0f && vertical < 0f)
        {
            bounds = new RectangleF(shape.autk(), shape.autm(), width + shape.autr().Width + 1f, height + shape.autr().Height);
        }
        else if (width > shape.auth())
        {
            bounds = new RectangleF(shape.autk(), shape.autm(), width, height + shape.autr().Height + 1f);
        }
        else
        {
            bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width, height + shape.autr().Height + 1f);
        }
        // Inflate grows the rectangle by the thickness on every side, so a thickness of 1 moves
        // the origin by -1 and adds 2 to each size.
        bounds.Inflate(shape.autt().get_Thickness(), shape.autt().get_Thickness());
        return bounds;
    }

    /// <summary>
    /// Picks one arrow type, the secondary port if it is set, otherwise the primary, otherwise
    /// Triangle, and enlarges autr() for that type. Only lines of thickness 1 or less get a size;
    /// thicker lines return an empty rectangle.
    /// </summary>
    internal static RectangleF GetFormattedBounds(ShapeStyle shape)
    {
        RectangleF bounds = default(RectangleF);
        bool hasHead = false;
        bool hasTail = false;
        BorderState arrowType = BorderState.Triangle;
        NodeStyle node = shape.autt();
        if (node.get_PrimaryPort() != BorderState.None)
        {
            arrowType = node.get_PrimaryPort();
            hasHead = true;
        }
        if (node.get_SecondaryPort() != BorderState.None)
        {
            arrowType = node.get_SecondaryPort();
            hasTail = true;
        }
        float thickness = node.get_Thickness();
        switch (arrowType)
        {
            case BorderState.Triangle:
                // For Triangle and Stealth, a flat line (height no more than the thickness) gets a
                // height of 9 thicknesses and a width of half a thickness plus 1 more; a thin
                // vertical line gets a width of 9 thicknesses. Otherwise 4 thicknesses per arrowed
                // end are added across the longer axis: thickness 1, both ends and a height of 20
                // give 28.
                if (thickness <= 1f)
                {
                    if (shape.autr().Height <= thickness)
                    {
                        float size = 9f * thickness;
                        bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + thickness / 2f + 1f, size);
                    }
                    else if (shape.autr().Width <= thickness)
                    {
                        float size = 9f * thickness;
                        bounds = new RectangleF(shape.autk(), shape.autm(), size, shape.autr().Height);
                    }
                    else if (shape.auth() > shape.autj())
                    {
                        if (hasHead && hasTail)
                            bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width, shape.autr().Height + 2f * (4f * thickness));
                        else
                            bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width, shape.autr().Height + 4f * thickness);
                    }
                    else if (shape.auth() < shape.autj())
                    {
                        if (hasHead && hasTail)
                            bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + 2f * (4f * thickness), shape.autr().Height);
                        else
                            bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + 4f * thickness, shape.autr().Height);
                    }
                    else
                    {
                        bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width, shape.autr().Height);
                    }
                }
                break;
            case BorderState.Stealth:
                if (thickness <= 1f)
                {
                    if (shape.autr().Height <= thickness)
                    {
                        float size = 9f * thickness;
                        bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + thickness / 2f + 1f, size);
                    }
                    else if (shape.autr().Width <= thickness)
                    {
                        float size = 9f * thickness;
                        bounds = new RectangleF(shape.autk(), shape.autm(), size, shape.autr().Height);
                    }
                    else if (shape.auth() > shape.autj())
                    {
                        if (hasHead && hasTail)
                            bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width, shape.autr().Height + 2f * (4f * thickness));
                        else
                            bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width, shape.autr().Height + 4f * thickness);
                    }
                    else if (shape.auth() < shape.autj())
                    {
                        if (hasHead && hasTail)
                            bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + 2f * (4f * thickness), shape.autr().Height);
                        else
                            bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + 4f * thickness, shape.autr().Height);
                    }
                    else
                    {
                        bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width, shape.autr().Height);
                    }
                }
                break;
            case BorderState.Diamond:
                if (thickness <= 1f)
                {
                    // Diamond and Oval use a 12-thickness cross size and add 5 thicknesses per
                    // arrowed end along the line. Otherwise both sizes grow by 8 thicknesses for a
                    // diamond or 10 for an oval.
                    if (shape.autr().Height <= thickness)
                    {
                        float size = 12f * thickness;
                        if (hasHead && hasTail)
                            bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + thickness * 5f * 2f, size);
                        else
                            bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + thickness * 5f, size);
                    }
                    else if (shape.autr().Width <= thickness)
                    {
                        float size = 12f * thickness;
                        if (hasHead && hasTail)
                            bounds = new RectangleF(shape.autk(), shape.autm(), size, shape.autr().Height + 5f * thickness * 2f);
                        else
                            bounds = new RectangleF(shape.autk(), shape.autm(), size, shape.autr().Height + 5f * thickness);
                    }
                    else
                    {
                        bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + 2f * (4f * thickness), shape.autr().Height + 2f * (4f * thickness));
                    }
                }
                break;
            case BorderState.Oval:
                if (thickness <= 1f)
                {
                    if (shape.autr().Height <= thickness)
                    {
                        float size = 12f * thickness;
                        if (hasHead && hasTail)
                            bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + thickness * 5f * 2f, size);
                        else
                            bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + thickness * 5f, size);
                    }
                    else if (shape.autr().Width <= thickness)
                    {
                        float size = 12f * thickness;
                        if (hasHead && hasTail)
                            bounds = new RectangleF(shape.autk(), shape.autm(), size, shape.autr().Height + 5f * thickness * 2f);
                        else
                            bounds = new RectangleF(shape.autk(), shape.autm(), size, shape.autr().Height + 5f * thickness);
                    }
                    else
                    {
                        bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + 2f * (5f * thickness), shape.autr().Height + 2f * (5f * thickness));
                    }
                }
                break;
            case BorderState.Arrow:
                if (thickness <= 1f)
                {
                    // Arrow uses a cross size of 12 thicknesses. A wide shape gains 10 in width
                    // and 2 plus 8 thicknesses in height; a tall one gains 8 thicknesses in width.
                    if (shape.autr().Height <= thickness)
                    {
                        float size = 12f * thickness;
                        bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + thickness / 2f + 1f, size);
                    }
                    else if (shape.autr().Width <= thickness)
                    {
                        float size = 12f * thickness;
                        bounds = new RectangleF(shape.autk(), shape.autm(), size, shape.autr().Height + thickness / 2f + 1f);
                    }
                    else if (shape.auth() > shape.autj())
                    {
                        bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + 10f, shape.autr().Height + 2f + 2f * (4f * thickness));
                    }
                    else if (shape.auth() < shape.autj())
                    {
                        bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + 2f * (4f * thickness), shape.autr().Height);
                    }
                    else
                    {
                        bounds = new RectangleF(shape.autk(), shape.autm(), shape.autr().Width, shape.autr().Height);
                    }
                }
                break;
        }
        return bounds;
    }

    /// <summary>
    /// Enlarges autr() by the line thickness, the arrowhead lengths, and any part of the adjustment
    /// offset that reaches past half the shape. The longer of auth() and autj() decides which side
    /// gets the arrow allowance.
    /// </summary>
    internal static RectangleF GetLayoutBounds(ShapeStyle shape)
    {
        float headLength = 0f;
        float arrowWidth = 0f;
        float tailLength = 0f;
        float extraWidth = 0f;
        float extraHeight = 0f;
        float offset = 0f;
        // The offset is read only when the first adjustment has code 327. It is the longer side
        // times (value - 10800)/21600, so a side of 200 with a value of 16200 gives 50.
        if (shape.ausx.agtn.Count > 0 && ((ShapeAdjustment)shape.ausx.agtn[0]).yaa() == 327)
        {
            float side = shape.auth() > shape.autj() ? shape.auth() : shape.autj();
            offset = side * (Convert.ToSingle(((ShapeAdjustment)shape.ausx.agtn[0]).xzz()) - 10800f) / 21600f;
        }
        NodeStyle node = shape.autt();
        if (node.get_PrimaryPort() != BorderState.None)
            GetArrowSize(node.get_PrimaryPort(), node.get_Content(), node.get_Header(), node, ref arrowWidth, ref headLength);
        if (node.get_SecondaryPort() != BorderState.None)
            GetArrowSize(node.get_SecondaryPort(), node.get_Label(), node.get_Footer(), node, ref arrowWidth, ref tailLength);
        if (shape.auth() > shape.autj())
        {
            float thickness = node.get_Thickness();
            // When autj() is shorter than either head, the height gains twice the longer head;
            // otherwise it gains both heads plus 1. Either way the thickness is added as well.
            if (shape.autj() < headLength || shape.autj() < tailLength)
                extraHeight += thickness + 2f * (headLength > tailLength ? headLength : tailLength);
            else
                extraHeight += thickness + headLength + tailLength + 1f;
            // Only the part of the offset beyond half of auth() counts: auth 80, offset 50 and
            // thickness 2 add 50 - 40 + 1 = 11.
            if (offset > shape.auth() / 2f || offset < -shape.auth() / 2f)
                extraWidth += Math.Abs(offset) - shape.auth() / 2f + thickness / 2f;
        }
        else
        {
            float thickness = node.get_Thickness();
            extraWidth += thickness + headLength + tailLength;
            if (offset > shape.autj() / 2f || offset < -shape.autj() / 2f)
                extraHeight += Math.Abs(offset) - shape.autj() / 2f + thickness / 2f;
        }
        return new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + extraWidth, shape.autr().Height + extraHeight);
    }

    /// <summary>
    /// Takes autp() in degrees. Because cos(90-θ) = sin θ and sin(90-θ) = cos θ, the width is
    /// |auth·cos θ| + |autj·sin θ| and the height is |auth·sin θ| + |autj·cos θ|. At 30° a 100 by
    /// 50 shape gives about 111.6 by 93.3, and at 90° the two sizes swap. The origin stays at
    /// autk()/autm() before the thickness inflation.
    /// </summary>
    internal static RectangleF GetRotatedRect(ShapeStyle shape)
    {
        double angle = AngleConverter.ToRadians(shape.autp());
        double complement = AngleConverter.ToRadians(90 - shape.autp());
        float widthSin = (float)(shape.auth() * Math.Sin(angle));
        float widthCos = (float)(shape.auth() * Math.Cos(angle));
        float heightCos = (float)(shape.autj() * Math.Cos(complement));
        float heightSin = (float)(shape.autj() * Math.Sin(complement));
        float width = Math.Abs(widthCos) + Math.Abs(heightCos);
        float height = Math.Abs(widthSin) + Math.Abs(heightSin);
        RectangleF bounds = new RectangleF(shape.autk(), shape.autm(), width, height);
        bounds.Inflate(shape.autt().get_Thickness(), shape.autt().get_Thickness());
        return bounds;
    }

    /// <summary>
    /// Same shape as GetLayoutBounds with three differences. The offset is read from agtn[0]
    /// whenever ausx is not null, whatever its yaa() code. The arrow allowance is thickness plus
    /// head plus tail, without the +1 or the longer-head rule. The offset comparison is inclusive.
    /// </summary>
    internal static RectangleF GetOffsetBounds(ShapeStyle shape)
    {
        float headLength = 0f;
        float arrowWidth = 0f;
        float tailLength = 0f;
        float extraWidth = 0f;
        float extraHeight = 0f;
        float offset;
        float thickness = shape.autt().get_Thickness();
        float side = shape.auth() > shape.autj() ? shape.auth() : shape.autj();
        if (shape.ausx == null)
            offset = 0f;
        else
            offset = side * (Convert.ToSingle(((ShapeAdjustment)shape.ausx.agtn[0]).xzz()) - 10800f) / 21600f;
        NodeStyle node = shape.autt();
        if (node.get_PrimaryPort() != BorderState.None)
            GetArrowSize(node.get_PrimaryPort(), node.get_Content(), node.get_Header(), node, ref arrowWidth, ref headLength);
        if (node.get_SecondaryPort() != BorderState.None)
            GetArrowSize(node.get_SecondaryPort(), node.get_Label(), node.get_Footer(), node, ref arrowWidth, ref tailLength);
        if (shape.auth() > shape.autj())
        {
            extraHeight += thickness + headLength + tailLength;
            if (Math.Abs(offset) >= shape.auth() / 2f)
                extraWidth += thickness / 2f + Math.Abs(offset) - shape.auth() / 2f;
        }
        else
        {
            // Assigned rather than added, since extraWidth is still zero at this point.
            extraWidth = thickness + headLength + tailLength;
            if (Math.Abs(offset) >= shape.autj() / 2f)
                extraHeight += thickness / 2f + Math.Abs(offset) - shape.autj() / 2f;
        }
        return new RectangleF(shape.autk(), shape.autm(), shape.autr().Width + extraWidth, shape.autr().Height + extraHeight);
    }

    /// <summary>
    /// Writes into the caller's width and length only when the table covers the case. Thin pens
    /// with a type outside the Triangle..Arrow range of the enum return untouched, and a thin pen
    /// with a width other than Small or Medium leaves width unchanged. The thin-pen length table
    /// matches ApplyArrowCap; thicker pens get 3 or 5 for each dimension, whatever the type.
    /// </summary>
    private static void GetArrowSize(BorderState arrowType, LabelBlock arrowWidth, ZoomMode arrowLength, NodeStyle node, ref float width, ref float length)
    {
        if (node.get_Thickness() <= 1f)
        {
            if (arrowType < BorderState.Triangle || arrowType > BorderState.Arrow)
                return;
            if (arrowWidth == LabelBlock.Small || arrowWidth == LabelBlock.Medium)
                width = arrowType == BorderState.Arrow ? 8f : 4f;
            switch (arrowLength)
            {
                case ZoomMode.Small:
                    length = arrowType == BorderState.Arrow ? 8f : 4f;
                    break;
                case ZoomMode.Medium:
                    if (arrowType == BorderState.Triangle)
                        length = 6f;
                    else if (arrowType == BorderState.Arrow)
                        length = 10f;
                    else
                        length = 4f;
                    break;
                default:
                    length = arrowType == BorderState.Arrow ? 10f : 6f;
                    break;
            }
            return;
        }
        width = arrowWidth == LabelBlock.Small || arrowWidth == LabelBlock.Medium ? 3f : 5f;
        length = arrowLength == ZoomMode.Small || arrowLength == ZoomMode.Medium ? 3f : 5f;
    }

    /// <summary>
    /// Returns autk()/autm() with the size of shape.auth()/autj(), unless the adjustments make the
    /// shape grow taller. With more than three adjustments, the first four are scaled by 1/21600
    /// against the width and height.
    /// </summary>
    internal static RectangleF GetContentBounds(ShapeStyle shape)
    {
        float left = 0f;
        float top = 0f;
        float right = 0f;
        float bottom = 0f;
        float width = shape.auth();
        float height = shape.autj();
        float thickness = shape.autt().get_Thickness();
        if (shape.ausx.agtn.Count > 3)
        {
            left = ((ShapeAdjustment)shape.ausx.agtn[0]).xzz() / 21600f * width;
            top = ((ShapeAdjustment)shape.ausx.agtn[1]).xzz() / 21600f * height;
            right = ((ShapeAdjustment)shape.ausx.agtn[2]).xzz() / 21600f * width;
            bottom = ((ShapeAdjustment)shape.ausx.agtn[3]).xzz() / 21600f * height;
        }
        // The return values of auuk() and auuj() are discarded.
        shape.auuk();
        shape.auuj();
        // The result grows only when all four values are positive and both top and bottom exceed
        // the height. The height then becomes top plus thickness: a height of 100 with a top value
        // of 32400 gives top 150 and a height of 150 + thickness.
        if (left > 0f && top > 0f && right > 0f && bottom > 0f && top > height && bottom > height)
        {
            width += thickness;
            height = top + thickness;
        }
        return new RectangleF(shape.autk(), shape.autm(), width, height);
    }
}
