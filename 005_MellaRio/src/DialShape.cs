/*
 * Outlines the element as an eight-pointed star and lays its text out inside the star.
 * CreateOutline stores the inner depth in a field that DrawContent reads later. The outline must
 * therefore be built first, or the text box is not shrunk because depth is still 0.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DialShape : ShapeBase2
{
    private float depth;

    internal DialShape(IGraphicsCanvas canvas, float width, float height, DiagramElement element) : base(canvas, width, height, element) { }

    internal override GraphicsPath CreateOutline(RectangleF bounds)
    {
        float X = bounds.X;
        float Y = bounds.Y;
        float Width = bounds.Width;
        float Height = bounds.Height;

        if (element.Controller.Parameters.Count > 0)
        {
            // Example: Height 100 and value 5400 give depth = 50 × (1 - 0.5) = 25, so the inner
            // ring is 50 high. With no parameter the ratio 0.7364815 is used.
            depth = Height / 2 * (1 - Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).GetValue()) / 10800);
        }
        else
        {
            depth = Height / 2 * 0.7364815f;
        }

        float margin = bounds.Height / 2 - depth;
        float innerHeight = Height - 2 * margin;
        // The inner ring keeps the outer aspect ratio, so 50 high on a 200 by 100 element gives
        // 100 wide.
        float innerWidth = innerHeight * Width / Height;
        GraphicsPath result = new GraphicsPath();
        PointF[] points = new PointF[3];

        // Each step adds two connected lines: from the outer point at i·45°, to the inner point
        // 22.5° further on, to the next outer point. Sine is subtracted because screen y grows
        // downward, and coordinates are truncated to whole pixels.
        for (int i = 0; i < 8; i++)
        {
            points[0] = new PointF((int)(X + Width / 2 + System.Math.Cos(AngleConverter2.ToRadians(i * 45)) * Width / 2), (int)(Y + Height / 2 - System.Math.Sin(AngleConverter2.ToRadians(i * 45)) * Height / 2));
            points[2] = new PointF((int)(X + Width / 2 + System.Math.Cos(AngleConverter2.ToRadians((i + 1) * 45)) * Width / 2), (int)(Y + Height / 2 - System.Math.Sin(AngleConverter2.ToRadians((i + 1) * 45)) * Height / 2));
            points[1] = new PointF((int)(X + Width / 2 + System.Math.Cos(AngleConverter2.ToRadians(22.5f + i * 45)) * innerWidth / 2), (int)(Y + Height / 2 - System.Math.Sin(AngleConverter2.ToRadians(22.5f + i * 45)) * innerHeight / 2));
            result.AddLine(points[0], points[1]);
            result.AddLine(points[1], points[2]);
        }

        return result;
    }

    internal override void DrawContent()
    {
        canvas.ResetClip();
        RectangleF textBounds = element.Bounds();
        // Taking depth off the size here and adding depth/2 to the position below centres the text
        // box inside the star.
        textBounds.Width -= depth;
        textBounds.Height -= depth;

        if (!element.Spacer().IsEmpty())
        {
            textBounds.Inflate(-(element.Spacer().Width() / 2), -(element.Spacer().Width() / 2));
        }

        float indent = DrawingHelper.GetIndent(element.TextFont());
        TextAlignment2 alignment = element.PrimaryAlignment();

        if (alignment == TextAlignment2.MiddleLeft || alignment == TextAlignment2.BottomLeft)
        {
            textBounds.X += indent;
        }
        else if (alignment == TextAlignment2.TopRight || alignment == TextAlignment2.MiddleRight)
        {
            textBounds.Width -= indent;
        }

        textBounds.X += (float)element.Background().LeftInset() + depth / 2;
        textBounds.Y += (float)element.Background().TopInset() + depth / 2;

        // A box shorter than one text line grows to the font height around its old centre; for
        // example, height 20 with a 30 high font moves Y up 5.
        if (textBounds.Height < element.TextFont().Height)
        {
            float overflow = (element.TextFont().Height - textBounds.Height) / 2;
            textBounds = new RectangleF(textBounds.X, textBounds.Y - overflow, textBounds.Width, element.TextFont().Height);
        }

        DrawingHelper.DrawText(canvas, element, textBounds, element.Title(), element.Mode(), element.TextFont(), element.TextColor(), element.PrimaryAlignment(), element.SecondaryAlignment());
    }
}
