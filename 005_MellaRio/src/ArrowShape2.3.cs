/*
 * Builds a 17-point arrow polygon without drawing it. One tip sits on the vertical centre line,
 * and two arrowheads at the other end point left and right. Up to three adjust values, matched by
 * name id or by position, set a head inset, a shaft inset and a head length. Any value left out
 * falls back to a fixed fraction of w or h. Get derives the shaft and head sizes from these, and
 * the orientation puts the main tip at the top or the bottom.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class ArrowShape2 : ShapeBase2
{
    internal ArrowShape2(RenderContext context, float left, float top, ShapeStyle2 style)
        : base(context, left, top, style)
    {

    }
    private int GetAdjustId(int index)
    {
        return ((AdjustValue2)ShapeHost.Geometry.AdjustValues[index]).GetNameId();
    }
    private float GetAdjust(int index)
    {
        return Convert.ToSingle(((AdjustValue2)ShapeHost.Geometry.AdjustValues[index]).GetValue());
    }
    /// <summary>
    /// Each adjust value is scaled by w or h over 21600, so 10800 gives half. Both insets are
    /// measured in from each side of the width, and headLength is measured along the height.
    /// </summary>
    internal override GraphicsPath Get(RectangleF rect)
    {
        float x = rect.X;
        float y = rect.Y;
        float w = rect.Width;
        float h = rect.Height;
        float headInset = 0;
        float shaftInset = 0;
        float headLength = 0;
        int adjCount = ShapeHost.Geometry.AdjustValues.Count;
        switch (adjCount)
        {
            // A single value sets headInset for id 327, shaftInset for id 328 and headLength for
            // any other id. The other two lengths take their fallback fractions.
            case 1:
                if (GetAdjustId(0) == 327)
                {
                    headInset = w * (GetAdjust(0) / 21600f);
                    shaftInset = w * 0.40097222f;
                    headLength = h * 0.28800926f;
                }
                else if (GetAdjustId(0) == 328)
                {
                    headInset = w * 0.29833335f;
                    shaftInset = w * GetAdjust(0) / 21600f;
                    headLength = h * 0.28800926f;
                }
                else
                {
                    headInset = w * 0.29833335f;
                    shaftInset = w * 0.40097222f;
                    headLength = h * GetAdjust(0) / 21600f;
                }
                break;
            // Two values are used only as the id pairs (327, 328), (327, 329) or (328, 329), in
            // that order. Any other pair leaves all three lengths at 0.
            case 2:
                if (GetAdjustId(0) == 327 && GetAdjustId(1) == 328)
                {
                    headInset = w * (GetAdjust(0) / 21600f);
                    shaftInset = w * GetAdjust(1) / 21600f;
                    headLength = h * 0.28800926f;
                }
                else if (GetAdjustId(0) == 327 && GetAdjustId(1) == 329)
                {
                    headInset = w * (GetAdjust(0) / 21600f);
                    shaftInset = w * 0.40097222f;
                    headLength = h * GetAdjust(1) / 21600f;
                }
                else if (GetAdjustId(0) == 328 && GetAdjustId(1) == 329)
                {
                    headInset = w * 0.29833335f;
                    shaftInset = w * GetAdjust(0) / 21600f;
                    headLength = h * GetAdjust(1) / 21600f;
                }
                break;
            // Three values are taken by position as headInset, shaftInset and headLength, and
            // their ids are not checked.
            case 3:
                headInset = w * (GetAdjust(0) / 21600f);
                shaftInset = w * GetAdjust(1) / 21600f;
                headLength = h * GetAdjust(2) / 21600f;
                break;
            default:
                headInset = w * 0.29833335f;
                shaftInset = w * 0.40097222f;
                headLength = h * 0.28800926f;
                break;
        }
        // Example with the fallback fractions and w = h = 100: shaftWidth ≈ 19.8, halfHead ≈ 20.2,
        // headLeft ≈ 21.2, halfShaft ≈ 9.9, barb ≈ 18.9 and shaftLeft ≈ 40.1.
        float shaftWidth = w - shaftInset * 2;
        float halfHead = (w - headInset * 2) / 2;
        float headLeft = w / 2 - headLength;
        float halfShaft = shaftWidth / 2;
        float barb = headLength - shaftWidth / 2;
        float shaftLeft = w / 2 - halfShaft;
        // The points run clockwise from the left corner of the main head around the outline.
        // AddPolygon then joins the last point back to the first.
        PointF[] shapePath = new PointF[17];
        switch (ShapeHost.Orientation)
        {
            // Orientations 1 and 4 put the main tip at (x + w/2, y). The side heads sit near the
            // bottom, with their points touching x and x + w.
            case 1:
            case 4:
                shapePath[0] = new PointF(x + headLeft, y + halfHead);
                shapePath[1] = new PointF(x + w / 2, y);
                shapePath[2] = new PointF(x + w - headLeft, y + halfHead);
                shapePath[3] = new PointF(x + w - shaftLeft, y + halfHead);
                shapePath[4] = new PointF(x + w - shaftLeft, y + h - barb - 2 * halfShaft);
                shapePath[5] = new PointF(x + w - halfHead, y + h - barb - 2 * halfShaft);
                shapePath[6] = new PointF(x + w - halfHead, y + h - 2 * barb - 2 * halfShaft);
                shapePath[7] = new PointF(x + w, y + h - barb - halfShaft);
                shapePath[8] = new PointF(x + w - halfHead, y + h);
                shapePath[9] = new PointF(x + w - halfHead, y + h - barb);
                shapePath[10] = new PointF(x + halfHead, y + h - barb);
                shapePath[11] = new PointF(x + halfHead, y + h);
                shapePath[12] = new PointF(x, y + h - barb - halfShaft);
                shapePath[13] = new PointF(x + halfHead, y + h - 2 * barb - 2 * halfShaft);
                shapePath[14] = new PointF(x + halfHead, y + h - barb - 2 * halfShaft);
                shapePath[15] = new PointF(x + shaftLeft, y + h - barb - 2 * halfShaft);
                shapePath[16] = new PointF(x + shaftLeft, y + halfHead);
                break;
            // Orientations 2 and 3 flip the figure vertically. The main tip is on the bottom edge,
            // and the side heads point out at y + headLength near the top.
            case 2:
            case 3:
                shapePath[0] = new PointF(x + headLeft, y + h - halfHead);
                shapePath[1] = new PointF(x + w / 2, y + h);
                shapePath[2] = new PointF(x + w - headLeft, y + h - halfHead);
                shapePath[3] = new PointF(x + w - shaftLeft, y + h - halfHead);
                shapePath[4] = new PointF(x + w - shaftLeft, y + barb + shaftWidth);
                shapePath[5] = new PointF(x + w - halfHead, y + barb + shaftWidth);
                shapePath[6] = new PointF(x + w - halfHead, y + 2 * headLength);
                shapePath[7] = new PointF(x + w, y + headLength);
                shapePath[8] = new PointF(x + w - halfHead, y);
                shapePath[9] = new PointF(x + w - halfHead, y + barb);
                shapePath[10] = new PointF(x + halfHead, y + barb);
                shapePath[11] = new PointF(x + halfHead, y);
                shapePath[12] = new PointF(x, y + headLength);
                shapePath[13] = new PointF(x + halfHead, y + 2 * headLength);
                shapePath[14] = new PointF(x + halfHead, y + 2 * headLength - barb);
                shapePath[15] = new PointF(x + shaftLeft, y + 2 * headLength - barb);
                shapePath[16] = new PointF(x + shaftLeft, y + h - halfHead);
                break;
        }
        // For an orientation outside 1 to 4, no case matches, so every point stays at (0, 0).
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(shapePath);
        return path;
    }
}
