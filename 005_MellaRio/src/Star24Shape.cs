/*
 * Builds a 24-point star inside the element's bounds and lays out its text in a box shrunk by the
 * star's inner radius. CreatePath stores that radius in a field and DrawContent reads it.
 * DrawContent therefore uses whatever the most recent CreatePath computed, or 0 if CreatePath has
 * not run yet.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Star24Shape : ShapeBase2
{
    /// <summary>
    /// Written only by CreatePath and kept between calls, so the text layout follows the last star
    /// built.
    /// </summary>
    private float innerRadius;

    internal Star24Shape(IGraphicsCanvas canvas, float sizeX, float sizeY, DiagramElement element)
        : base(canvas, sizeX, sizeY, element)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        if (element.Controller.Adjustments.Count > 0)
        {
            innerRadius = height / 2f * (1f - Convert.ToSingle(((ShapeParameter)element.Controller.Adjustments[0]).Value()) / 10800f);
        }
        else
        {
            innerRadius = height / 2f * 0.7708333f;
        }
        float inset = bounds.Height / 2f - innerRadius;
        float innerHeight = height - 2f * inset;
        float innerWidth = innerHeight * width / height;
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[3];
        // Tips fall every 15 degrees and notches 7.5 degrees after each tip. Coordinates are
        // truncated to whole pixels.
        for (int i = 0; i < 24; i++)
        {
            points[0] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians(i * 15)) * (double)(width / 2f)), (float)(int)(y + height / 2f + (0.0 - Math.Sin(AngleConverter2.ToRadians(i * 15))) * (double)(height / 2f)));
            points[2] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians((i + 1) * 15)) * (double)(width / 2f)), (float)(int)(y + height / 2f + (0.0 - Math.Sin(AngleConverter2.ToRadians((i + 1) * 15))) * (double)(height / 2f)));
            points[1] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians(7.5 + (double)i * 15.0)) * (double)(innerWidth / 2f)), (float)(int)(y + height / 2f + (0.0 - Math.Sin(AngleConverter2.ToRadians(7.5 + (double)i * 15.0))) * (double)(innerHeight / 2f)));
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
        }
        return graphicsPath;
    }

    internal override void DrawContent()
    {
        // Text is drawn with no clip region in effect.
        canvas.ResetClip();
        RectangleF borderBounds = element.Bounds();
        // The box loses innerRadius in each dimension and is later shifted by innerRadius / 2,
        // which splits the reduction evenly between the two sides. With innerRadius 20, a 100-wide
        // box becomes 80 wide and starts 10 in.
        borderBounds.Width -= innerRadius;
        borderBounds.Height -= innerRadius;
        if (!element.Spacer().IsEmpty())
        {
            // Inflating by minus half the pen width pulls every side inward by that amount, which
            // keeps the text clear of the border stroke.
            borderBounds.Inflate((0f - element.Spacer().Width()) / 2f, (0f - element.Spacer().Width()) / 2f);
        }
        float indent = DrawingHelper.GetTextIndent(element.TextFont());
        // Right alignments shift the box right by the indent, and left alignments take the indent
        // off the width. Other alignments leave the box unchanged.
        if (element.PrimaryAlignment() == TextAlignment2.Right || element.PrimaryAlignment() == TextAlignment2.RightDistributed)
        {
            borderBounds.X += indent;
        }
        else if (element.PrimaryAlignment() == TextAlignment2.Left || element.PrimaryAlignment() == TextAlignment2.LeftDistributed)
        {
            borderBounds.Width -= indent;
        }
        borderBounds.X += (float)element.Background().Left() + innerRadius / 2f;
        borderBounds.Y += (float)element.Background().Top() + innerRadius / 2f;
        // A box shorter than one text line grows to the font height around its old center. For
        // example, height 10 with font height 16 moves Y up by 3 and sets the height to 16.
        if (borderBounds.Height < element.TextFont().Height)
        {
            float offset = (element.TextFont().Height - borderBounds.Height) / 2f;
            borderBounds = new RectangleF(borderBounds.X, borderBounds.Y - offset, borderBounds.Width, element.TextFont().Height);
        }
        DrawingHelper.DrawText(canvas, element, borderBounds, element.Title(), element.Mode(), element.TextFont(), element.TextColor(), element.PrimaryAlignment(), element.SecondaryAlignment());
    }
}
