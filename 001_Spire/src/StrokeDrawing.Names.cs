// The other names that the renderer's files give StrokeDrawing's steps: they call it PenFactory and LineDrawer
// (GlobalUsings.Chart.cs) and its steps amif/amil (a segment), amig/amim (a segment between two points, a
// rectangle, or the pen alone), ᜀ (the same three) and ᜁ (a segment), DrawLine, DrawBorder and IsOutside. Each hands on to the step it names.
using System.Drawing;

internal partial struct StrokeDrawing
{
    public static void DrawLine(RenderContext context, float x1, float y1, float x2, float y2, LabelFormat lineFormat)
    {
        DrawSegment(context, x1, y1, x2, y2, lineFormat);
    }

    public static void amif(RenderContext context, float x1, float y1, float x2, float y2, LabelFormat lineFormat)
    {
        DrawSegment(context, x1, y1, x2, y2, lineFormat);
    }

    public static void amil(RenderContext context, float x1, float y1, float x2, float y2, LabelFormat lineFormat)
    {
        DrawSegment(context, x1, y1, x2, y2, lineFormat);
    }

    public static Pen amig(LabelFormat lineFormat)
    {
        return CreatePen(lineFormat);
    }

    public static void amig(RenderContext context, PointF start, PointF end, LabelFormat lineFormat)
    {
        DrawLine(context, start, end, lineFormat);
    }

    public static void amig(RenderContext context, RectangleF bounds, LabelFormat lineFormat)
    {
        DrawRectangle(context, bounds, lineFormat);
    }

    public static void amim(RenderContext context, PointF start, PointF end, LabelFormat lineFormat)
    {
        DrawLine(context, start, end, lineFormat);
    }

    public static void amim(RenderContext context, RectangleF bounds, LabelFormat lineFormat)
    {
        DrawRectangle(context, bounds, lineFormat);
    }

    public static void DrawBorder(RenderContext context, RectangleF bounds, LabelFormat lineFormat)
    {
        DrawRectangle(context, bounds, lineFormat);
    }

    public static bool IsOutside(PointF point, RectangleF bounds)
    {
        return !ContainsPoint(point, bounds);
    }

    public static Pen ᜀ(LabelFormat lineFormat)
    {
        return CreatePen(lineFormat);
    }

    public static void ᜀ(RenderContext context, PointF start, PointF end, LabelFormat lineFormat)
    {
        DrawLine(context, start, end, lineFormat);
    }

    public static void ᜀ(RenderContext context, RectangleF bounds, LabelFormat lineFormat)
    {
        DrawRectangle(context, bounds, lineFormat);
    }

    public static void ᜁ(RenderContext context, float x1, float y1, float x2, float y2, LabelFormat lineFormat)
    {
        DrawSegment(context, x1, y1, x2, y2, lineFormat);
    }
}
