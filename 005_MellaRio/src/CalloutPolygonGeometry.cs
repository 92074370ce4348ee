/*
 * Builds the outline of a block arrow joined to a rectangular box as one closed eleven-point
 * polygon. Custom-geometry adjustments, or fixed defaults, set shaft width, head width, head
 * length and box length. DrawingState.Kind picks an upward head with the box below, or a downward
 * head with the box above. Points start at curX, curY and take their size from DrawingState bounds
 * rather than the rect argument.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CalloutPolygonGeometry : ShapeBase
{
    internal CalloutPolygonGeometry(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
    }

    internal override GraphicsPath getPath(RectangleF rect)
    {
        float left = curX;
        float top = curY;
        float width = DrawingState.GetBounds().Width;
        float height = DrawingState.GetBounds().Height;
        float shaftWidth = 0;
        float headWidth = 0;
        float headLength = 0;
        float boxLength = 0;
        // Shaft and head sizes scale with the shorter side; box length scales with height alone.
        float size = Math.Min(width, height);

        // Adjustments are used only when at least four exist, each divided by 100000, so 25000
        // gives a quarter of the base size.
        if (DrawingState.custGeom != null && DrawingState.custGeom.avLst.Count > 3)
        {
            shaftWidth = size * (Convert.ToSingle(DrawingState.custGeom.avLst[0]) / 100000f);
            headWidth = size * Convert.ToSingle(DrawingState.custGeom.avLst[1]) / 100000f;
            headLength = size * Convert.ToSingle(DrawingState.custGeom.avLst[2]) / 100000f;
            boxLength = height * Convert.ToSingle(DrawingState.custGeom.avLst[3]) / 100000f;
        }
        else
        {
            shaftWidth = size * 0.25f;
            headWidth = size * 0.25f;
            headLength = size * 0.25f;
            boxLength = height * 0.66019f;
        }

        float box = boxLength;
        float neck = height - headLength;
        // headWidth runs from the centre line to each side, while shaftWidth is the full shaft
        // width: with width 100, height 200 and defaults, headInset is 25 and shaftInset 37.5, so
        // the head spans x 25 to 75 and the shaft 37.5 to 62.5.
        float headInset = width / 2f - headWidth;
        float shaftInset = width / 2f - shaftWidth / 2f;
        PointF[] pts = new PointF[11];
        GraphicsPath path = new GraphicsPath();

        switch (DrawingState.Kind)
        {
            case 1:
            case 4:
                // Tip at top centre (pts[4]); the shaft runs from the head base down to the box,
                // which fills the bottom box units of height.
                pts[0] = new PointF(left, top + height - box);
                pts[1] = new PointF(left + shaftInset, top + height - box);
                pts[2] = new PointF(left + shaftInset, top + headLength);
                pts[3] = new PointF(left + headInset, top + headLength);
                pts[4] = new PointF(left + width / 2f, top);
                pts[5] = new PointF(left + width - headInset, top + headLength);
                pts[6] = new PointF(left + width - shaftInset, top + headLength);
                pts[7] = new PointF(left + width - shaftInset, top + height - box);
                pts[8] = new PointF(left + width, top + height - box);
                pts[9] = new PointF(left + width, top + height);
                pts[10] = new PointF(left, top + height);
                break;
            case 2:
            case 3:
                // Mirror image: box across the top box units, shaft down to neck, tip at bottom
                // centre.
                pts[0] = new PointF(left, top);
                pts[1] = new PointF(left, top + box);
                pts[2] = new PointF(left + shaftInset, top + box);
                pts[3] = new PointF(left + shaftInset, top + neck);
                pts[4] = new PointF(left + headInset, top + neck);
                pts[5] = new PointF(left + width / 2f, top + height);
                pts[6] = new PointF(left + width - headInset, top + neck);
                pts[7] = new PointF(left + width - shaftInset, top + neck);
                pts[8] = new PointF(left + width - shaftInset, top + box);
                pts[9] = new PointF(left + width, top + box);
                pts[10] = new PointF(left + width, top);
                break;
        }

        // AddPolygon closes back to pts[0], supplying the box's left edge in the upward case and
        // its top edge in the downward case.
        path.AddPolygon(pts);
        return path;
    }
}
