/*
 * Builds the outline of a box with an arrow coming out of one side as one closed eleven-point
 * polygon. _GetPath takes the size from Layout2.GetBounds() and up to four proportions from
 * Layout2.Segments, turns them into lengths, then places the points for one of two directions
 * chosen by Layout2.CornerRadius.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PolygonShape : ShapeBase
{
    internal PolygonShape( RenderContext painter, float posX, float posY, ShapeStyle shape )
        : base( painter, posX, posY, shape )
    {
    }

    /// <summary>
    /// Position comes from posX and posY and size from Layout2.GetBounds(); rec is not read.
    /// </summary>
    internal override GraphicsPath _GetPath( RectangleF rec )
    {
        float left = posX;
        float top = posY;
        float width = Layout2.GetBounds().Width;
        float height = Layout2.GetBounds().Height;
        float shaftThickness = 0f;
        float headThickness = 0f;
        float headLength = 0f;
        float boxWidth = 0f;
        float minSide = Math.Min(width, height);

        // All four values are needed; with three or fewer, every length takes its default below.
        // Each value is a fraction scaled by 100000, so 25000 on a side of 100 gives 25.
        if (Layout2.Segments != null && Layout2.Segments.Values2.Count > 3)
        {
            shaftThickness = minSide * (Convert.ToSingle(Layout2.Segments.Values2[0]) / 100000f);
            headThickness = minSide * Convert.ToSingle(Layout2.Segments.Values2[1]) / 100000f;
            headLength = minSide * Convert.ToSingle(Layout2.Segments.Values2[2]) / 100000f;
            boxWidth = width * Convert.ToSingle(Layout2.Segments.Values2[3]) / 100000f;
        }
        else
        {
            shaftThickness = minSide * 0.25f;
            headThickness = minSide * 0.25f;
            headLength = minSide * 0.25f;
            boxWidth = width * 0.64616f;
        }

        // Example with defaults on a 200 by 100 shape: headStart is 175, headInset 25 and
        // shaftInset 37.5. The shaft then runs from y 37.5 to 62.5, and the head spans y 25 to 75
        // and ends in a tip at (200, 50), so headThickness is measured from the centre line.
        float headStart = width - headLength;
        float headInset = height / 2f - headThickness;
        float shaftInset = height / 2f - shaftThickness / 2f;
        GraphicsPath gp = new GraphicsPath();
        PointF[] points = new PointF[11];
        int direction = Layout2.CornerRadius;
        // Values 1 and 2 put the box on the left and the tip on the right; 3 and 4 mirror this;
        // any other value leaves the path empty.
        switch (direction)
        {
            case 1:
            case 2:
                points[0] = new PointF(left, top);
                points[1] = new PointF(left + boxWidth, top);
                points[2] = new PointF(left + boxWidth, top + shaftInset);
                points[3] = new PointF(left + headStart, top + shaftInset);
                points[4] = new PointF(left + headStart, top + headInset);
                points[5] = new PointF(left + width, top + height / 2f);
                points[6] = new PointF(left + headStart, top + height - headInset);
                points[7] = new PointF(left + headStart, top + height - shaftInset);
                points[8] = new PointF(left + boxWidth, top + height - shaftInset);
                points[9] = new PointF(left + boxWidth, top + height);
                points[10] = new PointF(left, top + height);
                gp.AddPolygon(points);
                break;
            case 3:
            case 4:
                points[0] = new PointF(left + width - boxWidth, top);
                points[1] = new PointF(left + width, top);
                points[2] = new PointF(left + width, top + height);
                points[3] = new PointF(left + width - boxWidth, top + height);
                points[4] = new PointF(left + width - boxWidth, top + height - shaftInset);
                points[5] = new PointF(left + headLength, top + height - shaftInset);
                points[6] = new PointF(left + headLength, top + height - headInset);
                points[7] = new PointF(left, top + height / 2f);
                points[8] = new PointF(left + headLength, top + headInset);
                points[9] = new PointF(left + headLength, top + shaftInset);
                points[10] = new PointF(left + width - boxWidth, top + shaftInset);
                gp.AddPolygon(points);
                break;
        }

        return gp;
    }
}
