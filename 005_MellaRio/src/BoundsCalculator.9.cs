/*
 * Turns a LayoutStyle into a GDI+ Pen and draws a cell's text, turned when the cell asks for it.
 * CreatePen flattens the style colour onto white and builds a pen of the style width. It then sets
 * a dash pattern and a compound array, and passes the pen to ApplyLineCaps, which calls ApplyCap
 * once per end that has an arrow. DrawRotatedText rotates the canvas about the centre of the
 * bounds and hands drawing to DrawTextRuns or the angle-taking overload. Each of its exit paths
 * calls UndoCellRotation to reverse that rotation.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BoundsCalculator
{
    internal static Font DefaultFont;

    /// <summary>
    /// Composites the colour over opaque white, so the result is always fully opaque. Example:
    /// A=128, R=0 gives 0*128/255 + 255-128 = 127. A=0 gives white. Integer division truncates, and
    /// each channel stays within 0..255 because r*a/255 never exceeds a.
    /// </summary>
    internal static Color BlendWithWhite(Color color)
    {
        // Opaque colours are returned as they are, with no arithmetic.
        if (color.A == 255)
        {
            return color;
        }
        int alpha = color.A;
        int red = color.R;
        int green = color.G;
        int blue = color.B;
        red = red * alpha / 255 + 255 - alpha;
        green = green * alpha / 255 + 255 - alpha;
        blue = blue * alpha / 255 + 255 - alpha;
        return Color.FromArgb(red, green, blue);
    }

    /// <summary>
    /// Builds the pen in a fixed order: colour and width, then dash, then compound bands, then
    /// arrow caps. Only a fill kind of 0 gets a dash style. Any other fill kind, or a dash kind not
    /// listed below, keeps the pen's default solid line.
    /// </summary>
    internal static Pen CreatePen(LayoutStyle style)
    {
        if (style.IsNoLine())
        {
            // A no-line style gets a pen of Color.Empty, with no dash, compound or cap settings.
            return new Pen(Color.Empty);
        }
        Pen pen;
        Color color = BlendWithWhite(style.GetColor());
        if (style.GetFillKind() == 0)
        {
            pen = new Pen(color, (float)style.GetWidth());
            switch (style.GetDashKind())
            {
                case DashPatternKind.Dash:
                    // GDI+ dash pattern entries are multiples of the pen width. At width 2, this
                    // gives 8-unit dashes and 8-unit gaps.
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = new float[2]
                    {
                        4f,
                        4f
                    };
                    break;
                case DashPatternKind.DashDot:
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = new float[4]
                    {
                        4f,
                        3f,
                        1f,
                        3f
                    };
                    break;
                case DashPatternKind.LongDash:
                    pen.DashStyle = DashStyle.Dot;
                    break;
                case DashPatternKind.LongDashDot:
                    pen.DashStyle = DashStyle.Dot;
                    break;
                case DashPatternKind.LongDashDotDot:
                    pen.DashStyle = DashStyle.Dot;
                    break;
                case DashPatternKind.RoundDot:
                    pen.DashStyle = DashStyle.Dot;
                    // RoundDot is the only dot kind that also rounds its dash caps. The other long
                    // and square kinds map to plain Dot.
                    pen.DashCap = DashCap.Round;
                    break;
                case DashPatternKind.Solid:
                    pen.DashStyle = DashStyle.Solid;
                    break;
                case DashPatternKind.SquareDot:
                    pen.DashStyle = DashStyle.Dot;
                    break;
            }
        }
        else
        {
            pen = new Pen(color, (float)style.GetWidth());
        }
        // Compound array values are fractions of the pen width, taken as start/end pairs of
        // painted bands. Triple paints 0–1/6, 1/3–2/3 and 5/6–1. ThinThick paints 0–0.2 and 0.4–1,
        // and ThickThin mirrors that. Any other compound style leaves a single full-width band.
        switch (style.GetCompoundStyle())
        {
            case CompoundStyle.Triple:
                pen.CompoundArray = new float[6]
                {
                    0.0f,
                    0.16666667f,
                    1f / 3f,
                    2f / 3f,
                    5f / 6f,
                    1f
                };
                break;
            case CompoundStyle.ThinThick:
                pen.CompoundArray = new float[4]
                {
                    0.0f,
                    0.2f,
                    0.4f,
                    1f
                };
                break;
            case CompoundStyle.ThickThin:
                pen.CompoundArray = new float[4]
                {
                    0.0f,
                    0.6f,
                    0.8f,
                    1f
                };
                break;
            case CompoundStyle.Double:
                pen.CompoundArray = new float[4]
                {
                    0.0f,
                    1f / 3f,
                    2f / 3f,
                    1f
                };
                break;
        }
        ApplyLineCaps(pen, style);
        return pen;
    }

    private static void ApplyLineCaps(Pen pen, LayoutStyle style)
    {
        if (style.GetStartArrowKind() != ArrowCapKind.None)
        {
            ApplyCap(pen, style.GetStartArrowKind(), style.GetStartCapAlignment(), style.GetStartAlignment(), true, style);
        }
        if (style.GetEndArrowKind() != ArrowCapKind.None)
        {
            ApplyCap(pen, style.GetEndArrowKind(), style.GetEndCapAlignment(), style.GetEndAlignment(), false, style);
        }
    }

    /// <summary>
    /// Works out the cap size, then builds the shape. Pens of width 1 or less use fixed sizes that
    /// depend on kind and width alignment; lengthKind is read only for thicker pens. Example: width
    /// 3 with a long length and wide width gives 5 by 5, and Narrow or Medium with Short or Medium
    /// gives 3 by 3. A kind not handled below returns without setting any cap.
    /// </summary>
    private static void ApplyCap(Pen pen, ArrowCapKind kind, CapAlignment lengthKind, Alignment widthKind, bool isStart, LayoutStyle style)
    {
        float arrowLength = 0f;
        float arrowWidth = 0f;
        if (style.GetWidth() <= 1f)
        {
            switch (kind)
            {
                case ArrowCapKind.Triangle:
                case ArrowCapKind.Stealth:
                case ArrowCapKind.Diamond:
                case ArrowCapKind.Oval:
                    arrowLength = 4f;
                    // Only Wide-like alignments get the larger 6; Narrow and Medium share 4.
                    arrowWidth = (widthKind == Alignment.Narrow || widthKind == Alignment.Medium) ? 4f : 6f;
                    break;
                case ArrowCapKind.Open:
                    arrowLength = 8f;
                    arrowWidth = widthKind == Alignment.Narrow ? 8f : 10f;
                    break;
            }
        }
        else
        {
            arrowLength = (lengthKind == CapAlignment.Short || lengthKind == CapAlignment.Medium) ? 3f : 5f;
            arrowWidth = (widthKind == Alignment.Narrow || widthKind == Alignment.Medium) ? 3f : 5f;
        }
        CustomLineCap cap;
        switch (kind)
        {
            case ArrowCapKind.Triangle:
                cap = new AdjustableArrowCap(arrowLength, arrowWidth);
                break;
            case ArrowCapKind.Stealth:
                // A MiddleInset of 0.9 cuts a deep notch into the back of the triangle, giving the
                // swept stealth outline.
                cap = new AdjustableArrowCap(arrowLength, arrowWidth)
                {
                    MiddleInset = 0.9f
                };
                break;
            case ArrowCapKind.Diamond:
                {
                    // Builds a filled rhombus centred on the cap origin, arrowLength across one
                    // axis and arrowWidth across the other.
                    GraphicsPath graphicsPath = new GraphicsPath();
                    PointF[] points = new PointF[]
                    {
                        new PointF(-arrowLength / 2f, 0f),
                        new PointF(0f, -arrowWidth / 2f),
                        new PointF(arrowLength / 2f, 0f),
                        new PointF(0f, arrowWidth / 2f)
                    };
                    graphicsPath.AddPolygon(points);
                    cap = new CustomLineCap(graphicsPath, null);
                    break;
                }
            case ArrowCapKind.Oval:
                {
                    GraphicsPath graphicsPath2 = new GraphicsPath();
                    // Builds an ellipse centred on the cap origin, with the same extents as the
                    // diamond.
                    RectangleF rect = new RectangleF(-arrowLength / 2f, -arrowWidth / 2f, arrowLength, arrowWidth);
                    graphicsPath2.AddEllipse(rect);
                    cap = new CustomLineCap(graphicsPath2, null);
                    break;
                }
            case ArrowCapKind.Open:
                {
                    // The open arrow is stroked, not filled. Its size grows by half a unit: length
                    // 8 and width 8 become 8.5, so the arms run from (±4.25, -8.5) to the origin.
                    arrowLength += 0.5f;
                    arrowWidth += 0.5f;
                    GraphicsPath strokePath = new GraphicsPath();
                    strokePath.AddLine(new PointF(arrowLength / 2f, -arrowWidth), new PointF(0f, 0f));
                    strokePath.AddLine(new PointF(-arrowLength / 2f, -arrowWidth), new PointF(0f, 0f));
                    // Passing a stroke path with no fill path draws only the two arms. The round
                    // joins and caps soften their meeting point.
                    cap = new CustomLineCap(null, strokePath);
                    cap.BaseCap = LineCap.Flat;
                    cap.StrokeJoin = LineJoin.Round;
                    cap.SetStrokeCaps(LineCap.Round, LineCap.Round);
                    break;
                }
            default:
                return;
        }
        // The cap is created new on each call and assigned to one end only, so the start and end
        // can differ.
        if (isStart)
        {
            pen.CustomStartCap = cap;
        }
        else
        {
            pen.CustomEndCap = cap;
        }
    }

    internal static void DrawRotatedText(Canvas canvas, CellDescriptor cell, RectangleF bounds, string text, TextAlignment alignment, Font font, Color color, ShapeKind startKind, ShapeKind endKind)
    {
        canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        // Rotation is applied only for rotation kind 1 with a non-zero multiple of 90 degrees and
        // no fixed orientation. The translate, rotate, translate steps pivot about the centre of
        // the bounds. Example: bounds (10,20,100,40) rotate about (60,40). The negative angle
        // turns text counter to the stored value.
        if (cell.GetRotationKind() == 1 && cell.GetRotationAngle() != 0 && cell.GetRotationAngle() % 90 == 0 && !cell.HasFixedOrientation)
        {
            canvas.TranslateTransform(bounds.X, bounds.Y);
            canvas.TranslateTransform(bounds.Width / 2f, bounds.Height / 2f);
            canvas.RotateTransform((float)(-cell.GetRotationAngle()));
            canvas.TranslateTransform(-bounds.Width / 2f, -bounds.Height / 2f);
            canvas.TranslateTransform(-bounds.X, -bounds.Y);
        }
        // Rich text runs take priority, and the text, alignment, font and colour arguments are
        // then ignored.
        if (cell.GetTextRuns().Count > 0)
        {
            DrawTextRuns(canvas, cell, bounds);
            // The same test as above decides whether the rotation is undone.
            UndoCellRotation(canvas, cell, bounds);
            return;
        }
        // Empty or null plain text draws nothing, and the rotation applied above is undone.
        if (text == null || text == "")
        {
            UndoCellRotation(canvas, cell, bounds);
            return;
        }
        int angle;
        // Converts alignment to a drawing angle: Upward is -90 and Downward is 90. Horizontal,
        // Stacked and any other value all draw at 0.
        switch (alignment)
        {
            case TextAlignment.Upward:
                angle = -90;
                break;
            case TextAlignment.Downward:
                angle = 90;
                break;
            case TextAlignment.Horizontal:
                angle = 0;
                break;
            case TextAlignment.Stacked:
                angle = 0;
                break;
            default:
                angle = 0;
                break;
        }
        DrawRotatedText(canvas, cell, bounds, text, angle, font, color, startKind, endKind);
        UndoCellRotation(canvas, cell, bounds);
    }

    /// <summary>
    /// Repeats the exact condition and pivot of the forward rotation but with a positive angle, so
    /// the composed transform cancels out. If the two conditions ever differ, the canvas keeps a
    /// leftover rotation that affects later drawing.
    /// </summary>
    private static void UndoCellRotation(Canvas canvas, CellDescriptor cell, RectangleF bounds)
    {
        if (cell.GetRotationKind() == 1 && cell.GetRotationAngle() != 0 && cell.GetRotationAngle() % 90 == 0 && !cell.HasFixedOrientation)
        {
            canvas.TranslateTransform(bounds.X, bounds.Y);
            canvas.TranslateTransform(bounds.Width / 2f, bounds.Height / 2f);
            canvas.RotateTransform((float)cell.GetRotationAngle());
            canvas.TranslateTransform(-bounds.Width / 2f, -bounds.Height / 2f);
            canvas.TranslateTransform(-bounds.X, -bounds.Y);
        }
    }
}
