/*
 * Draws lines and rectangles on a render context with a pen built from a LabelFormat, and tests
 * whether a point lies inside a rectangle. The integer Point and Rectangle overloads convert to
 * float and forward to the float versions, so drawing and hit testing each end in a single
 * routine. A format without fill draws nothing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct StrokeDrawing
{
    public static void DrawSegment(RenderContext context, float x1, float y1, float x2, float y2, LabelFormat lineFormat)
    {
        // A format whose HasFill is false returns before any pen is created, and
        // DrawRectangleStyled follows the same rule.
        if (!lineFormat.HasFill)
        {
            return;
        }

        Pen pen = CreatePen(lineFormat);
        context.DrawLine(pen, x1, y1, x2, y2);
    }

    public static void DrawLine(RenderContext context, PointF start, PointF end, LabelFormat lineFormat)
    {
        DrawSegment(context, start.X, start.Y, end.X, end.Y, lineFormat);
    }

    public static void DrawRectangle(RenderContext context, RectangleF bounds, LabelFormat lineFormat)
    {
        DrawRectangleStyled(context, bounds.X, bounds.Y, bounds.Width, bounds.Height, lineFormat);
    }

    public static bool ContainsPoint(PointF point, RectangleF bounds)
    {
        // Edges count as inside because only strictly smaller or larger coordinates are rejected.
        // For bounds (0,0,10,5), the point (10,5) returns true and (10.1,5) returns false. The
        // non-short-circuit | evaluates both X comparisons, which has no side effect here.
        if (point.X < bounds.X | point.X > bounds.Right)
        {
            return false;
        }
        if (point.Y < bounds.Y)
        {
            return false;
        }
        return point.Y <= bounds.Bottom;
    }

    public static void DrawRectangleStyled(RenderContext context, float x, float y, float width, float height, LabelFormat lineFormat)
    {
        if (!lineFormat.HasFill)
        {
            return;
        }

        Pen pen = CreatePen(lineFormat);
        context.DrawRectangle(pen, x, y, width, height);
    }

    /// <summary>
    /// The pen takes its width from the format and its colour from FillColor, and the dash type
    /// then picks the style. Custom dash patterns are assigned only for widths 1, 2 and 3. At any
    /// other width a dashed type gets DashStyle.Custom with no pattern set here.
    /// </summary>
    public static Pen CreatePen(LabelFormat lineFormat)
    {
        float width = (float)lineFormat.Format.Width;
        Pen pen = new Pen(lineFormat.FillColor, width);

        switch (lineFormat.Format.DashType)
        {
            case ColorSlot.Solid:
                pen.DashStyle = DashStyle.Solid;
                break;
            case ColorSlot.Dash:
                pen.DashStyle = DashStyle.Custom;
                // GDI+ scales dash pattern entries by the pen width. At width 1, {19,5} gives
                // 19-unit dashes and 5-unit gaps. At width 2, {7,4} gives 14-unit dashes and
                // 8-unit gaps.
                if (width == 1f)
                {
                    pen.DashPattern = new float[] { 19f, 5f };
                }
                else if (width == 2f || width == 3f)
                {
                    pen.DashPattern = new float[] { 7f, 4f };
                }
                break;
            case ColorSlot.Dot:
                pen.DashStyle = DashStyle.Custom;
                if (width == 1f)
                {
                    pen.DashPattern = new float[] { 3f, 3f };
                }
                else if (width == 2f || width == 3f)
                {
                    pen.DashPattern = new float[] { 2f, 4f };
                }
                break;
            case ColorSlot.DashDot:
                pen.DashStyle = DashStyle.Custom;
                if (width == 1f)
                {
                    pen.DashPattern = new float[] { 9f, 6f, 3f, 6f };
                }
                else if (width == 2f || width == 3f)
                {
                    pen.DashPattern = new float[] { 7f, 4f, 2f, 4f };
                }
                break;
            case ColorSlot.DashDotDot:
                pen.DashStyle = DashStyle.Custom;
                if (width == 1f)
                {
                    pen.DashPattern = new float[] { 9f, 3f, 3f, 3f, 3f, 3f };
                }
                else if (width == 2f || width == 3f)
                {
                    pen.DashPattern = new float[] { 7f, 4f, 2f, 4f, 2f, 4f };
                }
                break;
            case ColorSlot.DarkShade:
                // The shade types replace the coloured pen with a black-on-white hatch pen of the
                // same width, so FillColor plays no part in these cases.
                pen = new Pen(new HatchBrush(HatchStyle.Percent70, Color.Black, Color.White), width);
                break;
            case ColorSlot.MediumShade:
                pen = new Pen(new HatchBrush(HatchStyle.Percent50, Color.Black, Color.White), width);
                break;
            case ColorSlot.LightShade:
                pen = new Pen(new HatchBrush(HatchStyle.Percent25, Color.Black, Color.White), width);
                break;
            // Unrecognised dash types fall back to a solid line.
            default:
                pen.DashStyle = DashStyle.Solid;
                break;
        }

        return pen;
    }

    public static void DrawLine(RenderContext context, Point start, Point end, LabelFormat lineFormat)
    {
        DrawLine(context, new PointF((float)start.X, (float)start.Y), new PointF((float)end.X, (float)end.Y), lineFormat);
    }

    public static void DrawRectangle(RenderContext context, Rectangle bounds, LabelFormat lineFormat)
    {
        DrawRectangle(context, new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height), lineFormat);
    }

    public static bool ContainsPoint(Point point, Rectangle bounds)
    {
        return ContainsPoint(new PointF((float)point.X, (float)point.Y), new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
    }

    public static bool ContainsPoint(PointF point, Rectangle bounds)
    {
        return ContainsPoint(point, new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
    }

    public static bool ContainsPoint(Point point, RectangleF bounds)
    {
        return ContainsPoint(new PointF((float)point.X, (float)point.Y), bounds);
    }
}
