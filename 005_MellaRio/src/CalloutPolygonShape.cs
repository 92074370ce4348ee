/*
 * Builds an arrow callout as one eleven-point polygon: a rectangular box on one side, with a shaft
 * and an arrowhead that run to the opposite edge. GetShapePath reads up to four adjustment values,
 * uses fixed proportions for any that are missing, and picks the arrow direction from the
 * element's flip mode. Sizes come from the element's arrow rectangle, and positions are anchored
 * at originX and originY.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Collections.Generic;

internal class CalloutPolygonShape : ShapeElement
{
    private const int FlipNone = 1;
    private const int FlipVertical = 2;
    private const int FlipBoth = 3;
    private const int FlipHorizontal = 4;

    internal CalloutPolygonShape(RenderContext renderContext, float left, float top, ShapeStyle3 style) : base(renderContext, left, top, style)
    {
    }
    internal override GraphicsPath GetShapePath(RectangleF layout)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] pts = new PointF[11];
        float x = originX;
        float y = originY;
        RectangleF arrowRectangle = this.element.GetArrowRectangle();
        float width = arrowRectangle.Width;
        RectangleF arrowRectangle2 = this.element.GetArrowRectangle();
        float height = arrowRectangle2.Height;
        float num4 = 0f;
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        float num9 = 0f;
        float num10 = 0f;
        float num11 = 0f;
        // Adjustment values are in 1/100000. Indices 0 to 2 scale by the shorter side of the arrow
        // rectangle and index 3 scales by its width. Any index past the end of the list takes its
        // default, so a one-value list still gets 25% for indices 1 and 2 and 64.616% for index 3.
        float num12 = Math.Min(width, height);
        if (this.element.AdjustValues != null)
        {
            if (this.element.AdjustValues.List.Count > 0)
            {
                num4 = num12 * (Convert.ToSingle(this.element.AdjustValues.List[0]) / 100000f);
                num5 = this.element.AdjustValues.List.Count > 1 ? num12 * Convert.ToSingle(this.element.AdjustValues.List[1]) / 100000f : num12 * 0.25f;
                num6 = this.element.AdjustValues.List.Count > 2 ? num12 * Convert.ToSingle(this.element.AdjustValues.List[2]) / 100000f : num12 * 0.25f;
                num7 = this.element.AdjustValues.List.Count > 3 ? width * Convert.ToSingle(this.element.AdjustValues.List[3]) / 100000f : width * 0.64616f;
            }
            else
            {
                num4 = num12 * 0.25f;
                num5 = num12 * 0.25f;
                num6 = num12 * 0.25f;
                num7 = width * 0.64616f;
            }
        }
        else
        {
            num4 = num12 * 0.25f;
            num5 = num12 * 0.25f;
            num6 = num12 * 0.25f;
            num7 = width * 0.64616f;
        }
        // num11 is the inset of a shaft num4 thick, centred on the mid-line. num10 is the inset of
        // an arrowhead that spreads num5 above and below the centre. num8 is the box width, and
        // num9 is where the head starts when it points right. With no values on a 200x100
        // rectangle, num4, num5 and num6 are 25, num8 is 129.232, num11 is 37.5 and num10 is 25.
        num8 = num7;
        num9 = width - num6;
        num10 = height / 2f - num5;
        num11 = height / 2f - num4 / 2f;
        switch (element.FlipMode)
        {
            // The box sits on the right and is traced clockwise from its top-left corner, and the
            // tip sits at the left edge, mid-height.
            case FlipNone:
            case FlipVertical:
                pts[0] = new PointF(x + width - num8, y);
                pts[1] = new PointF(x + width, y);
                pts[2] = new PointF(x + width, y + height);
                pts[3] = new PointF(x + width - num8, y + height);
                pts[4] = new PointF(x + width - num8, y + height - num11);
                pts[5] = new PointF(x + num6, y + height - num11);
                pts[6] = new PointF(x + num6, y + height - num10);
                pts[7] = new PointF(x, y + height / 2f);
                pts[8] = new PointF(x + num6, y + num10);
                pts[9] = new PointF(x + num6, y + num11);
                pts[10] = new PointF(x + width - num8, y + num11);
                break;

            // The box sits on the left and the tip at the right edge, mid-height.
            case FlipBoth:
            case FlipHorizontal:
                pts[0] = new PointF(x, y);
                pts[1] = new PointF(x + num8, y);
                pts[2] = new PointF(x + num8, y + num11);
                pts[3] = new PointF(x + num9, y + num11);
                pts[4] = new PointF(x + num9, y + num10);
                pts[5] = new PointF(x + width, y + height / 2f);
                pts[6] = new PointF(x + num9, y + height - num10);
                pts[7] = new PointF(x + num9, y + height - num11);
                pts[8] = new PointF(x + num8, y + height - num11);
                pts[9] = new PointF(x + num8, y + height);
                pts[10] = new PointF(x, y + height);
                break;
        }
        // AddPolygon closes the figure from the last point back to the first.
        path.AddPolygon(pts);
        return path;
    }
}
