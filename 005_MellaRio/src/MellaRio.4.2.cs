using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Renders a shape's text as a filled path: italic only when the font asks for it, shadow only when
/// the metrics mark it visible.
/// </summary>
internal class TextLabel : ShapeRenderer6
{
    internal TextLabel(RenderContext2 canvas, float width, float height, ShapeStyle style) : base(canvas, width, height, style)
    {
    }

    internal override void Render()
    {
        RenderContext2 canvas = Canvas;
        canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        Metrics shadow = Shape.GetMetrics();
        FontSpec font = Shape.GetFontSpec();
        FontStyle fontStyle = FontStyle.Regular;

        if (font.IsItalic())
        {
            fontStyle = FontStyle.Italic;
        }

        // Opacity is scaled onto the 0..255 alpha range, so 0.5 gives 127 after truncation.
        int alpha = (int)(255d * shadow.GetOpacity());
        // The shadow distance is the X offset minus the size, truncated to a whole pixel; 6.8
        // minus 2 gives 4.
        int distance = (int)(shadow.GetOffsetX() - shadow.GetSize());
        Shape.GetFill().GetGradient().GetKind();
        Painter painter = new Painter();
        painter.Setup(Shape.GetFill().GetBrush(), Shape.GetFrame().GetWidth(), (int)Shape.GetFrame().GetHeight());

        // Reset runs before SetShadow, so the new colour and offset replace whatever state the
        // painter had before.
        if (shadow.IsVisible())
        {
            painter.EnableShadow(true);
            painter.Reset();
            painter.SetShadow(Color.FromArgb(alpha, shadow.GetColor().R, shadow.GetColor().G, shadow.GetColor().B), distance, new Point((int)shadow.GetOffsetX(), (int)shadow.GetOffsetY()));
        }
        else
        {
            painter.EnableShadow(false);
        }

        FontFamily fontFamily = new FontFamily(font.GetFamilyName());
        StringFormat stringFormat = new StringFormat();
        float textWidth = 0f;
        float textHeight = 0f;
        // Measuring and drawing both use the font size plus 12 and the origin (-10, 0); if one
        // changes without the other, the brush rectangle stops matching the drawn text.
        painter.MeasureText(canvas, fontFamily, fontStyle, font.GetSize() + 12, font.GetText(), new Point(-10, 0), stringFormat, ref textWidth, ref textHeight);
        RectangleF textBounds = new RectangleF(0f, 0f, textWidth, textHeight);
        GraphicsPath textPath = new GraphicsPath();
        textPath.AddRectangle(textBounds);
        // The fill brush is built over the measured text rectangle so a gradient spans the text
        // rather than the whole shape frame.
        Brush brush = BrushFactory2.CreateBrush(Shape.GetFill(), textPath);
        painter.Setup(brush, Shape.GetFrame().GetWidth(), (int)Shape.GetFrame().GetHeight());
        painter.DrawText(canvas, fontFamily, fontStyle, font.GetSize() + 12, font.GetText(), new Point(-10, 0), stringFormat);
    }
}

/// <summary>
/// Ordered list of gradient stops; equality depends on both the stops and their order.
/// </summary>
internal partial class GradientStopCollection : System.Collections.CollectionBase
{
    public GradientStop this[int index]
    {
        get
        {
            return (GradientStop)InnerList[index];
        }
    }

    public void AddStop(Color color, float position)
    {
        GradientStop stop = new GradientStop();
        stop.Color(color);
        stop.Position(position);
        InnerList.Add(stop);
    }

    internal GradientStop GetStop(int index)
    {
        return (GradientStop)InnerList[index];
    }

    /// <summary>
    /// Compares stop by stop at the same index, so the same stops in a different order do not
    /// match. The count check first keeps the loop from indexing past the end of the shorter list.
    /// </summary>
    internal bool HasSameStops(GradientStopCollection other)
    {
        if (Count != other.Count)
        {
            return false;
        }

        for (int index = 0; index < InnerList.Count; index++)
        {
            if (!GetStop(index).IsSameAs(other.GetStop(index)))
            {
                return false;
            }
        }

        return true;
    }
}

internal class PolygonShape : ShapeRenderer6
{
    internal PolygonShape(RenderContext2 canvas, float width, float height, ShapeStyle style) : base(canvas, width, height, style)
    {
    }

    /// <summary>
    /// Builds a block-arrow outline. Adjustment values are on a 0..21600 scale: the first maps to
    /// where the head starts along the width, the second to the inset of the shaft from each edge.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float shaftHeight = 1f;
        float headStart = 1f;
        PointF[] points = new PointF[7];
        GraphicsPath path = new GraphicsPath();
        int adjustmentCount = Shape.Geometry.Adjustments.Count;

        switch (adjustmentCount)
        {
            case 1:
                // With a single adjustment of kind 327 the value sets the head start and the shaft
                // uses the default inset; any other kind sets the shaft inset and leaves the head
                // at the default position.
                if (((PathCommand2)Shape.Geometry.Adjustments[0]).GetKind() == 327)
                {
                    headStart = Convert.ToSingle(((PathCommand2)Shape.Geometry.Adjustments[0]).GetValue()) / 21600f * bounds.Width;
                    // Default inset of 0.2336574 per side leaves about 53 percent of the height
                    // for the shaft; for a height of 100 that is 100 - 2 * 23.37, about 53.3.
                    shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
                }
                else
                {
                    headStart = bounds.Width * 0.74703705f;
                    shaftHeight = bounds.Height - 2f * (Convert.ToSingle(((PathCommand2)Shape.Geometry.Adjustments[0]).GetValue()) / 21600f * bounds.Height);
                }
                break;
            case 2:
                headStart = Convert.ToSingle(((PathCommand2)Shape.Geometry.Adjustments[0]).GetValue()) / 21600f * bounds.Width;
                shaftHeight = bounds.Height - 2f * (Convert.ToSingle(((PathCommand2)Shape.Geometry.Adjustments[1]).GetValue()) / 21600f * bounds.Height);
                break;
            default:
                shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
                headStart = bounds.Width * 0.74703705f;
                break;
        }

        // Degenerate shapes: with no shaft and the head at the far edge only open lines are drawn;
        // with no shaft and no head a plain triangle is drawn.
        if (shaftHeight <= 0f && headStart == bounds.Width)
        {
            points[0] = new PointF(bounds.X, bounds.Height / 2f + bounds.Y);
            points[1] = new PointF(bounds.Width + bounds.X, bounds.Y);
            points[2] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
            points[3] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
            path.AddLine(points[0], points[2]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[3]);
            return path;
        }

        if (shaftHeight <= 0f && headStart <= 0f)
        {
            points[0] = new PointF(bounds.X, bounds.Y);
            points[1] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
            points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[0]);
            return path;
        }

        // Directions 1 and 2 point the head right; 3 and 4 mirror the head start from the right
        // edge so the head points left. Any other direction leaves all seven points at the origin.
        switch (Shape.Direction)
        {
            case 1:
            case 2:
                points[0] = new PointF(bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
                points[1] = new PointF(headStart + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
                points[2] = new PointF(headStart + bounds.X, bounds.Y);
                points[3] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
                points[4] = new PointF(headStart + bounds.X, bounds.Height + bounds.Y);
                points[5] = new PointF(headStart + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
                points[6] = new PointF(bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
                break;
            case 3:
            case 4:
                points[0] = new PointF(bounds.X, bounds.Height / 2f + bounds.Y);
                points[1] = new PointF(bounds.Width - headStart + bounds.X, bounds.Y);
                points[2] = new PointF(bounds.Width - headStart + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
                points[3] = new PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
                points[4] = new PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + shaftHeight + bounds.Y);
                points[5] = new PointF(bounds.Width - headStart + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
                points[6] = new PointF(bounds.Width - headStart + bounds.X, bounds.Height + bounds.Y);
                break;
        }

        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[0]);
        path.CloseFigure();
        return path;
    }
}
