/*
 * Draws a shape's text label with an optional drop shadow, and keeps an ordered list of gradient
 * stops that can be compared stop by stop. TextLabel.Render reads the shape's shadow metrics and
 * font, then sets up a Painter with the fill brush and frame size. It measures the text, rebuilds
 * the brush over the measured rectangle, and draws the text with the same font size and origin it
 * measured with.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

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

        // Opacity is scaled to a 0–255 alpha and truncated, so an opacity of 0.5 gives 127.
        int alpha = (int)(255d * shadow.GetOpacity());
        // The shadow distance is the X offset minus the shadow size, truncated; an offset of 6 and
        // a size of 2 give 4.
        int distance = (int)(shadow.GetOffsetX() - shadow.GetSize());
        Shape.GetFill().GetGradient().GetKind();
        Painter painter = new Painter();
        painter.Setup(Shape.GetFill().GetBrush(), Shape.GetFrame().GetWidth(), (int)Shape.GetFrame().GetHeight());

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
        // Measuring uses the same family, style, size (font size plus 12), text and origin (-10,
        // 0) as the DrawText call below, so the measured bounds fit the drawn text.
        painter.MeasureText(canvas, fontFamily, fontStyle, font.GetSize() + 12, font.GetText(), new Point(-10, 0), stringFormat, ref textWidth, ref textHeight);
        RectangleF textBounds = new RectangleF(0f, 0f, textWidth, textHeight);
        GraphicsPath textPath = new GraphicsPath();
        textPath.AddRectangle(textBounds);
        // The fill brush is built over a rectangle of the measured text size, so a gradient fill
        // spans the text's extent.
        Brush brush = BrushFactory2.CreateBrush(Shape.GetFill(), textPath);
        // The Painter is set up again with the text-sized brush, replacing the plain fill brush it
        // was given earlier.
        painter.Setup(brush, Shape.GetFrame().GetWidth(), (int)Shape.GetFrame().GetHeight());
        painter.DrawText(canvas, fontFamily, fontStyle, font.GetSize() + 12, font.GetText(), new Point(-10, 0), stringFormat);
    }
}

internal partial class GradientStopCollection : System.Collections.CollectionBase
{
    public GradientStop this[int index]
    {
        get
        {
            return (GradientStop)InnerList[index];
        }
    }

    /// <summary>
    /// Stops are appended in call order, and the position is neither sorted nor range-checked here.
    /// </summary>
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
    /// Collections match only when counts agree and each stop equals the stop at the same index;
    /// the same stops in another order don't match, and two empty collections do.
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

