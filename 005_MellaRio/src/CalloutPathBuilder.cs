/*
 * Builds a closed outline of a box with an arrow coming out of one side, sized to the shape's
 * bounds. BuildPath reads up to four adjustments from the shape's geometry and scales each from a
 * 21600-unit grid to the shape's width or height. Any adjustment that is not present falls back to
 * a fixed default. From these it derives the shaft and head offsets and lays out an eleven-point
 * polygon, with the arrow pointing right or left depending on the shape kind. The two private
 * helpers read the id and the value of one adjustment entry.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System;

/// <summary>
/// Position comes from the inherited OriginLeft and OriginTop, and size comes from
/// Shape.GetBounds().
/// </summary>
class CalloutPathBuilder : ShapeRenderer3
{
    internal CalloutPathBuilder(RenderContext2 context, float left, float top, ShapeStyle style) : base(context, left, top, style)
    {
    }

    /// <summary>
    /// Casts the entry to ShapeAdjustment, so a list item of another type throws an
    /// InvalidCastException.
    /// </summary>
    private int GetAdjustmentId(int index)
    {
        return ((ShapeAdjustment)Shape.Geometry.ShapeAdjustments[index]).GetId();
    }

    /// <summary>
    /// Converts the stored value with Convert.ToSingle, so any value that Convert accepts as a
    /// number works here.
    /// </summary>
    private float GetAdjustmentValue(int index)
    {
        return System.Convert.ToSingle(((ShapeAdjustment)Shape.Geometry.ShapeAdjustments[index]).GetValue());
    }

    /// <summary>
    /// Returns a new GraphicsPath that the caller owns. For a shape kind other than 1 to 4, it
    /// returns an empty path.
    /// </summary>
    internal override GraphicsPath BuildPath(RectangleF bounds)
    {
        // The four driving values are boxRight (an x), headY (a y), headX (an x) and shaftY (a y).
        // Each maps onto the width or height as value / 21600.
        float left, top, width, height;
        float boxRight, headY, headX, shaftY;
        float shaftHeight, headHalfHeight, headLength, boxSize, boxEdge, headEdge, headOffset, shaftOffset;
        RectangleF widthBounds, heightBounds;
        GraphicsPath path;
        PointF[] points;

        left = OriginLeft;
        top = OriginTop;
        widthBounds = Shape.GetBounds();
        width = widthBounds.Width;
        heightBounds = Shape.GetBounds();
        height = heightBounds.Height;
        shaftHeight = 0f;
        headHalfHeight = 0f;
        headLength = 0f;
        boxSize = 0f;
        boxEdge = 0f;
        headEdge = 0f;
        headOffset = 0f;
        shaftOffset = 0f;
        boxRight = 0f;
        headY = 0f;
        headX = 0f;
        shaftY = 0f;

        // Adjustments fill the four slots by id, in the fixed order 327, 328, 329, 330. With one
        // to three entries, the ids must be listed in that ascending order. Any slot without a
        // matching id uses its default: 14294, 5233, 18106 and 7905. If the ids fit none of the
        // listed combinations, all four values stay at zero.
        switch (Shape.Geometry.ShapeAdjustments.Count)
        {
            case 1:
                if (GetAdjustmentId(0) == 327)
                {
                    boxRight = width * (GetAdjustmentValue(0) / 21600f);
                    headY = height * 5233f / 21600f;
                    headX = width * 18106f / 21600f;
                    shaftY = height * 7905f / 21600f;
                }
                else if (GetAdjustmentId(0) == 328)
                {
                    boxRight = width * 14294f / 21600f;
                    headY = height * GetAdjustmentValue(0) / 21600f;
                    headX = width * 18106f / 21600f;
                    shaftY = height * 7905f / 21600f;
                }
                else if (GetAdjustmentId(0) == 329)
                {
                    boxRight = width * 14294f / 21600f;
                    headY = height * 5233f / 21600f;
                    headX = width * GetAdjustmentValue(0) / 21600f;
                    shaftY = height * 7905f / 21600f;
                }
                else if (GetAdjustmentId(0) == 330)
                {
                    boxRight = width * 14294f / 21600f;
                    headY = height * 5233f / 21600f;
                    headX = width * 18106f / 21600f;
                    shaftY = height * GetAdjustmentValue(0) / 21600f;
                }
                break;
            case 2:
                if (GetAdjustmentId(0) == 327 && GetAdjustmentId(1) == 328)
                {
                    boxRight = width * (GetAdjustmentValue(0) / 21600f);
                    headY = height * GetAdjustmentValue(1) / 21600f;
                    headX = width * 18106f / 21600f;
                    shaftY = height * 7905f / 21600f;
                }
                else if (GetAdjustmentId(0) == 327 && GetAdjustmentId(1) == 329)
                {
                    boxRight = width * (GetAdjustmentValue(0) / 21600f);
                    headY = height * 5233f / 21600f;
                    headX = width * GetAdjustmentValue(1) / 21600f;
                    shaftY = height * 7905f / 21600f;
                }
                else if (GetAdjustmentId(0) == 327 && GetAdjustmentId(1) == 330)
                {
                    boxRight = width * (GetAdjustmentValue(0) / 21600f);
                    headY = height * 5233f / 21600f;
                    headX = width * 18106f / 21600f;
                    shaftY = height * GetAdjustmentValue(1) / 21600f;
                }
                else if (GetAdjustmentId(0) == 328 && GetAdjustmentId(1) == 329)
                {
                    boxRight = width * 14294f / 21600f;
                    headY = height * GetAdjustmentValue(0) / 21600f;
                    headX = width * GetAdjustmentValue(1) / 21600f;
                    shaftY = height * 7905f / 21600f;
                }
                else if (GetAdjustmentId(0) == 328 && GetAdjustmentId(1) == 330)
                {
                    boxRight = width * 14294f / 21600f;
                    headY = height * GetAdjustmentValue(0) / 21600f;
                    headX = width * 18106f / 21600f;
                    shaftY = height * GetAdjustmentValue(1) / 21600f;
                }
                else if (GetAdjustmentId(0) == 329 && GetAdjustmentId(1) == 330)
                {
                    boxRight = width * 14294f / 21600f;
                    headY = height * 5233f / 21600f;
                    headX = width * GetAdjustmentValue(0) / 21600f;
                    shaftY = height * GetAdjustmentValue(1) / 21600f;
                }
                break;
            case 3:
                if (GetAdjustmentId(0) == 327 && GetAdjustmentId(1) == 328 && GetAdjustmentId(2) == 329)
                {
                    boxRight = width * (GetAdjustmentValue(0) / 21600f);
                    headY = height * GetAdjustmentValue(1) / 21600f;
                    headX = width * GetAdjustmentValue(2) / 21600f;
                    shaftY = height * 7905f / 21600f;
                }
                else if (GetAdjustmentId(0) == 327 && GetAdjustmentId(1) == 328 && GetAdjustmentId(2) == 330)
                {
                    boxRight = width * (GetAdjustmentValue(0) / 21600f);
                    headY = height * GetAdjustmentValue(1) / 21600f;
                    headX = width * 18106f / 21600f;
                    shaftY = height * GetAdjustmentValue(2) / 21600f;
                }
                else if (GetAdjustmentId(0) == 327 && GetAdjustmentId(1) == 329 && GetAdjustmentId(2) == 330)
                {
                    boxRight = width * (GetAdjustmentValue(0) / 21600f);
                    headY = height * 5233f / 21600f;
                    headX = width * GetAdjustmentValue(1) / 21600f;
                    shaftY = height * GetAdjustmentValue(2) / 21600f;
                }
                else if (GetAdjustmentId(0) == 328 && GetAdjustmentId(1) == 329 && GetAdjustmentId(2) == 330)
                {
                    boxRight = width * 14294f / 21600f;
                    headY = height * GetAdjustmentValue(0) / 21600f;
                    headX = width * GetAdjustmentValue(1) / 21600f;
                    shaftY = height * GetAdjustmentValue(2) / 21600f;
                }
                break;
            // With four entries, the ids are not checked, so the entries are taken purely by
            // position.
            case 4:
                boxRight = width * (GetAdjustmentValue(0) / 21600f);
                headY = height * GetAdjustmentValue(1) / 21600f;
                headX = width * GetAdjustmentValue(2) / 21600f;
                shaftY = height * GetAdjustmentValue(3) / 21600f;
                break;
            // A count of zero, or more than four, uses all the defaults. For example, with width
            // 216 and height 108, this gives boxRight 142.94, headY 26.165, headX 181.06 and
            // shaftY 39.525.
            default:
                boxRight = width * 14294f / 21600f;
                headY = height * 5233f / 21600f;
                headX = width * 18106f / 21600f;
                shaftY = height * 7905f / 21600f;
                break;
        }

        // These steps reduce to headOffset = headY, headEdge = headX and shaftOffset = shaftY. In
        // the example, shaftHeight = 108 - 79.05 = 28.95 and shaftOffset = 54 - 14.475 = 39.525.
        shaftHeight = height - 2f * shaftY;
        headHalfHeight = height / 2f - headY;
        headLength = width - headX;
        boxSize = boxRight;
        boxEdge = boxSize;
        // Works out to headX, the x where the head's flat base starts, measured from the left.
        headEdge = width - headLength;
        headOffset = height / 2f - headHalfHeight;
        shaftOffset = height / 2f - shaftHeight / 2f;

        // AddPolygon closes the figure, so the last point joins back to points[0] without a
        // repeated point.
        path = new GraphicsPath();
        points = new PointF[11];
        // Kinds 1 and 2 put the box on the left with the tip at the right. Kinds 3 and 4 mirror
        // this horizontally.
        switch (Shape.ShapeKind)
        {
            case 1:
            case 2:
                // The outline runs clockwise: along the box's top, down to the shaft's upper edge,
                // out to the head, to the tip, and back symmetrically along the bottom half.
                points[0] = new PointF(left, top);
                points[1] = new PointF(left + boxEdge, top);
                points[2] = new PointF(left + boxEdge, top + shaftOffset);
                points[3] = new PointF(left + headEdge, top + shaftOffset);
                points[4] = new PointF(left + headEdge, top + headOffset);
                // The tip sits on the right edge at mid-height, and the head's corners are
                // headOffset from the top and bottom.
                points[5] = new PointF(left + width, top + height / 2f);
                points[6] = new PointF(left + headEdge, top + height - headOffset);
                points[7] = new PointF(left + headEdge, top + height - shaftOffset);
                points[8] = new PointF(left + boxEdge, top + height - shaftOffset);
                points[9] = new PointF(left + boxEdge, top + height);
                points[10] = new PointF(left, top + height);
                path.AddPolygon(points);
                break;
            case 3:
            case 4:
                // In the mirrored outline, the box spans from width - boxEdge to the right edge,
                // so boxRight gives the box's width here rather than its right edge.
                points[0] = new PointF(left + width - boxEdge, top);
                points[1] = new PointF(left + width, top);
                points[2] = new PointF(left + width, top + height);
                points[3] = new PointF(left + width - boxEdge, top + height);
                points[4] = new PointF(left + width - boxEdge, top + height - shaftOffset);
                // headLength equals width - headX, so the head's base sits headX from the right
                // edge. This mirrors the headEdge position used for kinds 1 and 2.
                points[5] = new PointF(left + headLength, top + height - shaftOffset);
                points[6] = new PointF(left + headLength, top + height - headOffset);
                // The tip is on the left edge at mid-height. The points from 8 onward climb back
                // up the top half to close against points[0].
                points[7] = new PointF(left, top + height / 2f);
                points[8] = new PointF(left + headLength, top + headOffset);
                points[9] = new PointF(left + headLength, top + shaftOffset);
                points[10] = new PointF(left + width - boxEdge, top + shaftOffset);
                path.AddPolygon(points);
                break;
        }

        return path;
    }
}
