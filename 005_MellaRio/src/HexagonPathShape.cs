/*
 * Builds the outline of an L-shaped band that runs along the two edges at one corner of the
 * bounds, with both ends cut along the diagonal joining the other two corners. Up to two adjust
 * values set the band's widths. When values are missing, each width falls back to a third of the
 * shorter side. A zero or negative first width gives the plain rectangle, and two raw values that
 * add to 100000 give a right triangle. Otherwise Orientation picks one of four mirrored six-point
 * outlines. Points are offset by the inherited OriginX and OriginY rather than by bounds.X and
 * bounds.Y.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security;
using System.Windows.Forms;
using System.Linq;

/// <summary>
/// Hexagon shape cut at one corner; draws a triangle when both adjust values add up to the full size.
/// </summary>
internal class HexagonPathShape : ShapePainter2
{
    internal HexagonPathShape(RenderContext2 context, float width, float height,
                        ShapeStyle5 style)
        : base(context, width, height, style)
    {            }
    internal override System.Drawing.Drawing2D.GraphicsPath CreateShapePath(System.Drawing.RectangleF bounds)
    {
        // Both widths are parts of 100000 of the shorter side of bounds, so with bounds 200 by 100
        // a value of 25000 gives 25. In case 1, xadjust becomes the y of the band's inner edge and
        // yadjust its x.
        float xadjust = 0f, yadjust = 0f, adjustsum = 0f;
        float xcut, ycut;
        int quadnum;
        System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

        System.Drawing.PointF[] p = new System.Drawing.PointF[6];
        // With no AdjustValues, or an empty list, both widths use the one-third fallback and
        // adjustsum stays 0, so the triangle branch cannot be reached.
        if (base.ShapeData.AdjustValues != null)
        {
            if (base.ShapeData.AdjustValues.Values.Count > 0)
            {
                xadjust = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(base.ShapeData.AdjustValues.Values[0]) / 100000f;
                // Values[1] is read only when Values holds at least two entries; with a single
                // value the second cut is a third of the shorter side and adjustsum stays 0.
                if (base.ShapeData.AdjustValues.Values.Count > 1)
                {
                    yadjust = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(base.ShapeData.AdjustValues.Values[1]) / 100000f;
                    adjustsum = Convert.ToSingle(base.ShapeData.AdjustValues.Values[0]) + Convert.ToSingle(base.ShapeData.AdjustValues.Values[1]);
                }
                else
                {
                    yadjust = Math.Min(bounds.Width, bounds.Height) * 0.33333f;
                }
            }
            else
            {
                xadjust = Math.Min(bounds.Width, bounds.Height) * 0.33333f;
                yadjust = Math.Min(bounds.Width, bounds.Height) * 0.33333f;
            }
        }
        else
        {
            xadjust = Math.Min(bounds.Width, bounds.Height) * 0.33333f;
            yadjust = Math.Min(bounds.Width, bounds.Height) * 0.33333f;
        }

        // Only the first width is tested, so a zero or negative Values[0] returns the rectangle
        // whatever Values[1] holds. This rectangle comes from bounds itself, so its position
        // follows bounds.X and bounds.Y, not OriginX and OriginY.
        if (xadjust <= 0f)
        {
            gp.AddRectangle(bounds);
            gp.CloseFigure();
            return gp;
        }

        // The exact float comparison matches only when the two values add to exactly 100000, for
        // example 40000 and 60000. The triangle covers the half at the corner Orientation picks
        // (top-left for 1 and any value outside 2 to 4).
        if (adjustsum == 100000f)
        {
            // Orientation 2 keeps the bottom-left half, 3 the bottom-right half and 4 the
            // top-right half. The third line returns to p[0], so the triangle is closed without
            // CloseFigure.
            p[0] = new System.Drawing.PointF((base.ShapeData.Orientation == 3 ? bounds.Width : 0f) + OriginX, OriginY);
            p[1] = new System.Drawing.PointF(bounds.Width + OriginX, (base.ShapeData.Orientation == 2 || base.ShapeData.Orientation == 3 ? bounds.Height : 0f) + OriginY);
            p[2] = new System.Drawing.PointF((base.ShapeData.Orientation == 4 ? bounds.Width : 0f) + OriginX, bounds.Height + OriginY);
            gp.AddLine(p[0], p[1]);
            gp.AddLine(p[1], p[2]);
            gp.AddLine(p[2], p[0]);
            return gp;
        }

        // xcut and ycut place p[2] and p[4] on the diagonal between the two corners next to the
        // band's corner. With bounds 200 by 100, xadjust 25 and yadjust 33.33, xcut = 75 * 200 /
        // 100 = 150 and ycut = 166.67 * 100 / 200 = 83.33. A zero Width or Height makes these
        // float divisions give infinity or NaN.
        xcut = (bounds.Height - xadjust) * bounds.Width / bounds.Height;
        ycut = (bounds.Width - yadjust) * bounds.Height / bounds.Width;
        quadnum = base.ShapeData.Orientation;
        // Each case keeps the same corner as the triangle branch: 1 top-left, 2 bottom-left, 3
        // bottom-right, 4 top-right. Cases 2 to 4 mirror case 1 by measuring from the bottom edge,
        // the right edge, or both.
        switch (quadnum)
        {
            case 1:
                {
                    // Tracing the example above gives (0,0), (200,0), (150,25), (33.33,25),
                    // (33.33,83.33) and (0,100): the top edge, a diagonal piece, the step in and
                    // down, and a diagonal piece back to the left edge.
                    p[0] = new System.Drawing.PointF(OriginX, OriginY);
                    p[1] = new System.Drawing.PointF(bounds.Width + OriginX, OriginY);
                    p[2] = new System.Drawing.PointF(xcut + OriginX, xadjust + OriginY);
                    p[3] = new System.Drawing.PointF(yadjust + OriginX, xadjust + OriginY);
                    p[4] = new System.Drawing.PointF(yadjust + OriginX, ycut + OriginY);
                    p[5] = new System.Drawing.PointF(OriginX, bounds.Height + OriginY);
                }//case 1
                break;
            case 2:
                {
                    p[0] = new System.Drawing.PointF(OriginX, OriginY);
                    p[1] = new System.Drawing.PointF(yadjust + OriginX, bounds.Height - ycut + OriginY);
                    p[2] = new System.Drawing.PointF(yadjust + OriginX, bounds.Height - xadjust + OriginY);
                    p[3] = new System.Drawing.PointF(xcut + OriginX, bounds.Height - xadjust + OriginY);
                    p[4] = new System.Drawing.PointF(bounds.Width + OriginX, bounds.Height + OriginY);
                    p[5] = new System.Drawing.PointF(OriginX, bounds.Height + OriginY);
                }//case 2
                break;
            case 3:
                {
                    p[0] = new System.Drawing.PointF(OriginX + bounds.Width, OriginY);
                    p[1] = new System.Drawing.PointF(bounds.Width + OriginX, OriginY + bounds.Height);
                    p[2] = new System.Drawing.PointF(OriginX, bounds.Height + OriginY);
                    p[3] = new System.Drawing.PointF(bounds.Width - xcut + OriginX, bounds.Height - xadjust + OriginY);
                    p[4] = new System.Drawing.PointF(bounds.Width - yadjust + OriginX, bounds.Height - xadjust + OriginY);
                    p[5] = new System.Drawing.PointF(OriginX + bounds.Width - yadjust, bounds.Height - ycut + OriginY);
                }//case 3
                break;
            case 4:
                {
                    p[0] = new System.Drawing.PointF(OriginX, OriginY);
                    p[1] = new System.Drawing.PointF(bounds.Width + OriginX, OriginY);
                    p[2] = new System.Drawing.PointF(bounds.Width + OriginX, bounds.Height + OriginY);
                    p[3] = new System.Drawing.PointF(bounds.Width - yadjust + OriginX, ycut + OriginY);
                    p[4] = new System.Drawing.PointF(bounds.Width - yadjust + OriginX, xadjust + OriginY);
                    p[5] = new System.Drawing.PointF(bounds.Width - xcut + OriginX, xadjust + OriginY);
                }//case 4
                break;
            default:
                break;
        }//end switch
        // The six lines join the points in array order, and CloseFigure makes the outline one
        // closed figure.
        gp.AddLine(p[0], p[1]);
        gp.AddLine(p[1], p[2]);
        gp.AddLine(p[2], p[3]);
        gp.AddLine(p[3], p[4]);
        gp.AddLine(p[4], p[5]);
        gp.AddLine(p[5], p[0]);
        gp.CloseFigure();
        return gp;
    }
}
