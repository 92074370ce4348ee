/*
 * Renders text as a GraphicsPath: it strokes the outline with pens of growing width, then fills it
 * with either a solid color or a caller-supplied brush. SetColors and SetBrush choose between the
 * two fill modes through UseFillColor and set the shared outline color and width. The two TryGet
 * methods build the same text path, map a starting coordinate through TextPathMeasure, and add an
 * offset derived from OutlineWidth.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TextPathRenderer : TextRendererBase
{
    protected Color FillColor;
    protected Color OutlineColor;
    protected int OutlineWidth;
    protected Brush FillBrush;
    /// <summary>
    /// True selects FillColor and false selects FillBrush; the constructor starts in color mode.
    /// </summary>
    protected bool UseFillColor;

    public TextPathRenderer()
    {
        // With the default of 2, the outline loop draws strokes of width 1 and 2.
        OutlineWidth = 2;
        FillBrush = null;
        UseFillColor = true;
    }

    public void SetColors(Color fillColor, Color outlineColor, int outlineWidth)
    {
        FillColor = fillColor;
        UseFillColor = true;
        OutlineColor = outlineColor;
        OutlineWidth = outlineWidth;
    }

    public void SetBrush(Brush fillBrush, Color outlineColor, int outlineWidth)
    {
        FillBrush = fillBrush;
        UseFillColor = false;
        OutlineColor = outlineColor;
        OutlineWidth = outlineWidth;
    }

    public bool DrawTextPathAtPoint(RenderContext context, FontFamily fontFamily, FontStyle fontStyle, int emSize, string text, Point origin, StringFormat format)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddString(text, fontFamily, (int)fontStyle, emSize, origin, format);
        // Pens of width 1 up to OutlineWidth are stroked with round joins over the same path; an
        // OutlineWidth of 0 or less draws no outline.
        for (int width = 1; width <= OutlineWidth; width++)
        {
            Pen pen = new Pen(OutlineColor, width);
            pen.LineJoin = LineJoin.Round;
            context.DrawPath(pen, path);
        }
        // The fill is drawn after the strokes, so it covers the inner half of each stroke and
        // leaves the outer part as the visible outline.
        if (UseFillColor)
        {
            SolidBrush brush = new SolidBrush(FillColor);
            context.FillPath(brush, path);
        }
        else
        {
            context.FillPath(FillBrush, path);
        }
        // The result is true whenever the method reaches its end.
        return true;
    }

    public bool DrawTextPathInRectangle(RenderContext context, FontFamily fontFamily, FontStyle fontStyle, int emSize, string text, Rectangle layoutRect, StringFormat format)
    {
        GraphicsPath path = new GraphicsPath();
        // This version lays the string out inside layoutRect, so the format's alignment and
        // wrapping apply within that rectangle.
        path.AddString(text, fontFamily, (int)fontStyle, emSize, layoutRect, format);
        for (int width = 1; width <= OutlineWidth; width++)
        {
            Pen pen = new Pen(OutlineColor, width);
            pen.LineJoin = LineJoin.Round;
            context.DrawPath(pen, path);
        }
        if (UseFillColor)
        {
            SolidBrush brush = new SolidBrush(FillColor);
            context.FillPath(brush, path);
        }
        else
        {
            context.FillPath(FillBrush, path);
        }
        return true;
    }

    public bool TryGetTextPositionAtPoint(RenderContext context, FontFamily fontFamily, FontStyle fontStyle, int emSize, string text, Point origin, StringFormat format, ref float x, ref float y)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddString(text, fontFamily, (int)fontStyle, emSize, origin, format);
        x = origin.X;
        y = origin.Y;
        // x and y start at the origin before mapping; a failure in either mapping step returns
        // false.
        if (!TextPathMeasure.TryMapPath(context, path, ref x, ref y))
        {
            return false;
        }
        float offsetX = 0f;
        float offsetY = 0f;
        // OutlineWidth is passed as the x part of the offset to be mapped.
        if (!TextPathMeasure.TryMapOffset(context, OutlineWidth, 0f, ref offsetX, ref offsetY))
        {
            return false;
        }
        // The mapped x offset is added to both coordinates.
        x = x + offsetX;
        y = y + offsetX;
        return true;
    }

    public bool TryGetTextPositionInRectangle(RenderContext context, FontFamily fontFamily, FontStyle fontStyle, int emSize, string text, Rectangle layoutRect, StringFormat format, ref float x, ref float y)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddString(text, fontFamily, (int)fontStyle, emSize, layoutRect, format);
        // This version seeds the mapping with the rectangle's width and height rather than its
        // location.
        x = layoutRect.Width;
        y = layoutRect.Height;
        if (!TextPathMeasure.TryMapPath(context, path, ref x, ref y))
        {
            return false;
        }
        float offsetX = 0f;
        float offsetY = 0f;
        if (!TextPathMeasure.TryMapOffset(context, OutlineWidth, 0f, ref offsetX, ref offsetY))
        {
            return false;
        }
        x = x + offsetX;
        y = y + offsetX;
        return true;
    }
}
