/*
 * Builds a badge outline with jagged edges as one closed 28-point polygon scaled into the given
 * bounds, and places the caption in a smaller box near the middle. CreatePath returns the outline
 * for the shape base class to draw. DrawCaption works out the text rectangle from the layout
 * bounds, the outline width, the alignment and the geometry offsets, then hands the drawing to
 * GraphicsHelper.DrawTextBody.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BadgeShape : ShapeBase
{
    internal BadgeShape(IGraphicsCanvas graphicsCanvas, float originX, float originY, DrawingShape drawingShape) : base(graphicsCanvas, originX, originY, drawingShape)
    {
    }

    /// <summary>
    /// Each vertex is the bounds origin plus a fixed fraction of the width and height, so the
    /// outline stretches freely with the bounds and keeps no aspect ratio.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        // Points 6, 10, 22 and 26 use fractions of 0 or 1, so the polygon touches the top, right,
        // bottom and left edges of the bounds. With bounds (10, 20, 100, 50), point 6 is (78.66,
        // 20) on the top edge and point 10 is (110, 35.49) on the right edge.
        PointF[] points = new PointF[28];
        
        points[0] = new PointF(x + 0.0557f * width, y + 0.3832f * height);
        points[1] = new PointF(x + 0.2516f * width, y + 0.3641f * height);
        points[2] = new PointF(x + 0.2103f * width, y + 0.1712f * height);
        points[3] = new PointF(x + 0.3979f * width, y + 0.2962f * height);
        points[4] = new PointF(x + 0.4516f * width, y + 0.0898f * height);
        points[5] = new PointF(x + 0.532f * width , y + 0.2038f * height);
        points[6] = new PointF(x + 0.6866f * width, y + 0f * height);
        points[7] = new PointF(x + 0.6742f * width, y + 0.269f * height);
        points[8] = new PointF(x + 0.8351f * width, y + 0.1495f * height);
        points[9] = new PointF(x + 0.7588f * width, y + 0.3044f * height);
        points[10] = new PointF(x + 1f * width, y + 0.3098f * height);
        points[11] = new PointF(x + 0.7876f * width, y + 0.4375f * height);
        points[12] = new PointF(x + 0.8474f * width, y + 0.5245f * height);
        points[13] = new PointF(x + 0.7588f * width, y + 0.5734f * height);
        points[14] = new PointF(x + 0.8742f * width, y + 0.7228f * height);
        points[15] = new PointF(x + 0.6784f * width, y + 0.6658f * height);
        points[16] = new PointF(x + 0.6928f * width, y + 0.8043f * height);
        points[17] = new PointF(x + 0.5649f * width, y + 0.7391f * height);
        points[18] = new PointF(x + 0.5402f * width, y + 0.875f * height);
        points[19] = new PointF(x + 0.4598f * width, y + 0.8043f * height);
        points[20] = new PointF(x + 0.4062f * width, y + 0.913f * height);
        points[21] = new PointF(x + 0.3505f * width, y + 0.8397f * height);
        points[22] = new PointF(x + 0.2287f * width, y + 1f * height);
        points[23] = new PointF(x + 0.2247f * width, y + 0.8451f * height);
        points[24] = new PointF(x + 0.0619f * width, y + 0.8261f * height);
        points[25] = new PointF(x + 0.1567f * width, y + 0.712f * height);
        points[26] = new PointF(x + 0f * width, y + 0.5978f * height);
        points[27] = new PointF(x + 0.1835f * width, y + 0.538f * height);

        GraphicsPath path = new GraphicsPath();
        // AddPolygon closes the figure, so point 27 joins back to point 0 without an extra line.
        path.AddPolygon(points);
        return path;
    }

    /// <summary>
    /// The text area is set to suit the badge's inner region rather than its full rectangle, so the
    /// caption stays inside the jagged edge.
    /// </summary>
    internal override void DrawCaption()
    {
        // The box runs from 28% to 65% of the layout width and from 36% to 76% of the layout
        // height.
        RectangleF textBounds = new RectangleF(shape.LayoutBounds().X + shape.LayoutBounds().Width * 0.28f, shape.LayoutBounds().Y + shape.LayoutBounds().Height * 0.36f, shape.LayoutBounds().Width * 0.37f, shape.LayoutBounds().Height * 0.4f);
        if (!shape.Outline().IsNone())
        {
            // Negative inflation moves each side in by half the outline width, so the text stays
            // clear of the stroke. A 4-unit outline takes 2 off each side.
            textBounds.Inflate(-(shape.Outline().Width() / 2f), -(shape.Outline().Width() / 2f));
        }
        float emHeight = GraphicsHelper.GetFontEmHeight(shape.Font());
        // Left-aligned modes push the box right by one em height. Right-aligned modes shorten its
        // width by the same amount instead, which leaves X unchanged.
        if (shape.FillMode() == TextAlignment2.LeftTop || shape.FillMode() == TextAlignment2.LeftBottom)
        {
            textBounds.X += emHeight;
        }
        else if (shape.FillMode() == TextAlignment2.Right || shape.FillMode() == TextAlignment2.RightBottom)
        {
            textBounds.Width -= emHeight;
        }
        // The geometry offsets are added last, so they move the finished box without changing its
        // size.
        textBounds.X += (float)shape.Geometry().OffsetX();
        textBounds.Y += (float)shape.Geometry().OffsetY();
        GraphicsHelper.DrawTextBody(canvas, shape, textBounds, shape.Caption(), shape.Align(), shape.Font(), shape.Color(), shape.FillMode(), shape.LineMode());
    }
}
