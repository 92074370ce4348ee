/*
 * Draws a twelve-pointed star that fits inside the ellipse of its bounds, with the depth of the
 * inner notches set by the shape's first adjust value or by a fixed default. CreatePath joins
 * outer and inner vertices into a single figure. DrawCaption puts the text in a central box, using
 * the same inset and offset steps as the other shapes here.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DodecagramShape : ShapeBase
{
    internal DodecagramShape(IGraphicsCanvas graphicsCanvas, float originX, float originY, DrawingShape drawingShape) : base(graphicsCanvas, originX, originY, drawingShape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        float innerOffset = 0f;
        // The first adjust value sets the notch depth when adjust values are present. With no
        // hyperlink, or an empty list, the default 38541 takes its place. In both branches the
        // factor works out to the height: width > height gives Min = height, and otherwise
        // Max(width, height) = height.
        if (shape.hyperlink != null)
        {
            if (shape.hyperlink.adjustValues.Count > 0)
            {
                if (width > height)
                    innerOffset = Math.Min(width, height) * Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustDivisor;
                else
                    innerOffset = Math.Max(width, height) * Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustDivisor;
            }
            else
            {
                if (width > height)
                    innerOffset = Math.Min(width, height) * 38541f / adjustDivisor;
                else
                    innerOffset = Math.Max(width, height) * 38541f / adjustDivisor;
            }
        }
        else
        {
            if (width > height)
                innerOffset = Math.Min(width, height) * 38541f / adjustDivisor;
            else
                innerOffset = Math.Max(width, height) * 38541f / adjustDivisor;
        }

        // innerHeight equals 2 × innerOffset, and innerWidth keeps the bounds' aspect ratio.
        // Example: width 200, height 100 and innerOffset 30 give innerMargin 20, innerHeight 60
        // and innerWidth 120.
        float innerMargin = bounds.Height / 2f - innerOffset;
        float innerHeight = height - 2f * innerMargin;
        float innerWidth = (innerHeight * width / height);

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        // Each pass adds an outer tip at i × 30°, an inner notch at 15° past it and the next tip
        // at (i + 1) × 30°. Twelve passes cover the full 360°, and the consecutive AddLine calls
        // form one continuous figure.
        for (int i = 0; i < 12; i++)
        {
            // The sine is negated because screen Y grows downward, so angles run counterclockwise
            // on screen. The cast to int truncates each coordinate to a whole unit.
            points[0] = new PointF((float)(int)(x + width / 2 + Math.Cos(AngleConverter.DegreesToRadians((float)(i * 30))) * width / 2), (float)(int)(y + height / 2 + -Math.Sin(AngleConverter.DegreesToRadians((float)(i * 30))) * height / 2));
            points[2] = new PointF((float)(int)(x + width / 2 + Math.Cos(AngleConverter.DegreesToRadians((float)((i + 1) * 30))) * width / 2), (float)(int)(y + height / 2 + -Math.Sin(AngleConverter.DegreesToRadians((float)((i + 1) * 30))) * height / 2));
            points[1] = new PointF((float)(int)(x + width / 2 + Math.Cos(AngleConverter.DegreesToRadians((float)(15 + i * 30))) * innerWidth / 2), (float)(int)(y + height / 2 + -Math.Sin(AngleConverter.DegreesToRadians((float)(15 + i * 30))) * innerHeight / 2));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }

        return path;
    }

    internal override void DrawCaption()
    {
        // The text box covers 48% of the layout width and height, starting at 26% across and 27%
        // down.
        RectangleF textBounds = new RectangleF(shape.LayoutBounds().X + shape.LayoutBounds().Width * 0.26f, shape.LayoutBounds().Y + shape.LayoutBounds().Height * 0.27f, shape.LayoutBounds().Width * 0.48f, shape.LayoutBounds().Height * 0.48f);
        if (!shape.Outline().IsNone())
        {
            textBounds.Inflate(-(shape.Outline().Width() / 2f), -(shape.Outline().Width() / 2f));
        }
        float emHeight = GraphicsHelper.GetFontEmHeight(shape.Font());
        if (shape.FillMode() == TextAlignment2.LeftTop || shape.FillMode() == TextAlignment2.LeftBottom)
        {
            textBounds.X += emHeight;
        }
        else if (shape.FillMode() == TextAlignment2.Right || shape.FillMode() == TextAlignment2.RightBottom)
        {
            textBounds.Width -= emHeight;
        }
        textBounds.X += (float)shape.Geometry().OffsetX();
        textBounds.Y += (float)shape.Geometry().OffsetY();
        GraphicsHelper.DrawTextBody(canvas, shape, textBounds, shape.Caption(), shape.Align(), shape.Font(), shape.Color(), shape.FillMode(), shape.LineMode());
    }
}
