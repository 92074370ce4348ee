/*
 * Builds a 24-point polygon for a four-way arrow whose heads point up, right, down and left from
 * the centre of rect. Up to three adjust values set a head inset, a shaft inset and a head length,
 * chosen by name id or by position, with fixed fractions used for any value left out. The same
 * derived sizes are used on all four arms, so the figure is mirror-symmetric about both centre
 * lines.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class CrossShape : ShapeBase2
{
    internal CrossShape(RenderContext context, float left, float top, ShapeStyle2 style)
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
            // any other id. The rest use fallback fractions.
            case 1:
                if (GetAdjustId(0) == 327)
                {
                    headInset = w * (GetAdjust(0) / 21600f);
                    shaftInset = w * 0.40097222f;
                    headLength = h * 0.20166667f;
                }
                else if (GetAdjustId(0) == 328)
                {
                    headInset = w * 0.29833335f;
                    shaftInset = w * GetAdjust(0) / 21600f;
                    headLength = h * 0.20166667f;
                }
                else
                {
                    headInset = w * 0.29833335f;
                    shaftInset = w * 0.40097222f;
                    headLength = h * GetAdjust(0) / 21600f;
                }
                break;
            // Only the id pairs (327, 328), (327, 329) and (328, 329) are matched. Any other pair
            // leaves all three lengths at 0.
            case 2:
                if (GetAdjustId(0) == 327 && GetAdjustId(1) == 328)
                {
                    headInset = w * (GetAdjust(0) / 21600f);
                    shaftInset = w * GetAdjust(1) / 21600f;
                    headLength = h * 0.20166667f;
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
            case 3:
                headInset = w * (GetAdjust(0) / 21600f);
                shaftInset = w * GetAdjust(1) / 21600f;
                headLength = h * GetAdjust(2) / 21600f;
                break;
            // With no values, or more than three, these fractions differ slightly from the ones
            // used for missing values in cases 1 and 2.
            default:
                headInset = w * 0.30203703f;
                shaftInset = w * 0.40814814f;
                headLength = h * 0.20166667f;
                break;
        }
        // Here headLeft = w/2 − halfHead, which equals headInset, and barb = halfHead − halfShaft.
        // With the defaults and w = h = 100: halfHead ≈ 19.8, halfShaft ≈ 9.2, barb ≈ 10.6 and
        // headLength ≈ 20.2.
        float shaftWidth = w - shaftInset * 2;
        float halfHead = (w - headInset * 2) / 2;
        float headLeft = w / 2 - halfHead;
        float halfShaft = shaftWidth / 2;
        float barb = halfHead - shaftWidth / 2;
        float shaftLeft = w / 2 - halfShaft;
        // Each arm takes six points, listed in the order top, right, bottom, left. AddPolygon
        // closes the outline back to point 0.
        PointF[] shapePath = new PointF[24];
        shapePath[0] = new PointF(x + headLeft, y + headLength);
        shapePath[1] = new PointF(x + w / 2, y);
        shapePath[2] = new PointF(x + w - headLeft, y + headLength);
        shapePath[3] = new PointF(x + w - shaftLeft, y + headLength);
        shapePath[4] = new PointF(x + w - shaftLeft, y + h / 2 - halfShaft);
        // The left and right heads use headLength, a fraction of h, as their depth along x. Their
        // half-height is halfShaft + barb, which equals halfHead.
        shapePath[5] = new PointF(x + w - headLength, y + h / 2 - halfShaft);
        shapePath[6] = new PointF(x + w - headLength, y + h / 2 - halfShaft - barb);
        shapePath[7] = new PointF(x + w, y + h / 2);
        shapePath[8] = new PointF(x + w - headLength, y + h / 2 + halfShaft + barb);
        shapePath[9] = new PointF(x + w - headLength, y + h / 2 + halfShaft);
        shapePath[10] = new PointF(x + w - shaftLeft, y + h / 2 + halfShaft);
        shapePath[11] = new PointF(x + w - shaftLeft, y + h - headLength);
        shapePath[12] = new PointF(x + w - headLeft, y + h - headLength);
        shapePath[13] = new PointF(x + w / 2, y + h);
        shapePath[14] = new PointF(x + headLeft, y + h - headLength);
        // headLeft + barb works out to shaftLeft, so these points lie on the shaft's left edge.
        shapePath[15] = new PointF(x + headLeft + barb, y + h - headLength);
        shapePath[16] = new PointF(x + headLeft + barb, y + h / 2 + halfShaft);
        shapePath[17] = new PointF(x + headLength, y + h / 2 + halfShaft);
        shapePath[18] = new PointF(x + headLength, y + h / 2 + halfShaft + barb);
        shapePath[19] = new PointF(x, y + h / 2);
        shapePath[20] = new PointF(x + headLength, y + h / 2 - halfShaft - barb);
        shapePath[21] = new PointF(x + headLength, y + h / 2 - halfShaft);
        shapePath[22] = new PointF(x + headLeft + barb, y + h / 2 - halfShaft);
        shapePath[23] = new PointF(x + headLeft + barb, y + headLength);
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(shapePath);
        return path;
    }
}
